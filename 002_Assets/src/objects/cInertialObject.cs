/*
 * Tilts child objects according to how fast their owner moves. Each frame the component derives a
 * world velocity from the change in position. Each cInertia entry turns that velocity into target
 * bank angles and eases its object's local rotation toward them, offset from the rotation captured
 * at setup. Setup has to run before Update, which the component's Awake does.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class cInertia
{
	public enum eAxis
	{
		NONE,
		X,
		Y,
		Z
	};

	public GameObject		m_Object;
	public eAxis			m_XMotionAxis;
	public eAxis			m_YMotionAxis;
	public eAxis			m_ZMotionAxis;
	public Vector3			m_MaxBankAngle;
	/// <summary>
	/// Speed at which the full bank angle is reached, per component; a zero component disables
	/// banking from that speed axis.
	/// </summary>
	public Vector3			m_SpeedForMaxBank = new Vector3(18.0f, 0.0f, 18.0f);
	public Vector3			m_AngleLag = new Vector3(10.0f, 0.0f, 10.0f);
	
	private Vector3			m_DefaultRotation;

	// Use this for initialization
	public void Setup ()
	{
		if (m_Object != null)
		{
			m_DefaultRotation = m_Object.transform.localEulerAngles;
		}
	}
	
	// Update is called once per frame
	public void Update (Vector3 Speed)
	{
		if (m_Object != null && Time.deltaTime != 0.0f)
		{
			// Clamp the speed to the banking limit
			Speed.x = Mathf.Clamp(Speed.x, -m_SpeedForMaxBank.x, m_SpeedForMaxBank.x);
			Speed.y = Mathf.Clamp(Speed.y, -m_SpeedForMaxBank.y, m_SpeedForMaxBank.y);
			Speed.z = Mathf.Clamp(Speed.z, -m_SpeedForMaxBank.z, m_SpeedForMaxBank.z);
			
			// Work out the rotations required
			Vector3 RequiredAngle = Vector3.zero;
			
			if (m_SpeedForMaxBank.x != 0.0f)
			{
				// Linear mapping after clamping: with a max bank of 30, a max-bank speed of 18 and
				// a speed of 9, the target is 15 degrees.
				RequiredAngle.x = m_MaxBankAngle.x * (Speed.x / m_SpeedForMaxBank.x);
			}
			if (m_SpeedForMaxBank.y != 0.0f)
			{
				RequiredAngle.y = m_MaxBankAngle.y * (Speed.y / m_SpeedForMaxBank.y);
			}
			if (m_SpeedForMaxBank.z != 0.0f)
			{
				RequiredAngle.z = m_MaxBankAngle.z * (Speed.z / m_SpeedForMaxBank.z);
			}
			
			// Now work out the required rotation values
			Vector3 Rotation = m_DefaultRotation;
			CalculateRotation(RequiredAngle.x, m_XMotionAxis, ref Rotation, m_AngleLag.x);
			CalculateRotation(RequiredAngle.y, m_YMotionAxis, ref Rotation, m_AngleLag.y);
			CalculateRotation(RequiredAngle.z, m_ZMotionAxis, ref Rotation, m_AngleLag.z);
			m_Object.transform.localEulerAngles = Rotation;
		}
	}

	/// <summary>
	/// Eases the object's current offset from its default rotation toward the target by
	/// Time.deltaTime times the lag, then adds it onto Rotation. With a lag of 10 at 60 frames per
	/// second it closes about a sixth of the gap each frame. An axis of NONE leaves Rotation
	/// untouched.
	/// </summary>
	private void CalculateRotation(float fRequiredAngle, eAxis Axis, ref Vector3 Rotation, float fLag)
	{
		switch (Axis)
		{
			case eAxis.X:
			{
				Rotation.x += Mathf.LerpAngle(m_Object.transform.localEulerAngles.x - m_DefaultRotation.x, fRequiredAngle, Time.deltaTime * fLag);
				break;
			}
			case eAxis.Y:
			{
				Rotation.y += Mathf.LerpAngle(m_Object.transform.localEulerAngles.y - m_DefaultRotation.y, fRequiredAngle, Time.deltaTime * fLag);
				break;
			}
			case eAxis.Z:
			{
				Rotation.z += Mathf.LerpAngle(m_Object.transform.localEulerAngles.z - m_DefaultRotation.z, fRequiredAngle, Time.deltaTime * fLag);
				break;
			}
		}
	}
}

public class cInertialObject : MonoBehaviour
{
	private Vector3			m_PreviousPosition;
	private Vector3			m_Speed;
	
	public List<cInertia> 	m_InertialObjects = new List<cInertia>();

	void Awake()
	{
		for(int i = 0; i < m_InertialObjects.Count; i++)
		{
			m_InertialObjects[i].Setup();
		}
	}

	void OnEnable()
	{
		// Resetting here stops a position change made while disabled from showing up as a speed
		// spike.
		m_PreviousPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Time.deltaTime > 0.0f)
		{
			m_Speed = (transform.position - m_PreviousPosition) / Time.deltaTime;
			for(int i = 0; i < m_InertialObjects.Count; i++)
			{
				m_InertialObjects[i].Update(m_Speed);
			}
			m_PreviousPosition = transform.position;
		}
	}
}
