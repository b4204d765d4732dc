/*
 * Builds the Play scene with PlayManager disabled and drives StageManager directly. Each test
 * makes, renders and path-finds a stage the way the game's loaders do, then checks layout, seeded
 * repeatability, the limit on enemy placement, pathfinding, tree and nexus callbacks, and attack
 * towers and traps. Every test starts from MakeWorld, which resets the engine and points
 * persistentDataPath at a new temporary folder, so data saved by one test cannot reach the next.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EllaLor;
using Pathfinding;
using SYNONEX;
using UnityEngine;
using Xunit;

// The battlefield: stages made and rendered by StageManager and RoomComponent, pathfinding, things and towers.
public class WorldTests
{
    // The Play scene as its builder composes it, PlayManager left unstarted: its flow (the stage it loads) is not tested here.
    private static StageManager MakeWorld()
    {
        Engine.Reset();
        // A fresh Guid names a new folder on each call.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "worldtests_" + System.Guid.NewGuid().ToString("N"));
        Engine.Build(() =>
        {
            PlayScene.Build();
            // PlayManager is disabled inside the build so that its flow never starts loading a
            // stage of its own.
            Object.FindObjectOfType<PlayManager>().enabled = false;
        });
        StageManager sm = Object.FindObjectOfType<StageManager>();
        // The unit manager is set up directly here, before any stage is made.
        sm.um.Init();
        // maxSp is set to 10; the tree test then expects SP to go from 0 to 1.
        Object.FindObjectOfType<PlayManager>().maxSp = 10;
        GameManager.Instance.useRandomSeed = false;
        return sm;
    }

    // As PlayManager and LobbyManager load a stage: make it, render it, then (in battle) the pathfinding grid.
    private static RoomComponent LoadStage(StageManager sm, StageModel stageData, StageType stageType, bool makeIngameData)
    {
        // With the fixed seed, the "random" room of the first room set is the same on every run.
        int roomId = RepositoryManager.Instance.GetRoomSet(stageData.roomSetIds[0]).GetRandomRoomId();
        sm.MakeStage(stageData, stageType, stageData.stageId, roomId, makeIngameData);
        sm.ProcessRoomRender(stageData, sm.currentRoomData);
        sm.InitPathFinding(sm.currentRoomData);
        return sm.currentRoomComponent;
    }

    /// <summary>
    /// Maps each cell to one object id. For things and items only the first entry in a cell is
    /// taken, and items overwrite things, which overwrite units, on a shared cell.
    /// </summary>
    private static Dictionary<MapNode, string> Layout(RoomModel roomData)
    {
        Dictionary<MapNode, string> layout = new Dictionary<MapNode, string>();
        foreach (var entry in roomData.unitOpDictionary) layout[entry.Key] = entry.Value.objectId;
        foreach (var entry in roomData.thingOpDictionary) layout[entry.Key] = entry.Value[0].objectId;
        foreach (var entry in roomData.itemOpDictionary) layout[entry.Key] = entry.Value[0].objectId;
        return layout;
    }

    [Fact]
    public void CampaignStageRendersEveryObjectOnItsCellFromTheSeed()
    {
        StageManager sm = MakeWorld();
        StageModel stageData = RepositoryManager.Instance.GetCampaignStageData("tutorial", 5);
        RoomComponent rc = LoadStage(sm, stageData, StageType.campaign, true);
        RoomModel roomData = sm.currentRoomData;

        // One block object per map cell, w times h.
        Assert.Equal(roomData.w * roomData.h, rc.blockGameObjectList.Count);
        Assert.Equal(new MapNode(5, 9), rc.alphaNexusTower.mapNode);
        Assert.Equal(new MapNode(5, 1), rc.bravoNexusTower.mapNode);
        Assert.Equal(2, rc.towerGameObjectList.Count);

        // enemies (unitCount a room unit) and the boss on its marker, each unit standing on its cell
        Assert.Equal(stageData.unitCount + 1, rc.unitGameObjectList.Count);
        foreach (var entry in roomData.unitOpDictionary)
        {
            // Units are matched by reference to their op, so each op must have exactly one unit
            // object.
            UnitThinker unit = rc.unitGameObjectList.Select(u => u.GetComponent<UnitThinker>()).Single(u => u.unitOp == entry.Value);
            Assert.Equal(entry.Key, unit.unitMovement.mapNode);
            // Both the cell and the world position derived from it must agree.
            Assert.Equal(sm.GetPositionFromMapNode(roomData, entry.Key), unit.transform.position);
        }
        Assert.True(roomData.GetUnitOpFromMapNode(roomData.GetMarker("boss")).isBoss);

        // the thing set (trees, rocks, grass, flowers) and the map's deploy zone; the item set's coins and gems
        foreach (var entry in roomData.thingOpDictionary)
        {
            // The number of thing objects on each cell matches the number of thing ops in the room
            // data for that cell.
            Assert.Equal(entry.Value.Count, rc.GetThingGameObjectListFromMapNode(entry.Key).Count);
        }
        // The distinct thing types are sorted alphabetically so they can be compared with a fixed
        // array.
        string[] kinds = rc.thingGameObjectList.Select(t => t.GetComponent<ThingComponent>().thingType.ToString()).Distinct().OrderBy(k => k).ToArray();
        Assert.Equal(new[] { "deco", "grass", "greenzone", "rock", "tree" }, kinds);
        Assert.Equal(5, rc.greenZones.Count);
        Assert.Equal(roomData.itemOpList.Count, rc.itemGameObjectList.Count);
        // Every item object's op is found in the room data on the item's own cell.
        Assert.All(rc.itemGameObjectList, item => Assert.Contains(item.itemOp, roomData.GetItemOpListFromMapNode(item.mapNode)));
        Assert.NotEmpty(roomData.itemOpList);

        // the same seed gives the same stage again, down to the kind of each rock
        Dictionary<MapNode, string> first = Layout(roomData);
        LoadStage(sm, stageData, StageType.campaign, true);
        // The key y * 100 + x orders the cells row by row and is unique while x stays under 100.
        // Both sides are sorted the same way, so dictionary order does not matter.
        Assert.Equal(first.OrderBy(e => e.Key.y * 100 + e.Key.x), Layout(sm.currentRoomData).OrderBy(e => e.Key.y * 100 + e.Key.x));
    }

    [Fact]
    public void StageWithMoreEnemiesThanFreeCellsFillsEveryFreeCellAndStops()
    {
        StageManager sm = MakeWorld();
        StageModel stageData = RepositoryManager.Instance.GetCampaignStageData("tutorial", 1);
        // 200 enemies is more than the free cells, which forces placement to run out of room.
        stageData.unitCount = 200;
        // Running the load on a task with a 60-second wait makes a placement loop that never ends
        // fail the test instead of hanging it.
        Assert.True(Task.Run(() => LoadStage(sm, stageData, StageType.campaign, true)).Wait(System.TimeSpan.FromSeconds(60)));

        RoomModel roomData = sm.currentRoomData;
        for (int x = 0; x < roomData.w; x++)
        {
            for (int y = 0; y < roomData.h; y++)
            {
                MapNode node = new MapNode(x, y);
                // A free cell allows units and entrance placement, has no tower, and has a thing
                // status of true.
                if (roomData.metaNode[x, y].isPossiblePutUnit && roomData.metaNode[x, y].isPossiblePutUnitEntrance
                    && roomData.GetTowerOpFromMapNode(node) == null && roomData.GetThingStatus(node))
                {
                    Assert.NotNull(roomData.GetUnitOpFromMapNode(node));
                }
            }
        }
        // Every placed unit op was also rendered as a unit object.
        Assert.Equal(roomData.unitOpDictionary.Count, sm.currentRoomComponent.unitGameObjectList.Count);
    }

    [Fact]
    public void PathGoesAroundAnObstacleAndNoneReachesAWalledInCell()
    {
        StageManager sm = MakeWorld();
        StageModel stageData = RepositoryManager.Instance.GetCampaignStageData("tutorial", 1);
        LoadStage(sm, stageData, StageType.campaign, false);
        RoomModel roomData = sm.currentRoomData;

        // a fence across the middle and a cell shut in on four sides
        List<MapNode> fence = new List<MapNode>();
        // A wall at x = 5 covers y from 3 to 7, between the start (3,5) and the goal (7,5).
        for (int y = 3; y <= 7; y++) fence.Add(new MapNode(5, y));
        MapNode shutIn = new MapNode(2, 2);
        // The four neighbours of (2,2) shut that cell in.
        fence.AddRange(new[] { new MapNode(1, 2), new MapNode(3, 2), new MapNode(2, 1), new MapNode(2, 3) });
        foreach (MapNode node in fence)
        {
            roomData.SetThingOpToDictionary(node, new ObjectProperty { objectId = "thing_deco", objectType = "deco", isObstacle = true });
        }

        List<(MapNode[] path, bool success)> answers = new List<(MapNode[], bool)>();
        // The requests pass no unit. The asserts below take answers[0] to be this first request,
        // so they rely on answers arriving in request order.
        PathRequestManager.RequestPath(null, new MapNode(3, 5), new MapNode(7, 5), PathRequestType.targetmove, (u, path, success, type) => answers.Add((path, success)));
        PathRequestManager.RequestPath(null, new MapNode(7, 5), shutIn, PathRequestType.targetmove, (u, path, success, type) => answers.Add((path, success)));
        Assert.True(Engine.RunUntil(() => answers.Count == 2, 1f));

        MapNode[] around = answers[0].path;
        Assert.True(answers[0].success);
        Assert.Equal(new MapNode(7, 5), around.Last());
        // The straight line is 4 steps. The wall forces a detour round y = 2 or y = 8, 3 rows out
        // and 3 back: 4 + 6 = 10. The start cell is not part of the path.
        Assert.Equal(4 + 2 * 3, around.Length);
        MapNode previous = new MapNode(3, 5);
        foreach (MapNode step in around)
        {
            // Each step moves exactly one cell along x or y from the one before, beginning from
            // the start cell.
            Assert.Equal(1, Mathf.Abs(step.x - previous.x) + Mathf.Abs(step.y - previous.y));
            Assert.DoesNotContain(step, fence);
            previous = step;
        }
        Assert.False(answers[1].success);
        // A failed request returns an empty path, not null.
        Assert.Empty(answers[1].path);
    }

    [Fact]
    public void FallenTreeAndDestroyedNexusReachTheRoomsHandlers()
    {
        StageManager sm = MakeWorld();
        // the lobby's backdrop stage: its trees without units
        RoomComponent rc = LoadStage(sm, RepositoryManager.Instance.GetDecorationStageData(2), StageType.decoration, false);
        PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
        GoalStatus goalStatus = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>().goalStatus;

        List<TreeComponent> trees = rc.thingGameObjectList.Select(t => t.GetComponent<TreeComponent>()).Where(t => t != null).ToList();
        // Decoration stage 2 holds six trees.
        Assert.Equal(6, trees.Count);
        TreeComponent tree = trees[0];
        MapNode treeNode = tree.mapNode;
        // Setting contents makes the fallen tree drop a lumber item.
        tree.thingOp.contents = "lumber";
        // Damage one short of startingLife leaves the tree standing, so its cell still cannot be
        // stood on.
        tree.TakeDamage(tree.startingLife - 1, Direction.left, null);
        Assert.False(sm.currentRoomData.GetStandStatus(treeNode));
        tree.TakeDamage(1, Direction.left, null);

        // OnTreeFall: the goal status counts the trees left, and the player gains SP
        Assert.Equal("5", goalStatus.text_tree.text);
        Assert.Equal(1, pm.currentSp);
        // The cell can be stood on right after the fall, before the tree object is removed.
        Assert.True(sm.currentRoomData.GetStandStatus(treeNode));
        // Once fallDuration has passed, the tree object leaves the lists and its lumber lies on
        // the cell.
        Engine.Run(tree.fallDuration + 0.1f);
        Assert.DoesNotContain(tree.gameObject, rc.thingGameObjectList);
        Assert.Empty(rc.GetThingGameObjectListFromMapNode(treeNode));
        Assert.Equal("lumber", rc.GetItemGameObjectFromDictionary(treeNode).Single().itemId);

        // a nexus of the campaign stage falls: OnTowerDead ends the stage and the view moves to it
        rc = LoadStage(sm, RepositoryManager.Instance.GetCampaignStageData("tutorial", 1), StageType.campaign, false);
        NexusTower nexus = rc.alphaNexusTower;
        // Damage equal to the nexus's whole life, dealt by camp_b, destroys it.
        nexus.NexusTowerTakeDamage(nexus.life, null, Camp.camp_b);
        Assert.True(nexus.dead);
        Assert.True(pm.isLoadingStage);
        Assert.True(sm.cc.isCutScene);
        Engine.Run(1.1f);
        // Only x and z are compared, to three decimal places; the camera's height is not checked.
        Assert.Equal(nexus.transform.position.x, sm.cc.transform.position.x, 3);
        Assert.Equal(nexus.transform.position.z, sm.cc.transform.position.z, 3);
    }

    [Fact]
    public void EnemyAttackTowerShootsAPlayerUnitInRangeAndItsThornFloorHurtsOneStandingOnIt()
    {
        StageManager sm = MakeWorld();
        RoomComponent rc = LoadStage(sm, RepositoryManager.Instance.GetCampaignStageData("tutorial", 4), StageType.campaign, false);
        RoomModel roomData = sm.currentRoomData;
        AttackTower tower = rc.GetTowerGameObjectFromMapNode(new MapNode(7, 2)) as AttackTower;
        ThornFloorComponent thorns = rc.GetThingGameObjectListFromMapNode(new MapNode(7, 3)).OfType<ThornFloorComponent>().Single();
        Assert.Equal(Camp.camp_b, tower.camp);
        Assert.Equal(Camp.camp_b, thorns.myCamp);
        // The thorn cell's thing status is true, so a unit can be put on it.
        Assert.True(roomData.GetThingStatus(thorns.mapNode));

        // a deck of two starter units (as the sign-in keeps it) and its dock, as PlayManager makes it at a stage's load
        PlayerManager player = PlayerManager.Instance;
        // A deck with one formation, filled in the loop below.
        player.playerData = new DDBPlayer { Formations = new List<List<DDBFormation>> { new List<DDBFormation>() } };
        foreach (string unitId in new[] { "hero_sword", "hero_spear" })
        {
            player.playerUnitDatasDictionary[unitId] = (UnitModel)RepositoryManager.Instance.GetStageUnit(unitId).Clone();
            // SlotIndex is Count - 1 after each add, giving slots 0 and 1.
            player.playerData.Formations[0].Add(new DDBFormation { SlotIndex = player.playerUnitDatasDictionary.Count - 1, UnitId = unitId });
        }
        // The unit ops and the dock are built from this deck before anything is spawned from it.
        player.ResetPlayerUnitOp();
        sm.um.uim.dockPanel.Init();

        // spawned as from the dock, left standing
        UnitThinker Spawn(string unitId, MapNode node)
        {
            UnitThinker unit = sm.um.TrySpawnPlayerUnit(unitId, node, 0);
            unit.SetPeriodicalThinkActive(false);
            return unit;
        }

        // three cells from the tower: its arrow comes down on the unit for the tower's attack
        UnitThinker target = Spawn("hero_sword", new MapNode(5, 3));
        int life = target.unitHealth.life;
        // The wait allows one attackInterval plus 2 seconds for the arrow to land.
        Assert.True(Engine.RunUntil(() => target.unitHealth.life < life, tower.attackInterval + 2f));
        // A single hit takes exactly the tower's attack value.
        Assert.Equal(life - tower.towerData.attack, target.unitHealth.life);

        // the towers stopped (as at a stage's end) shoot no more, and again once resumed
        rc.SetRoomTowerThink(false);
        life = target.unitHealth.life;
        Engine.Run(tower.attackInterval + 2f);
        Assert.Equal(life, target.unitHealth.life);
        rc.SetRoomTowerThink(true);
        Assert.True(Engine.RunUntil(() => target.unitHealth.life < life, tower.attackInterval + 2f));

        // stopped, the thorns hurt a unit on their cell for the trap's attack
        rc.SetRoomTowerThink(false);
        // With the towers stopped, any damage to this unit comes from the thorns; stopping the
        // towers is expected not to stop the trap.
        UnitThinker walker = Spawn("hero_spear", thorns.mapNode);
        life = walker.unitHealth.life;
        Assert.True(Engine.RunUntil(() => walker.unitHealth.life < life, thorns.thornInterval + 0.5f));
        // A single thorn tick takes exactly the trap's attack value.
        Assert.Equal(life - thorns.trapData.attack, walker.unitHealth.life);
        Assert.Empty(Engine.exceptions);
    }
}
