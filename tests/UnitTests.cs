/*
 * Signs a new player in, loads the Play scene on a fixed-seed stage, places player units and
 * enemies by hand, and steps the engine until an outcome holds or a time limit runs out. The
 * outcomes checked are kills, ranged hits, mining, death and revival, spells and looting. LoadPlay
 * and StartPlay give every test a known starting board, and SpawnTarget gives it an enemy that
 * does not move. Every test ends by asserting that Engine.exceptions is empty, so an exception
 * thrown during a simulated frame fails the test even when the expected outcome happened.
 */
using System.Linq;
using EllaLor;
using SYNONEX;
using UnityEngine;
using Xunit;

// Units that think and fight: the brains, the animation events that land hits, death, tombstones and spells,
// in the Play scene as the start builds it, on a tutorial stage of a fixed seed.
public class UnitTests
{
    // A new player signed in on the title, then the Play scene on that stage
    private static PlayManager LoadPlay(int stageId)
    {
        TitleTests.StartTitle();
        TitleTests.Type("click button_facebooklogin", "type input_playername Ada", "click button_playerconfirm");
        // The stage id and the fixed seed are set on the singletons before the scene loads. With
        // useRandomSeed false the stage comes out the same on every run, and the fixed cell
        // coordinates used by the tests depend on that.
        PlayerManager.Instance.stageId = stageId;
        GameManager.Instance.useRandomSeed = false;
        Engine.LoadScene("Play");
        // One step lets the loaded scene's objects run before PlayManager is looked up and
        // returned.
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
            // The unit's entry in the room data is cleared before the object is recycled.
            // Recycling alone would leave the room data still showing a unit on that cell.
            rc.roomData.ClearUnitOpFromMapNode(unit.GetComponent<UnitThinker>().unitMovement.mapNode);
            ObjectPool.Recycle(unit);
        }
        // The list is cleared after the loop and not inside it, because removing entries from a
        // list while foreach walks it throws.
        rc.unitGameObjectList.Clear();
        return pm;
    }

    // A unit of the player's starter deck, by the data it was made from
    private static string PlayerUnitId(string referenceId)
    {
        // Single throws if no starter unit, or more than one, has this referenceId, so a deck like
        // that fails the test here.
        return PlayerManager.Instance.playerUnitDatasDictionary.Values.Single(u => u.referenceId == referenceId).unitId;
    }

    private static UnitThinker SpawnPlayerUnit(PlayManager pm, string referenceId, int x, int y)
    {
        return pm.um.TrySpawnPlayerUnit(PlayerUnitId(referenceId), new MapNode(x, y), 0);
    }

    // A stage enemy that stands still where it is put, with little life
    private static UnitThinker SpawnTarget(PlayManager pm, string unitId, int x, int y)
    {
        // The exp of 3 is what the swordman test later expects in the spoil panel's exp
        // dictionary.
        ObjectProperty unitOp = new ObjectProperty { objectId = unitId, objectType = "skeleton", level = 1, life = 5, camp = "camp_b", exp = 3 };
        UnitThinker target = pm.um.TrySpawnEnemyUnit(unitId, new MapNode(x, y), unitOp);
        // With periodical thinking off the target neither walks nor attacks, so later distances
        // are measured from the cell where it was put.
        target.SetPeriodicalThinkActive(false);
        return target;
    }

    private static int Distance(MapNode a, MapNode b)
    {
        // Manhattan distance counts cells along the grid: (2,10) to (2,6) is 4, and 1 means the
        // two cells share a side.
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }

    [Fact]
    public void AutoSpawnedUnitsFightTheStageOnTheirOwnUntilTheEnemyNexusFalls()
    {
        PlayManager pm = LoadPlay(1);
        RoomComponent rc = pm.sm.currentRoomComponent;
        pm.AutoSpawn();

        // RunUntil returns true if the condition holds within 60 simulated seconds. The start of
        // stage loading marks the end of the fight, and the next lines check which nexus fell.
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
        // The second argument of OnDead is the unit that dealt the killing blow.
        enemy.unitHealth.OnDead += (me, from) => killer = from;

        Assert.Equal("swordman", swordman.unitBrain.name);
        Assert.True(Engine.RunUntil(() => enemy.unitHealth.dead, 30f));
        Assert.Same(swordman, killer);
        // A distance of 1 shows the swordman stopped on a cell next to the enemy to strike.
        Assert.Equal(1, Distance(swordman.unitMovement.mapNode, enemy.unitMovement.mapNode));
        // This is the exp of 3 that SpawnTarget gave the enemy, credited to the unit that killed
        // it.
        Assert.Equal(3, pm.pum.panel_spoil.expDictionary[swordman.unitData.unitId]);

        // the fallen unit leaves its cell, and the unit list, after its death animation
        Assert.True(Engine.RunUntil(() => enemy == null || !enemy.gameObject.activeSelf, 3f));
        // (2,6) is the cell where the enemy was put.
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
        // The weapon is swapped in the deck before spawning, so the brain follows the weapon:
        // shortbow gives archer and oakstaff gives wizard, as the inline data pairs them.
        PlayerManager.Instance.playerUnitItemsDictionary[PlayerUnitId("hero_bow")][UnitEquipment.weaponSlotIndex] = new UnitItem(weaponId, 1);
        UnitThinker shooter = SpawnPlayerUnit(pm, "hero_bow", 5, 6);
        UnitThinker target = SpawnTarget(pm, "skeleton_sword", 5, 3);
        UnitThinker hitFrom = null;
        target.unitHealth.OnTakeDamage += (me, from) => hitFrom = from;
        // The count is read before any shot. The later check that it dropped shows that firing
        // uses up projectiles.
        int projectiles = shooter.GetProjectileCount();

        Assert.Equal(brainId, shooter.unitBrain.name);
        Assert.True(Engine.RunUntil(() => hitFrom != null, 10f));
        Assert.Same(shooter, hitFrom);
        // (5,6) to (5,3) is 3 cells, so the shooter hits from where it was put without closing in,
        // facing up toward the smaller y.
        Assert.Equal(3, Distance(shooter.unitMovement.mapNode, target.unitMovement.mapNode));
        Assert.Equal(Direction.up, shooter.unitMovement.direction);
        Assert.True(shooter.GetProjectileCount() < projectiles);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MinerBreaksARockAndGathersItsOre()
    {
        PlayManager pm = StartPlay();
        // StartPlay removed only units, so the stage's things remain. Single fails unless stage 5
        // holds exactly one rock.
        RockComponent rock = pm.sm.currentRoomComponent.thingGameObjectList.Select(thing => thing.GetComponent<RockComponent>()).Single(thing => thing != null);
        // The contents are read before the rock breaks, because this is the key expected to show
        // up in the spoils.
        string ore = rock.thingOp.contents;
        UnitThinker miner = SpawnPlayerUnit(pm, "hero_pickaxe", 6, 10);

        Assert.Equal("miner", miner.unitBrain.name);
        Assert.True(Engine.RunUntil(() => rock.thingOp.isDestroyed, 30f));
        Assert.Equal(1, Distance(miner.unitMovement.mapNode, rock.mapNode));
        // The ore reaches the spoils as a later step, within 5 seconds of the rock being
        // destroyed.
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

        // Damage equal to the whole life kills the unit at once, and the dock's revive button
        // shows straight away.
        unit.unitHealth.TakeDamage(unit.unitHealth.life, 0, Direction.down, false, null);
        Assert.True(dock.button_revive.gameObject.activeSelf);
        // 2.5 seconds lets the death play out so that the tombstone is in place and the unit is
        // gone.
        Engine.Run(2.5f);
        TombstoneComponent tombstone = pm.sm.currentRoomComponent.GetTombstoneComponent(unitId);
        Assert.Equal(new MapNode(8, 10), tombstone.mapNode);
        // The tombstone's cell cannot be stood on.
        Assert.False(pm.sm.currentRoomData.GetStandStatus(new MapNode(8, 10)));
        Assert.Null(pm.um.GetPlayerUnitComponent(unitId));
        Assert.True(PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead);

        // the spell costs 10 SP at level 1: refused with a toast below that
        pm.currentSp = 9;
        // The toast is reset so that the text read next comes from this refused cast alone.
        pm.uim.toastPanel.Reset();
        Assert.False(pm.um.UseReviveSpell(PlayerManager.Instance.playerUnitDatasDictionary[unitId]));
        Assert.Equal("Not enough SP.", pm.uim.toastPanel.text_toast.text);
        // A refused cast takes no SP.
        Assert.Equal(9, pm.currentSp);
        Assert.NotNull(pm.sm.currentRoomComponent.GetTombstoneComponent(unitId));

        pm.currentSp = 12;
        Assert.True(pm.um.UseReviveSpell(PlayerManager.Instance.playerUnitDatasDictionary[unitId]));
        UnitThinker revived = pm.um.GetPlayerUnitComponent(unitId);
        // 12 minus the spell's cost of 10 leaves 2.
        Assert.Equal(2, pm.currentSp);
        Assert.Null(pm.sm.currentRoomComponent.GetTombstoneComponent(unitId));
        Assert.Equal(new MapNode(8, 10), revived.unitMovement.mapNode);
        Assert.Equal(revived.unitHealth.startingLife, revived.unitHealth.life);
        Assert.True(revived.unitOp.isRevived);
        Assert.True(revived.unitFace.deadRing.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void HealShieldAndBombFromTheDocksSpellButtonsTakeTheirSpAndWork()
    {
        PlayManager pm = StartPlay();
        var items = PlayerManager.Instance.playerUnitItemsDictionary;
        items[PlayerUnitId("hero_sword")][UnitEquipment.weaponSlotIndex] = new UnitItem("ironmace", 1);
        items[PlayerUnitId("hero_spear")][UnitEquipment.weaponSlotIndex] = new UnitItem("ironbattleaxe", 1);
        UnitThinker healer = SpawnPlayerUnit(pm, "hero_sword", 2, 10);
        UnitThinker guard = SpawnPlayerUnit(pm, "hero_spear", 8, 10);
        UnitThinker hurt = SpawnPlayerUnit(pm, "hero_bow", 6, 10);
        UnitThinker miner = SpawnPlayerUnit(pm, "hero_pickaxe", 5, 6);
        UnitThinker enemy = SpawnTarget(pm, "skeleton_sword", 5, 5);
        // Every player unit stops thinking, so only the spell casts below change life and SP; the
        // enemy is already still.
        pm.um.playerUnitComponents.ForEach(u => u.SetPeriodicalThinkActive(false));
        // Cast clicks the caster's spell button in the dock. The spell follows the weapon set
        // above: mace heals, battleaxe shields, and the pickaxe unit's spell is the bomb.
        void Cast(UnitThinker caster) => pm.uim.dockPanel.dockUnitWrapperDictionary[caster.unitData.unitId].button_spell.onClick.Invoke();
        pm.currentSp = 20;

        // heal (5 SP): 30% of its starting life to the most hurt unit
        hurt.unitHealth.TakeDamage(20, 0, Direction.down, false, null);
        int life = hurt.unitHealth.life;
        Cast(healer);
        // Integer arithmetic: with a startingLife of 50 the heal adds 50 * 3 / 10 = 15, and any
        // fraction is dropped.
        Assert.Equal(life + hurt.unitHealth.startingLife * 3 / 10, hurt.unitHealth.life);
        // The healed life is also written back to the player's unit op.
        Assert.Equal(hurt.unitHealth.life, PlayerManager.Instance.playerUnitOpDictionary[hurt.unitData.unitId].life);
        // 20 minus the heal's 5 leaves 15.
        Assert.Equal(15, pm.currentSp);

        // shield (4 SP): two shield points and the shield's mark, on the unit the heal would pick
        Cast(guard);
        Assert.Equal(2, hurt.unitHealth.shield);
        Assert.NotNull(hurt.unitFace.shieldSpell);
        // The caster does not shield itself here.
        Assert.Equal(0, guard.unitHealth.shield);
        // 15 minus the shield's 4 leaves 11.
        Assert.Equal(11, pm.currentSp);

        // bomb (6 SP): on the caster's cell, it hurts the enemy next to it after its fuse, then leaves the cell
        UnitThinker hitFrom = null;
        enemy.unitHealth.OnTakeDamage += (me, from) => hitFrom = from;
        life = enemy.unitHealth.life;
        Cast(miner);
        // The bomb sits on the miner's cell (5,6), next to the enemy at (5,5).
        BombComponent bomb = pm.sm.currentRoomComponent.GetThingGameObjectListFromMapNode(new MapNode(5, 6)).OfType<BombComponent>().Single();
        Assert.Equal(5, pm.currentSp);
        // 0.2 seconds before the fuse runs out nothing has been hit. 0.4 seconds later, 0.2 past
        // the fuse, the hit must have landed.
        Engine.Run(bomb.fuseDuration - 0.2f);
        Assert.Null(hitFrom);
        Engine.Run(0.4f);
        Assert.Same(miner, hitFrom);
        Assert.True(enemy.unitHealth.life < life);
        Assert.Empty(pm.sm.currentRoomComponent.GetThingGameObjectListFromMapNode(new MapNode(5, 6)));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AKickedPotAndAnOpenedChestDropTheirContentsOnceAndGatheringTakesThemToTheSpoils()
    {
        PlayManager pm = StartPlay();
        RoomComponent rc = pm.sm.currentRoomComponent;
        UnitThinker unit = SpawnPlayerUnit(pm, "hero_sword", 2, 10);
        unit.SetPeriodicalThinkActive(false);
        unit.unitMovement.SetDirection(Direction.up);
        // Facing up from (2,10), this is the cell where both things are placed.
        MapNode front = unit.unitMovement.GetFrontMapNode();
        // a pot and a chest on the cell the unit faces, as a room's render puts its things
        ThingComponent Place(string thingId, string contents, int quantity)
        {
            // Substring(6) drops the six-character "thing_" prefix: "thing_pot" becomes "pot" and
            // "thing_chest" becomes "chest".
            ObjectProperty op = new ObjectProperty { objectId = thingId, objectType = thingId.Substring(6), isObstacle = true, contents = contents, quantity = quantity };
            ThingComponent thing = ObjectPool.Spawn(PrefabManager.Instance.GetThingPrefab(thingId)).GetComponent<ThingComponent>();
            thing.Init(rc.roomData, front, op);
            // Both the component's dictionary and the room data get the thing, so lookups through
            // either one find it.
            rc.PutThingGameObjectToDictionary(front, thing);
            rc.roomData.SetThingOpToDictionary(front, op);
            return thing;
        }
        // The pot's quantity is 0, yet its lumber later counts as 1 in the spoils.
        ThingComponent pot = Place("thing_pot", "lumber", 0);
        ThingComponent chest = Place("thing_chest", "ore_iron", 3);
        string[] Items() => rc.GetItemGameObjectFromDictionary(front).Select(item => item.itemId).ToArray();

        // The kick breaks the pot but not the chest on the same cell.
        unit.unitHealth.KickAttackAction();
        Assert.True(pot.thingOp.isDestroyed);
        Assert.False(chest.thingOp.isDestroyed);
        Assert.Equal(new[] { "lumber" }, Items());
        unit.unitHealth.InteractAction();
        // The second interaction drops nothing more: ore_iron appears once.
        unit.unitHealth.InteractAction();
        Assert.Equal(new[] { "lumber", "ore_iron" }, Items());
        // After one step the broken pot has left the cell's thing list and only the chest remains.
        Engine.Step();
        Assert.Equal(new[] { chest }, rc.GetThingGameObjectListFromMapNode(front));

        // Gathering clears every item on the faced cell. The chest's quantity of 3 is counted as 3
        // ore.
        unit.unitHealth.GatheringAction();
        Assert.Empty(Items());
        Assert.Equal(1, pm.pum.panel_spoil.spoilDictionary["lumber"]);
        Assert.Equal(3, pm.pum.panel_spoil.spoilDictionary["ore_iron"]);
        Assert.Empty(Engine.exceptions);
    }
}
