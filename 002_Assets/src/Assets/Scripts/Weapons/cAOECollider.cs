/*
 * Unity component that holds a single damage amount, which defaults to one.
 */
using UnityEngine;

public class cAOECollider : MonoBehaviour 
{
	public 	int			m_Damage = 1;
}
