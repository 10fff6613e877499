/*
 * Provides Java interop helpers. Java classes are resolved through the main thread's context class
 * loader, the current activity is read from UnityPlayer, and native AlertDialogs are shown.
 * ShowNativeAlert can be called from the Unity thread. It queues the four strings under a lock and
 * posts a runnable to the Android UI thread. That runnable dequeues one entry, builds the dialog,
 * and attaches proxies that send a button code back to RalsaTro.onNativeAlertCallback through
 * UnitySendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ElneRex
{	
	public class RalsaTro_AndroidJava
	{
        /// <summary>
        /// Static initialisers run in textual order, so the loader exists before
        /// NewAndroidJavaClass uses it together with gClassClass.
        /// </summary>
        private static AndroidJavaObject gClassLoader = getMainClassLoader();
        private static AndroidJavaClass gClassClass = new AndroidJavaClass("java.lang.Class");
        /// <summary>
        /// Shared by the calling thread and the UI thread, so every access goes through the lock on
        /// its SyncRoot.
        /// </summary>
        private static Queue<string[]> m_NativeAlertQueue = new Queue<string[]>();

        private class NativeAlertCallback : AndroidJavaProxy
        {
            private readonly string data;

            protected NativeAlertCallback(string javaInterface, int code) : base(javaInterface)
            {
                // The code is turned into the string "0" or "1" once, and every Java callback
                // sends that same string.
                data = string.Format("{0}", code);
            }

            protected void call()
            {
                AndroidJavaClass jc = RalsaTro_AndroidJava.GetUnityPlayerClass();
                jc.CallStatic("UnitySendMessage", "RalsaTro", "onNativeAlertCallback", data);
            }
        }

        private class NativeAlertClickCallback : NativeAlertCallback
        {
            public NativeAlertClickCallback(int code) : base("android.content.DialogInterface$OnClickListener", code)
            {

            }

            /// <summary>
            /// AndroidJavaProxy routes Java interface calls to C# methods by name, so onClick and
            /// onCancel must keep those exact names. Which button the Java side reports is ignored,
            /// because each proxy has its code fixed at creation.
            /// </summary>
            void onClick(AndroidJavaObject dialog, int which)
            {
                call();
            }
        }

        private class NativeAlertCancelCallback : NativeAlertCallback
        {
            public NativeAlertCancelCallback(int code) : base("android.content.DialogInterface$OnCancelListener", code)
            {

            }

            void onCancel(AndroidJavaObject dialog)
            {
                call();
            }
        }
        
        public static AndroidJavaClass NewAndroidJavaClass(string className)
        {
            // Class.forName with true initialises the class, and with the main loader it can find
            // classes that the default loader misses.
            return gClassClass.CallStatic<AndroidJavaClass>("forName", className, true, gClassLoader);
        }

		public static AndroidJavaClass GetUnityPlayerClass()
		{
			return NewAndroidJavaClass("com.unity3d.player.UnityPlayer");
		}

		public static AndroidJavaObject GetCurrentActivity()
		{
			AndroidJavaClass unityPlayerClass = GetUnityPlayerClass();
			return unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		}

        public static void ShowNativeAlert(string title, string message, string cancelButton, string otherButton)
        {
            AndroidJavaObject activity = GetCurrentActivity();
            string[] alertString = new string[4];
            alertString[0] = title;
            alertString[1] = message;
            alertString[2] = cancelButton;
            alertString[3] = otherButton;
            lock (((ICollection)m_NativeAlertQueue).SyncRoot)
            {
                m_NativeAlertQueue.Enqueue(alertString);
            }
            // Each call posts one runnable, which matches the one dequeue each runnable performs,
            // so alerts open in the order they were queued.
            activity.Call("runOnUiThread", new AndroidJavaRunnable(showNativeAlertOnUiThread));
        }

        private static AndroidJavaObject getMainClassLoader()
        {
            AndroidJavaClass looperClass = new AndroidJavaClass("android.os.Looper");
            AndroidJavaObject mainLooper = looperClass.CallStatic<AndroidJavaObject>("getMainLooper");
            AndroidJavaObject mainThread = mainLooper.Call<AndroidJavaObject>("getThread");
            return mainThread.Call<AndroidJavaObject>("getContextClassLoader");
        }

        private static void showNativeAlertOnUiThread()
        {
            string[] alertString;
            lock (((ICollection)m_NativeAlertQueue).SyncRoot)
            {
                alertString = m_NativeAlertQueue.Dequeue();
            }
            string title = alertString[0];
            string message = alertString[1];
            string cancelButton = alertString[2];
            string otherButton = alertString[3];
            AndroidJavaObject builder = new AndroidJavaObject("android.app.AlertDialog$Builder", GetCurrentActivity());
            AndroidJavaObject dialog = builder.Call<AndroidJavaObject>("create");
            dialog.Call("setTitle", title);
            dialog.Call("setMessage", message);
            // -2 and -1 are Android's BUTTON_NEGATIVE and BUTTON_POSITIVE. With two buttons,
            // cancel reports 0 and the other button reports 1. With one button, that button sits
            // in the positive slot but still reports 0.
            if (otherButton != null)
            {
                dialog.Call("setButton", -2, cancelButton, new NativeAlertClickCallback(0));
                dialog.Call("setButton", -1, otherButton, new NativeAlertClickCallback(1));
            }
            else
            {
                dialog.Call("setButton", -1, cancelButton, new NativeAlertClickCallback(0));
            }
            // With setCancelable(false), back presses and touches outside the dialog do not
            // dismiss it. A cancel that does occur reports 0, the same as the cancel button.
            dialog.Call("setCancelable", false);
            dialog.Call("setOnCancelListener", new NativeAlertCancelCallback(0));
            dialog.Call("show");
        }
	}
}
