/*
 * Lets a left click fire the Continue trigger outside layer-0 transitions: at any time when
 * allowSkip is set, otherwise only after the layer-0 state has played through once.
 */
using UnityEngine;

public class Clickable : StateMachineBehaviour
{
    public bool allowSkip;
    
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!animator.IsInTransition(0) && Input.GetMouseButtonDown(0))
        {
            if (allowSkip || animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                animator.SetTrigger("Continue");
            }
        }
    }
}
