// Tells cGameManager whether an app resume came from the player (Pass) or from the game's own interruptions: an
// activity of the app's other than the game's (an Upsight billboard or video) opened since the last Reset. So no
// resume billboard is shown on coming back from a billboard.
public static class cUpsightAppResumeFilter
{
	private static bool ms_bInterrupted;

	public static void Install()
	{
		cAndroidActivityLifecycleMonitor.Install();
		cAndroidActivityLifecycleMonitor.OnActivityEvent -= OnActivityEvent;
		cAndroidActivityLifecycleMonitor.OnActivityEvent += OnActivityEvent;
	}

	public static bool Pass()
	{
		return !ms_bInterrupted;
	}

	public static void Reset()
	{
		ms_bInterrupted = false;
	}

	private static void OnActivityEvent(string sCall)
	{
		if (sCall == "onActivityCreated")
		{
			ms_bInterrupted = true;
		}
	}
}
