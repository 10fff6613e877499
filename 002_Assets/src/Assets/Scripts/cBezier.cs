/*
 * Evaluates quadratic and cubic Bezier curves and their derivatives from raw control points. The
 * component feeds its four local points into the cubic form and converts each result to world
 * space through its own transform.
 */
using UnityEngine;

public static class Bezier
{
	// Quadratic Bezier
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		t = Mathf.Clamp01(t);
		float OneMinusT = 1f - t;
		return
			OneMinusT * OneMinusT * p0 +
				2f * OneMinusT * t * p1 +
				t * t * p2;
	}

	public static Vector3 GetFirstDerivative (Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		return
			2f * (1f - t) * (p1 - p0) +
				2f * t * (p2 - p1);
	}

	// Cubic bezier
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		// Clamping keeps t within 0..1, so values outside that range return the end points.
		t = Mathf.Clamp01(t);
		float OneMinusT = 1f - t;
		return
			OneMinusT * OneMinusT * OneMinusT * p0 +
				3f * OneMinusT * OneMinusT * t * p1 +
				3f * OneMinusT * t * t * p2 +
				t * t * t * p3;
	}

	public static Vector3 GetFirstDerivative (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float OneMinusT = 1f - t;
		return
			3f * OneMinusT * OneMinusT * (p1 - p0) +
				6f * OneMinusT * t * (p2 - p1) +
				3f * t * t * (p3 - p2);
	}
}

public class BezierCurve : MonoBehaviour
{
	public Vector3[] points;
	
	public Vector3 GetPoint(float t)
	{
		return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
	}

	public Vector3 GetVelocity(float t)
	{
		// Subtracting the transform's position removes translation, leaving the local tangent
		// rotated and scaled into world space.
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t))-
			 transform.position;
	}

	public Vector3 GetDirection(float t)
	{
		return GetVelocity(t).normalized;
	}

	public void Reset()
	{
		points = new Vector3[]
		{
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f)
		};
	}
}
