/*
 * Asserts single rules of game classes that need only the engine, with each fact building its
 * object by hand instead of using the game's scene. Only the inertia fact advances time, through
 * Player.Run with Program.kFrame; the Bezier and version facts create GameObjects but read them at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElneRex;
using UnityEngine;
using Xunit;

// The rules of the game's own classes that need nothing but the engine.
public class RulesTests
{
	[Fact]
	public void ShuffleBagGivesEveryItemOnceBeforeItFinishes()
	{
		var bag = new cShuffleBag<int>();
		// Add(2, 2) puts the value 2 in twice, so four draws are due: HasFinished must be false
		// before each draw, the draws sorted must read 1, 2, 2, 3, and HasFinished turns true only
		// after the fourth.
		bag.Add(1); bag.Add(2, 2); bag.Add(3);
		var drawn = new List<int>();
		for (int i = 0; i < 4; i++) { Assert.False(bag.HasFinished()); drawn.Add(bag.GetNext()); }
		Assert.Equal(new[] { 1, 2, 2, 3 }, drawn.OrderBy(x => x));
		Assert.True(bag.HasFinished());
	}

	/// <summary>
	/// Each tuple becomes one rule entry, in order; passing no tuples gives a schedule with no
	/// rules at all.
	/// </summary>
	static cUserNotificationManager.cLocalNotificationSchedule Schedule(int hours, params (cUserNotificationManager.eScheduleRule, cUserNotificationManager.eScheduleTimes)[] rules)
	{
		var s = new cUserNotificationManager.cLocalNotificationSchedule { m_Hours = hours };
		foreach (var r in rules) s.m_Rules.Add(new cUserNotificationManager.cScheduleRules { m_Rule = r.Item1, m_Time = r.Item2 });
		return s;
	}

	[Fact]
	public void NotificationScheduleWithoutRulesFiresAfterItsTime()
	{
		// With no rules, the delay is the whole hour count in seconds: 26 × 3600 = 93600.
		Assert.True(Schedule(26).IsValid(out int seconds));
		Assert.Equal(26 * 3600, seconds);
	}

	[Fact]
	public void NotificationScheduleLandsInsideItsWindow()
	{
		// With a 09:00 to 20:00 window, the delay added to the current time must land inside it;
		// the low bound sits two seconds early because the clock is read again after IsValid.
		var s = Schedule(48, (cUserNotificationManager.eScheduleRule.DONT_SHOW_BEFORE, cUserNotificationManager.eScheduleTimes._0900),
			(cUserNotificationManager.eScheduleRule.DONT_SHOW_AFTER, cUserNotificationManager.eScheduleTimes._2000));
		Assert.True(s.IsValid(out int seconds));
		var at = DateTime.Now.AddSeconds(seconds);
		Assert.InRange(at.TimeOfDay, TimeSpan.FromHours(9) - TimeSpan.FromSeconds(2), TimeSpan.FromHours(20));
	}

	[Fact]
	public void NotificationRulesPassOnlyWithoutSocialLogin()
	{
		string player = "", friend = "";
		var notification = new cUserNotificationManager.cLocalNotification();
		// With no text option it fails; with one content and a rule wanting no social login it
		// passes here, where nobody is logged in; adding the opposite rule makes it fail, so one
		// failing rule fails the whole.
		Assert.False(notification.IsValid(ref player, ref friend));
		notification.m_TextOptions.Add(new cUserNotificationManager.cLocalNotification.cLocalNotificationContents());
		notification.m_Rules.Add(new cUserNotificationManager.cNotificationRule { m_Rules = cUserNotificationManager.eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN });
		Assert.True(notification.IsValid(ref player, ref friend));
		notification.m_Rules.Add(new cUserNotificationManager.cNotificationRule { m_Rules = cUserNotificationManager.eNotificationRule.REQUIRE_FACEBOOK_LOGIN });
		Assert.False(notification.IsValid(ref player, ref friend));
	}

	[Fact]
	public void EnemySetExclusionCopyStartsItsCountAgain()
	{
		// IsDone holds once m_ExcludedFor reaches m_ExcludeFor, here 2 of 2; the copy keeps that
		// limit but starts its count again, so it is done only after the count is set to 2.
		var exclusion = new cEnemySetExclusion { m_ExcludeFor = 2, m_ExcludedFor = 2 };
		Assert.True(exclusion.IsDone());
		var copy = new cEnemySetExclusion(exclusion);
		Assert.False(copy.IsDone());
		copy.m_ExcludedFor = 2;
		Assert.True(copy.IsDone());
	}

	[Fact]
	public void AnInertialObjectAtRestKeepsTheRotationItStartedWith()
	{
		var go = new GameObject("Inertial");
		// Kept inactive while the component and its inertia entry are added, so any Awake or
		// OnEnable runs with the entry in place; a second at rest must leave z at 30 degrees, to
		// three decimals.
		go.SetActive(false);
		go.transform.localEulerAngles = new Vector3(0, 0, 30);
		go.AddComponent<cInertialObject>().m_InertialObjects.Add(new cInertia { m_Object = go, m_XMotionAxis = cInertia.eAxis.Z, m_MaxBankAngle = new Vector3(20, 0, 0) });
		go.SetActive(true);
		Player.Run(1f, Program.kFrame);
		Assert.Equal(30f, go.transform.localEulerAngles.z, 3);
		UnityEngine.Object.Destroy(go);
	}

	[Fact]
	public void BezierCurveRunsFromFirstToLastPointInTheObjectsSpace()
	{
		var go = new GameObject("curve");
		go.transform.position = new Vector3(0, 10, 0);
		var curve = go.AddComponent<BezierCurve>();
		// Reset lays the default points, all on the x axis. Raising the object to y 10 moves every
		// point, so the results are in world space. A t of 2 gives the last point, so t beyond 1
		// is held at the end.
		curve.Reset();
		Assert.Equal(new Vector3(1, 10, 0), curve.GetPoint(0));
		Assert.Equal(new Vector3(4, 10, 0), curve.GetPoint(2));
		Assert.Equal(new Vector3(2.5f, 10, 0), curve.GetPoint(0.5f));
		Assert.Equal(Vector3.right, curve.GetDirection(0.3f));
	}

	[Fact]
	public void RalsaTroReadsTheBundleVersionFromItsXml()
	{
		var go = new GameObject("RalsaTro");
		var ralsaTro = go.AddComponent<RalsaTro>();
		ralsaTro.m_VersionXML = new TextAsset("<Version><P4>1234</P4><StringVersionMajor>1</StringVersionMajor><StringVersionMinor>5</StringVersionMinor><StringVersionBuild>3</StringVersionBuild></Version>");
		ralsaTro.ReadVersionXML();
		// The three version parts are joined with a fourth part of 0, and the P4 element is read
		// as an int.
		Assert.Equal("1.5.3.0", ralsaTro.GetBundleVersion());
		Assert.Equal(1234, ralsaTro.GetP4Version());
	}
}
