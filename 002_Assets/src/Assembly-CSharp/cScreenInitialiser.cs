/*
 * Marks a screen initialised once its first enable completes.
 */
using UnityEngine;

public class cScreenInitialiser : MonoBehaviour 
{
    protected bool m_bInitialised = false;

    public virtual void OnEnable()
    {
		m_bInitialised = true;
    }
}
