/*
 * Drives one collectible coin. Normally it scrolls along negative z at a speed that accelerates up
 * to a cap. After Spaff it first flies out from a point along two animation curves, then rests for
 * a post-spaff pause. Update applies the game's current coin magnet: a player magnet pulls the
 * coin in and damps its scrolling, while any other magnet makes it flash red and shows a particle
 * trail that LateUpdate bends toward that magnet. LateUpdate also hides the coin past the
 * environment bounds, and Spawn or Spaff reset all state when a coin is reused.
 */
using UnityEngine;

public class cCurrencyObject : MonoBehaviour {

    public int m_CurrencyAmount = 1;

    public GameObject m_CurrencyObject;

    public Material m_RedMaterial;
    
    public cCurrencyManager.eCurrencies m_Currency;

    public float m_InitialSpeed;
    public float m_Acceleration;
    /// <summary>
    /// Replaces m_Acceleration for coins placed by Spaff; Update only applies it once the
    /// post-spaff pause has ended.
    /// </summary>
    public float m_AccelerationAfterSpaff;
    /// <summary>
    /// Set by Spawn or Spaff to one of the two accelerations; a value of zero leaves the speed
    /// unchanged.
    /// </summary>
    private float m_CurrentAcceleration;
    public float m_MaxSpeed;
    public float m_RotationSpeed;
    public float m_MagneticEffect;
    
    public AnimationCurve m_SpaffMovementHorizontal;
    /// <summary>
    /// The horizontal curve gives the distance from the start point, scaled by a random value
    /// between m_SpaffMultiplier.x and .y and laid along a random angle; the vertical curve gives
    /// the height directly, unscaled.
    /// </summary>
    public AnimationCurve m_SpaffMovementVertical;
    public Vector2 m_SpaffMultiplier;
    public float m_FlashTime;

    /// <summary>
    /// Magnet radius multiplier for coins spilled with bExtraMagnetism; Update applies it only
    /// while the raw radius is below 10.
    /// </summary>
    public float m_ClamburglarSpaffExtraMagnetRadius = 2.5f;

    private Material m_DefaultMaterial;
    private MeshRenderer m_Renderer;

    private float m_CurrentSpeed;

    /// <summary>
    /// Lets the coin pass through the player once, because the first player contact clears it.
    /// </summary>
    private bool m_bIgnorePlayerCollision;

    #region Spaff
    /// <summary>
    /// SPAFFING runs the curve flight; POST_SPAFF leaves the coin to magnetism alone for
    /// m_PostSpaffDelay seconds; NOT_SPAFFING scrolls and accelerates.
    /// </summary>
    private enum eSpaffState
    {
        SPAFFING,
        POST_SPAFF,
        NOT_SPAFFING
    }

    private eSpaffState m_SpaffState = eSpaffState.NOT_SPAFFING;
    private float m_fSpaffTime;
    /// <summary>
    /// Counts up during the flight and the pause, but counts down from the start delay while the
    /// mesh is hidden.
    /// </summary>
    private float m_fSpaffTimer;
    private float m_PostSpaffDelay = 2.5f;
    private float m_fSpaffMultiplier;
    private float m_fSpaffAngle;
    private Vector3 m_StartSpaffPosition;
    #endregion

    #region Flashing
    private float m_fFlashTimer;
    private bool m_bRed;
    #endregion

    #region Particles
    public ParticleSystem m_TrailParticles;
    private ParticleSystem.Particle[] m_Particles = null;
    /// <summary>
    /// Target for the trail particles, 1.5 units above a non-player magnet; it is recomputed each
    /// frame in Update.
    /// </summary>
    private Vector3 m_ParticleAttraction;
    public float m_BurglerTrailAttractSpeed = 1f;
    private bool m_BeingBurgled;
    private bool m_WasBeingBurgled;
    #endregion
    
    private float m_fMagnetRadiusMul = 1f;

	// Use this for initialization
	void Awake ()
    {
        m_Renderer = m_CurrencyObject.GetComponent<MeshRenderer>();
        m_DefaultMaterial = m_Renderer.material;

        // The final key corresponds to the end of the animation curves
        float fMaxHorizontalSpaffTime = m_SpaffMovementHorizontal.keys[m_SpaffMovementHorizontal.length - 1].time;
        float fMaxVerticalSpaffTime = m_SpaffMovementVertical.keys[m_SpaffMovementVertical.length - 1].time;
        
        // The flight lasts as long as the longer curve, so keys ending at 0.8 and 1.2 give 1.2
        // seconds. Both curves need at least one key, or the lookups above throw.
        m_fSpaffTime = (fMaxHorizontalSpaffTime > fMaxVerticalSpaffTime ? fMaxHorizontalSpaffTime : fMaxVerticalSpaffTime);
    }
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 pos = this.gameObject.transform.position;

