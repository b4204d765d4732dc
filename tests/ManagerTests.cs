/*
 * Tests managers and stat formulas by adding each manager to a bare GameObject after Engine.Reset,
 * without going through the title. The Stats tests hold one human model fixed and change only the
 * upgrade level or the weapon, so they compare results and never check exact values. The prefs
 * test switches Application.persistentDataPath between resets to show the auto-spell setting is
 * read back from that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EllaLor;
using UnityEngine;
using Xunit;

// The singleton managers and the stat formulas.
public class ManagerTests
{
    private static UnitModel MakeHuman()
    {
        // A fixed human model; the tests compare only relative results, so its numbers matter only
        // in staying the same across calls.
        return new UnitModel("hero", UnitType.human, UnitGrade.normal, "Hero", 5, 2, 2, 50, 1, 1, null, null, DateTime.Now);
    }

    private static List<UnitItem> MakeItems(UnitItem weapon)
    {
        // The list has numberOfEquipmentSlot entries, all null except the weapon slot; passing
        // null gives a unit with no equipment at all.
        List<UnitItem> unitItems = new List<UnitItem>(new UnitItem[UnitEquipment.numberOfEquipmentSlot]);
        unitItems[UnitEquipment.weaponSlotIndex] = weapon;
        return unitItems;
    }

    [Fact]
    public void StatsRiseWithTheUnitLevel()
    {
        Engine.Reset();
        RepositoryManager repository = new GameObject().AddComponent<RepositoryManager>();
        UnitModel unit = MakeHuman();
        List<UnitItem> unitItems = MakeItems(new UnitItem("ironsword", 1));
        UnitUpgrade level1 = repository.GetUnitUpgrade(UnitType.human, 1);
        UnitUpgrade level5 = repository.GetUnitUpgrade(UnitType.human, 5);

        // Only the upgrade differs between the two sides, so each stat must come out strictly
        // higher at level 5 than at level 1.
        Assert.True(Stats.GetStartingLife(unit, level5, unitItems, false) > Stats.GetStartingLife(unit, level1, unitItems, false));
        Assert.True(Stats.GetDamage(unit, level5, unitItems, 0f, DamageType.physical, false) > Stats.GetDamage(unit, level1, unitItems, 0f, DamageType.physical, false));
        Assert.True(Stats.GetDefense(unit, level5, unitItems, false) > Stats.GetDefense(unit, level1, unitItems, false));
        Assert.True(Stats.GetMagicResist(unit, level5, unitItems, false) > Stats.GetMagicResist(unit, level1, unitItems, false));
    }

    [Fact]
    public void DamageRisesWithTheWeaponAndItsLevel()
    {
        Engine.Reset();
        RepositoryManager repository = new GameObject().AddComponent<RepositoryManager>();
        UnitModel unit = MakeHuman();
        UnitUpgrade upgrade = repository.GetUnitUpgrade(UnitType.human, 1);

        // Three steps on one model: no weapon, ironsword at level 1, ironsword at level 3; damage
        // must rise strictly at each step.
        float bare = Stats.GetDamage(unit, upgrade, MakeItems(null), 0f, DamageType.physical, false);
        float sword = Stats.GetDamage(unit, upgrade, MakeItems(new UnitItem("ironsword", 1)), 0f, DamageType.physical, false);
        float betterSword = Stats.GetDamage(unit, upgrade, MakeItems(new UnitItem("ironsword", 3)), 0f, DamageType.physical, false);
        Assert.True(sword > bare);
        Assert.True(betterSword > sword);

        // a staff adds to the magic damage, not the physical one
        List<UnitItem> staff = MakeItems(new UnitItem("oakstaff", 1));
        Assert.True(Stats.GetDamage(unit, upgrade, staff, 0f, DamageType.magic, false) > Stats.GetDamage(unit, upgrade, MakeItems(null), 0f, DamageType.magic, false));
        // Equal, not just not-greater: the staff must leave physical damage exactly at the bare
        // value.
        Assert.Equal(bare, Stats.GetDamage(unit, upgrade, staff, 0f, DamageType.physical, false));
    }

    [Fact]
    public void TranslateGivesTheStringOrFallsBackToTheKey()
    {
        Engine.Reset();
        LanguageManager language = new GameObject().AddComponent<LanguageManager>();

        // A key with a string gives that string; a key with none gives the key text itself rather
        // than null or an empty string.
        Assert.Equal("Not enough SP.", language.GetTranslate("toast_notenoughsp"));
        Assert.Equal("msg_lowlife_nobody", language.GetTranslate("msg_lowlife_nobody"));
    }

    [Fact]
    public void SettingSurvivesAPlayerPrefsReload()
    {
        // A Guid-named temp folder keeps this run's prefs apart from other runs and from the title
        // tests' folders.
        string folder = Path.Combine(Path.GetTempPath(), "doona_prefs_" + Guid.NewGuid().ToString("N"));
        try
        {
            Engine.Reset();
            Application.persistentDataPath = folder;
            GameManager gameManager = new GameObject().AddComponent<GameManager>();
            Assert.False(gameManager.GetAutoSpell());
            gameManager.SetAutoSpell(true);

            // prefs kept elsewhere are not these
            Engine.Reset();
            // The reset and a second folder show that the saved value stays bound to its path and
            // is not held in memory across Engine.Reset.
            Application.persistentDataPath = folder + "_other";
            Assert.False(new GameObject().AddComponent<GameManager>().GetAutoSpell());

            Engine.Reset();
            Application.persistentDataPath = folder;
            gameManager = new GameObject().AddComponent<GameManager>();
            Assert.True(gameManager.GetAutoSpell());
        }
        finally
        {
            // The finally block deletes both folders even when an assertion fails, and checks each
            // one exists first because the second may never have been written.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            if (Directory.Exists(folder + "_other"))
            {
                Directory.Delete(folder + "_other", true);
            }
        }
    }
}
