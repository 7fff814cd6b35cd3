using UnityEngine;

public static class MegaHelp
{
	public static Vector3 RandomVector3()
	{
		return new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
	}

	public static int IndexStep(int index, int length, int step = 1)
	{
		return ((index + step) % length + length) % length;
	}

	public static int IndexStepClamped(int index, int length, int step)
	{
		return Mathf.Clamp(index + step, 0, length - 1);
	}

	/// <summary>
	/// Rises from `from` to the apex, then falls to `to`; the horizontal speed covers the distance
	/// in the rise and fall time together. Returns mass times the launch velocity.
	/// </summary>
	public static Vector3 BallisticTrajectory(Vector3 from, Vector3 to, float height, float mass)
	{
		float g = -Physics.gravity.y;
		float apex = Mathf.Max(from.y, to.y) + Mathf.Max(height, 0.01f);
		float up = Mathf.Sqrt(2f * g * (apex - from.y));
		float time = up / g + Mathf.Sqrt(2f * (apex - to.y) / g);

		Vector3 flat = to - from;
		flat.y = 0;

		return (flat / time + Vector3.up * up) * mass;
	}
}
