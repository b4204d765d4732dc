using System;
using System.Collections.Generic;

namespace EllaLor
{
    /// <summary>
    /// The items scattered on a stage: count per room unit of each item.
    /// </summary>
    [Serializable]
    public class ItemSetModel
    {
        public int itemSetId;
        public List<ItemSetRecord> itemSetRecords = new List<ItemSetRecord>();

        public ItemSetModel(int itemSetId, List<ItemSetRecord> itemSetRecords)
        {
            this.itemSetId = itemSetId;
            this.itemSetRecords = itemSetRecords;
        }
    }

    [Serializable]
    public class ItemSetRecord
    {
        public string itemId;
        public int count;

        public ItemSetRecord(string itemId, int count)
        {
            this.itemId = itemId;
            this.count = count;
        }
    }
}
