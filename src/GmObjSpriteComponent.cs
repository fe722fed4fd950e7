/*
 * Sprite draw object that plays animation 0 of its PackedSprite on Start. Each frame, after
 * positioning, it points that sprite at the camera given by GmObjCamera, or at the main camera if
 * none was given. It assigns only when that camera is enabled and differs from the current one.
 */
using UnityEngine;

public class GmObjSpriteComponent : GmObjDrawRoot {

	private PackedSprite mPackedSprite;
	private Camera mRenderCamera;

	public GmObjSpriteComponent() {
	}

	public override void Start () {
		base.Start();

		mPackedSprite = GetComponent<PackedSprite>();
		mPackedSprite.PlayAnim(0);
	}

	public void setCameraObject( Camera camera ) {
		mRenderCamera = camera;
	}

	public override void Update () {
		base.Update();
		if( mRenderCamera == null ) {
			mRenderCamera = Camera.main;
		}
		if( mRenderCamera != null  &&  mRenderCamera.enabled == true &&
			mPackedSprite.RenderCamera != mRenderCamera) {
			mPackedSprite.RenderCamera = mRenderCamera;
		}
	}
}
