namespace ElneRex.SaveData
{
	// A part of the save game, kept by cSaveDataManager under its id (its class name); the manager writes its data's
	// public fields to the save file and reads them back
	public abstract class cSaveDataComponent
	{
		internal object m_SaveData;

		public string GetId()
		{
			return GetType().Name;
		}

		public cSaveData GetSaveData()
		{
			return (cSaveData)m_SaveData;
		}
	}

	// A game's save component: one instance, made with fresh data and registered (so loaded) when first asked for
	public abstract class cSaveDataComponent<TComponent, TData> : cSaveDataComponent
		where TComponent : cSaveDataComponent<TComponent, TData>, new()
		where TData : new()
	{
		private static TComponent ms_Instance;

		public static TComponent GetInstance()
		{
			if (ms_Instance == null)
			{
				ms_Instance = new TComponent();
				ms_Instance.m_SaveData = new TData();
				cSaveDataManager.GetInstance().RegisterComponent(ms_Instance);
			}
			return ms_Instance;
		}

		public new TData GetSaveData()
		{
			return (TData)m_SaveData;
		}
	}
}
