/*
 * Implements a sprite button with visual feedback. While a touch moves over it, it passes 1 to
 * SetColor for each channel and grows towards 1.1 scale; otherwise it passes 0.5 and shrinks back
 * to 1.0. An accepted tap or long touch stores the selection in the scene manager, plays a sound,
 * and may set the next scene and invoke a named callback by reflection. It then sets mIsTap, which
 * blocks further taps, long touches and hover highlight. OnUpdate counts down half a second and
 * then restores the backed-up colour and alpha. When touch is disabled, a tap can play the system
 * "WARNING" sound if isPlayDisSE is set.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;


namespace WelteNix
{
	public class GmObjUIButton:GmObjSprite{
		// タップイベント用コールバックオブジェクト
		public object eventCallbackObject{ get; set; }
		/// <summary>
		/// When true, a tap on a visible, tap-enabled button whose touch is disabled plays the
		/// system "WARNING" sound instead of doing nothing.
		/// </summary>
		public bool isPlayDisSE{ get; set; }

		public bool tapEnable{ get; set; }
		public bool longTouchEnable{ get; set; }
		// タップイベント発生時に呼び出されるメソッド
		public string touchBeganCallbackMethodName { get; set; }
		public string tapEventCallbackMethodName { get; set; }
		public GmObjSound tapEventPlaySound{ get; set; }
		public string longTouchEventCallbackMethodName{ get; set; }
		public GmObjSound longTouchEventPlaySound{ get; set; }
		/// <summary>
		/// When not empty, an accepted tap writes this into the scene manager's nextScene and
		/// starts the mIsTap lockout, even without a callback.
		/// </summary>
		public string nextSceneName{ get; set; }
		public string isNonSelectAnim{ get; set; }


		/// <summary>
		/// This flag is true from an accepted tap or long touch until OnUpdate has counted 0.5
		/// seconds. While it is set, OnTap and OnLongTouch ignore input and OnTouchMoved shows the
		/// dimmed state.
		/// </summary>
		protected bool mIsTap;
		protected float mTapAnimCounter;

		/// <summary>
		/// These hold the colour and alpha to restore when the mIsTap lockout ends. The constructor
		/// fills them, and they are refilled at each accepted tap and long touch.
		/// </summary>
		private float mBackUpR;
		private float mBackUpG;
		private float mBackUpB;
		private float mBackUpA;

		// ----------コンストラクタ----------
		public GmObjUIButton(string ID, string filename, string url, int animNo, GmObjDraw.LAYER layer, int pri, float posX, float posY, float width, float height, GmObjDraw.ANCHOR anchor, float _alpha, bool visible, object onEventCallbaclObj, string onTapCallbackMethodName, string onLongTouchCallbackMethodName, string touchBeganCallbackMethodName, string _nextSceneName = null, float texW = 0f, float texH = 0f, bool isLoadForce = false)
			:base(ID, filename, url, animNo, layer, pri, posX, posY, width, height, anchor, _alpha, visible, texW, texH, isLoadForce, (false))
		{
			mIsTap = false;
			mTapAnimCounter = 0;

			tapEnable = true;
			longTouchEnable = true;
			this.touchBeganCallbackMethodName = touchBeganCallbackMethodName;

			eventCallbackObject = onEventCallbaclObj;
			tapEventCallbackMethodName = onTapCallbackMethodName;
			longTouchEventCallbackMethodName = onLongTouchCallbackMethodName;
			nextSceneName = _nextSceneName;

			mBackUpR = colorR;
			mBackUpG = colorG;
			mBackUpB = colorB;
			mBackUpA = alpha;

			isPlayDisSE = false;
		}

		//-----デリゲートで呼ぶ関数一覧-----

		public override void OnInit ()
		{
			base.OnInit();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (mIsTap) {
				// The counter adds one frame's time per update. For example, with GmDefine.FPS at
				// 60, 30 updates reach 0.5 and end the lockout.
				mTapAnimCounter += 1.0f/GmDefine.FPS;
				if (mTapAnimCounter >= (0.5)) {
					colorR = mBackUpR;
					colorG = mBackUpG;
					colorB = mBackUpB;
					alpha = mBackUpA;
					mTapAnimCounter = 0;
					mIsTap = false;
				} 
			}
		}
		public override void OnRelease()
		{
			eventCallbackObject = null;
			tapEventPlaySound = null;
			longTouchEventPlaySound = null;
			base.OnRelease();
		}

		public override void OnTouchMoved (float x,float y,GmObjDraw touchObj) {
			base.OnTouchMoved (x,y,this);
			if (!touchEnable) {
				return;
			} else if ( (tapEnable || longTouchEnable) && touchEnable && !mIsTap && !Clipping(x,y)) {

				// Hover adds 0.05 per move event, up to 1.1. From 1.0, two moves give 1.05 and
				// then 1.10, and later moves stay clamped.
				SetColor(1,1,1);

				scaleX += 0.05f;
				scaleY += 0.05f;

				if (scaleX >= 1.1f) {
					scaleX = 1.1f;
				}
				if (scaleY >= 1.1f) {
					scaleY = 1.1f;
				}
				return;
			} 

			// This branch also runs while mIsTap is set, so a button in its lockout looks dimmed
			// even under the finger. The scale then drops by 0.05 per move back to 1.0.
			SetColor(0.5f,0.5f,0.5f);

			scaleX -= 0.05f;
			scaleY -= 0.05f;

			if (scaleX <= 1.0f) {
				scaleX = 1.0f;
			}
			if (scaleY <= 1.0f) {
				scaleY = 1.0f;
			}
		}

		public override void OnTouchEnded(float x, float y,GmObjDraw touchObj)
		{
			base.OnTouchEnded (x,y,this);
			if (!touchEnable) {
				return;
			}
			// Lifting the touch restores full opacity whenever touch is enabled, whatever alpha
			// was before.
			alpha = 1.0f;
		}

		public override void OnTap (float x, float y,GmObjDraw touchObj)
		{
			base.OnTap (x,y,this);
			if (!touchEnable) {
				// A disabled button gives audible feedback only if it is visible, tap-enabled, not
				// in lockout, hit by the tap, and has isPlayDisSE set. GmMain.GetSysSe may return
				// null, so the sound is checked before it plays.
				if (visible && tapEnable && !mIsTap && !Clipping (x, y) && isPlayDisSE) {
					GmObjSound sound = GmMain.GetSysSe ("WARNING");
					if (sound != null) {
						sound.Play (true);
					}
				}
				return;
			}
			if (!touchEnable) {
				return;
			} else if (tapEnable && !mIsTap && !Clipping(x,y)) {
				GmSceneManager sm = GmMain.GetSceneManager();
				sm.selectObject = name;
				sm.selectObjectGroupID = groupID;
				if (tapEventPlaySound!=null){
					tapEventPlaySound.Play(true);
					tapEventPlaySound.Update();
				}

				// The colour is captured at tap time, so OnUpdate restores the look the button had
				// at the moment of the tap.
				mBackUpR = colorR;
				mBackUpG = colorG;
				mBackUpB = colorB;
				mBackUpA = alpha;

				if (nextSceneName!=null && nextSceneName.Length > 0) {
					if (sm != null) {
						sm.nextScene = nextSceneName;
					}
					// mIsTap is set only when a scene name or a callback name is present. A tap
					// with neither plays the sound but starts no lockout, so the next tap is
					// accepted at once.
					mIsTap = true;
				}

				if (eventCallbackObject != null) {
					if (tapEventCallbackMethodName!=null && tapEventCallbackMethodName.Length > 0) {
						System.Type type =  eventCallbackObject.GetType();
						MethodInfo dynMethod = type.GetMethod(tapEventCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

						if (dynMethod != null) {
							dynMethod.Invoke(eventCallbackObject,new object[] {this});
						} else {
							Debug.Log("Button["+name+"]のコールバックメソッド["+tapEventCallbackMethodName+"]は呼び出せませんでした");
						}
						// The lockout starts even when the named method was not found, so a
						// misnamed callback still blocks taps for half a second.
						mIsTap = true;
					}
				}
			}
		}

		public override void OnTouchBegan (float x, float y,GmObjDraw touchObj)
		{
			base.OnTouchBegan (x,y,this);
			if (!touchEnable) {
				return;
			} else {
				// Touch-began ignores tapEnable, longTouchEnable and mIsTap; only touchEnable and
				// the hit test stop it.
				if (Clipping (x, y)) {
					return;
				}
				GmSceneManager sm = GmMain.GetSceneManager();
				sm.selectObject = name;
				sm.selectObjectGroupID = groupID;
				if (eventCallbackObject == null) {
					return;
				}
				if (touchBeganCallbackMethodName == null ||  touchBeganCallbackMethodName.Length <= 0) {
					return;
				}
				System.Type type =  eventCallbackObject.GetType();
				MethodInfo dynMethod = type.GetMethod(touchBeganCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

				if (dynMethod != null) {
					dynMethod.Invoke(eventCallbackObject,new object[] {this});
				} else {
					Debug.Log("Button["+name+"]のコールバックメソッド["+touchBeganCallbackMethodName+"]は呼び出せませんでした");
				}
			}
		}

		public override void OnLongTouch (float x, float y,GmObjDraw touchObj)
		{
			base.OnLongTouch (x,y,this);
			if (!touchEnable) {
				return;
			} else if (longTouchEnable && !mIsTap && !Clipping(x,y)) {
				GmSceneManager sm = GmMain.GetSceneManager();
				sm.selectObject = name;
				sm.selectObjectGroupID = groupID;
				if (eventCallbackObject != null) {
					// The colour backup, the white colour, the sound and the lockout all happen
					// only when both a callback object and a long-touch name exist. Without them,
					// a long touch only records the selection.
					if (longTouchEventCallbackMethodName!=null && longTouchEventCallbackMethodName.Length > 0) {

						mBackUpR = colorR;
						mBackUpG = colorG;
						mBackUpB = colorB;
						mBackUpA = alpha;

						// The button is forced to white for the lockout; OnUpdate puts back the
						// values saved just above once 0.5 seconds have passed.
						colorR = 1.0f;
						colorG = 1.0f;
						colorB = 1.0f;

						if (longTouchEventPlaySound!=null){
							longTouchEventPlaySound.Play(true);
							longTouchEventPlaySound.Update();
						}

						System.Type type =  eventCallbackObject.GetType();
						MethodInfo dynMethod = type.GetMethod(longTouchEventCallbackMethodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

						if (dynMethod != null) {
							dynMethod.Invoke(eventCallbackObject,new object[] {this});
						} else {
							Debug.Log("Button["+name+"]のコールバックメソッド["+longTouchEventCallbackMethodName+"]は呼び出せませんでした");
						}
						mIsTap = true;
					}
				}
			}
		}
	}
}
