/*
 * Drives the running game through Play's typed commands and timed waits, then checks health,
 * sprite and health-bar alpha, hitbox state and hazard damage against fixed numbers.
 * GameHost.HealthOf reads the value the asserts compare, and a player's full health is 15. The
 * class is in the "Random" xUnit collection, so xUnit never runs these tests in parallel with
 * others in that collection. That matters because the physics contact set and GameManager.instance
 * are static.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Attack, health, the health item and the hazards, in the running GameScene.
/// </summary>
[Collection("Random")]
public class CombatTests
{
    /// <summary>
    /// Checks the attack timing: the hitbox is off before the attack, on 0.05 s after it, and off
    /// again by 0.55 s. In that window the turret loses one point, from the asserted 9, while
    /// player 2 stays at 15.
    /// </summary>
    [Fact]
    public void AttackHitsAnEnemyInTheHitboxAndNeverAPlayer()
    {
        Play.InFoyer(2, false);
        AI turret = Play.Spawn<AI>("_turretPool", new Vector3(-1.5f, 0.6f), false);
        Play.Run("wait 0.1");
        PolygonCollider2D hitbox = Play.Player(1).GetComponent<PolygonCollider2D>();
        Assert.False(hitbox.enabled);
        Play.Run("1 attack", "wait 0.05");
        Assert.True(hitbox.enabled);
        Assert.Equal(9, GameHost.HealthOf(turret.GetComponent<Health>()));
        Assert.Equal("1", Play.Find<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(15, GameHost.HealthOf(Play.Player(2).health));
        Play.Run("wait 0.5");
        Assert.False(hitbox.enabled);
    }

    /// <summary>
    /// Checks health changes and their visuals. A zero hit changes nothing. A hit of 6 takes 15 to
    /// 9, the bar fill is 9 / 15 = 0.6, and the sprite alpha is halved until 0.5 s later. The bar
    /// stays visible at that point and has faded by a further 1.5 s.
    /// </summary>
    [Fact]
    public void HealthTakesDamageHealsToItsMaximumAndDies()
    {
        Play.InFoyer(1, false);
        CharacterHealth health = Play.Player(1).health;
        SpriteRenderer sprite = health.GetComponent<SpriteRenderer>();
        Image fill = health.transform.Find("HealthBar").Find("Fill").GetComponent<Image>();
        health.TakeDamage(0);
        Assert.Equal(15, GameHost.HealthOf(health));
        Assert.Equal(1, sprite.color.a);
        health.TakeDamage(6);
        Assert.Equal(9, GameHost.HealthOf(health));
        Assert.Equal(0.5f, sprite.color.a);
        Assert.Equal(0.6f, fill.fillAmount, 3);
        Play.Run("wait 0.5");
        Assert.Equal(1, sprite.color.a);
        Assert.Equal(1, fill.color.a);
        Play.Run("wait 1.5");
        Assert.Equal(0, fill.color.a);
        Assert.Equal("0", Play.Find<TMPro.TextMeshProUGUI>().text);

        // Healing is capped at the maximum, so 9 + 20 gives 15. A hit taken while invincible
        // changes nothing. Kill both marks the health dead and deactivates its object.
        health.Heal(20);
        Assert.Equal(15, GameHost.HealthOf(health));
        health.IsInvinciable();
        health.TakeDamage(5);
        Assert.Equal(15, GameHost.HealthOf(health));
        health.IsNotInvinciable();
        health.Kill();
        Assert.False(health.Alive);
        Assert.False(health.gameObject.activeSelf);
    }

    /// <summary>
    /// The player goes from 15 to 7 after 8 damage and reads 12 after walking onto the item, so the
    /// item heals 5. The assert uses == null rather than Assert.Null so that it relies on Object's
    /// equality operator to report the destroyed item as null.
    /// </summary>
    [Fact]
    public void HealthItemHealsThePlayerWhoWalksOntoItAndIsUsedUp()
    {
        Play.InFoyer(1, false);
        Play.Player(1).health.TakeDamage(8);
        HealthItem potion = Play.Find<HealthItem>();
        Play.Run("1 move 1 0.35", "wait 1.5");
        Assert.Equal(12, GameHost.HealthOf(Play.Player(1).health));
        Assert.True(potion == null);
    }

    /// <summary>
    /// Player 2 is moved to (4, -1), away from player 1, so at most one player can stand where the
    /// trap strikes. Nothing is hurt by 3.9 s. By 8.6 s the total has fallen from 30 to 29, and
    /// Single throws unless exactly one player shares the trap's position.
    /// </summary>
    [Fact]
    public void FireTrapStrikesOnePlayersPlaceAndHurtsOnlyWhoIsThere()
    {
        Play.InFoyer(2);
        Play.Player(2).transform.position = new Vector3(4, -1);
        FireTrap trap = Play.Find<FireTrap>();
        Play.Run("wait 3.9");
        Assert.Equal(30, GameHost.HealthOf(Play.Player(1).health) + GameHost.HealthOf(Play.Player(2).health));
        Play.Run("wait 4.7");
        PlayerCharacter struck = GameManager.instance.GetCurrentPlayers().Single(p => p.transform.position == trap.transform.position);
        Assert.Equal(14, GameHost.HealthOf(struck.health));
        Assert.Equal(29, GameHost.HealthOf(Play.Player(1).health) + GameHost.HealthOf(Play.Player(2).health));
    }

    /// <summary>
    /// The spike room is spawned at (0, -50), away from the foyer. The tile is picked only among
    /// that room's children, so a trap tile of another room cannot be used.
    /// </summary>
    [Fact]
    public void TrapTilesHurtOnEnteringAndEverySecondUntilLeft()
    {
        Play.InFoyer(1, false);
        Room spikes = Play.Spawn<Room>("_availableRoomLayouts", new Vector3(0, -50), true, "Spike");
        Transform tile = Object.FindObjectsOfType<Tile>().First(t => t.CompareTag("Trap") && t.transform.parent == spikes.transform).transform;
        PlayerCharacter player = Play.Player(1);
        player.transform.position = tile.position;
        // The first point is lost on stepping in, 15 to 14 within 0.05 s. Two more seconds cost
        // two more points (12), one per second. Stepping off for 0.1 s and back on costs 2 points
        // within 1.5 s, and 3 s off the tile costs nothing.
        Play.Run("wait 0.05");
        Assert.Equal(14, GameHost.HealthOf(player.health));
        Play.Run("wait 2");
        Assert.Equal(12, GameHost.HealthOf(player.health));
        Vector3 away = tile.position + new Vector3(0, 3);
        player.transform.position = away;
        Play.Run("wait 0.1");
        player.transform.position = tile.position;
        Play.Run("wait 1.5");
        Assert.Equal(10, GameHost.HealthOf(player.health));
        player.transform.position = away;
        Play.Run("wait 3");
        Assert.Equal(10, GameHost.HealthOf(player.health));
    }

    [Fact]
    public void TilesPickTheirOwnSpriteAndDecorationsBob()
    {
        Play.InFoyer(1, false);
        // Checks that each tile's sprite name starts with the tile's own name followed by a space.
        Assert.All(Object.FindObjectsOfType<Tile>(), t => Assert.StartsWith(t.name + " ", t.GetComponent<SpriteRenderer>().sprite.name));
        Transform banner = Play.Find<MoveUpDown>().transform;
        float y = banner.position.y;
        Play.Run("wait 1.5");
        // The banner rises about 1.5 units in 1.5 s and is back at its start after the next 1.5 s,
        // with a tolerance of 0.1.
        Assert.Equal(y + 1.5f, banner.position.y, 0.1f);
        Play.Run("wait 1.5");
        Assert.Equal(y, banner.position.y, 0.1f);
        // The clicks land at the screen centre of the default 1920 by 1080 camera and at a corner.
        // Play.Run returns the run's output, which is checked for any exception text.
        Assert.DoesNotContain("Exception", Play.Run("click 960 540", "click 0 0"));
    }
}
