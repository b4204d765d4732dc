using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The tornado spell's tornado, placed in front of the caster and facing its direction (UnitManager.UseTornadoSpell).
    /// </summary>
    public class TornadoComponent : ThingComponent
    {
        public void InitTornado(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, UnitThinker caster, UnitModel casterData, UnitItem weaponItem)
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
