using UnityEngine;

/// <summary>
/// Sits beside a llama model's Animator to receive its animation events; its presence marks the model as a llama (cObjectDeath)
/// </summary>
public class cLlamaAnimationEvents : MonoBehaviour
{
}
