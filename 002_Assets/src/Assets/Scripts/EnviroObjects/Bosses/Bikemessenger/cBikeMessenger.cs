/*
 * Holds scene references for the bike messenger boss; ShowDebris toggles every debris object
 * together and needs each entry to be non-null.
 */
using UnityEngine;

public class cBikeMessenger : MonoBehaviour
{
    public GameObject m_Bike;
    public cProjectileWeapon m_CircleWeapon;    
    public cProjectileWeapon m_DirectionalWeapon;
    public cProjectileWeapon m_HomingWeapon;    
    public cProjectileWeapon m_PizzaWeapon;
    public GameObject m_Pizza;
    public GameObject[] m_Debris;

	public void ShowDebris(bool bShow)
	{
		for(int i = 0; i < m_Debris.Length; i++)
		{
			m_Debris[i].SetActive(bShow);
		}
	}
}
