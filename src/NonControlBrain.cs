using UnityEngine;

namespace EllaLor
{
    // The brain of a unit that decides on its own: its tendency decides its camp (offensive: against the player,
    // defensive: neutral); an offensive dynamic tendency makes it fight back whoever hits it
    public class NonControlBrain : UnitBrain
    {
        public UnitTendency initialUnitTendency;
        public UnitTendency dynamicUnitTendency;

        public override void Initialize(UnitThinker unitThinker)
        {
            throw new System.NotImplementedException("issue 8");
        }

        public override void Think(UnitThinker unitThinker)
        {
            throw new System.NotImplementedException("issue 8");
        }

        public override Coroutine PeriodicalThink(UnitThinker unitThinker)
        {
            throw new System.NotImplementedException("issue 8");
        }
    }
}
