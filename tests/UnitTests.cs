using System.IO;
using System.Linq;
using EllaLor;
using SYNONEX;
using UnityEngine;
using Xunit;

// Units that think and fight (issue 8): the brains, the animation events that land hits, death, tombstones and spells,
// in the Play scene as the start builds it, on a tutorial stage of a fixed seed.
public class UnitTests
{
    // A new player signed in on the title, then the Play scene on that stage
    private static PlayManager LoadPlay(int stageId)
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "doona-units-" + Path.GetRandomFileName());
        TypedConsole.output = TextWriter.Null;
        Program.RegisterScenes();
        Engine.LoadScene("Main");
        Engine.Run(TypedConsole.settleSeconds);
        foreach (string line in new[] { "click button_facebooklogin", "type input_playername Ada", "click button_playerconfirm" })
        {
            TypedConsole.Execute(line);
        }
        PlayerManager.Instance.stageId = stageId;
        GameManager.Instance.useRandomSeed = false;
        Engine.LoadScene("Play");
        Engine.Step();
        return Object.FindObjectOfType<PlayManager>();
    }

    // Stage 5 emptied of its stage units
    private static PlayManager StartPlay()
    {
        PlayManager pm = LoadPlay(5);
        RoomComponent rc = pm.sm.currentRoomComponent;
        foreach (GameObject unit in rc.unitGameObjectList)
        {
            rc.roomData.ClearUnitOpFromMapNode(unit.GetComponent<UnitThinker>().unitMovement.mapNode);
            ObjectPool.Recycle(unit);
        }
        rc.unitGameObjectList.Clear();
        return pm;
    }

    // A unit of the player's starter deck, by the data it was made from
    private static string PlayerUnitId(string referenceId)
    {
        return PlayerManager.Instance.playerUnitDatasDictionary.Values.Single(u => u.referenceId == referenceId).unitId;
    }

    private static UnitThinker SpawnPlayerUnit(PlayManager pm, string referenceId, int x, int y)
    {
        return pm.um.TrySpawnPlayerUnit(PlayerUnitId(referenceId), new MapNode(x, y), 0);
    }

    // A stage enemy that stands still where it is put, with little life
    private static UnitThinker SpawnTarget(PlayManager pm, string unitId, int x, int y)
    {
        ObjectProperty unitOp = new ObjectProperty { objectId = unitId, objectType = "skeleton", level = 1, life = 5, camp = "camp_b", exp = 3 };
        UnitThinker target = pm.um.TrySpawnEnemyUnit(unitId, new MapNode(x, y), unitOp);
        target.SetPeriodicalThinkActive(false);
        return target;
    }

    private static int Distance(UnitThinker a, UnitThinker b)
    {
        return Mathf.Abs(a.unitMovement.mapNode.x - b.unitMovement.mapNode.x) + Mathf.Abs(a.unitMovement.mapNode.y - b.unitMovement.mapNode.y);
    }

    [Fact]
    public void AutoSpawnedUnitsFightTheStageOnTheirOwnUntilTheEnemyNexusFalls()
    {
        PlayManager pm = LoadPlay(1);
        RoomComponent rc = pm.sm.currentRoomComponent;
        pm.AutoSpawn();

        Assert.True(Engine.RunUntil(() => pm.isLoadingStage, 60f));
        Assert.True(rc.bravoNexusTower.dead);
        Assert.False(rc.alphaNexusTower.dead);
        Assert.NotEmpty(pm.um.spawnedPlayerUnitIdList);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SwordmanWalksToAnEnemyAndKillsItInMelee()
    {
        PlayManager pm = StartPlay();
        UnitThinker swordman = SpawnPlayerUnit(pm, "hero_sword", 2, 10);
        UnitThinker enemy = SpawnTarget(pm, "skeleton_sword", 2, 6);
        UnitThinker killer = null;
        enemy.unitHealth.OnDead += (me, from) => killer = from;

        Assert.Equal("swordman", swordman.unitBrain.name);
        Assert.True(Engine.RunUntil(() => enemy.unitHealth.dead, 30f));
        Assert.Same(swordman, killer);
        Assert.Equal(1, Distance(swordman, enemy));
        Assert.Equal(3, pm.pum.panel_spoil.expDictionary[swordman.unitData.unitId]);

        // the fallen unit leaves its cell, and the unit list, after its death animation
        Assert.True(Engine.RunUntil(() => enemy == null || !enemy.gameObject.activeSelf, 3f));
        Assert.Null(pm.sm.currentRoomData.GetUnitOpFromMapNode(new MapNode(2, 6)));
        Assert.DoesNotContain(enemy.gameObject, pm.sm.currentRoomComponent.unitGameObjectList);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData("shortbow", "archer")]
    [InlineData("oakstaff", "wizard")]
    public void ArrowAndMagicBallHitATargetOutOfMeleeRange(string weaponId, string brainId)
    {
        PlayManager pm = StartPlay();
        PlayerManager.Instance.playerUnitItemsDictionary[PlayerUnitId("hero_bow")][UnitEquipment.weaponSlotIndex] = new UnitItem(weaponId, 1);
        UnitThinker shooter = SpawnPlayerUnit(pm, "hero_bow", 5, 6);
        UnitThinker target = SpawnTarget(pm, "skeleton_sword", 5, 3);
        UnitThinker hitFrom = null;
        target.unitHealth.OnTakeDamage += (me, from) => hitFrom = from;
        int projectiles = shooter.GetProjectileCount();

        Assert.Equal(brainId, shooter.unitBrain.name);
        Assert.True(Engine.RunUntil(() => hitFrom != null, 10f));
        Assert.Same(shooter, hitFrom);
        Assert.Equal(3, Distance(shooter, target));
        Assert.Equal(Direction.up, shooter.unitMovement.direction);
        Assert.True(shooter.GetProjectileCount() < projectiles);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MinerBreaksARockAndGathersItsOre()
    {
        PlayManager pm = StartPlay();
        RockComponent rock = (RockComponent)pm.sm.currentRoomComponent.GetThingGameObjectListFromMapNode(new MapNode(6, 7))[0];
        string ore = rock.thingOp.contents;
        UnitThinker miner = SpawnPlayerUnit(pm, "hero_pickaxe", 6, 10);

        Assert.Equal("miner", miner.unitBrain.name);
        Assert.True(Engine.RunUntil(() => rock.thingOp.isDestroyed, 30f));
        Assert.Equal(new MapNode(6, 8), miner.unitMovement.mapNode);
        Assert.True(Engine.RunUntil(() => pm.pum.panel_spoil.spoilDictionary.ContainsKey(ore), 5f));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DeadPlayerUnitLeavesATombstoneThatTheReviveSpellBringsBackForItsSp()
    {
        PlayManager pm = StartPlay();
        string unitId = PlayerUnitId("hero_spear");
        UnitThinker unit = SpawnPlayerUnit(pm, "hero_spear", 8, 10);
        PlayDockListItemWrapper dock = pm.uim.dockPanel.dockUnitWrapperDictionary[unitId];

        unit.unitHealth.TakeDamage(unit.unitHealth.life, 0, Direction.down, false, null);
        Assert.True(dock.button_revive.gameObject.activeSelf);
        Engine.Run(2.5f);
        TombstoneComponent tombstone = pm.sm.currentRoomComponent.GetTombstoneComponent(unitId);
        Assert.Equal(new MapNode(8, 10), tombstone.mapNode);
        Assert.False(pm.sm.currentRoomData.GetStandStatus(new MapNode(8, 10)));
        Assert.Null(pm.um.GetPlayerUnitComponent(unitId));
        Assert.True(PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead);

        // the spell costs 10 SP at level 1: refused with a toast below that
        pm.currentSp = 9;
        pm.uim.toastPanel.Reset();
        Assert.False(pm.um.UseReviveSpell(PlayerManager.Instance.playerUnitDatasDictionary[unitId]));
        Assert.Equal("Not enough SP.", pm.uim.toastPanel.text_toast.text);
        Assert.Equal(9, pm.currentSp);
        Assert.NotNull(pm.sm.currentRoomComponent.GetTombstoneComponent(unitId));

        pm.currentSp = 12;
        Assert.True(pm.um.UseReviveSpell(PlayerManager.Instance.playerUnitDatasDictionary[unitId]));
        UnitThinker revived = pm.um.GetPlayerUnitComponent(unitId);
        Assert.Equal(2, pm.currentSp);
        Assert.Null(pm.sm.currentRoomComponent.GetTombstoneComponent(unitId));
        Assert.Equal(new MapNode(8, 10), revived.unitMovement.mapNode);
        Assert.Equal(revived.unitHealth.startingLife, revived.unitHealth.life);
        Assert.True(revived.unitOp.isRevived);
        Assert.True(revived.unitFace.deadRing.activeSelf);
        Assert.Empty(Engine.exceptions);
    }
}
