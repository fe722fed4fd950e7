/*
 * Runs the battle scene of the puzzle game. OnPreInit resets shared systems and starts two
 * additive scene loads, and OnLoadSync holds the scene until both finish. OnInit wires up the
 * layouts and registers the battle tasks. OnUpdate then drives a small battle state machine before
 * ticking Task.Manager and the request queue each frame. Touch callbacks become queued
 * RequestParam requests plus direct calls to the map and UI tasks, while give-up, clear, continue
 * and tutorial replies from the server are routed by request number. Static members reach the live
 * instance through the __Me singleton, which is set in OnPreInit and cleared in OnRelease.
 */
using UnityEngine;
using System;
using WelteNix;
using BattleText;
using Common.Utility;

namespace GameScene
{
	/// <summary>
	/// バトルシーン.
	/// </summary>
	public class SceneBattle : User.Scene
		,GmInputManager.TouchListener
	{
		/// <summary>
		/// Request numbers handed to WWWStart; OnWWWSuccess and OnWWWFailure switch on them to
		/// decide what a server reply means and where the scene goes next.
		/// </summary>
		public const int	WWWNO_QUEST_GIVEUP			=0;			/// <summary> 通信番号(クエストやめる )</summary>
		public const int	WWWNO_QUEST_CLEAR			=1;			/// <summary> 通信番号(クエストクリアー)</summary>
		public const int	WWWNO_QUEST_CONTINUE		=2;			/// <summary> 通信番号(コンティニュー) </summary>
		public const int	WWWNO_TUTORIAL_NEXT			=3;			/// <summary> 通信番号 チュートリアル次へ </summary>

		public const int	MaxBlockType				=5;

		// シングルトン
		private static SceneBattle	__Me;

		// 戦闘ステート変数
		private BatState	m_batState;
		/// <summary>
		/// Requested state. notifyBatStateNext writes it, and OnUpdate commits it at the start of
		/// the following frame, moving the old state into m_prevBatState and raising m_isfirst for
		/// that frame.
		/// </summary>
		private BatState	m_nextBatState;
		private BatState	m_prevBatState;

		// 初フレームフラグ
		private bool		m_isfirst;

		// 乱数
		private System.Random	m_rnd;

		// レイヤー
		private GmObjLayout		m_lytBg;
		private GmObjLayout		m_lytUI;

		private GmObjButton		m_menuButton;

		// スキルアニメーション用フレームタイム

		private float				m_frametime;
		/// <summary>
		/// Retire and clear effect layouts. The null checks in OnUpdate ensure each is loaded at
		/// most once per battle, even if its state is entered again.
		/// </summary>
		private GmObjLayout			m_retireAnim;
		private GmObjLayout			m_clearAnim;
		private GmObjLayout			m_bgMainLyt;

		/// <summary>
		/// Holder layout for objects parked through AddObjectPool. It is created detached in OnInit
		/// and only attached to the scene layout in OnPostFadeOut.
		/// </summary>
		private GmObjLayout			m_freeLytPool;
		
		// 同期用
		private bool				m_syncGameStart;

		// UI移動用
		private Interpolation		m_uiIntpX;
		private Interpolation		m_uiIntpY;
		private float				m_uiPosX;
		private float				m_uiPosY;
		/// <summary>
		/// Movement leg of the operation sprite: -1 before the first update, then cycling 0 to 3.
		/// m_uiMoveTrigger is true only on the call where the leg changes.
		/// </summary>
		private int					m_uiMoveState;
		private int					m_uiMoveStateNext;
		private bool				m_uiMoveTrigger;
		private GmObjSprite			operation;

		private GmObjSprite			ui_coin;
		private GmObjSprite			ui_card;

		private GmObjSprite 		SysBlackBG;
		/// <summary>
		/// Limits where the board accepts touches. The tutorial game-over path shrinks it to zero
		/// size and TutorialOnTap_44 restores it.
		/// </summary>
		private BattleSystem.BattleTouchRect		m_touchRect;

		private QuestType qType;
		/// <summary>
		/// Callbacks for the pending continue request. ConnectContinue replaces them, so only the
		/// most recent pair is ever called back.
		/// </summary>
		private Action WWWcontinue_success;
		private Action WWWcontinue_failure;
		
		private GlitterEffect blue;

		/// <summary>
		/// Additive scene loads started in OnPreInit and polled by OnLoadSync until both complete.
		/// </summary>
		private AsyncOperation m_loadSync1;
		private AsyncOperation m_loadSync2;
		/// <summary>「ゲームオーバー」チュートリアルのフラグ </summary>
		private bool m_tutorialFlag_GameOver;

		/// <summary>「ゲーム終了」のフラグ </summary>
		private bool m_gameEnd;

		/// <summary>「経過時間」を一時的に保持しておく </summary>
		private float m_deltaTime;

		/// <summary>「クリアポップアップが出現するのは一回のみ」 </summary>
		private bool m_clearPopupFirst;


		/// <summary>初期化
		/// 外部シーンから「SceneManager.Add」されたタイミングで呼ばれるメソッド
		/// </summary>
		public SceneBattle( string name, int groupID )
			:base( name, groupID )
		{	// 継承インスタンスは初期化に useStartLayout を設定しておく
		}
		
		
		/// <summary>
		/// Runs before loading. It publishes this instance as the singleton first, so later static
		/// calls see it, then clears the sprite and card icon pools and resets the request queue
		/// and task manager.
		/// </summary>
		public override void OnPreInit()
		{
			Debug.Log( "SceneName : " +this.name );
			base.OnPreInit();
			
			__Me	= this;
			
			// 解放処理
			GmObjSprite.ReleaseResourcesPool();

			DeckCardIconPool.Instance.TextureReset();
			BattleSystem.RequestParam.setup();
			Task.Manager.initialize();
			m_retireAnim	= null;
			m_clearAnim		= null;
			
			// 初期化
			m_batState			= BatState.Unknown;
			// Unknown differs from MissionStart, so the first OnUpdate commits MissionStart with
			// m_isfirst set and runs its one-time setup branch.
			m_nextBatState		= BatState.MissionStart;
			m_isfirst			= false;
			m_syncGameStart		= false;
			
			m_rnd				= new System.Random();
			User.Main.SetLytBattle();
			
			fadeInListener	= GmMain.GetWhiteFadeListener();
			fadeOutListener	= GmMain.GetWhiteFadeListener();

			// The sound and prefab scenes load in parallel; OnLoadSync keeps returning false until
			// both report full progress.
			m_loadSync1 = Application.LoadLevelAdditiveAsync("eva_puzzle_battle_sound");
			
			m_loadSync2 = Application.LoadLevelAdditiveAsync("eva_puzzle_battle_prefab");
			
			m_uiIntpX			= new Interpolation();
			m_uiIntpY			= new Interpolation();
			m_uiPosX			= 0;
			m_uiPosY			= 0;
			// Because -1 differs from the next leg 0, the first UIMoveUpdate fires the trigger and
			// starts the first leg of the movement.
			m_uiMoveState		= -1;
			m_uiMoveStateNext	= 0;
			m_uiMoveTrigger		= false;
			m_deltaTime			= 0f;
			// The clear popup may open only once per battle; the MissionClear branch clears this
			// flag as it opens the popup.
			m_clearPopupFirst	= true;
		}

		/// <summary>
		/// Runs action synchronously and logs the wall-clock time it took, measured with
		/// DateTime.Now. An exception from action propagates and skips the log line.
		/// </summary>
		private void CalculationTime(string message, Action action)
		{
			DateTime startTime = System.DateTime.Now;

			action.Invoke();

			// 終了時刻を求める
			DateTime endTime = System.DateTime.Now;

			// 終了時刻から開始時刻を引いて、経過時間を求める
			TimeSpan timeSpan = endTime - startTime;
			Debug.Log("計測結果" + "[" + message + "]" +"[" + timeSpan.ToString() + "]");
		}

		
		/// <summary>「OnPreInit」完了時に呼び出される
		/// ロード期間（OnLoadSyncがfalseを返している期間）中はこのメソッドはコールされない
		/// </summary>
		public override bool OnLoadSync ()
		{
			// 他シーン（eva_puzzle_battle_sound.unity）のロード完了を待つ
			if( m_loadSync1.progress<1.0f ){
				// Returning false keeps the scene manager calling this method instead of
				// proceeding to initialisation.
				return false;
			}
			// 他シーン（eva_puzzle_battle_prefab.unity）のロード完了を待つ
			if( m_loadSync2.progress<1.0f ){
				return false;
			}
			
			return base.OnLoadSync ();
		}
		
		/// <summary>
		/// Sets up the battle once loading is done. It turns off the global event listener and the
		/// common background, both restored in OnRelease, looks up layout children by name, and
		/// makes this scene the touch listener.
		/// </summary>
		public override void OnInit()
		{
			GmObject.gEventListenerEnable = false;

			WelteNix.GmObjSprite.SetVisible(GmMain.GetBaseLayout(), "CommonBg", false);

			Debug.LogWarning ("SceneBattle OnInit");

			WWWcontinue_success = null;
			WWWcontinue_failure = null;

			base.OnInit();
			
			// These lookups use an as cast, so a missing or differently typed child yields null
			// rather than an exception. m_menuButton and operation are dereferenced every frame in
			// OnUpdate and UIMoveUpdate.
			m_lytBg				= layout.FindObject ("LayoutBG") as GmObjLayout;
			m_lytUI				= layout.FindObject ("LayoutUI") as GmObjLayout;
			m_menuButton		= layout.FindObject ("menu") as GmObjButton;

			operation			= layout.FindObject("operation") as GmObjSprite;

			ui_coin				= layout.FindObject("ui_coin") as GmObjSprite;
			ui_card				= layout.FindObject("ui_card") as GmObjSprite;
			MyDebug.UNUSED_VARIABLE(ui_coin);
			MyDebug.UNUSED_VARIABLE(ui_card);

			m_frametime			= 0f;
			layout.touchListener = this;
			layout.touchEnable	= true;
			
			User.Main.SetVisibleUpper(false);
			User.Main.SetVisibleLower(false);
			
			User.Main.SetVisibleBaseBG(true);
			
			User.Main.ReleaseChipBG();

			// バトルタスクの登録
			CalculationTime ("ブロックタスク",()=>{ 	Task.Manager.entryTask( new BattleSystem.BattleMapObjTask() ); 			});
			CalculationTime ("コントローラータスク",()=>{ Task.Manager.entryTask( new BattleSystem.BattleObjCtrlTask() ); 			});
			CalculationTime ("UIタスク",()=>{ 		Task.Manager.entryTask( new BattleSystem.BattleUITask() ); 				});
			CalculationTime("エフェクトタスク",()=>{ 	Task.Manager.entryTask( new BattleSystem.BattleEffectTask() );			});
			CalculationTime("敵タスク",()=>{ 		Task.Manager.entryTask( new BattleSystem.BattleEnemyTask() ); 			});
			CalculationTime("メニュータスク",()=>{ 	Task.Manager.entryTask( new BattleSystem.BattleMenuTask() ); 			});

			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1)){
				Task.Manager.entryTask( new Tutorial.TutorialBattle_1() ); 			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2)){
				Task.Manager.entryTask( new Tutorial.TutorialBattle_2() ); 			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3)){
				Task.Manager.entryTask( new Tutorial.TutorialBattle_3() ); 			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4)){
				Task.Manager.entryTask( new Tutorial.TutorialBattle_4() ); 			}
				
			// qType is cached a few lines below for the MissionStart branch and is not refreshed
			// later in the battle.
			m_touchRect = new BattleSystem.BattleTouchRect(layout);

			qType = GameDocument.Doc.BatData_getQuestType ();
			
			setVisibleTitle (false);

			// One task update runs here so the newly entered tasks get a first tick before the
			// first OnUpdate.
			Task.Manager.update();
			
			
			// IAB状態の初期化
			User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.NONE );
			
			// BGMをフェードイン
			GmMain.GetSceneManager().currentBgm.FadeIn(0);
			// FadeIn(0) followed by Stop leaves the previous scene's music silent. Battle music is
			// started later in MissionStart through the effect task's sounds.
			GmMain.GetSceneManager().currentBgm.Stop();
			
			// 背景メインレイアウトを非表示にする
			m_bgMainLyt = GmMain.GetBaseLayout().FindObject("背景メインレイアウト") as GmObjLayout;
			// The base background layout is detached and hidden for the whole battle. OnRelease
			// makes it visible again and adds it back to the base layout.
			m_bgMainLyt.RemoveParent();
			m_bgMainLyt.visible = false;
			m_bgMainLyt.Update();
			
			// 解放プールレイアウトを作成する
			m_freeLytPool		= new GmObjLayout("FREE_LAYOUT_POOL", GmObjDraw.LAYER.SYS_BACK, 0,0,0,0);

			m_tutorialFlag_GameOver = false;

			// ゲーム終了を初期化
			m_gameEnd = false;
			
			SysBlackBG = null;

			// Forces a collection and unloads assets that are no longer referenced once the
			// previous scene's pools have been cleared.
			System.GC.Collect();
			UnityEngine.Resources.UnloadUnusedAssets();
		}
		
		
		/// <summary>
		/// UIムーブ備え付け
		/// </summary>
		private void UIMoveStart(float x1,float y1,float x2,float y2,float xTime,float yTime)
		{
			// Both axes start together with sine easing, running from the first value to the
			// second. isUIMoveEnd reports true only when both interpolations have finished.
			m_uiIntpX.init( 0, xTime, x1, x2, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.GameLoopFrameCount );
			m_uiIntpY.init( 0, yTime, y1, y2, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.GameLoopFrameCount );
			m_uiIntpX.start();
			m_uiIntpY.start();
		}
		
		private bool isUIMoveEnd()
		{
			if ( m_uiIntpX.isEnd() == false ) { return false; }
			if ( m_uiIntpY.isEnd() == false ) { return false; }
			return true;
		}
		
		/// <summary>
		/// Loops the operation sprite through four legs: (0,0) to (10,0), then (0,10), then (10,3),
		/// and back to (0,0). Each leg has a duration of 80 on both axes. A leg starts on the call
		/// where its state is entered, and the next leg is chosen once both interpolations end, so
		/// the switch happens one call later.
		/// </summary>
		private void UIMoveUpdate()
		{
			m_uiMoveTrigger		= false;

			if( m_uiMoveState != m_uiMoveStateNext )
			{
				m_uiMoveState	= m_uiMoveStateNext;
				m_uiMoveTrigger	= true;
			}
			
			switch ( m_uiMoveState ){
			
			case 0:
				if ( m_uiMoveTrigger ){
					UIMoveStart( 0,0,10,0, 80,80 );
				}
				if ( isUIMoveEnd() ){
					m_uiMoveStateNext = 1;
				}
				break;
			case 1:
				if ( m_uiMoveTrigger ){
					UIMoveStart( 10,0,0,10, 80,80 );
				}
				if ( isUIMoveEnd() ){
					m_uiMoveStateNext = 2;
				}
				break;
			case 2:
				if ( m_uiMoveTrigger ){
					UIMoveStart( 0,10,10,3, 80,80 );
				}
				if ( isUIMoveEnd() ){
					m_uiMoveStateNext = 3;
				}
				break;
			case 3:
				if ( m_uiMoveTrigger ){
					UIMoveStart( 10,3,0,0, 80,80 );
				}
				if ( isUIMoveEnd() ){
					m_uiMoveStateNext = 0;
				}
				break;
			}

			// Values are read before update is called, so the offset applied on this call is the
			// one reached by the previous call's update.
			m_uiPosX	= (float)m_uiIntpX.value;
			m_uiPosY	= (float)m_uiIntpY.value;
			
			operation.offsetPosX	= m_uiPosX;
			operation.offsetPosY	= m_uiPosY;
			
			m_uiIntpX.update();
			m_uiIntpY.update();
		}

		/// <summary>ゲームオーバーのチェック </summary>
		private void processGameOver()
		{
			if(m_gameEnd) {
				return;
			}
			if(m_batState == BatState.MoveBlock) {
				if(GameDocument.Doc.BatData_getPlayerHP() <= 0) {
					if(BattleSystem.BattleEffectTask.isEffectEndAll(BattleSystem.EffectID.Effect_08_A)
					   &&BattleSystem.BattleEffectTask.isEffectEndAll(BattleSystem.EffectID.Effect_08_B))
					{
						bool tutorial_flag = false;
						if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1)) {
							tutorial_flag = true;
						}
						if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2)) {
							tutorial_flag = true;
						}
						if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3)) {
							tutorial_flag = true;
						}
						if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4)) {
							tutorial_flag = true;
						}



						// In any battle tutorial the player cannot lose. Touches are blocked with
						// a zero-size rect and a tutorial window opens, and the early return keeps
						// the normal game-over menu from opening.
						if(tutorial_flag) {

							// ゲームオーバー中のタッチはブロックします
							if(!m_tutorialFlag_GameOver) {
							m_touchRect.setRect (0,0,0,0);


								m_tutorialFlag_GameOver = true; // 一回のみ

								// TutorialOnTap_44 clears m_tutorialFlag_GameOver, so if HP
								// reaches zero again the window can open again.
								Tutorial.TutorialWindow.Instance.Open("TEXT_ID_44");
								Tutorial.TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_44;

							}

							return;
						}
						// Skipped while any battle menu is open, so the game-over menu is not
						// stacked on it. The check repeats on later frames until the menu opens.
						if (BattleSystem.BattleMenuTask.isMenuMode() == false)
						{
							BattleSystem.BattleMenuTask.OpenGameOver();
						}
					}
				}
			}

		}

		/// <summary>チュートリアル後処理</summary>
		private void TutorialOnTap_44(string textid) {
			
			// Refilling HP to the maximum means processGameOver no longer sees HP at or below zero
			// on the next frame.
			m_tutorialFlag_GameOver = false;
			
			int max_hp = GameDocument.Doc.BatData_getPlayerHPMax();
			
			GameDocument.Doc.BatData_setPlayerHP(max_hp);
			
			Tutorial.TutorialWindow.Instance.Close();
			
			//タッチエリアを元に戻す
			m_touchRect.resetRect ();
		}

		/// <summary>
		/// The per-frame order matters. The pending state is committed first, then game-over and UI
		/// motion run, then the state branch, then Task.Manager and the request queue. Finally
		/// m_isfirst is cleared, so first-frame branches run once per state change.
		/// </summary>
		public override void	OnUpdate()
		{
			base.OnUpdate();

			// The button is re-enabled every frame and then disabled while a menu is open or a
			// battle tutorial is active. Its availability is therefore recomputed each frame
			// rather than stored.
			m_menuButton.touchEnable  = true;
			if(BattleSystem.BattleMenuTask.isMenuMode()) {
				m_menuButton.touchEnable = false;
			}

			/////////////////////////////////////////////////////////////////////
			//////----------チュートリアルはポーズボタンを消す処理-----------//////
			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1)) {
				
				//ポーズボタンを取り除く
				m_menuButton.alpha = 0.5f;
				m_menuButton.touchEnable = false;
			}
			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2)) {

				//ポーズボタンを取り除く
				m_menuButton.alpha = 0.5f;
				m_menuButton.touchEnable = false;
			}
			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3)) {

				//ポーズボタンを取り除く
				m_menuButton.alpha = 0.5f;
				m_menuButton.touchEnable = false;
			}
			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4)) {

				//ポーズボタンを取り除く
				m_menuButton.alpha = 0.5f;
				m_menuButton.touchEnable = false;
			}
			//////----------チュートリアルはポーズボタンを消す処理-----------//////
			/////////////////////////////////////////////////////////////////////
			
			
			
			if(m_batState != m_nextBatState)
			{
				// m_frametime restarts at 0 here, so in MissionClear it counts frames since the
				// clear began.
				m_prevBatState	= m_batState;
				m_batState		= m_nextBatState;
				m_isfirst		= true;
				m_frametime		= 0;
				Debug.Log( "Battle State ["+m_batState+"]");
			}
			
			// ゲームオーバーの処理を追加する
			processGameOver();
			UIMoveUpdate();

			switch( m_batState ) {
			// On the first frame the retire effect is loaded and its flash animation calls
			// OnRetireAnimEnd when done, which sends the give-up request. Scene touch is disabled
			// first so nothing can be tapped during the animation.
			case BatState.MissionRetire:
				if( m_isfirst ) {
					// シーンタッチ不可
					if(m_retireAnim==null) {
						SetTouchEnable(false);
						GmXMLLayout	xml	= new GmXMLLayout();
						m_retireAnim	= xml.LoadFile("Layout/Battle/LayoutBattleRetireEffect", this, 0) as GmObjLayout;;
						this.layout.AddObject(m_retireAnim);
						m_retireAnim.playAnimPlayer("flash", OnRetireAnimEnd);
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.BossBattle);
						
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.BattleIntro);
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.NormalBattle);
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.B9_19309);

						BattleSystem.BattleEffectTask.PlaySE(BattleSystem.BattleEffectTask.SEID.BattleLose);
					}
				}
				{
					// Runs every frame of this state. It stops the intro and normal battle sounds
					// whenever they are playing and keeps the continue count at zero.
					GmObjSound snd = null;
					snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.NormalBattle);
					if (snd != null && snd.isPlay) {
						snd.Stop();
					}

					snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.BattleIntro);
					if (snd != null && snd.isPlay) {
						snd.Stop();
					}
					GameDocument.Doc.BatData_setPlayerContinue(0);
				}
				break;
				
			case BatState.MissionStart:

				if( m_isfirst )
				{
					// A turn count above zero means the battle data already has turns. The start
					// sequence is then skipped and the state goes straight to Save after choosing
					// music.
					int advBattle = GameDocument.Doc.BatData_getAdvBattle();

					if(GameDocument.Doc.BatData_getTurnCount() > 0) {
						
						// コンティニューかつ最終戦
						if(GameDocument.Doc.BatData_isLastBattle (advBattle) && GameDocument.Doc.BatData_isZenmetsu()) {
							// When it is the last battle and BatData_isZenmetsu reports true, the
							// mission is treated as cleared at once. The return skips this frame's
							// task update.
							notifyBatStateNext(BatState.MissionClear);
							return;
						}
						
						// ボス戦なら
						else if(GameDocument.Doc.BatData_isLastBattle (GameDocument.Doc.BatData_getAdvBattle())) {
							GmObjSound snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.BossBattle);
							snd.Play (true);
						}
						
						// それ以外
						else {
							// The intro sound is chained to the normal battle sound with SetNext,
							// so the normal track follows once the intro ends.
							GmObjSound snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.BattleIntro);
							GmObjSound snd2 = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.NormalBattle);
							snd.SetNext (snd2);
							snd.Play (true);
						}

						// Other tasks read this flag through isSyncGameStart to know that play may
						// begin.
						m_syncGameStart	= true;

						notifyBatStateNext(BatState.Save);

						return;
					}
					
					
					// Normal, Special and Tutorial quests start the same way. Any other quest type
					// plays no start sound or animation, but still resets skills and goes through
					// the Effect_18 check below.
					if(qType == QuestType.Normal) {
						//バトル開始コール
						BattleSystem.BattleEffectTask.PlaySE (BattleSystem.BattleEffectTask.SEID.alert);
						
						//赤い点滅
						BattleSystem.BattleEffectTask.MissionStartAnim();
						
						GmObjSound snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.BattleIntro);
						GmObjSound snd2 = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.NormalBattle);
						snd.SetNext (snd2);
						snd.Play (true);
					}
					else if(qType == QuestType.Special) {
						//バトル開始コール
						BattleSystem.BattleEffectTask.PlaySE (BattleSystem.BattleEffectTask.SEID.alert);
						
						//赤い点滅
						BattleSystem.BattleEffectTask.MissionStartAnim();
						
						GmObjSound snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.BattleIntro);
						GmObjSound snd2 = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.NormalBattle);
						snd.SetNext (snd2);
						snd.Play (true);
					}
					else if(qType == QuestType.Tutorial) {
						//バトル開始コール
						BattleSystem.BattleEffectTask.PlaySE (BattleSystem.BattleEffectTask.SEID.alert);
						
						//赤い点滅
						BattleSystem.BattleEffectTask.MissionStartAnim();
						
						GmObjSound snd = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.BattleIntro);
						GmObjSound snd2 = BattleSystem.BattleEffectTask.getSnd(BattleSystem.BattleEffectTask.SEID.NormalBattle);
						snd.SetNext (snd2);
						snd.Play (true);
					}

					// Resets skill state for indices 0 to 5 only on a fresh start, not when
					// resuming with existing turns.
					for(int i=0; i<6; i++) {
						GameDocument.Doc.BatData_ResetSkill(i);
					}
				}else{
					// Later frames poll until every Effect_18 instance has ended. Only then does
					// the state move to Save, raise the game-start flag and stop the alert sound.
					if( BattleSystem.BattleEffectTask.isEffectEndAll( BattleSystem.EffectID.Effect_18 ) )
					{
						notifyBatStateNext(BatState.Save);
						m_syncGameStart = true;

						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.alert);
					}
				}
				
				break;
				
			case BatState.MissionClear:
				
				// The first frame loads the clear effect, builds a glitter effect on B_glit, and
				// plays flash with OnClearAnimEnd as its callback. Battle music is swapped for the
				// win sound and the continue count is set to zero.
				if( m_isfirst ) {
					// シーンタッチ不可
					if(m_clearAnim==null) {
						SetTouchEnable(false);
						GmXMLLayout	xml	= new GmXMLLayout();
						m_clearAnim	= xml.LoadFile("Layout/Battle/LayoutBattleClearEffect", this, 0) as GmObjLayout;
						this.layout.AddObject(m_clearAnim);

						blue = new GlitterEffect(24, false);
						blue.buildlyt(layout, "B_glit");

						m_clearAnim.playAnimPlayer("flash", OnClearAnimEnd);
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.BattleIntro);
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.NormalBattle);
						BattleSystem.BattleEffectTask.StopSE(BattleSystem.BattleEffectTask.SEID.BossBattle);
						BattleSystem.BattleEffectTask.PlaySE(BattleSystem.BattleEffectTask.SEID.BattleWin);

						GameDocument.Doc.BatData_setPlayerContinue(0);
					}
				}

				// Opens the result text window once, after m_deltaTime has reached 3.5 seconds in
				// this state. A continue count above zero picks TEXT_ID_04; otherwise full HP
				// picks TEXT_ID_02 and anything less picks TEXT_ID_03. For example, 80 of 100 HP
				// with no continue gives TEXT_ID_03.
				if(m_deltaTime >= 3.5f && m_clearPopupFirst) {

					m_clearPopupFirst = false;
					string popupID = string.Empty;

					int hp    = GameDocument.Doc.BatData_getPlayerHP();
					int hpmax = GameDocument.Doc.BatData_getPlayerHPMax();
					int cont  = GameDocument.Doc.BatData_getPlayerContinue();
					if(cont > 0) {
						popupID = "TEXT_ID_04";
					} else if(cont == 0 && hpmax - hp == 0) {
						popupID = "TEXT_ID_02";
					} else if(cont == 0 && hpmax - hp != 0) {
						popupID = "TEXT_ID_03";
					}

	
					BattleText.BattleTextWindow.animState = BattleText.BattleTextWindow.WINDOW_ANIM_STATE.CLEAR_START;
					BattleText.BattleTextWindow.Instance.Open(popupID, -1f);
						
				}

				if(this.blue != null) {
					this.blue.OnUpdate();

					// From frame 150 of this state onward, PosReset_Clear runs on every frame, not
					// just once.
					if(m_frametime >= 150) {
						this.blue.PosReset_Clear();
					}
				}
				// Accumulates real seconds only while in MissionClear, which is what the
				// 3.5-second check above measures.
				m_deltaTime += Time.deltaTime;


				break;
			}

			// Tasks run after the state branch, so on a state's first frame they still see
			// m_isfirst as true through BatStateChange_isFirst.
			Task.Manager.update();
			BattleSystem.RequestParam.update();
			
			m_isfirst		= false;
			// Advanced by the engine's per-frame step and reset on each state change; the 150
			// threshold in MissionClear is measured against it.
			m_frametime		+= GmDefine.deltaframe;

			User.Iab.IabService.IabUpdate();
		}


		/// <summary>クエスト辞めるの後処理 </summary>
		private void _questGiveup() {
			
			// Sends the give-up request with three parameters in order: mission type (1 Normal, 2
			// Special, 0 otherwise), quest ID and child quest ID. OnWWWFailure calls this again,
			// so a failed request is resent. In simulation mode no request is sent and the scene
			// goes to the title.
			if(GmMain.debugFlag_SimulationMode ) {
				nextScene	= "SCENE_TITLE";
				return;
			}
			
			QuestType qType = GameDocument.Doc.BatData_getQuestType();
			int type		= 0;
			int title_id	= GameDocument.Doc.BatData_getQuestID(); // タイトルID（クエストID）
			int mission_no	= GameDocument.Doc.BatData_getChildQuestID(); // ミッション番号
			
			if (qType == QuestType.Normal) { type = 1; }
			if (qType == QuestType.Special) { type = 2; }
			
			wwwParamList.Add(type);
			Debug.LogWarning("missionType : " + type);
			
			wwwParamList.Add(title_id);
			Debug.LogWarning("titleId : " + title_id);
			
			wwwParamList.Add(mission_no);
			Debug.LogWarning("missionNo : " + mission_no);
			
			WWWStart("WWW/Quest/WWW_QuestGiveup",WWWNO_QUEST_GIVEUP,false);
			
			
		}
		
		
		/// <summary>
		/// クエストクリア後処理
		/// </summary>
		private void _questClear()
		{
			// Player level data goes into nextParam before anything else, so the next scene
			// receives it even in simulation mode. Slot 3 is the experience still needed: 500
			// needed with 420 held gives 80.
			nextParam[0]	= GameDocument.Doc.getLv();				/* 現在レベル*/
			nextParam[1]	= GameDocument.Doc.getExp();			/* 現在経験値*/
			nextParam[2]	= GameDocument.Doc.getNeedExp();		/* レベルアップに必要な累積*/
			nextParam[3]	= GameDocument.Doc.getNeedExp() - GameDocument.Doc.getExp();					/* レベルアップまでの残り経験値*/
			nextParam[4]	= GameDocument.Doc.getEnergyMax();		/* エネルギーの最大数*/
			nextParam[5]	= GameDocument.Doc.getCost();			/* コスト総数*/
			
			if(GmMain.debugFlag_SimulationMode ) {
				nextScene	= "SCENE_TITLE";
				return;
			}
			
			// Any active battle tutorial sends the tutorial-advance request instead of the quest
			// result request; otherwise the request below carries the same three parameters as the
			// give-up request.
			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1)) {
				WWWStart( "WWW/Tutorial/WWW_NextTutorialUser", WWWNO_TUTORIAL_NEXT, false);
				return;
				
			} else if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2)) {
				WWWStart( "WWW/Tutorial/WWW_NextTutorialUser", WWWNO_TUTORIAL_NEXT, false);
				return;
				
			} else if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3)) {
				WWWStart( "WWW/Tutorial/WWW_NextTutorialUser", WWWNO_TUTORIAL_NEXT, false);
				return;
				
			} else if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4)) {
				WWWStart( "WWW/Tutorial/WWW_NextTutorialUser", WWWNO_TUTORIAL_NEXT, false);
				return;
				
			}
			
			QuestType qType = GameDocument.Doc.BatData_getQuestType();
			int type		= 0;
			int title_id	= GameDocument.Doc.BatData_getQuestID(); // タイトルID（クエストID）
			int mission_no	= GameDocument.Doc.BatData_getChildQuestID(); // ミッション番号
			
			if (qType == QuestType.Normal) { type = 1; }
			if (qType == QuestType.Special) { type = 2; }
			
			wwwParamList.Add(type);
			Debug.LogWarning("missionType : " + type);
			
			wwwParamList.Add(title_id);
			Debug.LogWarning("titleId : " + title_id);
			
			wwwParamList.Add(mission_no);
			Debug.LogWarning("missionNo : " + mission_no);
			
			WWWStart("WWW/Quest/WWW_QuestResult",WWWNO_QUEST_CLEAR,false);
		}




		
		/// <summary>
		/// Called by the retire flash animation when it finishes; the server reply to the give-up
		/// request then decides the next scene.
		/// </summary>
		public void OnRetireAnimEnd( string name )
		{
			// コールバック処理は、WWWの時に行う

			_questGiveup();
		}
		
		
		/// <summary>
		/// Called when the clear flash animation finishes, which is the point where the clear or
		/// tutorial-advance request is sent.
		/// </summary>
		public void OnClearAnimEnd( string name )
		{
			// クエストクリアフェーズ

			_questClear();
		}
		
		

		/// <summary>
		/// Sets the battle text window's animation state so it closes out as the scene leaves.
		/// </summary>
		override public void OnPreFadeOut()
		{
			base.OnPreFadeOut();
			// バトル画面が終了する場合、バトルウィンドウのアニメーションを「CLEAR_END」にする
			BattleText.BattleTextWindow.animState = BattleText.BattleTextWindow.WINDOW_ANIM_STATE.CLEAR_END;
		}
		
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();
			// 解放プールをレイアウトに追加する
			layout.AddObject(m_freeLytPool);
		}
		
		
		/// <summary>
		/// Undoes OnInit. It re-enables the global event listener and the common background,
		/// finalizes the request queue and task manager, and restores the default layouts, the chip
		/// background and the base background layout.
		/// </summary>
		public override void OnRelease()
		{
			System.GC.Collect();
			UnityEngine.Resources.UnloadUnusedAssets();

			GmObject.gEventListenerEnable = true;

			WelteNix.GmObjSprite.SetVisible(GmMain.GetBaseLayout(), "CommonBg", true);

			BattleSystem.RequestParam.finalize();
			Task.Manager.finalize();
			
			User.Main.SetLytDefault();
			
			User.Main.SetVisibleLower(true);
			User.Main.SetVisibleUpper(true);
			User.Main.CreateChipBG();
			
			// SetTouchEnable works through __Me, so it must run before the singleton is cleared
			// below.
			SetTouchEnable(true);
			m_bgMainLyt.visible = true;
			GmMain.GetBaseLayout().AddObject(m_bgMainLyt);

			base.OnRelease();
			
			// From here on, every null-guarded static member returns its neutral value.
			__Me = null;
			
			
			
			{	// エフェクトリソースの解放
				{	// Effect_00
					// Effect objects are looked up by name among active objects and destroyed; a
					// name that is not found is skipped.
					GameObject	effObj	= GameObject.Find ("Effect_00");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_01
					GameObject	effObj	= GameObject.Find ("Effect_01");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_02
					GameObject	effObj	= GameObject.Find ("Effect_02");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_03
					GameObject	effObj	= GameObject.Find ("Effect_03");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_04
					GameObject	effObj	= GameObject.Find ("Effect_04");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_05
					GameObject	effObj	= GameObject.Find ("Effect_05");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_11
					GameObject	effObj	= GameObject.Find ("Effect_11");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}
				{	// Effect_12
					GameObject	effObj	= GameObject.Find ("Effect_12");
					if( effObj != null ){
						GameObject.Destroy( effObj );
					}
				}

			}


			m_rnd					= null;
			
			m_lytBg					= null;
			m_lytUI					= null;
			m_menuButton			= null;
			m_retireAnim			= null;
			m_clearAnim				= null;
			m_bgMainLyt				= null;
			m_freeLytPool			= null;
			
			m_uiIntpX				= null;
			m_uiIntpY				= null;
			
			operation				= null;
			ui_coin					= null;
			ui_card					= null;
			
			WWWcontinue_success		= null;
			WWWcontinue_failure		= null;
			
			
			blue					= null;

			m_loadSync1				= null;
			m_loadSync2				= null;
		}

		public void OnTouchBegan( float x, float y, GmObjDraw touchObj )
		{
			// リクエストパラメータに保存しておく
			BattleSystem.RequestParam	param	= BattleSystem.RequestParam.pop();
			// Queues a Touch_Down request with no coordinates, then passes the raw touch position
			// to the UI task.
			param.reqid	= BattleSystem.ReqID.Touch_Down;
			param.enqueueRequest();

			
			float	x2d			= x;
			float	y2d			= y;
			
			// UIタスクにタッチ開始を通知
			BattleSystem.BattleUITask.OnTouchBeganEvent( x2d,y2d );
		}
		
		public void OnTouchMoved( float x, float y, GmObjDraw touchObj )
		{
			// 最近のタッチ座標を2D座標に変換
			float	x2d			= x;
			float	y2d			= y;
			float	dx2d, dy2d;
			// Converts the touch into touchObj's draw coordinates. Both the map task and the
			// queued Touch_Move request (values 0 and 1) get the converted pair, so touchObj must
			// be non-null here.
			touchObj.GetDrawCoordinate( x2d,y2d, out dx2d,out dy2d );
			
			
			BattleSystem.BattleMapObjTask.OnMoveEvent( dx2d,dy2d );

			// 通常時の値をタッチテスト用に保存しておく
			BattleSystem.RequestParam	param	= BattleSystem.RequestParam.pop();
			param.reqid	= BattleSystem.ReqID.Touch_Move;
			param.pushValue( 0, dx2d );
			param.pushValue( 1, dy2d );
			param.enqueueRequest();
		}
		
		public void OnTouchEnded( float x, float y, GmObjDraw touchObj )
		{
			// リクエストパラメータに保存しておく
			BattleSystem.RequestParam	param	= BattleSystem.RequestParam.pop();
			// Queues Touch_Rel with no coordinates, then gives the map task the raw, unconverted
			// position.
			param.reqid	= BattleSystem.ReqID.Touch_Rel;
			param.enqueueRequest();

			
			BattleSystem.BattleMapObjTask.OnRelEvent( x, y );
		}
		
		public void OnTap( float x, float y, GmObjDraw touchObj )
		{
			// リクエストパラメータに保存しておく
			BattleSystem.RequestParam	param	= BattleSystem.RequestParam.pop();
			// Queues Touch_Tap with the raw coordinates in values 0 and 1, then forwards the tap
			// to the UI task.
			param.reqid	= BattleSystem.ReqID.Touch_Tap;
			param.pushValue( 0, x );
			param.pushValue( 1, y );
			param.enqueueRequest();
			
			BattleSystem.BattleUITask.OnTapEvent( x, y );
		}
		
		public void OnLongTouch( float x, float y, GmObjDraw touchObj )
		{
			// Long touches go only to the UI task and are not queued as requests.
			BattleSystem.BattleUITask.OnLongTouchEvent( x, y );
		}
		
		
		
		// ホームボタン
		public void OnTapMenuButton( GmObjButton touchObj )
		{
			// The home menu only opens during MoveBlock; taps in any other state are ignored.
			if( m_batState != BatState.MoveBlock ){
				return;
			}
			
			BattleSystem.BattleMenuTask.OpenHomeMenu();
		}



		/// <summary>WWW成功時のコールバック </summary>
		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
			
			
			// In simulation mode every reply sends the scene to the title, skipping all handling
			// below.
			if(GmMain.debugFlag_SimulationMode ) {
				nextScene	= "SCENE_TITLE";
				return;
			}
			switch(wwwNo)
			{
				
			case WWWNO_QUEST_GIVEUP:		// やめた
			{
				// Setting m_gameEnd stops processGameOver from opening the game-over flow after
				// the quest has ended.
				m_gameEnd		= true;
				
				// ベースシーン名に飛ばす
				nextScene	= GmMain.homeSceneName;
				// The extra database is dropped and re-initialised, then battle data is reset and
				// user, quest, deck and support data are reloaded before the home scene is
				// entered.
				GmMain.GetExDatabase().DropTableAll();
				GmMain.GetExDatabase().Init();
				GameDocument.Doc.BatData_setup();
				GameDocument.Doc.UserData_Update ();
				GameDocument.Doc.Quest_Update();
				GameDocument.Doc.PlayerDeck_Update ();
				GameDocument.Doc.SupUser_Update();
				
			}break;
			case WWWNO_QUEST_CLEAR:		// クリアーした
			{
				m_gameEnd		= true;
				

				// Each result row's coin and exp values are written to the battle data in turn, so
				// with several rows the last row is written last. A null result leaves these
				// values untouched.
				User.SQLiteModule.UserDB.user_mission_result_data[] temp = User.SQLiteModule.UserDB.user_mission_result_table.Instance().GetDataAll();
				if(temp != null) {
					for(int i = 0; i < temp.Length; i++) {
						int coin = temp[i].coin;
						int exp  = temp[i].exp;
						GameDocument.Doc.BatData_setCoinNum(coin);
						GameDocument.Doc.BatData_setExp(exp);
					}
				}

				
				// ミッション結果シーンに飛ばす
				nextScene	= "SCENE_QUEST_RESULT";
				GmMain.GetExDatabase().DropTableAll();
				GmMain.GetExDatabase().Init();
				GameDocument.Doc.BatData_setup();
				GameDocument.Doc.PlayerDeck_Update ();
				GameDocument.Doc.UserData_Update ();
				GameDocument.Doc.SupUser_Update();
				GameDocument.Doc.Quest_Update();
			}break;

			case WWWNO_QUEST_CONTINUE: // クエストコンテニュー
			{	// コンティニュー確定
				// The success callback runs after user data is refreshed. The continue count is
				// incremented only after the callback returns.
				GameDocument.Doc.UserData_Update ();

				if( WWWcontinue_success != null ){ WWWcontinue_success(); }
				
				GameDocument.Doc.BatData_setPlayerContinue( GameDocument.Doc.BatData_getPlayerContinue() + 1 );
			}break;

			case WWWNO_TUTORIAL_NEXT: // チュートリアルへ
			{
				// Server-side tutorial progress is advanced for each battle tutorial phase that
				// reports active. The scene then moves to the quest result screen with the same
				// data reload as a clear.
				if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1)) {
					Tutorial.TutorialSave.Instance.UpdateProgressSv();
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2)) {
					Tutorial.TutorialSave.Instance.UpdateProgressSv();
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3)) {
					Tutorial.TutorialSave.Instance.UpdateProgressSv();
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4)) {
					Tutorial.TutorialSave.Instance.UpdateProgressSv();
				}
				
				nextScene	= "SCENE_QUEST_RESULT";
				GmMain.GetExDatabase().DropTableAll();
				GmMain.GetExDatabase().Init();
				GameDocument.Doc.BatData_setup();
				GameDocument.Doc.PlayerDeck_Update ();
				GameDocument.Doc.UserData_Update ();
				GameDocument.Doc.SupUser_Update();
				GameDocument.Doc.Quest_Update();
				
			}break;
			}
			
			
			// These request numbers belong to the in-app billing flow, and each one moves
			// IabService to the matching state.
			switch(wwwNo)
			{
			case 16777216:
				User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.FLOWSTART );
				break;
			case 16777217:
				User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.CONSUMESTART );
				break;
			case 16777218:
				User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.END );
				GameDocument.Doc.UserData_Update();
				break;
			}
		}
		
		public override void OnWWWFailure(int wwwNo,int errNo)
		{
			base.OnWWWFailure(wwwNo, errNo);
			

			// Give-up, clear and tutorial-advance failures resend the same request, so the scene
			// keeps retrying. A failed continue hands control to the failure callback stored by
			// ConnectContinue.
			switch(wwwNo)
			{
			case WWWNO_QUEST_GIVEUP:// やめた
			{
				_questGiveup();
			}break;
			case WWWNO_QUEST_CLEAR:
			{
				_questClear();
			}break;
			case WWWNO_QUEST_CONTINUE:
			{
				// 失敗したら選択フェーズへ
				if( WWWcontinue_failure != null ){ WWWcontinue_failure(); }

			}break;
			case WWWNO_TUTORIAL_NEXT:{
				WWWStart( "WWW/Tutorial/WWW_NextTutorialUser", WWWNO_TUTORIAL_NEXT, false);
				break;
			}
			}
			
			// A billing failure moves IabService to a verify or update state instead of ending the
			// flow.
			switch(wwwNo)
			{
			case 16777217:
				User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.VERIFYSTART );
				break;
			case 16777218:
				User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.UPDATESTART );
				break;
			}
			
		}
		
		public override bool OnPopupEnded(int popupNo,GmObjUIButton btn)
		{
			// 通信タイムアウトのダイアログでメニューへ戻るボタンが押された時
			if(popupNo == 1 && btn.no == 65536)
			{
				// Popup 1 closed with button 65536 resets the billing service to SETUPSTART before
				// the base handling runs.
				Debug.Log("YESが押された");
				User.Iab.IabService.SetState( User.Iab.IabService.IAB_STATE.SETUPSTART );
			}
			
			return base.OnPopupEnded(popupNo,btn);
		}
		
		
		
		

		//
		// Singletonメソッド
		//
		
			public static void AddObject(GmObject obj)
			{		if(__Me == null)		{ return; }
				__Me.layout.AddObject(obj);	}
			public static void ReleaseObject(GmObject obj)
			{		if(__Me == null)		{ return; }
				__Me.layout.ReleaseObject(obj);	}
			public static void RemoveObject(GmObject obj)
			{	if(__Me == null) 	{ return; }
				__Me.layout.RemoveObject(obj);	}
			public static void RemoveObjectPool(GmObject obj)
			{	if(__Me == null) 	{ return; }
				__Me.m_freeLytPool.RemoveObject(obj);	}
			public static void AddObjectPool(GmObject obj)
			{	if(__Me == null) 	{ return; }
				__Me.m_freeLytPool.AddObject(obj);	}

			/// <summary>
			/// Passes the predicate and values through to the scene layout's search, and returns
			/// null when no battle scene is active.
			/// </summary>
			public static GmObject FindObject( Func<GmObject,object[],bool> exp, params object[] values )
			{	if(__Me == null) 	{ return null; }
				return __Me.layout.FindObject( exp, values );	}

			public static void playAnimData(string animName, GmObjSprite obj)
			{	if(__Me == null) 	{ return; }
				__Me.layout.playAnimData( animName, obj );	}
		
			
			// 状態
			public static BatState getBatState()
			{
				// Error is returned with no active scene, so callers can tell that case apart from
				// a real battle state.
				if(__Me == null)		{ return BatState.Error; }
				return __Me.m_batState;
			}
			public static BatState prevBatState
			{	get{	if(__Me == null)	{ return BatState.Error; }
					// The state that was active before the last committed change; Error with no
					// active scene.
					return __Me.m_prevBatState;		}}
		
			
			// 同期
			public static bool isSyncGameStart
			{
				get{	if(__Me == null)	{ return false; }
					return __Me.m_syncGameStart;		}
			}
			public static void notifyGameStart( bool flag )
			{	if(__Me == null) 	{ return; }
				// Lets tasks set or clear the game-start flag that the MissionStart branch raises.
				__Me.m_syncGameStart	= flag;		}
			
			public static void notifyBatStateNext( BatState Next )
			{	if(__Me == null) 	{ return; }
				// Only records the request; the change takes effect at the start of the next
				// OnUpdate, and if several calls happen in one frame the last one wins.
				__Me.m_nextBatState	= Next;		}
			public static bool BatStateChange_isFirst()
			{	if(__Me == null)	{ return false; }
				// True only during the first OnUpdate after a state change, including the task
				// update at its end.
				return __Me.m_isfirst;			}
			
			public static bool IsStopAnimObjAll()
			{	if(__Me == null)	{ return false; }
				return __Me.layout.IsStopAnimObjAll();	}
			
			
			
			private static bool Expression_FindMapObj( GmObject obj, params object[] values )
			{
				// Matches a MapObjBlock whose map column equals values[0] and whose row equals
				// values[1]. Both must be boxed ints for the unboxing casts to succeed. A
				// non-block object or fewer than two values never matches.
				BattleSystem.MapObjBlock	blockObj	= obj as BattleSystem.MapObjBlock;
				if(blockObj == null){			return false;				}
				if(values == null){				return false;				}
				if(values.Length < 2){			return false;				}
				if(blockObj.map.column==(int)values[0]
					&& blockObj.map.row==(int)values[1]
				){
					
					return true;
				}
				return false;
			}
			public static BattleSystem.MapObjBlock	FindMapObj( int column, int row )
			{
				// Returns null when no scene is active, nothing matches, or the match is not a
				// MapObjBlock.
				return FindObject
					( Expression_FindMapObj, column,row )
					as BattleSystem.MapObjBlock;
			}
		
		
			public static void pushCmd( Action<GmObject> act )
			{	if(__Me == null) 	{ return; }
				// Applies act to the scene layout's children through ActionChildAll, with 0 as its
				// first argument.
				__Me.layout.ActionChildAll( 0, act );	}
			
			public static int getNextBlock()
			{	if(__Me == null) 	{ return 0;				}
				// Next(0, 6) excludes its upper bound, so the result is 0 to 5; with no active
				// scene it returns 0.
				return __Me.m_rnd.Next (0, 6);	}
			public static GmObjLayout getSceneLayout()
			{	if(__Me == null) 	{ return null;				}
				return __Me.layout;							}
			
			public static GmObjLayout getBGLayout()
			{	if(__Me == null) 	{ return null;				}
				return				__Me.m_lytBg;			}
			
			public static GmObjLayout getUILayout()
			{	if(__Me == null) 	{ return null;				}
				return				__Me.m_lytUI;			}
			
			
		
			public static void notifySceneNext( string nextscene )
			{	if(__Me == null) 	{ return; }
				// Sets the scene the manager moves to next; ignored when no battle scene is
				// active.
				__Me.nextScene	= nextscene;				}
			
			
			public static void DEBUG_setTextBattleTask( string text )
			{
			}
			public static void DEBUG_setTextEffectTask( string text )
			{
			}
			public static void DEBUG_setTextUITask( string text )
			{
			}
			public static void DEBUG_setTextObjTask( string text )
			{
			}
			public static void DEBUG_setTextRequestQueue( string text )
			{
			}

			
			
			
			
			/// <summary> コンティニュー通信 </summary>
			public static void ConnectContinue( Action success, Action failure )
			{
				// Stores the callbacks before sending, so OnWWWSuccess or OnWWWFailure can call
				// the right pair; a new call replaces any earlier pair.
				if(__Me == null) 	{ return; }
				
				__Me.WWWcontinue_success	= success;
				__Me.WWWcontinue_failure	= failure;
				
				// コンティニュー
				__Me.WWWStart( "WWW/Battle/continue", WWWNO_QUEST_CONTINUE, false);
			}

			
			
			
			public static void SetTouchEnable( bool flag )
			{	if(__Me == null) 	{ return; }
				// Sets the flag on both the scene layout and the main layout, so neither accepts
				// touches while disabled.
				__Me.layout.touchEnable	= flag;
				User.Main.GetLytMain().touchEnable	= flag;	}

			/// <summary> チュートリアルで洗濯肢を絞る </summary>
			public static int getNextTutorial01Block()
			{
				// Draws 1, 2 or 3, and a 1 is replaced by the attribute of card 0 in the active
				// deck. For example, a draw of 1 with that card's attribute 4 returns 4. Uses __Me
				// without a null check, so it needs an active scene.
				int next	= __Me.m_rnd.Next (1, 4);

				int deckID	= GameDocument.Doc.getActiveDeckID();
				
				// 赤色を引いたなら
				if( next==1 ){
					next	= GameDocument.Doc.PlayerDeck_getCardAttr( deckID,0 );
				}

				return	next;	}

			///////////////////////////////////////
			// UIムーヴ関係
			///////////////////////////////////////
			public static float UIMovePosX
			{	get{	if(__Me == null){		return 0;	}
					// Returns the offset last computed by UIMoveUpdate, or 0 with no active scene.
					return __Me.m_uiPosX;	}	}
			
			public static float UIMovePosY
			{	get{	if(__Me == null){		return 0;	}
					return __Me.m_uiPosY;	}	}


			// タッチ範囲設定
			public static void checkRectAndResetPos(
				float posX,
				float posY,
				out float resultPosX,
				out float resultPosY ) {
				
				// The outs are zeroed and then overwritten by the touch rect's result. These
				// touch-rect helpers use __Me without a null check, so they need an active scene.
				resultPosX = 0f;
				resultPosY = 0f;
				__Me.m_touchRect.checkRectAndResetPosition(posX, posY, out resultPosX, out resultPosY);
			}
			
			public static void setRect(float x, float y, float w, float h)
			{
				__Me.m_touchRect.setRect(x,y,w,h);
			}
			
			public static void setRectRow(int row) {
				__Me.m_touchRect.setRectRow(row);
			}
			
			public static void setRectColumn(int column) {
				__Me.m_touchRect.setRectColumn(column);
			}
			
			public static void resetRect() {
				__Me.m_touchRect.resetRect();
			}



			public static void setTouchDisablePanel( BattleSystem.BattlePuzzleMap[] map )
			{
				// Disables touch on each listed block and plays its disable animation; positions
				// with no block are skipped.
				for(int i=0; i<map.Length; i++)
				{
					BattleSystem.MapObjBlock	mapBlock = SceneBattle.FindMapObj (map[i].column,map[i].row);
					if(mapBlock != null)
					{
						mapBlock.touchEnable	= false;
						playAnimData		("Block_TouchDisable", mapBlock);
					}
					
				}
			}


			public static void setTouchEnablePanel( BattleSystem.BattlePuzzleMap[] map )
			{
				// Re-enables touch on each listed block and plays its enable animation; positions
				// with no block are skipped.
				for(int i=0; i<map.Length; i++)
				{
					BattleSystem.MapObjBlock	mapBlock = SceneBattle.FindMapObj (map[i].column,map[i].row);
					if(mapBlock != null)
					{
						mapBlock.touchEnable	= true;
						playAnimData		("Block_TouchEnable", mapBlock);
					}
					
				}
			}
		

			public static void setTouchEnablePanelRow(int row) {

				// Covers columns 0 to 5 of the row and only plays the animation. touchEnable is
				// left as it is, unlike in setTouchEnablePanel.
				for(int i=0; i<6; i++) {
					BattleSystem.MapObjBlock	mapBlock = SceneBattle.FindMapObj (i,row);
					if(mapBlock != null) {
						playAnimData("Block_TouchEnable", mapBlock);
					}
				}
			}


			public static void setTouchDisablePanelRow(int row) {

				// Plays the disable animation on columns 0 to 5 of the row without changing
				// touchEnable.
				for(int i=0; i<6; i++) {
					BattleSystem.MapObjBlock	mapBlock = SceneBattle.FindMapObj (i,row);
					if(mapBlock != null) {
						playAnimData("Block_TouchDisable", mapBlock);
					}
				}
			}

			public static void blockShine(int row) {
				// Plays the shine animation on every existing block in columns 0 to 5 of the row.
				for(int i=0; i<6; i++) {
					BattleSystem.MapObjBlock mapBlock = SceneBattle.FindMapObj (i,row);
					if(mapBlock != null) {
					SceneBattle.playAnimData ("Block_Shine", mapBlock);
					}
				}
			}

			public static bool isTouchRectOver(float x, float y) {
				return __Me.m_touchRect.isTouchRectOver(x, y);
			}




			public static void ShowBlackBG()
			{
				// Creates the black background only once; repeat calls while it exists do nothing.
				if(__Me.SysBlackBG == null){
					__Me.SysBlackBG	= GmMain.CreateBlackBG(GmObjDraw.LAYER.USER_06, 1);
				}
			}
			
			public static void CloseBlackBG()
			{
				if(__Me.SysBlackBG != null)
				{
					// Released through the base layout and cleared, so a later ShowBlackBG creates
					// a fresh one.
					GmMain.GetBaseLayout().ReleaseObject(__Me.SysBlackBG);
					__Me.SysBlackBG = null;
				}
			}
	}
}
