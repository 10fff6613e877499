using System;
using System.IO;
using UnityEngine;

namespace ElneRex.RemoteData
{
	// Remote data: named XML documents (such as the game's "tweakables") handed out by the ElneRex server and kept
	// under Application.persistentDataPath/RemoteData/<name>.xml. A registered component is called with the
	// document (and its name) that is there when it registers.
	public class cRemoteDataManager
	{
		private static cRemoteDataManager ms_Instance;

		public static cRemoteDataManager GetInstance()
		{
			if (ms_Instance == null)
			{
				ms_Instance = new cRemoteDataManager();
			}
			return ms_Instance;
		}

		private static string GetPath(string sName)
		{
			return Path.Combine(Application.persistentDataPath, "RemoteData", sName + ".xml");
		}

		public static void RegisterComponent(Action<cRemoteData, string> onRemoteDataProcessed, string sName)
		{
			if (File.Exists(GetPath(sName)))
			{
				onRemoteDataProcessed(new cRemoteData(File.ReadAllText(GetPath(sName))), sName);
			}
		}

		// Nothing of a registered component is kept, so there is nothing to undo
		public static void UnregisterComponent(Action<cRemoteData, string> onRemoteDataProcessed)
		{
		}
	}
}
