using UnityEngine;

namespace EllaLor
{
    // On a unit that splits when it dies: spawns its split units where it fell
    public class UnitSplit : MonoBehaviour
    {
        public void SpawnUnit()
        {
            throw new System.NotImplementedException("issue 8");
        }
    }
}
