/*
 * Chooses and maintains the AI's wander target: action casts a ray in a random direction and
 * targets the first non-Enemy hit, executeAction clears the target while the AI has targets, and a
 * timer mirrors the target when the body stays near one spot for timeoutLimit seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WanderTargetBehaviour : Behaviour
{
    public float raycastLength = 50f;
    public float detectionRadius = .17f;
    Vector2 previousPosition;
    public float timeoutLimit = 4;
    bool timerOn;
    float time;
    public override IEnumerator action()
    {
        if (!aiReference.wanderTarget.HasValue)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Random.insideUnitCircle.normalized,
            raycastLength);
            RaycastHit2D hit = new RaycastHit2D();
            foreach (RaycastHit2D h in hits)
            {
                if (!h.transform.CompareTag("Enemy"))
                {
                    hit = h;
                    break;
                }
            }

            if (hit.collider != null)
            {
                aiReference.wanderTarget = hit.point;
            }
            else
            {
                // With no usable hit, the fallback is a point raycastLength from the world origin,
                // not from this object.
                aiReference.wanderTarget = Random.insideUnitCircle.normalized * raycastLength;
            }
        }

        yield return null;
    }

    public override bool executeAction()
    {
        if (aiReference.targets.Count > 0)
        {
            aiReference.wanderTarget = null;
            return false;
        }

        setPreviousPos();

        return true;
    }
    void setPreviousPos()
    {
        // The 1-unit check compares positions between successive executeAction calls, so its
        // effect depends on how often those run.
        if (Vector2.Distance(transform.position, previousPosition) < 1)
        {
            if (!timerOn)
            {
                timerOn = true;
            }
        }
        else
        {
            timerOn = false;
            time = 0;

        }
        previousPosition = transform.position;


    }
    private void Update()
    {
        if (timerOn)
        {
            time += Time.deltaTime;

            if (time >= timeoutLimit)
            {
                timerOn = false;
                time = 0;
                // Negating mirrors the target through the world origin, for example (3, -2) to
                // (-3, 2); a null target stays null.
                aiReference.wanderTarget *= -1;
            }
        }
    }
}
