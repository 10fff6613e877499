// Stand-in for Adobe Mobile analytics (ADBMobile): TrackState records each state with its data and prints it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ADBMobile
{
	public static List<KeyValuePair<string, Dictionary<string, object>>> ms_TrackedStates = new List<KeyValuePair<string, Dictionary<string, object>>>();

	public static void TrackState(string state, Dictionary<string, object> cdata)
	{
		ms_TrackedStates.Add(new KeyValuePair<string, Dictionary<string, object>>(state, cdata));
		Debug.Log("ADBMobile.TrackState " + state + " {" + string.Join(", ", cdata.Select(kv => kv.Key + "=" + kv.Value)) + "}");
	}
}
