using UnityEngine;
using System.Collections;

public class CameraAni : MonoBehaviour {

	GameObject mainscene;
	bool bstartshow = false;
	Vector3 rotcenter = Vector3.up * 2.0f;
	float targetPosY = 3.0f;
	void Start () {
	}

	/// <summary>
	/// Runs one step of the camera orbit, then starts a fresh copy of itself; alpha grows by
	/// deltaTime/3 per step, so the orbit lasts about three seconds before mainscene gets
	/// startFireworks.
	/// </summary>
	IEnumerator ani_move(float alpha){
		yield return new WaitForSeconds(0.01666666666f);
		Vector3 npos = Camera.main.transform.position;
		npos.y = targetPosY;
		// Covers 10% of the remaining height gap each step, easing toward targetPosY.
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, npos, 0.1f);
		Camera.main.transform.RotateAround(rotcenter, Vector3.up, 10.0f * Time.deltaTime);
		Camera.main.transform.LookAt(rotcenter, Vector3.up);
		if(alpha < 1.0f){
			StartCoroutine(ani_move(alpha + Time.deltaTime/3.0f));
		}else if(mainscene){
			mainscene.SendMessage("startFireworks");
		}
	}
	/// <summary>
	/// go must be non-null, since playgrow is sent to it directly.
	/// </summary>
	void startcamani(GameObject go){
		mainscene = go;
		bstartshow = true;
		StartCoroutine(ani_move(0.0f));
		mainscene.SendMessage("playgrow");
	}
}
