/*
 * Moves the object from its local position on state entry back to its parent's origin, then fires
 * Idle. Entering the state also sets the whole animator to a random speed between 0.7 and 1.2.
 */
using UnityEngine;

public class HomingMotion : StateMachineBehaviour
{
    private Vector3 _from;
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _from = animator.gameObject.transform.localPosition;
        animator.speed = Random.Range(0.7f, 1.2f);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The expression simplifies to clamp01(2.2 * t), so the object reaches the origin at about
        // t = 0.45 and holds there. Example: t = 0.25 gives 0.55.
        float factor = Mathf.Clamp01((stateInfo.normalizedTime - 0.5f) * 2.2f + 1.1f);
        animator.gameObject.transform.localPosition = Vector3.Lerp(_from, Vector3.zero, factor);

        // Idle fires only once the state has also finished its first full play.
        if (factor >= 1f && stateInfo.normalizedTime >= 1f)
        {
            animator.SetTrigger("Idle");
        }
    }
}
