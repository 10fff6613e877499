/*
 * Drives one enemy spawned by a set. Spawn pulls an enemy instance from the enemy manager, parents
 * it here, caches its components and picks a random rotation speed and fire rate. OnTriggerEnter
 * sorts player hits by tag into Damage, an instant Kill, freezing or a lightning flash. Freezing
 * is a four-state machine run from Update: the speed multiplier ramps down to 0.1 over 0.3
 * seconds, holds for the weapon manager's popsicle freeze time, then ramps back over 0.5 seconds
 * before the weapon fires again. Finish notifies the spawner, clears the ice cubes and moves the
 * enemy back under the enemy manager, deactivated.
 */
using UnityEngine;

public class cSetEnemyBehaviour : cEnemyBehaviour
{
    /// <summary>
    /// FREEZE_FREEZING ramps the speed down, FREEZE_ON holds it, FREEZE_THAWING ramps it back, and
    /// FREEZE_OFF restores the speed from before the freeze.
    /// </summary>
    protected enum eFreezeState
    {
        FREEZE_OFF,
        FREEZE_FREEZING,
        FREEZE_ON,
        FREEZE_THAWING
    }
    
    /// <summary>
    /// The difficulty that this enemy has to be on for it to spawn
    /// </summary>
    public int m_Difficulty;



    /// <summary>
    /// The template enemy to spawn
    /// </summary>
    public GameObject m_EnemyTemplate;



    /// <summary>
    /// The type of currency (if any) that this ship drops when killed
    /// </summary>
    public cCurrencyManager.eCurrencies m_DropCurrency;

    /// <summary>
    /// The chance that this ship has of dropping the currency on death
    /// </summary>
    public float m_DropCurrencyChance;



    /// <summary>
    /// The health of this enemy
    /// </summary>
    public int m_Health;



    /// <summary>
    /// The enemy shooting frequency
    /// </summary>
    public Vector2 m_OverrideEnemyFireRate;



    /// <summary>
    /// The weapon type to fire
    /// </summary>
    public cWeaponManager.eWeapons m_WeaponType;



    /// <summary>
    /// The x and y values are the range that m_fRotationSpeed is drawn from on each Spawn.
    /// </summary>
    public Vector2 m_RotationSpeed;

    /// <summary>
    /// Handed to the weapon on Spawn through SetOverrideProjectileSpeedMultiplier.
    /// </summary>
    public float m_ProjectileSpeedMultiplier = 1.0f;



    /// <summary>
    /// The enemy object
    /// </summary>
    protected GameObject m_Enemy;

    /// <summary>
    /// The enemy's character
    /// </summary>
    protected cCharacter m_Character;

    /// <summary>
    /// The enemy's weapon
    /// </summary>
    protected cWeapon m_Weapon;

    /// <summary>
    /// The enemy's death
    /// </summary>
    protected cObjectDeath m_Death;

    /// <summary>
    /// Gives the score on Kill; without it, m_Health is used as the base score instead.
    /// </summary>
    protected cEnemyScore m_EnemyScore;

    /// <summary>
    /// Supplies the enemy name for achievement reports; when it is null, no kill achievement is
    /// reported.
    /// </summary>
    protected cEnemyType m_EnemyType;

    /// <summary>
    /// The multiplier to return to after a freeze; Spawn sets it to 1.0, thawing ramps toward it
    /// and FREEZE_OFF restores it.
    /// </summary>
    protected float m_fPreFreezeSpeedMul;

    /// <summary>
    /// Taken from m_fSpeedMultiplier on every state change, so each ramp starts wherever the last
    /// state left the speed.
    /// </summary>
    protected float m_fStartFreezeSpeedMul;

    /// <summary>
    /// Pooled flash from the last lightning hit; Finish deactivates it only while it is still
    /// parented to this enemy.
    /// </summary>
    protected GameObject m_LightningFlash;

    /// <summary>
    /// Slot 0 holds the current cube and slot 1 the previous one, which may still be thawing.
    /// </summary>
    protected cIcecubeFreeze[] m_IceCubes = new cIcecubeFreeze[2];

    protected eFreezeState m_FreezeState;

    /// <summary>
    /// Seconds spent in the current freeze state; SetFreezeState resets it to zero.
    /// </summary>
    protected float m_FreezeStateTimer;

