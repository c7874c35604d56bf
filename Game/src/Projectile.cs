/*
 * Flies a projectile along its local down direction each frame through Movement, damages any
 * object with CharacterHealth not tagged Enemy without stopping, and destroys itself on a Wall.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField] protected int damage = 1;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<Movement>().Move(transform.rotation*Vector2.down); 
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log(col.gameObject.name + " was hit by " + this.gameObject.name);
        if (col.gameObject.GetComponent<CharacterHealth>() != null && col.gameObject.tag != "Enemy")
        {
            col.gameObject.GetComponent<CharacterHealth>().TakeDamage(damage);
        }
        else if (col.gameObject.tag == "Wall")
        {
            Destroy(this.gameObject);
        }
    }
}
