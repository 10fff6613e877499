using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace ElneRex.SaveData
{
	// Keeps the save game: one JSON file under Application.persistentDataPath holding each registered component's
	// data under the component's id. The file is read when the manager is first asked for (at start, by the first
	// component); each component gets its saved data back as it registers, and SaveGame writes them all.
	public class cSaveDataManager
	{
		private static cSaveDataManager ms_Instance;
		private static readonly JsonSerializerOptions ms_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

		private readonly string m_sPath = Path.Combine(Application.persistentDataPath, "savegame.json");
		private readonly JsonObject m_SaveFile;
		private readonly Dictionary<string, cSaveDataComponent> m_Components = new Dictionary<string, cSaveDataComponent>();

		private cSaveDataManager()
		{
			m_SaveFile = File.Exists(m_sPath) ? JsonNode.Parse(File.ReadAllText(m_sPath)).AsObject() : new JsonObject();
		}

		public static cSaveDataManager GetInstance()
		{
			if (ms_Instance == null)
			{
				ms_Instance = new cSaveDataManager();
			}
			return ms_Instance;
		}

		public void RegisterComponent(cSaveDataComponent component)
		{
			m_Components[component.GetId()] = component;
			JsonNode saved = m_SaveFile[component.GetId()];
			if (saved != null)
			{
				component.m_SaveData = saved.Deserialize(component.m_SaveData.GetType(), ms_JsonOptions);
			}
		}

		public cSaveDataComponent GetSaveComponentById(string sId)
		{
			return m_Components[sId];
		}

		public void SaveGame()
		{
			foreach (cSaveDataComponent component in m_Components.Values)
			{
				m_SaveFile[component.GetId()] = JsonSerializer.SerializeToNode(component.m_SaveData, component.m_SaveData.GetType(), ms_JsonOptions);
			}
			File.WriteAllText(m_sPath, m_SaveFile.ToJsonString());
		}
	}
}
