using UnityEngine;

/// <summary>
/// Names the kind of enemy, for the kill achievements ("Bear", "Minichick"...)
/// </summary>
public class cEnemyType : MonoBehaviour
{
	/// <summary>
	/// Kept as plain text, so spelling and case must match wherever compared.
	/// </summary>
	public string m_EnemyName;
}
