using System;

namespace EllaLor
{
    /// <summary>
    /// A slot of a deck; an empty slot has no unitId.
    /// </summary>
    [Serializable]
    public class Formation
    {
        public int slotIndex;
        public string unitId;

        public Formation(int slotIndex, string unitId)
        {
            this.slotIndex = slotIndex;
            this.unitId = unitId;
        }
    }
}
