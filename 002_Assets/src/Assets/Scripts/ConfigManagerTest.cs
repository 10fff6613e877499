using UnityEngine;
using ArabicSupport;

public class ConfigManagerTest : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
#if UNITY_ANDROID
        Debug.Log("ConfigManagerTest: UNITY_ANDROID");
#endif

        if (Debug.isDebugBuild)
        {
            Debug.Log("Unity: This is a debug build");
        }
        else
        {
            Debug.Log("Unity: This is not a debug build");
        }
    }
	
}
