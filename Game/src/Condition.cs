/*
 * Declares an abstract pass-or-fail check and inProximity, a subtype holding a distance and a
 * collider.
 */
using UnityEngine;

public abstract class condition
{
    public abstract bool satisfied();
}

public class inProximity : condition
{
    public float distance;
    public Collider2D collider;
    public override bool satisfied()
    {
        return true;
    }
}
