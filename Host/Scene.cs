// The host's stand-in for the game's Unity scene and its Resources folders (Unity is not here): the objects, components
// and field values that the scene file and the prefabs would hold, built in code. No game behaviour lives here: the game's
// own scripts do everything once the engine stand-in (UnityEngine.Player) wakes these objects up.
// Art is blank placeholders. The gameplay prefabs (characters, enemies, bosses, weapons...) are in Prefabs.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ElneRex;
using LanvaZa;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = cButton.eButton;
using P = cPage.ePage;
using T = cTextUpdater.eText;
using Sched = ElneRex.cUserNotificationManager;

public static partial class Scene
{
	/// <summary>
	/// Pages are kW by kH, and the builders' x and y offsets, such as -420, -820 for a back button,
	/// stay within half of these sizes.
	/// </summary>
	const float kW = 1080, kH = 1920;		// the UI's reference size, in the UI root's units
	/// <summary>
	/// With the UI root scaled by this, the UI camera's orthographic size of kH / 2 * kUIScale =
	/// 6.4 covers exactly the 1920-unit page height.
	/// </summary>
	const float kUIScale = 1f / 150;		// the UI root's scale: one UI camera unit is 150 of them, as the stores' swipe code expects

	/// <summary>Builds the scene; its objects wake (Awake/OnEnable) in the order they are made, as Unity's script order had them.</summary>
	public static void Build() => Player.Load(() =>
	{
		// Prefabs runs before the builders that read ms_Sets, ms_Tongue, ms_UICoin and the other
		// ms_ prefab fields, and Pages runs before Managers so every page prefab is registered
		// under UI/ before any manager is made.
		Prefabs();
		Pages();
		Managers();
	});

