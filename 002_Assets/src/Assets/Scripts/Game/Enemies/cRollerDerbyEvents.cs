/*
 * Forwards ThrowBall to the behaviour set by SetBehaviour, doing nothing until one is set.
 */
using UnityEngine;

public class cRollerDerbyEvents : MonoBehaviour
{
	private cRollerDerbyBehaviour m_Behaviour;

	public void ThrowBall()
	{
		if( m_Behaviour != null )
		{
			m_Behaviour.ThrowBall();
		}
	}

	public void SetBehaviour( cRollerDerbyBehaviour behaviour )
	{
		m_Behaviour = behaviour;
	}
}
