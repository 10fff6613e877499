using System;

// Tells cContinueScreen whether the Upsight billboard (an activity of the app's other than the game's) was closed
// since the last Reset, and how long it was shown: the game's own timers stand still while it covers the game.
public static class cUpsightDestructionDetector
{
	private static bool ms_bDetected;
	private static DateTime ms_CreatedTime;
	private static float ms_fDisplayedTime;

	public static void Install()
	{
		cAndroidActivityLifecycleMonitor.Install();
		cAndroidActivityLifecycleMonitor.OnActivityEvent -= OnActivityEvent;
		cAndroidActivityLifecycleMonitor.OnActivityEvent += OnActivityEvent;
	}

	public static bool Detected()
	{
		return ms_bDetected;
	}

	public static void Reset()
	{
		ms_bDetected = false;
	}

	// The billboard's time on screen when its closing was detected, else the game's own timer
	public static float GetDisplayedTime(float fGameTimer)
	{
		return ms_bDetected ? ms_fDisplayedTime : fGameTimer;
	}

	private static void OnActivityEvent(string sCall)
	{
		if (sCall == "onActivityCreated")
		{
			ms_CreatedTime = DateTime.UtcNow;
		}
		else if (sCall == "onActivityDestroyed")
		{
			ms_fDisplayedTime = (float)(DateTime.UtcNow - ms_CreatedTime).TotalSeconds;
			ms_bDetected = true;
		}
	}
}