    public cSetEnemyBehaviour()
    {
        
    }

    

    /// <summary>
    /// Basic setup
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Taken before any damage, so the kill achievement at the end is reported only when this
        // hit is the one that kills.
        bool bWasDead = IsDead();
        cProjectile oProjectile = other.gameObject.GetComponent<cProjectile>();
        // The projectile component may sit on the parent of the collider that was hit.
        if (oProjectile == null && other.transform.parent != null)
        {
            oProjectile = other.transform.parent.GetComponent<cProjectile>();
        }
        if (other.gameObject.CompareTag("PlayerProjectile") == true)
        {
            if (oProjectile != null)
            {
                Damage(oProjectile.m_Damage);

            }
            else
            {
                Damage(1);
            }
        }
        else
        {
            if (other.gameObject.CompareTag("PlayerBomb") == true)
            {
                // A bomb kills outright whatever the health left, and returns early so the kill is
                // not reported a second time below.
                if (IsDead() == false)
                {
                    Kill();
                    
                    if (m_EnemyType != null)
                    {
                        cMasterManager.GetInstance().m_AchievementManager.EnemyKilled(cWeaponManager.eProjectiles.BOMB, m_EnemyType.m_EnemyName);
                    }
                }
                return;
            }
            else if (other.gameObject.CompareTag("PlayerPopsicle") == true)
            {
                if (oProjectile != null)
                {
                    Damage(oProjectile.m_Damage);
                }
                else
                {
                    Damage(1);
                }

                // Freezes only if this hit did not kill; with health 5 and 3 damage taken so far,
                // the enemy freezes.
                if (m_Damage < m_Health)
                {
                    // A new cube is made when not frozen, when thawing, or when slot 0 is empty; a
                    // hit while freezing or frozen instead restarts the hold through FREEZE_ON.
                    if (m_FreezeState == eFreezeState.FREEZE_OFF ||
                        m_FreezeState == eFreezeState.FREEZE_THAWING ||
                        m_IceCubes[0] == null)
                    {
                        cMasterManager.GetInstance().m_AchievementManager.FreezeEnemy();
                        // Moves any current cube to slot 1 and thaws it, ending an older cube
                        // there, so slot 0 is free for the new one.
                        RemoveLastIcecube(true);
                        m_IceCubes[0] = cMasterManager.GetInstance().m_WeaponManager.GetIcecube();
                        // If no cube is available, the freeze state is left unchanged.
                        if (m_IceCubes[0]) {
                            if (m_Character.m_AttachPoint != null)
                            {
                                m_IceCubes[0].transform.SetParent(m_Character.m_AttachPoint.transform, false);
                                m_IceCubes[0].transform.localPosition = Vector3.zero;
                                
                            }
                            else
                            {
                                m_IceCubes[0].transform.SetParent(this.transform, false);
                                m_IceCubes[0].transform.localPosition = Vector3.zero;
                            }
                            m_IceCubes[0].transform.localEulerAngles = Vector3.zero;
                            m_IceCubes[0].transform.localScale = Vector3.one;
                            m_IceCubes[0].StartFreeze();
                            
                            SetFreezeState(eFreezeState.FREEZE_FREEZING);
                        }
                    }
                    else
                    {
                        // Resets the hold timer, so repeated hits keep the enemy frozen longer.
                        SetFreezeState(eFreezeState.FREEZE_ON);
                    }
                }

            }
            else if (other.gameObject.CompareTag("PlayerAOE") == true)
            {
                cAOECollider oAOECollider = other.gameObject.GetComponent<cAOECollider>();
                if (oAOECollider != null)
                {
                    Damage(oAOECollider.m_Damage);
                }
            }
            else if (other.gameObject.CompareTag("PlayerLightning") == true)
            {
                if (oProjectile != null)
                {
                    Damage(oProjectile.m_Damage);

                }
                else
                {
                    Damage(1);
                }

                // The flash is parented without keeping its world position, then zeroed so it
                // appears at the attach point or at this object.
                m_LightningFlash = cMasterManager.GetInstance().m_PoolManager.GetFromPool<GameObject>(cPoolManager.eType.PFX_LIGHTNING_IMPACT);
                if (m_Character.m_AttachPoint != null)
                {
                    m_LightningFlash.transform.SetParent(m_Character.m_AttachPoint.transform, false);
                }
                else
                {
                    m_LightningFlash.transform.SetParent(this.transform, false);
                }
                m_LightningFlash.transform.localPosition = Vector3.zero;

                m_LightningFlash.SetActive(true);
            }
        }

