/*
 * Caps the frame rate at 60 and reloads the scene on R. While timeWarp, counted down in real
 * seconds, is above zero, time slows toward 0.1. It then eases back to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	public static float timeWarp;

	void Start(){

		Application.targetFrameRate = 60;
	}
	
	void Update(){

		if(Input.GetKeyDown(KeyCode.R)){

			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}

		if(timeWarp > 0){

			if(Time.timeScale != 0.1f){

				Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0.1f, Time.unscaledDeltaTime * 10f);
				// fixedDeltaTime scales with timeScale, so physics steps per real second stay
				// constant: at 0.1 the step is 0.002.
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
			}

			timeWarp -= Time.unscaledDeltaTime;
		}
		else if(Time.timeScale != 1f){

			Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1f, Time.unscaledDeltaTime * 2f); 
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
		}
	}
}
