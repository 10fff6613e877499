namespace ElneRex.SaveData
{
	// The player's data as callers that hold a component by id (cGameManager) see it: they read the player's settings
	// and deaths through it
	public abstract class cSaveData
	{
		public abstract bool GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings eSetting);

		public abstract int GetTotaLlamaDeaths();
	}
}