        // we killed the bugger, so notify the world
        if (bWasDead == false && IsDead() == true)
        {
            // AOE kills have no projectile, so they report no achievement.
            if (oProjectile != null && m_EnemyType != null)
            {
                cMasterManager.GetInstance().m_AchievementManager.EnemyKilled(oProjectile.m_Projectile, m_EnemyType.m_EnemyName);
            }
        }
    }

    /// <summary>
    /// Ends the cube in slot 1 only while it is still parented here, moves slot 0 into slot 1 and,
    /// when asked, starts it thawing. Two calls in a row empty both slots: the first ends the old
    /// slot 1 cube and shifts slot 0, the second ends that cube too.
    /// </summary>
    protected void RemoveLastIcecube(bool bThawCurrent)
    {
        if (m_IceCubes[1])
        {
            if (m_IceCubes[1].transform.parent == this.transform ||
                (m_Character.m_AttachPoint != null && m_IceCubes[1].transform.parent == m_Character.m_AttachPoint.transform))
            {
                m_IceCubes[1].Finish();
            }
        }

        m_IceCubes[1] = m_IceCubes[0];
        if (m_IceCubes[1] != null && bThawCurrent)
        {
            m_IceCubes[1].Thaw();
        }
        m_IceCubes[0] = null;
    }

    /// <summary>
    /// Every transition resets the timer and records the present multiplier as the start of the
    /// next ramp.
    /// </summary>
    protected void SetFreezeState(eFreezeState newState)
    {
        m_FreezeStateTimer = 0.0f;
        m_FreezeState = newState;
        m_fStartFreezeSpeedMul = m_fSpeedMultiplier;

        switch (m_FreezeState)
        {
            case eFreezeState.FREEZE_FREEZING:
                if (m_Weapon != null)
                {
                    // A freezing enemy stops shooting; firing resumes only after the thaw ends.
                    m_Weapon.CeaseFire();
                }
                break;
            case eFreezeState.FREEZE_THAWING:
                RemoveLastIcecube(true);
                break;
            case eFreezeState.FREEZE_OFF:
                // Both cubes are cleared without thawing, since the thaw has already played.
                m_fSpeedMultiplier = m_fPreFreezeSpeedMul;
                RemoveLastIcecube(false);
                RemoveLastIcecube(false);

                if (m_Death != null && m_Death.GetAnimator() != null)
                {
                    m_Death.GetAnimator().speed = 1.0f;
                }
                break;
        }

    }

    /// <summary>
    /// Update at the same rate
    /// </summary>
    public override void Update()
    {
        switch (m_FreezeState)
        {
            case eFreezeState.FREEZE_FREEZING:
                float fCurrentVelocity = 0.0f;
                m_FreezeStateTimer += Time.deltaTime;

                // A linear ramp from the start multiplier to 0.1 over 0.3 seconds; starting from
                // 1.0, at 0.15 seconds this gives 1.0 + 0.5 * (0.1 - 1.0) = 0.55.
                m_fSpeedMultiplier = m_fStartFreezeSpeedMul + (m_FreezeStateTimer / 0.3f) * (0.1f - m_fStartFreezeSpeedMul);

                if (m_FreezeStateTimer > 0.3f)
                {
                    // Clamps the end of the ramp exactly, since the timer overshoots 0.3 by part
                    // of a frame.
                    m_fSpeedMultiplier = 0.1f;
                    SetFreezeState(eFreezeState.FREEZE_ON);
                }

                if (m_Death != null && m_Death.GetAnimator() != null)
                {
                    // The death animator never runs faster than normal speed.
                    m_Death.GetAnimator().speed = Mathf.Min(m_fSpeedMultiplier, 1.0f);
                }
                break;
            case eFreezeState.FREEZE_ON:
                fCurrentVelocity = 0.0f;
                m_FreezeStateTimer += Time.deltaTime;
                // The hold length is checked first, so the thaw starts on time whatever the ramp
                // is doing.
                if (m_FreezeStateTimer > cMasterManager.GetInstance().m_WeaponManager.m_PopsicleFreezeTime)
                {
                    SetFreezeState(eFreezeState.FREEZE_THAWING);
                }
                else if (m_FreezeStateTimer > 0.3f)
                {
                    m_fSpeedMultiplier = 0.1f;
                }
                else
                {
                    // When FREEZE_ON is entered mid-ramp by another hit, the speed keeps ramping
                    // from where it was down to 0.1.
                    m_fSpeedMultiplier = m_fStartFreezeSpeedMul + (m_FreezeStateTimer / 0.3f) * (0.1f - m_fStartFreezeSpeedMul);
                }

                if (m_Death != null && m_Death.GetAnimator() != null)
                {
                    m_Death.GetAnimator().speed = 0.1f;
                }
                break;
            case eFreezeState.FREEZE_THAWING:
                fCurrentVelocity = 0.0f;
                m_fSpeedMultiplier = Mathf.SmoothDamp(m_fSpeedMultiplier, m_fPreFreezeSpeedMul, ref fCurrentVelocity, 0.5f);
                m_FreezeStateTimer += Time.deltaTime;

                // A linear ramp back to the pre-freeze speed over 0.5 seconds; from 0.1 to 1.0, at
                // 0.25 seconds this gives 0.55.
                m_fSpeedMultiplier = m_fStartFreezeSpeedMul + (m_FreezeStateTimer / 0.5f) * (m_fPreFreezeSpeedMul - m_fStartFreezeSpeedMul);

                if (m_FreezeStateTimer > 0.5f)
                {
                    SetFreezeState(eFreezeState.FREEZE_OFF);
                    // The weapon only starts again if the enemy survived the freeze.
                    if (IsDead() == false && m_Weapon != null)
                    {
                        m_Weapon.Fire(0);
                    }
                }

                if (m_Death != null && m_Death.GetAnimator() != null)
                {
                    m_Death.GetAnimator().speed = Mathf.Min(m_fSpeedMultiplier, 1.0f);
                }
                break;

        }

        // check if we exist any more, if not call finish and deactivate the parent
        if (m_Enemy == null || m_Enemy.activeInHierarchy == false)
        {
            // The enemy object is gone or inactive, so this behaviour ends and the base update is
            // skipped.
            Finish();
            return;
        }



        // let the base do it's jibberjabber
        base.Update();
    }



    /// <summary>
    /// Spawns the object at this spawner
    /// </summary>
    public override bool Spawn(cEnemyBehaviourSpawner Spawner)
    {
        if (base.Spawn(Spawner) == true)
        {
            // Clears any cubes left from an earlier use of this behaviour before the new enemy
            // appears.
            RemoveLastIcecube(false);
            RemoveLastIcecube(false);
            // spawn the enemy
            m_Enemy = cMasterManager.GetInstance().m_EnemyManager.GetEnemy(m_EnemyTemplate);
            if (m_Enemy == null)
            {
                // Returning false here makes the calling set end its spawning.
                return false;
            }

            // parent the enemy
            m_Enemy.transform.SetParent(this.transform, false);
            m_Enemy.SetActive(true);

            // and grab the enemy character component for updating logic
            m_Character = m_Enemy.GetComponent<cCharacter>();

            // and its weapon component to figure out when it's firing
            m_Weapon = m_Enemy.GetComponent<cWeapon>();

            // Provides the death animation, hit reactions and the dead state that IsDead reads.
            m_Death = m_Enemy.GetComponent<cObjectDeath>();

            m_EnemyScore = m_Enemy.GetComponent<cEnemyScore>();
            m_EnemyType = m_Enemy.GetComponent<cEnemyType>();

            m_fRotationSpeed = Random.Range(m_RotationSpeed.x, m_RotationSpeed.y);
            m_fSpeedMultiplier = 1.0f;

            m_LightningFlash = null;

            if (m_Weapon != null)
            {
                m_Weapon.SetOverrideFireRate(Random.Range(m_OverrideEnemyFireRate.x, m_OverrideEnemyFireRate.y));

                m_Weapon.SetOverrideProjectileSpeedMultiplier(m_ProjectileSpeedMultiplier);
                m_Weapon.SetType(m_WeaponType, 0);
                m_Weapon.Fire(1.0f);
            }
            
            // The baseline that a later thaw returns to.
            m_fPreFreezeSpeedMul = m_fSpeedMultiplier;
            m_FreezeState = eFreezeState.FREEZE_OFF;

            if (m_Death != null && m_Death.GetAnimator() != null)
            {
                m_Death.GetAnimator().speed = 1.0f;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Damage counts only when the base accepts it and TakesDamage allows it; with health 3, three
    /// hits of 1 kill on the third, while the first two play the hit reaction.
    /// </summary>
    public override bool Damage(int Damage)
    {
        if (base.Damage(Damage) == true)
        {
            if (TakesDamage() == true)
            {
                m_Damage += Damage;

                // The IsDead check stops a second Kill while the death animation plays.
                if (m_Damage >= m_Health && IsDead() == false)
                {
                    Kill();
                }
                else if (m_Death != null)
                {
                    m_Death.Hit();
                }
            }

            return true;
        }

        return false;
    }

    public override bool Kill()
    {
        // The base runs first, and the IsDead check below then decides whether this kill is new.
        base.Kill();

        if (TakesDamage() == true && IsDead() == false)
        {

            // play the death (animation)
            if (m_Death != null)
            {
                m_Death.Kill();
            }
            else
            {
                // Without a death component there is no animation to wait for, so the enemy ends
                // at once.
                Finish();
            }

            // cease firing
            if (m_Weapon != null)
            {
                m_Weapon.CeaseFire();
            }

            // Starts the current cube thawing so it does not stay on a dead enemy.
            RemoveLastIcecube(true);

            // increment score
            cMasterManager.GetInstance().m_GameManager.IncrementScore((m_EnemyScore != null ? m_EnemyScore.m_Score : m_Health) * cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier);
                
            // play enemy destruction
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.ENEMY_DESTROYED, null, true);

            // notify our parent
            if (m_Spawner != null) 
            {
                // Lets the set count this enemy as done and close once it has no instances left
                // and its timer has stopped.
                m_Spawner.OnEnemyFinished(this);
            }

            // shake the camera
            cCameraShake oShake = cMasterManager.GetInstance().m_EnvironmentManager.m_Camera.GetComponent<cCameraShake>();
            oShake.Shake(cCameraShake.eType.ENEMY_DEATH);

            // roll for currency drop
            if (Random.Range(0.0f, 1.0f) < m_DropCurrencyChance)
            {
                // The roll is uniform from 0 to 1, so a chance of 0.25 drops currency on about one
                // kill in four.
                cCurrencyObject oCurrencyObject = cMasterManager.GetInstance().m_CurrencyManager.GetCurrencyObject(m_DropCurrency);
                if (oCurrencyObject != null)
                {
                    oCurrencyObject.Spawn(this.transform.position);
                }
            }

            return true;
        }

        return false;
    }

    public override void Finish()
    {
        // The spawner is told first, before the enemy object is detached.
        if (m_Spawner != null)
        {
            m_Spawner.OnEnemyFinished(this);
        }

        RemoveLastIcecube(false);
        RemoveLastIcecube(false);

        if (m_Enemy != null)
        {
            // Moved under the enemy manager so it no longer follows this behaviour, then
            // deactivated for later reuse.
            m_Enemy.transform.SetParent(cMasterManager.GetInstance().m_EnemyManager.transform, false);
            m_Enemy.SetActive(false);
            m_Enemy = null;
        }

        if (m_LightningFlash != null)
        {
            // The flash is pooled and may have moved elsewhere, so it is only hidden while still
            // attached here.
            if (m_LightningFlash.transform.parent == this.transform ||
                (m_Character.m_AttachPoint != null && m_LightningFlash.transform.parent == m_Character.m_AttachPoint.transform))
            {
                m_LightningFlash.SetActive(false);
            }
        }

        base.Finish();
    }

    public override bool IsDead()
    {
        bool bResult = base.IsDead();

        // Dead once the death component has passed its hit state, even if the base does not yet
        // say so; the check compares the enum's underlying order.
        if (m_Death != null && m_Death.GetState() > cObjectDeath.eState.STATE_HIT)
        {
            bResult = true;
        }

        return bResult;
    }
}
