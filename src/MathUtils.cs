using UnityEngine;

public static class MathUtils
{
	public static bool ApproximatelyEqual(float a, float b, float epsilon)
	{
		return Mathf.Abs(a - b) < epsilon;
	}

	public static bool ApproximatelyEqual(Vector3 a, Vector3 b, float epsilon)
	{
		return ApproximatelyEqual(a.x, b.x, epsilon) && ApproximatelyEqual(a.y, b.y, epsilon) && ApproximatelyEqual(a.z, b.z, epsilon);
	}

	/// <summary>
	/// Maps value linearly from the range fromMin..fromMax to toMin..toMax.
	/// </summary>
	public static float ConvertRange(float fromMin, float fromMax, float toMin, float toMax, float value)
	{
		return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
	}
}
