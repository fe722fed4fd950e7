/*
 * Runs the game's scene lifecycle as a per-frame state machine. OnUpdate swaps in a queued scene
 * only while the state is END. It then steps the scene through BGM setup, an optional HTTP request
 * and its waits, layout loading, fade-in, the steady UPDATE state, fade-out and release, and ends
 * back at END. Scenes are registered by name with AddScene and queued through ChangeScene or the
 * nextScene setter, and a name-history stack supports going back. System popups are built by
 * PopUpOpenBase and closed through OnPopupButton, a short coroutine and PopupClose, whose handler
 * can divert the state machine into app-update or data-reload states. Reference counters guard the
 * loading overlay and the network indicator, and both save and restore base-layout touch.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Collections;
using UnityEngine;

using WelteNix;

namespace WelteNix {
	// ゲームのメインループ部分を管理
	public class GmSceneManager {
		// シーン通信のWWW利用者番号
		private const int WWW_USERNO_SCENE_COMM = 268435456;
		// ポップアップボタンの番号
		private const int POPUP_BUTTON_OK = 65536;
		private const int POPUP_BUTTON_CANCEL = 65537;
		// レイアウト読み込み時のパラメータ
		private const int LAYOUT_OPEN_PARAM = 123456;

		// 登録済みシーン
		ArrayList mSceneArray;
		// 次のシーン
		GmScene mNextScene;
		// 前のシーン
		GmScene mPrevScene;
		// 履歴を戻るシーン推移中か
		bool mIsPrevScene;

		// シーンの履歴
		protected ArrayList	mSceneNameHistory;
		// サーバーアプリアップデート用
		DataUpdate m_AppUpdate;
		/// <summary>
		/// State to return to after a server app update. During a data reload it instead holds
		/// DATA_RELOAD as a one-shot marker that DATA_RELOAD_END consumes.
		/// </summary>
		SCENE_STATE m_PrevUpdateState;
		SCENE_STATE m_StateNext;
		/// <summary>
		/// One-shot flag, so m_AppUpdate.load() runs only on the first frame of SERVER_APP_UPDATE
		/// or DATA_RELOAD. The popup handler arms it only when it actually switches the state.
		/// </summary>
		bool m_isfirst;

		// AssetBundle解放用
		protected float mUnloadUnusedAssetsTimer;
		protected float mGCTimer;

		/// <summary>
		/// Saved base-layout touch flag. PopUpOpenBase and NowLoadingOpen both write it, and
		/// NowLoadingClose restores it.
		/// </summary>
		private bool mIsBaseLayoutTouchEnable;
		/// <summary>
		/// Number of the popup that is open. PopupClose hands it to the end handlers.
		/// </summary>
		private int mPopupNo;

		// シーン推移のイベントリスナーインターフェース
		public interface EventListener {
			void OnSceneNext();
			void OnScenePostFadeIn();
		}
	    // シーンの状態	
	    public enum SCENE_STATE {
	        INIT = 0,					// リソースFloadなどのシーン初期化状態
	        WWW,						// 個別のWWWのリクエスト状態
	        WWW_XMLFILE_LOADWAIT,		// HTMLファイル待ち
	        WWW_WAIT,					// WWWのシーンレスポンス待ち状態
			PRE_LYT_CREATE,				// レイアウト作成前事前処理
			LOAD_SYNC,					// リソースロードの同期チェック
	        LYT_CREATE,					// レイアウト作成
	        LYT_CREATE_XMLFILE_LOADWAIT,// レイアウトファイル待ち
	        LYT_CREATE_COMPLETE,		// レイアウトファイル完了
	        FADEIN,						// フェードイン中
	        UPDATE,						// 安定時
	        FADEOUT,					// フェードアウト
	        RELEASE,					// リリース中
			SERVER_APP_UPDATE,			// アプリアップデート
			SERVER_APP_UPDATE_ERROR,	// アプリアップデート失敗
			SYS_POPUP,					// システムポップアップ本体
			XML_DOWNLOAD_ERROR,			// ファイルの取得失敗
			END,						// 完了（初期化前）
			DATA_RELOAD,				// マスターデータ再読み込み
			DATA_RELOAD_ERROR,			// マスターデータ再取得失敗
			DATA_RELOAD_END,			// マスターデータ再取得完了
	    };
		// システムポップアップの種別
		public enum SYSTEM_POPUP_TYPE {
			NONE = 0,
			WWW_ERROR,
			CLIENT_APP_UPDATE,
			SERVER_APP_UPDATE,
			MAINTENANCE,
			THROW,
			USER,
			DATA_RELOAD,
		}
		//シーンポップアップのパラメータ構成クラス
		public class PopupParam{
			public bool isPopup { get; set; }					// ポップアップ中
			public bool isSystemPopup { get; set; }				// システムポップアップ
			public bool isWarningPopup { get; set; }			// 危険なポップアップ
			public bool isSilentPopup { get; set; }				// SEを鳴らさない
			public bool isCenterScroll { get; set; }			// 中央のレイアウトをスクロール表示する
			public float popupOffsetPosY { get; set; }			// ポップアップボタンのオフセット
			public GmObjText.ALIGN centerTextAlign;				// 中央の文字列のアライン

			public GmObjSound popupOkSound { get; set; }		// ポップアップのOKを押したときに鳴らすサウンド
			public GmObjSound popupCancelSound { get; set; }	// ポップアップのCANCELを押したときに鳴らすサウンド

			public GmInputManager.TouchListener touchListener { get; set; } // 描かれているポップアップレイアウトを押した時のリスナー
		};


		// システムポップアップパラメータへのアクセス
		protected PopupParam mPopupParam = new PopupParam();
		/// <summary>
		/// Returns the same instance each time, so callers set its fields before calling
		/// PopUpOpenBase.
		/// </summary>
		public PopupParam popupParam {
			get { return mPopupParam; }
		}

		/// シーンの生成
		public GmSceneManager() {
			mCurrentScene = null;
			mNextScene    = null;
			mNextSceneName = null;
			mPrevScene    = null;
			sceneState = SCENE_STATE.END;
			mSceneArray   = new ArrayList();
			mSceneNameHistory = new ArrayList();
			mIsPrevScene = false;
			nextParam = new object[16];
			wwwParamList = new ArrayList();
			layoutCreateParamObject = null;

			WWWSyncFlag = true;
			isSyncWWW = true;

			// サーバーアプリアップデートチェック
			m_AppUpdate = new DataUpdate();
			// Both update-state fields start as END.
			m_PrevUpdateState = sceneState;
			m_StateNext = sceneState;
			m_isfirst = false;


			Debug.Log("Create GmSceneManager");
		}
		

		/// 現在のシーンへのアクセサ
		protected GmScene mCurrentScene;
		public GmScene currentScene {
			get { return mCurrentScene; }
		}

		/// シーン推移のイベントリスナー
		public EventListener eventListener { get; set; }

		/// シーンの状態
		public SCENE_STATE sceneState { get; set; }

		/// 選択オブジェクト
		public string selectObject { get; set; }

		/// 選択オブジェクトグループのID
		public int selectObjectGroupID { get; set; }

		/// 次シーンの汎用パラメータ
		public object[] nextParam { get; set; }

		/// レイアウト作成時にコールバックとして渡すしたいオブジェクト
		public object layoutCreateParamObject { get; set; }

		/// WWWパラメータ
		public ArrayList wwwParamList { get; set; }

		/// 同時に発行できるWWWの番号
		public int wwwUserNo { get; set; }


		/// <summary>
		/// Reports whether the scene change in progress is a move back through history.
		/// </summary>
		public bool IsPrevSceneChange() { return mIsPrevScene; }


		/// BGMの初期化データ
		public string currentBgmFilePath { get; set; }
		public string currentBgmURL { get; set; }

		/// イントロの初期化データ
		public string currentIntroFilePath { get; set; }
		public string currentIntroURL { get; set; }

		/// 現在のBGMとBGMの入れ替えに利用する変数
		public GmObjSound currentBgm { get; set; }
		public GmObjSound oldBgm { get; set; }

		/// 現在のイントロとイントロの入れ替えに利用する変数
		public GmObjSound currentIntro { get; set; }
		public GmObjSound oldIntro { get; set; }

		/// シーンが変わっても前のBGMを再生
		public bool bgmConitnue { get; set; }

		/// レイアウト読み込み中のローダー
		public GmXMLLoader xmlLoader { get; set; }

		/// 直前のシーン名
		public string prevSceneName { get; set; }

		/// トップページ名
		public string topPageName { get; set; }

		/// 直前のシーンへ
		// この関数を呼ぶと、シーン履歴（mSceneNameHistory）からpopしたシーンが
		// mNextSceneNameに入る。
		public void prevSceneChange() {
			if (mSceneNameHistory.Count == 0) {
				Debug.Log("シーン履歴が一つも無いのでトップページへ");
				nextScene = GmMain.homeSceneName;
			} else {
				string pre = mSceneNameHistory[mSceneNameHistory.Count - 1] as string;
				if (pre != null) {
					mIsPrevScene = true;
					nextScene = pre;

					// シーン履歴から指定の場所まで消去
					mSceneNameHistory.RemoveRange(mSceneNameHistory.Count - 1, 1);
				}
			}
		}

		/// 指定のシーンへ
		/// 引数の sceneName まで シーンが戻る。
		/// sceneName 履歴にない場合は一個前に。
		/// 履歴が一つもない場合はトップページへ
		public void prevSceneChange(string sceneName) {
			// Searches from the top of the stack down. A match is queued, and it and every entry
			// above it are removed: [A, B, C] with B queues B and leaves [A]. An absent name only
			// writes a log and queues nothing.
			if (mSceneNameHistory.Count == 0) {
				Debug.Log("シーン履歴が一つも無いのにprevSceneが呼ばれました");
			}
			int i;
			for (i = mSceneNameHistory.Count - 1; i >= 0; i--) {
				string pre = mSceneNameHistory[i] as string;
				if (pre != null && pre.Equals(sceneName)) {
					mIsPrevScene = true;
					nextScene = sceneName;

					// シーン履歴から指定の場所まで消去
					mSceneNameHistory.RemoveRange(i, mSceneNameHistory.Count - i);
					break;
				}
			}
			// i ends below zero only when the loop ran out without a match, including when the
			// history is empty.
			if (i < 0) {
				Debug.Log(sceneName + "は履歴に見つかりませんでした");
			}
		}

		/// シーン履歴表示
		public void debugLogSceneHistory() {
			Debug.Log("シーン履歴");
			for (int i = 0; i < mSceneNameHistory.Count; i++) {
				string pre = mSceneNameHistory[i] as string;
				if (pre != null) {
					Debug.Log(pre);
				}
			}
		}

		/// シーン履歴リセット
		public void resetSceneHistory() {
			mSceneNameHistory.Clear();
		}


		/// シーン履歴追加
		public void addSceneHistory(string sceneName) {
			// Appends without checking for duplicates.
			mSceneNameHistory.Add(sceneName);
		}
		
		/// シーンの破棄
		~GmSceneManager() {
			mCurrentScene = null;
			mNextScene    = null;
			mSceneArray   = null;
		}
		
		/// シーン管理システムの初期化
		public void OnInit() {
		}

		/// システムポップアップのボタンを押した時に各シーンから呼ばれる処理
		// この関数は継承型のポップアップのコールバック関数へ渡される
		public bool OnSystemPopupEnded(int popupNo, GmObjUIButton btn) {
			SYSTEM_POPUP_TYPE popupType = (SYSTEM_POPUP_TYPE)popupNo;
			if (popupType == GmSceneManager.SYSTEM_POPUP_TYPE.WWW_ERROR) {
				// HTTPエラーは一時的なエラーの場合があるのでResetをかけて再実行
				if (GmMain.GetSceneManager().wwwUserNo <= WWW_USERNO_SCENE_COMM) {
					GmMain.GetHttpManager().resetErrorInfo();
					mCurrentScene.OnWWWFailure(GmMain.GetSceneManager().wwwUserNo, GmMain.GetHttpManager().errNo); 
				} else {
					GmMain.GetHttpManager().resetErrorInfo();
					mCurrentScene.OnSystemWWWFailure(GmMain.GetSceneManager().wwwUserNo, GmMain.GetHttpManager().errNo); 
				}
				// A failure once the scene is running returns to UPDATE. A failure during loading
				// restarts at PRE_LYT_CREATE and queues the top history scene, which is swapped in
				// only after the state reaches END.
				if (sceneState >= SCENE_STATE.UPDATE) {
					// シーン側でWWWFailureを呼んだ場合
					sceneState = SCENE_STATE.UPDATE;
				} else {
					// それ以外の場合はシーンをリロードする
					sceneState = SCENE_STATE.PRE_LYT_CREATE;
					prevSceneChange();
				}
				return true;
			} else if (popupType == SYSTEM_POPUP_TYPE.CLIENT_APP_UPDATE) {
				// クライアント（アプリ）アップデートならすぐにアップデートページに飛ばす
				GmMain.GetUserMain().OnClientAppUpdate();
				return false;
			} else if (popupType == SYSTEM_POPUP_TYPE.MAINTENANCE) {
				// メンテナンス中ならメンテナンス処理へ
				GmMain.GetUserMain().OnMaintenance();
				return false;
			} else if (popupType == SYSTEM_POPUP_TYPE.SERVER_APP_UPDATE) {
				// サーバーアップデートならHTTPリクエストを解除し呼び出し元に戻り
				GmMain.GetHttpManager().RequestClear();
				// Clears pending requests and marks master data for update before switching state.
				m_isfirst = false;
				GmDefine.MASTER_UPDATE_FALG = true;

				//シーン状態の記憶
				if (sceneState != SCENE_STATE.SERVER_APP_UPDATE_ERROR) {
					m_PrevUpdateState = sceneState;
				}
				m_StateNext = SCENE_STATE.SERVER_APP_UPDATE;
				Debug.LogWarning ("更新");
				Debug.LogWarning ("m_isfirst="+m_isfirst);
				Debug.LogWarning ("m_PrevUpdateState="+m_PrevUpdateState);
				Debug.LogWarning ("m_StateNext="+m_StateNext);
				Debug.LogWarning ("sceneState="+sceneState);
				//アップデートシーン時にダウンロード
				if (sceneState != m_StateNext) {
					sceneState = m_StateNext;
					m_isfirst = true;
				}

				return false;
			}
			else if (popupType == SYSTEM_POPUP_TYPE.DATA_RELOAD) {
				// マスターデータの再読み込み
				GmMain.GetHttpManager().RequestClear();
				m_isfirst = false;
				GmDefine.MASTER_UPDATE_FALG = true;

				//シーン状態の記憶
				m_PrevUpdateState = sceneState;
				m_StateNext = SCENE_STATE.DATA_RELOAD;
				Debug.LogWarning ("更新");
				Debug.LogWarning ("m_isfirst=" + m_isfirst);
				Debug.LogWarning ("m_PrevUpdateState=" + m_PrevUpdateState);
				Debug.LogWarning ("m_StateNext=" + m_StateNext);
				Debug.LogWarning ("sceneState=" + sceneState);
				//アップデートシーン時にダウンロード
				if (sceneState != m_StateNext) {
					sceneState = m_StateNext;
					m_isfirst = true;
				}

				return false;
			}
			else if (popupType >= SYSTEM_POPUP_TYPE.USER) {
				// ユーザーポップアップ
				return GmMain.GetUserMain().OnSystemPopupUserEnded(popupNo - (int)SYSTEM_POPUP_TYPE.USER);
			} else if (popupType >= SYSTEM_POPUP_TYPE.THROW) {
				// 何もしない
				return true;
			}
			return true;
		}

		/// レスポンスエラー処理
		private bool IsWWWError() {
			// WWWが完了し、エラーが発生していたら、
			// エラーコードを見てエラーハンドリングを行う。
			if (GmMain.GetHttpManager().IsError()) {
				return true;
			}
			return false;
		}

		/// シーン管理システムの更新
		public void OnUpdate() {
			// 未使用アセット解放用タイマー（5分周期）
			mUnloadUnusedAssetsTimer += Time.deltaTime;
			if (mUnloadUnusedAssetsTimer >= 300.0f) {
				mUnloadUnusedAssetsTimer = 0.0f;
			}
			// ガベージコレクション用タイマー（3分周期）
			mGCTimer += Time.deltaTime;
			if (mGCTimer >= 180.0f) {
				mGCTimer = 0.0f;
			}

			// シーンチェンジチェック
			// クライアント内でのみ使用されるもの、WWWなどで取得した値をシーンチェンジ前に使うことはできない。
			if (sceneState == SCENE_STATE.END && mNextSceneName != null) {
				GmMain.LayerCameraAllReset();
				User.Main.getChipLayer().UpdateForce();
				

				// A forward move to a scene with a different name pushes the outgoing name. Going
				// back, or re-entering the same scene, does not.
				if (mCurrentScene != null && !mIsPrevScene && !mCurrentScene.name.Equals(mNextScene.name)) {
					mSceneNameHistory.Add(mCurrentScene.name);
				}
				
				sceneState = SCENE_STATE.INIT;
				
				// The outgoing scene's fade-out listener becomes the incoming scene's fade-in
				// listener, so one transition can span both scenes.
				GmScene.FadeInOutListener listener = null;
				
				if (mCurrentScene != null) {
					listener = mCurrentScene.fadeOutListener;
					prevSceneName = mCurrentScene.name;
				}
				
				mCurrentScene = mNextScene;
				// Reaching the home scene clears the whole history.
				if (mCurrentScene != null && mCurrentScene.name.Equals(GmMain.homeSceneName)) {
					resetSceneHistory();
				}
				
				mCurrentScene.fadeInListener = listener;
				mNextSceneName = null;
				mNextScene = null;
				GmAssetBundleManager.CheckAssetBundle();
			}

			// ゲームシーンステート
			if (mCurrentScene != null) {
				// 前のシーンのリソースを削除
				if (sceneState >= SCENE_STATE.INIT && sceneState <= SCENE_STATE.FADEIN
					&& mPrevScene != null && mPrevScene.OnFadeOut()) {
					mPrevScene.OnRelease();
					mPrevScene.layout = null;
					mPrevScene = null;
				}
				
				// シーンごとの挙動
				switch(sceneState) {
					// シーンの初期化
					case SCENE_STATE.INIT: {
                       if (bgmConitnue == true){
                            bgmConitnue = false; //1度だけ通す

                        //鳴らす音が指定されている時
                        }else if (!String.IsNullOrEmpty(mCurrentScene.bgmFilePath)) {
                            //鳴っている音が指定がない時
                            if (String.IsNullOrEmpty(currentBgmFilePath) ||  
                                //鳴っている音とURLが異なるとき
                                ( !String.IsNullOrEmpty(currentBgmURL)
                                    && !currentBgmURL.Equals(mCurrentScene.bgmURL) )
                                || !currentBgmFilePath.Equals(mCurrentScene.bgmFilePath )) {

							    // A playing BGM fades out and is released at once. One that is not
							    // playing is released directly unless an intro is still playing.
							    oldBgm = currentBgm;
						        if (oldBgm != null) {
									// すでにBGMが再生されているのとそうでないのとで止め方を変える
									if (oldBgm.isPlay) {
							        	oldBgm.FadeOutAndRelease(0.0f);
									} else {
										// 再生されていない場合はイントロが動いてる所だけ
										if (currentIntro != null && currentIntro.isPlay) {
											// イントロ再生中はBGMを解放しない
										} else {
											// 再生されていない場合はすぐに開放してもいい。
											oldBgm.RemoveParentRelease();
										}
									}
						        }
						        
								oldIntro = currentIntro;
								
						        if (oldIntro != null) {
							        if (oldIntro.isPlay) {
							        	oldIntro.FadeOutAndRelease(0.0f);
							        } else {
										oldIntro.RemoveParentRelease();
									}
								}
						        
								currentBgmFilePath = mCurrentScene.bgmFilePath;
								currentBgmURL = mCurrentScene.bgmURL;
								currentIntroFilePath = mCurrentScene.introFilePath;
								currentIntroURL = mCurrentScene.introURL;

						        currentIntro = null;
						        
						        // With an intro, the intro starts first. The new BGM is chained
						        // with SetNext, added and stopped, so its start is left to the
						        // intro object. Without an intro the BGM fades in at once.
						        if (!String.IsNullOrEmpty(currentIntroFilePath)) {
						            currentIntro = new GmObjSound("SYS_INTRO", currentIntroFilePath, currentIntroURL, false, GmObjSound.SOUND_TYPE.BGM, false);
						            currentIntro.FadeIn(0.0f);
						        }
						        
						        currentBgm = new GmObjSound("SYS_BGM", currentBgmFilePath, currentBgmURL, true, GmObjSound.SOUND_TYPE.BGM, false);
						        
						        if (currentIntro == null) {
						            currentBgm.FadeIn(0.0f);
						        } else {
						            currentIntro.SetNext(currentBgm);
						            GmMain.GetBaseLayout().AddObject(currentIntro);
						            currentBgm.Stop();
						        }
						        
						        GmMain.GetBaseLayout().AddObject(currentBgm);
						    }
                        }

						// Clears the scene's own nextScene, so UPDATE does not fade out
						// immediately because of a leftover request.
						mCurrentScene.nextScene = null;
						mCurrentScene.layout = null;
						selectObject = null;
						sceneState = SCENE_STATE.WWW;
						break;
					}
					
					// HTTPのリクエストを投げる
					case SCENE_STATE.WWW: {
						mCurrentScene.OnPreWWW();
						if (!String.IsNullOrEmpty(mCurrentScene.wwwName)) {
							GmMain.GetSceneManager().currentScene.WWWStart(mCurrentScene.wwwName, WWW_USERNO_SCENE_COMM, false);
							sceneState = SCENE_STATE.WWW_XMLFILE_LOADWAIT;
						} else {
							if (GmMain.GetHttpManager().IsRequestEmpty()) {
								if(GmDefine.RESULT_LOGIN_FLAG != 0 && GmDefine.INIT_WWW_COMPLETE) {
									Debug.Log("WWW_Login!!");
								}
								sceneState = SCENE_STATE.PRE_LYT_CREATE;
							} else {
								sceneState = SCENE_STATE.WWW_XMLFILE_LOADWAIT;
							}
						}
						break;
					}
					
					// HTMLファイル（レスポンスではない）待ち
					case SCENE_STATE.WWW_XMLFILE_LOADWAIT: {
						if (GmXMLLoader.error) {
							sceneState = SCENE_STATE.XML_DOWNLOAD_ERROR;
							break;
						}
						if (GmXMLLoader.loadFileCount == 0) {
							sceneState = SCENE_STATE.WWW_WAIT;
						}
						break;
						
					}
					
					// レスポンス待ち
					case SCENE_STATE.WWW_WAIT: {
						
						// エラーチェック
						
						if (IsWWWError()) {
							break;
						}
						
						// WWWが正常に完了していたら次へ、
						if (GmMain.GetHttpManager().IsDone()) {
                            //非同期通信の時も通す
							if (!WWWSyncFlag) {
								if (isSyncWWW) {
									sceneState = SCENE_STATE.PRE_LYT_CREATE;
								}
							} else {
								sceneState = SCENE_STATE.PRE_LYT_CREATE;
							}
						}
						else if (!GmDefine.INIT_WWW_COMPLETE) {
							// Before the initial HTTP setup has completed, the wait is skipped and
							// OnUpdate returns immediately.
							sceneState = SCENE_STATE.PRE_LYT_CREATE;
							return;
						
						}
						break;
					}
					
					// レイアウトファイル読み込みファイルの読み込みの前処理
					// ポップアップの場合はスルー扱い
					case SCENE_STATE.PRE_LYT_CREATE: {
						if (mPrevScene != null) {
							break;
						}
						if (!mCurrentScene.isPopup) {
							Debug.Log("SCENE_STATE.PRE_LYT_CREATE");
							GmObjLayout.InitializeAnimation();
							mCurrentScene.OnPreInit();
							sceneState = SCENE_STATE.LOAD_SYNC;
						}
						break;
					}
					//ロードの状態
					case SCENE_STATE.LOAD_SYNC: {

						bool isFinish = mCurrentScene.OnLoadSync();
						if(isFinish)
							sceneState = SCENE_STATE.LYT_CREATE;

						break;
					}
					//レイアウトファイルの作成
					case SCENE_STATE.LYT_CREATE: {
						if (mPrevScene != null) {
							break;
						}
						if (mCurrentScene.layoutName != null && mCurrentScene.layoutName.Length > 0) {
							Debug.Log("SCENE_STATE.LYT_CREATE");
							GmXMLLayout loader = new GmXMLLayout();
							xmlLoader = loader;
							mCurrentScene.layout = loader.LoadFile(mCurrentScene.layoutName, mCurrentScene.layoutUrl,
													(layoutCreateParamObject != null) ? layoutCreateParamObject : mCurrentScene, 
													(layoutCreateParamObject != null) ? mCurrentScene : null, 0) as GmObjLayout;
							
							if (GmXMLLoader.loadFileCount > 0) {
								sceneState = SCENE_STATE.LYT_CREATE_XMLFILE_LOADWAIT;
							} else {
								sceneState = SCENE_STATE.LYT_CREATE_COMPLETE;
							}

						} else {
							// Without a layout, OnInit runs here and LYT_CREATE_COMPLETE is
							// skipped.
							Debug.Log("シーンにレイアウトが指定されていません");
							mCurrentScene.OnInit();
							sceneState = SCENE_STATE.FADEIN;
						}
						break;
					}
					
					// HTMLファイル（レスポンスではない）待ち
					case SCENE_STATE.LYT_CREATE_XMLFILE_LOADWAIT: {
						if (GmXMLLoader.error) {
							layoutCreateParamObject = null;
							xmlLoader = null;
							sceneState = SCENE_STATE.XML_DOWNLOAD_ERROR;
							break;
						}
						
						if (GmXMLLoader.loadFileCount == 0) {
							//シーンファイルが読み終わった時に
							Debug.Log("SCENE_STATE.LYT_CREATE_XMLFILE_LOADWAIT");
							GmMain.GetSceneManager().NowLoadingClose();
							mCurrentScene.layout = xmlLoader.returnObject as GmObjLayout;
							mCurrentScene.layout.touchEnable = false;

							sceneState = SCENE_STATE.LYT_CREATE_COMPLETE;
						}
						break;
					}
					
					// 生成の初期化
					case SCENE_STATE.LYT_CREATE_COMPLETE: {
						Debug.Log("SCENE_STATE.LYT_CREATE_COMPLETE");
						layoutCreateParamObject = null;
						xmlLoader = null;
						mCurrentScene.OnInit();
						mCurrentScene.layout.visible = false;
						sceneState = SCENE_STATE.FADEIN;
						// 同じフレームでフェードインを開始する
						goto case SCENE_STATE.FADEIN;
					}
					
					// フェードイン中
					case SCENE_STATE.FADEIN: {
						NowLoadingUpdate();

						if (mCurrentScene.isPopup) {
							break;
						}
						bool isSceneChange = true;

						// 前のシーンが残っている場合は次の処理に移行しない
						if (mPrevScene != null) {
							isSceneChange = false;
						}

						if (mCurrentScene.layout != null && mCurrentScene.layout.visible == false) {
							mCurrentScene.layout.visible = true;
						}
						if (!mCurrentScene.OnFadeIn()) {
							isSceneChange = false;
						}

						
						if (isSceneChange) {
							// 前のシーンを消去
							if (mPrevScene != null) {
								mPrevScene.OnRelease();
								mPrevScene = null;
							}
							
							if (eventListener != null) {
								eventListener.OnScenePostFadeIn();
							}

							mIsPrevScene = false;
							
                            //一個先のシーンがない
							if (String.IsNullOrEmpty(nextScene)){
								if (mCurrentScene.layout != null) {
									mCurrentScene.layout.touchEnable = true;
								}
                                //通常シーンの時
								if (!mCurrentScene.isPopup){
									GmMain.GetBaseLayout().touchEnable = true;
								}
							}

							// UPDATEへ
							sceneState = SCENE_STATE.UPDATE;
						}

						break;
					}
					
					// 安定時
					case SCENE_STATE.UPDATE: {
						NowLoadingUpdate();
						mCurrentScene.OnUserUpdate();
						
						if (mCurrentScene.nextScene != null) {
							GmMain.GetBaseLayout().touchEnable = false;
							sceneState = SCENE_STATE.FADEOUT;
						}
						
						break;
					}
					
					// フェードアウト
					case SCENE_STATE.FADEOUT: {
						NowLoadingUpdate();
						if (mCurrentScene.OnFadeOut()) {
							sceneState = SCENE_STATE.RELEASE;
						}
						break;
					}
					
					// 環境のリリース
					case SCENE_STATE.RELEASE: {
						//レイアウト対象のシーンのOnReleaseに移動
						mCurrentScene.OnRelease();
						
						sceneState = SCENE_STATE.END;
						break;
					}

					// アプリケーションアップデート
					case SCENE_STATE.SERVER_APP_UPDATE: {
						if (m_isfirst) {
							m_isfirst = false;
							m_AppUpdate.load();
						}
						if (m_AppUpdate.isSync()) {
							// エラーチェック
							if (m_AppUpdate.isError()) {
								GmMain.GetSceneManager().currentScene.isWarningPopup = true;
								GmMain.GetSceneManager().currentScene.isSystemPopup  = true;
								GmMain.GetSceneManager().currentScene.PopUpOpen(GmScene.POPUP_TYPE.OK, (int)SYSTEM_POPUP_TYPE.SERVER_APP_UPDATE, 400, "$red$" +"バージョン更新" ,"データ更新に失敗しました\n「ＯＫ」ボタンを押すと通信を\n再度行いますので\n電波状態の良い場所で\nリトライしてください", string.Empty);
								sceneState = SCENE_STATE.SERVER_APP_UPDATE_ERROR;
								break;
							}
							// On success the saved state is restored and both tracking fields are
							// set to it. The fetched server version is stored in PlayerPrefs.
							sceneState = m_PrevUpdateState;
							m_StateNext = sceneState;
							m_PrevUpdateState = sceneState;
							m_isfirst = false;
							mCurrentScene.OnAppUpdateEnded();
							GmDefine.CURRENT_SERVER_APP_VERSION = GmDefine.RESULT_SERVER_APP_VERSION;
							PlayerPrefs.SetInt("server_app_version", GmDefine.CURRENT_SERVER_APP_VERSION);
						}
						m_AppUpdate.Update();
						break;
					}
					// アップデート失敗時（ポップアップの操作待ち）
					case SCENE_STATE.SERVER_APP_UPDATE_ERROR:{
						break;
					}

					case SCENE_STATE.XML_DOWNLOAD_ERROR: {						
						break;
					}

					// マスターの再取得
					case SCENE_STATE.DATA_RELOAD:
					{
						if (m_isfirst) {
							m_isfirst = false;
							m_AppUpdate.load();
						}
						if (m_AppUpdate.isSync()) {
							// エラーチェック
							if (m_AppUpdate.isError()) {
								GmMain.GetSceneManager().currentScene.isWarningPopup = true;
								GmMain.GetSceneManager().currentScene.isSystemPopup = true;
								GmMain.GetSceneManager().currentScene.PopUpOpen(GmScene.POPUP_TYPE.OK, (int)SYSTEM_POPUP_TYPE.DATA_RELOAD, 400,
									"$red$" + "データ再取得", "データ取得に失敗しました\n「ＯＫ」ボタンを押すと通信を\n再度行いますので\n電波状態の良い場所で\nリトライしてください", string.Empty);
								sceneState = SCENE_STATE.DATA_RELOAD_ERROR;
								break;
							}
							sceneState = SCENE_STATE.DATA_RELOAD_END;
							m_StateNext = sceneState;
							m_PrevUpdateState = SCENE_STATE.DATA_RELOAD;
							m_isfirst = false;

							// シーン側でマスターを再取得する
							mCurrentScene.OnDataReloadUpdate();

							// サーバーのAPIバージョンを記憶する
							GmDefine.CURRENT_SERVER_APP_VERSION = GmDefine.RESULT_SERVER_APP_VERSION;
							PlayerPrefs.SetInt("server_app_version", GmDefine.CURRENT_SERVER_APP_VERSION);
						}
						m_AppUpdate.Update();
						break;
					}
					// マスターの再取得ができない場合。
					case SCENE_STATE.DATA_RELOAD_ERROR:
					{
						break;
					}
					// マスターの再読み込み後の次シーンの準備
					case SCENE_STATE.DATA_RELOAD_END:
					{
						NowLoadingUpdate();
						// このステートからもとに戻る
						if (m_PrevUpdateState == SCENE_STATE.DATA_RELOAD) {
							m_PrevUpdateState = SCENE_STATE.DATA_RELOAD_END;
							sceneState = SCENE_STATE.UPDATE;
							m_isfirst = false;
							mCurrentScene.OnDataReloadEnded();
						}
						break;
					}
				}
				
			}
		}
		
		/// シーン管理システムのGUI描画
		public void OnGUI() {
			if (mCurrentScene != null) {
				mCurrentScene.OnGUI();
			}
		}

		/// シーン管理システムのリリース
		public void OnRelease() {
		}
		
		/// シーンの追加
		/// scene：シーン
		public void AddScene(GmScene scene) {
			int i = 0;
			for (; i < mSceneArray.Count; i++) {
				GmScene scn = mSceneArray[i] as GmScene;
				
				if (scn.name.CompareTo(scene.name) == 0) {
					break;
				}
			}
			
			if (i >= mSceneArray.Count) {
				scene.mng = this;
				mSceneArray.Add(scene);
			} else {
				Debug.Log("シーン名[" + scene.name + "]は重複しています。");
			}
		}

		/// 次シーンへアクセサ
		protected string mNextSceneName;
		/// <summary>
		/// Reading returns the queued name. Writing goes through ChangeScene, so an unknown name
		/// leaves the earlier queued name in place.
		/// </summary>
		public string nextScene {
			get { return mNextSceneName; }
			set { ChangeScene(value); }
		}
		
		/// 次シーン設定
		public void ChangeScene(string name) {
			if (name == null) {
				return;
			}
			
			int i = 0;
			for (; i < mSceneArray.Count; i++) {
				GmScene scn = mSceneArray[i] as GmScene;
				
				if (scn.name.CompareTo(name) == 0) {
					eventListener.OnSceneNext();
					mNextSceneName = name;
					mNextScene = scn;
					break;
				}
			}
			
			if (i >= mSceneArray.Count) {
				Debug.Log("シーン名[" + name + "]は存在しません。");
			}
		}

		/// シーン名からシーンオブジェクトを取得
		public GmScene GetSceneInstance(string name) {
			if (name == null) {
				return null;
			}
			
			int i = 0;
			for (; i < mSceneArray.Count; i++) {
				GmScene scn = mSceneArray[i] as GmScene;
				
				if (scn.name.CompareTo(name) == 0) {
					return scn;
				}
			}
			
			if (i >= mSceneArray.Count) {
				Debug.Log("シーン名[" + name + "]は存在しません。");
			}

			return null;
		}
		
		/// 表示中のポップアップがシステムポップアップか
		private bool isSystemPopup { get; set; }

		/// ポップアップを開く
		public GmObjLayout PopUpOpenBase(GmScene.POPUP_TYPE type, int popupNo, int height, string textTop, string textCenter, string textBottom, GmObjLayout userLayout, 
				string btn00FilePath, string btn01FilePath, int scrollY) {
			bool isCancel = false;
			// ポップアップを開く前に既にポップアップが開いている場合はそれを閉じてから
			if (popupParam.isPopup) {
				Debug.Log("ポップアップはすでに開いています");
				// ポップアップを閉じるだけで、オペレーション中断関数(OnPopupEnded)は呼ばれない
				PopupClose(null);
				isCancel = true;
			}
			if (popupParam.isSystemPopup) {
				mCurrentScene.OnSystemPopupStart(popupNo);
			} else {
				mCurrentScene.OnPopupStart(popupNo);
			}
			if (!popupParam.isSilentPopup) {
				if (!popupParam.isWarningPopup) {
					GmMain.SysSePlay("DIALOG");
				} else {
					GmMain.SysSePlay("DIALOG");
				}
			}
			// When a popup replaces another one, the base touch flag saved before the first popup
			// is kept.
			if (!isCancel) {
				mIsBaseLayoutTouchEnable = GmMain.GetBaseLayout().mTouchEnable;
			}
			GmMain.GetBaseLayout().touchEnable = true;
			GmXMLLayout loader = new GmXMLLayout();
			GmObjLayout popup = loader.LoadFile("SystemGraphic/PopUp/layout", this, LAYOUT_OPEN_PARAM) as GmObjLayout;
			popup.touchListener = popupParam.touchListener;

			GmObjLayer parent_layer = popup.FindObject("SYS_POPUP_SCROLL_LAYER") as GmObjLayer;

			if (popupParam.isSystemPopup) {
				popup.SetLayerChildAll(GmObjDraw.LAYER.SYS_POPUP);
				if (parent_layer != null) {
					parent_layer.layer = GmObjDraw.LAYER.SYS_POPUP_SCROLL;
				}
			}
			GmMain.GetBaseLayout().AddObject(popup);
			// Stored for PopupClose, which hands it to the end handlers.
			mPopupNo = popupNo;

			// A型（高さ変動型）ポップアップ専用ユーザー部品の受け入れXML識別名は「USER_PARTS」
			if (userLayout != null) {
				popup.AddObject(userLayout);
			}
			// ポップアップを置くレイヤーの位置を調整
			GmObjLayout offset_layout = popup.FindObject("SYS_POPUP_OFFSET") as GmObjLayout;
			// The offset applies to this popup only and is reset to zero.
			if (offset_layout != null) {
				offset_layout.posY += popupParam.popupOffsetPosY;
				popupParam.popupOffsetPosY = 0;
			}

			// With sizeWidth starting at 0, the width is read from the SYS_POPUP_BG sprite.
			int sizeWidth = 0;
			int sizeHeight = height;

			popup.Init();
			GmObjSprite bgObj = popup.FindObject("SYS_POPUP_BG") as GmObjSprite;
			if (sizeWidth != 0) {
				if (bgObj != null) {
					bgObj.sizeWidth = sizeWidth;
				}
			} else {
				if (bgObj != null) {
					sizeWidth = (int)bgObj.sizeWidth;
				}
			}
			
			// A non-zero height is scaled by 512/441 and rounded for the background: 400 gives
			// 464. Zero reads the height from the sprite.
			if (sizeHeight != 0) {
				if (bgObj != null) {
					bgObj.sizeHeight = (int)(512.0f * sizeHeight / 441.0f + 0.5f);
				}
			} else if (sizeHeight == -1) {
					bgObj.visible = false;
			} else {
				if (bgObj != null) {
					sizeHeight = (int)bgObj.sizeHeight;
				}
			}

			// スクロールレイヤーのサイズ・位置を計算
			if (loader != null) {
				parent_layer.posX    = bgObj.posX - bgObj.sizeWidth  / 2 + 16.0f;
				parent_layer.sizeWidth  = bgObj.sizeWidth - 32.0f;
				parent_layer.posY    = bgObj.posY - bgObj.sizeHeight / 2 + 16.0f;
				parent_layer.sizeHeight = bgObj.sizeHeight - 32.0f;
			}
			// 内容が空の場合は背景は表示しない
			if (type == GmScene.POPUP_TYPE.DIALOG_ONLY) {
				bgObj.visible = false;
			}
			
			// The top and bottom pieces move by half the requested height, unscaled, ±26: height
			// 400 moves the top by +226 and the bottom by −174.
			bgObj = popup.FindObject("SYS_POPUP_BG_T") as GmObjSprite;
			bgObj.posY += sizeHeight / 2 + 26;
			// 内容が空の場合は背景は表示しない
			if (type == GmScene.POPUP_TYPE.DIALOG_ONLY) {
				bgObj.visible = false;
			}
			
			bgObj = popup.FindObject("SYS_POPUP_BG_U") as GmObjSprite;
			bgObj.posY -= (sizeHeight / 2) - 26;
			// 内容が空の場合は背景は表示しない
			if (type == GmScene.POPUP_TYPE.DIALOG_ONLY) {
				bgObj.visible = false;
			}
			
			GmObjRichText text = popup.FindObject("SYS_POPUP_TEXT00") as GmObjRichText;
			
			// Bit 1 marks top text and bit 2 bottom text.
			int textMask = 0;
			if (textTop != null && textTop.Length > 0) {
				text.posX = GmDefine.SCR_W / 2;
				text.posY = GmDefine.SCR_H / 2 - sizeHeight / 2 + 20;
				text.SetText(textTop);
				textMask |= 1;
			} else {
				text.visible = false;
			}
			
			text = popup.FindObject("SYS_POPUP_TEXT02") as GmObjRichText;
			bool	isTextBottom = false;
			if (textBottom != null && textBottom.Length > 0) {
				text.posX = GmDefine.SCR_W / 2;
				text.posY = GmDefine.SCR_H / 2 + sizeHeight / 2 - 75;
				text.SetText(textBottom);
				textMask |= 2;
				isTextBottom = true;
			} else {
				text.visible = false;
			}
			
			text = popup.FindObject("SYS_POPUP_TEXT01") as GmObjRichText;
			// isCenterScroll is set true here, so the center text is anchored top-center at posY 0
			// inside the scroll area.
			if (textCenter != null && textCenter.Length > 0) {
				text.posX = sizeWidth / 2 + 190;
				text.posY = sizeHeight / 2 - 35;
				popupParam.isCenterScroll = true;
				
				if (!popupParam.isCenterScroll) {
					text.anchor = GmObjDraw.ANCHOR.MIDDLE_CENTER;

					if (textMask == 0) {
						text.posY -= 30;
					} else if (textMask == 1) {
						text.posY -= 20;
					} else if (textMask == 2) {
						text.posY -= 35;
					} else if (textMask == 3) {
						text.posY -= 60;
					}
				} else {
					text.anchor = GmObjDraw.ANCHOR.TOP_CENTER;
					text.posY = 0;
				}
				
				if (popupParam.isSystemPopup) {
					text.layer = GmObjDraw.LAYER.SYS_POPUP_SCROLL;
				}
				
				// bgObj now refers to SYS_POPUP_BG_U, so the wrap width is that sprite's width
				// minus 80.
				text.sizeOrgWidth = bgObj.sizeWidth - 80;
				text.setAlign(popupParam.centerTextAlign, false);
				text.SetText(textCenter);
			} else {
				text.visible = false;
			}
			
			GmObjLayoutScroll scrollArea = popup.FindObject("SYS_POPUP_SCROLL") as GmObjLayoutScroll;
			if (popupParam.isCenterScroll) {
				scrollArea.touchEnable = true;
			} else {
				scrollArea.touchEnable = false;
			}

			// Scrolling touch ends up enabled whatever isCenterScroll holds.
			scrollArea.touchEnable = true;


			// The scroll area's height is the popup height minus 190 with bottom text, or minus 80
			// otherwise: 400 gives 210 or 320.
			scrollArea.startPosX = GmDefine.SCR_W / 2 - sizeWidth / 2 - 190;
			scrollArea.startPosY = (GmDefine.SCR_H / 2 - sizeHeight / 2) + 80;
			
			parent_layer.posX = scrollArea.startPosX;
			parent_layer.posY = scrollArea.startPosY - 16;
			
			scrollArea.sizeOrgWidth = (float)(sizeWidth - 48);
			scrollArea.sizeWidth = (float)(sizeWidth - 48);
			if (type == GmScene.POPUP_TYPE.DIALOG_ONLY) {
				scrollArea.sizeOrgHeight = (float)(sizeHeight - 80);
				scrollArea.sizeHeight = (float)(sizeHeight - 80);
			} else {
				scrollArea.sizeOrgHeight = (float)(sizeHeight - (isTextBottom ? 190 : 80));
				scrollArea.sizeHeight = (float)(sizeHeight - (isTextBottom ? 190 : 80));
			}
			
			parent_layer.sizeWidth = scrollArea.sizeWidth;
			parent_layer.sizeHeight = scrollArea.sizeHeight - 10.0f;
			
			// Without an explicit scrollY, the scroll range is the center text height plus 50. The
			// center text object is measured even when it is hidden.
			scrollArea.scrollMaxY = scrollY != 0 ? scrollY : text.GetMaxHeight() + 50;
			scrollArea.scrollBarPosY = -10;
			
			// A lone button sits centered 45 below the popup's bottom edge. Two-button types move
			// them to a quarter and three quarters of the screen width, pulled 30 toward the
			// middle.
			int okPosX = (int)(GmDefine.SCR_W / 2);
			int okPosY = (int)(GmDefine.SCR_H / 2 + sizeHeight / 2) + 45;
			int noPosX = (int)(GmDefine.SCR_W / 2);
			int noPosY = (int)(GmDefine.SCR_H / 2 + sizeHeight / 2) + 45;
			// Trace for OK_CANCEL: the defaults give btn00 sys_ok and btn01 sys_back, then the
			// later swap puts back on the left with CANCEL and its sound, and ok on the right with
			// OK and its sound.
			int okIndex = POPUP_BUTTON_OK;
			int ngIndex = POPUP_BUTTON_CANCEL;

			GmObjSound okSound = null;
			GmObjSound ngSound = null;

			if (popupParam.popupOkSound == null) {
				okSound = GmMain.GetSysSe("OK");
			} else {
				okSound = popupParam.popupOkSound;
			}

			if (popupParam.popupCancelSound == null) {
				ngSound = GmMain.GetSysSe("CANCEL");
			} else {
				ngSound = popupParam.popupCancelSound;
			}

			// Custom sounds apply to this popup only.
			popupParam.popupOkSound = null;
			popupParam.popupCancelSound = null;
			
			if (type == GmScene.POPUP_TYPE.NO_YES || type == GmScene.POPUP_TYPE.CANCEL_OK) {
				okIndex = POPUP_BUTTON_CANCEL;
				ngIndex = POPUP_BUTTON_OK;

				String tmp = btn00FilePath;
				btn00FilePath = btn01FilePath;
				btn01FilePath = tmp;
			}
			
			if (type == GmScene.POPUP_TYPE.YES || type == GmScene.POPUP_TYPE.YES_NO || type == GmScene.POPUP_TYPE.NO_YES) {
				if (btn00FilePath == null || btn00FilePath.Length == 0) {
					btn00FilePath = "Graphic/Prefab/common/sys_yes";
				}
			}
			
			if (type == GmScene.POPUP_TYPE.NO || type == GmScene.POPUP_TYPE.YES_NO || type == GmScene.POPUP_TYPE.NO_YES) {
				if (btn01FilePath == null || btn01FilePath.Length == 0) {
					btn01FilePath = "Graphic/Prefab/common/sys_no";
				}
			}
			
			if (type == GmScene.POPUP_TYPE.OK || type == GmScene.POPUP_TYPE.OK_CANCEL || type == GmScene.POPUP_TYPE.CANCEL_OK) {
				if (btn00FilePath == null || btn00FilePath.Length == 0) {
					btn00FilePath = "Graphic/Prefab/common/sys_ok";
				}
			}
			
			if (type == GmScene.POPUP_TYPE.CANCEL || type == GmScene.POPUP_TYPE.OK_CANCEL || type == GmScene.POPUP_TYPE.CANCEL_OK) {
				if (btn01FilePath == null || btn01FilePath.Length == 0) {
					btn01FilePath = "Graphic/Prefab/common/sys_back";
				}
			}
			
			if (type == GmScene.POPUP_TYPE.OK_CANCEL || type == GmScene.POPUP_TYPE.YES_NO || type == GmScene.POPUP_TYPE.CANCEL_OK || type == GmScene.POPUP_TYPE.NO_YES) {
				okPosX = (int)GmDefine.SCR_W / 4 * 1 + 30;
				noPosX = (int)GmDefine.SCR_W / 4 * 3 - 30;
			}
			
			if (type == GmScene.POPUP_TYPE.YES_NO || type == GmScene.POPUP_TYPE.OK_CANCEL) {
				okIndex = POPUP_BUTTON_CANCEL;
				ngIndex = POPUP_BUTTON_OK;
				String tmp = btn00FilePath;
				btn00FilePath = btn01FilePath;
				btn01FilePath = tmp;

				GmObjSound tmpSound = okSound;
				okSound = ngSound;
				ngSound = tmpSound;
			}
			
			// A button is created only when its path is non-empty. An OK popup gets a second
			// button only if the caller supplied a path for it.
			if (!String.IsNullOrEmpty(btn00FilePath)) {
				GmObjUIButton btn00 = new GmObjUIButton("SYS_POPUP_BTN00", btn00FilePath, null, 
					0, popup.layer, 1, okPosX, okPosY, 0, 0, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 
					this, "OnPopupButton", null, null, null, 0, 0, false);
				btn00.no = okIndex;
				btn00.pri = 4;
				btn00.tapEventPlaySound = okSound;

				popup.AddObject(btn00);
			}
			if (!String.IsNullOrEmpty(btn01FilePath)) {
				GmObjUIButton btn01 = new GmObjUIButton("SYS_POPUP_BTN01", btn01FilePath, null, 
					0, popup.layer, 1, noPosX, noPosY, 0, 0, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 
					this, "OnPopupButton", null, null, null, 0, 0, false);
				btn01.no = ngIndex;
				btn01.pri = 4;
				btn01.tapEventPlaySound = ngSound;
				
				popup.AddObject(btn01);
			}

			// Scene touch stays off while the popup is open. PopupClose turns it back on when the
			// handler returns true.
			if (mCurrentScene.layout != null) {
				mCurrentScene.layout.touchEnable = false;
			}
			
			// The flag is snapshotted, then all one-shot settings are reset, so each popup must
			// set its own.
			isSystemPopup = popupParam.isSystemPopup;
			popupParam.isSystemPopup = false;
			popupParam.isWarningPopup = false;
			popupParam.isCenterScroll = false;
			popupParam.popupOffsetPosY = 0;
			popupParam.touchListener = null;
			popupParam.isPopup = true;
			popupParam.isSilentPopup = false;
			
			// ポップアップアニメーション
			GmObjSprite	btn = popup.FindObject("SYS_POPUP_BTN00") as GmObjSprite;
			GmObjSprite	btn1 = popup.FindObject("SYS_POPUP_BTN01") as GmObjSprite;
			GmObjLayout	offsetlayout = popup.FindObject("SYS_POPUP_OFFSET") as GmObjLayout;
			//枠のスライドイン
			if (offsetlayout != null) {
				offsetlayout.SetAndPlayAnimObjAll(new GmObjAnimDefault.MoveListener(0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN), 1);
			}

			if (btn != null) {
				//枠の上のボタンのスライドイン
				btn.animListener = new GmObjAnimDefault.MoveListener(0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN);
				btn.animPlay(1);
			}
			if (btn1 != null) {
				//枠の上のボタン2のスライドイン
				btn1.animListener = new GmObjAnimDefault.MoveListener(0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN);
				btn1.animPlay(1);
			}

			return popup;
		}
		
		/// ポップアップ閉じる
		public void OnPopupButton(GmObjUIButton btn) {
			UnityEngine.Debug.Log("OnPopupButton start");
			
			// ポップアップレイアウトのOUTアニメを行う
			GmObjLayout popup = GmMain.GetBaseLayout().FindObject("SYS_POPUP") as GmObjLayout;
			
			GmObjSprite	btn00 = popup.FindObject("SYS_POPUP_BTN00") as GmObjSprite;
			GmObjSprite btn01 = popup.FindObject("SYS_POPUP_BTN01") as GmObjSprite;
			GmObjLayout offsetLayout = popup.FindObject("SYS_POPUP_OFFSET") as GmObjLayout;
			//枠のスライドアウト
			if (offsetLayout != null) {
				offsetLayout.SetAndPlayAnimObjAll(new GmObjAnimDefault.MoveListener(0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT), 1);
			}
			if (btn00 != null) {
				//ボタンのスライドアウト
				btn00.animListener = new GmObjAnimDefault.MoveListener(0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT);
				btn00.animPlay(1);
			}
			if (btn01 != null) {
				//ボタン2のスライドアウト
				btn01.animListener = new GmObjAnimDefault.MoveListener(0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT);
				btn01.animPlay(1);
			}
			
			// ポップアップのアウトアニメが終わるのを待つ
			GmMain.gGmMain.StartCoroutine(PopupCloseAnimWait(btn));
		}

		/// <summary>
		/// Waits until the accumulated frame time passes 0.25 s, about 16 frames at 60 fps. That is
		/// longer than the 0.1 s slide-out.
		/// </summary>
		private IEnumerator PopupCloseAnimWait(GmObjUIButton btn) {
			float waitframe = 0;
			while (waitframe <= 0.25f) {
				waitframe += Time.deltaTime;
				yield return 0;
			}
			UnityEngine.Debug.Log("アニメ終了");
			
			PopupClose(btn);
		}
		
		/// ポップアップを閉じる
		/// 閉じるアニメーションが終わった時にコールされる。
		/// 閉じるトリガはOnPopupButtonで、ここではコールされない。
		public void PopupClose(GmObjUIButton btn) {
			// isPopup is cleared before the handlers run, so a handler can open a new popup. Touch
			// is then restored only if no new popup is open and the handler returned true.
			GmObjLayout popup = GmMain.GetBaseLayout().FindObject("SYS_POPUP") as GmObjLayout;
			//ポップアップ表示の終了
			popup.visible = false;
			popup.RemoveParentRelease();

			GmMain.LayerCameraReset(GmObjDraw.LAYER.SYS_POPUP_SCROLL);
			// ポップアップフラグクリア
			popupParam.isPopup = false;
			bool isSys = isSystemPopup;
			isSystemPopup = false;
			bool return_value = false;
			if (btn != null) {
				if (isSys) {
					mCurrentScene.OnSystemPopupEnded(mPopupNo);
					return_value = GmMain.GetSceneManager().OnSystemPopupEnded(mPopupNo, btn);
				} else {
					return_value = mCurrentScene.OnPopupEnded(mPopupNo, btn);
				}
			} else {
				if (isSys) {
					mCurrentScene.OnSystemPopupEnded(mPopupNo);
					return_value = GmMain.GetSceneManager().OnSystemPopupEnded(mPopupNo, btn);
				}
				// Closing without a button always counts as true, whatever the system handler
				// returned.
				return_value = true;
			}
			if ((!popupParam.isPopup) && return_value) {
				if (mCurrentScene.layout != null) {
					mCurrentScene.layout.touchEnable = true;
				}
			}
			
			UnityEngine.Debug.Log("OnPopupButton end");
		}
		
		/// ロード中表示の状態
		protected bool mIsNowLoading;
		protected int mNowLoadingCounter = 0;
		protected float mNowLoadingTimer = 0.0f;

		/// ロード中表示を開く
		public void NowLoadingOpen() {
			// Each call counts, but only the first builds the overlay and disables touch. Opening
			// twice and closing once leaves it shown.
			mNowLoadingCounter++;
			if (mIsNowLoading) {
				return;
			}
			mIsBaseLayoutTouchEnable = GmMain.GetBaseLayout().touchEnable;
			GmMain.GetBaseLayout().TouchEnableForce(false);
			GmXMLLayout loader = new GmXMLLayout();
			GmObjLayout nowLoading = loader.LoadFile("SystemGraphic/nowloading/layout", this, LAYOUT_OPEN_PARAM) as GmObjLayout;
			GmMain.GetBaseLayout().AddObject(nowLoading);
			if (mCurrentScene.layout != null) {
				mCurrentScene.layout.TouchEnableForce(false);
			}
			mIsNowLoading = true;
			mNowLoadingTimer = 0.0f;
		}

		/// ロード中表示を閉じる
		public void NowLoadingClose() {
			// A close while nothing is shown is ignored, so the counter cannot go negative.
			if (!mIsNowLoading) {
				return;
			}
			mNowLoadingCounter--;
			if (mNowLoadingCounter == 0) {
				GmMain.GetBaseLayout().touchEnable = mIsBaseLayoutTouchEnable;
				if (mCurrentScene.layout != null) {
					mCurrentScene.layout.TouchEnableForce(true);
				}
				GmMain.GetBaseLayout().ReleaseObject("SYS_NOWLOADING");
				GmMain.GetBaseLayout().TouchEnableForce(true);
				mIsNowLoading = false;
			}
		}

		/// ロード中表示の更新
		public void NowLoadingUpdate() {
			if (!mIsNowLoading) {
				return;
			}
			// Counts down and reloads to 1.9 s.
			mNowLoadingTimer -= Time.deltaTime;
			if (mNowLoadingTimer <= 0.0f) {
				mNowLoadingTimer = 1.9f;
			}
		}
		
		
		/// ネットワーク通信中のインジケータを表示
		protected bool isWWWNow { get; set; }
		protected GmObjSprite mNowWWWSprite;
		protected int NowWWWCount { get; set; }
		protected bool mIsBaseLayoutTouchEnableWWW;
		/// <summary>
		/// When true, NowWWWOpen blocks base touch and shows the indicator. When false, the request
		/// runs without them, but WWW_WAIT also waits for isSyncWWW. NowWWWClose resets both to
		/// true, so the non-blocking mode lasts for one open/close span.
		/// </summary>
		public bool WWWSyncFlag { get; set; }
		public bool isSyncWWW { get; set; }


		/// インジケータスプライト生成
		public static GmObjSprite BuildIndicatorSprite() {
			return new GmObjSprite("__NOW_WWW__", "SystemGraphic/Indicator/Prefab/Indicator", null,
				0, GmObjDraw.LAYER.SYS_NOWLOADING, 255, GmDefine.SCR_W / 2, GmDefine.SCR_H / 2, 0, 0,	GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 0, 0, false,false);
		}

		/// 通信中インジケータを表示
		public void NowWWWOpen() {
			// Nested opens only increase the count. The first open decides, from WWWSyncFlag at
			// that moment, whether touch is blocked.
			if (isWWWNow) {
				NowWWWCount++;
				Debug.Log("NowWWWOpen = " + NowWWWCount);
				Debug.Log("WWW isSync : " + WWWSyncFlag);
				return;
			}
			if (WWWSyncFlag){
				mIsBaseLayoutTouchEnableWWW = GmMain.GetBaseLayout().touchEnable;
				GmMain.GetBaseLayout().touchEnable = false;
				mNowWWWSprite = BuildIndicatorSprite();

				GmMain.GetBaseLayout().AddObject(mNowWWWSprite);

			}

			isSyncWWW = false;
			isWWWNow = true;
			NowWWWCount++;
			Debug.Log("NowWWWOpen = " + NowWWWCount);
			Debug.Log("WWW isSync : " + WWWSyncFlag);
		}

		/// 通信中インジケータを閉じる
		public void NowWWWClose() {
			// At a count of zero, touch is restored only if it was blocked, the indicator is
			// removed and the flags return to their defaults.
			if (!isWWWNow) return;
			NowWWWCount--;
			Debug.Log("NowWWWClose = " + NowWWWCount);

			if (NowWWWCount == 0) {
				if (WWWSyncFlag){
					GmMain.GetBaseLayout().touchEnable = mIsBaseLayoutTouchEnableWWW;
				}
				if (mNowWWWSprite != null) {
					mNowWWWSprite.RemoveParentRelease();
					mNowWWWSprite = null;
				}
				WWWSyncFlag = true;
				isSyncWWW = true;
				isWWWNow = false;

			}
		}
	};
}
