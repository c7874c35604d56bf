/*
 * When the dodge state exits, the character's Movement can move again.
 */
using UnityEngine;

public class Dodge : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<Movement>().canMove = true;
    }
}
