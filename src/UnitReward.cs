using System;

namespace EllaLor
{
    /// <summary>
    /// An item a stage unit may drop: frequency weighs it against the unit's other rewards.
    /// </summary>
    [Serializable]
    public class UnitReward
    {
        public string unitId;
        public string itemId;
        public int quantity;
        public int frequency;

        public UnitReward(string unitId, string itemId, int quantity, int frequency)
        {
            this.unitId = unitId;
            this.itemId = itemId;
            this.quantity = quantity;
            this.frequency = frequency;
        }
    }

    /// <summary>
    /// The span [startValue, endValue) of a reward in a weighted roll.
    /// </summary>
    [Serializable]
    public class RewardRange
    {
        public string itemId;
        public int startValue;
        public int endValue;

        public RewardRange(string itemId, int startValue, int endValue)
        {
            this.itemId = itemId;
            this.startValue = startValue;
            this.endValue = endValue;
        }
    }
}
