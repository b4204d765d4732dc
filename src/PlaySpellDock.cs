using UnityEngine;

namespace EllaLor
{
    // The spell buttons of the unit selected in the dock, over that unit's dock slot
    public class PlaySpellDock : MonoBehaviour
    {
        public string unitId = string.Empty;
        public int spellDockPosition;

        public Transform container_spell;

        public void MakePlaySpellDock(string unitId)
        {
            throw new System.NotImplementedException("issue 9");
        }

        public void ClearPlaySpellDock()
        {
            unitId = string.Empty;
            foreach (Transform child in container_spell)
            {
                Destroy(child.gameObject);
            }
        }

        // The dock slot the spell dock stands over
        public void SetSpellDockPosition(int position)
        {
            spellDockPosition = position;
        }

        public void SetSpellDockActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
