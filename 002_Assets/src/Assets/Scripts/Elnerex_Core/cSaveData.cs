namespace ElneRex.SaveData
{
	// The data of a save component: the manager writes its public fields to the save file and reads them back.
	// Callers that hold a component by id (cGameManager) read the player's settings and deaths through it;
	// data that keeps none of them answers none.
	public class cSaveData
	{
		public virtual bool GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings eSetting)
		{
			return false;
		}

		public virtual int GetTotaLlamaDeaths()
		{
			return 0;
		}
	}
}
