/*
 * Moves the object at a constant velocity and reverses it every interval seconds, starting one
 * interval after Start.
 */
using UnityEngine;

public class MoveUpDown : MonoBehaviour
{   
    public Vector2 velocity = Vector2.up;
    public float interval = 1.5f;

    void Start() {
        InvokeRepeating("ChangeDir", interval, interval);
    }

    void Update()
    {
        transform.position += (Vector3)velocity * Time.deltaTime;
    }

    void ChangeDir()
    {
        velocity = -velocity;
    }

}
