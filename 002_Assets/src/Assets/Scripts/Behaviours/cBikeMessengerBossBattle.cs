/*
 * Boss battle whose only field, m_TimeBetweenPoints, gives each bike leg's travel time.
 */
using UnityEngine;

public class cBikeMessengerBossBattle : cBossBattle
{
  public float m_TimeBetweenPoints;

}
