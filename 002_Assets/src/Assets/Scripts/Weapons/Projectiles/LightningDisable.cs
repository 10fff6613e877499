/*
 * Hides the animator's game object the moment its attached animation state is entered.
 */
using UnityEngine;

public class cLightningDisable : StateMachineBehaviour 
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
