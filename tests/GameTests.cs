/*
 * Starts the game scene from its title and plays it through typed commands such as submit, join,
 * move, dodge, attack, use and gem, with timed waits between them. The tests then check rooms,
 * players, time scale, doors and GameManager state. Play.Start and Play.InFoyer set up each test,
 * Play.Through moves through a door, and Play.Current names the room the players are in. Later
 * steps depend on the earlier ones: the door tests first unlock the boss door and walk up to it
 * before using it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, each run from the example's start through its typed commands.
/// </summary>
[Collection("Random")]
public class GameTests
{
    [Fact]
    public void SubmitBuildsTheLevelFadesTheTitleAndOpensPlayerSelect()
    {
        // Submitting builds 10 rooms with the foyer at the origin, but joining stays off until the
        // title and splash have faded out 1 s later.
        Play.Start("GameScene", "submit");
        Assert.Equal(10, Object.FindObjectsOfType<Room>().Length);
        Assert.Equal(Vector3.zero, Object.FindObjectsOfType<FoyerRoom>()[0].transform.position);
        Assert.False(PlayerInputManager.instance.joiningEnabled);
        Play.Run("wait 1");
        Assert.Equal(0, Play.Find<TextMeshPro>("Title").color.a);
        Assert.Equal(0, Play.Find<Image>("Splash").color.a);
        Assert.True(PlayerInputManager.instance.joiningEnabled);
        Assert.True(GameManager.instance.InPlayerSelect());
    }

    [Fact]
    public void JoinedPlayersWaitOnTheirSectionsThenSpawnInTheFoyer()
    {
        string output = Play.Start("GameScene", "submit", "wait 1", "join", "join");
        // Splitting the output on "Player Joined" gives one more piece than the number of joins,
        // so two joins give three pieces.
        Assert.Equal(2, output.Split("Player Joined").Length - 1);
        Assert.Equal(new Vector3(-3, 0), Play.Player(1).transform.position);
        Assert.Equal(new Vector3(-1, 0), Play.Player(2).transform.position);
        Assert.Contains(Object.FindObjectsOfType<TextMeshPro>(), t => t.name == "StartText");
        Play.Run("1 start");
        Assert.False(PlayerInputManager.instance.joiningEnabled);
        Assert.True(GameManager.instance.InGame());
        // Right after start, player 2 is held at y = 100. Player 1 reaches (-1.5, 0) by 1.1 s, and
        // player 2 reaches (-0.5, 0) only 0.2 s after that, so players arrive one after another.
        Assert.Equal(100, Play.Player(2).transform.position.y);
        Play.Run("wait 1.1");
        Assert.Equal(new Vector3(-1.5f, 0), Play.Player(1).transform.position);
        Assert.Equal(100, Play.Player(2).transform.position.y);
        Play.Run("wait 0.2");
        Assert.Equal(new Vector3(-0.5f, 0), Play.Player(2).transform.position);
    }

    [Fact]
    public void PlayersMoveDodgeAndSlowDownWhileAttacking()
    {
        Play.InFoyer(1);
        Movement movement = Play.Player(1).GetComponent<Movement>();
        Play.Run("1 move -1 0");
        // Moving left gives a velocity of -3.5 and flips the scale's x to -1. A dodge raises the
        // speed to -5.5 and blocks movement until it ends within 0.4 s.
        Assert.Equal(new Vector2(-3.5f, 0), movement.rigidbody2D.velocity);
        Assert.Equal(-1, movement.transform.localScale.x);
        Play.Run("1 dodge");
        Assert.False(movement.canMove);
        Assert.Equal(-5.5f, movement.rigidbody2D.velocity.x, 3);
        Play.Run("wait 0.4");
        Assert.True(movement.canMove);
        Assert.Equal(-3.5f, movement.rigidbody2D.velocity.x, 3);
        Play.Run("1 attack", "wait 0.1");
        // While attacking, the speed is 0.3 of normal: 0.3 × -3.5 = -1.05. It is back to -3.5
        // within 0.5 s.
        Assert.Equal(-1.05f, movement.rigidbody2D.velocity.x, 3);
        Play.Run("wait 0.5");
        Assert.Equal(-3.5f, movement.rigidbody2D.velocity.x, 3);
    }

    [Fact]
    public void UsingADoorMovesTheWorldToTheNextRoomAndFillsItOnce()
    {
        Play.InFoyer(1);
        Play.Player(1).health.IsInvinciable();
        Room foyer = Play.Current();
        Room boss = foyer.GetNextRoomByDirection(DOOR_DIRECTION.NORTH);
        ((FoyerRoom)foyer).UnlockBossDoor();
        Play.Run("1 move 0 1", "wait 0.7", "1 move 0 0");
        Assert.True(Play.Player(1).transform.Find("DoorHint").gameObject.activeSelf);
        // Time.timeScale is 0 one second into the door change and back to 1 by 2.1 s. The player
        // is then at (0, -2) in the boss room, which holds 2 to 6 enabled enemies.
        Play.Run("1 use", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Play.Run("wait 1.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Same(boss, Play.Current());
        Assert.Equal(new Vector3(0, -2), Play.Player(1).transform.position);
        AI[] enemies = Play.EnemiesIn(boss);
        Assert.InRange(enemies.Length, 2, 6);
        Assert.All(enemies, e => Assert.True(e.enabled));

        // Going back south disables the boss room's surviving enemies and puts the player at (0,
        // 2). On returning, every surviving active enemy is still among the room's enemies, all
        // enabled.
        Play.Run("1 move 0 -1", "wait 0.3", "1 move 0 0", "1 use", "wait 2.1");
        Assert.Same(foyer, Play.Current());
        Assert.All(enemies.Where(e => e != null), e => Assert.False(e.enabled));
        Assert.Equal(new Vector3(0, 2), Play.Player(1).transform.position);
        Play.Run("1 move 0 1", "wait 0.3", "1 move 0 0", "1 use", "wait 2.1");
        Assert.Subset(enemies.Where(e => e != null && e.gameObject.activeSelf).ToHashSet(), Play.EnemiesIn(boss).ToHashSet());
        Assert.All(Play.EnemiesIn(boss), e => Assert.True(e.enabled));
    }

    [Fact]
    public void ThreeGemsOpenTheBossDoorOnReturningToTheFoyer()
    {
        Play.InFoyer(1);
        Play.Player(1).health.IsInvinciable();
        FoyerRoom foyer = Object.FindObjectsOfType<FoyerRoom>()[0];
        GameObject hint = Play.Player(1).transform.Find("DoorHint").gameObject;
        // Each gem command is followed by a 1.1 s wait. Three of them set the gem image to "Gems
        // 3". The door hint then stays hidden, and using the door leaves the player in the foyer.
        Play.Run("gem", "wait 1.1", "gem", "wait 1.1", "gem", "wait 1.1");
        Assert.Equal("Gems 3", Play.Find<Image>("GemImage").sprite.name);
        Play.Run("1 move 0 1", "wait 0.7", "1 move 0 0");
        Assert.False(hint.activeSelf);
        Play.Run("1 use", "wait 2.1");
        Assert.Same(foyer, Play.Current());

        // Picks the first of east, south or west that has a neighbouring room and an active door.
        // That round trip is what lets the foyer's door open.
        DOOR_DIRECTION side = new[] { DOOR_DIRECTION.EAST, DOOR_DIRECTION.SOUTH, DOOR_DIRECTION.WEST }
            .First(d => foyer.GetNextRoomByDirection(d) != null && Play.Door(foyer, d).gameObject.activeSelf);
        Play.Through(side);
        Assert.Same(foyer.GetNextRoomByDirection(side), Play.Current());
        Play.Through(Utility.GetOppositeDirection(side));
        Assert.Same(foyer, Play.Current());
        // The open state appears only 1.1 s after returning, and then all three gem slots sit on
        // the boss door's position.
        Assert.False(foyer.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Play.Run("wait 1.1");
        Assert.True(foyer.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.All(Enumerable.Range(1, 3), i => Assert.Equal(foyer.BossDoor.position, Play.Find<Transform>("Gem Slot " + i).position));
        Play.Through(DOOR_DIRECTION.NORTH);
        Assert.Same(foyer.GetNextRoomByDirection(DOOR_DIRECTION.NORTH), Play.Current());
    }

    [Fact]
    public void WhenEveryPlayerIsDeadTheGameSceneLoadsAgain()
    {
        Play.InFoyer(2);
        Object.FindObjectsOfType<FoyerRoom>()[0].UnlockBossDoor();
        GameManager before = GameManager.instance;
        // One death leaves the same GameManager. The second death, with no player left alive,
        // brings a new GameManager within 0.1 s, back at the title with no players.
        Play.Player(1).health.Kill();
        Play.Run("wait 0.1");
        Assert.Same(before, GameManager.instance);
        Play.Player(2).health.Kill();
        Play.Run("wait 0.1");
        Assert.NotSame(before, GameManager.instance);
        Assert.False(GameManager.instance.InGame());
        Assert.Equal(1, Play.Find<TextMeshPro>("Title").color.a);
        Assert.Empty(Object.FindObjectsOfType<PlayerCharacter>());
        // After submitting in the reloaded scene, the foyer's north door collider is disabled.
        Play.Run("submit", "wait 0.1");
        Assert.False(Play.Door(Object.FindObjectsOfType<FoyerRoom>()[0], DOOR_DIRECTION.NORTH).GetComponent<BoxCollider2D>().enabled);
    }
}
