/*
 * Turns Unity touches, or the left mouse button on Windows, into began, moved, ended, tap and
 * long-touch callbacks on one listener, reading only the first touch. OnUpdate must run once per
 * frame. It keeps the start and latest positions, scaled by the screen rate with y measured from
 * the top, and decides between tap and long touch by how far the latest position is from the
 * start.
 */
using UnityEngine;
using System;

namespace WelteNix
{
	/// <summary>
	/// 入力マネージャ
	/// </summary>
	public class GmInputManager
	{
		/// <summary>
		/// 1タッチ利用者側のリスナー
		/// </summary>
		public interface TouchListener
		{
			void OnTouchBegan(float x, float y, GmObjDraw touchObj);
			void OnTouchMoved(float x, float y, GmObjDraw touchObj);
			void OnTouchEnded(float x, float y, GmObjDraw touchObj);
			void OnTap(float x, float y, GmObjDraw touchObj);
			void OnLongTouch(float x, float y, GmObjDraw touchObj);
		}

		//===========================================
		// 定数
		//===========================================
		
		// ロングタッチの時間
		private float LONGTOUCH_TIME = 0.5f; // 0.5秒間押し続けると

		// 座標の差分がこの数値以内ならタップとする
		private float TAP_RADIUS = 32f;
		

		// 座標の差分がこの数値以内ならロングタッチとする
		private float LONGTOUCH_RADIUS = 32f;
		
        //===========================================
        // 変数
        //===========================================

        // タッチリスナーの利用者側を取得、セットする
		public TouchListener touchListener {get; set;}

		// タッチしているか
		protected bool mIsTouch = false;

		// タッチ開始位置
		protected float mBeganPosX = 0f;
		protected float mBeganPosY = 0f;
		
		// タッチ移動位置
		protected float mMovedPosX = 0f;
		protected float mMovedPosY = 0f;
		
		// タッチ終了位置
		protected float mEndedPosX = 0f;
		protected float mEndedPosY = 0f;

		// 座標が移動したかどうか
		protected bool mMoved = false;

		// 時間計測用
		protected float mTouchCount = 0f;

