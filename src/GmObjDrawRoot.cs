/*
 * Base for draw objects; ExecuteInEditMode makes Update run in the editor as well. Each frame it
 * converts posX and posY, given in design pixels from the top-left, into a world position through
 * the main camera. It scales by the shared screen rate and turns pri into distance from the
 * camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GmObjDrawRoot : MonoBehaviour {

	public float posX = 0.0f;
	public float posY = 0.0f;

	public float colorR = 0.0f;
	public float colorG = 0.0f;
	public float colorB = 0.0f;
	public float alpha = 0.0f;

	public int  pri = 0;
	public int  texAnimNo = 0;

	public float sizeOrgWidth = 0.0f;
	public float sizeOrgHeight = 0.0f;
	public float sizeWidth = 0.0f;
	public float sizeHeight = 0.0f;

	private Vector3 mTempVec3;
	private GmObjDrawRoot mParent;

	public GmObjDrawRoot() {
	}

	public float parentX {
		get {
			if (mParent == null) {
				return 0.0f;
			}
			return mParent.posX;
		}
	}
	
	public float parentY {
		get {
			if (mParent == null) {
				return 0.0f;
			}
			return mParent.posY;
		}
	}

	public virtual void Start () {
		mParent = null;
		Debug.Log("start "+this.name);
	}

	public virtual void Update () {
		position();
	}

	private void position() {
		float scr_rate_x = WelteNix.GmDefine.SCR_RATE_X;
		float scr_rate_y = WelteNix.GmDefine.SCR_RATE_Y;
		float pos_x = posX * scr_rate_x;
		float pos_y = posY * scr_rate_y;

		mTempVec3.x = pos_x;
		// Screen coordinates grow upward from the bottom, so subtracting from Screen.height
		// measures posY from the top edge.
		mTempVec3.y = Screen.height - pos_y + 0.5f;
		// Distance is SYS_DRAW_DEPTH_NUM − pri + 1, so a higher pri sits closer to the camera. A
		// pri above SYS_DRAW_DEPTH_NUM gives a distance under 1, the near plane set by
		// GmObjCamera.
		mTempVec3.z = (GM_DEF.SYS_DRAW_DEPTH_NUM - pri) + 1.0f;
		Camera camera = null;
		if (camera == null) {
			camera = Camera.main;
		}
		// The parent offset is added after scaling, so it is applied in raw screen pixels.
		mTempVec3.x += parentX;
		mTempVec3.y += parentY;
		transform.position = camera.ScreenToWorldPoint(mTempVec3);
	}
}
