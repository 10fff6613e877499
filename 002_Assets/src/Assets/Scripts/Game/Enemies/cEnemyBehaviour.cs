/*
 * Moves an enemy along a chain of waypoints, interpolating X and Z separately with each point's
 * easing and adding sideways offsets from deviation curves. Awake turns the points into world
 * positions and splits m_TravelTime across the segments. Spawn resets the per-run state,
 * reactivates the object and sets up the first segment. Each Update advances a timer through the
 * current segment's travel time plus delay, then calls IncrementPoint, which applies the end
 * action and uses SetupNextPoint to load the next segment. Exit swaps in the exit point, and
 * Finish deactivates the object, which IsDead reads as death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cEnemyBehaviour : MonoBehaviour
{
	/// <summary>
	/// Each segment's time is its share of the path length times m_TravelTime, stored on its start
	/// point. For example, segments of 3 and 1 units with m_TravelTime 8 get 6 and 2 seconds. The
	/// last point gets no time here.
	/// </summary>
	public virtual void Awake()
	{
		// The exit point needs a world position too, because Exit reads it.
		this.m_ExitPoint.CalculatePosition();
		for (int i = 0; i < this.m_Points.Count; i++)
		{
			this.m_Points[i].CalculatePosition();
		}
		for (int j = 0; j < this.m_Points.Count - 1; j++)
		{
			cEnemyBehaviourPoint startPoint = this.m_Points[j];
			cEnemyBehaviourPoint endPoint = this.m_Points[j + 1];
			Vector3 offset = endPoint.GetPosition() - startPoint.GetPosition();
			this.m_fTotalDistance += offset.magnitude;
		}
		for (int k = 0; k < this.m_Points.Count - 1; k++)
		{
			cEnemyBehaviourPoint startPoint = this.m_Points[k];
			cEnemyBehaviourPoint endPoint = this.m_Points[k + 1];
			Vector3 offset = endPoint.GetPosition() - startPoint.GetPosition();
			float fraction = offset.magnitude / this.m_fTotalDistance;
			startPoint.SetTravelTime(fraction * this.m_TravelTime);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}

	public virtual void Update()
	{
		// A dead enemy keeps drifting at its last measured velocity when the subclass allows it,
		// and skips all path logic.
		if (this.IsDead())
		{
			if (this.ShouldMoveWhenDead())
			{
				base.transform.localPosition += this.m_Velocity * Time.deltaTime;
			}
			return;
		}
		// Stopping here on a zero-length frame also avoids dividing by zero when velocity is
		// measured below.
		if (Time.deltaTime == 0f)
		{
			return;
		}
		// A negative timer means stopped, so the enemy holds still, though rotation below still
		// runs.
		if (this.m_fTimer <= this.m_fTotalTime && this.m_fTimer >= 0f)
		{
			this.m_fTimer += Time.deltaTime * this.m_fSpeedMultiplier;
			if (this.m_fTimer >= this.m_fTotalTime)
			{
				// The overshoot carries into the next segment, so no time is lost between
				// segments.
				this.m_fTimer -= this.m_fTotalTime;
				if (this.m_bExiting)
				{
					this.Finish();
				}
				else
				{
					this.IncrementPoint();
				}
			}
			else if (this.m_fTimer <= this.m_fTravelTime)
			{
				if (this.m_bMovingForwards)
				{
					this.m_fDeviationTimer += Time.deltaTime * this.m_fSpeedMultiplier;
				}
				else
				{
					this.m_fDeviationTimer -= Time.deltaTime * this.m_fSpeedMultiplier;
				}
			}
			// Finish or a STOP in IncrementPoint may have just ended movement this frame.
			if (!this.IsDead() && this.m_fTimer >= 0f)
			{
				// Once travel time has passed, progress clamps at 1, so the enemy waits at the
				// target for the delay.
				float fProgress = Mathf.Min(this.m_fTimer / this.m_fTravelTime, 1f);
				float fPercentageX;
				float fPercentageY = 0f;
				if (this.m_bExiting)
				{
					if (this.m_bCalculatedExit)
					{
						// A calculated exit is a straight line, so linear easing is forced.
						fPercentageX = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, cEnemyBehaviourPoint.eMovementType.LINEAR, this.m_NextPoint.m_CurveX, true);
						fPercentageY = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, cEnemyBehaviourPoint.eMovementType.LINEAR, this.m_NextPoint.m_CurveY, true);
					}
					else
					{
						fPercentageX = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, this.m_NextPoint.m_MovementX, this.m_NextPoint.m_CurveX, true);
						fPercentageY = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, this.m_NextPoint.m_MovementY, this.m_NextPoint.m_CurveY, true);
					}
				}
				else
				{
					if (this.m_bMovingForwards)
					{
						fPercentageX = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, this.m_CurrentPoint.m_MovementX, this.m_CurrentPoint.m_CurveX, true);
						fPercentageY = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, this.m_CurrentPoint.m_MovementY, this.m_CurrentPoint.m_CurveY, true);
					}
					else
					{
						// Going backwards uses the easing of the lower-index point with square
						// types swapped, and progress is flipped so deviation and homing see the
						// position along the segment's forward direction.
						fPercentageX = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, this.m_NextPoint.m_MovementX, this.m_NextPoint.m_CurveX, false);
						fPercentageY = cEnemyBehaviourPoint.GetPercentageForMovement(fProgress, this.m_NextPoint.m_MovementY, this.m_NextPoint.m_CurveY, false);
						fProgress = 1f - fProgress;
					}
					// Homing points move their target each frame, so m_To is refreshed from them.
					if (this.ShouldUpdateNextPoint())
					{
						this.m_NextPoint.Update(this.m_From, base.transform.position, fProgress, this.m_fSpeedMultiplier);
						this.m_To = this.m_NextPoint.GetPosition();
					}
				}
				float x = Mathf.Lerp(this.m_From.x, this.m_To.x, fPercentageX);
				float z = Mathf.Lerp(this.m_From.z, this.m_To.z, fPercentageY);
				Vector3 position = new Vector3(x, base.transform.localPosition.y, z);
				// The deviation is only added to the shown position. Velocity and
				// m_PreviousPosition follow the undeviated path.
				Vector3 deviatedPosition = position + this.GetDeviation(fProgress, position);
				base.transform.localPosition = deviatedPosition;
				// Exit and the dead drift both rely on this velocity.
				this.m_Velocity = (position - this.m_PreviousPosition) / Time.deltaTime;
				this.m_PreviousPosition = position;
			}
		}
		if (this.m_fRotationSpeed != 0f && this.IsOnScreen())
		{
			// m_fRotationSpeed is in turns per second. It is converted to degrees and applied only
			// while on screen.
			base.transform.localEulerAngles = new Vector3(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y + this.m_fRotationSpeed * 360f * Time.deltaTime * this.m_fSpeedMultiplier, base.transform.localEulerAngles.z);
		}
	}

	/// <summary>
	/// SetupNextPoint sets m_From from point 0, and the enemy is placed there. With an empty
	/// m_Deviations list, the previous journey curve is kept.
	/// </summary>
	public virtual bool Spawn(cEnemyBehaviourSpawner Spawner)
	{
		this.m_Spawner = Spawner;
		this.m_fRotationSpeed = 0f;
		this.m_fSpeedMultiplier = 1f;
		this.m_fTimer = 0f;
		this.m_fDeviationTimer = 0f;
		this.m_Damage = 0;
		this.m_PointIndex = 0;
		this.m_bMovingForwards = true;
		this.m_bExiting = false;
		this.m_Velocity = Vector3.zero;
		this.SetupNextPoint();
		base.transform.localEulerAngles = new Vector3(0f, this.m_StartRotation, 0f);
		base.transform.localPosition = this.m_From;
		base.gameObject.SetActive(true);
		if (this.m_Deviations.Count > 0)
		{
			this.m_JourneyDeviation = this.m_Deviations[UnityEngine.Random.Range(0, this.m_Deviations.Count)];
		}
		return true;
	}

	/// <summary>
	/// m_PreviousPosition is set too, so the first velocity is measured from the new start.
	/// </summary>
	public virtual void Spawn(cEnemyBehaviourSpawner Spawner, Vector3 From)
	{
		this.Spawn(Spawner);
		this.m_From = From;
		base.transform.localPosition = this.m_From;
		this.m_PreviousPosition = this.m_From;
	}

	/// <summary>
	/// Returns whether the enemy is strictly inside the screen, with the position scaled to
	/// fractions of 0 to 1 of its width and height. The base does not use the amount.
	/// </summary>
	public virtual bool Damage(int Damage)
	{
		Vector2 screenPosition = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(base.transform.position);
		screenPosition.x /= (float)Screen.width;
		screenPosition.y /= (float)Screen.height;
		return screenPosition.x > 0f && screenPosition.x < 1f && screenPosition.y > 0f && screenPosition.y < 1f;
	}

	public virtual bool TakesDamage()
	{
		return true;
	}

	public bool IsExiting()
	{
		return this.m_bExiting;
	}

	public virtual bool Kill()
	{
		return true;
	}

	/// <summary>
	/// A fast-moving enemy keeps flying in its current direction, while a slow one eases to
	/// m_ExitPoint over m_StoppedExitTime. For example, velocity (5,0,0) gives speed 5, which beats
	/// the exit speed of 4. It heads right for the distance from m_From to m_Right, say 10 units,
	/// giving 2 seconds of travel.
	/// </summary>
	public virtual void Exit()
	{
		if (!this.CanExit())
		{
			return;
		}
		this.m_fTimer = 0f;
		this.m_bExiting = true;
		this.m_bMovingForwards = true;
		this.m_NextPoint = this.m_ExitPoint;
		this.m_NextPoint.Restart();
		this.m_PointToPointDeviation = this.m_NextPoint.m_Deviation;
		this.m_From = base.transform.localPosition;
		float fSpeed = this.m_Velocity.magnitude;
		if (fSpeed > this.GetExitSpeed())
		{
			this.m_bCalculatedExit = true;
			Vector3 left = cMasterManager.GetInstance().m_EnvironmentManager.m_Left;
			Vector3 right = cMasterManager.GetInstance().m_EnvironmentManager.m_Right;
			Vector3 top = cMasterManager.GetInstance().m_EnvironmentManager.m_Top;
			Vector3 bottom = cMasterManager.GetInstance().m_EnvironmentManager.m_Bottom;
			float fDistance = 0f;
			// The dominant velocity axis picks which screen edge sets the distance.
			if (Mathf.Abs(this.m_Velocity.x) > Mathf.Abs(this.m_Velocity.z))
			{
				if (this.m_Velocity.x > 0f)
				{
					fDistance = (right - this.m_From).magnitude;
				}
				else
				{
					fDistance = (this.m_From - left).magnitude;
				}
			}
			else if (this.m_Velocity.z > 0f)
			{
				fDistance = (top - this.m_From).magnitude;
			}
			else
			{
				fDistance = (this.m_From - bottom).magnitude;
			}
			this.m_To = this.m_From + Vector3.Normalize(this.m_Velocity) * fDistance;
			this.m_fTravelTime = (this.m_From - this.m_To).magnitude / fSpeed;
		}
		else
		{
			this.m_bCalculatedExit = false;
			this.m_To = this.m_NextPoint.GetPosition();
			this.m_fTravelTime = this.m_StoppedExitTime;
		}
		// An exit has no end delay, so when the timer passes this total, Update calls Finish.
		this.m_fTotalTime = this.m_fTravelTime;
	}

	public virtual bool CanExit()
	{
		return !this.m_bExiting && !this.IsDead();
	}

	public virtual void Finish()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Any inactive state counts, including a deactivated parent.
	/// </summary>
	public virtual bool IsDead()
	{
		return !base.gameObject.activeInHierarchy;
	}

	public virtual bool ShouldMoveWhenDead()
	{
		return true;
	}

	public bool IsOnScreen()
	{
		Vector2 screenPosition = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(base.transform.position);
		return screenPosition.x >= 0f && screenPosition.x <= (float)Screen.width && screenPosition.y >= 0f && screenPosition.y <= (float)Screen.height;
	}

	public virtual bool IsBossBehaviour()
	{
		return false;
	}

	/// <summary>
	/// Clearing a negative timer lets Update advance the segment state it already holds.
	/// </summary>
	public virtual void Resume()
	{
		this.m_fTimer = 0f;
	}

	public bool IsStopped()
	{
		return this.m_fTimer < 0f;
	}

	public int GetDamage()
	{
		return this.m_Damage;
	}

	/// <summary>
	/// Called when a segment's travel time plus delay has run out. The index only reaches Count - 1
	/// while moving forwards. OnNextPoint is called even after DESTROY or STOP.
	/// </summary>
	protected virtual void IncrementPoint()
	{
		if (this.m_bMovingForwards)
		{
			this.m_PointIndex++;
		}
		else
		{
			this.m_PointIndex--;
		}
		bool bSetupNextPoint = true;
		if (this.m_PointIndex == this.m_Points.Count - 1)
		{
			cEnemyBehaviour.eEndActions endAction = this.m_EndAction;
			if (endAction != cEnemyBehaviour.eEndActions.DESTROY)
			{
				if (endAction != cEnemyBehaviour.eEndActions.STOP)
				{
					if (endAction != cEnemyBehaviour.eEndActions.LOOP)
					{
						if (endAction == cEnemyBehaviour.eEndActions.BOUNCE)
						{
							this.m_bMovingForwards = false;
						}
					}
					else
					{
						// With m_LoopPoint 1 the index becomes 0, so the next segment runs from
						// point 0 to point 1.
						this.m_PointIndex = this.m_LoopPoint - 1;
					}
				}
				else
				{
					this.m_Velocity = Vector3.zero;
					// A negative timer freezes Update until Resume clears it.
					this.m_fTimer = -1f;
					bSetupNextPoint = false;
					this.OnStop();
				}
			}
			else
			{
				this.Finish();
				bSetupNextPoint = false;
			}
		}
		else if (this.m_EndAction == cEnemyBehaviour.eEndActions.BOUNCE && this.m_PointIndex == this.m_LoopPoint - 1)
		{
			this.m_bMovingForwards = true;
		}
		if (bSetupNextPoint)
		{
			this.SetupNextPoint();
		}
		this.OnNextPoint(this.m_PointIndex);
	}

	/// <summary>
	/// Reads the points at m_PointIndex and its neighbour in the current direction, so the index
	/// must keep that neighbour in range.
	/// </summary>
	protected virtual void SetupNextPoint()
	{
		this.m_CurrentPoint = this.m_Points[this.m_PointIndex];
		if (this.m_bMovingForwards)
		{
			this.m_NextPoint = this.m_Points[this.m_PointIndex + 1];
			this.m_PointToPointDeviation = this.m_CurrentPoint.m_Deviation;
			this.m_fTravelTime = this.m_CurrentPoint.GetTravelTime();
			this.m_fDelayTime = this.m_CurrentPoint.m_DelayAtEnd;
		}
		else
		{
			// Going backwards, the segment's time, delay and deviation belong to its lower-index
			// point.
			this.m_NextPoint = this.m_Points[this.m_PointIndex - 1];
			this.m_PointToPointDeviation = this.m_NextPoint.m_Deviation;
			this.m_fTravelTime = this.m_NextPoint.GetTravelTime();
			this.m_fDelayTime = this.m_NextPoint.m_DelayAtEnd;
		}
		// Restart puts any homing point back at its original position before the segment starts.
		this.m_CurrentPoint.Restart();
		this.m_NextPoint.Restart();
		this.m_From = this.m_CurrentPoint.GetPosition();
		this.m_To = this.m_NextPoint.GetPosition();
		this.m_fTotalTime = this.m_fTravelTime + this.m_fDelayTime;
	}

	/// <summary>
	/// Adds a journey curve, read at the deviation timer in seconds, and a segment curve, stretched
	/// so fPercentage 0 to 1 spans its keys. Curves with one key or none are ignored. The sum is a
	/// sideways offset turned to lie across the travel direction.
	/// </summary>
	protected Vector3 GetDeviation(float fPercentage, Vector3 NextPosition)
	{
		Vector2 deviation = Vector2.zero;
		if (this.m_JourneyDeviation != null && this.m_JourneyDeviation.length > 1)
		{
			deviation.y += this.m_JourneyDeviation.Evaluate(this.m_fDeviationTimer);
		}
		if (this.m_PointToPointDeviation != null && this.m_PointToPointDeviation.length > 1)
		{
			float fTime = this.m_PointToPointDeviation.keys[this.m_PointToPointDeviation.length - 1].time * fPercentage;
			deviation.y += this.m_PointToPointDeviation.Evaluate(fTime);
		}
		if (deviation != Vector2.zero)
		{
			Vector3 direction = NextPosition - this.m_PreviousPosition;
			float fAngle = Mathf.Atan2(direction.z, direction.x);
			if (!this.m_bMovingForwards)
			{
				// Flipping the heading keeps the offset on the same world side when the path is
				// retraced.
				fAngle -= Mathf.PI;
			}
			float fSin = Mathf.Sin(fAngle);
			float fCos = Mathf.Cos(-fAngle);
			// x is always zero here, so this gives (-sin a·y, 0, cos a·y). Moving along +X, the
			// offset goes along +Z.
			return new Vector3(fCos * deviation.x - fSin * deviation.y, 0f, fSin * deviation.x + fCos * deviation.y);
		}
		return Vector3.zero;
	}

	protected virtual void OnStop()
	{
	}

	protected virtual void OnNextPoint(int Index)
	{
	}

	public virtual bool ShouldUpdateNextPoint()
	{
		return true;
	}

	/// <summary>
	/// Speed, in world units per second, above which Exit continues in a straight line.
	/// </summary>
	public virtual float GetExitSpeed()
	{
		return 4f;
	}

	/// <summary>
	/// Seconds for the whole forward path, split across segments in Awake.
	/// </summary>
	public float m_TravelTime;

	public float m_StoppedExitTime;

	public float m_StartRotation;

	public List<AnimationCurve> m_Deviations = new List<AnimationCurve>();

	public cEnemyBehaviour.eEndActions m_EndAction;

	/// <summary>
	/// Used by LOOP as the restart point and by BOUNCE as the turn-back point.
	/// </summary>
	public int m_LoopPoint;

	public List<cEnemyBehaviourPoint> m_Points = new List<cEnemyBehaviourPoint>();

	public cEnemyBehaviourPoint m_ExitPoint = new cEnemyBehaviourPoint();

	protected cEnemyBehaviourSpawner m_Spawner;

	protected float m_fTravelTime;

	protected float m_fDelayTime;

	/// <summary>
	/// Travel time plus the end delay. Update hands over to the next segment or to Finish when the
	/// timer reaches this.
	/// </summary>
	protected float m_fTotalTime;

	/// <summary>
	/// Seconds into the current segment, negative while stopped.
	/// </summary>
	protected float m_fTimer;

	protected float m_fDeviationTimer;

	protected float m_fTotalDistance;

	protected float m_fRotationSpeed;

	/// <summary>
	/// Scales the timers, rotation and homing smoothing.
	/// </summary>
	protected float m_fSpeedMultiplier = 1f;

	protected int m_PointIndex;

	protected bool m_bMovingForwards = true;

	protected cEnemyBehaviourPoint m_CurrentPoint;

	protected cEnemyBehaviourPoint m_NextPoint;

	protected AnimationCurve m_JourneyDeviation;

	protected AnimationCurve m_PointToPointDeviation;

	protected bool m_bExiting;

	/// <summary>
	/// True when the exit follows the velocity line instead of the exit point.
	/// </summary>
	protected bool m_bCalculatedExit;

	protected Vector3 m_From;

	protected Vector3 m_To;

	protected Vector3 m_PreviousPosition;

	protected Vector3 m_Velocity;

	protected int m_Damage;

	public enum eEndActions
	{
		DESTROY,
		STOP,
		LOOP,
		BOUNCE
	}
}
