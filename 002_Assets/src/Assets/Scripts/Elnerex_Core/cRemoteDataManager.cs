using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ElneRex.RemoteData
{
	// Remote data: named XML documents (such as the game's "tweakables") handed out by the ElneRex server and kept
	// under Application.persistentDataPath/RemoteData/<name>.xml. A registered component is called with each
	// document (and its name) that is there when it registers or that comes in while it is registered.
	public class cRemoteDataManager
	{
		private static cRemoteDataManager ms_Instance;
		private readonly List<Action<cRemoteData, string>> m_Components = new List<Action<cRemoteData, string>>();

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
			GetInstance().m_Components.Add(onRemoteDataProcessed);
			if (File.Exists(GetPath(sName)))
			{
				onRemoteDataProcessed(new cRemoteData(File.ReadAllText(GetPath(sName))), sName);
			}
		}

		public static void UnregisterComponent(Action<cRemoteData, string> onRemoteDataProcessed)
		{
			GetInstance().m_Components.Remove(onRemoteDataProcessed);
		}

		// A document has come in from the server: keep it and hand it to the registered components
		public void ProcessRemoteData(string sName, string sXml)
		{
			cRemoteData remoteData = new cRemoteData(sXml);
			Directory.CreateDirectory(Path.GetDirectoryName(GetPath(sName)));
			File.WriteAllText(GetPath(sName), sXml);
			foreach (Action<cRemoteData, string> component in m_Components.ToArray())
			{
				component(remoteData, sName);
			}
		}
	}
}
