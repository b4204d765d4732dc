/*
 * A tornado thing that, for up to maxSteps steps, strikes the units, things and towers on its
 * cell, waits stepDuration, then moves one cell on and re-registers itself on the room's map. It
 * stops early at the room's edge, at a cell GetThingStatus refuses, or at a walk-height change
 * above 2, and is then destroyed and returned to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The tornado spell's tornado, placed in front of the caster and facing its direction (UnitManager.UseTornadoSpell):
    /// it moves on cell by cell, hitting and pushing the enemies and cutting the grass on each, until blocked.
    /// </summary>
    public class TornadoComponent : ThingComponent
    {
        public int maxSteps = 5;
        public float stepDuration = 0.4f;

        public void InitTornado(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, UnitThinker caster, UnitModel casterData, UnitItem weaponItem)
        {
            this.Init(roomData, mapNode, thingOp);
            // the spells' damage rule (UnitManager.UseThornFloorSpell), by the weapon's level
            int damage = caster.unitHealth.damage_physical + caster.unitHealth.damage_magic;
            // Half the caster's physical plus magic damage, plus about a sixth of it per weapon
            // level above 1, truncated: 40 damage at level 3 gives 20 + 13.33, so 33.
            int tornadoDamage = (int)((float)damage * 0.5f + (float)damage * ((float)weaponItem.level - 1) * 0.1666f);
            StartCoroutine(MoveHelper(caster, tornadoDamage));
        }

        private IEnumerator MoveHelper(UnitThinker caster, int damage)
        {
            UnitManager um = sm.um;
            RoomComponent roomComponent = sm.currentRoomComponent;
            for (int step = 0; step < maxSteps; step++)
            {
                List<MapNode> range = new List<MapNode>();
                range.Add(mapNode);
                um.AttackUnitOnGrids(roomData, range, caster.enemyMask, 0, damage, caster.unitMovement.mapNode, true, caster);
                um.AttackThingOnGrids(roomData, AttackType.magic, range, damage, false, false, caster);
                um.AttackTowerOnGrids(roomData, AttackType.magic, range, caster.enemyMask, damage, caster);

                yield return new WaitForSeconds(stepDuration);

                MapNode next = GetFrontMapNode();
                // The bounds test comes first so metaNode is never indexed outside the room.
                if (next.x < 0 || next.x >= roomData.w || next.y < 0 || next.y >= roomData.h || !roomData.GetThingStatus(next)
                    || Mathf.Abs(roomData.metaNode[next.x, next.y].walkHeight - roomData.metaNode[mapNode.x, mapNode.y].walkHeight) > 2)
                {
                    break;
                }
                // The thing is taken off its old cell in both the room component and the room data
                // before being added on the new one.
                roomComponent.RemoveThingGameObject(mapNode, this);
                roomData.ClearThingOpFromMapNode(mapNode, thingOp);
                mapNode = next;
                roomData.SetThingOpToDictionary(mapNode, thingOp);
                roomComponent.PutThingGameObjectToDictionary(mapNode, this);
                transform.position = sm.GetPositionFromMapNode(roomData, mapNode, gameObject.name);
            }

            // Marked destroyed before removal whether the loop ended at maxSteps or was blocked.
            thingOp.isDestroyed = true;
            roomComponent.RemoveThingGameObject(mapNode, this);
            roomData.ClearThingOpFromMapNode(mapNode, thingOp);
            ObjectPool.Recycle(gameObject);
        }
    }
}
