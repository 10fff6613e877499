/*
 * TakeScreenShot only sets a flag; the capture happens in the next OnPostRender, which Unity calls
 * only on a camera's GameObject.
 */
using UnityEngine;

public class cScreenShotManager : MonoBehaviour {
	
	[HideInInspector]
	public Texture2D m_CurrentScreenShot;
	bool m_TakeScreenShot;

	void Awake()
	{
		cMasterManager.GetInstance().m_ScreenShotManager = this;
	}

	public void TakeScreenShot()
	{
		m_TakeScreenShot = true;
	}

	void OnPostRender()
	{
		if(m_TakeScreenShot)
		{
			// The previous texture is destroyed before being replaced.
			if (m_CurrentScreenShot)
			{
				Destroy(m_CurrentScreenShot);
			}	
 
			m_CurrentScreenShot = ElneRex.RalsaTro.GetInstance().TakeScreenshot();

			m_TakeScreenShot = false;
		}	
	}

	public void SaveToCameraRoll()
	{
		if(m_CurrentScreenShot)
		{
			ElneRex.RalsaTro.GetInstance().SaveTextureToCameraRoll(m_CurrentScreenShot);
		}
	}
	
}
