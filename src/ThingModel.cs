/*
 * Serializable thing definitions and thing sets. ThingModel describes a thing type and whether it
 * blocks movement, and ThingSetModel lists thing ids with counts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace EllaLor
{
    [Serializable]
    public class ThingModel
    {
        // unique value
        public string thingId;
        public ThingType thingType;
        public bool isObstacle;

        public ThingModel(string thingId, ThingType thingType, bool isObstacle)
        {
            this.thingId = thingId;
            this.thingType = thingType;
            this.isObstacle = isObstacle;
        }
    }

    [Serializable]
    public class ThingSetModel
    {
        public int thingSetId;
        public List<ThingSetRecord> thingSetRecords = new List<ThingSetRecord>();

        /// <summary>
        /// Stores the caller's list directly, replacing the default empty list. Passing null leaves
        /// thingSetRecords null.
        /// </summary>
        public ThingSetModel(int thingSetId, List<ThingSetRecord> thingSetRecords)
        {
            this.thingSetId = thingSetId;
            this.thingSetRecords = thingSetRecords;
        }


        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<ThingSetRecord> GetThingSetRecords()
        {
            return thingSetRecords;
        }

    }

    [Serializable]
    public class ThingSetRecord
    {
        public string thingId;
        public int count;

        public ThingSetRecord(string thingId, int count)
        {
            this.thingId = thingId;
            this.count = count;
        }
    }


}
