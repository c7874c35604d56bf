using UnityEngine;

public class Attack : StateMachineBehaviour
{

    Movement movement;
    float orginalMovementSpeed;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
       movement = animator.GetComponent<Movement>();
       movement.canFlipDirection = false;
       // The unslowed speed is saved first so OnStateExit restores it. For example, 3.5 drops to
       // 1.05 while attacking.
       orginalMovementSpeed = movement.movementSpeed;
       movement.movementSpeed *= 0.3f;
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        movement.canFlipDirection = true;
        movement.movementSpeed = orginalMovementSpeed;
    }
}
