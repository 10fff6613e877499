/*
 * Keeps a local copy of a page in the persistent data folder and refreshes it from a remote
 * server. UpdatePage first seeds the copy from the streaming assets folder if none exists yet,
 * reading it in a coroutine with a WWW request. In both branches it then starts RefreshPage, which
 * downloads the page and overwrites the local file. Only the download's outcome is reported upward
 * through PageUpdated. pageName must be set before LocalPath is first read, because the path is
 * built once and cached.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PageUpdater : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------------------------
	// page to be evaluated
	public string pageName;
	public string remoteURL;
	
	//--------------------------------------------------------------------------------------------------------------
	// private var.
	private string localPath;

	//--------------------------------------------------------------------------------------------------------------
	public string LocalPath
	{
		get
		{
			if(string.IsNullOrEmpty(localPath))
			{
				// create path to persistent data
				localPath = Application.persistentDataPath + "/" + pageName;
			}
			
			return localPath;
		}
	}
	
	//--------------------------------------------------------------------------------------------------------------
	private IEnumerator RefreshPage()
	{
		WWW request;
		// The page address is remoteURL, a slash, then pageName, the same name used for the local
		// file.
		request = new WWW(remoteURL + "/" + pageName);
		yield return request;
		
		// The error is checked before the text, so a failed request never touches the local file.
		if(!string.IsNullOrEmpty(request.error))
		{
			Debug.Log("Error loading URL: " + request.error);
			PageUpdated(false);
		} //^^^ if
		else if(!string.IsNullOrEmpty(request.text))
		{
			try
			{
				// The raw bytes are written, not the text; the text only serves to reject an empty
				// response. Write exceptions, such as a missing folder or no permission, are
				// caught and reported as a failure.
				File.WriteAllBytes(LocalPath, request.bytes);
				PageUpdated(true);
			} //^^^ try
			catch(System.Exception e)
			{
				Debug.Log(e.ToString());
				PageUpdated(false);
			}
		} //^^^ if
		else
		{
			PageUpdated(false);
		} //^^^ if
		request.Dispose();
	}
	
	//--------------------------------------------------------------------------------------------------------------
	// IO.File is not accessible in Unity Web Player
	void CopyDefaultPage()
	{
		if(File.Exists(LocalPath) == false)
		{
			// acquire path
			string path = Application.streamingAssetsPath + "/" + pageName;
			GetFile(path);
			
		} //^^^
		else 
		{
			// StartCoroutine by method name is resolved at runtime, so renaming RefreshPage breaks
			// this call without a compile error.
			StartCoroutine("RefreshPage");
		}
	}
	
	//--------------------------------------------------------------------------------------------------------------
	private IEnumerator GetFileAndroid(string path)
	{
		// get data
		WWW www = new WWW(path);

		// yield
		while(!www.isDone)
		{
			yield return null;
		}

		// data available
		if(!string.IsNullOrEmpty(www.error)) 
		{
			Debug.Log("File " + path + " could not be retreieved!");
		} //^^^ stop on error
		else 
		{
			// write file
			try 
			{
				Debug.Log("File " + path + " retrieved.");
				File.WriteAllBytes(LocalPath, www.bytes);
			} //^^^ try
			catch(System.Exception e) 
			{
				Debug.Log(e.ToString());
			}
		}

		// check state
		if(File.Exists(LocalPath) == true) 
		{
			Debug.Log("File written to " + LocalPath);
		} //^^^ exist 
		else 
		{
			Debug.Log("File could not be written to " + LocalPath + "!");
		} //^^^ error

		www.Dispose();
		// RefreshPage runs even when seeding failed, so a later successful download can still
		// create the local file.
		StartCoroutine("RefreshPage");
	}
	
	//--------------------------------------------------------------------------------------------------------------
	private void GetFile(string path) 
	{
		StartCoroutine(GetFileAndroid(path));
	}
	
	//--------------------------------------------------------------------------------------------------------------
	public void PageUpdated(bool success)
	{
		// DontRequireReceiver sends the message without an error even when no component on this
		// object or its parents has OnPageUpdated.
		SendMessageUpwards("OnPageUpdated", success, SendMessageOptions.DontRequireReceiver);
	}
	
	//--------------------------------------------------------------------------------------------------------------
	public void UpdatePage()
	{
		// copy page to persistent data directory
		CopyDefaultPage();
	}
} //^^^eof
