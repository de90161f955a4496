/*
 * On state entry, asks the GameController on the same object to switch to the configured state and
 * stores the result in the Success bool for transitions to branch on.
 */
using UnityEngine;

public class NotifyGame : StateMachineBehaviour
{
    public GameController.GameState gameState;
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameController controller = animator.gameObject.GetComponent<GameController>();
        bool success = controller.SwitchToGameState(gameState);
        
        animator.SetBool("Success", success);
    }
}
