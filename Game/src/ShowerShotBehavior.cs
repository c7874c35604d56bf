using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires fan-shaped volleys of projectiles after a delay, in step with the animator's attack
/// states.
/// </summary>
public class ShowerShotBehavior : Behaviour
{
    public GameObject projectile;

    public int numOfProjectiles = 10;
    public int secondDelay = 2;
    private int direction = 1;

    public override IEnumerator action()
    {
        yield return new WaitForSeconds(secondDelay);
        aiReference.animator.SetTrigger("Attack");
        yield return new WaitUntil(() => aiReference.animator.GetCurrentAnimatorStateInfo(0).IsName("pukeloop"));
        // The Random.Range bound is rolled again on every loop check, so the number of volleys
        // varies and is at most five.
        for(int x = 0; x < Random.Range(2, 6); x++) {
            for (int i = 0; i < numOfProjectiles; i++)
            {
                if (projectile != null)
                {
                    // Each shot is rotated by 45 / numOfProjectiles * i degrees. With 10
                    // projectiles that gives 0, 4.5 … 40.5, and the next volley mirrors this as
                    // negative angles. Shots are parented to this object.
                    Instantiate(projectile, transform.position + new Vector3(.155f, .171f),
                        Quaternion.Euler(0, 0, (45f / numOfProjectiles * (direction * i))), transform);
                    yield return new WaitForSeconds(.02f);
                }
            }
            direction *=-1;
        }
        // Returns to idle, and the action ends only after the TreeIdle state is reached.
        aiReference.animator.SetTrigger("Idle");
        yield return new WaitUntil(() => aiReference.animator.GetCurrentAnimatorStateInfo(0).IsName("TreeIdle"));
    }

    public override bool executeAction()
    {
        return true;
    }

}
