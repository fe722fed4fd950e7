/*
 * Implements a sprite button that shows animation frame 1 while a touch is on it and frame 0
 * otherwise. On an accepted tap it records itself as the scene manager's selected object, plays an
 * optional sound, and then calls a method on a callback object by reflection, passing itself. A
 * touch counts as on the button when Clipping(x,y) returns false. Each constructor sets tapEnable
 * to true, and OnRelease clears the callback object and the sound.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;


namespace WelteNix
{
	public class GmObjAnimButton:GmObjSprite{
		// タップイベント用コールバックオブジェクト
		public object eventCallbackObject{ get; set; }
		/// <summary>
		/// Only OnTap reads this flag, and it checks it after touchEnable from the base class.
		/// </summary>
		public bool tapEnable{ get; set; }
		public GmObjSound tapEventPlaySound{ get; set; }
		/// <summary>
		/// The name is looked up on the runtime type of eventCallbackObject as a public or
		/// non-public instance method. The method must take one parameter that can accept this
		/// button, because Invoke passes the button as the only argument.
		/// </summary>
		public string tapEventCallbackMethodName { get; set; }
		public string longTouchEventCallbackMethodName{ get; set; }
		public string touchBeganCallbackMethodName{ get; set; }


		// ----------コンストラクタ----------
		public GmObjAnimButton(string ID, string filename, string url, int animNo, GmObjDraw.LAYER layer, int pri, float posX, float posY, float width, float height, GmObjDraw.ANCHOR anchor, float _alpha, bool visible, object onEventCallbaclObj, string onTapCallbackMethodName, string onLongTouchCallbackMethodName, string onTouchBeganCallbackMethodName, float texW, float texH, bool isLoadForce)
			:base(ID, filename, url, animNo, layer, pri, posX, posY, width, height, anchor, _alpha, visible, texW, texH, isLoadForce, (false))
		{
			tapEnable = true;
			eventCallbackObject = onEventCallbaclObj;
			tapEventCallbackMethodName = onTapCallbackMethodName;
			longTouchEventCallbackMethodName = onLongTouchCallbackMethodName;
			touchBeganCallbackMethodName = onTouchBeganCallbackMethodName;
		}
		/// <summary>
		/// Builds a copy under a new name, with the same drawing settings and callback names as
		/// src; src.sizeOrgWidth/Height are used as the size. tapEventPlaySound is not copied, so a
		/// copy plays no sound until one is assigned.
		/// </summary>
		public GmObjAnimButton(string name,GmObjAnimButton src):base(name,src.fileName,src.url, src.texAnimNo,src.layer,src.pri,src.posX,src.posY,src.sizeOrgWidth,src.sizeOrgHeight,src.mAnchor, src.alpha, src.visible, src.textureWidth, src.textureHeight,src.mIsLoadClipping, false)
		{
			tapEnable = true;
			eventCallbackObject = src.eventCallbackObject;
			tapEventCallbackMethodName = src.tapEventCallbackMethodName;
			longTouchEventCallbackMethodName = src.longTouchEventCallbackMethodName;
			touchBeganCallbackMethodName = src.touchBeganCallbackMethodName;
		}
		/// <summary>
		/// Like the copy above, but it keeps src.name and sets the object number to objNo instead.
		/// </summary>
		public GmObjAnimButton(int objNo,GmObjAnimButton src):base(src.name,src.fileName,src.url, src.texAnimNo,src.layer,src.pri,src.posX,src.posY,src.sizeOrgWidth,src.sizeOrgHeight,src.mAnchor, src.alpha, src.visible, src.textureWidth, src.textureHeight,src.mIsLoadClipping, false)
		{
			no = objNo;
			tapEnable = true;
			eventCallbackObject = src.eventCallbackObject;
			tapEventCallbackMethodName = src.tapEventCallbackMethodName;
			longTouchEventCallbackMethodName = src.longTouchEventCallbackMethodName;
			touchBeganCallbackMethodName = src.touchBeganCallbackMethodName;
		}

		//-----デリゲートで呼ぶ関数一覧-----

		public override void OnInit ()
		{
			base.OnInit();
		}


		public override void OnRelease()
		{
			eventCallbackObject = null;
			tapEventPlaySound = null;
			base.OnRelease();
		}

		public override void OnTouchMoved (float x,float y,GmObjDraw touchObj) {
			base.OnTouchMoved (x,y,this);
			// The frame follows the touch: if touch is enabled and the point is on the button,
			// frame 1 is shown; in every other case, including disabled touch, frame 0 is shown.
			if (touchEnable && !Clipping(x,y)) {
				texAnimNo = 1;
				return;
			} 
			texAnimNo = 0;
		}

		public override void OnTap (float x, float y,GmObjDraw touchObj)
		{
			base.OnTap (x,y,this);
			// Resetting to frame 0 first means a tap that fails any of the checks below leaves the
			// button on frame 0.
			texAnimNo = 0;
			if (!touchEnable) {
				return;
			} else if (!tapEnable) {
				return;
			} else if (Clipping(x,y)) {
				return;
			}
			texAnimNo = 1;
			GmSceneManager sm = GmMain.GetSceneManager();
			// The selection is stored before the sound and the callback run, so the callback can
			// read sm.selectObject and sm.selectObjectGroupID.
			sm.selectObject = name;
			sm.selectObjectGroupID = groupID;
			if (tapEventPlaySound!=null){
				tapEventPlaySound.Play(true);
				tapEventPlaySound.Update();
			}
			if (eventCallbackObject == null) {
				return;
			}
			if (tapEventCallbackMethodName == null || tapEventCallbackMethodName.Length <= 0) {
				return;
			}
			System.Type type =  eventCallbackObject.GetType();
			MethodInfo dynMethod = type.GetMethod(tapEventCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

			if (dynMethod != null) {
				// An exception thrown inside the callback reaches the caller wrapped in a
				// TargetInvocationException, which is the standard behaviour of MethodInfo.Invoke.
				dynMethod.Invoke(eventCallbackObject,new object[] {this});
			} else {
				// If no method matches the name, the tap only writes a log line; the frame stays
				// at 1 and the selection stays recorded.
				Debug.Log("Button["+name+"]のコールバックメソッド["+tapEventCallbackMethodName+"]は呼び出せませんでした");
			}
		}
	}
}
