/*
 * Moves a boomerang along two animation curves, from its firing point toward the player character
 * and back, over a fixed travel time. Fire records the start point, the aim point and their
 * horizontal screen fractions. Update turns elapsed time into a position on each curve. The Y
 * curve blends between start and aim; the X curve adds a sideways offset in screen space that is
 * turned back into world X. When the travel time is up the object is deactivated rather than
 * killed.
 */
using UnityEngine;

public class cBoomerangProjectile : cProjectile
{
	public float m_TravelTime;
    public bool m_OnlyAimVertical = true;
    public AnimationCurve m_MovementX;
    public AnimationCurve m_MovementY;
    public int m_Spins;

    private Vector3 m_StartPosition;
    private Vector3 m_AimPosition;
    private float m_fTimer = 0.0f;
    private float m_fStartScreenX;
    private float m_fAimScreenX;
    private float m_fMovementXTime;
    private float m_fMovementYTime;

    public override void Awake()
    {
        base.Awake();
        // Caches each curve's last key time so a travel fraction can be stretched over the whole
        // curve; each curve must have at least one key.
        m_fMovementXTime = m_MovementX.keys[m_MovementX.length - 1].time;
        m_fMovementYTime = m_MovementY.keys[m_MovementY.length - 1].time;
    }

    public override void Update()
    {
        base.Update();

        m_fTimer += Time.deltaTime;
        if (m_fTimer >= m_TravelTime)
        {
            m_fTimer = m_TravelTime;
            // The boomerang is only deactivated here; Kill is not called.
            gameObject.SetActive(false);
            return;
        }

        float travelFraction = (m_fTimer / m_TravelTime);
        
        // For example, with a 2-second X curve and 25% of the travel time gone, the X curve is
        // read at 0.5.
        float flightTimeX = (m_fMovementXTime * travelFraction);
        float offsetX = m_MovementX.Evaluate(flightTimeX);
        float flightTimeY = (m_fMovementYTime * travelFraction);
        float offsetY = m_MovementY.Evaluate(flightTimeY);
        
        float posY = m_StartPosition.y;
        // offsetX is added in screen-width fractions, not world units, and is converted back to
        // world X below.
        float screenX = m_fStartScreenX + offsetX;
        if (!m_OnlyAimVertical)
        {
            // In free aim, the Y curve also moves the screen X and world Y toward the aim point,
            // and the X curve wobble is added on top.
            screenX = m_fStartScreenX + ((m_fAimScreenX - m_fStartScreenX) * offsetY) + offsetX;
            posY = m_StartPosition.y + ((m_AimPosition.y - m_StartPosition.y) * offsetY);
        }
        float posX = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(new Vector2(screenX * Screen.width, 0.5f)).x;
        float posZ = m_StartPosition.z + ((m_AimPosition.z - m_StartPosition.z) * offsetY);

        transform.position = new Vector3(posX, posY, posZ);
    }

    public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
    {
        base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

        m_StartPosition = Position;
        m_fStartScreenX = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(Position).x / (float) Screen.width;
        m_AimPosition = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.transform.position;
        // In vertical-only aim the target keeps the start X and Y, so the Y curve changes only Z.
        if (m_OnlyAimVertical)
        {
            m_AimPosition.x = m_StartPosition.x;
            m_AimPosition.y = m_StartPosition.y;
        }
        else
        {
            // In free aim the target height is halfway between the character and the start point.
            m_AimPosition.y = m_AimPosition.y + ((m_StartPosition.y - m_AimPosition.y) / 2);
        }
        m_fAimScreenX = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(m_AimPosition).x / (float)Screen.width;

        m_fTimer = 0.0f;

        if (m_Spins > 0)
        {
            // Spread evenly over the flight: 3 spins over 1.5 seconds gives a rotation speed of 2.
            m_RotationSpeed.y = m_Spins / m_TravelTime;
        }
    }
}
