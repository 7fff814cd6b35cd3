/*
 * Points this object's forward axis away from the main camera each MegaUpdate from MegaUpdater. It
 * eases with unscaled time, so it keeps turning during slow motion. smooth uses world up instead
 * of camera up, and yZero limits the turn to yaw.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour, IUpdatable {

	private Camera m_Camera;
	Transform t;
	Transform tCam;
	Vector3 dir;
	Quaternion rot;
	public bool smooth;
	public bool yZero;

	void Awake(){

		MegaUpdater.AddUpdatable(this);
		t = transform;

		m_Camera = Camera.main;
		tCam = m_Camera.transform;
	}

	public void MegaUpdate(){

		if(!smooth){

			dir = -(tCam.position - t.position);
			if(yZero) dir.y = 0;
			rot = Quaternion.LookRotation(dir, tCam.up);
			t.rotation = Quaternion.Lerp(t.rotation, rot, Time.unscaledDeltaTime * 10f);
		}
		else{ 

			dir = -(tCam.position - t.position);
			if(yZero) dir.y = 0;
			rot = Quaternion.LookRotation(dir, Vector3.up);
			t.rotation = Quaternion.Lerp(t.rotation, rot, Time.unscaledDeltaTime * 10f);
		}
	}
}
