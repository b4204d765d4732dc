using System.Collections.Generic;

namespace EllaLor
{
    // Stat formulas: a unit's base value, plus the bonus of its level's upgrade row, plus what its items give.
    // Items are indexed by equipment slot (null for an empty slot); an item's own stat grows 10% a level.
    // isOpponentUnit: an arena opponent's items are read like anyone's (their definitions hold every stat).
    public static class Stats
    {
        public static float GetStartingLife(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems, bool isOpponentUnit)
        {
            return unitData.baseLife + unitUpgrade.life + GetOptionalStat(UnitProp.life, unitItems);
        }

        public static float GetDefense(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems, bool isOpponentUnit)
        {
            return unitData.baseDefense + unitUpgrade.defense + GetOptionalStat(UnitProp.defense, unitItems);
        }

        public static float GetMagicResist(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems, bool isOpponentUnit)
        {
            return unitData.baseMagicResist + unitUpgrade.magicResist
                + GetOptionalStat(UnitProp.resist_magic, unitItems) + GetOptionalStat(UnitProp.resist_all, unitItems);
        }

        // A staff hits with magic, every other weapon physically; bonus is added to the result.
        public static float GetDamage(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems, float bonus, DamageType damageType, bool isOpponentUnit)
        {
            UnitItem weaponItem = unitItems[UnitEquipment.weaponSlotIndex];
            WeaponModel weaponData = weaponItem != null ? RepositoryManager.Instance.GetItemData(weaponItem.itemId) as WeaponModel : null;
            bool isMagicWeapon = weaponData != null && weaponData.weaponType == WeaponType.staff;

            float damage;
            if (damageType == DamageType.physical)
            {
                damage = unitData.baseAttack + unitUpgrade.attack + GetOptionalStat(UnitProp.damage_physical, unitItems);
                if (weaponData != null && !isMagicWeapon)
                {
                    damage += weaponData.damage * GetItemLevelRatio(weaponItem);
                }
            }
            else
            {
                damage = unitData.baseMagicAttack + unitUpgrade.magicAttack + GetOptionalStat(UnitProp.damage_magic, unitItems);
                if (isMagicWeapon)
                {
                    damage += weaponData.damage * GetItemLevelRatio(weaponItem);
                }
            }
            return damage + bonus;
        }

        // Mining and woodcutting power: the unit's own and its tool's.
        public static float GetEfficiency(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems, float bonus, bool isOpponentUnit)
        {
            float efficiency = unitData.baseEfficiency + unitUpgrade.efficiency + GetOptionalStat(UnitProp.efficiency, unitItems);
            UnitItem toolItem = unitItems[UnitEquipment.toolSlotIndex];
            if (toolItem != null)
            {
                ToolModel toolData = RepositoryManager.Instance.GetItemData(toolItem.itemId) as ToolModel;
                if (toolData != null)
                {
                    efficiency += toolData.efficiency * GetItemLevelRatio(toolItem);
                }
            }
            return efficiency + bonus;
        }

        // Ratings weigh attack against defense in the to-hit roll (UnitManager.AttackUnitOnGrids).
        public static float GetAttackRating(int damagePhysical, UnitType unitType)
        {
            return damagePhysical * 10f;
        }

        public static float GetDefenseRating(int defense)
        {
            return defense * 10f;
        }

        public static float GetMagicRating(int damageMagic, UnitType unitType)
        {
            return damageMagic * 10f;
        }

        public static float GetResistRating(int resistMagic)
        {
            return resistMagic * 10f;
        }

        public static float GetBlockRate(List<UnitItem> unitItems, bool isOpponentUnit)
        {
            return GetOptionalStat(UnitProp.rate_block, unitItems);
        }

        // Attacks a second: the weapon's speed (1 bare-handed), plus speed options.
        public static float GetAttackSpeed(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems)
        {
            UnitItem weaponItem = unitItems[UnitEquipment.weaponSlotIndex];
            WeaponModel weaponData = weaponItem != null ? RepositoryManager.Instance.GetItemData(weaponItem.itemId) as WeaponModel : null;
            float speed = weaponData != null ? weaponData.speed : 1f;
            return speed + GetOptionalStat(UnitProp.speed_attack, unitItems);
        }

        // Mining strokes a second: the tool's speed (1 bare-handed), plus speed options.
        public static float GetWorkSpeed(UnitModel unitData, UnitUpgrade unitUpgrade, List<UnitItem> unitItems)
        {
            UnitItem toolItem = unitItems[UnitEquipment.toolSlotIndex];
            ToolModel toolData = toolItem != null ? RepositoryManager.Instance.GetItemData(toolItem.itemId) as ToolModel : null;
            float speed = toolData != null ? toolData.speed : 1f;
            return speed + GetOptionalStat(UnitProp.speed_efficiency, unitItems);
        }

        // The value of one option (a UnitProp) on one item; 0 when the item has none.
        public static float GetOptionalStatFromSpecificEquipment(UnitProp prop, UnitItem unitItem, bool isOpponentUnit)
        {
            if (unitItem == null)
            {
                return 0f;
            }
            EquipmentModel equipmentData = RepositoryManager.Instance.GetItemData(unitItem.itemId) as EquipmentModel;
            if (equipmentData == null)
            {
                return 0f;
            }

            float value = 0f;
            string optionId = prop.ToString();
            foreach (ItemOption option in equipmentData.options)
            {
                if (option.optionId.Equals(optionId))
                {
                    value += option.value;
                }
            }
            return value;
        }

        private static float GetOptionalStat(UnitProp prop, List<UnitItem> unitItems)
        {
            float value = 0f;
            foreach (UnitItem unitItem in unitItems)
            {
                value += GetOptionalStatFromSpecificEquipment(prop, unitItem, false);
            }
            return value;
        }

        private static float GetItemLevelRatio(UnitItem unitItem)
        {
            return 1f + (unitItem.level - 1) * 0.1f;
        }
    }
}
