using UnityEngine;

/// <summary>
/// Moves its object toward the destination at speed units a second, and stops there.
/// </summary>
public class NavMeshAgent2D : MonoBehaviour
{
    public float speed = 3.5f;
    private Vector2? destination;

    public bool SetDestination(Vector2 target)
    {
        destination = target;
        return true;
    }

    void Update()
    {
        if (destination == null)
        {
            return;
        }

        Vector2 offset = destination.Value - (Vector2)transform.position;
        float step = speed * Time.deltaTime;
        if (offset.magnitude <= step)
        {
            transform.position = destination.Value;
            destination = null;
        }
        else
        {
            transform.position += (Vector3)(offset.normalized * step);
        }
    }
}
