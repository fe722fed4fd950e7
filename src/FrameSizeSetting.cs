/*
 * Scales this object against a 320x480 reference screen and moves its local y to the top or bottom
 * screen edge, as seen by the parent camera, chosen by frameType; SettingScale has to be called
 * explicitly.
 */
using UnityEngine;

public class FrameSizeSetting : MonoBehaviour
{
	// フレームタイプ.
	public enum FRAEME_TYPE
	{
		TOP = 0,
		BOTTOM,
	}
	public float memScaleX = 1.0f;
	public float memScaleY = 1.0f;

	[SerializeField]
	private FRAEME_TYPE frameType;

	private void Awake()
	{
	}

	public void Update()
	{
	}

	public void SettingScale()
	{
		// For example, a 640x960 screen gives 2.0 on both axes, so the scale becomes 2.
		float scaleX = (float)Screen.width  / (float)320;
		float scaleY = (float)Screen.height / (float)480;
		
		if (scaleX <= scaleY) {
			this.transform.localScale = new Vector3(scaleX, scaleX, 1.0f);
		} else {
			this.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		}

		// 高さの修正を入れる
		float modify_y = 0.0f;

		switch (this.frameType) {
		case FRAEME_TYPE.TOP:
			// One pixel above the top screen edge; BOTTOM uses the bottom edge.
			modify_y = Screen.height + 1;
			break;
		case FRAEME_TYPE.BOTTOM:
			modify_y = 0.0f;
			break;
		}
		Vector3 tmp = new Vector3(0, modify_y, 0);
		Vector3 n = this.gameObject.transform.parent.GetComponent<Camera>().ScreenToWorldPoint(tmp);

		Vector3 ver3 = this.gameObject.transform.localPosition;
		ver3.y = n.y;
		this.gameObject.transform.localPosition = ver3;
	}
}
