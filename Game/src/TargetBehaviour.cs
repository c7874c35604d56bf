using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Keeps the AI at its first steps until a player has entered its trigger.
/// </summary>
public class TargetBehaviour : Behaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public override IEnumerator action()
    {
        // Sends evaluation back to the first key so that later behaviours wait for a target.
        resetSequence = true;
        yield return null;
    }

    public override bool executeAction()
    {
        if (aiReference.targets.Count == 0) return true;
        else
        {
            // Once a target exists the reset is cleared and the sequence goes on.
            resetSequence = false;
            return false;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Adds each player object once. AI.resetSequence clears this list.
        if (collision.gameObject.GetComponent<PlayerCharacter>() != null &&
        !aiReference.targets.Contains(collision.gameObject))
            aiReference.targets.Add(collision.gameObject);
    }
}
