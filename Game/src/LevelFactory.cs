using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a level as a boss room, a foyer below it and random rooms grown off open doors, then
/// places turrets.
/// </summary>
public class LevelFactory : MonoBehaviour
{
	#region Singleton
	private static LevelFactory _instance;
	public static LevelFactory Instance
	{
		get
		{
			return _instance;
		}
	}
	#endregion

	private void Awake()
	{
		_instance = this;
		RNG.Random.CreateRandom();

		_roomsWithOpenDoors = new List<Room>();
	}

	[SerializeField]
	private readonly int BASE_MAX_ROOMS = 10;
	 
	private int BASE_FLOATER_ENEMY_COUNT_PER_ROOM;
	private readonly int BASE_TURRET_ENEMY_COUNT_PER_LEVEL = 3;

	[SerializeField]
	private Room[]						_availableRoomLayouts;

	[SerializeField]
	private Room[]						_bossRooms;

	[SerializeField]
	private Room[]						_foyerRooms;

	[SerializeField]
	private List<Room>					_roomsWithOpenDoors;

	[SerializeField]
	private List<AI>					_floaterPool;

	[SerializeField]
	private List<AI>					_turretPool;

	private List<Room>					_levelRooms = new List<Room>();

	public Room[] foyerRoomPool { get { return _foyerRooms; } }

	[HideInInspector]
	public List<AI> FloaterPool { get { return _floaterPool; } }

	public int GenerateFloaterEnemyCount()
	{
		return Random.Range(2, 7);
	}

	public Room CreateLevel( int level_number=0 )
	{
		Debug.Log(string.Format("Level#{0}", level_number + 1));
		_levelRooms.Clear(); // Start from scratch

		// Boss Stage
		Room bossRoom = Instantiate(_bossRooms[level_number], this.transform);
		_levelRooms.Add(bossRoom);
		bossRoom.transform.position = Vector2.zero;
		bossRoom.gameObject.name = "Boss Room";

		Room startRoom = Instantiate(_foyerRooms[level_number], this.transform);
		_levelRooms.Add(startRoom);
		startRoom.gameObject.name = "Foyer Room";

		bossRoom.AddChildRoom(startRoom, bossRoom.GetRandomUnusedDoor());

		// Figure out numbers to create specialized rooms
		int max_rooms_current_level = BASE_MAX_ROOMS * (level_number + 1);
		int[] uniqueNumbers = new int[3];
		RNG.Random.GetUniqueRandomNumbers(1, max_rooms_current_level, 3, uniqueNumbers);
		System.Array.Sort(uniqueNumbers); // Queued in the order roomIndex reaches them
		Queue<int> specialRoomQueue = new Queue<int>(); // Create queue for numbers
		for (int i = 0; i < 3; i++)
		{
			specialRoomQueue.Enqueue(uniqueNumbers[i]);
		}

		int roomIndex = 0;
		// The loop also ends when no room has an open door left, so a level can hold fewer rooms
		// than the cap.
		while (_levelRooms.Count != max_rooms_current_level)
		{
			int roomLayoutChoice;
			
			// Is the next room count Queued for a specialized room
			if (specialRoomQueue.Count > 0 && specialRoomQueue.Peek() == roomIndex)
			{
				specialRoomQueue.Dequeue();
				// Layout 0 is used for the reserved indices.
				roomLayoutChoice = 0;
			}
			else
			{
				roomLayoutChoice = Random.Range(0, _availableRoomLayouts.Length);

			}

			// Is the next room attached to the starting with a random direction, or one of the other rooms


			Room room;

			if (roomIndex == 0)
			{
				room = startRoom;
			}
			else
			{
				if (_roomsWithOpenDoors.Count > 0)
				{
					room = Utility.RandomElement<Room>(_roomsWithOpenDoors);
				}
				else
				{
					break;
				}
				
			}

			if (room.HasUnusedDoor()) // Check to see if we can continue generating rooms
			{
				DOOR_DIRECTION chosenConnection = room.GetRandomUnusedDoor();
				// If a room already sits there, nothing is created and roomIndex stays the same;
				// the pair is only rechecked for open doors.
				Room availableRoom = LevelContainsRoomInPosition(room.transform.position + room.GetAdjacentRoomPosition(chosenConnection));
				if (availableRoom == null)
				{
					availableRoom = Instantiate(_availableRoomLayouts[roomLayoutChoice], this.transform);
					_levelRooms.Add(availableRoom);
					availableRoom.gameObject.name += string.Format("{0}", roomIndex);
					// The room is placed at its parent's position; AddChildRoom must move it off
					// that spot.
					availableRoom.transform.position = room.transform.position;
					room.AddChildRoom(availableRoom, chosenConnection);

					roomIndex++;
					Debug.Log(roomIndex);
				}
				
				// Now it's been connected - do it's doors need to close?
				
				CheckRoomAvailability(room);
				CheckRoomAvailability(availableRoom);
				
			}
		}

		// Ensure all doors around the foyer room are closed and the foyer room is enclosed at the end of the route with only one door
		startRoom.CloseConnections();

		Debug.Log("Finished Generating rooms - Closing all connections");
		// Find all rooms with enabled doors

		for (int i = 0; i < _roomsWithOpenDoors.Count; i++)
		{
			_roomsWithOpenDoors[i].CloseConnections();
		}


		//Generate turret enemies
		for (int i = 0; i < BASE_TURRET_ENEMY_COUNT_PER_LEVEL && _levelRooms.Exists(r => r != bossRoom && r != startRoom && !r.gameObject.name.ToLower().Contains("spike")); i++)
		{
			Room turretRoomChoice = Utility.RandomElement<Room>(_levelRooms);
			// Turrets never go in the boss room, the foyer or any room whose name contains
			// "spike"; when every room is excluded, no turret is placed.
			while (turretRoomChoice == bossRoom || turretRoomChoice == startRoom || turretRoomChoice.gameObject.name.ToLower().Contains("spike"))
				turretRoomChoice = Utility.RandomElement<Room>(_levelRooms);
			// A room with two or more turrets skips that draw, so fewer than three turrets may
			// spawn.
			if (turretRoomChoice.TurretsInRoom < 2)
			{
				
				Debug.Log("Spawning turret in room: " + turretRoomChoice.name);
				turretRoomChoice.GenerateTurretEnemy(Utility.RandomElement<AI>(_turretPool), turretRoomChoice);
			}
		}


		// Cleared so the next CreateLevel starts with no open rooms left over.
		_roomsWithOpenDoors.Clear();
		
		return startRoom;
	}

	public Room LevelContainsRoomInPosition(Vector3 position)
	{
		return _levelRooms.Find(r => r.transform.position == position);
	}

	public void CheckRoomAvailability(Room room)
	{
		if (room.HasUnusedDoor())
		{
			if (!_roomsWithOpenDoors.Contains(room))
			{
				_roomsWithOpenDoors.Add(room);
			}
		}
		else
		{
			if (_roomsWithOpenDoors.Contains(room))
			{
				_roomsWithOpenDoors.Remove(room);
			}
		}
	}
}
