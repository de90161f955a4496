/*
 * Clears any pending Continue trigger on state entry, so a Continue fired earlier does not carry
 * into this state.
 */
using UnityEngine;

public class ResetTriggers : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger("Continue");
    }
}
