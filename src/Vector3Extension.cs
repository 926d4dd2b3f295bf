/*
 * Adds component-wise helpers to Vector3: debug text, per-axis multiply and clamp, tolerance
 * comparison and squared distance.
 */
using UnityEngine;

public static class Vector3Extension
{
	public static string DebugString(this Vector3 v) {
		return "X: " + v.x + " Y: " + v.y + " Z: " + v.z;
	}
	
	/// <summary>
	/// Multiplies axis by axis, e.g. (1,2,3) by (4,5,6) gives (4,10,18).
	/// </summary>
	public static Vector3 Mul(this Vector3 a, Vector3 other) {
		return new Vector3(
			a.x * other.x,
			a.y * other.y,
			a.z * other.z
		);
	}
	
	public static bool ApproximatelyEqual(this Vector3 v1, Vector3 other, float epsilon = 0.0001f)
	{
		return MathUtils.ApproximatelyEqual(v1, other, epsilon);
	}
	
	public static Vector3 Clamp(this Vector3 value, Vector3 min, Vector3 max)
	{
		return new Vector3(
			Mathf.Clamp(value.x, min.x, max.x),
			Mathf.Clamp(value.y, min.y, max.y),
			Mathf.Clamp(value.z, min.z, max.z)
			);
	}
	
	/// <summary>
	/// Squared distance skips the square root, enough for comparing distances.
	/// </summary>
	public static float DistanceSquared(this Vector3 point1, Vector3 point2)
	{
		return (point1 - point2).sqrMagnitude;
	}
}