        // Cleared every frame, so the trail only stays on while a non-player magnet holds the coin
        // in this frame.
        m_ParticleAttraction = Vector3.zero;
        m_BeingBurgled = false;

        if (m_SpaffState == eSpaffState.SPAFFING)
        {
            // A hidden mesh means the stagger delay from Spaff is still running.
            if (m_CurrencyObject.activeInHierarchy)
            {
                m_fSpaffTimer += Time.deltaTime;

                float fSpaffTime = m_fSpaffTimer;

                // Clamping puts the last flight frame exactly on the curves' end values before the
                // pause begins.
                if (fSpaffTime >= m_fSpaffTime)
                {
                    fSpaffTime = m_fSpaffTime;
                    m_SpaffState = eSpaffState.POST_SPAFF;
                    m_fSpaffTimer = 0.0f;
                }

                float fHorizontalOffset = m_SpaffMovementHorizontal.Evaluate(fSpaffTime) * m_fSpaffMultiplier;
                float fXOffset = fHorizontalOffset * Mathf.Cos(m_fSpaffAngle);
                float fYOffset = m_SpaffMovementVertical.Evaluate(fSpaffTime);
                float fZOffset = fHorizontalOffset * Mathf.Sin(m_fSpaffAngle);

                pos = m_StartSpaffPosition + new Vector3(fXOffset, fYOffset, fZOffset);
            }
            else
            {
                // The mesh reappears once the timer reaches zero or below, so the flight may start
                // from a slightly negative time.
                m_fSpaffTimer -= Time.deltaTime;

                if(m_fSpaffTimer <= 0.0f)
                {
                    m_CurrencyObject.SetActive(true);
                }
            }

            if(m_bRed)
            {
                SetRed(false);
            }
        }
        else
        {
            // The pause adds no acceleration, and Spaff zeroes the speed, so until it ends the
            // coin moves only by magnetism.
            if (m_SpaffState == eSpaffState.POST_SPAFF)
            {
                m_fSpaffTimer += Time.deltaTime;

                if(m_fSpaffTimer >= m_PostSpaffDelay)
                {
                    m_fSpaffTimer = 0.0f;
                    m_SpaffState = eSpaffState.NOT_SPAFFING;
                }
            }
            // Accelerate
            else if (m_CurrentAcceleration != 0.0f)
            {
                m_CurrentSpeed = Mathf.Min(m_CurrentSpeed + (m_CurrentAcceleration * Time.deltaTime), m_MaxSpeed);
            }

            // Check for magnetism effects
            ICoinMagnet magnet = cMasterManager.GetInstance().m_GameManager.GetCoinMagnet();

            float fMagnetRadius = magnet.GetMagnetRadius();
            // Radii of 10 or more are never scaled, so extra spill magnetism only widens smaller
            // magnets.
            if (fMagnetRadius < 10.0f)
            {
                fMagnetRadius *= m_fMagnetRadiusMul;
            }

            Vector3 toPlayer = pos - magnet.GetMagnetPosition();
            // Shrinking z turns the pull zone into an ellipse that reaches 1/0.65, about 1.54
            // times, further along z than along x.
            toPlayer.z *= 0.65f;
            float fDistance = toPlayer.magnitude;

            if (fDistance < fMagnetRadius)
            {
                // The pull grows linearly toward the centre: with radius 4 and distance 1 the
                // multiplier is 0.75, and with strength 8 the speed is 6.
                float fPlayerMultiplier = fDistance / fMagnetRadius;

                float fMagnetMultiplier = 1.0f - fPlayerMultiplier;
                float fSpeed = fMagnetMultiplier * magnet.GetMagnetStrength();

                // Normalise the difference
                Vector3 toMagnet = magnet.GetMagnetPosition() - pos;
                toMagnet.Normalize();

                pos.x += (toMagnet.x * (Time.deltaTime * fSpeed));
                // Dividing by 0.65 matches the stretched z distance used in the radius test.
                pos.z += (toMagnet.z * (Time.deltaTime * fSpeed) / 0.65f);

                if (magnet.IsPlayer())
                {
                    // Near the player, scrolling is damped by up to half: with a multiplier of
                    // 0.75 the coin keeps 62.5 percent of its speed.
                    pos.z -= (m_CurrentSpeed * Time.deltaTime) * (1.0f - (fMagnetMultiplier * 0.5f));

                    if (m_bRed)
                    {
                        SetRed(false);
                    }
                }
                else
                {
                    // Spawn and Spaff preset this timer to m_FlashTime, so the first red toggle
                    // happens on the first frame in range.
                    m_fFlashTimer += Time.deltaTime;

                    if (m_fFlashTimer >= m_FlashTime)
                    {
                        m_fFlashTimer = 0.0f;

                        // Toggle flash
                        if (m_bRed)
                        {
                            SetRed(false);
                        }
                        else
                        {
                            SetRed(true);
                        }
                    }

                    m_BeingBurgled = true;
                    m_ParticleAttraction = magnet.GetMagnetPosition() + new Vector3(0.0f, 1.5f, 0.0f);
                }
            }
            else if (magnet.IsPlayer())
            {
                pos.z -= m_CurrentSpeed * Time.deltaTime;

                if (m_bRed)
                {
                    SetRed(false);
                }
            }
        }

