/*
 * Runs the game flow from one shared instance: title screen, player joining, intro spawn, travel
 * between rooms, gems, score and restart. A Submit press in Update calls StartNewGame, which
 * builds the level, keeps its foyer room and fades the splash screen. When the fade ends, joining
 * opens and player select mode begins. A joined player's start action closes joining, starts the
 * game and runs the intro that spawns players. A door trigger pauses time and tweens the manager's
 * transform to the next room, and the scene reloads once every player is dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;

using DG.Tweening;
using TMPro;

public class GameManager : MonoBehaviour
{
	#region singleton
	private static GameManager _instance;

	public static GameManager instance
	{
		get
		{
			return _instance;
		}
	}
	#endregion

	public Room CurrentFoyerRoom { get; private set; }
	private bool game_started;
	private bool player_select_mode;

	private int level_number;

	private Room current_room;

	private int score;

	[SerializeField]
	private List<PlayerCharacter> currentPlayers;

	[SerializeField]
	private Image splash_screen;

	[SerializeField]
	private TextMeshPro m_PressStartText;

	[SerializeField]
	private TextMeshPro m_TitleText;

	[SerializeField]
	private TextMeshProUGUI scoreText;

	[SerializeField]
	private Image gemImage;

	[SerializeField]
	private Sprite[] gemUISprites;

	[SerializeField]
	private GameObject[] gemPool;

	[SerializeField]
	private Transform[] gemLocations;
	
	/// <summary>
	/// Starting at -1 lets the first CollectGem use index 0 of gemPool, gemLocations and
	/// gemUISprites, so a value of 2 means three gems are held.
	/// </summary>
	private int gemCount = -1;

	[SerializeField]
	private GameObject playerSelectObject;

	[SerializeField]
	private GameObject[] playerSelectSections;

	[SerializeField]
	private GameObject startTextObject;

	[SerializeField]
	private Vector2[] playerStartSpawnPositionsPerDirection;
	string doorTriggerName;

	int playersInDoor;

	Sequence startTextOnStart;
	Sequence titleOnStart;

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}

		DOTween.Init();

		currentPlayers = new List<PlayerCharacter>();
	}

	internal void SendDoorTriggerName(string name)
	{
		if (name != doorTriggerName)
		{
			doorTriggerName = name;
		}


		// The tween below uses SetUpdate(true) so it runs on unscaled time while timeScale is 0;
		// its OnComplete restores timeScale to 1.
		Time.timeScale = 0; // Pause game
		current_room.DeactivateRoom();

		DOOR_DIRECTION travel_direction = Utility.StringToDirection(doorTriggerName);

		// Move to new room
		current_room = current_room.GetNextRoomByDirection(travel_direction);

		// The manager moves by the negated position of the new room, e.g. a room at (20, 10)
		// shifts it by (-20, -10) from where it is now.
		Vector3 room_position = instance.transform.position + new Vector3(-current_room.transform.position.x, -current_room.transform.position.y, 0);
		instance.transform
			.DOMove(room_position, 2)
			.OnComplete(() => 
			{ 
				if (!current_room.GenerateEnemies()) // Needs to return false if enemies have not been generated
				{
					current_room.ActivateRoom();
				} 
				
				foreach (PlayerCharacter p in currentPlayers)
				{
					// Players appear at the offset for the door opposite the travel direction, so
					// travelling north puts them at the south entry; the array needs one entry per
					// direction value.
					p.transform.position = current_room.transform.TransformPoint(playerStartSpawnPositionsPerDirection[(int)Utility.GetOppositeDirection(travel_direction)]);
				}

				// Only in the foyer with three gems do the gem transforms tween to the boss door,
				// and only the last gem's tween fires the door's "open" trigger.
				if (current_room == CurrentFoyerRoom && gemCount == 2)
				{

					for (int i = 0; i < gemLocations.Length; i++)
					{
						gemLocations[i].DOMove(((FoyerRoom)current_room).BossDoor.position, 1);
						if (i == gemLocations.Length-1)
						{
							gemLocations[i].DOMove(((FoyerRoom)current_room).BossDoor.position, 1).OnComplete(
								() => { ((FoyerRoom)CurrentFoyerRoom).animator.SetTrigger("open"); });
						}
					}
					
				}
				
				Time.timeScale = 1; })
			.SetUpdate(true);

		// The trigger name and player count are cleared once travel starts, so the next door
		// trigger begins from zero.
		playersInDoor = 0;
		ResetDoorTrigger();
	}

	internal void ResetDoorTrigger()
	{
		playersInDoor = 0;
		doorTriggerName = "";

	}

	internal void RemovePlayerFromDoor()
	{
		// Keeps the count from going below zero.
		if (playersInDoor > 0)
			playersInDoor -= 1;
	}
	// Start is called before the first frame update
	void Start()
	{
		PlayerInputManager.instance.onPlayerJoined += PlayerJoined;

		startTextOnStart = DOTween.Sequence();
		startTextOnStart.Append(m_PressStartText.DOScale(1.1f, 5f).SetEase(Ease.Linear))
						.Append(m_PressStartText.DOScale(1f, 5f).SetEase(Ease.Linear));

		titleOnStart = DOTween.Sequence();
		titleOnStart.Append(m_TitleText.fontMaterial.DOFloat(-0.25f, "_FaceDilate", 1f).SetEase(Ease.InExpo))
					.Append(m_TitleText.fontMaterial.DOFloat(0.0f, "_FaceDilate",  0.5f).SetEase(Ease.Linear));

		titleOnStart.SetLoops(-1, LoopType.Restart);
		startTextOnStart.SetLoops(-1, LoopType.Restart);
	}

	public void CollectGem()
	{
		gemCount++;
		// A fourth call would need index 3, so the pool, locations and sprites arrays need at
		// least gemCount + 1 entries.
		Transform gemTransform = gemPool[gemCount].gameObject.transform;
		gemTransform.position = currentPlayers[0].transform.position;
		// The callback reads the gemCount field when the tween finishes, not the value at the time
		// of the call.
		gemTransform.DOMove(gemLocations[gemCount].position, 1).OnComplete(()=> { gemImage.sprite = gemUISprites[gemCount]; });
	}


	public void AddToScore(int scoreToBeAdded)
	{

		score += scoreToBeAdded;
		scoreText.text = score.ToString();

	}

	public void StartNewGame()
	{
		level_number = 0;

		foreach (PlayerCharacter pc in currentPlayers)
		{
			// Destroy on the component removes only the PlayerCharacter script, not its
			// GameObject.
			Destroy(pc);
		}
		currentPlayers.Clear();

		current_room = CurrentFoyerRoom = LevelFactory.Instance.CreateLevel(level_number);

		Vector3 room_position = new Vector3(-current_room.transform.position.x, -current_room.transform.position.y, 0);
		instance.transform.position += room_position;

		FadeTitleScreen();
	}

	void PlayerJoined(PlayerInput pi)
	{
		Debug.Log("Player Joined");

		if (!startTextObject.activeInHierarchy)
		{
			startTextObject.SetActive(true);
		}

		PlayerCharacter playerController = pi.GetComponent<PlayerCharacter>();
		// Uses the count before this player is added, so the first joiner stands at section 0.
		playerController.transform.position = playerSelectSections[currentPlayers.Count].transform.position;
		playerController.inputController.StartAction += () =>
		{
			// Because this sets player_select_mode to false, later start presses by any player do
			// nothing.
			if (player_select_mode)
			{
				PlayerInputManager.instance.DisableJoining();
				game_started = true;
				player_select_mode = false;

				Vector3 room_position = new Vector3(-current_room.transform.position.x, -current_room.transform.position.y, 0);
				instance.transform.position += room_position;
				StartCoroutine(StartIntroSequence());
			}
		};

		currentPlayers.Add(playerController);
	}

	void FadeTitleScreen()
	{
		splash_screen.DOFade(0, 0.75f).OnComplete(PlayerSelect);
		m_PressStartText.DOFade(0, 0);
		m_TitleText.DOFade(0, 0);
	}

	IEnumerator StartIntroSequence()
	{
		playerSelectObject.SetActive(false);

		foreach (PlayerCharacter player in currentPlayers)
		{
			// Players are parked far above the room, out of the way, for the one-second wait.
			player.transform.position = new Vector3(Vector2.zero.x, Vector2.up.y * 100);
		}

		yield return new WaitForSeconds(1);


		int playerIndex = 0;

		foreach (PlayerCharacter player in currentPlayers)
		{
			// The x offset is playerIndex - 1.5, so four players land at -1.5, -0.5, 0.5 and 1.5,
			// spawned 0.2 seconds apart.
			player.Spawn(current_room.transform.position + Vector3.right * (playerIndex - 1.5f));
			playerIndex++;

			yield return new WaitForSeconds(0.2f);
		}
	}

	void PlayerSelect()
	{
		PlayerInputManager.instance.EnableJoining();

		player_select_mode = true;
	}

	bool newGameRequested = false;

	private void Update()
	{
		// Only the first Submit press starts a game.
		if (!newGameRequested && Input.GetButton("Submit"))
		{
			newGameRequested = true;
			StartNewGame();
		}
		if (currentPlayers.Count > 0 && InGame() && !InPlayerSelect())
		{
			int player_count = currentPlayers.Count;
			int dead_players = 0;

			foreach (PlayerCharacter pc in currentPlayers)
			{
				if (!pc.health.Alive)
				{
					dead_players++;
				}
			}

			// The scene reloads only when every player is dead, and only in play outside player
			// select.
			if (dead_players == player_count)
			{
				SceneManager.LoadScene("GameScene");
			}

		}
	}

		public PlayerCharacter GetPlayer(int index)
	{
		try
		{
			// Any index outside the list, negative included, is logged and returns null instead of
			// throwing.
			return currentPlayers[index];
		}
		catch (ArgumentOutOfRangeException)
		{
			Debug.Log("Tryed to get unavailible player at index " + index);

		}
		return null;
		
	}

	public PlayerCharacter GetRandomPlayer()
	{
		return Utility.RandomElement<PlayerCharacter>(currentPlayers);
	}

	public List<PlayerCharacter> GetCurrentPlayers()

	{
		return currentPlayers;
	}

	public bool InGame()
	{
		return game_started;
	}

	public bool InPlayerSelect()
	{
		return player_select_mode;
	}
}
