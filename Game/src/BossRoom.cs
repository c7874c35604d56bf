using UnityEngine;

public class BossRoom : Room
{
	/// <summary>
	/// Every boss room links to the rest of the level through its south door.
	/// </summary>
	public override DOOR_DIRECTION GetRandomUnusedDoor()
	{
		// Only one exit
		return DOOR_DIRECTION.SOUTH;
	}
}
