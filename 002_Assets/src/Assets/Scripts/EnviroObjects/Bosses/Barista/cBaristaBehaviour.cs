/*
 * Times the Barista boss's attacks on top of cBossBehaviour. In phases one and two, Update steps
 * through a four-stage cycle: wind up and fire a latte shot, then wind up a shout and have the
 * cBaristaBossBattle fire its mini baristas, moving them first in phase two. In phase three a
 * separate timer alternates tips jar and laser attacks, each preceded by an animation windup.
 * OnPhaseChange resets timers and flags between phases, and OnWeaponFire ceases the latte and jar
 * weapons after they report certain projectiles.
 */
using UnityEngine;

public class cBaristaBehaviour : cBossBehaviour, IWeaponListener
{
    public GameObject m_LatteWeapon;
    public GameObject m_JarWeapon;
    public GameObject m_LaserWeapon;
    public float m_PhaseOneShoutInterval;
    public float m_PhaseOneShoutTime;
    public float m_PhaseOneShotDelay;
    public float m_PhaseTwoShoutInterval;
    public float m_PhaseTwoShoutTime;
    public float m_PhaseTwoShotDelay;
    public float m_PhaseThreeShootTime;
    public float m_PhaseThreeShotDelay;

    private cBaristaBossBattle m_BaristaBattle;
    private cBarista m_Barista;

    private cWeapon m_LatteWeaponScript;
    private cWeapon m_JarWeaponScript;
    private cWeapon m_LaserWeaponScript;

    /// <summary>
    /// A negative value switches the phase one and two cycle off; OnPhaseChange sets it to 0 on
    /// PHASE_1 and to -1 on PHASE_3.
    /// </summary>
    private float m_fShoutingTimer;
    private float m_fShootingTimer = 0.0f;

    /// <summary>
    /// Selects the half of the cycle: false means a latte throw comes next, true means a shout that
    /// fires the mini baristas.
    /// </summary>
    private bool m_bShouldShout;
    /// <summary>
    /// True between a windup trigger and its attack; both the shout cycle and the phase three
    /// attacks share it, so PHASE_3 resets it.
    /// </summary>
    private bool m_bShouting;
    /// <summary>
    /// True while the laser fires, so Update can send the COFFEE_OFF triggers once it stops.
    /// </summary>
    private bool m_bShootingLaser;
    /// <summary>
    /// Picks the next phase three attack; PHASE_3 sets it to false, so a jar throw comes first.
    /// </summary>
    private bool m_bShootLaser = true;
                

    public override void Awake()
    {
        base.Awake();

        m_LatteWeaponScript = m_LatteWeapon.GetComponentInChildren<cWeapon>();

        m_JarWeaponScript = m_JarWeapon.GetComponentInChildren<cWeapon>();

        m_LaserWeaponScript = m_LaserWeapon.GetComponentInChildren<cWeapon>();

        // Only the latte and jar weapons report to OnWeaponFire; the laser is not registered.
        m_LatteWeaponScript.SetListener(this);
        m_JarWeaponScript.SetListener(this);
    }

    public override void Update()
    {
        base.Update();

        if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_3)
        {
            // Throw some stuff!
            m_fShootingTimer += Time.deltaTime;

            // Waits m_PhaseThreeShootTime before each windup and m_PhaseThreeShotDelay between the
            // windup and the attack, so 2 and 0.5 give one attack every 2.5 seconds.
            float fShootingTime = m_PhaseThreeShootTime;
            if (m_bShouting)
            {
                fShootingTime = m_PhaseThreeShotDelay;
            }

            if (m_fShootingTimer >= fShootingTime)
            {
                if (m_bShootLaser)
                {
                    // Shoot a laser!
                    if (m_bShouting)
                    {
                        m_bShootLaser = false;
                        m_bShootingLaser = true;
                        m_bShouting = false;
                        m_LaserWeaponScript.Fire(0.0f);
                    }
                    else
                    {
                        m_bShouting = true;
                        // Trigger the windup
                        this.SetTrigger("COFFEE_ON");
						this.SetTrigger ("COFFEE_ON_EFFECTS");
                    }
                }
                else
                {
                    // Shoot a cup of coffee thing!
                    if (m_bShouting)
                    {
                        m_JarWeaponScript.Fire(0.0f);
                        m_bShootLaser = true;
                        m_bShouting = false;
                    }
                    else
                    {
                        // Trigger the windup
                        this.SetTrigger("THROW");
                        m_bShouting = true;
                    }
                }

                m_fShootingTimer = 0.0f;
            }
        }

        // Checked in every phase, so the off triggers follow whenever the laser stops firing.
        if (m_bShootingLaser && !m_LaserWeaponScript.IsFiring())
        {
            this.SetTrigger("COFFEE_OFF");
            this.SetTrigger ("COFFEE_OFF_EFFECTS");
            m_bShootingLaser = false;
        }

