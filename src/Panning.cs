/*
 * Waits until the layer-0 state has played through outside a transition, then fires Continue on a
 * later frame.
 */
using UnityEngine;

public class Panning : StateMachineBehaviour
{
    private bool _done;
    
    // Update is called once per frame
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!animator.IsInTransition(0) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            // The first qualifying frame only sets _done, so Continue fires one update later at
            // the earliest.
            if (_done)
            {
                animator.SetTrigger("Continue");
            }

            _done = true;
        }
    }
}
