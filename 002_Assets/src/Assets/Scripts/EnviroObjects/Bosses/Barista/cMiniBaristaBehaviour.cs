/*
 * Drives one mini barista in the barista boss fight: on spawn it links to the battle, finds its
 * Animator and sets up a homing weapon that shoots only when Fire is called. It pauses at path
 * points 1 and 3, reports that it takes no damage, exits when the battle reaches PHASE_3, and
 * passes its hits on to the boss.
 */
using UnityEngine;

public class cMiniBaristaBehaviour : cBossChildBehaviour, IWeaponListener
{
    private cBaristaBossBattle m_BaristaBattle;
    private Animator m_Animator;

    private bool m_bPause;

    public override void Update()
    {
        base.Update();

        // Completes a pause requested in OnNextPoint one frame later by setting the timer to -1.
        if (m_bPause)
        {
            m_fTimer = -1.0f;
            m_bPause = false;
        }
    }

    public override bool Spawn(cEnemyBehaviourSpawner Spawner)
    {
        base.Spawn(Spawner);

        m_BaristaBattle = m_Battle as cBaristaBossBattle;

        m_Animator = m_Enemy.GetComponentInChildren<Animator>();

        if (m_Weapon != null)
        {
            m_Weapon.SetListener(this);
            m_Weapon.SetType(cWeaponManager.eWeapons.HOMING_SHOT, 0.0f);
        }

        m_bPause = false;

        return true;
    }

    public override bool Damage(int Damage)
    {
        if (base.Damage(Damage))
        {
            if (m_Death != null)
            {
                m_Death.Hit();
                // Each hit on a mini costs the boss one point of damage.
                m_Battle.GetBossBehaviour().Damage(1);
            }

            return true;
        }

        return false;
    }

    public override bool TakesDamage()
    {
        return false;
    }

    protected override void OnNextPoint(int Index)
    {
        if (!m_bExiting)
        {
            if (Index == 1 || Index == 3)
            {
                m_fTimer = 0.0f;
                m_bPause = true;

                if (m_Battle.GetPhase() > cBossBattle.ePhases.ENTERING)
                {
                    TriggerAnimation("RUN");
                }
            }
        }
    }

    public override void OnPhaseChange(cBossBattle.ePhases Phase)
    {
        base.OnPhaseChange(Phase);

        switch (Phase)
        {
            case cBossBattle.ePhases.PHASE_3:
                {
                    this.Exit();
                } break;
        }
    }

    public void OnWeaponFire(cProjectile projectile)
    {
        if (m_Weapon != null)
        {
            // Stops the weapon right after a projectile is fired.
            m_Weapon.CeaseFire();
        }
    }

    public void OnWeaponExpire(cWeapon weapon)
    {
    }

    public void OnWeaponIndicatorTime()
    {
    }

    public void Fire()
    {
        if (m_Weapon != null)
        {
            m_Weapon.Fire(0.0f);
        }
    }

    public override void Exit()
    {
        base.Exit();

        m_bPause = false;

        // Flee left if too slow
        float fSpeed = m_Velocity.magnitude;

        // Slow minis, e.g. speed 3, get their target x set back to the start x and run that way.
        if (fSpeed <= 4.0f)
        {
            m_To.x = m_From.x;
            TriggerAnimation("RUN");
        }
    }

    public void TriggerAnimation(string trigger)
    {
        // m_Animator is found in Spawn, so this needs Spawn to have run.
        m_Animator.SetTrigger(trigger);
    }

    public override float GetExitSpeed()
    {
        return float.MaxValue;
    }
}
