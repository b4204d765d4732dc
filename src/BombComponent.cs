using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The bomb spell's bomb, placed on the caster's cell (UnitManager.UseBombSpell).
    /// </summary>
    public class BombComponent : ThingComponent
    {
        public void InitBomb(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, UnitThinker caster, UnitModel casterData, UnitItem toolItem)
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
