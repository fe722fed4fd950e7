/*
 * Sets up this object's camera at Start as an orthographic view placed at z -1000 that fills the
 * whole viewport and clears to a solid colour.
 */
using UnityEngine;
using WelteNix;

public class SecoundCameraMain : MonoBehaviour
{
	void Start () {
		SettingCamera();
	}

	public void SettingCamera() {
		Camera cn = GetComponent<Camera>();

		//キャラの描画距離を遠くしても描画されないようにするために
		//カメラのpositionを奥にもっていく
		Vector3 pos = new Vector3(0, 0, -1000);
		cn.transform.position = pos;

		//平行投影で描画する
		cn.orthographic = true;

		//キャラが近いと見えなくなるので、
		//カメラの描画距離を調整する
		cn.near = 1.0f;
		// Only a slice 0.01 deep, from 1.0 to 1.01 in front of the camera, is rendered.
		cn.far = 1.01f;
		cn.orthographicSize = 1;

		//スクリーン上にBackgroundの線が出ないように
		//カメラのrectを調整する
		cn.clearFlags = CameraClearFlags.Color;
		
		Rect rect = new Rect(0.0f,0.0f,1.0f,1.0f);
		cn.rect = rect;
		
		Debug.Log("GmDefine.SCR_RATE_X:" + GmDefine.SCR_RATE_X);
	}

	public void SetColor_Black() {
		Camera cn = GetComponent<Camera>();
	}
}
