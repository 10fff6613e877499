/*
 * Holds inspector references to m_Girl, m_MirrorBall and two weapons, with no behaviour of its
 * own.
 */
using UnityEngine;

public class cRollerDerby : MonoBehaviour
{
  public GameObject m_Girl;
  public cWeapon m_MirrorBallWeapon;
  public cWeapon m_BombWeapon;
  public GameObject m_MirrorBall;
}
