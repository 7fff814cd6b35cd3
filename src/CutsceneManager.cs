/*
 * Plays a cutscene as a list of camera shots. Each shot sets the main camera's pose and FOV and
 * shows the matching message in capitals. It then fades in, holds for its delay and fades out.
 * Update drifts the camera by the current shot's dir. After the last shot the music fades out and
 * "Main Menu" loads. SetCamParams and SetCamera let shots be recorded and previewed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CutsceneManager : MonoBehaviour {

	[TextArea]
	public string[] messages;
	public CutsceneCameraParams[] cp;
	public int index;
	public AudioSource a;
	public Transform t;
	public Camera cam;
	public Text text;

	void Start(){

		t = Camera.main.transform;
		cam = Camera.main;
		StartCoroutine(Playing());
	}

	void Update(){

		if(cp[index].dir != Vector3.zero){

			t.Translate(cp[index].dir * Time.unscaledDeltaTime, Space.World);
		}
	}

	IEnumerator Playing(){

		index = 0;

		for(int i = 0; i < cp.Length; i++){

			index = i;

			// There may be fewer messages than shots; the extra shots keep the last text shown.
			if(i < messages.Length)
				text.text = messages[i].ToUpper();


			t.position = cp[i].pos;
			t.rotation = cp[i].rot;
			cam.fov = cp[i].fov;

			yield return StartCoroutine(MegaManager.instance.Fading(0, 0.5f, false));

			yield return new WaitForSeconds(cp[i].delay);

			yield return StartCoroutine(MegaManager.instance.Fading(1, 0.5f, false));
		}

		// Volume drops by 0.5 per second, so from full volume it takes two seconds.
		while(a.volume != 0){

			a.volume = Mathf.MoveTowards(a.volume, 0, Time.deltaTime * 0.5f);
			yield return null;
		}

		MegaManager.instance.LoadLevelByName("Main Menu", 3f);
	}

	/// <summary>
	/// Writes the given transform's pose into the current shot, and its field of view if it has a
	/// Camera.
	/// </summary>
	public void SetCamParams(Transform t){

		cp[index].pos = t.position;
		cp[index].rot = t.rotation;

		if(t.GetComponent<Camera>()){

			cp[index].fov = t.GetComponent<Camera>().fieldOfView;
		}
	}

	public void SetCamera(){

		if(!t || !cam){

			t = Camera.main.transform;
			cam = Camera.main;
		}

		index = MegaHelp.IndexStep(index, cp.Length, 1);

		t.position = cp[index].pos;
		t.rotation = cp[index].rot;
		cam.fov = cp[index].fov;
	}
}

[System.Serializable]
public class CutsceneCameraParams{

	public Vector3 pos;
	public Vector3 dir;
	public Quaternion rot;
	public float fov;
	public float delay;
}
