/*
 * Provides an invisible-style touch area built on a sprite, with no frame or colour feedback. It
 * routes tap, long touch and touch-began events to three named methods on one callback object.
 * Each handler first requires touchEnable and a point on the object (Clipping false), then stores
 * the object's name and group in the scene manager. Only then does it look up the named method by
 * reflection and invoke it with the object itself as the argument. Only the tap path also checks
 * tapEnable and plays tapEventPlaySound. A missing callback object or an empty name ends the
 * handler quietly after the selection is stored.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;


namespace WelteNix
{
	public class GmObjTouch:GmObjSprite{
		// タップイベント用コールバックオブジェクト
		public object eventCallbackObject{ get; set; }
		/// <summary>
		/// This flag gates taps only; long touch and touch-began ignore it.
		/// </summary>
		public bool tapEnable{ get; set; }
		public GmObjSound tapEventPlaySound{ get; set; }
		public string tapEventCallbackMethodName { get; set; }
		public string longTouchEventCallbackMethodName{ get; set; }
		public string touchBeganCallbackMethodName{ get; set; }


		// ----------コンストラクタ----------
		public GmObjTouch(string ID, string filename, string url, int animNo, GmObjDraw.LAYER layer, int pri, float posX, float posY, float width, float height, GmObjDraw.ANCHOR anchor, float _alpha, bool visible, object onEventCallbaclObj, string onTapCallbackMethodName, string onLongTouchCallbackMethodName, string onTouchBeganCallbackMethodName, float texW, float texH, bool isLoadForce)
			:base(ID, filename, url, animNo, layer, pri, posX, posY, width, height, anchor, _alpha, visible, texW, texH, isLoadForce, (false))
		{
			tapEnable = true;
			eventCallbackObject = onEventCallbaclObj;
			tapEventCallbackMethodName = onTapCallbackMethodName;
			longTouchEventCallbackMethodName = onLongTouchCallbackMethodName;
			touchBeganCallbackMethodName = onTouchBeganCallbackMethodName;
		}

		/// <summary>
		/// Creates an object from a prefab name alone: no file or url, zero position and size,
		/// middle-centre anchor, alpha 1, visible, and true as the last base argument. No callback
		/// object or method names are set, so every handler stops after recording the selection
		/// until they are assigned.
		/// </summary>
		public GmObjTouch(string prefabName):base(prefabName,null,null, 0,GmObjDraw.LAYER.USER_00, 0,0,0,0,0,GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 0,0, false,true)
		{
			tapEnable = true;
		}

		//-----デリゲートで呼ぶ関数一覧-----

		public override void OnInit ()
		{
			base.OnInit();
		}

		public override void OnRelease()
		{
			// Drops the references to the callback object and the sound before the base release,
			// so a released object no longer calls into either one.
			eventCallbackObject = null;
			tapEventPlaySound = null;
			base.OnRelease();
		}

		public override void OnTap (float x, float y,GmObjDraw touchObj)
		{
			base.OnTap (x,y,this);
			// The checks run in this order: touchEnable, then tapEnable, then Clipping. Any one of
			// them failing leaves the scene manager's selection unchanged.
			if (!touchEnable) {
				return;
			} else if (!tapEnable) {
				return;
			} else if (Clipping(x,y)) {
				return;
			}
			GmSceneManager sm = GmMain.GetSceneManager();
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
			// The lookup runs on every tap and finds public or non-public instance methods by
			// name. The found method receives this object as its only argument.
			MethodInfo dynMethod = type.GetMethod(tapEventCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

			if (dynMethod != null) {
				dynMethod.Invoke(eventCallbackObject,new object[] {this});
			} else {
				// The log text says Button even though this class is GmObjTouch.
				Debug.Log("Button["+name+"]のコールバックメソッド["+tapEventCallbackMethodName+"]は呼び出せませんでした");
			}
		}

		public override void OnLongTouch (float x, float y,GmObjDraw touchObj)
		{
			base.OnLongTouch (x,y, this);
			// Unlike OnTap, there is no tapEnable-style flag here; only touchEnable and the hit
			// test decide whether the long touch is handled.
			if (!touchEnable) {
				return;
			} else if (Clipping(x,y)) {
				return;
			}
			GmSceneManager sm = GmMain.GetSceneManager();
			sm.selectObject = name;
			// The selection is stored even when no callback follows, so a long touch still marks
			// this object as selected.
			sm.selectObjectGroupID = groupID;
			if (eventCallbackObject == null) {
				return;
			}
			if (longTouchEventCallbackMethodName == null || longTouchEventCallbackMethodName.Length <= 0) {
				return;
			}
			System.Type type =  eventCallbackObject.GetType();
			MethodInfo dynMethod = type.GetMethod(longTouchEventCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

			if (dynMethod != null) {
				dynMethod.Invoke(eventCallbackObject,new object[] {this});
			} else {
				Debug.Log("Button["+name+"]のコールバックメソッド["+longTouchEventCallbackMethodName+"]は呼び出せませんでした");
			}
		}

		public override void OnTouchBegan (float x, float y,GmObjDraw touchObj)
		{
			base.OnTouchBegan (x,y, this);
			// The touch-began path uses the same gating as the long touch: touchEnable and the hit
			// test only.
			if (!touchEnable) {
				return;
			} else if (Clipping(x,y)) {
				return;
			}
			GmSceneManager sm = GmMain.GetSceneManager();
			sm.selectObject = name;
			sm.selectObjectGroupID = groupID;
			if (eventCallbackObject == null) {
				return;
			} 
			if (touchBeganCallbackMethodName == null || touchBeganCallbackMethodName.Length <= 0) {
				return;
			}
			System.Type type =  eventCallbackObject.GetType();
			MethodInfo dynMethod = type.GetMethod(touchBeganCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

			if (dynMethod != null) {
				// The callback runs during OnTouchBegan, so it fires before any later tap or long
				// touch on the same touch.
				dynMethod.Invoke(eventCallbackObject,new object[] {this});
			} else {
				Debug.Log("Button["+name+"]のコールバックメソッド["+touchBeganCallbackMethodName+"]は呼び出せませんでした");
			}
		}
	}
}
