using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RNG;

/// <summary>
/// A room is like a container which can store the current instantiated room's dimensions
/// It can contain the current room's previous room, and it can create a new room
/// </summary>
public class Room : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Distance between neighbouring room centres; multiplication with Vector2 is per component, so
    /// Vector2.left * (11, 7) gives (-11, 0).
    /// </summary>
    [SerializeField]
    /// <summary>
    /// This room's size
    /// </summary>
    public Vector2 ROOM_SIZE = new Vector2(11, 7);

    /// <summary>
    /// This room's background
    /// </summary>
    protected SpriteRenderer _background;

    /// <summary>
    /// The frames surrounding the doors
    /// </summary>
    [SerializeField]
    protected SpriteRenderer[] _doorFrames;

    /// <summary>
    /// A dictionary to be used for saving chosen doors (determines entire map)
    /// </summary>
    protected Dictionary<DOOR_DIRECTION, Room> _usedDoors;

    /// <summary>
    /// A dictionary for adjacent rooms
    /// </summary>
    protected Dictionary<DOOR_DIRECTION, Room> _adjacentRooms;

    ///<summary>
    ///Used for visual representations of pointers to each room
    ///</summary>
    [SerializeField]
    protected Room[] _doors;

    /// <summary>
    /// These are the available door connections -- used to close the unused doors at the end of the room dungeon's generation sequence
    /// </summary>
    [SerializeField]
    protected List<DOOR_DIRECTION> _availableConnections;


    [SerializeField]
    protected Transform[] _enemySpawns;

    [SerializeField]
    protected Transform[] _turretSpawns;

    /// <summary>
    /// Handles whether or not this room has generated enemies already
    /// </summary>
    protected bool enemies_generated = false;

    /// <summary>
    /// The amount of turrets currently in the room
    /// </summary>
    public int TurretsInRoom
    {
        get { return _turretsInRoom.Count; }
    }

    /// <summary>
    /// A list of enemies in this room
    /// </summary>
    private List<AI> _enemiesInRoom;
    
    /// <summary>
    /// A list of enemies which are turrets
    /// </summary>
    private List<AI> _turretsInRoom;
    #endregion

    #region Unity Messages

    /// <summary>
    /// Helper awake method for children to inherit from to setup all of the parent's initialization information
    /// </summary>
    protected virtual void Awake()
    {
        _background = GetComponent<SpriteRenderer>();
        // All collections are created here, so Reset, SetRoom and the spawn methods need Awake to
        // have run first. Reset does not clear the enemy and turret lists.
        _usedDoors = new Dictionary<DOOR_DIRECTION, Room>();
        _adjacentRooms = new Dictionary<DOOR_DIRECTION, Room>();
        _enemiesInRoom = new List<AI>();
        _turretsInRoom = new List<AI>();
    }
    #endregion

    #region Custom Methods
    /// <summary>
    /// Resets the variables of the room sot heir values are what they expect to be from the start
    /// </summary>
    public virtual void Reset()
    {
        enemies_generated = false;
        _usedDoors.Clear();
        _adjacentRooms.Clear();
        // _doors is indexed by (int)DOOR_DIRECTION, so the four directions must map to 0 to 3. A
        // fresh array drops any links assigned in the inspector.
        _doors = new Room[4];
    }

    /// <summary>
    /// Adds a connection to the current room and also will inherently add a connection back to the parent room, a.k.a, a child room
    /// </summary>
    /// <param name="childRoom">The room connecting from the parentsUsedDirection</param>
    /// <param name="parentsUsedDirection">The direction the new room wants to connect to</param>
    public void AddChildRoom(Room childRoom, DOOR_DIRECTION parentsUsedDirection)
    {
        // The parent records the child before the child records the parent, and only the child
        // call moves a transform.
        DOOR_DIRECTION childsUsedDirection = Utility.GetOppositeDirection(parentsUsedDirection);
        // Dictionary.Add throws if this direction is already used, so a door can be linked only
        // once.
        SetRoom(childRoom, parentsUsedDirection, false);
        childRoom.SetRoom(this, childsUsedDirection, true);
    }

    /// <summary>
    /// Adds a connection to the current room and also will inherently add a connection back to the adjacent room
    /// </summary>
    public void AddAdjacentRoom(Room adjacentRoom, DOOR_DIRECTION adjacentDirection)
    {
        SetAdjacentRoom(adjacentRoom, adjacentDirection);
        adjacentRoom.SetAdjacentRoom(this, Utility.GetOppositeDirection(adjacentDirection));
    }

    /// <summary>
    /// Sets a pair of adjacent rooms
    /// </summary>
    /// <param name="adjacentRoom">The room to connect with the current room</param>
    /// <param name="usedDirection">The direction of the room to connect to</param>
    public void SetAdjacentRoom(Room adjacentRoom, DOOR_DIRECTION usedDirection)
    {

        // Throws if this direction already holds an adjacent room.
        _adjacentRooms.Add(usedDirection, adjacentRoom);
        // Adjacent rooms also fill _doors, so SetRoom's null probe skips them and
        // GetNextRoomByDirection returns them.
        _doors[(int)usedDirection] = adjacentRoom;
    }

    /// <summary>
    /// This set the current room and connected room relative a usedDirection (north, east, south, west)
    /// </summary>
    /// <param name="connectedRoom">The room to connect with the current room</param>
    /// <param name="usedDirection">The direction of the room to connect to</param>
    public void SetRoom(Room connectedRoom, DOOR_DIRECTION usedDirection, bool isChild = false)
    {
        //Add new room to disctionary based on the direction bool
        _usedDoors.Add(usedDirection, connectedRoom);
        _doors[(int)usedDirection] = connectedRoom;

        //Set the transform position of the connected room relative its direction key
        if (isChild)
        {
            // The offset is added to this room's current position, so where the room ends up
            // depends on where it stood before the call. The offset points against the door: a
            // door facing SOUTH moves the room up by ROOM_SIZE.y, 7 by default.
            transform.position += SetRoomPosition(usedDirection);

            //Check all the rooms' neighbors to make sure they are adjacent as well to gain a wider sense for where the rooms are in the array
            for (int i = 0; i < _doors.Length; i++)
            {

                // Only empty directions are probed, so no link already held in _doors is added a
                // second time.
                if (_doors[i] == null)
                {
                    DOOR_DIRECTION checkDirection = (DOOR_DIRECTION)i;
                    // This offset runs in the door's own direction, the mirror of SetRoomPosition.
                    // Example: WEST gives (-11, 0).
                    Room adjacentRoom = LevelFactory.Instance.LevelContainsRoomInPosition(transform.position + GetAdjacentRoomPosition(checkDirection));

                    if (adjacentRoom != null)
                    {
                        AddAdjacentRoom(adjacentRoom, checkDirection);
                        // Both rooms just gained a link, so both go back to the factory's
                        // availability check.
                        LevelFactory.Instance.CheckRoomAvailability(this);
                        LevelFactory.Instance.CheckRoomAvailability(adjacentRoom);
                    }
                }
            }

            Debug.DrawLine(transform.position, connectedRoom.transform.position, Color.blue, Mathf.Infinity);
        }
    }

    /// <summary>
    /// A helper function to determine the position difference based on the connected door's room directions
    /// </summary>
    /// <param name="direction">There direction we want to set the room to``</param>
    /// <returns>Returns the new room's position relative the old rooms position</returns>
    public Vector3 SetRoomPosition(DOOR_DIRECTION direction)
    {
        switch (direction)
        {
            case DOOR_DIRECTION.EAST:
                return Vector2.left * ROOM_SIZE;
            case DOOR_DIRECTION.NORTH:
                return Vector2.down * ROOM_SIZE;
            case DOOR_DIRECTION.SOUTH:
                return Vector2.up * ROOM_SIZE;
            case DOOR_DIRECTION.WEST:
                return Vector2.right * ROOM_SIZE;
            default:
                return Vector2.down;
        }
    }

    /// <summary>
    /// A helper function to determine the position difference based on the connected door's room directions
    /// </summary>
    /// <param name="direction">If a room is already adjacent, set the correct relative position from this room's location</param>
    /// <returns>Returns the new room's position relative the old rooms position</returns>
    public Vector3 GetAdjacentRoomPosition(DOOR_DIRECTION direction)
    {
        switch (direction)
        {
            case DOOR_DIRECTION.EAST:
                return Vector2.right * ROOM_SIZE;
            case DOOR_DIRECTION.NORTH:
                return Vector2.up * ROOM_SIZE;
            case DOOR_DIRECTION.SOUTH:
                return Vector2.down * ROOM_SIZE;
            case DOOR_DIRECTION.WEST:
                return Vector2.left * ROOM_SIZE;
            default:
                return Vector2.down;
        }
    }

    /// <summary>
    /// Returns an unused random door direction
    /// </summary>
    public virtual DOOR_DIRECTION GetRandomUnusedDoor()
    {
        // Random values are 1-based. The list positions of used directions are shifted by +1 to
        // match, and the result is shifted back by 1.
        int[] randomDoor = new int[1];

        //This creates a very crude but effective way of excluding the previous rooms connected directions
        int[] rooms_used = new int[_usedDoors.Keys.Count];
        int counter = 0;
        foreach (KeyValuePair<DOOR_DIRECTION, Room> connection in _usedDoors)
        {
            rooms_used[counter] = _availableConnections.IndexOf(connection.Key) + 1;
            counter++;
        }

        // With every position excluded, no door is left to pick; HasUnusedDoor tests that case.
        RNG.Random.GetExceptionUniqueRandomNumbers(1, _availableConnections.Count, 1, randomDoor, rooms_used, rooms_used.Length);
        randomDoor[0] -= 1;
        return _availableConnections[randomDoor[0]];
    }

    /// <summary>
    /// Checks to see if the room has an available door
    /// </summary>
    public bool HasUnusedDoor()
    {
        // Compares counts only, so every used door is expected to also appear in
        // _availableConnections.
        return !(_availableConnections.Count == _usedDoors.Keys.Count);
    }

    /// <summary>
    /// Given the list of availableConnections, close the remaining unused doors down the decision chain
    /// </summary>
    public void CloseConnections()
    {
        List<DOOR_DIRECTION> doors_to_remove = new List<DOOR_DIRECTION>();
        // Door index i addresses _doors and _doorFrames alike, so _doorFrames needs an entry per
        // direction. A frame stays visible only for links made through SetRoom. Empty directions
        // and adjacent-only neighbours hide theirs.
        for (int i = 0; i < _doors.Length; i++)
        {
            if (_doors[i] == null)
            {
                _doorFrames[i].gameObject.SetActive(false);

                if (i < _availableConnections.Count)
                {
                    // Uses the door index as a list position, the same alignment
                    // GetRandomUnusedDoor relies on.
                    doors_to_remove.Add(_availableConnections[i]);
                }
            }
            else if (_adjacentRooms.ContainsValue(_doors[i]))
            {
                _doorFrames[i].gameObject.SetActive(false);
            }
            else
            {
                _doorFrames[i].gameObject.SetActive(true);
            }
        }

        //This resolves an error of remove and modifying the same list in the previous loop
        doors_to_remove.ForEach((DOOR_DIRECTION dir) => { _availableConnections.Remove(dir); });
    }

    /// <summary>
    /// When the player enters the room, activate the rooms information
    /// </summary>
    internal void ActivateRoom()
    {
        // Walks backwards so RemoveAt does not skip the next entry. Destroyed AIs compare equal to
        // null under Unity's equality, so killed enemies are pruned here.
        for (int i = _enemiesInRoom.Count-1; i >= 0; i--)
        {
            if (_enemiesInRoom[i] == null)
            {
                _enemiesInRoom.RemoveAt(i);
            }
            else
            {
                _enemiesInRoom[i].enabled = true;
            }
        }

        // Same backward pruning for turrets destroyed since the last visit.
        for (int i = _turretsInRoom.Count - 1; i >= 0; i--)
        {
            if (_turretsInRoom[i] == null)
            {
                _turretsInRoom.RemoveAt(i);
            }
            else
            {
                _turretsInRoom[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// When the player exits the room, deactivate the room's information
    /// </summary>
    internal void DeactivateRoom()
    {
        for (int i = _enemiesInRoom.Count-1; i >= 0; i--)
        {
            // The implicit bool conversion is false for destroyed objects, so those are dropped
            // instead of disabled.
            if (_enemiesInRoom[i])
            {
                _enemiesInRoom[i].enabled = false;
            }
            else
            {
                _enemiesInRoom.Remove(_enemiesInRoom[i]);
            }
        }

        // Turrets are switched off the same way.
        for (int i = _turretsInRoom.Count - 1; i >= 0; i--)
        {
            if (_turretsInRoom[i])
            {
                _turretsInRoom[i].enabled = false;
            }
            else
            {
                _turretsInRoom.RemoveAt(i);
            }
        }
    }

    [System.Obsolete]
    IEnumerator DisableDoorTimer()
    {
        for (int i = 0; i < _doorFrames.Length; i++)
        {
            _doorFrames[i].GetComponent<BoxCollider2D>().enabled = false;
        }

        yield return new WaitForSeconds(2.5f);

        for (int i = 0; i < _doorFrames.Length; i++)
        {
            _doorFrames[i].GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Generate enemies once in the rooms
    /// </summary>
    internal bool GenerateEnemies()
    {
        // The flag limits spawning to once per room until Reset. Only the spawning call returns
        // true.
        if (!enemies_generated)
        {
            int enemies_to_spawn = LevelFactory.Instance.GenerateFloaterEnemyCount();

            //We have to generate spawn location before iteration
            Transform enemySpawns = Utility.RandomElement(_enemySpawns);//This ensures we will get only one group of spawn locations from the array

            int[] spawn_locations = new int[enemies_to_spawn];

            //Picks the spawn locations
            RNG.Random.GetUniqueRandomNumbers(1, enemySpawns.childCount, enemies_to_spawn, spawn_locations);

            //Corrects list positions to 0 based indexing
            for (int i = 0; i < spawn_locations.Length; i++)
            {
                spawn_locations[i]--;
            }

            //Spawn a random enemy at each chosen location
            for (int i = 0; i < enemies_to_spawn; i++)
            {
                AI enemy = Instantiate(Utility.RandomElement(LevelFactory.Instance.FloaterPool), enemySpawns.GetChild(spawn_locations[i]).transform.position, Quaternion.identity, transform);
                // Spawned disabled and parented to the room; the ActivateRoom call below enables
                // them. Generating therefore also activates the room.
                enemy.enabled = false;
                _enemiesInRoom.Add(enemy);
            }

            ActivateRoom();
            enemies_generated = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Generates the turret enemies on enter
    /// </summary>
    /// <param name="ai">The turret enemy</param>
    /// <param name="room">The room container to place that enemy in</param>
    public void GenerateTurretEnemy(AI ai, Room room)
    {
        // Spawns at most one turret per call. The first inactive point in the group is switched on
        // and taken, so each point is used once. When every point is already active, nothing
        // spawns.
        Transform enemySpawns = Utility.RandomElement(_turretSpawns);

        Debug.Log(enemySpawns.childCount);
        for (int i = 0; i < enemySpawns.transform.childCount; i++)
        {
            Debug.Log("Hi i'm here now");
            if (!enemySpawns.GetChild(i).gameObject.activeInHierarchy)
            {
                enemySpawns.transform.GetChild(i).gameObject.SetActive(true);
                AI turret = Instantiate(ai, enemySpawns.GetChild(i).position, Quaternion.identity);
                // Parented to the room passed in, but tracked in this room's turret list.
                turret.transform.SetParent(room.transform);
                turret.enabled = false;
                _turretsInRoom.Add(turret);
                return;
            }
        }
    }

    /// <summary>
    /// Returns the next room based on the DOOR_DIRECTION enumeration
    /// </summary>
    /// <param name="direction">The direction to find the room</param>
    /// <returns>Returns the next room</returns>
    public Room GetNextRoomByDirection(DOOR_DIRECTION direction)
    {
        // Null when no room is linked in that direction. Adjacent-only rooms are returned too.
        return _doors[(int)direction];
    }

    /// <summary>
    /// A to string method to display room information in a debug
    /// </summary>
    public override string ToString()
    {
        string name = "Name: " + this.gameObject.name + ", ";
        name += string.Format("Position:{0}, ", transform.position);
        name += "Used Door Directions: ";

        foreach (KeyValuePair<DOOR_DIRECTION, Room> pair in _usedDoors)
            name += pair.Key.ToString() + ", ";

        return name;
    }
    #endregion
}
