using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class MegaManager : MonoBehaviour
{
	public static MegaManager	instance;
	public CanvasGroup			fader;

	void Awake()
	{
		if (instance && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public IEnumerator Fading(float alpha, float time, bool unscaled)
	{
		while (fader.alpha != alpha)
		{
			float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			fader.alpha = Mathf.MoveTowards(fader.alpha, alpha, time > 0 ? dt / time : 1f);
			yield return null;
		}
	}

	public void LoadLevelByName(string name, float delay = 0)
	{
		StopAllCoroutines();
		StartCoroutine(Loading(name, -1, delay));
	}

	public void LoadLevel(int levelIndex, float fadeDelay)
	{
		StopAllCoroutines();
		StartCoroutine(Loading(null, levelIndex, fadeDelay));
	}

	/// <summary>
	/// Loads by name when one is given, else by build index. Fades use unscaled time, so a slowed
	/// time scale does not slow them.
	/// </summary>
	IEnumerator Loading(string name, int index, float delay)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		yield return StartCoroutine(Fading(1, 0.5f, true));

		MegaUpdater.Reset();

		if (name != null)
			SceneManager.LoadScene(name);
		else
			SceneManager.LoadScene(index);

		// The load is applied at the end of this frame.
		yield return null;

		yield return StartCoroutine(Fading(0, 0.5f, true));
	}
}
