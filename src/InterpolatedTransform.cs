using UnityEngine;

public class InterpolatedTransform : MonoBehaviour
{
	private struct State
	{
		public Vector3		position;
		public Quaternion	rotation;
		public Vector3		scale;
	}

	private State[]	states = new State[2];
	private int		latest;
	private bool	shown;	// Update has moved the transform off its true state

	void OnEnable()
	{
		states[0] = states[1] = Current();
		shown = false;
	}

	/// <summary>
	/// Puts back the latest recorded state, so physics and scripts work on the true one.
	/// </summary>
	void FixedUpdate()
	{
		if (!shown)
			return;

		State s = states[latest];
		transform.position = s.position;
		transform.rotation = s.rotation;
		transform.localScale = s.scale;
		shown = false;
	}

	public void LateFixedUpdate()
	{
		latest = 1 - latest;
		states[latest] = Current();
	}

	void Update()
	{
		// The physics step runs after the record, so the first Update after a step takes the true
		// state as it now is.
		if (!shown)
			states[latest] = Current();
		shown = true;

		State a = states[1 - latest];
		State b = states[latest];
		float f = Mathf.Clamp01((Time.time - Time.fixedTime) / Time.fixedDeltaTime);

		transform.position = Vector3.Lerp(a.position, b.position, f);
		transform.rotation = Quaternion.Slerp(a.rotation, b.rotation, f);
		transform.localScale = Vector3.Lerp(a.scale, b.scale, f);
	}

	private State Current()
	{
		return new State { position = transform.position, rotation = transform.rotation, scale = transform.localScale };
	}
}
