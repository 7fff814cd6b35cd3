using UnityEngine;

public class MegaMusic : MonoBehaviour {
	public AudioSource audio;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps the pitch easing even when timeScale is zero.
		audio.pitch = Mathf.Lerp(audio.pitch, Time.timeScale, Time.unscaledDeltaTime * 5);
	}
}