		// もし座標がズレたらロングタッチしない
		protected bool mIsLongTouchOff = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GmInputManager()
		{
			touchListener = null;
			mIsTouch = false;
			mBeganPosX = 0;
			mBeganPosY = 0;
			mMovedPosX = 0;
			mMovedPosY = 0;
			mEndedPosX = 0;
			mEndedPosY = 0;
			mTouchCount = 0;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void OnInit()
		{
			mIsTouch = false;
			mBeganPosX = 0;
			mBeganPosY = 0;
			mMovedPosX = 0;
			mMovedPosY = 0;
			mEndedPosX = 0;
			mEndedPosY = 0;
			mTouchCount = 0;
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public void OnUpdate()
		{
			// On Windows the left mouse button counts as a touch when no finger is down.
			if(UnityEngine.Input.touchCount > 0 || (GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.WINDOWS && UnityEngine.Input.GetMouseButton(0))){

				// 画面押されてたらちょっと時間を数える
				if(mIsTouch == false){
					float posx = 0;
					float posy = 0;
					
					if(UnityEngine.Input.touchCount == 0){
						if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.WINDOWS){
							posx = UnityEngine.Input.mousePosition.x;
						}
					}else{
						posx = UnityEngine.Input.touches[0].position.x;
					}
					if(UnityEngine.Input.touchCount == 0){
						if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.WINDOWS){
							posy = UnityEngine.Input.mousePosition.y;
						}
					}else{
						posy = UnityEngine.Input.touches[0].position.y;
					}
					// Dividing by the screen rate maps device pixels to layout units, and y is
					// flipped because Unity's input origin is bottom-left. For example, on a
					// 1136-pixel-high screen with rate 2, a touch at y 1036 becomes (1136 - 1036)
					// / 2 = 50.
					posx = posx / GmDefine.SCR_RATE_X;
					posy = (Screen.height - posy) / GmDefine.SCR_RATE_Y;
					mMovedPosX = mBeganPosX = posx;
					mMovedPosY = mBeganPosY = posy;
					mMoved = false;
					mIsTouch = true;

					// 最初にタッチした時のコールバックを呼び出し
					if(touchListener != null){
						touchListener.OnTouchBegan(mBeganPosX, mBeganPosY, null);
					}
					
					mTouchCount = 0;
					mIsLongTouchOff = false; 

				}else{// 動かしてる時
					// もし、指を動かしていたらロングタッチを気にしない
					float rateX = mBeganPosX - mMovedPosX;
					float rateY = mBeganPosY - mMovedPosY;

					// 指が動いた距離
					float radius = (float)Math.Sqrt(((rateX * rateX) + (rateY * rateY)));

					// 距離が範囲外に行ったらロングタッチをしない
					if(radius >= LONGTOUCH_RADIUS){
						// Once set, this stays on until the next touch begins and also blocks
						// OnTap at release.
						mIsLongTouchOff = true;
					}

					if(mIsLongTouchOff == false){
						// The count advances by a fixed 1/FPS per call, not by real elapsed time.
						// At FPS 30 it passes 0.5 around the 16th frame, and OnLongTouch is then
						// called on every later frame while the finger stays down.
						mTouchCount += 1f / GmDefine.FPS;						
						if(mTouchCount > LONGTOUCH_TIME && touchListener != null){
							touchListener.OnLongTouch(mBeganPosX, mBeganPosY, null);
						}
					}
				}
				
			}else if(mIsTouch == true){
				
				// もしタッチしていたら
				mEndedPosX = mMovedPosX;
				mEndedPosY = mMovedPosY;
				
				// 指が動いた距離
				float rateX = mBeganPosX - mEndedPosX;
				float rateY = mBeganPosY - mEndedPosY;

				// 指が動いた距離
				float radius = (float)Math.Sqrt(((rateX * rateX) + (rateY * rateY)));

				// 指を離したので終了
				mIsTouch = false;
				
				// 最後にタッチした時のコールバックを呼び出し
				if(touchListener != null){
					touchListener.OnTouchEnded(mEndedPosX, mEndedPosY, null);
				}

				// 距離が範囲内に収まっていたらタップをしてみる
				if(mIsLongTouchOff == false && radius < TAP_RADIUS && touchListener != null){	
					touchListener.OnTap(mEndedPosX, mEndedPosY, null);
				}

				mTouchCount = 0;
				mMoved = false;
				
			}
			
			
			// Runs on every call, touched or not. With no touch on a platform other than Windows,
			// the position becomes (0, Screen.height / SCR_RATE_Y) and OnTouchMoved is still
			// called.
			float posx1 = 0f;
			float posy1 = 0f;

			// 座標更新
			if(UnityEngine.Input.touchCount == 0){
				if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.WINDOWS){
					posx1 = UnityEngine.Input.mousePosition.x;
				}
			}else{
				posx1 = UnityEngine.Input.touches[0].position.x;
			}
			if(UnityEngine.Input.touchCount == 0){
				if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.WINDOWS){
					posy1 = UnityEngine.Input.mousePosition.y;
				}
			}else{
				posy1 = UnityEngine.Input.touches[0].position.y;
			}
			posx1 /= GmDefine.SCR_RATE_X;
			posy1 = (Screen.height - posy1)/ GmDefine.SCR_RATE_Y;
			mMovedPosX = posx1;
			mMovedPosY = posy1;
			mMoved = true;

			// タッチしている時のコールバックを呼び出し
			if(touchListener != null){
				touchListener.OnTouchMoved(mMovedPosX, mMovedPosY, null);
			}
		}
		
		/// <summary>
		/// 終了
		/// </summary>
		public void OnRelease()
		{
		}
	}
}
