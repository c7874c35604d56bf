/// <summary>
/// Names four compass directions in clockwise order, valued 0 (NORTH) to 3 (WEST).
/// </summary>
public enum DOOR_DIRECTION
{
    NORTH,
    EAST,
    SOUTH,
    WEST
}
