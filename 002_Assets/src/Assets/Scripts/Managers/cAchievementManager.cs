/*
 * Tracks achievement progress from game events and queues a popup for each newly unlocked
 * achievement. On Awake the component registers itself with the master manager, fetches the
 * achievements save component and builds each entry's localized title and descriptions, with its
 * target amount filled in. Event methods such as KilledBoss, EnemyKilled and CollectCoin bump run
 * stats in the player save data where needed. They turn stat totals into a fraction of each
 * entry's m_Amount and pass it to SetAchievementProgress. That method collects unlocks in a list,
 * and Update shows them one at a time whenever the popup page is not already open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElneRex;
using I2.Loc;

public class cAchievementManager : MonoBehaviour
{
    /// <summary>
    /// Prefix joined to each entry's m_I2ID to form the localization term for its title; the locked
    /// and unlocked description terms are built the same way from the two prefixes below.
    /// </summary>
    public string m_TitleCategory;
    public string m_LockedCategory;
    public string m_UnlockedCategory;

    /// <summary>
    /// Fetched in Awake; its SetAchievementProgress return value decides, together with the
    /// progress value, whether an unlock is queued for display.
    /// </summary>
    private cSaveDataComponent_Achievements m_SaveData;
    [HideInInspector]
    public cAchievementPopupScreen m_Popup;
    [HideInInspector]
    public cAchievementDetails[] m_AchievementDetails = new cAchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.ACHIEVEMENT_COUNT];
    public float m_PopupLength = 3.0f;

    /// <summary>
    /// First-in, first-out queue of achievements unlocked but not yet shown; SetAchievementProgress
    /// appends and Update removes from the front.
    /// </summary>
    private List<cSaveDataComponent_Achievements.eAchievements> m_UnlockedList = new List<cSaveDataComponent_Achievements.eAchievements>();

    void Awake()
    {
        cMasterManager.GetInstance().m_AchievementManager = this;
        m_SaveData = cSaveDataComponent_Achievements.GetInstance();
        // SetUpDetails reads the tweakables manager through the master manager, so that manager
        // must already be registered when this Awake runs.
        SetUpDetails();
    }

    void SetUpDetails()
    {
        // Adjust for score multiplier
        float fScoreMultiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;
        // Score thresholds are scaled before the text loop, so the "[amount]" placeholders show
        // the scaled value; the int cast truncates, e.g. 100 * 1.5 = 150, but 500 * 0.333 = 166.5
        // becomes 166.
        m_AchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.SCORE_100_POINTS].m_Amount = (int)(m_AchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.SCORE_100_POINTS].m_Amount * fScoreMultiplier);
        m_AchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.SCORE_500_POINTS].m_Amount = (int)(m_AchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.SCORE_500_POINTS].m_Amount * fScoreMultiplier);
        m_AchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.SCORE_1000_POINTS].m_Amount = (int)(m_AchievementDetails[(int)cSaveDataComponent_Achievements.eAchievements.SCORE_1000_POINTS].m_Amount * fScoreMultiplier);

        for (int i = 0; i < m_AchievementDetails.Length; i++)
        {
            // Each term is the category prefix followed by the entry's m_I2ID, so every entry
            // needs all three terms present in the localization data.
            m_AchievementDetails[i].m_Title = LocalizationManager.GetTermTranslation(m_TitleCategory + m_AchievementDetails[i].m_I2ID);
            m_AchievementDetails[i].m_LockedDescription = LocalizationManager.GetTermTranslation(m_LockedCategory + m_AchievementDetails[i].m_I2ID);
            m_AchievementDetails[i].m_UnlockedDescription = LocalizationManager.GetTermTranslation(m_UnlockedCategory + m_AchievementDetails[i].m_I2ID);

            // Format "N0" with the culture from RalsaTro adds group separators and no decimals,
            // e.g. 1000 becomes "1,000" under an English culture; the else path uses plain
            // ToString and gives "1000".
            if(cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
            {
                m_AchievementDetails[i].m_Title = m_AchievementDetails[i].m_Title.Replace("[amount]", m_AchievementDetails[i].m_Amount.ToString("N0", RalsaTro.GetInstance().GetCultureInfo()));
                m_AchievementDetails[i].m_LockedDescription = m_AchievementDetails[i].m_LockedDescription.Replace("[amount]", m_AchievementDetails[i].m_Amount.ToString("N0", RalsaTro.GetInstance().GetCultureInfo()));
                m_AchievementDetails[i].m_UnlockedDescription = m_AchievementDetails[i].m_UnlockedDescription.Replace("[amount]", m_AchievementDetails[i].m_Amount.ToString("N0", RalsaTro.GetInstance().GetCultureInfo()));
            }
            else
            {
                m_AchievementDetails[i].m_Title = m_AchievementDetails[i].m_Title.Replace("[amount]", m_AchievementDetails[i].m_Amount.ToString());
                m_AchievementDetails[i].m_LockedDescription = m_AchievementDetails[i].m_LockedDescription.Replace("[amount]", m_AchievementDetails[i].m_Amount.ToString());
                m_AchievementDetails[i].m_UnlockedDescription = m_AchievementDetails[i].m_UnlockedDescription.Replace("[amount]", m_AchievementDetails[i].m_Amount.ToString());
            }

        }
    }

    void Update ()
    {
        // At most one popup starts per frame, and only while the popup page is inactive, so a
        // burst of unlocks is shown in unlock order, each after the previous one closes.
        if (m_UnlockedList.Count > 0)
        {
            if (!cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.ACHIEVEMENT_POPUP))
            {
                // The front entry is read by index before RemoveAt shifts the remaining entries
                // forward.
                m_Popup.Show(m_AchievementDetails[(int)m_UnlockedList[0]]);
                m_UnlockedList.RemoveAt(0);
            }
        }
    }

    public cAchievementDetails GetDetails(cSaveDataComponent_Achievements.eAchievements cheevo)
    {
        // The ACHIEVEMENT_COUNT sentinel maps to null, while any other out-of-range value throws
        // IndexOutOfRangeException. The callers below read m_Amount from the result without a null
        // check, so they must never pass the sentinel.
        if (cheevo == cSaveDataComponent_Achievements.eAchievements.ACHIEVEMENT_COUNT)
        {
            return null;
        }

        return m_AchievementDetails[(int)cheevo];
    }

    public void SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements achievement, float progress = 1.0f)
    {
        // The save call always runs, and the progress check comes after it. An unlock is queued
        // only when the save component returns true and progress reaches 1.0. Values above 1.0
        // pass through unchanged: a score of 250 against an amount of 100 gives 2.5. With the
        // default of 1.0, a call without a progress value unlocks outright.
        if (m_SaveData.SetAchievementProgress(achievement, progress) && progress >= 1.0f)
        {
            if (m_Popup != null)
            {
                m_UnlockedList.Add(achievement);
                cAnalyticsManager.GetInstance().TrackAchievementUnlocked(achievement.ToString());
            }
        }
    }

    public void KilledBoss(cBossBattle.eBossBattles bossType)
    {
        cSaveDataComponent_Player.cSaveDataPlayer save = cSaveDataComponent_Player.GetInstance().GetSaveData();
        // Every boss kill increments BOSSES_DEFEATED, including boss types missing from the switch
        // below, which get no per-boss stat or achievement.
        save.IncreaseRunStat(cSaveDataComponent_Player.eStats.BOSSES_DEFEATED, 1);

        switch (bossType)
        {
            case cBossBattle.eBossBattles.BARISTA:
                save.IncreaseRunStat(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_BARISTA, 1);
                SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DEFEAT_BARISTA);
                break;
            case cBossBattle.eBossBattles.BIKE_MESSENGER:
                save.IncreaseRunStat(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_BIKE, 1);
                SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DEFEAT_BIKE_MESSENGER);
                break;
            case cBossBattle.eBossBattles.GIANT_CHICKEN:
                save.IncreaseRunStat(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_CHICKEN, 1);
                SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DEFEAT_CHICKEN);
                break;
            case cBossBattle.eBossBattles.HIPSTER_HEAD:
                save.IncreaseRunStat(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_HIPSTER, 1);
                SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DEFEAT_HIPSTER);
                break;
            case cBossBattle.eBossBattles.ROLLER_DERBY:
                save.IncreaseRunStat(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_ROLLER, 1);
                SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DEFEAT_ROLLER_DERBY);
                break;
        }

        // Check if we have all five bosses defeated in one run
        if (save.GetStatAsInt(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_BARISTA, cSaveDataComponent_Player.eStatType.RUN_STAT) > 0 && save.GetStatAsInt(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_BIKE, cSaveDataComponent_Player.eStatType.RUN_STAT) > 0 && save.GetStatAsInt(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_CHICKEN, cSaveDataComponent_Player.eStatType.RUN_STAT) > 0 && save.GetStatAsInt(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_HIPSTER, cSaveDataComponent_Player.eStatType.RUN_STAT) > 0 && save.GetStatAsInt(cSaveDataComponent_Player.eStats.BOSS_DEFEATED_ROLLER, cSaveDataComponent_Player.eStatType.RUN_STAT) > 0)
        {
            // The check runs after every boss kill, so it fires on whichever kill completes the
            // set of five, whatever order the bosses fell in.
            SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DESTORY_ALL_BOSSES_ONE_RUN);
        }
    }

    public void IncreasedScore(int score)
    {
        // Score is divided by the scaled threshold: with a multiplier of 2, SCORE_500_POINTS has
        // amount 1000, so a score of 250 gives 0.25. The three calls are independent, so one high
        // score can unlock all three.
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.SCORE_100_POINTS, (float)score / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.SCORE_100_POINTS).m_Amount);
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.SCORE_500_POINTS, (float)score / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.SCORE_500_POINTS).m_Amount);
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.SCORE_1000_POINTS, (float)score / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.SCORE_1000_POINTS).m_Amount);
    }

    public void CollectCoin()
    {
        // Only reads the coin total; nothing here increments COINS_COLLECTED, so the caller must
        // update it before calling.
        int collectedCoins = cSaveDataComponent_Player.GetInstance().GetSaveData().GetStatAsIntCombined(cSaveDataComponent_Player.eStats.COINS_COLLECTED);
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.COLLECT_100_COINS, (float)collectedCoins / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.COLLECT_100_COINS).m_Amount);
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.COLLECT_500_COINS, (float)collectedCoins / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.COLLECT_500_COINS).m_Amount);
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.COLLECT_1000_COINS, (float)collectedCoins / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.COLLECT_1000_COINS).m_Amount);
    }

    public void UnlockedCharacter(bool duplicate)
    {
        // Every call, duplicates included, reports full progress for WIN_A_LLAMA.
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.WIN_A_LLAMA);

        // The denominator is the character count minus one: with 11 characters, 5 unlocked gives 5
        // / 10 = 0.5, and 10 unlocked reaches 1.0.
        float percentageUnlocked = (float)cSaveDataComponent_Player.GetInstance().GetSaveData().GetUnlockedCharacterCount() / (float)(cMasterManager.GetInstance().m_CharacterManager.GetNumCharacters() - 1);
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.OWN_ALL_LLAMAS, percentageUnlocked);

        if (duplicate)
        {
            SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DUPLICATE_LLAMA);
        }
    }

    public void UseAContinue()
    {
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.USE_A_CONTINUE);
    }

    public void UpdateRankProgress()
    {
        // Walks ten consecutive enum values starting at FIRST_ON_LEADERBOARD, from offset 0 up to
        // offset 9. Those ten values must stay adjacent in the enum, and GetRankProgress receives
        // the same offset i.
        for (int i = 0; i < 10; i++)
        {
            cSaveDataComponent_Achievements.eAchievements cheevo = (cSaveDataComponent_Achievements.eAchievements)(((int)cSaveDataComponent_Achievements.eAchievements.FIRST_ON_LEADERBOARD) + i);
            SetAchievementProgress(cheevo, cMasterManager.GetInstance().m_ScoringManager.GetRankProgress(i));
        }
    }

    public void LLamaDied()
    {
        // The death is recorded for the equipped character before the percentage is read, so the
        // current death counts toward DIE_EACH_LLAMA.
        cSaveDataComponent_Player.GetInstance().GetSaveData().KilledACharacter(cMasterManager.GetInstance().m_CharacterManager.GetEquippedCharacterIndex());

        float percentageAllCharactersKilled = cSaveDataComponent_Player.GetInstance().GetSaveData().GetPercentageAllCharactersKilled();
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DIE_EACH_LLAMA, percentageAllCharactersKilled);

        // Total deaths over the target, e.g. 37 deaths against an amount of 100 gives 0.37.
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.DIE_100_TIMES, (float)(cSaveDataComponent_Player.GetInstance().GetSaveData().GetTotaLlamaDeaths()) / (float)GetDetails(cSaveDataComponent_Achievements.eAchievements.DIE_100_TIMES).m_Amount);
    }

    public void PlacedOnLeaderboard(int pos)
    {
        // Position 0 gives exactly 1.0 and is the only non-negative position that unlocks;
        // position 3 gives about 0.7, position 10 gives 0, and larger positions go negative.
        float progress = 1.0f - (((float)pos) * 0.1f)  ;

        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.FIRST_ON_LEADERBOARD, progress);
    }


    public void EnemyKilled(cWeaponManager.eProjectiles projectileType, string EnemyName)
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = cSaveDataComponent_Player.GetInstance().GetSaveData();
        // The shield check, the name check and the projectile switch are independent, so a single
        // kill can advance up to three achievements.
        if (cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.AmIShielded())
        {
            saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.KILLS_SHIELDED, 1);
            SetAchievementProgress(
                cSaveDataComponent_Achievements.eAchievements.KILLS_SHIELDED,
                (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.KILLS_SHIELDED) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.KILLS_SHIELDED).m_Amount)
                );
        }
        
        // The name comparison is exact and case-sensitive; any other name advances no name-based
        // achievement.
        if( EnemyName == "Bear" )
        {
            saveData.IncreaseRunStat( cSaveDataComponent_Player.eStats.BEARS_KILLED, 1 );
            SetAchievementProgress(
                cSaveDataComponent_Achievements.eAchievements.KILL_BEARS,
                (float)saveData.GetStatAsIntCombined( cSaveDataComponent_Player.eStats.BEARS_KILLED ) / (float)( GetDetails( cSaveDataComponent_Achievements.eAchievements.KILL_BEARS ).m_Amount )
                );
        }
        else if( EnemyName == "Minichick" )
        {
            saveData.IncreaseRunStat( cSaveDataComponent_Player.eStats.MINI_CHICKS_DEFEATED, 1 );
            SetAchievementProgress(
                cSaveDataComponent_Achievements.eAchievements.DEFEAT_MINI_CHICKS,
                (float)saveData.GetStatAsIntCombined( cSaveDataComponent_Player.eStats.MINI_CHICKS_DEFEATED ) / (float)( GetDetails( cSaveDataComponent_Achievements.eAchievements.DEFEAT_MINI_CHICKS ).m_Amount )
                );
        }

        // Each case increments the run stat before reading the combined total, so the current kill
        // is included; projectile types not listed here record nothing.
        switch (projectileType)
        {
            case cWeaponManager.eProjectiles.LIGHTNING_BOLT:
                saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.KILLS_LIGHTNING, 1);
                SetAchievementProgress(
                    cSaveDataComponent_Achievements.eAchievements.KILLS_LIGHTNING,
                    (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.KILLS_LIGHTNING) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.KILLS_LIGHTNING).m_Amount)
                    );
                break;
            case cWeaponManager.eProjectiles.MILKSHAKE_MISSILE:
                saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.KILLS_MILKSHAKE_MISSILES, 1);
                SetAchievementProgress(
                    cSaveDataComponent_Achievements.eAchievements.KILLS_MILKSHAKE_MISSILES,
                    (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.KILLS_MILKSHAKE_MISSILES) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.KILLS_MILKSHAKE_MISSILES).m_Amount)
                    );
                break;
            case cWeaponManager.eProjectiles.CUPCAKE_ROCKET:
            // Both cupcake variants feed one stat and one achievement, and the two cluster cases
            // below share theirs in the same way.
            case cWeaponManager.eProjectiles.CLONE_CUPCAKE_ROCKET:
                saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.KILLS_CUPCAKE_MISSILES, 1);
                SetAchievementProgress(
                    cSaveDataComponent_Achievements.eAchievements.KILLS_CUPCAKE_MISSILES,
                    (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.KILLS_CUPCAKE_MISSILES) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.KILLS_CUPCAKE_MISSILES).m_Amount)
                    );
                break;
            case cWeaponManager.eProjectiles.CLUSTER_BOMB:
            case cWeaponManager.eProjectiles.CLUSTER_ROCKET:
                saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.KILLS_CLUSTER_ROCKETS, 1);
                SetAchievementProgress(
                    cSaveDataComponent_Achievements.eAchievements.KILLS_CLUSTER_ROCKETS,
                    (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.KILLS_CLUSTER_ROCKETS) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.KILLS_CLUSTER_ROCKETS).m_Amount)
                    );
                break;
            // BOMB kills count toward the KILLS_LLAMABOMB stat but report to the
            // KILLS_WITH_LLAMAGEDDON achievement.
            case cWeaponManager.eProjectiles.BOMB:
                saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.KILLS_LLAMABOMB, 1);
                SetAchievementProgress(
                    cSaveDataComponent_Achievements.eAchievements.KILLS_WITH_LLAMAGEDDON,
                    (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.KILLS_LLAMABOMB) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.KILLS_WITH_LLAMAGEDDON).m_Amount)
                    );
                break;
        }
    }

    public void FreezeEnemy()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = cSaveDataComponent_Player.GetInstance().GetSaveData();
        // Incremented before the combined total is read, as in EnemyKilled, so this freeze counts
        // toward the progress reported below.
        saveData.IncreaseRunStat(cSaveDataComponent_Player.eStats.FROZEN_ENEMIES, 1);

        SetAchievementProgress(
            cSaveDataComponent_Achievements.eAchievements.FREEZE_ENEMIES,
            (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.FROZEN_ENEMIES) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.FREEZE_ENEMIES).m_Amount)
            );
    }

    public void CoinsSpent()
    {
        // Unlike FreezeEnemy, nothing is incremented here; the caller must already have recorded
        // the coins in COINS_SPENT.
        cSaveDataComponent_Player.cSaveDataPlayer saveData = cSaveDataComponent_Player.GetInstance().GetSaveData();

        SetAchievementProgress(
            cSaveDataComponent_Achievements.eAchievements.SPEND_1000_COINS,
            (float)saveData.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.COINS_SPENT) / (float)(GetDetails(cSaveDataComponent_Achievements.eAchievements.SPEND_1000_COINS).m_Amount)
            );
    }

    public void UsedAWeapon(cWeaponManager.eWeapons weapon)
    {
        // Starts at 0 only to satisfy definite assignment; every path that reaches WeaponUsed has
        // set it in the switch.
        cWeaponManager.ePlayerWeaponStats stat = 0;
        switch (weapon)
        {
            case cWeaponManager.eWeapons.SINGLE_SPIT: stat = cWeaponManager.ePlayerWeaponStats.STAT_SINGLE_SPIT; break;
            case cWeaponManager.eWeapons.RAPID_SPIT: stat = cWeaponManager.ePlayerWeaponStats.STAT_RAPID_SPIT; break;
            case cWeaponManager.eWeapons.DOUBLE_SPIT: stat = cWeaponManager.ePlayerWeaponStats.STAT_DOUBLE_SPIT; break;
            case cWeaponManager.eWeapons.TRIPLE_SPIT: stat = cWeaponManager.ePlayerWeaponStats.STAT_TRIPLE_SPIT; break;
            case cWeaponManager.eWeapons.SUPER_SPIT: stat = cWeaponManager.ePlayerWeaponStats.STAT_SUPER_SPIT; break;
            case cWeaponManager.eWeapons.FREEZE_RAY: stat = cWeaponManager.ePlayerWeaponStats.STAT_FREEZE_RAY; break;
            case cWeaponManager.eWeapons.LIGHTNING_BOLT: stat = cWeaponManager.ePlayerWeaponStats.STAT_LIGHTNING_BOLT; break;
            case cWeaponManager.eWeapons.SINGLE_MISSILE: stat = cWeaponManager.ePlayerWeaponStats.STAT_SINGLE_MISSILE; break;
            case cWeaponManager.eWeapons.HOMING_MISSILE: stat = cWeaponManager.ePlayerWeaponStats.STAT_HOMING_MISSILE; break;
            case cWeaponManager.eWeapons.PINBALL_ROCKET: stat = cWeaponManager.ePlayerWeaponStats.STAT_PINBALL_ROCKET; break;
            case cWeaponManager.eWeapons.SPIT_CLONES: stat = cWeaponManager.ePlayerWeaponStats.STAT_SPIT_CLONES; break;
            case cWeaponManager.eWeapons.MISSILE_CLONES: stat = cWeaponManager.ePlayerWeaponStats.STAT_MISSILE_CLONES; break;
            case cWeaponManager.eWeapons.LIGHTNING_CLONES: stat = cWeaponManager.ePlayerWeaponStats.STAT_LIGHTNING_CLONES; break;
            case cWeaponManager.eWeapons.BUBBLEGUM_SHIELD: stat = cWeaponManager.ePlayerWeaponStats.STAT_BUBBLEGUM_SHIELD; break;
            case cWeaponManager.eWeapons.COIN_MAGNET: stat = cWeaponManager.ePlayerWeaponStats.STAT_COIN_MAGNET; break;
            // Weapons without a mapping return early, so they neither mark a weapon as used nor
            // update USE_ALL_WEAPON_UPGRADES.
            default: return;
        }

        cSaveDataComponent_Player.cSaveDataPlayer saveData = cSaveDataComponent_Player.GetInstance().GetSaveData();
        saveData.WeaponUsed((int)stat);

        // Read after WeaponUsed, so the weapon just used is already part of the percentage.
        float progress = saveData.UsedAllWeaponsPercentage();
        SetAchievementProgress(cSaveDataComponent_Achievements.eAchievements.USE_ALL_WEAPON_UPGRADES, progress);
    }
}

[System.Serializable]
public class cAchievementDetails
{
    /// <summary>
    /// Suffix shared by the title, locked and unlocked localization terms; SetUpDetails appends it
    /// to each category prefix.
    /// </summary>
    public string m_I2ID;
    public string m_Title;
    public string m_LockedDescription;
    public string m_UnlockedDescription;
    public Sprite m_AchievementIcon;
    /// <summary>
    /// Target count that the progress methods divide by, also substituted for "[amount]" in the
    /// texts; score entries are rescaled by the score multiplier in SetUpDetails, and the default
    /// of 1 means a single event reaches full progress.
    /// </summary>
    public int m_Amount = 1;
}
