/*
 * Heals a Player-tagged collider that has Health by healAmount on contact, then destroys the item.
 */
using UnityEngine;

public class HealthItem : MonoBehaviour
{
    [SerializeField] private int healAmount = 1;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && collision.GetComponent<Health>() != null)
        {
            collision.GetComponent<Health>().Heal(healAmount);
            Destroy(gameObject);
        }
    }
}