        // When CanShout is false the cycle pauses without resetting, because the timer just stops
        // advancing.
        if (m_fShoutingTimer >= 0.0f && m_BaristaBattle.CanShout())
        {
            m_fShoutingTimer += Time.deltaTime;

            bool bShout = false;

            if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_1)
            {
                // With a shout pending, the waits are the interval and then m_PhaseOneShoutTime;
                // with a throw pending, they are the interval and then m_PhaseOneShotDelay.
                float fShoutingTime = m_PhaseOneShoutInterval;
                
                if (m_bShouting)
                {
                    fShoutingTime = m_PhaseOneShoutTime;
                }
                if (!m_bShouldShout)
                {
                    fShoutingTime = m_bShouting ? m_PhaseOneShotDelay : m_PhaseOneShoutInterval;
                }

                if (m_fShoutingTimer >= fShoutingTime)
                {
                    bShout = true;
                }
            }
            else if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_2)
            {
                // Same scheme as phase one, using the phase two timings.
                float fShoutingTime = m_PhaseTwoShoutInterval;
                
                if (m_bShouting)
                {
                    fShoutingTime = m_PhaseTwoShoutTime;
                }
                if (!m_bShouldShout)
                {
                    fShoutingTime = m_bShouting ? m_PhaseTwoShotDelay : m_PhaseTwoShoutInterval;
                }

                if (m_fShoutingTimer >= fShoutingTime)
                {
                    bShout = true;
                }
            }
            else
            {
                // Any other phase switches the cycle off until PHASE_1 restarts it.
                m_fShoutingTimer = -1.0f;
            }

            if (bShout)
            {
                if (m_bShouldShout)
                {
                    if (m_bShouting)
                    {
                        // Only phase two moves the mini baristas before they fire.
                        if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_2)
                        {
                            m_BaristaBattle.MoveMiniBaristas();
                        }

                        m_BaristaBattle.FireMiniBaristas();
                        m_bShouldShout = false;
                    }
                    else
                    {
                        // Windup
                        this.SetTrigger("SHOUT");
                    }

                    m_fShoutingTimer = 0.0f;
                    m_bShouting = !m_bShouting;
                    // The speech bubble shows only while a shout windup is running.
                    m_Barista.m_SpeechBubble.SetActive(m_bShouting);
                }
                else
                {
                    // Shout at player!
                    if (m_bShouting)
                    {
                        m_LatteWeaponScript.Fire(0.0f);
                        m_bShouldShout = true;
                    }
                    else
                    {
                        // Windup
                        this.SetTrigger("THROW");
                    }

                    m_fShoutingTimer = 0.0f;
                    m_bShouting = !m_bShouting;
                }
            }
        }
    }

    public override bool Spawn(cEnemyBehaviourSpawner Spawner)
    {
        // The base result is ignored, and this method always reports success.
        base.Spawn(Spawner);

        // The shout cycle in Update depends on this cast of the base battle.
        m_BaristaBattle = m_Battle as cBaristaBossBattle;
        
        m_fShoutingTimer = -1.0f;
        m_fShootingTimer = 0.0f;
        m_bShouting = false;
        m_bShootLaser = true;
        m_bInvincible = true;
        m_bShouldShout = false;
        m_bShootingLaser = false;
        
        m_LatteWeaponScript.SetType(cWeaponManager.eWeapons.DIRECTIONAL_SHOT, 0.0f);

        return true;
    }

    public override void OnPhaseChange(cBossBattle.ePhases Phase)
    {
        base.OnPhaseChange(Phase);

        // Without a current boss object, the cBarista found earlier stays in use.
        if (m_CurrentBossObject != null)
        {
            m_Barista = m_CurrentBossObject.GetComponent<cBarista>();
        }

        switch (Phase)
        {
            case cBossBattle.ePhases.ENTERING:
                {
                    m_Barista.m_SpeechBubble.SetActive(false);
                    m_Barista.m_Sign.SetActive(true);
                } break;

            case cBossBattle.ePhases.PHASE_1:
                {
                    m_fShoutingTimer = 0.0f;
                    m_Barista.m_Sign.SetActive(false);
                } break;

            // Phase two keeps the running cycle and only switches to the phase two timings.
            case cBossBattle.ePhases.PHASE_2:
                {
                } break;

            case cBossBattle.ePhases.PHASE_3:
                {
                    // Stops the shout cycle, drops any half-finished windup and silences the latte
                    // and laser weapons, so phase three opens with a jar throw.
                    m_fShoutingTimer = -1.0f;
                    m_fShootingTimer = 0.0f;
                    m_bShouting = false;
                    m_Barista.m_SpeechBubble.SetActive(false);

                    m_LatteWeaponScript.CeaseFire();
                    m_LaserWeaponScript.CeaseFire();
                    m_bShootLaser = false;
                } break;

            case cBossBattle.ePhases.EXITING:
                {
                    m_LatteWeaponScript.CeaseFire();
                    m_JarWeaponScript.CeaseFire();
                    m_LaserWeaponScript.CeaseFire();
                } break;
        }
    }

    /// <summary>
    /// Ceases the matching weapon when it reports a tips jar, sandwich or small latte. The latter
    /// two also play a sound, but only while the game state is PLAYING.
    /// </summary>
    public void OnWeaponFire(cProjectile projectile)
    {
        if (projectile.m_Projectile == cWeaponManager.eProjectiles.TIPS_JAR)
        {
            m_JarWeaponScript.CeaseFire();
        }
        else if (projectile.m_Projectile == cWeaponManager.eProjectiles.SANDWICH)
        {
            m_LatteWeaponScript.CeaseFire();

            if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCREEN_TRANSITION_IN);
            }
        }
        else if (projectile.m_Projectile == cWeaponManager.eProjectiles.SMALL_LATTE)
        {
            m_LatteWeaponScript.CeaseFire();

            if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCREEN_TRANSITION_IN);
            }
        }
    }

    public void OnWeaponExpire(cWeapon weapon)
    {
    }

    public void OnWeaponIndicatorTime()
    {
    }
}
