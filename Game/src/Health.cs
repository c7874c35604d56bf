/*
 * Tracks hit points in a Count and deactivates the GameObject when they run out. Damage to an
 * object not marked as a player is added to the score, and invincibility blocks the loss but not
 * the sprite flash.
 */
using System.Collections.Generic;
using UnityEngine;

public class Health : MonoBehaviour
{
    /// <summary>
    /// Starts at 10 until Initialize replaces it with a Count of maxHealth.
    /// </summary>
    protected Count health = new Count(10);

    [SerializeField] protected bool isPlayer;
    [SerializeField] private int maxHealth = 15;

    public bool isInvinciable;
    private bool isAlive = true;

    public void Initialize()
    {
        health = new Count(maxHealth);
    }
    public void IsInvinciable()
    {
        isInvinciable = true;
    }
    public void IsNotInvinciable()
    {
        isInvinciable = false;
    }
    public virtual void Heal(int healthGain)
    {
        health.Add(healthGain);
        isAlive = true;
    }
    public virtual void TakeDamage(int damage)
    {
        if (damage != 0)
        {
            StartCoroutine(Utility.FlashSprite(gameObject.GetComponent<SpriteRenderer>()));

            if (isInvinciable) return;

            if (!isPlayer) GameManager.instance.AddToScore(damage);
            health.Remove(damage);
            if (health.isDepleted)
            {
                isAlive = false;
                Death();
            }
        }
    }
    public virtual void Kill()
    {
        // isAlive is cleared even if invincibility kept the damage from landing.
        TakeDamage(maxHealth);
        isAlive = false;
    }
    public bool Alive
    {
        get
        {
            return isAlive;
        }
    }
    protected void Death()
    {
        gameObject.SetActive(false);
    }
}
