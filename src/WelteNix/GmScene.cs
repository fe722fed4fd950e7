/*
 * Defines the base class for a single scene, which subclasses extend by overriding its empty
 * virtual hooks. Nearly all of its shared state lives on the GmSceneManager in mng: the next scene
 * and its parameters, scene history, popup settings and the WWW parameter list. Most members here
 * simply read or write that state or forward a call to mng. OnFadeIn and OnFadeOut are polled
 * repeatedly and return true once the transition has finished. Both share one wait counter, which
 * OnPreInit and each finished fade reset to zero. WWWStart records the request number on the
 * manager, starts an XML load and then clears the manager's parameter list.
 */
using System.Collections;
using UnityEngine;

namespace WelteNix
{
	/*** 1シーン単位のクラス ***/
	public class GmScene : GmHttpManager.WWWResultListener
	{
		public const int NEXT_PARAM_MAX = 16;

		//ポップアップフレームが開かれていない(揺れ対策)
		public const int POPUP_FRAME_NONE = -1;

		/*** 公開メソッド ***/
		public string name{ get; set; }								                                    //リソースの参照名
		public int groupID{ get; set; }																	//リソースID
		public int childID{ get; set; }																	//子シーンリソースID
		public FadeInOutListener fadeInListener{ get; set; }
		public FadeInOutListener fadeOutListener{ get; set; }

		//次シーン操作
		public string nextScene{
			// Stored on the manager, not on this scene object, so any scene sharing mng sees the
			// same value.
			get { return mng.nextScene; }
			set { mng.nextScene = value; }
		}
		/// <summary>
		/// Returns the manager's own array, so writes to its elements change the manager's state.
		/// </summary>
		public object[] nextParam{ get { return mng.nextParam; } }

		/// <summary>
		/// 直近の戻りシーンへの切り替えを行う。
		/// </summary>

		public void prevSceneChange()
		{
			mng.prevSceneChange();
		}

		/// <summary>
		/// 指定したシーン名への戻り切り替えを行う。
		/// </summary>

		public void prevSceneChange(string sceneName)
		{
			mng.prevSceneChange(sceneName);
		}

		/// <summary>
		/// シーンの履歴クリアを行う。
		/// </summary>

		public void resetSceneHistory()
		{
			mng.resetSceneHistory();
		}

		/// <summary>
		/// シーンの履歴ログを出力する。
		/// </summary>

		public void debugLogSceneHistory()
		{
			mng.debugLogSceneHistory();
		}


		/// <summary>
		/// 戻りシーンへの切り替えかどうかを取得する。
		/// </summary>
		/// <returns>戻りシーンへの切り替えならtrue</returns>

		public bool IsPrevSceneChange()
		{
			return mng.IsPrevSceneChange();
		}

		//Layout生成用引数
		public object layoutCreateParamObject{ 
			get { return mng.layoutCreateParamObject; }
			set { mng.layoutCreateParamObject = value; }
		} 

		public string layoutName{ get; set; }
		public string layoutUrl{ get; set; }
		public string wwwName{ get; set; }
		public string bgmFilePath{ get; set; }					                                        //BGMファイルへのパス
		public string bgmURL{ get; set; }					                                            //BGMファイルのURL
		public string introFilePath{ get; set; }					                                    //イントロファイルへのパス
		public string introURL{ get; set; }					                                            //イントロファイルのURL
		/// <summary>
		/// The flag is kept on the manager rather than on this scene; note the manager field is
		/// spelled bgmConitnue.
		/// </summary>
		public bool bgmContinue{ 
			get { return mng.bgmConitnue; }
			set { mng.bgmConitnue = value; }
		}
		public GmObjLayout layout{ get; set; }														    //レイアウトへの参照

		/// <summary>
		/// Must be set before any forwarding member is used; with a null mng those members throw
		/// NullReferenceException.
		/// </summary>
		public GmSceneManager mng{ get; set; }



