/*
 * Forwards rate-me button presses to the cRateMeManager instance, and does nothing when no
 * instance exists yet.
 */
using UnityEngine;

namespace ElneRex
{
	public class cRateMeButtonResponder : MonoBehaviour
	{
		public void DoRateMe()
		{
			if (cRateMeManager.GetInstance() != null)
			{
				cRateMeManager.GetInstance().PlayerResponse_DoRateMe();
			}
		}

		public void DontRateMe()
		{
			if (cRateMeManager.GetInstance() != null)
			{
				cRateMeManager.GetInstance().PlayerResponse_DontRateMe();	
			}
		}
	}
}
