using System;
using UnityEngine;

// Watches the app's Android activities (android.app.Application.ActivityLifecycleCallbacks) and tells
// OnActivityEvent of each lifecycle call ("onActivityCreated", "onActivityDestroyed"...). The game's own activity is
// created before the game runs and destroyed after it, so the activities seen created and destroyed are the others:
// Upsight billboards and videos.
public class cAndroidActivityLifecycleMonitor : AndroidJavaProxy
{
	public static event Action<string> OnActivityEvent;

	private static cAndroidActivityLifecycleMonitor ms_Instance;

	private cAndroidActivityLifecycleMonitor() : base("android.app.Application$ActivityLifecycleCallbacks")
	{
	}

	public static void Install()
	{
		if (ms_Instance == null)
		{
			ms_Instance = new cAndroidActivityLifecycleMonitor();
			GetApplication().Call("registerActivityLifecycleCallbacks", ms_Instance);
		}
	}

	// Stops watching (before the app quits)
	public static void Uninstall()
	{
		if (ms_Instance != null)
		{
			GetApplication().Call("unregisterActivityLifecycleCallbacks", ms_Instance);
			ms_Instance = null;
		}
	}

	private static AndroidJavaObject GetApplication()
	{
		return ElneRex.RalsaTro_AndroidJava.GetCurrentActivity().Call<AndroidJavaObject>("getApplication");
	}

	private static void Tell(string sCall)
	{
		if (OnActivityEvent != null)
		{
			OnActivityEvent(sCall);
		}
	}

	void onActivityCreated(AndroidJavaObject activity, AndroidJavaObject savedInstanceState) { Tell("onActivityCreated"); }
	void onActivityStarted(AndroidJavaObject activity) { Tell("onActivityStarted"); }
	void onActivityResumed(AndroidJavaObject activity) { Tell("onActivityResumed"); }
	void onActivityPaused(AndroidJavaObject activity) { Tell("onActivityPaused"); }
	void onActivityStopped(AndroidJavaObject activity) { Tell("onActivityStopped"); }
	void onActivitySaveInstanceState(AndroidJavaObject activity, AndroidJavaObject outState) { Tell("onActivitySaveInstanceState"); }
	void onActivityDestroyed(AndroidJavaObject activity) { Tell("onActivityDestroyed"); }
}
