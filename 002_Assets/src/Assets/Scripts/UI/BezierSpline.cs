using UnityEngine;

// A path of cubic Bezier curves joined end to end: points 0-3 are the first curve, 3-6 the second...
public class BezierSpline : MonoBehaviour
{
	public Vector3[] m_Points = { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) };

	public int ControlPointCount
	{
		get { return m_Points.Length; }
	}

	public Vector3 GetControlPoint(int iIndex)
	{
		return m_Points[iIndex];
	}

	public void SetControlPoint(int iIndex, Vector3 point)
	{
		m_Points[iIndex] = point;
	}

	// The point at t (0 to 1 along the whole spline), in the spline's local space
	public Vector3 GetPointLocal(float t)
	{
		// t of 1 or more uses the last curve with t unchanged. m_Points must hold 3n+1 points.
		int i = m_Points.Length - 4;
		if (t < 1f)
		{
			// Example with 7 points (2 curves): t 0.75 becomes 1.5, which is curve 1 (points 3-6)
			// at 0.5.
			t = Mathf.Clamp01(t) * ((m_Points.Length - 1) / 3);
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return Bezier.GetPoint(m_Points[i], m_Points[i + 1], m_Points[i + 2], m_Points[i + 3], t);
	}
}
