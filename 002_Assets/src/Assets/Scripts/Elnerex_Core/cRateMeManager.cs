using UnityEngine;

namespace ElneRex
{
	// The player's answer to the rate-me prompt (cRateMeButtonResponder): rating opens the game's store page.
	// The answer is kept in PlayerPrefs (1 rated, 0 declined).
	public class cRateMeManager
	{
		private const string m_ResponseKey = "RateMeResponse";
		private static cRateMeManager ms_Instance;

		public static cRateMeManager GetInstance()
		{
			if (ms_Instance == null)
			{
				ms_Instance = new cRateMeManager();
			}
			return ms_Instance;
		}

		public void PlayerResponse_DoRateMe()
		{
			PlayerPrefs.SetInt(m_ResponseKey, 1);
			PlayerPrefs.Save();
			Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
		}

		public void PlayerResponse_DontRateMe()
		{
			PlayerPrefs.SetInt(m_ResponseKey, 0);
			PlayerPrefs.Save();
		}
	}
}
