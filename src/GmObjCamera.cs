/*
 * Sets the shared screen metrics from a 640×960 design size and configures two orthographic
 * cameras. The main camera clears nothing and its culling mask is 0, so it renders no layers. This
 * object's own camera draws a single layer on top of it. Start also walks every descendant once
 * and hands this camera to each GmObjSpriteComponent.
 */
using UnityEngine;

public class GmObjCamera : GmObjDrawRoot {

	UnityEngine.Camera mCamera;
	int mCameraNum;

	public GmObjCamera() {
	}

	public override void Start () {
		base.Start();
		Debug.LogError("GmObjCamera ------------------- Start");
		WelteNix.GmDefine.SCR_W = 640.0f;
		WelteNix.GmDefine.SCR_H = 960.0f;
		float scr_total = WelteNix.GmDefine.SCR_W + WelteNix.GmDefine.SCR_H;
		// Share of each side in the sum of width and height. For 640 and 960 that gives 640/1600 =
		// 0.4 and 960/1600 = 0.6.
		WelteNix.GmDefine.SCR_ASPECT_X = WelteNix.GmDefine.SCR_W / scr_total;
		WelteNix.GmDefine.SCR_ASPECT_Y = WelteNix.GmDefine.SCR_H / scr_total;
		// 縦持画面用
		WelteNix.GmDefine.SCR_RATE_X = Screen.width / WelteNix.GmDefine.SCR_W;
		WelteNix.GmDefine.SCR_RATE_Y = Screen.height / WelteNix.GmDefine.SCR_H;
		// Both rates end up as the smaller one, so the design area scales uniformly and fits the
		// screen. A 1080×1920 screen gives 1.6875 and 2.0, and both become 1.6875.
		if (WelteNix.GmDefine.SCR_RATE_X < WelteNix.GmDefine.SCR_RATE_Y){
			WelteNix.GmDefine.SCR_RATE_Y = WelteNix.GmDefine.SCR_RATE_X;
		}
		else{
			WelteNix.GmDefine.SCR_RATE_X = WelteNix.GmDefine.SCR_RATE_Y;
		}

		Vector3 cameraPos = new Vector3(0.0f, 0.0f, -1000.0f);

		UnityEngine.Camera.main.clearFlags = CameraClearFlags.Nothing;
		UnityEngine.Camera.main.transform.position = cameraPos;
		UnityEngine.Camera.main.orthographic = true;
		UnityEngine.Camera.main.near = 1.0f;
		UnityEngine.Camera.main.far = GM_DEF.SYS_DRAW_DEPTH_NUM + 8;
		UnityEngine.Camera.main.orthographicSize = WelteNix.GmDefine.SCR_RATE_X;
		Rect rect = WelteNix.GmDefine.CalcScreenFrame();
		UnityEngine.Camera.main.rect = rect;
		UnityEngine.Camera.main.cullingMask = 0;
		UnityEngine.Camera.main.depth = 0.0f;

		// レイヤー枚数を1枚追加するぜ。
		mCameraNum = 5;
		// Fetched before searchObject, because the sprites receive this reference. If it were null
		// there, they would fall back to Camera.main in their Update.
		mCamera = GetComponent<UnityEngine.Camera>();
		searchObject( transform );
		LayerCameraReset();
	}

	/// <summary>
	/// Left empty so that the base Update's position() never moves the camera object.
	/// </summary>
	public override void Update () {
	}

	/// <summary>
	/// Depth-first recursion over every descendant of the given transform, not just the direct
	/// children.
	/// </summary>
	public void searchObject( Transform transformRoot ) {
		foreach (Transform child in transformRoot) {
			Debug.Log( child.name );
			if( child.GetComponent<GmObjSpriteComponent>() != null ) {
				child.GetComponent<GmObjSpriteComponent>().setCameraObject( mCamera );
			}
			searchObject( child );
		}
	}

	public void LayerCameraReset() {
		int layerNo = mCameraNum;

		UnityEngine.Camera camera = mCamera;
		camera.clearFlags = CameraClearFlags.Nothing;
		// Copies the main camera's position, so Start must place the main camera before calling
		// this.
		camera.transform.position = UnityEngine.Camera.main.transform.position;
		camera.orthographic = true;
		camera.near = 1.0f;
		camera.far = GM_DEF.SYS_DRAW_DEPTH_NUM + 8;
		camera.orthographicSize = WelteNix.GmDefine.SCR_RATE_X;
		camera.rect = WelteNix.GmDefine.CalcScreenFrame();
		// With mCameraNum 5 the mask is 1 << 13, only layer 13. A depth of 6 makes this camera
		// draw after the main camera at depth 0.
		camera.cullingMask = 1 << (layerNo + 8);
		camera.depth = layerNo + 1;
		camera.enabled = true;
	}
}
