/*
 * Spins this UI element about z at m_Speed degrees per second of unscaled time, wrapping the angle
 * into 0 to 360. For example, 350 plus 20 gives 10.
 */
using UnityEngine;

public class cRotatorator : MonoBehaviour {

	public float m_Speed;
	RectTransform m_Transform;

	void Awake()
	{
		m_Transform = GetComponent<RectTransform>();
	}

	void Update () 
	{
		Vector3 rot = m_Transform.localEulerAngles;
		rot.z = Mathf.Repeat(rot.z + m_Speed * Time.unscaledDeltaTime, 360f);
		m_Transform.localEulerAngles = rot;
	}
} 
