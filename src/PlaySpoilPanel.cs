using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    // What the stage has given so far: exp per unit and spoils per item, for the result panel
    public class PlaySpoilPanel : MonoBehaviour
    {
        public Dictionary<string, int> expDictionary = new Dictionary<string, int>();
        public Dictionary<string, int> spoilDictionary = new Dictionary<string, int>();

        public void ResetSpoilPanel()
        {
            expDictionary.Clear();
            spoilDictionary.Clear();
        }

        // Returns the unit's exp earned in this stage
        public int AddExp(string unitId, int exp)
        {
            if (expDictionary.ContainsKey(unitId))
            {
                expDictionary[unitId] += exp;
            }
            else
            {
                expDictionary.Add(unitId, exp);
            }
            return expDictionary[unitId];
        }

        public void AddSpoil(string itemId, int quantity)
        {
            if (spoilDictionary.ContainsKey(itemId))
            {
                spoilDictionary[itemId] += quantity;
            }
            else
            {
                spoilDictionary.Add(itemId, quantity);
            }
        }
    }
}
