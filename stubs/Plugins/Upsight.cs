// Stand-in for the Upsight ads/billboards plug-in (not rebuilt): no content is ever ready unless a test sets Upsight.ms_bContentReady.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
	public static bool ms_bContentReady = false;
	static List<string> ms_ShownScopes = new List<string>();

	public static void recordMilestoneEvent(string scope, Dictionary<string, object> properties = null)
	{
		Debug.Log("Upsight milestone: " + scope);
	}

	public static bool isContentReadyForBillboardWithScope(string scope) { return ms_bContentReady; }

	// A prepared billboard shows when content is ready for it
	public static void prepareBillboard(string scope)
	{
		if (!ms_bContentReady || ms_ShownScopes.Contains(scope)) return;
		ms_ShownScopes.Add(scope);
		UpsightManager.BillboardAppeared(scope);
	}

	// Closes a shown billboard (as the player would)
	public static void destroyBillboard(string scope)
	{
		if (ms_ShownScopes.Remove(scope)) UpsightManager.BillboardDismissed(scope);
	}
}

public static class UpsightManager
{
	public static event Action<string> onBillboardAppearEvent;
	public static event Action<string> onBillboardDismissEvent;
	public static event Action<UpsightReward> billboardDidReceiveRewardEvent;

	internal static void BillboardAppeared(string scope) { if (onBillboardAppearEvent != null) onBillboardAppearEvent(scope); }
	internal static void BillboardDismissed(string scope) { if (onBillboardDismissEvent != null) onBillboardDismissEvent(scope); }
}

public class UpsightReward {}

public class UpsightInit : MonoBehaviour {}