		//ポップアップタイプ
		public enum POPUP_TYPE
		{
			EMPTY = 0,																												//空ダイヤログ
			DIALOG_ONLY,																											//ダイヤログのみ
			YES,																													//ダイヤログ＋OKボタンのみ
			NO,																														//ダイヤログ＋キャンセルボタンのみ
			YES_NO,																													//ダイヤログ＋OKボタン、キャンセルボタンの決まった配置
			NO_YES,																													//ダイヤログ＋キャンセルボタン、OKボタンの決まった配置
			OK,																														//ダイヤログ＋OKボタンのみ
			CANCEL,																													//ダイヤログ＋キャンセルボタンのみ
			OK_CANCEL,																												//ダイヤログ＋OKボタン、キャンセルボタンの決まった配置
			CANCEL_OK,																												//ダイヤログ＋キャンセルボタン、OKボタンの決まった配置
		}

		/// <summary>
		/// YES and OK share 65536, and NO and CANCEL share 65537, so a comparison cannot tell the
		/// members of each pair apart.
		/// </summary>
		public enum POPUP_BTNNO
		{
			YES = 65536,
			NO = 65537,
			OK = 65536,
			CANCEL = 65537,
		}

		//結果取得用リスナー
		public interface FadeInOutListener
		{
			void OnFadeInStart(GmScene thisScene);
			/// <summary>
			/// Polled on every OnFadeIn call once the wait is over; returning false keeps the fade
			/// running.
			/// </summary>
			bool OnFadeIn(GmScene thisScene);														//true:完了
			void OnFadeOutStart(GmScene thisScene);
			bool OnFadeOut(GmScene thisScene);														//true:完了
		}

		public interface WWWResultListener
		{
			void OnWWWSuccess(int wwwNo);
			void OnWWWFailure(int wwwNo, int errNo);
			void OnWWWError(int wwwNo, int errNo);
		}


		/*** 非公開変数 ***/
		private int mWaitcounter;


		/*** 非公開メンバ ***/
		private bool fadeInStart;
		/// <summary>
		/// fadeInStart and fadeOutStart make the start callbacks fire once per fade; each is
		/// cleared when its fade completes.
		/// </summary>
		private bool fadeOutStart;


		/*** コンストラクタ ***/
		public GmScene(string _name, int _groupID)
		{
			name = _name;
			groupID = _groupID;
			fadeInStart = false;
			fadeOutStart = false;
		}

		/*** デストラクタ ***/
		~GmScene()
		{
			// The finalizer only drops the manager reference.
			mng = null;
		}

		/*** 公開メソッド ***/

		//WWWロード開始
		public virtual void OnPreWWW()
		{
		}

		/*** ロード直後 ***/
		public virtual void OnPreInit()
		{
			// Restarts the three-call wait that begins the first fade.
			mWaitcounter = 0;
		}

		//リソースのロードを行う
		public virtual bool OnLoadSync()
		{
			bool ret = true;
			return ret;
		}

		//参照解決
		public virtual void OnInit()
		{
		}


		public virtual void OnPreFadeIn() { }
		public virtual void OnPostFadeIn() { }

		//アプリバージョンUpの必要な動作をするとき
		public virtual void OnAppUpdateEnded() { }

		//データ引き継ぎで行っていた処理が終わり、シーンに戻ってきたとき
		public virtual void OnDataReloadEnded() { }

		//遷移フェードイン
		public bool OnFadeIn()
		{
			// Example: with the counter at 0, calls one to three raise it to 1, 2 and 3 and return
			// false, and the fourth call goes on. Without a listener, that fourth call resets the
			// counter and returns true.
			if (mWaitcounter < 3)
			{
				mWaitcounter++;
				return false;
			}
			if (fadeInListener != null)
			{
				Debug.Log("fadeInListener=" + fadeInListener.ToString());
			}
			if(fadeInListener != null)
			{
				// On the first pass after the wait, OnPreFadeIn runs before the listener's start
				// callback.
				if(!fadeInStart)
				{
					OnPreFadeIn();
					fadeInListener.OnFadeInStart(this);
					fadeInStart = true;
				}

				bool isFadeOut = fadeInListener.OnFadeIn(this);
				if(isFadeOut)
				{
					OnPostFadeIn();
					fadeInStart = false;
					// Resetting the counter means the next fade, in or out, also waits three
					// calls.
					mWaitcounter = 0;
					return true;
				}

				return false;
			}

			mWaitcounter = 0;
			return true;
		}

		//データの更新
		public virtual void OnUpdate() { }
		public virtual void OnUserUpdate() { }
		public virtual void OnDataReloadUpdate() { }

