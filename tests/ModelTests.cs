/*
 * Checks model rules mostly on objects built directly, without the engine. Stage range lookups are
 * covered, along with picking a room through RepositoryManager's room sets. RoomModel's cell
 * occupancy by things, units and towers is checked through metaNode, the path-finding grid and
 * GetStandStatus, along with marker lookup and room set parsing. Only the random-room test needs
 * Engine.Reset and a repository.
 */
using System.Collections.Generic;
using System.Linq;
using EllaLor;
using SYNONEX;
using UnityEngine;
using Xunit;

// Rules of the game's models.
public class ModelTests
{
    private static StageModel MakeStage(List<int> roomSetIds)
    {
        // All arguments but the room set ids are fixed; the tests that use this read only the
        // ranges or the room sets.
        return new StageModel(1, roomSetIds, 0, 0, -1, 0, 0, "tutorial", ArenaGrade.none, 0, -1, -1, StageType.campaign,
                              "stage", 1, 1, StageTheme.field, -1, false);
    }

    [Fact]
    public void EnemyIsTheUnitWhoseRangeHoldsTheValue()
    {
        StageModel stage = MakeStage(new List<int>());
        // UnitRange here takes id, level, then two bounds: a spans 0 to 3 and b spans 3 to 5.
        // Value 2 lies only in a. Value 3 ends a's span and starts b's, and the test expects b
        // with its level 4.
        stage.stageUnitRangeList = new List<UnitRange> { new UnitRange("a", 1, 0, 3), new UnitRange("b", 4, 3, 5) };

        Assert.Equal("a", stage.GetEnemyIdUsingRangeValue(2).unitId);
        StageUnitSet enemy = stage.GetEnemyIdUsingRangeValue(3);
        Assert.Equal("b", enemy.unitId);
        Assert.Equal(4, enemy.unitLevel);
    }

    [Fact]
    public void BossIsTheUnitWhoseRangeHoldsTheValueAndNoneWithoutRanges()
    {
        StageModel stage = MakeStage(new List<int>());
        // A new stage with no boss ranges must give null, not throw.
        Assert.Null(stage.GetBossIdUsingRangeValue(0));

        stage.stageBossRangeList = new List<UnitRange> { new UnitRange("boss_a", 5, 0, 1), new UnitRange("boss_b", 6, 1, 2) };
        Assert.Equal("boss_b", stage.GetBossIdUsingRangeValue(1).unitId);
    }

    [Fact]
    public void RandomRoomComesFromTheStageRoomSets()
    {
        Engine.Reset();
        new GameObject().AddComponent<RepositoryManager>();
        // room sets 1 and 3 hold rooms 1 and 3; set 99 does not exist
        StageModel stage = MakeStage(new List<int> { 1, 99, 3 });

        // Fifty draws make it near certain both real sets come up; the set must be exactly {1, 3},
        // so the missing set 99 adds no room.
        HashSet<int> picked = new HashSet<int>(Enumerable.Range(0, 50).Select(i => stage.GetRandomRoomIdFromRoomSets()));

        Assert.Equal(new HashSet<int> { 1, 3 }, picked);
    }

    [Fact]
    public void ObstacleThingsBlockACellUntilDestroyedAndOthersDoNot()
    {
        RoomModel room = new RoomModel(1, 1, 1);
        MapNode cell = new MapNode(2, 3);
        ObjectProperty rock = new ObjectProperty() { isObstacle = true };

        room.SetThingOpToDictionary(cell, rock);
        // An obstacle blocks its cell; setting isDestroyed alone changes nothing until
        // UpdateStandStatus recomputes the cell, which then returns true.
        Assert.False(room.GetStandStatus(cell));
        rock.isDestroyed = true;
        Assert.True(room.UpdateStandStatus(cell));

        MapNode flowerCell = new MapNode(3, 3);
        room.SetThingOpToDictionary(flowerCell, new ObjectProperty() { isObstacle = false });
        Assert.True(room.GetStandStatus(flowerCell));
    }

    [Fact]
    public void LivingUnitOccupiesACellUntilClearedAndThePathFindingGridFollows()
    {
        RoomModel room = new RoomModel(1, 1, 1);
        // The grid is filled by hand with one Node at [4, 4], starting standable and without a
        // unit, so the test can see the unit calls update the path-finding grid as well as
        // metaNode.
        room.grid = new Node[room.w, room.h];
        room.grid[4, 4] = new Node(true, false, Vector3.zero, 4, 4);
        MapNode cell = new MapNode(4, 4);

        room.SetUnitOpToDictionary(cell, new ObjectProperty());
        Assert.False(room.GetStandStatus(cell));
        Assert.True(room.metaNode[4, 4].hasUnit);
        Assert.False(room.grid[4, 4].isStandable);
        Assert.True(room.grid[4, 4].hasUnit);

        // Clearing must undo both the stand status and the hasUnit mark.
        room.ClearUnitOpFromMapNode(cell);
        Assert.True(room.GetStandStatus(cell));
        Assert.False(room.metaNode[4, 4].hasUnit);

        // a dead unit no longer marks its cell
        room.SetUnitOpToDictionary(cell, new ObjectProperty() { isDead = true });
        Assert.True(room.metaNode[4, 4].isStandable);
        Assert.False(room.metaNode[4, 4].hasUnit);
    }

    [Fact]
    public void TowerBlocksItsCell()
    {
        RoomModel room = new RoomModel(1, 1, 1);
        MapNode cell = new MapNode(5, 1);

        // A tower blocks its cell and ClearTowerOpFromMapNode frees it again.
        room.SetTowerOpToDictionary(cell, new ObjectProperty());
        Assert.False(room.GetStandStatus(cell));

        room.ClearTowerOpFromMapNode(cell);
        Assert.True(room.GetStandStatus(cell));
    }

    [Fact]
    public void MarkerIsFoundByNameAndMinusOneWhenAbsent()
    {
        RoomModel room = new RoomModel(1, 1, 1);
        room.markerMapNodeDictionary["alpha"] = new MapNode(3, 4);

        Assert.Equal(new MapNode(3, 4), room.GetMarker("alpha"));
        // An unknown marker name gives MapNode(-1, -1) rather than an exception or null.
        Assert.True(room.GetMarker("boss") == new MapNode(-1, -1));
    }

    [Fact]
    public void RoomSetReadsItsCommaSeparatedRooms()
    {
        // The comma-separated text is parsed in order, so the list is 4, 2, 9, and a random pick
        // must come from it.
        RoomSetModel roomSet = new RoomSetModel(7, "4,2,9");

        Assert.Equal(new List<int> { 4, 2, 9 }, roomSet.roomIdList);
        Assert.Contains(roomSet.GetRandomRoomId(), roomSet.roomIdList);
    }
}
