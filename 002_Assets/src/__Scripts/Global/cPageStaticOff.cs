using UnityEngine;

// This script handles when an animation has completed
public class cPageStaticOff : StateMachineBehaviour
{
    private cPage m_CurrentPage;

    // Get called every update until it gets into another state. We use this extensively as something
    // more lightweight than a callback so we wouldn't need to instantiate a script like these in
    // other places when we want to know when an animation ends
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cache
        if (m_CurrentPage == null)
        {
            m_CurrentPage = animator.gameObject.GetComponent<cPage>();
        }

        m_CurrentPage.TransitionOutComplete();
    }
}
