/*
 * Moves the AI toward its wander target: action sets the navigation agent's speed and destination,
 * turns the LineOfSight child toward the target and flips the sprite to face it, and executeAction
 * reports true whenever a target exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WanderBehaviour : Behaviour
{
    public float speed = 1.8f;
    public override IEnumerator action()
    {
        if (aiReference.navigationAgent != null && aiReference.wanderTarget != null)
        {
            aiReference.navigationAgent.speed = speed;
            aiReference.navigationAgent.SetDestination((Vector2)aiReference.wanderTarget);

            Vector3 difference = new Vector3(aiReference.wanderTarget.Value.x, aiReference.wanderTarget.Value.y) - transform.position;
            // Worked angles: a target straight right gives 0 + 90 = 90, no flip; straight left
            // gives 270, flipped; straight below gives -90 + 90 = 0, flipped.
            float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;

            // transform.Find needs a child named LineOfSight.
            transform.Find("LineOfSight").rotation = Quaternion.Euler(0.0f, 0.0f, rotationZ + 90);

            float eulerZ = transform.Find("LineOfSight").rotation.eulerAngles.z;

            float posZ = eulerZ > 360f ? 360f - eulerZ : eulerZ < 0 ? 360 + eulerZ : eulerZ;

            // The sprite faces its default way only for a line-of-sight angle in (0, 180], a target
            // to the right; every other angle, including exactly 0, flips it.
            if (posZ <= 180 && posZ > 0)
            {
                aiReference.spriteRenderer.flipX = false;
            }
            else
            {
                aiReference.spriteRenderer.flipX = true;
            }
        }

        //Move towards wanderTarget
        yield return null;
    }

    public override bool executeAction()
    {
        if (aiReference.wanderTarget != null)
        {
            return true;
        }
        return false;
    }
}
