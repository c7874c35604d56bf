using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Swaps EAST with WEST and NORTH with SOUTH. Any other value is returned unchanged.
    /// </summary>
    public static DOOR_DIRECTION GetOppositeDirection(DOOR_DIRECTION direction)
    {
        switch (direction)
        {
            case DOOR_DIRECTION.EAST:
                direction = DOOR_DIRECTION.WEST;
                break;
            case DOOR_DIRECTION.NORTH:
                direction = DOOR_DIRECTION.SOUTH;
                break;
            case DOOR_DIRECTION.SOUTH:
                direction = DOOR_DIRECTION.NORTH;
                break;
            case DOOR_DIRECTION.WEST:
                direction = DOOR_DIRECTION.EAST;
                break;
        }
        return direction;

    }
#region Extensions
    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so the index runs from 0 to Length -
    /// 1. On an empty array, index 0 is out of range.
    /// </summary>
    public static T RandomElement<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

    public static T RandomElement<T>(this List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }
#endregion
    /// <summary>
    /// The match ignores case and is checked in the order north, east, south, west, so
    /// "NorthEastDoor" gives NORTH. A name with none of these words also gives NORTH.
    /// </summary>
    public static DOOR_DIRECTION StringToDirection(string doorTriggerName)
    {
        if (doorTriggerName.ToLower().Contains("north"))
            return DOOR_DIRECTION.NORTH;
        else if (doorTriggerName.ToLower().Contains("east"))
            return DOOR_DIRECTION.EAST;
        else if (doorTriggerName.ToLower().Contains("south"))
            return DOOR_DIRECTION.SOUTH;
        else if (doorTriggerName.ToLower().Contains("west"))
            return DOOR_DIRECTION.WEST;
        else
            return DOOR_DIRECTION.NORTH;
    }
    /// <summary>
    /// Blinks the sprite three times between half-transparent and white, 0.05 seconds each, for 0.3
    /// seconds in all. It always finishes white, whatever the colour was before.
    /// </summary>
    public static IEnumerator FlashSprite(SpriteRenderer renderer)
    {
        for (int i = 0; i < 3; i++)
        {
            renderer.color = new Color(1,1,1,0.5f);
            yield return new WaitForSeconds(0.05f);
            renderer.color = Color.white;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
