using System.Collections.Generic;
using UnityEngine;

public class cUnusualInterruptDetector
{
	//--------------------------------------------------------------------------------------------------------------
	/**
     * Register a MonoBehaviour gameobject so it can have its onUnusualInterrupt method called when the OS notifies
     * the app that an unusual interrupt has occurred.
     * 
     * @param behaviour The MonoBehaviour instance to add to the list of recipients
     */
    public static void AddRecipient(MonoBehaviour behaviour) 
	{
		lock(recipientLock) 
		{
			recipientNames.Add(behaviour.name);
		}
		if(lowBatteryReceiver == null) 
		{
			lowBatteryReceiver = new AndroidJavaObject("com.elnerex.batterylow.Receiver", new AndroidJavaRunnable(
				delegate() 
				{
					AndroidJavaClass activityClass = ElneRex.RalsaTro_AndroidJava.GetUnityPlayerClass();
					lock(recipientLock) 
					{
						foreach(string name in recipientNames) 
						{
							activityClass.CallStatic("UnitySendMessage", name, "onUnusualInterrupt", string.Empty);
						}
					}
				}));

			AndroidJavaObject activity = ElneRex.RalsaTro_AndroidJava.GetCurrentActivity();
			lowBatteryReceiver.Call("install", activity);
		}
	} //^^^

	
	//--------------------------------------------------------------------------------------------------------------
	/**
     * Remove a MonoBehaviour from the list of recipients that are sent the onUnusualInterrupt method call. Note, this
     * won't kill the lowBatteryReceiver running on the Android side.
     * 
     * @param behaviour The MonoBehaviour instance to remove from the list of recipients. Does nothing if it is not
     * in the list.
     */
    public static void RemoveRecipient(MonoBehaviour behaviour) 
	{
		lock(recipientLock) 
		{
			recipientNames.Remove(behaviour.name);
		}
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	// private vars ^^^
	static AndroidJavaRunnable fx;
	static List<string> recipientNames = new List<string>();
	static object recipientLock = new object();
	static AndroidJavaObject lowBatteryReceiver = null;
} //^^^eof
