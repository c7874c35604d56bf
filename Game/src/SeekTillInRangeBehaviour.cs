using System.Collections;
using UnityEngine;

/// <summary>
/// Steers the agent toward the first entry in targets and turns the sprite to face it.
/// </summary>
public class SeekTillInRangeBehaviour : Behaviour
{
    public float detectionRadius = .17f;
    public float speed = 3.5f;

    public override IEnumerator action()
    {
        if (aiReference != null && aiReference.navigationAgent != null)
        {
            aiReference.navigationAgent.speed = speed;
            // Needs at least one entry in targets; with an empty list the indexing throws.
            aiReference.navigationAgent.SetDestination(new Vector2(aiReference.targets[0].transform.position.x, aiReference.targets[0].transform.position.y));
            Vector3 difference = aiReference.targets[0].transform.position - transform.position;
            // Atan2 gives the direction to the target in degrees, in -180..180. Adding 90 rotates
            // the LineOfSight child so that it points at the target.
            float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            transform.Find("LineOfSight").rotation = Quaternion.Euler(0f, 0f, rotationZ + 90);
            float rotation = transform.Find("LineOfSight").rotation.eulerAngles.z;
            float posZ = rotation > 360 ? 360 - rotation : rotation < 0 ? 360 + rotation : rotation;
            // Only angles in (0, 180] leave the sprite unflipped. A target to the right gives 0 +
            // 90 = 90, not flipped; one to the left gives 270, flipped.
            if(posZ <= 180 && posZ > 0)
                aiReference.spriteRenderer.flipX = false;
            else
                aiReference.spriteRenderer.flipX = true;
        }
        yield return null;
    }

    /// <summary>
    /// Returns false, so the AI skips the move, when a collider tagged Player with a
    /// PlayerCharacter is within detectionRadius. Otherwise it returns true and seeking goes on.
    /// </summary>
    public override bool executeAction()
    {
        Collider2D[] colliders = new Collider2D[10];
        // Up to ten overlapping colliders are gathered, and the first one tagged Player is used.
        Physics2D.OverlapCircleNonAlloc(transform.position, detectionRadius, colliders);
        Collider2D runOverlap = new Collider2D();
        foreach (var overlap in colliders)
        {
            if (overlap != null && overlap.gameObject.tag == "Player")
            {
                runOverlap = overlap;
                break;
            }
        }
        if (runOverlap != null && runOverlap.gameObject.GetComponent<PlayerCharacter>())
        {
            Debug.Log("In range of attack");
            return false;
        }
        return true;
    }
}
