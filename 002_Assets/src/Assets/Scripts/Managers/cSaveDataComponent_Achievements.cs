using ElneRex.SaveData;
using UnityEngine;

// The progress (0 to 1) of each achievement; 1 is unlocked
public class cSaveDataComponent_Achievements : cSaveDataComponent<cSaveDataComponent_Achievements, cSaveDataComponent_Achievements.cSaveDataAchievements>
{
	// Indexes into cAchievementManager.m_AchievementDetails: SCORE_* must be 18 to 20 (adjusted by the score
	// multiplier there) and the ten ranks of cAchievementManager.UpdateRankProgress follow FIRST_ON_LEADERBOARD
	public enum eAchievements
	{
		DEFEAT_BARISTA,
		DEFEAT_BIKE_MESSENGER,
		DEFEAT_CHICKEN,
		DEFEAT_HIPSTER,
		DEFEAT_ROLLER_DERBY,
		DESTORY_ALL_BOSSES_ONE_RUN,
		DEFEAT_MINI_CHICKS,
		KILL_BEARS,
		KILLS_SHIELDED,
		KILLS_LIGHTNING,
		KILLS_MILKSHAKE_MISSILES,
		KILLS_CUPCAKE_MISSILES,
		KILLS_CLUSTER_ROCKETS,
		KILLS_WITH_LLAMAGEDDON,
		FREEZE_ENEMIES,
		COLLECT_100_COINS,
		COLLECT_500_COINS,
		COLLECT_1000_COINS,
		SCORE_100_POINTS,
		SCORE_500_POINTS,
		SCORE_1000_POINTS,
		SPEND_1000_COINS,
		WIN_A_LLAMA,
		DUPLICATE_LLAMA,
		OWN_ALL_LLAMAS,
		USE_A_CONTINUE,
		USE_ALL_WEAPON_UPGRADES,
		DIE_EACH_LLAMA,
		DIE_100_TIMES,
		FIRST_ON_LEADERBOARD,
		REACH_RANK_2,
		REACH_RANK_3,
		REACH_RANK_4,
		REACH_RANK_5,
		REACH_RANK_6,
		REACH_RANK_7,
		REACH_RANK_8,
		REACH_RANK_9,
		REACH_RANK_10,
		ACHIEVEMENT_COUNT = 40,	// the achievement table (cAchievementManager, cAchievementScreen) has 40 entries
	}

	public class cSaveDataAchievements
	{
		public float[] m_AchievementProgressData = new float[(int)eAchievements.ACHIEVEMENT_COUNT];
	}

	// Keeps the progress if it is more than before; returns whether it went up
	public bool SetAchievementProgress(eAchievements eAchievement, float fProgress)
	{
		float[] progressData = GetSaveData().m_AchievementProgressData;
		fProgress = Mathf.Min(fProgress, 1.0f);
		if (fProgress <= progressData[(int)eAchievement])
		{
			return false;
		}
		progressData[(int)eAchievement] = fProgress;
		return true;
	}
}
