using System;
using UnityEngine;

// The free gift (coins once every m_GiftIntervalSeconds) and the rewards of the gift and llama pod screens.
// The time of the next gift is kept in PlayerPrefs as UTC Unix seconds; the first gift is ready at once.
public class cFreeGiftManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs value is the Unix time in seconds, stored as a string. With no value yet it
	/// reads as "0", which is already past, so the first gift is ready.
	/// </summary>
	const string NEXT_GIFT_TIME_KEY = "FreeGift_NextTime";

	public int m_GiftIntervalSeconds = 6 * 60 * 60;
	public int m_MinCoinReward = 10;
	public int m_MaxCoinReward = 250;
	public float m_WeaponGiftProbability = 0.25f;		// Chance that a llama pod holds a weapon instead of coins

	[HideInInspector] public cGiftScreen m_GiftScreen;
	[HideInInspector] public cLlamaPodScreen m_LlamaPodScreen;

	int m_nPendingReward;		// Rolled when a gift is shown, kept until it is awarded (backing out doesn't re-roll)

	void Awake()
	{
		cMasterManager.GetInstance().m_FreeGiftManager = this;
	}

	public int GetTimeTillNextFreeGift()
	{
		long lNextGift = long.Parse(PlayerPrefs.GetString(NEXT_GIFT_TIME_KEY, "0"));
		// Never negative, so a time already passed reads as 0 (ready). Example: next gift at 1000,
		// now 400 gives 600.
		return (int)Math.Max(0, lNextGift - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
	}

	public void GetGiftReward(out int nCoins)
	{
		if (m_nPendingReward == 0)
			m_nPendingReward = UnityEngine.Random.Range(m_MinCoinReward, m_MaxCoinReward + 1);
		nCoins = m_nPendingReward;
	}

	// The free gift (not a llama pod) starts the wait for the next one; the callers save the game
	public void AwardFreeGiftCoins(int nCoins, bool bFromLlamaPod)
	{
		cSaveDataComponent_Player.GetInstance().AddCurrency(nCoins);
		m_nPendingReward = 0;
		if (!bFromLlamaPod)
		{
			// Next gift is now plus the interval; the 6 hour default is 21600 seconds.
			PlayerPrefs.SetString(NEXT_GIFT_TIME_KEY, (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + m_GiftIntervalSeconds).ToString());
			PlayerPrefs.Save();
		}
		Debug.Log("Free gift: " + nCoins + " coins" + (bFromLlamaPod ? " from the llama pod" : ""));
	}

	// A flying coin reached the coin counter of its screen
	public void CollectCoin(cUI_3D_Object.eType type)
	{
		if (type == cUI_3D_Object.eType.GIFT_BOX_COIN)
			m_GiftScreen.CoinCollected();
		else if (type == cUI_3D_Object.eType.LLAMA_POD_COIN)
			m_LlamaPodScreen.CoinCollected();
	}
}
