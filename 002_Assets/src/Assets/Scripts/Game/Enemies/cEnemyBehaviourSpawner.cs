using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of enemy sets and boss battles: spawns behaviours from its templates over time and tracks the live ones
/// </summary>
public abstract class cEnemyBehaviourSpawner : MonoBehaviour
{
	/// <summary>
	/// The behaviour prefabs this spawner gives out
	/// </summary>
	public List<GameObject> m_BehaviourTemplates = new List<GameObject>();

	/// <summary>
	/// The spawned behaviours that are still alive (or leaving)
	/// </summary>
	protected List<cEnemyBehaviour> m_BehaviourInstances = new List<cEnemyBehaviour>();

	/// <summary>
	/// Time since the last spawn, negative when not spawning
	/// </summary>
	protected float m_fTimer;

	/// <summary>
	/// Time between spawns
	/// </summary>
	protected float m_fEnemySpawnDelay;

	/// <summary>
	/// Idle until spawned
	/// </summary>
	public virtual void Awake()
	{
		m_fTimer = -1.0f;
	}

	public virtual void Update()
	{
		if (m_fTimer >= 0)
		{
			m_fTimer += Time.deltaTime;
			if (m_fTimer >= m_fEnemySpawnDelay)
			{
				cEnemyBehaviour oBehaviour = SpawnBehaviour();
				if (oBehaviour != null)
				{
					m_BehaviourInstances.Add(oBehaviour);
				}
			}
		}
	}

	/// <summary>
	/// Activates the spawner and starts spawning from scratch
	/// </summary>
	public virtual void Spawn()
	{
		m_BehaviourInstances.Clear();
		m_fTimer = 0.0f;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Stops spawning and removes everything spawned
	/// </summary>
	public virtual void Stop()
	{
		StopSpawning();
		for (int i = 0; i < m_BehaviourInstances.Count; i++)
		{
			m_BehaviourInstances[i].gameObject.SetActive(false);
		}
		m_BehaviourInstances.Clear();
	}

	public virtual void StartSpawning()
	{
		m_fTimer = 0.0f;
	}

	public void StopSpawning()
	{
		m_fTimer = -1.0f;
	}

	/// <summary>
	/// Spawns the next behaviour, setting m_fTimer for the next one (or negative when done)
	/// </summary>
	/// <returns> The spawned behaviour </returns>
	public abstract cEnemyBehaviour SpawnBehaviour();

	/// <summary>
	/// A spawned behaviour has died or left
	/// </summary>
	public virtual void OnEnemyFinished(cEnemyBehaviour enemy)
	{
		m_BehaviourInstances.Remove(enemy);
	}

	/// <summary>
	/// Makes the spawned behaviours cease fire
	/// </summary>
	public virtual void StopFiring()
	{
		for (int i = 0; i < m_BehaviourInstances.Count; i++)
		{
			cWeapon[] weapons = m_BehaviourInstances[i].GetComponentsInChildren<cWeapon>();
			for (int j = 0; j < weapons.Length; j++)
			{
				weapons[j].CeaseFire();
			}
		}
	}

	/// <summary>
	/// Sends the oldest spawned behaviours off screen
	/// </summary>
	/// <param name="Count">How many to send, 0 for all</param>
	/// <returns> How many were sent </returns>
	public virtual int ExitSpawned(int Count = 0)
	{
		int Exited = 0;
		for (int i = 0; i < m_BehaviourInstances.Count && (Count == 0 || Exited < Count); i++)
		{
			if (m_BehaviourInstances[i].CanExit())
			{
				m_BehaviourInstances[i].Exit();
				Exited++;
			}
		}
		return Exited;
	}

	/// <summary>
	/// Kills the oldest spawned behaviours
	/// </summary>
	/// <param name="Count">How many to kill, 0 for all</param>
	public void KillSpawned(int Count)
	{
		int Killed = 0;
		cEnemyBehaviour[] oBehaviours = m_BehaviourInstances.ToArray();
		for (int i = 0; i < oBehaviours.Length && (Count == 0 || Killed < Count); i++)
		{
			if (oBehaviours[i].Kill())
			{
				Killed++;
			}
		}
	}

	/// <summary>
	/// How many spawned behaviours are still about
	/// </summary>
	public int GetActiveBehaviours()
	{
		return m_BehaviourInstances.Count;
	}
}
