/*
 * Holds inspector references to the hipster head's laser and moustache weapons and to its
 * moustache object.
 */
using UnityEngine;

public class cHipsterHead : MonoBehaviour
{
  public cProjectileWeapon m_MoustacheWeapon;
  public cLaserWeapon m_LeftEyeWeapon;
  public cLaserWeapon m_RightEyeWeapon;
  public cLaserWeapon m_MouthWeapon;

  public GameObject m_Moustache;
}
