/*
 * Reads room maps through RepositoryManager and checks each layer that SetMetaDataToRoomData
 * fills: terrain codes and blocking, object-layer things, towers and zones, markers with their
 * order and direction, the entrance mask and the height layer. ReadRoom gives every test its own
 * reset engine and an empty RoomModel filled from the room's text asset.
 */
using System.Linq;
using EllaLor;
using UnityEngine;
using Xunit;

// A room map of src/Resources/rooms read into a RoomModel.
public class RepositoryTests
{
    private static RoomModel ReadRoom(int roomId)
    {
        Engine.Reset();
        RepositoryManager repository = new GameObject().AddComponent<RepositoryManager>();
        // The repository's room supplies only the size; the cells are filled into a new RoomModel
        // so the test sees only what the text asset sets.
        RoomModel template = repository.GetRoom(roomId);
        RoomModel room = new RoomModel(roomId, template.roomSizeWidth, template.roomSizeHeight);
        // Every room is read with tutorial stage 5 as its stage data.
        repository.SetMetaDataToRoomData(repository.GetCampaignStageData("tutorial", 5), room, repository.GetRoomTextAsset(roomId));
        return room;
    }

    [Fact]
    public void CellsTakeTheTerrainCodesOfTheMapAndWallsHolesAndTowersBlock()
    {
        RoomModel room = ReadRoom(3);

        // A room size of 1 gives an 11 by 11 cell grid.
        Assert.Equal(1, room.roomSizeWidth);
        Assert.Equal(11, room.w);
        Assert.Equal(11, room.h);
        Assert.Equal((int)MapTerrainType.grass, room.metaNode[1, 1].terrainType);
        Assert.Equal((int)MapTerrainType.wall, room.metaNode[0, 3].terrainType);
        Assert.Equal((int)MapTerrainType.hole, room.metaNode[2, 5].terrainType);
        Assert.Equal((int)MapTerrainType.pebble, room.metaNode[5, 0].terrainType);
        // Wall and hole cells block, as does the tower cell at (5, 1); grass at (1, 1) stays
        // standable.
        Assert.False(room.GetStandStatus(new MapNode(0, 3)));
        Assert.False(room.GetStandStatus(new MapNode(2, 5)));
        Assert.False(room.GetStandStatus(new MapNode(5, 1)));
        Assert.True(room.GetStandStatus(new MapNode(1, 1)));
    }

    [Fact]
    public void ObjectLayerWaterBlocksAndTheBridgeIsOpen()
    {
        RoomModel room = ReadRoom(2);

        // Single requires exactly one thing on the water cell.
        Assert.Equal("thing_water", room.GetThingOpListFromMapNode(new MapNode(0, 4)).Single().objectId);
        Assert.False(room.GetStandStatus(new MapNode(0, 4)));
        Assert.True(room.GetStandStatus(new MapNode(5, 4)));
    }

    [Fact]
    public void TowersAndZonesCarryTheirProperties()
    {
        RoomModel room = ReadRoom(3);

        SYNONEX.ObjectProperty nexus = room.GetTowerOpFromMapNode(new MapNode(5, 9));
        Assert.Equal("camp_a", nexus.camp);
        Assert.Equal(TowerType.nexus.ToString(), nexus.objectType);
        // the green zone rectangle covers five cells of row 8
        Assert.Equal(5, room.thingOpList.Count(op => op.objectType == "greenzone"));
        Assert.NotNull(room.GetThingOpListFromMapNode(new MapNode(7, 8)));
    }

    [Fact]
    public void MarkersAreFoundWithTheirOrderAndDirectionAndMissingOnesAreMinusOne()
    {
        RoomModel room = ReadRoom(3);

        Assert.Equal(new MapNode(5, 3), room.GetMarker("boss"));
        Assert.Equal(new MapNode(5, 8), room.GetMarker("alpha"));
        // A marker the room lacks gives (-1, -1); the path-finding markers keep the map's order,
        // (5, 5) before (5, 2).
        Assert.Equal(new MapNode(-1, -1), room.GetMarker("unitposition_0"));
        Assert.Equal(new[] { new MapNode(5, 5), new MapNode(5, 2) }, room.pfMarkerMapNodeList);

        MapNodeObjectPropertySet npc = ReadRoom(5).GetMapNodeObjectPropertySet("npcposition_4");
        Assert.Equal(new MapNode(2, 9), npc.mapNode);
        Assert.Equal(Direction.up, npc.op.direction);
    }

    [Fact]
    public void EntranceMaskKeepsEnemiesOffThePlayerSide()
    {
        RoomModel room = ReadRoom(1);

        // The entrance mask marks (1, 8) as a cell where a unit can be put but not as an entrance
        // cell, unlike (1, 1).
        Assert.True(room.metaNode[1, 1].isPossiblePutUnitEntrance);
        Assert.False(room.metaNode[1, 8].isPossiblePutUnitEntrance);
        Assert.True(room.metaNode[1, 8].isPossiblePutUnit);
    }

    [Fact]
    public void HeightLayerRaisesCellsAndOthersStandOnTheFloor()
    {
        RoomModel room = ReadRoom(5);

        // Raised cells read 10, others 9.
        Assert.Equal(10, room.metaNode[5, 5].walkHeight);
        Assert.Equal(9, room.metaNode[0, 1].walkHeight);
    }
}
