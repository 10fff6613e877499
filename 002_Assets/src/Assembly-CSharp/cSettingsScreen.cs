/*
 * On each enable after the first, shows the debug unlock-all button only when the bundle
 * identifier contains the fixed segment at an index above zero, and hides it otherwise.
 */
using UnityEngine;

public class cSettingsScreen : cScreenInitialiser 
{
    public GameObject   m_DebugUnlockAllButton ;

    public override void OnEnable()
    {
		if (m_bInitialised == true)
		{
            if (m_DebugUnlockAllButton != null)
            {
                m_DebugUnlockAllButton.SetActive(Application.bundleIdentifier.IndexOf(".elnerex.") > 0);
            }
		}
		base.OnEnable();
    }
}
