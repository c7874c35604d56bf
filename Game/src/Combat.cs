/*
 * Gives a GameObject a trigger hitbox and weapon damage: Awake turns its PolygonCollider2D into a
 * disabled trigger, and while the collider is enabled any other non-Player object with Health that
 * it touches takes the weapon's damage.
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class Combat : MonoBehaviour
{
    public Weapon weapon = new Weapon();
    private PolygonCollider2D col;

    protected virtual void Awake()
    {
        try
        {
            col = GetComponent<PolygonCollider2D>();
        }
        catch
        {
            col = gameObject.AddComponent<PolygonCollider2D>();
        }

        // The hitbox starts off, so it deals no damage until something enables the collider.
        col.enabled = false;
        col.isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D trigger)
    {
        if (trigger.gameObject != gameObject)
        {
            if (trigger.GetComponent<Health>() != null)
            {
                if (!trigger.CompareTag("Player"))
                {
                    trigger.GetComponent<Health>().TakeDamage(weapon.damage);
                }
            }
        }
    }
    private int ApplyDamage(Health[] enemyHealth)
    {
        int damage = 0;
        for (int i = 0; i < enemyHealth.Length; i++)
        {
            enemyHealth[i].TakeDamage(weapon.damage);
            damage += weapon.damage;
        }
        return damage;
    }

}
