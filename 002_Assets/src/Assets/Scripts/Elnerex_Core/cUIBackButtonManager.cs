using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.UI
{
	// The Android back key: the newest registered listener that takes it handles it; when none does,
	// OnBackButtonPressed runs (cGameManager sets it while the title screen shows)
	public class cUIBackButtonManager : MonoBehaviour
	{
		public static Action OnBackButtonPressed = delegate {};

		private static cUIBackButtonManager ms_Instance;
		private readonly List<IUIBackButtonListener> m_Listeners = new List<IUIBackButtonListener>();

		public static cUIBackButtonManager GetInstance()
		{
			if (ms_Instance == null)
			{
				GameObject managerObject = new GameObject("cUIBackButtonManager");
				DontDestroyOnLoad(managerObject);
				ms_Instance = managerObject.AddComponent<cUIBackButtonManager>();
			}
			return ms_Instance;
		}

		public void RegisterBackButton(IUIBackButtonListener listener)
		{
			m_Listeners.Remove(listener);
			m_Listeners.Add(listener);
		}

		public void DeRegisterBackButton(IUIBackButtonListener listener)
		{
			m_Listeners.Remove(listener);
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				for (int i = m_Listeners.Count - 1; i >= 0; --i)
				{
					if (m_Listeners[i].BackButtonPressed())
					{
						return;
					}
				}
				OnBackButtonPressed();
			}
		}
	}
}
