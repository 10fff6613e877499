using UnityEngine;

/// <summary>
/// A marker on a llama model: cObjectDeath looks for it to tell a llama from other objects
/// </summary>
public class cLlamaAnimationEvents : MonoBehaviour
{
}