		public virtual void OnGUI() { }

		//遷移フェードアウト前の動作
		public virtual void OnPreFadeOut() { }
		public virtual void OnPostFadeOut() { }

		//遷移フェードアウト
		public bool OnFadeOut()
		{
			if(mWaitcounter < 3)
			{
				mWaitcounter++;
				return false;
			}
			if(fadeOutListener != null)
			{
				if(!fadeOutStart)
				{
					// Any open system popup is released from the base layout before the fade-out
					// begins. Clearing the flag keeps isPopup consistent with that release.
					if(mng.popupParam.isPopup)
					{
						GmMain.GetBaseLayout().ReleaseObject("SYS_POPUP");
						mng.popupParam.isPopup = false;
					}
					OnPreFadeOut();
					fadeOutListener.OnFadeOutStart(this);
					fadeOutStart = true;
				}

				bool isFadeOut = fadeOutListener.OnFadeOut(this);
				if(isFadeOut)
				{
					// OnPostFadeOut runs only on the call where the listener reports completion,
					// before the state is reset.
					OnPostFadeOut();
					fadeOutStart = false;
					mWaitcounter = 0;
					return true;
				}

				return false;
			}

			mWaitcounter = 0;
			return true;
		}

		//解放
		public virtual void OnRelease()
		{
			// With both listeners cleared, later fades finish as soon as the three-call wait ends.
			fadeInListener = null;
			fadeOutListener = null;
		}

		public bool isPopup
		{
			// Read-only here; OnFadeOut is the only place in this class that changes it.
			get { return mng.popupParam.isPopup; }
		}

		public bool isSystemPopup
		{
			get { return mng.popupParam.isSystemPopup; }
			set { mng.popupParam.isSystemPopup = value; }
		}

		public bool isWarningPopup
		{
			get { return mng.popupParam.isWarningPopup; }
			set { mng.popupParam.isWarningPopup = value; }
		}

		public bool isSilentPopup
		{
			get { return mng.popupParam.isSilentPopup; }
			set { mng.popupParam.isSilentPopup = value; }
		}

		public bool isCenterScroll
		{
			get { return mng.popupParam.isCenterScroll; }
			set { mng.popupParam.isCenterScroll = value; }
		}

		public float popupOffsetPosY
		{
			get { return mng.popupParam.popupOffsetPosY; }
			set { mng.popupParam.popupOffsetPosY = value; }
		}

		public GmObjSound popupOkSound
		{
			get { return mng.popupParam.popupOkSound; }
			set { mng.popupParam.popupOkSound = value; }
		}
		public GmObjSound popupCancelSound
		{
			get { return mng.popupParam.popupCancelSound; }
			set { mng.popupParam.popupCancelSound = value; }
		}

		public GmInputManager.TouchListener popupTouchListener
		{
			get { return mng.popupParam.touchListener; }
			set { mng.popupParam.touchListener = value; }
		}

		public GmObjText.ALIGN centerTextAlign
		{
			get { return mng.popupParam.centerTextAlign; }
			set { mng.popupParam.centerTextAlign = value; }
		}

		public virtual void OnSystemPopupStart(int popupNo) { }
		public virtual void OnPopupStart(int popupNo) { }
		public virtual void OnSystemPopupEnded(int popupNo) { }
		/// <summary>
		/// Resumes the banners that PopUpOpen paused; an override that skips the base call leaves
		/// them paused. The default returns true.
		/// </summary>
		public virtual bool OnPopupEnded(int popupNo, GmObjUIButton btn)
		{
			AdBannerObserver.ResumeBanner();
			AdBannerObserver.ResumePrivateBanner();
			return true;
		}
		public void OnPopupButton(GmObjUIButton btn)
		{
			mng.OnPopupButton(btn);
		}

		//ポップアップ表示
		public GmObjLayout PopUpOpen(POPUP_TYPE type, int popupNo, int height, string textTop, string textCenter, string textBottom)
		{
			// Only this variant pauses the banners itself. Every variant ends in PopUpOpenBase,
			// with 0 as the last argument.
			AdBannerObserver.PauseBanner();
			AdBannerObserver.PausePrivateBanner();
			return mng.PopUpOpenBase(type, popupNo, height, textTop, textCenter, textBottom, null, null, null, 0);
		}

