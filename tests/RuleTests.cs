/*
 * Calls Count and Utility's direction helpers directly, with no scene, and compares the results
 * with fixed answers.
 */
using Xunit;

/// <summary>
/// The rules the game's jobs rest on: Count behind every health bar, and the door directions
/// that level generation and room travel use.
/// </summary>
[Collection("Random")]
public class RuleTests
{
    [Fact]
    public void CountClampsBetweenZeroAndItsMaximum()
    {
        Count count = new Count(15);
        // 15 - 9 = 6, and 6 / 15 = 0.4, compared to three decimal places.
        count.Remove(9);
        Assert.Equal(6, count.current);
        Assert.Equal(0.4f, count.percentage, 3);
        Assert.False(count.isDepleted);
        // 6 + 20 is capped at the maximum of 15; removing 40 then floors at 0, which counts as
        // depleted.
        count.Add(20);
        Assert.Equal(15, count.current);
        count.Remove(40);
        Assert.Equal(0, count.current);
        Assert.True(count.isDepleted);
    }

    [Fact]
    public void EachDoorDirectionHasItsOpposite()
    {
        Assert.Equal(DOOR_DIRECTION.SOUTH, Utility.GetOppositeDirection(DOOR_DIRECTION.NORTH));
        Assert.Equal(DOOR_DIRECTION.NORTH, Utility.GetOppositeDirection(DOOR_DIRECTION.SOUTH));
        Assert.Equal(DOOR_DIRECTION.WEST, Utility.GetOppositeDirection(DOOR_DIRECTION.EAST));
        Assert.Equal(DOOR_DIRECTION.EAST, Utility.GetOppositeDirection(DOOR_DIRECTION.WEST));
    }

    [Fact]
    public void DoorNamesTurnIntoDirections()
    {
        // Matching ignores case and extra words. "northeast" is expected to give NORTH, and
        // "Door", which names no direction, also gives NORTH.
        Assert.Equal(DOOR_DIRECTION.EAST, Utility.StringToDirection("East Door"));
        Assert.Equal(DOOR_DIRECTION.WEST, Utility.StringToDirection("WEST"));
        Assert.Equal(DOOR_DIRECTION.SOUTH, Utility.StringToDirection("south"));
        Assert.Equal(DOOR_DIRECTION.NORTH, Utility.StringToDirection("northeast"));
        Assert.Equal(DOOR_DIRECTION.NORTH, Utility.StringToDirection("Door"));
    }
}
