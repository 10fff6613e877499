/*
 * Registers itself with the master manager and shows a spit overlay when ShowSpit is called. The
 * overlay starts hidden on enable. It is hidden again once layer 0 of its animator reaches the
 * Finished state.
 */
using UnityEngine;

public class cSpitScreenHolder : MonoBehaviour 
{
    public GameObject m_SpitHolder;
    public Animator m_SpitAnimator;

    void Awake()
    {
        cMasterManager.GetInstance().m_SpitScreenHolder = this;
    }

	void OnEnable () 
    {
        m_SpitHolder.SetActive(false);
	}

    public void ShowSpit()
    {
        m_SpitHolder.SetActive(true);
    }

	void Update () 
    {
	    if (m_SpitHolder.activeSelf)
        {
            if(m_SpitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Finished"))
            {
                m_SpitHolder.SetActive(false);
            }
        }
	}
}