        transform.localPosition = pos;

        if (m_RotationSpeed != 0.0f && m_CurrencyObject.activeInHierarchy)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + (m_RotationSpeed * Time.deltaTime), transform.localEulerAngles.z);
        }

        m_TrailParticles.gameObject.SetActive(m_BeingBurgled);
    }

    public virtual void LateUpdate()
    {
        // Process particles
        InitialiseParticlesOnDemand();
        
        if (m_BeingBurgled)
        {
            int iNumParticles = m_TrailParticles.GetParticles(m_Particles);

            for (int i = 0; i < iNumParticles; ++i)
            {
                Vector3 toAttractor = m_ParticleAttraction - m_Particles[i].position;
                toAttractor.Normalize();

                m_Particles[i].velocity = Vector3.zero;
                // Each particle loses its velocity and is stepped straight at the target by
                // m_BurglerTrailAttractSpeed minus its lifetime value. For example, 1 minus 0.4
                // gives 0.6 units per second, and the step becomes a push away whenever the
                // lifetime value exceeds the speed.
                m_Particles[i].position += (toAttractor * (m_BurglerTrailAttractSpeed - m_Particles[i].lifetime) * Time.deltaTime);
            }

            m_TrailParticles.SetParticles(m_Particles, iNumParticles);
        }
        
        m_WasBeingBurgled = m_BeingBurgled;

        // Deactivate if offscreen
        {
            // Right border
            if (this.transform.position.x >= cMasterManager.GetInstance().m_EnvironmentManager.m_To.x)
            {
                gameObject.SetActive(false);
            }
            // Left border
            if (this.transform.position.x <= cMasterManager.GetInstance().m_EnvironmentManager.m_From.x)
            {
                gameObject.SetActive(false);
            }
            // Top border
            if (this.transform.position.z >= cMasterManager.GetInstance().m_EnvironmentManager.m_To.y)
            {
                gameObject.SetActive(false);
            }
            // Bottom border
            if (this.transform.position.z <= cMasterManager.GetInstance().m_EnvironmentManager.m_From.y)
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void InitialiseParticlesOnDemand()
    {
        if (m_TrailParticles != null)
        {
            // Grows the buffer to maxParticles and never shrinks it; without a trail system it
            // stays null.
            if (m_Particles == null || (m_Particles.Length < m_TrailParticles.maxParticles))
                m_Particles = new ParticleSystem.Particle[m_TrailParticles.maxParticles];
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            // Collecting adds m_CurrencyAmount, counts one coin in the run stats and notifies
            // achievements before hiding the coin.
            if (!m_bIgnorePlayerCollision)
            {
                // Play Audio
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.COLLECT_COIN);

                // Increment Currency
                cSaveDataComponent_Player.GetInstance().AddCurrency(m_CurrencyAmount, false);
                cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.COINS_COLLECTED, 1);
                cMasterManager.GetInstance().m_AchievementManager.CollectCoin();
                
                gameObject.SetActive(false);
            }

            // Cleared on every player contact, so bIgnorePlayerCollision skips only the first
            // touch.
            m_bIgnorePlayerCollision = false;
        }
        else if (other.gameObject.CompareTag("EnemyClamburglar"))
        {
            // Coins still in flight or in their post-spaff pause cannot be taken by a clamburglar.
            if (m_SpaffState == eSpaffState.NOT_SPAFFING)
            {
                cClamburglarBehaviour clamburglar = cMasterManager.GetInstance().m_EnemyManager.GetCurrentClamburglar();

                if (clamburglar != null)
                {
                    clamburglar.CollectCoin(this);
                }
            }
        }
    }

    /// <summary>
    /// Prepares the coin for ordinary scrolling at m_InitialSpeed with m_Acceleration, and clears
    /// the flash, red and trail state along with the extra magnet radius.
    /// </summary>
    public void Spawn(Vector3 Position, bool bIgnorePlayerCollision = false)
    {
        m_SpaffState = eSpaffState.NOT_SPAFFING;
        m_CurrentSpeed = m_InitialSpeed;

        m_bIgnorePlayerCollision = bIgnorePlayerCollision;
        m_fFlashTimer = m_FlashTime;
        m_fMagnetRadiusMul = 1.0f;

        transform.localPosition = Position;
        transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, 0.0f, gameObject.transform.localEulerAngles.z);
        gameObject.SetActive(true);

        m_CurrencyObject.SetActive(true);

        if (m_bRed)
        {
            SetRed(false);
        }
        
        m_BeingBurgled = false;
        m_WasBeingBurgled = false;

        m_CurrentAcceleration = m_Acceleration;
    }

    /// <summary>
    /// Starts a flight from Position at a random angle and spread, with the coin body hidden for
    /// fDelay seconds first. The speed is zeroed, so scrolling only resumes, with
    /// m_AccelerationAfterSpaff, after fPostSpaffDelay.
    /// </summary>
    public void Spaff(Vector3 Position, float fDelay, float fPostSpaffDelay, bool bExtraMagnetism = false)
    {
        m_SpaffState = eSpaffState.SPAFFING;
        m_CurrentSpeed = 0.0f;
        m_fSpaffAngle = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
        m_fSpaffMultiplier = Random.Range(m_SpaffMultiplier.x, m_SpaffMultiplier.y);
        m_StartSpaffPosition = Position;
        m_fFlashTimer = m_FlashTime;
        m_bIgnorePlayerCollision = false;

        m_fMagnetRadiusMul = (bExtraMagnetism ? m_ClamburglarSpaffExtraMagnetRadius : 1.0f);

        transform.localPosition = Position;
        transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, 0.0f, gameObject.transform.localEulerAngles.z);
        gameObject.SetActive(true);

        if (fDelay > 0.0f)
        {
            m_fSpaffTimer = fDelay;
            m_CurrencyObject.SetActive(false);
        }
        else
        {
            m_fSpaffTimer = 0.0f;
            m_CurrencyObject.SetActive(true);
        }

        if (m_bRed)
        {
            SetRed(false);
        }

        m_TrailParticles.gameObject.SetActive(false);

        m_CurrentAcceleration = m_AccelerationAfterSpaff;
        m_PostSpaffDelay = fPostSpaffDelay;
    }

    private void SetRed(bool bRed)
    {
        m_bRed = bRed;

        if (bRed)
        {
            m_Renderer.material = m_RedMaterial;
        }
        else
        {
            m_Renderer.material = m_DefaultMaterial;
        }
    }

    /// <summary>
    /// Spills Amount coins from the currency manager, each delayed by its index times fDelay: three
    /// coins with 0.1 start at 0, 0.1 and 0.2 seconds. fMoveDelay becomes each coin's post-spaff
    /// pause, and a null result skips that coin.
    /// </summary>
    public static void Spaff(Vector3 Position, int Amount, float fDelay, float fMoveDelay, bool bExtraMagnetism = false)
    {
        for (int i = 0; i < Amount; i++)
        {
            cCurrencyObject currency = cMasterManager.GetInstance().m_CurrencyManager.GetCurrencyObject(cCurrencyManager.eCurrencies.COIN);

            if (currency != null)
            {
                currency.Spaff(Position, ((float)i) * fDelay, fMoveDelay, bExtraMagnetism);
            }
        }
    }
}
