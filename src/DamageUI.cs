/*
 * ShowDamage raises the alpha of the four canvas groups in cgs by the x, y, z and w components.
 * Update eases all four back toward min.
 */
using UnityEngine;

public class DamageUI : MonoBehaviour {

	public static DamageUI instance;

	public CanvasGroup up;
	public CanvasGroup down; 
	public CanvasGroup left;
	public CanvasGroup right;

	public CanvasGroup[] cgs;

	public float min;

	void Awake(){

		instance = this;
	}

	public void ShowDamage(Vector4 dmg = new Vector4()){

		// A zero vector, which is the default argument, flashes all four groups at once.
		if(dmg == new Vector4()){

			for(int i = 0; i < 4; i++){

				cgs[i].alpha += 1;
			}
		}
		else{

			cgs[0].alpha = Mathf.Clamp01(cgs[0].alpha + dmg.x);
			cgs[1].alpha = Mathf.Clamp01(cgs[1].alpha + dmg.y);
			cgs[2].alpha = Mathf.Clamp01(cgs[2].alpha + dmg.z);
			cgs[3].alpha = Mathf.Clamp01(cgs[3].alpha + dmg.w);
		}
	}

	void Update(){

		for(int i = 0; i < 4; i++){

			cgs[i].alpha = Mathf.Lerp(cgs[i].alpha, min, Time.deltaTime * 2f);
		}
	}
}
