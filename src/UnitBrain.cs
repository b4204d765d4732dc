using UnityEngine;

namespace EllaLor
{
    // The AI of a unit: an asset named after its brain id (swordman, archer, miner...), shared by the units that use it
    public abstract class UnitBrain : ScriptableObject
    {
        public UnitTurn rotationType = UnitTurn.turnandmove;
        public bool isFloating = false;

        public abstract void Initialize(UnitThinker unitThinker);

        // Every frame
        public abstract void Think(UnitThinker unitThinker);

        // Starts the unit's decision loop on the thinker and returns it
        public abstract Coroutine PeriodicalThink(UnitThinker unitThinker);
    }
}
