/*
 * Runs the game's native Android layer as a single MonoBehaviour. Awake registers the first
 * instance, reads version data from an XML asset, and builds a CultureInfo from the device locale.
 * Native alerts go through RalsaTro_AndroidJava. The last alert type and a showing flag are kept
 * until onNativeAlertCallback reports the pressed button. That callback arrives by
 * UnitySendMessage to a GameObject named RalsaTro, so this component has to sit on an object with
 * that name. The notification permission check runs only after a delay that
 * RegisterUserNotificationService starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using I2.Loc;

namespace ElneRex
{
  	public class RalsaTro : MonoBehaviour
	{	
		public string APP_IN_STORE_URL {
			get { throw new System.NotSupportedException(); }
		}

		public string RATE_APP_URL {
			get { throw new System.NotSupportedException(); }
		} 

		public string SHARE_APP_URL {
			get { throw new System.NotSupportedException(); }
		}
	
		public enum eNativeMessageType
		{
			NATIVE_MESSAGE_STANDARD,
			NATIVE_MESSAGE_GO_TO_SETTINGS,
			NATIVE_MESSAGE_FORCE_UPDATE_VERSION,
			NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION,
			NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE
		}

		public enum eOnlineStatus
		{
			ONLINE_STATUS_NONE,
			ONLINE_STATUS_WIFI,
			ONLINE_STATUS_3G
		}

		[Tooltip("If you want to use I2 transalation, tick this. It'll be automatically turned off if I2 isn't deined in the player Scripting Define Symbols")]
		public bool m_UseI2Transalation = true;

		/// <summary>
		/// Starts as ONLINE_STATUS_NONE, so IsOnline returns false until onReachabilityChanged
		/// stores a value.
		/// </summary>
		private eOnlineStatus m_OnlineStatus;
		/// <summary>
		/// Set from the version XML in Awake and overwritten whenever onGetBundleVersion is called.
		/// </summary>
		private string m_BundleVersion = string.Empty;
		private int m_P4Version;
		/// <summary>
		/// Recorded by ShowNativeAlert so that onNativeAlertCallback knows what a button index
		/// means. Only the latest alert's type is kept.
		/// </summary>
		private eNativeMessageType m_LastNativeMessageType;
		private bool m_CanAccessIOSSettings;

		/// <summary>
		/// Serializable so that m_CoreSpotlightSetup entries can be edited as an array in the
		/// inspector.
		/// </summary>
		[System.Serializable]
		public class cCoreSpotlightSetup
		{
			public string m_Title;
			public string[] m_AlternateNames;
			public string m_description;
			public string[] m_Keywords;
			[Tooltip("If using a custom image, it needs to be copied into the xcode project. Default is AppIcon76x76 which will use the App Icon ")]
			public string m_Image = "AppIcon76x76";
		}
		
		/// <summary>
		/// Parsed by ReadVersionXML. When it is unassigned an error is logged and the bundle
		/// version stays empty and the P4 version stays 0.
		/// </summary>
		public TextAsset m_VersionXML;
		public cCoreSpotlightSetup[] m_CoreSpotlightSetup;
		private bool m_ShowingNativeMessage = false;
		public string m_iOS_AppID = "000000000";
		public string m_GameName = "Agent Dash";
		
		private NetworkReachability m_AppReachability;
		private readonly string kHelperClassName = "com.elnerex.android.RalsaTro";
		/// <summary>
		/// Cache used by IsFacebookAppInstalled. It is only valid once
		/// m_HasCheckedForFacebookAppInstalled is true.
		/// </summary>
		private bool m_FacebookAppInstalled;
		private bool m_HasCheckedForFacebookAppInstalled;

		private CultureInfo m_CultureInfo;

		private const float kReachabilityCheckTime = 3.0f;
		private float m_ReachabilityCheckTimer = kReachabilityCheckTime;
		
     	/// <summary>
     	/// Starts as an empty delegate so it can be invoked with no subscribers and not throw. The
     	/// bool is true only on a change away from ONLINE_STATUS_NONE.
     	/// </summary>
     	public static Action<eOnlineStatus, bool> OnReachabilityChanged = delegate {};

		/// <summary>
		/// Set by the first instance to run Awake. Later instances destroy their own GameObject.
		/// </summary>
		static RalsaTro m_Instance = null;

    	void _EnableUserNotification( bool bRegisterForRemoteNotifications )
    	{
    	}
    	
    	/// <summary>
    	/// Asks Android's NotificationManager whether notifications are enabled. When they are off
    	/// and the caller asked for a response, it shows the go-to-settings alert. Java exceptions
    	/// raised by the service calls are swallowed.
    	/// </summary>
    	void _CheckUserNotificationPermissions( bool respondToNoPermissions )
    	{
			AndroidJavaObject jo = RalsaTro_AndroidJava.GetCurrentActivity();
			try
			{
				AndroidJavaObject nm = jo.Call<AndroidJavaObject>("getSystemService", "notification");
				Boolean areEnabled = nm.Call<Boolean>("areNotificationsEnabled");
				if (!areEnabled && respondToNoPermissions == true)
				{
					//NO notification is trigger here in android and not in iOS. This is because ios can't check if there is permission or not, but android could
					onDontHaveUserNotificationPermissions(string.Empty);
				}
			}
			catch (AndroidJavaException)
			{
			}
    	}

		bool _CanOpenSettings()
		{
			//added this because in android is always true
			return true;
		}
		
		/// <summary>
		/// Starts an Intent with the android.settings.SETTINGS action, which opens the device's
		/// main settings screen rather than this app's page. Failures are only logged.
		/// </summary>
		void _OpenSettings()
		{
			//android opens its own native settings
			try
			{
				AndroidJavaObject jo = RalsaTro_AndroidJava.GetCurrentActivity();
				AndroidJavaObject settingsIntent = new AndroidJavaObject("android.content.Intent", "android.settings.SETTINGS");
				jo.Call("startActivity", settingsIntent);
			}
			catch (AndroidJavaException e)
			{
				Debug.LogException(e, this);
			}
		}

		void _ShowNativeAlert(string title, string message, string cancelButton)
		{
			// A null second button tells RalsaTro_AndroidJava to build a dialog with one button.
			RalsaTro_AndroidJava.ShowNativeAlert(title, message, cancelButton, null);
		}
		
		void _ShowNativeAlertTwoButtons(string title, string message, string cancelButton, string otherButton)
		{
			RalsaTro_AndroidJava.ShowNativeAlert(title, message, cancelButton, otherButton);
		}

		/// <summary>
		/// getLaunchIntentForPackage returns null when the package has no launch intent. A Java
		/// exception is also treated as not installed.
		/// </summary>
		bool _IsFacebookAppInstalled()
		{
			AndroidJavaObject jo = RalsaTro_AndroidJava.GetCurrentActivity();
			AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject launchIntent = null;
			try
			{
				launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.facebook.katana");
			}
			catch (AndroidJavaException)
			{
				//no implementation required
			}
			return launchIntent != null;
		}

		/// <summary>
		/// Converts the Java locale string to hyphen form. For example "en_GB" splits into
		/// ["en","GB"] and becomes "en-GB", and "fr" stays "fr". Only the first two parts are kept,
		/// so "a_b_c" becomes "a-b". If the Java calls fail, returnStr stays empty, Split gives
		/// [""], and the result falls back to "en".
		/// </summary>
		void _GetCurrentLocale(StringBuilder localeStr)
		{
			string returnStr = string.Empty;

			try
			{
				AndroidJavaObject jo = RalsaTro_AndroidJava.GetCurrentActivity();
				AndroidJavaObject resources = jo.Call<AndroidJavaObject>("getResources");
				AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration");
				AndroidJavaObject locale = configuration.Get<AndroidJavaObject>("locale");
				returnStr = locale.Call<string>("toString");
			}
			catch (AndroidJavaException)
			{

			}

			//this is adding _ for instance en_GB, but the IOS version is in this format en-GB,
			//so need to replace _ with -, lazy but this is the fastest solution
			string[] localeParts = returnStr.Split(new char[]{'_'});
			if (localeParts.Length > 1)
			{
				returnStr = localeParts[0] + "-" + localeParts[1];
			}
			else
			{
				if (localeParts.Length > 0 && localeParts[0] != string.Empty)
				{
					returnStr = localeParts[0];
				}
				else
				{
					returnStr = "en";
				}
			}
			localeStr.Append(returnStr);
		}

		/// <summary>
		/// The culture step below runs for every instance, after the singleton branch.
		/// </summary>
		void Awake()
		{
			if (m_Instance == null)
			{
				m_Instance = this;
				m_CanAccessIOSSettings = _CanOpenSettings();
				ReadVersionXML();
				SpotlightRegisterSearchTerms();
				Debug.Log("Device Language is set to: " + Application.systemLanguage.ToString());
			}
			else
			{
				DestroyImmediate(gameObject);
			}

			try
			{
				// CreateSpecificCulture depends on the hyphen form built by _GetCurrentLocale, for
				// example "en-GB". A name it does not recognise throws, which falls back to the
				// invariant culture.
				m_CultureInfo = CultureInfo.CreateSpecificCulture(GetCurrentLocale());
			}
			catch(Exception)
			{
				//it'll come to here if for example de-DE is selected but there's no xml
				//then the defaul will be InvariantCulture which for now seems to work for Norwegian text, doens't seem to support Chinese
				m_CultureInfo = CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// Returns null until some instance has run Awake.
		/// </summary>
		public static RalsaTro GetInstance()
		{
			return m_Instance;
		}

		void Update()
		{
		}
		
		void UnityReachabilityCheck()
		{
			if (m_ReachabilityCheckTimer > 0)
			{
				m_ReachabilityCheckTimer -= Time.deltaTime;
				
				if (m_ReachabilityCheckTimer <= 0)
				{
					m_ReachabilityCheckTimer = kReachabilityCheckTime;
					
					if (Application.internetReachability != m_AppReachability)
					{
						bool didGoOnline = false;
						if (m_AppReachability == NetworkReachability.NotReachable)
						{
							didGoOnline = true;
						}
						
						m_AppReachability = Application.internetReachability;
						
						switch(m_AppReachability)
						{
							case NetworkReachability.ReachableViaCarrierDataNetwork:
							{
								m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_3G;
							}
							break;
							case NetworkReachability.ReachableViaLocalAreaNetwork:
							{
								m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_WIFI;
							}
							break;
							default:
							{
								m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_NONE;
							}
							break;
						}
						
						OnReachabilityChanged(m_OnlineStatus, didGoOnline);
					}	
				}
			}
		}

		/// <summary>
		/// Expects a root element Version with optional children P4, StringVersionMajor,
		/// StringVersionMinor, StringVersionBuild and TestFlightVersion. LoadXml throws
		/// XmlException on malformed text, and nothing here catches it.
		/// </summary>
		public void ReadVersionXML()
		{
			if( m_VersionXML != null )
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml( m_VersionXML.text );
				XmlNode node = xmlDoc.SelectSingleNode( "Version");
				if( node != null )
				{
					// Read the p4 version
					XmlNode childNode = node.SelectSingleNode( "P4" );
					// A missing P4 node leaves m_P4Version unchanged. A value that is not an
					// integer sets it to 0.
					if( childNode != null )
					{
						string text = childNode.InnerText;
						int returnVal = 0;
						if( int.TryParse( text, out returnVal) )
						{
							m_P4Version = returnVal;
						}
						else
						{
							m_P4Version = 0;
						}
					}

					StringBuilder stringBuilder = new StringBuilder();

					// Read the string version
					XmlNode majorNode = node.SelectSingleNode( "StringVersionMajor" );
					if( majorNode != null )
					{
						stringBuilder.Append( majorNode.InnerText );
						stringBuilder.Append( "." );
					}
					else
					{
						stringBuilder.Append( "0." );
					}

					XmlNode minorNode = node.SelectSingleNode( "StringVersionMinor" );
					if( minorNode != null )
					{
						stringBuilder.Append( minorNode.InnerText );
						stringBuilder.Append( "." );
					}
					else
					{
						stringBuilder.Append( "0." );
					}

					XmlNode buildNode = node.SelectSingleNode( "StringVersionBuild" );
					if( buildNode != null )
					{
						stringBuilder.Append( buildNode.InnerText );
						stringBuilder.Append( "." );
					}

					XmlNode testFlightNode = node.SelectSingleNode( "TestFlightVersion" );
					if( testFlightNode != null )
					{
						stringBuilder.Append( testFlightNode.InnerText );
					}
					else
					{
						stringBuilder.Append( "0" );
					}

					m_BundleVersion = stringBuilder.ToString();
				}
			}
			else
			{
				Debug.LogError( "Unable to read Versions XML! Ensure this is assigned in the RalsaTro component" );
			}
		}

		public string GetAppID()
		{
			return m_iOS_AppID;
		}

		/// <summary>
		/// Returns a GUID in "D" form (hyphenated, 36 characters) that is kept in fauid.txt under
		/// persistentDataPath, so the same value is returned across launches.
		/// </summary>
		public static string GetUniqueID()
		{
			string filePath = Application.persistentDataPath + "/fauid.txt";
			
			string matchingID = null;
			
			if (System.IO.File.Exists(filePath))
			{
				System.IO.StreamReader reader = null;
				bool shouldDeleteFile = false;
				
				try
				{
					reader = System.IO.File.OpenText(filePath);
					string guid = reader.ReadLine();
					
					// An empty file, or a first line that Guid cannot parse, marks the file for
					// deletion so that a fresh GUID is written in its place.
					if (guid == null)
					{
						shouldDeleteFile = true;
					}
					else
					{
						try
						{
							// The Guid constructor accepts several text layouts, and ToString("D")
							// normalises whichever one was stored.
							Guid checkGuid = new Guid(guid);
							
							matchingID = checkGuid.ToString("D");
						}
						catch (SystemException)
						{
							shouldDeleteFile = true;
							//Deliberately Ignored
						}
					}
				}
				catch (SystemException)
				{
					//Deliberately Ignored
				}
				finally
				{
					if (reader != null)
					{
						reader.Close();
					}
				}
				
				if (shouldDeleteFile)
				{
					try
					{
						System.IO.File.Delete(filePath);
					}
					catch (SystemException)
					{
						//Deliberately ignored
					}
				}
			}
			
			// Reached when there is no file, or the stored value was rejected, or reading failed.
			if (matchingID == null)
			{
				Guid guid = Guid.NewGuid();
				matchingID = guid.ToString("D");
			}
			
			// Writes only when no file exists. If the file exists but could not be read, the fresh
			// GUID is returned without being saved, so each call gives a different value.
			if (!System.IO.File.Exists(filePath))
			{
				System.IO.StreamWriter writer = null;
				try
				{
					writer = System.IO.File.CreateText(filePath);
					writer.WriteLine(matchingID);
				}
				catch (SystemException)
				{
					//Deliberately Ignored
				}
				finally
				{
					if (writer != null)
					{
						writer.Close();
					}
				}
			}
			return matchingID;
		}

		public bool IsOnline()
		{
			return m_OnlineStatus != eOnlineStatus.ONLINE_STATUS_NONE;
		}
		
		public bool IsShowingNativeMessage()
		{
			return m_ShowingNativeMessage;
		}

		public eNativeMessageType GetLastShownNativeMessage()
		{
			return m_LastNativeMessageType;
		}

		/// <summary>
		/// The regex matches a dotted number at the end of SystemInfo.operatingSystem, and group 1
		/// is its first integer. For example "iPhone OS 14.4.1" gives "14.4.1" and returns 14. The
		/// method returns -1 when the string does not end in a number.
		/// </summary>
		public int GetIOSMajorVersionNumber()
		{
			Match versionMatch = Regex.Match(SystemInfo.operatingSystem, @"(\d+)(\.\d+)*$");
			int versionCode;
			if (versionMatch.Success && int.TryParse(versionMatch.Groups[1].Value, out versionCode))
			{
				return versionCode;
			}
			else
			{
				return -1;
			}
		}

		void UpdateBundleVersion()
		{

		}

		public string GetBundleVersion()
		{
			return m_BundleVersion;
		}

		public int GetP4Version()
		{
			return m_P4Version;
		}

		public string GetCurrentLocale()
		{
			const uint LOCALE_SIZE = 128;

			// 128 is only the starting capacity. StringBuilder grows as needed, so longer locale
			// strings are not cut.
			StringBuilder localeStr = new StringBuilder((int)LOCALE_SIZE);
			_GetCurrentLocale(localeStr);
			return localeStr.ToString();
		}

		public CultureInfo GetCultureInfo()
		{
			return m_CultureInfo;
		}

		public void RegisterUserNotificationService(bool bRespondToNoPermissions)
		{
			bool	bRegisterForRemoteNotifications = true;
			_EnableUserNotification(bRegisterForRemoteNotifications);

			//a delay is needed
			StartCoroutine(CheckNotificationPermissions_Delay(bRespondToNoPermissions));
		}

		IEnumerator CheckNotificationPermissions_Delay(bool bRespondToNoPermissions)
		{
			float timer = 0.0f;
			// The loop waits about 4 seconds of accumulated deltaTime, then runs the permission
			// check once.
			while (timer < 4.0f)
			{
				timer += Time.deltaTime;
				yield return null;
			}

			_CheckUserNotificationPermissions(bRespondToNoPermissions);
			yield return null;
		}

		public void LogProductAction(int action)
		{
			Debug.Log("RalsaTro: product action " + action);
		}

		public bool IsOtherAudioPlaying()
		{
			return false;
		}

		public void SaveTextureToCameraRoll(Texture2D texture)
		{
			// The fff in the timestamp adds milliseconds, so two saves within the same second get
			// different file names. The file is written to persistentDataPath.
			string filePath = Application.persistentDataPath + "/Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".png";
			try
			{
				// Success and failure are each reported through the callback methods, which only
				// log.
				System.IO.File.WriteAllBytes(filePath, texture.EncodeToPNG());
				onImageSaveSuccess(filePath);
			}
			catch (SystemException e)
			{
				onImageSaveFailed(e.Message);
			}
		}

		public void ShowVersionUpdate()
		{
			string newVersionHeader = "New Version";
			string newVersionMessage = "A new version is available. Update now?";
			string newVersionCancel = "Not Now";
			string newVersionOK = "OK";

			// The English defaults are used as they stand when I2 translation is turned off.
			if( m_UseI2Transalation )
			{
				LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_01", out newVersionHeader);
				LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_03", out newVersionMessage);
				LocalizationManager.TryGetTermTranslation ("System/SYS_NOTNOW_01",out newVersionCancel);
				LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out newVersionOK);
			}
			
			// Skips the alert only when a suggest-update alert is already open, so the same prompt
			// does not stack. In onNativeAlertCallback, button 1 is the OK button.
			if (IsShowingNativeMessage() == false || GetLastShownNativeMessage() != eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION )
			{				
				ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION, newVersionHeader, newVersionMessage, newVersionCancel, newVersionOK);
			}
		}

		public void ShowVersionForceUpdate()
		{
			string newVersionHeader = "New Version";
			string newVersionMessage = "A new version is available. Update now?";
			string newVersionOK = "OK";
			
			if( m_UseI2Transalation )
			{
				LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_01", out newVersionHeader);
				LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_02", out newVersionMessage);
				LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out newVersionOK);
			}
			
			// Skips the alert only when a force-update alert is already open. It has one button,
			// and the callback acts on any parsed press for this type.
			if (IsShowingNativeMessage() == false || GetLastShownNativeMessage() != eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION )
			{				
				ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION, newVersionHeader, newVersionMessage, newVersionOK);
			}
		}
		
		/// <summary>
		/// The type is stored before the dialog opens so that the callback can read it. If a second
		/// alert is shown before the first is answered, its type replaces the first one's.
		/// </summary>
		public void ShowNativeAlert(eNativeMessageType messageType, string title, string message, string cancelButton)
		{
			m_LastNativeMessageType = messageType;
		
			_ShowNativeAlert(title, message, cancelButton);
			
			// Stays true until onNativeAlertCallback clears it. The update prompts use this flag
			// to avoid showing duplicates.
			m_ShowingNativeMessage = true;
		}

		public void ShowNativeAlert(eNativeMessageType messageType, string title, string message, string cancelButton, string otherButton)
		{
			m_LastNativeMessageType = messageType;
			
			_ShowNativeAlertTwoButtons(title, message, cancelButton, otherButton);
			
			m_ShowingNativeMessage = true;
		}

		//IOS only
		public void SpotlightRegisterSearchTerms()
		{

		}

		public bool IsReplayKitAvailable()
		{
			return false;
		}

		public bool IsReplayKitRecording()
		{
			return false;
		}

		public void ToggleReplayKit(bool useMicrophone)
		{
			if (IsReplayKitAvailable())
			{
				if (IsReplayKitRecording())
				{
					ReplayKitStopRecording();
				}
				else
				{
					ReplayKitStartRecording(useMicrophone);
				}
			}
		}

		public void ReplayKitStartRecording(bool useMicrophone)
		{

		}

		public void ReplayKitStopRecording()
		{

		}

		/// <summary>
		/// The package-manager query runs only on the first call or when forceRefresh is true.
		/// Every other call returns the cached result.
		/// </summary>
		public bool IsFacebookAppInstalled(bool forceRefresh = false)
		{
			if (m_HasCheckedForFacebookAppInstalled && !forceRefresh)
			{
				return m_FacebookAppInstalled;
			}

			m_FacebookAppInstalled = _IsFacebookAppInstalled();
			m_HasCheckedForFacebookAppInstalled = true;
			return m_FacebookAppInstalled;
		}

		#region CALLBACK_FUNCTIONS
		
		/// <summary>
		/// Replaces the version string that was read from the XML asset.
		/// </summary>
		public void onGetBundleVersion(string data)
		{
			m_BundleVersion = data;
		}
		
		/// <summary>
		/// Expects the integer value of an eOnlineStatus: "0" none, "1" Wi-Fi, "2" carrier. For
		/// example, if the status is NONE and data is "1", the status becomes WIFI and didGoOnline
		/// is true. Empty or non-numeric data is ignored.
		/// </summary>
		public void onReachabilityChanged(string data)
		{
			if (data.Length > 0)
			{
				int returnVal = 0;
				if (int.TryParse(data, out returnVal))
				{
					bool didGoOnline = false;
					if (m_OnlineStatus == eOnlineStatus.ONLINE_STATUS_NONE && returnVal != (int)eOnlineStatus.ONLINE_STATUS_NONE)
					{
						didGoOnline = true;
					}
					
					m_OnlineStatus = (eOnlineStatus) returnVal;
					
					OnReachabilityChanged(m_OnlineStatus, didGoOnline);
				}
			}
		}
		
		public void onDontHaveUserNotificationPermissions(string data)
		{
			//added cuz android don't know the name of the app
			string header = "Notifications";
			string message = "To ensure you receive notifications, open Settings - Sound & notification - App notifications and set Block all for [GameName] to the OFF position.";
			string cancelButton = "Not Now";
			string otherButton = "Settings";
			
			if( m_UseI2Transalation )
			{	
				LocalizationManager.TryGetTermTranslation("System/SYS_NOTIF_01", out header);
				LocalizationManager.TryGetTermTranslation("System/SYS_NOTIF_02_GP", out message);
				LocalizationManager.TryGetTermTranslation ("System/SYS_NOTNOW_01",out cancelButton);
				LocalizationManager.TryGetTermTranslation("System/SYS_SETTINGS_01", out otherButton);
				// Fills the [GameName] token in the translated message with I2's localized game
				// name.
				message = message.Replace("[GameName]", ScriptLocalization.UI.GameName);
			}

			// Button 1 ("Settings") opens the device settings through onNativeAlertCallback.
			ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS, header, message, cancelButton, otherButton);
		}
		
		public void onImageSaveSuccess(string data)
		{
			Debug.Log("Image Save Succeeded");
		}
		
		public void onImageSaveFailed(string data)
		{
			Debug.Log("Image Save Failed");
		}

		/// <summary>
		/// data is "0" or "1", as sent by RalsaTro_AndroidJava's dialog proxies.
		/// NATIVE_MESSAGE_STANDARD alerts need no action here.
		/// </summary>
		public void onNativeAlertCallback(string data)
		{
			int returnVal = -1;
			if (int.TryParse(data, out returnVal))
			{
				Debug.Log("Button pressed = " + returnVal);

				switch(m_LastNativeMessageType)
				{
					case eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS:
					{
						if (returnVal == 1)
						{
							_OpenSettings();
						}
					}
					break;
					case eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION:
					{
						Application.OpenURL( APP_IN_STORE_URL );
					}
					break;
					case eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION:
					{
						if (returnVal == 1)
						{
							Application.OpenURL( APP_IN_STORE_URL );
						}
					}
					break;
				}
			}
			else
			{
				Debug.Log("Can't determine the button press");
			}
			
			// Cleared even when data cannot be parsed, so a bad callback does not leave the update
			// prompts blocked.
			m_ShowingNativeMessage = false;
		}

		public void onReplayKitBecameAvailable()
		{
			Debug.Log("ReplayKit is available on this platform");
		}

		public void onReplayKitBecameUnvailable()
		{
			Debug.Log("ReplayKit is not available right now");
		}

		public void onReplayKitStoppedWithError()
		{
			Debug.Log("ReplayKit has crashed...");
			ShowReplayKitError();
		}

		public void onReplayKitStarted(string data)
		{
			Debug.Log("ReplayKit started recording");
		}

		public void onReplayKitStartError(string data)
		{
			Debug.Log("ReplayKit could not start recording");
		}

		public void onReplayKitStopped(string data)
		{
			Debug.Log("ReplayKit stopped recording");
		}

		public void onReplayKitStopError(string data)
		{
			Debug.Log("ReplayKit could not stop recording");
			ShowReplayKitError();
		}	

		#endregion

		/// <summary>
		/// The header stays in English. The message and button go through I2 whether or not
		/// m_UseI2Transalation is set.
		/// </summary>
		public void ShowReplayKitError()
		{
			string errHeader = "ReplayKit";
			string errMessage = "An error occured with ReplayKit.";
			string errOkay = "OK";
			
            LocalizationManager.TryGetTermTranslation("System/SYS_RK_ERR_02", out errMessage);
			LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out errOkay);
			
			ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_STANDARD, errHeader, errMessage, errOkay);
		}

		public void ShowReplayKitUnavailable()
		{
			string errHeader = "ReplayKit";
			string errMessage = "ReplayKit is currently unavailable.";
			string errOkay = "OK";
			
            LocalizationManager.TryGetTermTranslation("System/SYS_RK_ERR_01", out errMessage);
			LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out errOkay);
			
			ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_STANDARD, errHeader, errMessage, errOkay);
		}

        /// <summary>
        /// ReadPixels copies from the render target that is active when this is called, so the
        /// result depends on calling it after the frame has been drawn. The texture is RGB24 with
        /// no alpha and no mipmaps. The caller must Destroy it, because Unity does not collect
        /// textures automatically.
        /// </summary>
        public Texture2D TakeScreenshot()
        {
            int width = Screen.width;
            int height = Screen.height;
            Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply();
            return screenshot;
        }
	}
}