	// ---- the scene's objects, in the order they wake: every manager's Awake uses the ones made before it
	static void Managers()
	{
		Add<cMasterManager>(Obj("MasterManager"));
		// The version is a fixed text asset named Version, so every run reads the same version
		// text.
		Add<RalsaTro>(Obj("RalsaTro"), r => { r.m_VersionXML = new TextAsset("<Version><P4>153</P4><StringVersionMajor>1</StringVersionMajor><StringVersionMinor>5</StringVersionMinor><StringVersionBuild>3</StringVersionBuild><TestFlightVersion>0</TestFlightVersion></Version>") { name = "Version" }; r.m_GameName = "Llama Spit"; });
		Add<cAnalyticsManager>(Obj("AnalyticsManager"), a => a.m_SuiteName = "llamaspit");
		Add<cAudioManager>(Obj("AudioManager"));
		Add<cVOManager>(Obj("VOManager"));
		Add<cTweakablesManager>(Obj("TweakablesManager"));
		Add<cInputManager>(Obj("InputManager"), i => { i.m_BottomInputLimit = new Vector2(0f, 0.1f); i.m_TopInputLimit = new Vector2(1f, 0.9f); });
		Add<EventSystem>(Obj("EventSystem"));

		// The game camera looks straight down at the ground (y = 0): screen right is +x, screen up is +z
		var cam = Obj("Main Camera", null, 0, 20, 5.5f);
		cam.tag = "MainCamera";
		cam.transform.localEulerAngles = new Vector3(90, 0, 0);
		// Orthographic size 8.5 is half the view height, so 17 units of ground along z are
		// visible; the camera sits 20 above the ground, inside its 0.3 to 100 clip range, and 5.5
		// along z.
		var camera = Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = 8.5f; c.nearClipPlane = 0.3f; c.farClipPlane = 100; });
		Add<cCameraShake>(cam);
		Add<cScreenShotManager>(cam);
		var env = Obj("EnvironmentManager");
		// The placeholder environment model is scaled 20, matching the tile width of 20 given to
		// the environment.
		Add<cEnvironment>(Model(env.transform, "Environment_Default", 20), e => { e.m_Type = cEnvironmentManager.eEnvironmentType.DEFAULT; e.m_fTileWidth = 20; });
		Add<cEnvironmentManager>(env, e => { e.m_Camera = camera; e.m_fBoundsMargin = 0.25f; });

		// Each template field is filled by Pfx with the eType of the same name.
		Add<cPoolManager>(Obj("PoolManager"), p =>
		{
			p.m_TemplatePFX_UICoin = Pfx(cPoolManager.eType.PFX_UI_COIN); p.m_TemplatePFX_Impact = Pfx(cPoolManager.eType.PFX_IMPACT);
			p.m_TemplatePFX_ImpactRocket = Pfx(cPoolManager.eType.PFX_IMPACT_ROCKET); p.m_TemplateGlitterBombMarker = Pfx(cPoolManager.eType.GLITTER_BOMB_MARKER);
			p.m_TemplatePFX_ImpactGlitterBall = Pfx(cPoolManager.eType.PFX_IMPACT_GLITTERBALL); p.m_TemplatePFX_ImpactLightning = Pfx(cPoolManager.eType.PFX_IMPACT_LIGHTNING);
			p.m_TemplatePFX_ImpactFreeze = Pfx(cPoolManager.eType.PFX_IMPACT_FREEZE); p.m_TemplatePFX_WeaponPickup = Pfx(cPoolManager.eType.PFX_WEAPON_PICKUP);
			p.m_TemplatePFX_LightningImpact = Pfx(cPoolManager.eType.PFX_LIGHTNING_IMPACT);
		});
		Add<cCurrencyManager>(Obj("CurrencyManager"), c => { c.m_CurrencyFolder = "Currency"; c.m_Copies = 60; });
		Add<cCharacterManager>(Obj("CharacterManager"), c => { c.m_CharactersFolder = "Characters"; c.m_EnemiesFolder = "Enemies"; });
		LlamaController();
		WeaponManager();
		Add<cPickupManager>(Obj("PickupManager"), p => { p.m_PickupsFolder = "Pickups"; p.m_Copies = 2; p.m_TimeBetweenPickups = 12; });
		Add<cDifficultyManager>(Obj("DifficultyManager"), d =>
		{
			d.m_BossScoreInterval = 150; d.m_ClamburglarDontSpawnBossScore = 300; d.m_ClamburglarExitBossScore = 100;
			d.m_FirstClamburglarScoreInterval = new Vector2(40, 60); d.m_ClamburglarScoreInterval = new Vector2(60, 90);
			// Five levels numbered 1 to 5: flags of -1 set every bit, active enemies grow as 2 +
			// level and boss health as 15 + 15 * level, so level 3 allows 5 enemies and a boss
			// with 60 health.
			for (int i = 1; i <= 5; i++) d.m_DifficultyInfos.Add(new cDifficultyInfo(i) { m_DifficultyFlags = -1, m_MaxActiveEnemies = 2 + i, m_BossHealth = 15 + 15 * i });
		});
		Add<cEnemyManager>(Obj("EnemyManager"), e =>
		{
			e.m_EnemyCopies = 8; e.m_SetCopies = 2; e.m_BehavioursFolder = "Behaviours"; e.m_SetsFolder = "Sets"; e.m_BossBattlesFolder = "BossBattles";
			e.m_BossBehavioursFolder = "BossBehaviours"; e.m_ClamburglarBehavioursFolder = "Clamburglars";
			// Set_Dive, like the tutorial's Set_Bounce and Set_Formation, must already be in
			// ms_Sets; a missing name throws KeyNotFoundException while the scene is built.
			e.m_InitialSpawnDelay = 1.5f; e.m_PostBossSpawnDelay = 2f; e.m_StartSets.Add(ms_Sets["Set_Dive"]);
		});
		Add<cTutorialManager>(Obj("TutorialManager"), t => { t.m_FirstSet = ms_Sets["Set_Bounce"]; t.m_SecondSet = ms_Sets["Set_Formation"]; });
		Add<cScoringManager>(Obj("ScoringManager"), s =>
		{
			long[] boundaries = { 50, 150, 300, 600, 1000, 1600, 2500, 4000, 6000, 9000 };
			// the first rank multiplies by 1: the leaderboard counts the multiplier up from the second rank on (cLeaderboardScreen.Update)
			s.m_PlayerRanks = boundaries.Select((b, i) => new cPlayerRank { m_ScoreBoundary = b, m_ScoreMultiplier = 1f + 0.1f * i, m_RankSprite = Sprite("Rank" + (i + 1)) }).ToArray();
			s.m_VelroRoNames = new[] { "VEL", "ROR", "ZAP", "KIM", "BOB", "ACE", "JOE", "MAX", "SAM", "LOU" };
			s.m_NaughtyWords = new List<string> { "ASS", "FUK", "FUC", "SEX", "TIT", "POO", "WTF", "CUM", "DIK", "FAG" };
			s.m_VideoContinueLanguages = new List<string> { "en-US", "en-GB", "en-AU", "en-CA", "fr-FR", "de-DE", "es-ES", "it-IT", "pt-BR" };
		});
		Add<cPriceManager>(Obj("PriceManager"), p =>
		{
			// Four continue levels as (amount, cost) pairs: 10 for 5, 25 for 10, 50 for 20 and 75
			// for 35.
			int[][] levels = { new[] { 10, 5 }, new[] { 25, 10 }, new[] { 50, 20 }, new[] { 75, 35 } };
			foreach (var l in levels) p.m_ContinueLevels.Add(new cPriceManager.sContinueLevel { amount = l[0], cost = l[1] });
		});
		Add<cAchievementManager>(Obj("AchievementManager"), a =>
		{
			a.m_TitleCategory = "Achievements/Title/"; a.m_LockedCategory = "Achievements/Locked/"; a.m_UnlockedCategory = "Achievements/Unlocked/";
			// The loop runs over the slots that cAchievementManager's array already has; a slot
			// past the enum's defined values is named ACHIEVEMENT_ followed by its one-based
			// number.
			for (int i = 0; i < a.m_AchievementDetails.Length; i++)
			{
				var id = (cSaveDataComponent_Achievements.eAchievements)i;
				string name = Enum.IsDefined(id) ? id.ToString() : "ACHIEVEMENT_" + (i + 1);
				// The first run of digits in the name, or empty when there is none: a name such as
				// KILL_25_ENEMIES gives "25".
				var digits = new string(name.SkipWhile(ch => !char.IsDigit(ch)).TakeWhile(char.IsDigit).ToArray());
				a.m_AchievementDetails[i].m_I2ID = name;
				a.m_AchievementDetails[i].m_AchievementIcon = Sprite("Achievement_" + name);
				// The amount is chosen in order: 1 for REACH_RANK names, else the first digit run
				// as a number, else 50 for names starting KILL, DEFEAT_MINI or FREEZE, else 1; so
				// FREEZE_ENEMIES would get 50 and SCORE_500 would get 500.
				a.m_AchievementDetails[i].m_Amount = name.StartsWith("REACH_RANK") || name.Length == 0 ? 1 : digits.Length > 0 ? int.Parse(digits) : name.StartsWith("KILL") || name.StartsWith("DEFEAT_MINI") || name.StartsWith("FREEZE") ? 50 : 1;
			}
		});
		Add<cFreeGiftManager>(Obj("FreeGiftManager"));
		Add<cOnlineChecker>(Obj("OnlineChecker"));
		var spit = Obj("SpitScreenHolder");
		var splat = Obj("Spit", spit.transform);
		// The splat animator plays Splat for one second, then moves to Finished, which loops (see
		// Ctrl).
		Add<cSpitScreenHolder>(spit, s => { s.m_SpitHolder = splat; s.m_SpitAnimator = Anim(splat, Ctrl("Splat:1>Finished Finished")); });
		var upsight = Obj("Upsight");
		Add<UpsightInit>(upsight); Add<cUpsightReferencer>(upsight); Add<WebViewFactory>(upsight);
		Notifications();

		// The UI camera sits over the UI root's centre, 1000 units in front; depth 1 and
		// depth-only clearing put it over the game camera's image.
		var uiCamera = Obj("UI Camera", null, kW / 2, kH / 2, -1000);
		var uiCam = Add<Camera>(uiCamera, c => { c.orthographic = true; c.orthographicSize = kH / 2 * kUIScale; c.depth = 1; c.clearFlags = CameraClearFlags.Depth; });
		var ui = Rect("UIManager", null, kW / 2, kH / 2, kW, kH);
		// Layer 5, the same layer that Rect gives every UI object.
		ui.layer = 5;
		ui.transform.localScale = Vector3.one * kUIScale;
		Add<cUIManager>(ui, u => { u.m_UIPrefabsFolder = "UI"; u.m_DefaultImageMaterial = Mat("UI_Default"); u.m_UICamera = uiCam; });
		Add<cGameManager>(Obj("GameManager"), g => { g.m_SlowMo = 0.2f; g.m_SlowMoLerp = 0.1f; g.m_PauseOnLoseFocus = true; });
		Add<cUI_3D_ObjectsPool>(Obj("UI_3D_ObjectsPool"));
	}

	static void LlamaController()
	{
		// Obj("Game") also creates the game root here, as the llama's parent.
		var llama = Obj("Llama", Obj("Game").transform);		// the scene has the llama under the game root
		// Tag Player, layer 9 and a 0.9 by 0.9 trigger footprint, with the kinematic body that
		// Body adds.
		Body(llama, "Player", 9, 0.9f);
		var holder = Obj("CharacterHolder", llama.transform);
		var secondary = Obj("SecondaryWeapon", llama.transform);
		// Both secondary weapons sit on one object, typed PLAYER with weapon type NONE, firing
		// cupcake rockets and lightning bolts respectively.
		Add<cProjectileWeapon>(secondary, w => { w.m_Type = cWeaponManager.eTypes.PLAYER; w.m_WeaponType = cWeaponManager.eWeapons.NONE; w.m_Projectile = cWeaponManager.eProjectiles.CUPCAKE_ROCKET; });
		Add<cLightningWeapon>(secondary, w => { w.m_Type = cWeaponManager.eTypes.PLAYER; w.m_WeaponType = cWeaponManager.eWeapons.NONE; w.m_Projectile = cWeaponManager.eProjectiles.LIGHTNING_BOLT; });
		Add<cCharacterController>(llama, c =>
		{
			c.m_CharacterHolder = holder; c.m_StartLag = 0.05f; c.m_MoveLag = 0.08f; c.m_InitialRotation = 150; c.m_RotateLag = 8; c.m_InitialScale = 1.4f; c.m_ScaleLag = 5;
			c.m_EnvironmentEffect = 2; c.m_IntroTrigger = "Intro"; c.m_FidgetTrigger = "Fidget"; c.m_ResultsTrigger = "Results"; c.m_SpitFidgetTrigger = "SpitFidget";
			c.m_FidgetTime = new Vector2(4, 8); c.m_IdleTrigger = "Idle"; c.m_ContinueInvincibleTime = 3; c.m_LlamageddonBossDamage = 20;
			c.m_CloneOffset = new Vector2(1.2f, -0.3f); c.m_CloneScale = 0.6f; c.m_CloneDelay = 0.1f; c.m_CloneSpawnTime = 0.3f;
			c.m_LlamaFingerOffset = new Vector3(0, 0, 1); c.m_CoinSpawnDelay = 0.1f; c.m_DefaultMagnetRadius = 4; c.m_DefaultMagnetStrength = 12;
		});
	}

	static void Notifications()
	{
		var go = Obj("UserNotificationManager");
		Add<cLocalNotificationScoreBeaten>(go);
		Add<Sched>(go, n =>
		{
			// Three return schedules, after 1, 3 and 7 days, each drawing its text from the
			// ComeBack group and bounded by the _1000 and _2000 schedule times through its two
			// rules.
			foreach (int days in new[] { 1, 3, 7 })
				n.m_LocalNotificationSchedule.Add(new Sched.cLocalNotificationSchedule
				{
					m_ScheduleName = "Come back after " + days + " days", m_SetBadgeNumber = true, m_Days = days, m_ChooseFromGroups = { "ComeBack" },
					m_Rules = { new Sched.cScheduleRules { m_Rule = Sched.eScheduleRule.DONT_SHOW_BEFORE, m_Time = Sched.eScheduleTimes._1000 }, new Sched.cScheduleRules { m_Rule = Sched.eScheduleRule.DONT_SHOW_AFTER, m_Time = Sched.eScheduleTimes._2000 } },
				});
			// The single ComeBack notification requires no Facebook login and carries a title plus
			// the body text Notifications/COME_BACK_BODY.
			n.m_LocalNotifications.Add(new Sched.cLocalNotification
			{
				m_NotificationGroupName = "ComeBack", m_Rules = { new Sched.cNotificationRule { m_Rules = Sched.eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN } },
				m_TextOptions = { new Sched.cLocalNotification.cLocalNotificationContents { m_NotificationTitle = "Llama Spit", m_NotificationBody = "Notifications/COME_BACK_BODY" } },
			});
		});
	}

	// ---- the UI pages: one prefab per cPage.ePage in the "UI" folder that cUIManager instantiates
	static void Pages()
	{
		// Page returns the hidden content object of the page prefab, so everything below is built
		// into the content, not the root.
		var c = Page(P.TITLE_SCREEN);
		Text(c, "Title", "LLAMA SPIT", 0, 700);
		var finger = Img(c, "Finger", 0, -300);
		Text(c, "BestScore", "", 0, 560, T.HUD_HIGH_SCORE); Text(c, "Coins", "", 300, 860, T.HUD_COINS);
		var top = Row(c, 860, B.TITLE_PRIVACY, B.TITLE_VELRORO);
		// Row spaces buttons 320 apart around x 0 (three land at -320, 0 and 320, two at -160 and
		// 160) and returns them in argument order, so bottom[1] is the characters button and
		// bottom[2] the weapons button.
		var bottom = Row(c, -820, B.TITLE_SETTINGS, B.TITLE_CHARACTERS, B.TITLE_WEAPONS);
		Add<cTutorialCharacterNotification>(bottom[1], n => n.m_Notification = Img(bottom[1].transform, "New", 90, 50).gameObject);
		// The weapons badge is made outside the lambdas because both cTutorialWeaponNotification
		// and cTitleScreen keep a reference to it.
		var weaponNew = Img(bottom[2].transform, "New", 90, 50).gameObject;
		Add<cTutorialWeaponNotification>(bottom[2], n => n.m_Notification = weaponNew);
		var left = Rect("Left", c.transform, -400, 0, 200, 600);		// the left column's upsell and privacy text (Extra.Wrapper hides them)
		Img(left, "NickUpsell", 0, 150); Text(left, "PrivacyPolicyText", "PRIVACY POLICY", 0, -150);
		Add<cTitleScreen>(c, s => { s.m_Finger = finger.gameObject; s.m_WeaponNotification = weaponNew; });

		c = Page(P.HUD_SCREEN);
		Text(c, "Score", "", 0, 860, T.HUD_SCORE, true); Text(c, "BestScore", "", 0, 790, T.HUD_HIGH_SCORE); Text(c, "Coins", "", 350, 860, T.HUD_COINS);
		// The pause button answers the back key through Btn's last argument; the bomb button does
		// not.
		var pause = Btn(c, B.HUD_PAUSE, -420, 860, true);
		var bomb = Btn(c, B.HUD_BOMB, 400, -820);
		var bombButton = Add<cBombButton>(bomb, b => b.m_ChargeTime = 0.5f);
		Add<cBombStatusIndicator>(Rect("BombStatus", c.transform, 400, -700, 200, 40), s => s.m_Fill = Img(s.transform, "Fill", 0, 0, 200, 40));
		Add<cWeaponIndicator>(Rect("WeaponIndicator", c.transform, -400, -700), w => { w.m_Star = Img(w.transform, "Star").gameObject; w.m_Star.SetActive(false); });		// the star saved hidden
		Add<cHUDController>(c, h => { h.m_BombButton = bombButton; h.m_PauseButton = pause; });

		c = Page(P.WEAPON_NAME_SCREEN);
		Add<cWeaponNameScreen>(c, s => { s.m_WeaponText = Text(c, "WeaponName", "", 0, 300); s.m_ScreenHoldTime = 2; });

		ResultsPage();
		CharacterStorePage();
		WeaponStorePage();

		c = Page(P.CONTINUE_SCREEN);
		Text(c, "Title", "CONTINUE?", 0, 500);
		var price = Rect("Price", c.transform, 0, -150, 300, 100);
		// In Row order: cont[0] is video, cont[1] no and cont[2] yes, which is how
		// cContinueScreen's buttons are assigned below.
		var cont = Row(c, -400, B.CONTINUE_VIDEO, B.CONTINUE_NO, B.CONTINUE_YES);
		Add<cContinueScreen>(c, s =>
		{
			s.m_ContinueLength = 5; s.m_Circle = Img(c, "Circle", 0, 150, 300, 300); s.m_YesButton = cont[2]; s.m_NoButton = cont[1]; s.m_VideoButton = cont[0];
			s.m_VideoGreyButton = Img(c, "VideoGrey", -360, -400).gameObject; s.m_PriceObject = price; s.m_PriceText = Text(price.transform, "PriceText");
			s.m_TimerText = Text(c, "Timer", "", 0, 150);
			// The countdown clip lasts 5 seconds, the same as m_ContinueLength.
			s.m_Animation = Add<Animation>(s.m_Circle.gameObject, a => a.Clips.Add(new AnimationState { name = "ContinueScreen_Timer_Countdown", length = 5 }));
		});

		// This page has only its root and empty content.
		Page(P.CONTINUE_VIDEO_SCREEN);

		c = Page(P.INCOMING_BOSS_SCREEN);
		Add<cBossIntroScreen>(c, s => { s.m_BossText = Text(c, "BossName", "", 0, 300); s.m_ScreenHoldTime = 2.5f; });

		GachaPage();

		c = Page(P.CHARACTER_UNLOCK_SCREEN);
		Btn(c, B.CHARACTER_UNLOCKED_PLAY, 0, -820, true);
		Add<cCharacterUnlockScreen>(c, s => { s.m_LlamaHolder = Obj("LlamaHolder", c.transform); s.m_UnlockedText = Text(c, "Unlocked", "", 0, 500); });

		LeaderboardPage();

		c = Page(P.NEW_RANK_SCREEN);
		Text(c, "Title", "RANK UP!", 0, 500);
		Btn(c, B.RANK_CONTINUE, 0, -700, true);
		Add<cRankUpScreen>(c, s => { s.m_RankIcon = Img(c, "RankIcon", 0, 150, 300, 300); s.m_RankName = Text(c, "RankName", "", 0, -100); });

		LlamaPodPage();
		GiftPage();

		c = Page(P.SETTINGS_SCREEN);
		Text(c, "Title", "SETTINGS", 0, 800);
		var settings = Row(c, 300, B.SETTINGS_SOUND, B.SETTINGS_HOW_TO_PLAY, B.SETTINGS_CREDITS);
		Row(c, 100, B.SETTINGS_PRIVACY, B.SETTINGS_VELRORO);
		var sound = Add<cSoundButton>(settings[0], s => { s.m_SoundOn = Img(settings[0].transform, "SoundOn"); s.m_SoundOff = Img(settings[0].transform, "SoundOff"); });
		var soundButton = settings[0].GetComponent<cButton>();		// its On Click: the toggle, then the icon
		soundButton.m_bAutoAddListener = false;
		settings[0].GetComponent<Button>().onClick.m_PersistentCalls.AddRange(new (UnityEngine.Object, string)[] { (soundButton, "ButtonPressed"), (sound, "OnButtonPress") });
		var slider = Rect("GraphicsQuality", c.transform, 0, -150, 600, 60);
		Add<Slider>(slider); Add<cSlider>(slider, s => { s.m_Slider = cSlider.eSlider.GRAPHICS_QUALITY; s.m_bAccessSliderGlobally = true; });
		var unlockAll = Btn(c, B.SETTINGS_UNLOCK_ALL_CHARS, 0, -400);
		Btn(c, B.SETTINGS_BACK, -420, -820, true);
		Add<cSettingsScreen>(c, s => s.m_DebugUnlockAllButton = unlockAll);

		c = Page(P.CREDITS_SCREEN);
		Text(c, "Credits", "Llama Spit by Brimevex", 0, 300);
		Btn(c, B.CREDITS_BACK, -420, -820, true);

		c = Page(P.ACHIEVEMENTS_SCREEN);
		Btn(c, B.ACHIEVEMENTS_PLAY, 0, -820, true);
		var scroll = Rect("ScrollContent", c.transform, 0, 0, 900, 1400);
		Add<VerticalLayoutGroup>(scroll, v => v.spacing = 10);
		Add<cAchievementScreen>(c, s => { s.m_CountText = Text(c, "Count", "", 0, 800); s.m_ScrollContent = (RectTransform)scroll.transform; s.m_AchievementItem = ms_AchievementItem; s.m_SeperatorItem = ms_AchievementSeparator; });

		// Each tutorial page is just one line of text on its content.
		foreach (var (page, text) in new[] { (P.TUTORIAL_MOVING_SCREEN, "Touch and move to dodge and spit!"), (P.TUTORIAL_BOMB_SCREEN, "Lift your finger to slow down time"),
			(P.TUTORIAL_BOMB_SECOND_SCREEN, "Press the bomb to clear the screen!"), (P.TUTORIAL_WEAPON_SCREEN, "Shoot the crate for a new weapon!"),
			(P.TUTORIAL_BURGLAR, "The Clamburglar steals your coins: stop him!"), (P.TUTORIAL_GACHA, "Spend your coins to win a llama!"),
			(P.TUTORIAL_WEAPON_STORE, "Buy a weapon to start your runs with!"), (P.TUTORIAL_CHARACTER_STORE, "Choose your llama here!") })
			Text(Page(page), "Tutorial", text, 0, 400);

		c = Page(P.PAUSE_SCREEN);
		Text(c, "Title", "PAUSED", 0, 500);
		Row(c, -200, B.PAUSE_QUIT, B.PAUSE_RESTART);
		Btn(c, B.PAUSE_RESUME, 0, 100, true);

		c = Page(P.POPUP_OUTOFCOIN_SCREEN);
		Text(c, "Message", "Not enough coins!", 0, 200);
		Btn(c, B.NOCOINS_POPUP_EXIT, -200, -100, true); Btn(c, B.NOCOINS_POPUP_CONTINUE, 200, -100);

		c = Page(P.TRANSITION_SCREEN);
		var wipe = Rect("LlamaTransition", c.transform, 0, 0, kW, kH);
		Add<cTransitionScreen>(c, s =>
		{
			// The wipe plays LlamaTransition_In for 0.4 s and stays; the TransitionOut trigger
			// moves it to LlamaTransition_Out from any state, and unscaled time keeps it running
			// while the time scale is slowed or zero.
			s.m_AnimController = Anim(wipe, Ctrl("LlamaTransition_In:0.4 LlamaTransition_Out:0.4", "TransitionOut>LlamaTransition_Out"), true);
			s.m_BorderMask = Img(c, "BorderMask", 0, 0, kW, kH); s.m_AnimatedTransform = (RectTransform)wipe.transform;
		});

		// The web pages differ only in their screen script, back button, local file name and
		// remote address; the summary and FAQ pages reuse EULA_BACK, so press clicks whichever of
		// those buttons it finds interactable first.
		WebPage<cEULAScreen>(P.EULA_SCREEN, B.EULA_BACK, "eula.htm", "https://eula-docs.example/docs/en");
		WebPage<cPrivacyPolicyScreen>(P.PRIVACY_SCREEN, B.PRIVACY_BACK, "pp.htm", "https://policy-docs.example/docs/en");
		c = Page(P.EULA_OR_PRIVACY_SCREEN);
		Row(c, 300, B.EULA_OR_PP_EULA, B.EULA_OR_PP_PRIVACY);
		Row(c, 100, B.EULA_OR_PP_SUMMARY, B.EULA_OR_PP_FAQ);
		Btn(c, B.EULA_OR_PP_BACK, -420, -820, true);

		c = Page(P.POPUP_PROFANITY_SCREEN);
		Text(c, "Message", "Please choose another name", 0, 200);
		Btn(c, B.PROFANITY_OK, 0, -100, true);

		c = Page(P.POPUP_REPLACE_WEAPON_SCREEN);
		Row(c, -100, B.REPLACE_WEAPON_NO, B.REPLACE_WEAPON_OK);
		Btn(c, B.REPLACE_WEAPON_BACK, -420, -820, true);
		Add<cReplaceWeaponPopup>(c, s => { s.m_ReplaceText = Text(c, "Replace", "Replace your current weapon?", 0, 200); s.m_PurchaseText = Text(c, "Purchase", "Buy this weapon?", 0, 200); });

		var popup = Page(P.ACHIEVEMENT_POPUP, out var popupRoot);
		// cAchievementPopupScreen goes on the page root, which stays active, rather than on the
		// content, which is saved hidden; its item sits in the content near the top at y 800.
		Add<cAchievementPopupScreen>(popupRoot, s => s.m_Item = AchievementItem(popup.transform, 0, 800));

		WebPage<cSummaryOfChangesScreen>(P.SUMMARY_SCREEN, B.EULA_BACK, "changes.htm", "https://eula-docs.example/docs/changes");
		WebPage<cArbitrationFAQScreen>(P.FAQ_SCREEN, B.EULA_BACK, "arbitration-faq.htm", "https://eula-docs.example/docs/faq");

		c = Page(P.PLEASE_WAIT_POPUP);
		Text(c, "Message", "Please wait...", 0, 200);
		Btn(c, B.PLEASE_WAIT_BACK, 0, -100, true);
		Add<cWaitForVelroroScreen>(c);

		c = Page(P.INTERNET_OFFLINE_POPUP);
		Text(c, "Message", "No internet connection", 0, 200);
		Btn(c, B.NO_INTERNET_BACK, 0, -100, true);

		c = Page(P.VELRORO_SCREEN);
		Text(c, "Title", "MORE GAMES", 0, 600);
		Btn(c, B.VELRORO_BACK, -420, -820, true);

		c = Page(P.SCREENSHOT_SCREEN);
		Row(c, -820, B.SCREENSHOT_BACK, B.SCREENSHOT_SAVE);
		Add<cScreenShotScreen>(c, s => s.m_ScreenShot = Img(c, "ScreenShot", 0, 100, 800, 1200));

		c = Page(P.TUTORIAL_LLAMAPOD);
		Text(c, "Tutorial", "Fill the llama pod with your score to win prizes!", 0, 400);
		Btn(c, B.TUTORIAL_LLAMAPOD_CONTINUE, 0, -600);

		c = Page(P.POPUP_REALLY_QUIT_SCREEN);
		Text(c, "Message", "Really quit?", 0, 200);
		Btn(c, B.REALLY_QUIT_NO, -200, -100, true); Btn(c, B.REALLY_QUIT_YES, 200, -100);
	}

	static void ResultsPage()
	{
		var c = Page(P.RESULTS_SCREEN);
		// The pod bar starts with zero width; m_LlamaPodMaxWidth below sets its full width to 800.
		var bar = Rect("LlamaPodBar", c.transform, 0, 300, 0, 60);
		Text(c, "BestScore", "", 0, 800, T.RESULTS_HIGH_SCORE); Text(c, "Coins", "", 350, 860, T.RESULTS_COINS);
		var b = Row(c, -820, B.RESULTS_ACHIEVEMENTS, B.RESULTS_RETRY, B.RESULTS_PHOTO);
		var gacha = Row(c, -600, B.RESULTS_FREE_GIFT, B.RESULTS_GACHA, B.RESULTS_NO_GACHA);
		// Row order maps the buttons: free gift, gacha and no-gacha come from the upper row, and
		// the retry button (b[1]) becomes the play button.
		Add<cResultsScreen>(c, s =>
		{
			s.m_LlamaPodProgressBar = (RectTransform)bar.transform; s.m_LlamaPodMaxWidth = 800; s.m_ScoreText = Text(c, "Score", "", 0, 500);
			s.m_FreeGiftButton = gacha[0]; s.m_FreeGiftText = Text(c, "FreeGiftTimer", "", -360, -500); s.m_GachaButton = gacha[1]; s.m_NoGachaButton = gacha[2];
			s.m_GachaText = Text(c, "GachaText", "", 0, -480); s.m_LlamaHolder = Obj("LlamaHolder", c.transform); s.m_PlayButton = b[1];
			s.m_AchievementNotification = Img(b[0].transform, "New", 90, 50).gameObject;
		});
	}

	static void CharacterStorePage()
	{
		var c = Page(P.CHARACTER_STORE_SCREEN);
		var arrows = Row(c, 0, B.CHARACTER_SELECT_LEFT, B.CHARACTER_SELECT_RIGHT);
		Btn(c, B.CHARACTERS_BACK, -420, -820, true);
		var play = Btn(c, B.CHARACTERS_PLAY, 0, -820);
		var holder = Obj("CharactersHolder", c.transform);
		var locked = Img(c, "Locked", 0, -820).gameObject;
		Text(locked, "HowToUnlock", "Win this llama in the gacha!", 0, 100);
		Add<cCharacterStoreScreen>(c, s =>
		{
			// Every character below COUNT, with LLAMA_RANDOM moved to the front: OrderBy sorts
			// false before true and is stable, so the others keep their enum order.
			s.m_StoreCharacters = Enum.GetValues<cCharacterType.eCharacters>().Where(x => x < cCharacterType.eCharacters.COUNT).OrderBy(x => x != cCharacterType.eCharacters.LLAMA_RANDOM).ToArray();
			// Each snap curve rises from 0 to 1, over 0.3 s for a snap, 0.5 s for a scroll snap
			// and 2 s on the first time.
			s.m_SnapCurve = Curve(0, 0, 0.3f, 1); s.m_ScrollSnapCurve = Curve(0, 0, 0.5f, 1); s.m_FirstTimeScrollSnapCurve = Curve(0, 0, 2, 1);
			s.m_CharactersHolder = holder; s.m_PlayButton = play; s.m_LockedButton = locked; s.m_CharacterName = Text(c, "CharacterName", "", 0, 600);
			// Locked llamas are tinted dark grey and given their own tongue material.
			s.m_LockedColourTint = new Color(0.2f, 0.2f, 0.2f, 1); s.m_LockedLlamaTongue = Mat("LlamaTongueLocked"); s.m_NormalLlamaTongue = ms_Tongue;
			s.m_ArrowLeft = arrows[0]; s.m_ArrowRight = arrows[1];
		});
	}

	static void WeaponStorePage()
	{
		var c = Page(P.WEAPON_STORE_SCREEN);
		Text(c, "Coins", "", 350, 860, T.RESULTS_COINS);
		var arrows = Row(c, 0, B.WEAPON_STORE_LEFT, B.WEAPON_STORE_RIGHT);
		var b = Row(c, -820, B.WEAPONS_BACK, B.WEAPONS_BUY, B.WEAPONS_PLAY);
		// Row has no back flag, so this back button is marked to answer the back key afterwards;
		// GachaPage does the same.
		b[0].GetComponent<cButton>().m_RespondToBackButton = true;
		var coinLayout = Rect("CoinLayout", c.transform, 0, -600, 300, 80);
		Add<cWeaponStoreScreen>(c, s =>
		{
			s.m_SnapCurve = Curve(0, 0, 0.3f, 1); s.m_ScrollSnapCurve = Curve(0, 0, 0.5f, 1); s.m_FirstTimeScrollSnapCurve = Curve(0, 0, 2, 1);
			s.m_WeaponsHolder = Obj("WeaponsHolder", c.transform); s.m_BackButton = b[0]; s.m_BuyButton = b[1]; s.m_PlayButton = b[2];
			s.m_EquipText = Text(c, "Equip", "EQUIP", 0, -480).gameObject; s.m_CoinLayout = coinLayout; s.m_WeaponPrice = Text(coinLayout.transform, "Price");
			s.m_WeaponName = Text(c, "WeaponName", "", 0, 600); s.m_WeaponTimer = Text(c, "WeaponTimer", "", 0, -400); s.m_EquippedText = Text(c, "Equipped", "EQUIPPED", 0, -480).gameObject;
			s.m_ArrowLeft = arrows[0]; s.m_ArrowRight = arrows[1];
		});
	}

	static void GachaPage()
	{
		var c = Page(P.GACHA_SCREEN);
		var b = Row(c, -820, B.GACHA_BACK, B.GACHA_COLLECT, B.GACHA_PLAY);
		b[0].GetComponent<cButton>().m_RespondToBackButton = true;
		Text(c, "Cost", "[amount]", 0, -650, T.GACHA_COST);
		var machine = Rect("GachaMachine", c.transform, 0, 100, 600, 800);
		var attach = Obj("GiftAttachPoint", machine.transform);
		Add<cGachaScreen>(c, s =>
		{
			s.m_BackButton = b[0]; s.m_CollectButton = b[1]; s.m_PlayButton = b[2]; s.m_CollectPriceText = Text(b[1].transform, "Price");
			s.m_GiftAttachPoint = attach; s.m_GiftAttachOffset = Obj("GiftAttachOffset", attach.transform); s.m_MaxLosses = 5;
			// The machine plays Intro for 0.5 s into the looping WobbleLoop; the Trigger parameter
			// jumps from any state to Suprise, which plays 1.5 s and stays.
			s.m_GachaAnimator = Anim(machine, Ctrl("Intro:0.5>WobbleLoop WobbleLoop Suprise:1.5", "Trigger>Suprise"), true);
		});
	}

	static void LeaderboardPage()
	{
		var c = Page(P.LEADERBOARD_SCREEN);
		var play = Btn(c, B.LEADERBOARD_PLAY, 0, -820, true);
		var high = Rect("HighScoreHolder", c.transform, 0, 700, 600, 100);
		var full = Rect("FullScoreHolder", c.transform, 0, 700, 600, 100);
		var entry = Rect("NameEntryHolder", c.transform, 0, -500, 900, 200);
		// Three letter buttons at x -200, 0 and 200, with indices 0, 1 and 2.
		var letters = new[] { -200f, 0f, 200f }.Select((x, i) => NameEntryButton(entry.transform, i, x)).ToArray();
		Add<cLeaderboardScreen>(c, s =>
		{
			s.m_HighScoreTextHolder = high; s.m_HighScoreText = Text(high.transform, "HighScore"); s.m_NewHighScoreText = Text(c, "NewHighScore", "NEW HIGH SCORE!", 0, 800).gameObject;
			s.m_FullScoreTextHolder = full; s.m_FullScoreText = Text(full.transform, "FullScore"); s.m_RankIcon = Img(high.transform, "RankIcon", -200); s.m_FullRankIcon = Img(full.transform, "RankIcon", -200);
			s.m_Letter1Button = letters[0]; s.m_Letter2Button = letters[1]; s.m_Letter3Button = letters[2]; s.m_PlayButton = play; s.m_NameEntryHolder = entry;
			s.m_NameEntryLeaderboard = Rect("NameEntryLeaderboard", c.transform, 0, 100, 900, 400); s.m_NameEntryLeaderboardStartY = -50; s.m_NameEntryLeaderboardSpacing = -100; s.m_NameEntryLeaderboardSeparatorSpace = 30;
			s.m_FullLeaderboard = Rect("FullLeaderboard", c.transform, 0, 0, 900, 1000); s.m_FullLeaderboardStartY = -50; s.m_FullLeaderboardSpacing = -100;
			s.m_LeaderboardEntryPrefab = ms_LeaderboardEntry; s.m_LeaderboardSeparatorPrefab = ms_LeaderboardSeparator;
			s.m_ScoreBannerColour = Color.white; s.m_ScoreTextColour = Color.black; s.m_ScoreTextSize = 40;
			// A new score uses a yellow banner and text size 48 instead of 40.
			s.m_ScoreBannerColourNew = new Color(1, 0.85f, 0.2f, 1); s.m_ScoreTextColourNew = Color.black; s.m_ScoreTextSizeNew = 48;
		});
	}

	static cNameEntryButton NameEntryButton(Transform parent, int index, float x)
	{
		var go = Rect("Letter" + (index + 1), parent, x, 0, 160, 200);
		// A repeatable up button 80 above the letter and a down button 80 below it, each 160 by
		// 60.
		foreach (var (name, y) in new[] { ("ButtonUp", 80f), ("ButtonDown", -80f) }) Add<cRepeatableButton>(Rect(name, go.transform, 0, y, 160, 60));
		Img(go.transform, "Image", 0, 0, 160, 100);
		// Each letter starts as A.
		Text(go.transform, "InitialValue", "A");
		return Add<cNameEntryButton>(go, n => { n.m_SpriteUp = Sprite("LetterUp"); n.m_SpriteDown = Sprite("LetterDown"); n.m_Index = index; });
	}

	static void LlamaPodPage()
	{
		var c = Page(P.LLAMA_POD_SCREEN, out var root);
		var b = Row(c, -820, B.LLAMA_POD_BACK, B.LLAMA_POD_COLLECT, B.LLAMA_POD_PLAY);
		var holder = Rect("LlamaPodHolder", c.transform, 0, 100, 600, 600);
		var pod = Rect("LlamaPod", holder.transform, 0, 0, 400, 400);
		var coins = Text(c, "CoinReward", "", 0, 600);
		Add<cLlamaPodScreen>(c, s =>
		{
			s.m_BackButton = b[0]; s.m_FreeGiftButton = b[1]; s.m_PlayButton = b[2]; s.m_LlamaPod = pod; s.m_LlamaPodHolder = holder;
			s.m_PrizeHolder = Obj("PrizeHolder", holder.transform); s.m_CoinAward = Img(c, "CoinAward", 0, 500).gameObject; s.m_CoinSpawnTransform = pod.transform;
			s.m_PrizeText = Text(c, "Prize", "", 0, -500); s.m_CoinRewardText = coins; s.m_MinDuration = 1; s.m_MaxDuration = 3;
		});
		// The pod loops Closed until the open_llama_pod trigger, then plays Open for one second
		// and stays there.
		Anim(pod, Ctrl("Closed Open:1", "open_llama_pod>Open"), true);
		// The holder answers two triggers: open_llama_pod plays LlamaPodHolder_OpenPod and
		// open_llama_pod_coins plays LlamaPodHolder_OpenPod_coins, each for 1.5 s and then held;
		// both animators use unscaled time.
		Anim(holder, Ctrl("LlamaPodHolder_Idle LlamaPodHolder_OpenPod:1.5 LlamaPodHolder_OpenPod_coins:1.5", "open_llama_pod>LlamaPodHolder_OpenPod open_llama_pod_coins>LlamaPodHolder_OpenPod_coins"), true);
		// Set on the page root, which stays active; its source is the pod's rect, its target the
		// coin reward text's rect, and its template ms_UICoin.
		Add<cUI_3D_ObjectSetup>(root, s => { s.m_Type = cUI_3D_Object.eType.LLAMA_POD_COIN; s.m_InitialParent = c.transform; s.m_TemplateObject = ms_UICoin; s.m_TargetRectTransform = coins.rectTransform; s.m_SourceRectTransform = (RectTransform)pod.transform; });
	}

	static void GiftPage()
	{
		var c = Page(P.FREE_GIFT_SCREEN, out var root);
		var b = Row(c, -820, B.FREE_GIFT_BACK, B.FREE_GIFT_COLLECT, B.FREE_GIFT_PLAY);
		var box = Rect("GiftBox", c.transform, 0, 100, 500, 500);
		// Legacy Animation clips: FreeGiftIdle loops over one second and FreeGiftOpen lasts 1.5 s.
		Add<Animation>(box, a => { a.Clips.Add(new AnimationState { name = "FreeGiftIdle", length = 1, wrapMode = WrapMode.Loop }); a.Clips.Add(new AnimationState { name = "FreeGiftOpen", length = 1.5f }); });
		var reward = Rect("Reward", c.transform, 0, 500, 400, 150);
		var won = Text(reward.transform, "CoinsWon");
		Add<cGiftScreen>(c, s =>
		{
			s.m_BackButton = b[0]; s.m_FreeGiftButton = b[1]; s.m_PlayButton = b[2]; s.m_Reward = reward; s.m_GiftBox = box; s.m_CoinSpawnTransform = box.transform;
			s.m_CoinsWonText = won; s.m_MinDuration = 1; s.m_MaxDuration = 3;
		});
		// As on the llama pod page, with the gift box's rect as source and the coins-won text's
		// rect as target.
		Add<cUI_3D_ObjectSetup>(root, s => { s.m_Type = cUI_3D_Object.eType.GIFT_BOX_COIN; s.m_InitialParent = c.transform; s.m_TemplateObject = ms_UICoin; s.m_TargetRectTransform = won.rectTransform; s.m_SourceRectTransform = (RectTransform)box.transform; });
	}

	// An EULA-like page: its screen script and the PageUpdater (same object: PageUpdater tells it OnPageUpdated) showing a web page
	static void WebPage<TScreen>(P page, B back, string file, string url) where TScreen : MonoBehaviour
	{
		var c = Page(page);
		Btn(c, back, -420, -820, true);
		Add<PageUpdater>(c, u => { u.pageName = file; u.remoteURL = url; });
		Add<TScreen>(c);
	}

	static cAchievementItem AchievementItem(Transform parent, float x, float y)
	{
		var go = Rect("AchievementItem", parent, x, y, 900, 120);
		// The progress bar starts at zero width; its maximum width is set to 600 below.
		var bar = Rect("ProgressBar", go.transform, 0, -40, 0, 20);
		return Add<cAchievementItem>(go, i =>
		{
			i.m_TitleText = Text(go.transform, "Title", "", 0, 30); i.m_DescriptionText = Text(go.transform, "Description", "", 0, -10); i.m_Icon = Img(go.transform, "Icon", -380);
			i.m_ProgressBar = (RectTransform)bar.transform; i.m_ProgressBarMaxWidth = 600; i.m_CompleteMarker = Img(go.transform, "Complete", 380).gameObject;
		});
	}

	// ---- the UI pieces
	static RuntimeAnimatorController ms_PageCtrl;
	/// <summary>
	/// Built once on first use and shared by every page. Off is the first state; the TransitionIn
	/// and TransitionOut triggers reach their states from any state, and each plays 0.25 s before
	/// moving to On or Gone, which loop with cPageStaticOn or cPageStaticOff attached.
	/// </summary>
	static RuntimeAnimatorController PageCtrl => ms_PageCtrl ??= new RuntimeAnimatorController
	{
		name = "Page",
		States =
		{
			new AnimatorState { Name = "Off" }, new AnimatorState { Name = "TransitionIn", Length = 0.25f, Next = "On" },
			new AnimatorState { Name = "On", Loop = true, Behaviours = { ScriptableObject.CreateInstance<cPageStaticOn>() } },
			new AnimatorState { Name = "TransitionOut", Length = 0.25f, Next = "Gone" },
			new AnimatorState { Name = "Gone", Loop = true, Behaviours = { ScriptableObject.CreateInstance<cPageStaticOff>() } },
		},
		AnyState = { new AnimatorTransition { Parameter = "TransitionIn", To = "TransitionIn" }, new AnimatorTransition { Parameter = "TransitionOut", To = "TransitionOut" } },
	};

	// A page prefab: its root holds cPage and the page animator, its first child is the page object (the page's content)
	static GameObject Page(P page) => Page(page, out _);
	static GameObject Page(P page, out GameObject root)
	{
		// The root is named after the page value and registered as UI/<page>, the folder that
		// cUIManager is given.
		root = Rect(page.ToString(), null, 0, 0, kW, kH);
		root.layer = 5;
		Add<cPage>(root, p => p.m_Page = page);
		// Page animators run in unscaled time, so page transitions still play while the game is
		// paused or slowed.
		Anim(root, PageCtrl, true);
		Resources.Add("UI/" + page, root);
		var content = Rect("Content", root.transform, 0, 0, kW, kH);
		content.SetActive(false);		// saved hidden: cPage.Awake shows it once (its scripts wake and initialise) and hides it
		return content;
	}

	static GameObject Btn(GameObject parent, B which, float x, float y, bool back = false) => Btn(parent.transform, which, x, y, back);
	static GameObject Btn(Transform parent, B which, float x, float y, bool back = false)
	{
		// Every button is 220 by 120, with a sprite named after its enum value.
		var go = Rect(which.ToString(), parent, x, y, 220, 120);
		Add<Image>(go, i => i.sprite = Sprite(which.ToString()));
		Add<Button>(go);
		Add<cButton>(go, b => { b.m_Button = which; b.m_RespondToBackButton = back; b.m_bAccessButtonGlobally = true; });
		return go;
	}

	// Buttons side by side along a row of the page
	static GameObject[] Row(GameObject parent, float y, params B[] buttons) =>
		buttons.Select((b, i) => Btn(parent, b, (i - (buttons.Length - 1) * 0.5f) * 320, y)).ToArray();

	static TextMeshProUGUI Text(GameObject parent, string name, string text = "", float x = 0, float y = 0, T type = T.NOT_SET, bool fromManager = false) => Text(parent.transform, name, text, x, y, type, fromManager);
	static TextMeshProUGUI Text(Transform parent, string name, string text = "", float x = 0, float y = 0, T type = T.NOT_SET, bool fromManager = false)
	{
		// Every text is 700 by 80; a cTextUpdater is added only when a text type is given, and it
		// is set to refresh on page transitions.
		var t = Add<TextMeshProUGUI>(Rect(name, parent, x, y, 700, 80), m => m.text = text);
		if (type != T.NOT_SET) Add<cTextUpdater>(t.gameObject, u => { u.m_TextType = type; u.m_bAccesFromManager = fromManager; u.m_bRefreshOnPageTransition = true; });
		return t;
	}

	static Image Img(GameObject parent, string name, float x = 0, float y = 0, float w = 100, float h = 100) => Img(parent.transform, name, x, y, w, h);
	/// <summary>
	/// The sprite is named after the object, and the default size is 100 by 100.
	/// </summary>
	static Image Img(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100) => Add<Image>(Rect(name, parent, x, y, w, h), i => i.sprite = Sprite(name));

	// ---- building blocks
	static readonly Assembly ms_Game = typeof(cMasterManager).Assembly;

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		// SetParent with false keeps the local values, and the local position is set after
		// parenting, so x, y and z are always relative to the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		// Created with a RectTransform; anchoredPosition and sizeDelta then place it relative to
		// its parent, and every such object goes on layer 5.
		var go = new GameObject(name, typeof(RectTransform));
		var rt = (RectTransform)go.transform;
		if (parent != null) rt.SetParent(parent, false);
		rt.anchoredPosition = new Vector2(x, y);
		rt.sizeDelta = new Vector2(w, h);
		go.layer = 5;
		return go;
	}

	/// <summary>Adds a component with the values a scene file would give it: the serializer's defaults, then the ones set.</summary>
	static TC Add<TC>(GameObject go, Action<TC> set = null) where TC : Component
	{
		var c = go.AddComponent<TC>();
		// Defaults fills only fields that are still null, and the set action runs after it, so
		// values given here override the defaults.
		Defaults(c);
		set?.Invoke(c);
		return c;
	}

	// What Unity's serializer leaves in the fields that a scene does not set: empty strings, arrays and lists, new curves,
	// events and serializable objects (with their elements), never null.
	static void Defaults(object o, int depth = 0)
	{
		// The walk climbs base classes only while they belong to the game's assembly, so Unity's
		// own base types are left alone; depth stops nested serializable objects after five
		// levels, which also ends cycles.
		for (var t = o.GetType(); depth < 5 && t != null && t.Assembly == ms_Game; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Unity's serialization rules: readonly and [NonSerialized] fields are skipped,
				// and so are non-public fields without [SerializeField].
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
				// An existing value, such as one from a field initialiser, is kept; New may return
				// null, for example for a reference to another Unity object, and that field stays
				// null.
				object v = f.GetValue(o) ?? New(f.FieldType);
				f.SetValue(o, v);
				// The element type of an array, or the first type argument of a generic field,
				// such as T for List<T>.
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : null;
				// For collections of serializable classes, null slots are filled and every element
				// is defaulted in turn; any other serializable object is defaulted itself.
				if (v is IList l && e != null && Serial(e))
					for (int i = 0; i < l.Count; i++) { l[i] ??= New(e); Defaults(l[i], depth + 1); }
				else if (v != null && Serial(f.FieldType)) Defaults(v, depth + 1);
			}
	}
	/// <summary>
	/// Only plain [Serializable] classes of the game's assembly count; Unity objects are references
	/// and are never created here.
	/// </summary>
	static bool Serial(Type t) => t.IsClass && t.Assembly == ms_Game && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(t);
	static object New(Type t)
	{
		if (t == typeof(string)) return "";
		if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
		if (t == typeof(AnimationCurve)) return new AnimationCurve();
		if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || typeof(UnityEvent).IsAssignableFrom(t)) return Activator.CreateInstance(t);
		// A serializable class without a parameterless constructor is created uninitialised, so
		// neither a constructor nor any field initialiser runs for it.
		if (Serial(t)) return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		return null;
	}

	// Animator states: "Name" loops, "Name:seconds" plays once and stays, "Name:seconds>Next" then goes to Next.
	// Triggers: "Trigger>State" leads there from any state ("Trigger" alone: to the state of the same name).
	static RuntimeAnimatorController Ctrl(string states, string triggers = "")
	{
		var c = new RuntimeAnimatorController();
		foreach (var s in states.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			// Splitting on ':' and '>' turns "Splat:1>Finished" into Splat, 1 and Finished: played
			// once for 1 s, then Finished; a bare name loops with a length of 1 s.
			var p = s.Split(':', '>');
			c.States.Add(new AnimatorState { Name = p[0], Loop = p.Length == 1, Length = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 1f, Next = p.Length > 2 ? p[2] : null });
		}
		foreach (var t in triggers.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			var p = t.Split('>');
			// The last part is the target, so "Trigger>Suprise" leads to Suprise and a lone
			// "Intro" leads to Intro.
			c.AnyState.Add(new AnimatorTransition { Parameter = p[0], To = p[p.Length - 1] });
		}
		return c;
	}
	/// <summary>
	/// Unscaled animators ignore Time.timeScale; the pages, the wipe, the gacha machine and the
	/// llama pod use this.
	/// </summary>
	static Animator Anim(GameObject go, RuntimeAnimatorController c, bool unscaled = false) =>
		Add<Animator>(go, a => { a.runtimeAnimatorController = c; if (unscaled) a.updateMode = AnimatorUpdateMode.UnscaledTime; });

	// A curve through (time, value) pairs
	static AnimationCurve Curve(params float[] tv) => new AnimationCurve(Enumerable.Range(0, tv.Length / 2).Select(i => new Keyframe(tv[2 * i], tv[2 * i + 1])).ToArray());

	// A material of the Standard shader, which has a _Color
	static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name, color = Color.white };
	static Sprite Sprite(string name) => new Sprite { name = name };

	// A placeholder model: a child with a renderer
	static GameObject Model(Transform parent, string name, float size = 1, params Material[] materials)
	{
		var go = Obj(name, parent);
		// The model scales uniformly, and without materials it gets one Standard material named
		// after the model.
		go.transform.localScale = Vector3.one * size;
		Add<MeshRenderer>(go, r => r.sharedMaterials = materials.Length > 0 ? materials : new[] { Mat(name) });
		return go;
	}

	// The trigger box a script on this object receives OnTriggerEnter from, with its tag and layer; the kinematic body
	// stands for the rigidbody that Unity's trigger messages and raycast hits (RaycastHit.rigidbody) use
	static void Body(GameObject go, string tag, int layer, float size, bool rigidbody = true)
	{
		go.tag = tag;
		go.layer = layer;
		// The trigger box is centred 0.5 above the object's origin, size by size across and 1
		// high.
		Add<BoxCollider>(go, b => { b.isTrigger = true; b.center = new Vector3(0, 0.5f, 0); b.size = new Vector3(size, 1, size); });
		// The body is kinematic and ignores gravity, so physics never moves the object; passing
		// rigidbody false leaves it out.
		if (rigidbody) Add<Rigidbody>(go, r => { r.isKinematic = true; r.useGravity = false; });
	}
}
