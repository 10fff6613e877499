/*
 * Holds a waypoint set in screen fractions, with per-axis easing, an end delay, a deviation curve
 * and optional homing. CalculatePosition converts it to a world position and caches that as the
 * original, and Restart returns to it. Update steers homing points toward the player. The static
 * GetPercentageForMovement maps linear progress to eased progress for either direction.
 */
using System;
using UnityEngine;

[Serializable]
public class cEnemyBehaviourPoint
{
	public cEnemyBehaviourPoint()
	{
	}

	/// <summary>
	/// Curve keys are added one by one, so the copy does not share curves with the source. The
	/// world position and travel time are not copied, so they must be set later with
	/// CalculatePosition and SetTravelTime.
	/// </summary>
	public cEnemyBehaviourPoint(cEnemyBehaviourPoint copy)
	{
		if (copy != null)
		{
			this.m_ScreenPosition = copy.m_ScreenPosition;
			this.m_MovementX = copy.m_MovementX;
			this.m_MovementY = copy.m_MovementY;
			this.m_DelayAtEnd = copy.m_DelayAtEnd;
			this.m_EndPointType = copy.m_EndPointType;
			this.m_HomingStrength = copy.m_HomingStrength;
			for (int i = 0; i < copy.m_CurveX.length; i++)
			{
				this.m_CurveX.AddKey(copy.m_CurveX.keys[i]);
			}
			for (int j = 0; j < copy.m_CurveY.length; j++)
			{
				this.m_CurveY.AddKey(copy.m_CurveY.keys[j]);
			}
			for (int k = 0; k < copy.m_Deviation.length; k++)
			{
				this.m_Deviation.AddKey(copy.m_Deviation.keys[k]);
			}
		}
	}

	public void Restart()
	{
		this.m_Position = this.m_OriginalPosition;
		this.m_bHoming = true;
	}

	/// <summary>
	/// For example, a screen position of (0.5, 1) on a 1920×1080 screen becomes pixel (960, 1080)
	/// before conversion.
	/// </summary>
	public void CalculatePosition()
	{
		Vector2 screenPosition = new Vector2(this.m_ScreenPosition.x * (float)Screen.width, this.m_ScreenPosition.y * (float)Screen.height);
		this.m_Position = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(screenPosition);
		this.m_OriginalPosition = this.m_Position;
	}

	public Vector3 GetOriginalPosition()
	{
		return this.m_OriginalPosition;
	}

	public Vector3 GetPosition()
	{
		return this.m_Position;
	}

	public float GetTravelTime()
	{
		return this.m_fTravelTime;
	}

	public void SetTravelTime(float fTime)
	{
		this.m_fTravelTime = fTime;
	}

	/// <summary>
	/// Homing runs while the enemy is more than 1 unit past the player in Z. Once that fails, it
	/// stays off until Restart, and the last target is kept. The target lies toward the player at
	/// the remaining share of the segment length. For example, with a length of 10 and progress
	/// 0.25, it is 7.5 units away.
	/// </summary>
	public void Update(Vector3 From, Vector3 EnemyPosition, float fPercentage, float fSpeedMultiplier)
	{
		if (this.m_EndPointType == cEnemyBehaviourPoint.eEndPointType.HOMING)
		{
			Vector3 playerPosition = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.transform.position;
			if (EnemyPosition.z - playerPosition.z > 1f && this.m_bHoming)
			{
				float fDistance = Vector3.Distance(From, this.m_OriginalPosition);
				this.m_HomingPosition = playerPosition - EnemyPosition;
				this.m_HomingPosition.Normalize();
				this.m_HomingPosition *= fDistance * (1f - fPercentage);
				this.m_HomingPosition += EnemyPosition;
			}
			else
			{
				this.m_bHoming = false;
			}
			Vector3 velocity = Vector3.zero;
			// A fresh zero velocity is passed each call, and a higher speed multiplier shortens
			// the smoothing time.
			this.m_Position = Vector3.SmoothDamp(this.m_Position, this.m_HomingPosition, ref velocity, this.m_HomingStrength / fSpeedMultiplier);
		}
	}

	/// <summary>
	/// Going backwards swaps SQUARE and INVERSE_SQUARE. At 0.5, SQUARE gives 0.25, INVERSE_SQUARE
	/// 0.75 and SMOOTH_STEP 0.5, while LINEAR is unchanged.
	/// </summary>
	public static float GetPercentageForMovement(float fPercentage, cEnemyBehaviourPoint.eMovementType Movement, AnimationCurve Curve, bool bForwards)
	{
		if (!bForwards)
		{
			if (Movement == cEnemyBehaviourPoint.eMovementType.SQUARE)
			{
				Movement = cEnemyBehaviourPoint.eMovementType.INVERSE_SQUARE;
			}
			else if (Movement == cEnemyBehaviourPoint.eMovementType.INVERSE_SQUARE)
			{
				Movement = cEnemyBehaviourPoint.eMovementType.SQUARE;
			}
		}
		switch (Movement)
		{
		case cEnemyBehaviourPoint.eMovementType.SQUARE:
			fPercentage *= fPercentage;
			break;
		case cEnemyBehaviourPoint.eMovementType.INVERSE_SQUARE:
			fPercentage = 1f - (1f - fPercentage) * (1f - fPercentage);
			break;
		case cEnemyBehaviourPoint.eMovementType.SMOOTH_STEP:
			fPercentage = Mathf.SmoothStep(0f, 1f, fPercentage);
			break;
		case cEnemyBehaviourPoint.eMovementType.CURVE:
			// Progress is scaled to the curve's last key time. An empty curve leaves it linear.
			if (Curve != null && Curve.length > 0)
			{
				float endTime = Curve.keys[Curve.length - 1].time;
				float curveTime = fPercentage * endTime;
				fPercentage = Curve.Evaluate(curveTime);
			}
			break;
		}
		return fPercentage;
	}

	public cEnemyBehaviourPoint.eMovementType m_MovementX;

	public cEnemyBehaviourPoint.eMovementType m_MovementY;

	public float m_DelayAtEnd;

	public cEnemyBehaviourPoint.eEndPointType m_EndPointType;

	public Vector2 m_ScreenPosition;

	public AnimationCurve m_CurveX = new AnimationCurve();

	public AnimationCurve m_CurveY = new AnimationCurve();

	public AnimationCurve m_Deviation = new AnimationCurve();

	/// <summary>
	/// Smoothing time in seconds for moving toward the homing target.
	/// </summary>
	public float m_HomingStrength = 0.3f;

	private Vector3 m_Position;

	private Vector3 m_OriginalPosition;

	private Vector3 m_HomingPosition;

	private float m_fTravelTime;

	private bool m_bHoming = true;

	public enum eEndPointType
	{
		STATIC,
		HOMING
	}

	public enum eMovementType
	{
		LINEAR,
		SQUARE,
		INVERSE_SQUARE,
		SMOOTH_STEP,
		CURVE
	}
}
