/*
 * Checks level generation by loading the "LevelGenerationTest" scene through Play and then
 * inspecting the Room and AI objects left in the scene. The whole-level test looks at the layout
 * and door links, and at where turrets sit. The door test builds its own room inside that scene,
 * with its connections set by reflection. The turret test loads the scene directly and trims the
 * factory's layouts before any frames run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Random")]
public class LevelTests
{
    /// <summary>
    /// Walked in this order for every room, so each of the four door slots is checked.
    /// </summary>
    private static readonly DOOR_DIRECTION[] Directions = { DOOR_DIRECTION.NORTH, DOOR_DIRECTION.EAST, DOOR_DIRECTION.SOUTH, DOOR_DIRECTION.WEST };

    [Fact]
    public void LevelGenerationTestSceneBuildsWholeLevelsForAnyDraw()
    {
        // Each load makes a new random draw, so many runs are needed to cover rare layouts.
        for (int run = 0; run < 300; run++)
        {
            string output = Play.Start("LevelGenerationTest");
            Assert.DoesNotContain("Exception", output);
            Room[] rooms = Object.FindObjectsOfType<Room>();
            Assert.Equal(10, rooms.Length);
            // The boss room sits at the origin, and the foyer sits one room height (7) below it.
            Assert.Equal(Vector3.zero, rooms.Single(r => r is BossRoom).transform.position);
            Room foyer = rooms.Single(r => r is FoyerRoom);
            Assert.Equal(new Vector3(0, -7), foyer.transform.position);
            // Ten distinct positions for ten rooms means no two rooms share a cell.
            Assert.Equal(10, rooms.Select(r => r.transform.position.ToString()).Distinct().Count());
            foreach (Room room in rooms)
            {
                Vector3 p = room.transform.position;
                // Rooms lie on a grid 11 wide and 7 tall, so (22, -7) passes and (5, 0) fails.
                Assert.True(p.x % 11 == 0 && p.y % 7 == 0, p.ToString());
                foreach (DOOR_DIRECTION d in Directions)
                {
                    Room next = room.GetNextRoomByDirection(d);
                    // Links must be two-way: if a room's NORTH neighbour is next, then next's
                    // SOUTH neighbour must be this room.
                    Assert.True(next == null || next.GetNextRoomByDirection(Utility.GetOppositeDirection(d)) == room);
                    // The child name is built from the enum name, so NORTH looks up "North Door";
                    // an active door counts as open.
                    bool open = room.transform.Find(d.ToString()[0] + d.ToString().Substring(1).ToLower() + " Door").gameObject.activeSelf;
                    Assert.True(!open || next != null, room.name + " has an open door to nowhere");
                }
            }
            AI[] turrets = Object.FindObjectsOfType<AI>();
            Assert.InRange(turrets.Length, 0, 3);
            // A turret's parent must be a room other than the foyer and the boss room, and its
            // name must not contain "Spike".
            Assert.All(turrets, t => Assert.True(t.transform.parent.GetComponent<Room>() != foyer && !(t.transform.parent.GetComponent<Room>() is BossRoom) && !t.transform.parent.name.Contains("Spike")));
        }
    }

    [Fact]
    public void RoomsSitOneRoomSizeAwayThroughADoor()
    {
        Room room = new GameObject("Room").AddComponent<Room>();
        // Offsets are (0, ±7) for north and south and (±11, 0) for east and west.
        Assert.Equal(new Vector3(0, 7), room.GetAdjacentRoomPosition(DOOR_DIRECTION.NORTH));
        Assert.Equal(new Vector3(-11, 0), room.GetAdjacentRoomPosition(DOOR_DIRECTION.WEST));
        // SetRoomPosition returns the opposite direction's offset, so SOUTH gives (0, 7) and EAST
        // gives (-11, 0).
        Assert.Equal(new Vector3(0, 7), room.SetRoomPosition(DOOR_DIRECTION.SOUTH));
        Assert.Equal(new Vector3(-11, 0), room.SetRoomPosition(DOOR_DIRECTION.EAST));
    }

    [Fact]
    public void ARoomPicksOnlyADoorItHasNotUsed()
    {
        for (int run = 0; run < 20; run++)
        {
            Play.Start("LevelGenerationTest");
            GameObject o = new GameObject("Foyer like");
            // Unity defers Awake on an inactive object, so the connection list below is in place
            // before the room starts.
            o.SetActive(false);
            Room room = o.AddComponent<Room>();
            typeof(Room).GetField("_availableConnections", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(room, new List<DOOR_DIRECTION> { DOOR_DIRECTION.NORTH, DOOR_DIRECTION.WEST, DOOR_DIRECTION.EAST });
            o.SetActive(true);
            room.Reset();
            // Linking the room to itself marks NORTH and WEST as used, which leaves EAST as the
            // only unused door.
            room.SetRoom(room, DOOR_DIRECTION.NORTH);
            room.SetRoom(room, DOOR_DIRECTION.WEST);
            Assert.True(room.HasUnusedDoor());
            Assert.Equal(DOOR_DIRECTION.EAST, room.GetRandomUnusedDoor());
        }
    }

    [Fact]
    public void TurretsAreLeftOutWhenEveryRoomIsExcluded()
    {
        // The scene is loaded without running frames, so the layout pool can be changed before
        // generation runs.
        Scenes.Register();
        Host.LoadScene("LevelGenerationTest");
        LevelFactory factory = Play.Find<LevelFactory>();
        System.Reflection.FieldInfo layouts = typeof(LevelFactory).GetField("_availableRoomLayouts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Only layouts with "Spike" in their names stay, so every room excludes turrets.
        layouts.SetValue(factory, ((Room[])layouts.GetValue(factory)).Where(r => r.name.Contains("Spike")).ToArray());
        // Running on a task bounds a generation that never ends to 20 seconds instead of hanging
        // the run.
        System.Threading.Tasks.Task<string> frame = System.Threading.Tasks.Task.Run(() => Play.Run("wait 0.1"));
        Assert.True(frame.Wait(System.TimeSpan.FromSeconds(20)), "level generation did not end");
        string output = frame.Result;
        Assert.Contains("Finished Generating rooms", output);
        Assert.Equal(10, Object.FindObjectsOfType<Room>().Length);
        Assert.Empty(Object.FindObjectsOfType<AI>());
    }
}
