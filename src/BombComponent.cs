using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The bomb spell's bomb, placed on the caster's cell (UnitManager.UseBombSpell): after its fuse it blows up
    /// the cells around it, as an exploding projectile does (HighAngleProjectile), and breaks the rocks there.
    /// </summary>
    public class BombComponent : ThingComponent
    {
        public float fuseDuration = 2f;
        public int bombRange = 1;

        public void InitBomb(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, UnitThinker caster, UnitModel casterData, UnitItem toolItem)
        {
            this.Init(roomData, mapNode, thingOp);
            // the spells' damage rule (UnitManager.UseThornFloorSpell), by the tool's level
            int damage = caster.unitHealth.damage_physical;
            int bombDamage = (int)((float)damage * 0.5f + (float)damage * ((float)toolItem.level - 1) * 0.1666f);
            StartCoroutine(ExplodeHelper(caster, bombDamage));
        }

        private IEnumerator ExplodeHelper(UnitThinker caster, int damage)
        {
            yield return new WaitForSeconds(fuseDuration);

            UnitManager um = sm.um;
            List<MapNode> range = um.GetBombRange(roomData, mapNode, bombRange);
            um.AttackUnitOnGrids(roomData, range, caster.enemyMask, damage, 0, mapNode, true, caster);
            um.AttackThingOnGrids(roomData, AttackType.explosion, range, damage, false, true, caster);
            um.AttackTowerOnGrids(roomData, AttackType.explosion, range, caster.enemyMask, damage, caster);
            um.MakeExplosionEffect(range);

            thingOp.isDestroyed = true;
            sm.currentRoomComponent.RemoveThingGameObject(mapNode, this);
            roomData.ClearThingOpFromMapNode(mapNode, thingOp);
            ObjectPool.Recycle(gameObject);
        }
    }
}
