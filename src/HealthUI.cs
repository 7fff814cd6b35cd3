/*
 * Singleton HUD text. Health shows values of zero or less as 0. Ammo shows -1 as "INF." and other
 * values of zero or less as 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthUI : MonoBehaviour {

	public static HealthUI instance;
	public Text health;
	public Text ammo;

	void Awake(){

		instance = this;
		health.text = "100";
	}

	public void SetHealth(float h){

		if(h > 0){

			health.text = h.ToString();
		}
		else{

			health.text = "0";
		}
	}

	public void SetAmmo(float a){

		if(a > 0){

			ammo.text = a.ToString();
		}
		else if(a == -1){

			ammo.text = "INF.";
		}
		else{

			ammo.text = "0";
		}
	}
}