		//ポップアップ表示。ボタン画像ファイル名入り
		public GmObjLayout PopUpBtnChangeOpen(POPUP_TYPE type, int popupNo, int height, string textTop, string textCenter, string textBottom, string btn00FilePath, string btn01FilePath)
		{
			return mng.PopUpOpenBase(type, popupNo, height, textTop, textCenter, textBottom, null, btn00FilePath, btn01FilePath, 0);
		}

		//ポップアップ表示（ユーザーレイアウト指定）
		public GmObjLayout PopUpExOpen(POPUP_TYPE type, int popupNo, int height, string textTop, string textCenter, string textBottom, GmObjLayout userLayout)
		{
			return mng.PopUpOpenBase(type, popupNo, height, textTop, textCenter, textBottom, userLayout, null, null, 0);
		}

		//ポップアップ表示（ユーザーレイアウト指定。ボタン画像ファイル名入り）
		public GmObjLayout PopUpExBtnChangeOpen(POPUP_TYPE type, int popupNo, int height, string textTop, string textCenter, string textBottom, GmObjLayout userLayout, string btn00FilePath, string btn01FilePath)
		{
			return mng.PopUpOpenBase(type, popupNo, height, textTop, textCenter, textBottom, userLayout, btn00FilePath, btn01FilePath, 0);
		}

		//ポップアップ表示（シンプルに表示。ユーザーレイアウト指定）
		public GmObjLayout PopUpSimpleOpen(int popupNo, GmObjLayout userLayout)
		{
			// A bare popup: EMPTY type, height POPUP_FRAME_NONE (-1), empty texts, and only the
			// caller's layout as content.
			return mng.PopUpOpenBase(POPUP_TYPE.EMPTY, popupNo, POPUP_FRAME_NONE, string.Empty, string.Empty, string.Empty, userLayout, null, null, 0);
		}

		//ポップアップ閉じる
		public void PopUpClose()
		{
			// Passes no button to the manager's close routine.
			mng.PopupClose(null);
		}

		//ロード中表示
		protected void NowLoadingOpen()
		{
			mng.NowLoadingOpen();
		}

		//ロード中終了
		protected void NowLoadingClose()
		{
			mng.NowLoadingClose();
		}

		//WWW（通信）のデータリスト
		public ArrayList wwwParamList
		{
			get { return mng.wwwParamList; }
		}

		//GmHttpManager.WWWResultListener実装(ユーザー)
		public virtual void OnWWWSuccess(int wwwNo) { }
		public virtual void OnWWWFailure(int wwwNo, int errNo) { }
		public virtual void OnWWWError(int wwwNo, int errNo) { }

		//GmHttpManager.WWWResultListener実装（システム）
		public virtual void OnSystemWWWSuccess(int wwwNo) { }
		public virtual void OnSystemWWWFailure(int wwwNo, int errNo) { }

		//wwwデータ取得開始
		public void WWWStart(string wwwXMLpath, int wwwNo, bool retryFlag = false)
		{
			// Delegates with a null paramObj; the overload it calls sets the same retry flag
			// again.
			GmHttpManager.popUpRetryFlag = retryFlag;

		  Debug.Log("---------wwwXMLpath:" + wwwXMLpath);
			WWWStart(wwwXMLpath, null, wwwNo, retryFlag);
		}

		//wwwデータ取得開始
		public void WWWStart(string wwwXMLpath, object paramObj, int wwwNo, bool retryFlag = false)
		{
			GmHttpManager.popUpRetryFlag = retryFlag;

      Debug.Log ("---------wwwXMLpath:"+wwwXMLpath);

			GmXMLWWW wwwHttp = new GmXMLWWW();
			// The request number goes onto the manager before the load starts, and a later
			// WWWStart overwrites it.
			mng.wwwUserNo = wwwNo;
			// Each call creates a new GmXMLWWW and passes 0 as the third LoadFile argument.
			wwwHttp.LoadFile(wwwXMLpath, paramObj, 0);
			// Clearing happens after LoadFile is called and acts on the manager's list, which
			// every scene sharing mng sees.
			wwwParamList.Clear();
		}
	}
}
