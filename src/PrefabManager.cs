using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// Gives the prefabs of units, things, towers, blocks, field items and the HUD pieces.
    /// </summary>
    public class PrefabManager : MonoBehaviour
    {
        public static PrefabManager Instance;

        [Header("Prefab")]
        public HealthUI healthUIPrefab;
        public Transform unitFocus;
        public Transform shieldSpell;

        private void Awake()
        {
            if (Instance != null && Instance != this) { Destroy(gameObject); return; }
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public GameObject GetUnitPrefab(UnitModel unitData, bool isPlayer)
        {
            throw new System.NotImplementedException("issue 6");
        }

        public GameObject GetThingPrefab(string thingId)
        {
            throw new System.NotImplementedException("issue 6");
        }

        /// <summary>
        /// null when there is no tower of that id.
        /// </summary>
        public GameObject GetTowerPrefab(string towerId)
        {
            throw new System.NotImplementedException("issue 6");
        }

        public GameObject GetBlockPrefab(StageTheme theme, int terrainType)
        {
            throw new System.NotImplementedException("issue 6");
        }

        public GameObject GetFieldItemPrefab(string itemId)
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
