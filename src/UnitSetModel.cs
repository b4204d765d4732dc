/*
 * A unit set: a numbered list of unit ids, each with a frequency, kept as data with no selection
 * logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    [System.Serializable]
    public class UnitSetModel
    {
        public int unitSetId;
        public List<UnitSetRecord> unitSetRecords = new List<UnitSetRecord>();

        /// <summary>
        /// Keeps the caller's list reference, replacing the default empty list. A null argument
        /// leaves the field null.
        /// </summary>
        public UnitSetModel(int unitSetId, List<UnitSetRecord> unitSetRecords)
        {
            this.unitSetId = unitSetId;
            this.unitSetRecords = unitSetRecords;
        }


        /// <summary>
        /// Returns that same list, not a copy.
        /// </summary>
        public List<UnitSetRecord> GetUnitSetRecords()
        {
            return unitSetRecords;
        }

    }

    [System.Serializable]
    public class UnitSetRecord
    {
        public string unitId;
        public int frequency;

        public UnitSetRecord(string unitId, int frequency)
        {
            this.unitId = unitId;
            this.frequency = frequency;
        }
    }


}
