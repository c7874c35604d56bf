using System.Collections;
using UnityEngine;

/// <summary>
/// Makes the character blow up once the player is in range.
/// </summary>
public class SelfDestructBehaviour : Behaviour
{
    public float detectionRadius = .17f;
    CharacterHealth targetHealth;
    public int damage = 5;

    /// <summary>
    /// Turns off the character's own circle collider and plays the destruct animation. It waits
    /// until that state has played through once (normalizedTime reaches 1). Then it damages a
    /// player still within detectionRadius at that moment and kills this character's health.
    /// </summary>
    public override IEnumerator action()
    {
        GetComponent<CircleCollider2D> ().enabled = false ;
        aiReference.animator.Play("SlimeDestruct");
        yield return new WaitUntil(() => aiReference.animator.GetCurrentAnimatorStateInfo(0).IsName("SlimeDestruct") && aiReference.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
        Collider2D colider = getCollidedPlayer();
        if(colider != null)
            colider.gameObject.GetComponent<PlayerCharacter>().health.TakeDamage(damage);
        aiReference.CharacterHealth.Kill();
    }

    public override bool executeAction()
    {
        Collider2D runOverlap = getCollidedPlayer();
        if (runOverlap != null && runOverlap.gameObject.GetComponent<PlayerCharacter>())
        {
            targetHealth = runOverlap.gameObject.GetComponent<PlayerCharacter>().health;
            Debug.Log("In range of self destruct");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first of up to ten overlapping colliders tagged Player, scanning in buffer
    /// order.
    /// </summary>
    Collider2D getCollidedPlayer()
    {
         Collider2D[] colliders = new Collider2D[10];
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
        return runOverlap;
    }
}
