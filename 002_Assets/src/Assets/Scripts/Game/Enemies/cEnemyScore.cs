using UnityEngine;

/// <summary>
/// The score an enemy gives when killed (before the score multiplier)
/// </summary>
public class cEnemyScore : MonoBehaviour
{
	public int m_Score = 1;
}
