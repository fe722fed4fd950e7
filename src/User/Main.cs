/*
 * Connects the game to the framework's main loop. The framework calls the OnCreate, OnInit,
 * OnUpdate, OnRelease and app lifecycle overrides, and static helpers let scenes reach the shared
 * screen layouts through the single instance held in Me. OnCreate stores the instance. OnInit then
 * finds the main, title, upper, lower and background layouts inside the base layout, saves the
 * main layout's starting geometry, wires listeners and bottom-menu buttons, and builds a tiled
 * background that OnUpdate scrolls diagonally every frame. Scenes switch between a full 640x960
 * mode (SetLytBattle, which removes the upper and lower menus) and the normal mode (SetLytDefault,
 * which restores the saved geometry and reloads both menus from XML). Most static layout helpers
 * log a warning and return, rather than act, when Me or their target layout is still null.
 */
using UnityEngine;
using System;
using WelteNix;
using User.Iab;
using GameScene;

namespace User
{
    //=============================================================================
    /// <summary>
    ///     ユーザーメインクラス
    /// </summary>
    //=============================================================================
    public class Main : GmMain.GmUserMain
    {

        /// <summary>
        /// The instance every static helper works through. It is assigned in OnCreate, so any
        /// static call made before then hits the null branches and only logs.
        /// </summary>
        private static Main Me = null;        

        public Main()
        {
        }
        /// <summary>
        /// The finalizer runs the same teardown as the framework's OnRelease callback, so a
        /// collected instance releases the objects and listeners of its four layouts.
        /// </summary>
        ~Main()
        {
            OnRelease();
        }

        //ブーメランチップなどの動きに使うフレーム単位
        public static float      deltaframe { get; set; }




        /// <summary>
        /// シーン動作中の上部レイアウトの表示フラグの切り替え
        /// </summary>
        /// <param name="visible"></param>
        public static void SetVisibleUpper(bool visible)
        {

            // The same two-step guard (instance, then layout) repeats in the setters below. A call
            // made between OnCreate and OnInit finds the layout fields still null and becomes a
            // logged no-op.
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytUp == null)
            {
                Debug.LogWarning("m_lytUpがnullになっている :: User.Main");
                return;
            }

            Me.m_lytUp.visible = visible;
        }

        /// <summary>
        /// シーン動作中の下部レイアウトの表示フラグの切り替え
        /// </summary>
        /// <param name="visible"></param>
        public static void SetVisibleLower(bool visible)
        {

            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytLow == null)
            {
                Debug.LogWarning("m_lytLowがnullになっている :: User.Main");
                return;
            }

            Me.m_lytLow.visible = visible;
        }

        /// <summary>
        /// シーン動作中の下部レイアウトのタッチ有効無効の切り替え
        /// </summary>
        /// <param name="flag"></param>
        public static void SetTouchLower(bool flag)
        {

            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytLow == null)
            {
                Debug.LogWarning("m_lytLowがnullになっている :: User.Main");
                return;
            }

            Me.m_lytLow.mTouchEnable = flag;
        }

        /// <summary>
        /// シーン動作中の下部レイアウトの座標を調整
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public static void SetPosLower(float x, float y)
        {

            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytLow == null)
            {
                Debug.LogWarning("m_lytLowがnullになっている :: User.Main");
                return;
            }

            Me.m_lytLow.posX = x;
            Me.m_lytLow.posY = y;
        }

        /// <summary>
        /// Shows or hides the background layout found as NomalBg in OnInit, guarded in the same way
        /// as the other setters.
        /// </summary>
        public static void SetVisibleBaseBG(bool visible)
        {

            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytBaseBg == null)
            {
                Debug.LogWarning("m_lytBaseBgがnullになっている :: User.Main");
                return;
            }

            Me.m_lytBaseBg.visible = visible;
        }

        /// <summary>
        /// シーンごとのレイアウトをメインレイアウトに追加し、画面フィットさせる
        /// シーン側で表示するレイアウトを追加する
        /// 追加時に強制的にメインレイアウト画面領域に、幅・高さを参照して座標を中央に配置する
        /// </summary>
        /// <param name="sceneLyt"></param>
        public static void EntrySceneLayout(WelteNix.GmObjLayout sceneLyt)
        {

            // The argument is checked before the instance, so a null scene layout is reported even
            // when the instance itself is also missing.
            if (sceneLyt == null)
            {
                Debug.LogWarning("sceneLytがnullになっている :: User.Main");
                return;
            }

            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return;
            }

            // AddObjectAndFit, not the plain AddObject used for the upper layout, so scene layouts
            // are re-centred to the main layout's area as they are added.
            Me.m_lytMain.AddObjectAndFit(sceneLyt);
        }

        /// <summary>
        /// 上部レイアウトにオブジェクトを追加する
        /// </summary>
        /// <param name="lyt"></param>
        public static void AddObjectUpper(WelteNix.GmObjLayout lyt)
        {

            if (lyt == null)
            {
                Debug.LogWarning("lytがnullになっている :: User.Main");
                return;
            }

            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytUp == null)
            {
                Debug.LogWarning("m_lytUpがnullになっている :: User.Main");
                return;
            }

            Me.m_lytUp.AddObject(lyt);
        }

        /// <summary>
        /// 上部レイアウトのレイアウトを取得
        /// </summary>
        public static WelteNix.GmObjLayout getLytUpper()
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return null;
            }

            return Me.m_lytUp;
        }

        /// <summary>
        /// 下部レイアウトのレイアウトを取得
        /// </summary>
        public static WelteNix.GmObjLayout getLytLower()
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return null;
            }

            return Me.m_lytLow;
        }

        public static WelteNix.GmObjLayout getLytTitle()
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return null;
            }

            return Me.m_lytTitle;
        }

        /// <summary>
        /// メインレイアウトに登録されているレイアウトを取得。
        /// </summary>
        public static WelteNix.GmObjLayout GetLytMain()
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return null;
            }

            return Me.m_lytMain;
        }

		/// <summary>
		/// 背景レイアウトに登録されているレイアウトを取得。
		/// </summary>
		public static WelteNix.GmObjLayout GetLytBaseBG()
		{
			if (Me == null)
			{
				Debug.LogWarning("Meがnullになっている :: User.Main");
				return null;
			}
			
			return Me.m_lytBaseBg;
		}

        /// <summary>
        /// 自動スクロールレイアウトをメインレイアウトに表示。(全画面で見えるように)
        /// </summary>
        public static void SetLytBattle()
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return;
            }

            // Forces the main layout to the origin with both current and original size set to
            // 640x960. SetLytDefault undoes this from m_defMain.
            Me.m_lytMain.posX = 0.0f;
            Me.m_lytMain.posY = 0.0f;
            Me.m_lytMain.sizeWidth = 640.0f;
            Me.m_lytMain.sizeOrgWidth = 640.0f;
            Me.m_lytMain.sizeHeight = 960.0f;
            Me.m_lytMain.sizeOrgHeight = 960.0f;

			//上下のUIをオフ
			ReleaseUpper();
			// The upper and lower menus are removed rather than hidden, so SetLytDefault must
			// reload them through CreateUpper and CreateLower.
			ReleaseLower();
		}


		/// <summary>
		/// メインレイアウトを保存済みのデフォルト値に戻す。
		/// </summary>
		public static void SetLytDefault()
		{
			if (Me == null)
			{
				Debug.LogWarning("Meがnullになっている :: User.Main");
				return;
			}
			
			if (Me.m_lytMain == null)
			{
				Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
				return;
			}
			
			// Copies back the six values stored by OnInit. If OnInit has not stored them yet, the
			// struct still holds its default zeros.
			Me.m_lytMain.posX = Me.m_defMain.posX;
			Me.m_lytMain.posY = Me.m_defMain.posY;
			Me.m_lytMain.sizeWidth = Me.m_defMain.sizeWidth;
			Me.m_lytMain.sizeOrgWidth = Me.m_defMain.sizeOrgWidth;
			Me.m_lytMain.sizeHeight = Me.m_defMain.sizeHeight;
			Me.m_lytMain.sizeOrgHeight = Me.m_defMain.sizeOrgHeight;	

			//上下のUI追加
			CreateUpper();
			// Each call loads a new instance of the upper and lower menu XML and adds it. It pairs
			// with the ReleaseUpper and ReleaseLower done by SetLytBattle.
			CreateLower();
		}

        public static void ReleaseLayout()
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return;
            }            

            // Empties both the main layout and the title bar. Only the main layout is null-checked
            // before this.
            Me.m_lytMain.ReleaseObjectAll();

            Me.m_lytTitle.ReleaseObjectAll();
        }
        /// <summary>
        /// メインレイアウトのアニメーション設定
        /// </summary>
        public static void SetAnimAndPlay(GmObjDraw.AnimListener move)
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return;
            }
           
            // The same animation listener and argument are applied to every object in the main
            // layout and then in the title layout. Both layouts are then made visible, so a hidden
            // main screen becomes visible when the animation starts.
            Me.m_lytMain.SetAndPlayAnimObjAll(move, 1);
            Me.m_lytMain.visible = true;

            Me.m_lytTitle.SetAndPlayAnimObjAll(move, 1);
            Me.m_lytTitle.visible = true;
        }

        /// <summary>
        /// メインレイアウト上の全オブジェクトのアニメーション終了チェック
        /// </summary>
        public static bool IsStopAnimObjAll()
        {
            // Missing instance or layouts count as finished (true), so a caller polling for the
            // end of an animation is not left waiting.
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return true;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return true;
            }

            if (Me.m_lytTitle == null)
            {
                Debug.LogWarning("m_lytTitleがnullになっている :: User.Main");
                return true;
            }




            // Returns false as soon as either layout still has a running animation. Only when both
            // report stopped does the result become true.
            if (!Me.m_lytMain.IsStopAnimObjAll())
            {
                return false;
            }

            if (!Me.m_lytTitle.IsStopAnimObjAll())
            {
                return false;
            }
            return true;
            
        }

        public static void SetMainLayoutVisible(bool visible)
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytTitle == null)
            {
                Debug.LogWarning("Me.m_lytTitleがnullになっている :: User.Main");
                return;
            }

            Me.m_lytMain.visible = visible;
            Me.m_lytTitle.visible = visible;
        }

        public static void PlayCurObjAnim(GmObjDraw.AnimListener listener)
        {
            if (Me == null)
            {
                Debug.LogWarning("Meがnullになっている :: User.Main");
                return;
            }

            if (Me.m_lytMain == null)
            {
                Debug.LogWarning("m_lytMainがnullになっている :: User.Main");
                return;
            }

            // Uses the scene manager's selected object name and group ID to find the matching
            // drawable in the main layout. Nothing plays if there is no selection or the match is
            // not a GmObjDraw.
            if (GmMain.GetSceneManager().selectObject != null)
            {
                // Asks the scene manager three times instead of caching its value. The name and
                // group ID are read at the same moment as the lookup.
                WelteNix.GmObjDraw draw = Me.m_lytMain.FindObject(GmMain.GetSceneManager().selectObject, GmMain.GetSceneManager().selectObjectGroupID) as WelteNix.GmObjDraw;
                if (draw != null)
                {
                    draw.animListener = listener;
                    draw.animPlay(1);
                }
            }

        }

        /// <summary>
        /// ユーザークライアントアプリケーションアップデート時コールバック
        /// </summary>
        public override void OnClientAppUpdate()
        {
            // Opens a fixed external URL through Unity's Application.OpenURL when the framework
            // reports that a client update is required.
            Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.talbelia.evapuzzlebuster.a&hl=ja");
        }

        /// <summary>
        /// メンテナンス時のコールバック
        /// </summary>
        public override void OnMaintenance()
        {
            // On maintenance, any scene other than the title is sent back to the title with white
            // fades. Nothing happens if the title is already showing.
            if ( GmMain.GetSceneManager().currentScene.name != "SCENE_TITLE" )
            {
                GmMain.GetSceneManager().currentScene.nextScene = "SCENE_TITLE";
                GmMain.GetSceneManager().currentScene.fadeOutListener = GmMain.GetWhiteFadeListener();
                GmMain.GetSceneManager().currentScene.fadeInListener = GmMain.GetWhiteFadeListener();
                ((Scene)GmMain.GetSceneManager().currentScene).changeState( Scene.STATE.IDLE );
            }
        }
        

        /// <summary>
        /// ユーザーアプリケーション開始時コールバック
        /// </summary>
        public override void OnAppStart()
        {
            // 課金モジュール
            IabService.Init();            
        }

        /// <summary>
        /// ユーザーアプリケーション終了時コールバック
        /// </summary>
        public override void OnAppRelease()
        {
            // 課金モジュール
            IabService.Release();
            User.SQLiteModule.SQLiteDefine.LocalDBForceQuit();
        }

        /// <summary>
        /// ラッパークラス生成前によばれる（レイアウトの値が未初期化状態！）
        /// </summary>
        public override void OnCreate()
        {
            // Runs before the framework has set up the layouts, so only the instance reference is
            // stored here. The layout fields are cleared and are filled later in OnInit.
            Me = this;
            m_lytMain = null;
            m_lytLow = null;
            m_lytUp = null;

            
			// Game data setup happens once at creation, before any layout is available.
			GameDocument.setup();

        }

        // 隠れメニュー：上部メニュー解放
        public static void ReleaseUpper()
        {

            // The base layout is only null-checked here and is not otherwise used. Debug.Break
            // pauses the Unity editor when it is missing.
            WelteNix.GmObjLayout lytBase = GmMain.GetBaseLayout();

            if (lytBase == null)
            {
                Debug.LogWarning("ベースレイアウトが見つからない");
                Debug.Break();
                return;
            }

            // Looks for a child named like the upper information layout inside m_lytUp and
            // releases it. If no such child exists, the call does nothing.
            WelteNix.GmObjLayout lytU = Me.m_lytUp.FindObject("システム上部情報レイアウト") as WelteNix.GmObjLayout;
            if (lytU != null)
            {
                Me.m_lytUp.ReleaseObject(lytU);
            }
            
        }

        // 隠れメニュー：下部メニュー解放
        public static void ReleaseLower()
        {
            
            WelteNix.GmObjLayout lytBase = GmMain.GetBaseLayout();

            if (lytBase == null)
            {
                Debug.LogWarning("ベースレイアウトが見つからない");
                Debug.Break();
                return;
            }

            // Removes the loaded bottom menu child from m_lytLow. This undoes CreateLower.
            WelteNix.GmObjLayout lytL = Me.m_lytLow.FindObject("システム下部メニュー") as WelteNix.GmObjLayout;
            if (lytL != null)
            {
                Me.m_lytLow.ReleaseObject(lytL);
            }

			

		}

        // 隠れメニュー：上部メニュー登録
        public static void CreateUpper()
        {

            WelteNix.GmObjLayout lytBase = GmMain.GetBaseLayout();

            if (lytBase == null)
            {
                Debug.LogWarning("ベースレイアウトが見つからない");
                Debug.Break();
                return;
            }

            if (Me != null)
            {                
                // A new XML loader is made for each call, and the loaded layout is added as a
                // child of the existing upper layout.
                WelteNix.GmXMLLayout xmlLayout = new WelteNix.GmXMLLayout();

                WelteNix.GmObjLayout lytU = xmlLayout.LoadFile("Layout/LayoutBaseUpperInfo", Me) as WelteNix.GmObjLayout;

                Me.m_lytUp.AddObject(lytU);

                float bgX = 0f;
                float bgY = 0f;

                // The CommonBg sprite's position gives the shift that lines the UI up with the
                // background frame. OnInit hides that sprite but can still read its position here.
                WelteNix.GmObjSprite.getPos(Me.m_lytBaseBg, "CommonBg", out bgX, out bgY);

                float x = 0f;
                float y = 0f;

                float plusX = bgX;
                float plusY = bgY;

                WelteNix.GmObjSprite.getPos(Me.m_lytUp, "common_header", out x, out y);

                // The upper header gets the full background offset, with no base subtraction as in
                // the lower menu. Example: background at (10, 40) and header at (0, 0) gives a new
                // header at (10, 40).
                WelteNix.GmObjSprite.setPos(Me.m_lytUp, "common_header", x + plusX, y + plusY);

                
                // Replaces the upper layout's listener with a new instance and initialises it at
                // once, so any state held by the earlier listener is dropped.
                Me.m_lytUp.eventListener = new LayoutUpperInfoEventListener();

                Me.m_lytUp.eventListener.OnInit(null);
                
            }

        }

        // 隠れメニュー：下部メニュー登録
        public static void CreateLower()
        {

            WelteNix.GmObjLayout lytBase = GmMain.GetBaseLayout();

            if (lytBase == null)
            {
                Debug.LogWarning("ベースレイアウトが見つからない");
                Debug.Break();
                return;
            }

            if (Me != null)
            {              

                WelteNix.GmXMLLayout xmlLayout = new WelteNix.GmXMLLayout();

                // Unlike CreateUpper, this keeps the listener assigned in OnInit and only calls
                // OnInit on it when it is a LayoutLowerMenuEventListener.
                WelteNix.GmObjLayout lytL = xmlLayout.LoadFile("Layout/LayoutBaseLowerMenu", Me) as WelteNix.GmObjLayout;

                Me.m_lytLow.AddObject(lytL);

                LayoutLowerMenuEventListener eventListener = Me.m_lytLow.eventListener as LayoutLowerMenuEventListener;
                if (eventListener != null)
                {
                    eventListener.OnInit(null);
                }
                // The six buttons from the newly loaded XML are bound to the lower layout's
                // listener. Without this they would not send events.
                WelteNix.GmObjButton.setEventCallback(Me.m_lytLow, "common_quest", Me.m_lytLow.eventListener);
                WelteNix.GmObjButton.setEventCallback(Me.m_lytLow, "common_deck", Me.m_lytLow.eventListener);
                WelteNix.GmObjButton.setEventCallback(Me.m_lytLow, "common_shop", Me.m_lytLow.eventListener);
                WelteNix.GmObjButton.setEventCallback(Me.m_lytLow, "common_gacha", Me.m_lytLow.eventListener);
                WelteNix.GmObjButton.setEventCallback(Me.m_lytLow, "common_friend", Me.m_lytLow.eventListener);
                WelteNix.GmObjButton.setEventCallback(Me.m_lytLow, "common_other", Me.m_lytLow.eventListener);            


                //==================================================================
                //個々に座標を設定
                float bgX = 0f;
				float bgY = 0f;
				// The reference Y for the bottom menu. Buttons move by the background's X and by
				// how far its Y differs from 864.
				float bgBaseY = 864;

                WelteNix.GmObjSprite.getPos(Me.m_lytBaseBg, "CommonBg", out bgX, out bgY);

                float[] x = new float[6];
				float[] y = new float[6];

				float plusX = bgX;
				// Example: background at (20, 900) gives a shift of (+20, +36), so a button at
				// (100, 50) moves to (120, 86). With a background Y of exactly 864 there is no
				// vertical shift.
				float plusY = (bgY - bgBaseY);

				WelteNix.GmObjSprite.getPos(Me.m_lytLow, "common_quest", out x[0], out y[0]);
				WelteNix.GmObjSprite.getPos(Me.m_lytLow, "common_deck",  out x[1], out y[1]);
				WelteNix.GmObjSprite.getPos(Me.m_lytLow, "common_shop",  out x[2], out y[2]);
				WelteNix.GmObjSprite.getPos(Me.m_lytLow, "common_gacha", out x[3], out y[3]);
				WelteNix.GmObjSprite.getPos(Me.m_lytLow, "common_friend",out x[4], out y[4]);
				WelteNix.GmObjSprite.getPos(Me.m_lytLow, "common_other", out x[5], out y[5]);

				// Each index matches the button read into it above. Order: quest, deck, shop,
				// gacha, friend, other.
				WelteNix.GmObjSprite.setPos(Me.m_lytLow, "common_quest", x[0] + plusX, y[0] + plusY);
				WelteNix.GmObjSprite.setPos(Me.m_lytLow, "common_deck", x[1] + plusX, y[1] + plusY);
				WelteNix.GmObjSprite.setPos(Me.m_lytLow, "common_shop", x[2] + plusX, y[2] + plusY);
				WelteNix.GmObjSprite.setPos(Me.m_lytLow, "common_gacha", x[3] + plusX, y[3] + plusY);
				WelteNix.GmObjSprite.setPos(Me.m_lytLow, "common_friend", x[4] + plusX, y[4] + plusY);
				WelteNix.GmObjSprite.setPos(Me.m_lytLow, "common_other", x[5] + plusX, y[5] + plusY);

			}

        }

        /// <summary>//=============================================================================
        ///     初期化
        /// </summary>
        //=============================================================================
        public override void OnInit()
        {
            Debug.Log("UserMain Start");


            // レイアウトの取得などは、ここに記述してください。


            WelteNix.GmObjLayout lytBase = GmMain.GetBaseLayout();

            // Each lookup below returns early when its layout is missing. A failure leaves every
            // later field null, and skips the listeners, positioning and the chip background.
            if (lytBase == null)
            {
                Debug.LogWarning("ベースレイアウトが見つからない");
                Debug.Break();
                return;
            }


            // Layouts are found by their fixed names inside the base layout, so renaming them in
            // the layout data breaks this lookup.
            m_lytMain = lytBase.FindObject("システムメインレイアウト") as WelteNix.GmObjLayout;
            if (m_lytMain == null)
            {
                Debug.LogWarning("[システムメインレイアウト]が見つかりません");
                Debug.Break();
                return;
            }


			//タイトルのメッセージ表示用レイアウトを保持する。
			m_lytTitle = lytBase.FindObject("タイトルバー") as WelteNix.GmObjLayout;
			if (m_lytTitle == null)
			{
				Debug.LogWarning("[タイトルバー]が見つかりません");
				Debug.Break();
				return;
			}

			// システム上部レイアウト
			m_lytUp = lytBase.FindObject("システム上部情報レイアウト") as WelteNix.GmObjLayout;
			if (m_lytUp == null)
			{
				Debug.LogWarning("[システム上部情報レイアウト]が見つかりません");
				Debug.Break();
				return;
			}            
			// システム下部レイアウト
			m_lytLow = lytBase.FindObject("システム下部メニューレイアウト") as WelteNix.GmObjLayout;
			if (m_lytLow == null)
			{
				Debug.LogWarning("[システム下部メニューレイアウト]が見つかりません");
				Debug.Break();
				return;
			}

            // システム通常背景レイアウト
            m_lytBaseBg = lytBase.FindObject("NomalBg") as WelteNix.GmObjLayout;
            if (m_lytBaseBg == null)
            {
                Debug.LogWarning("[NomalBg]が見つかりません");
                Debug.Break();
                return;
            }


			// LYT2 Default値を保存
			m_defMain.posX = m_lytMain.posX;
			// These six values are the only record of the main layout's normal geometry, which
			// SetLytDefault restores after SetLytBattle changes it.
			m_defMain.posY = m_lytMain.posY;
			m_defMain.sizeWidth = m_lytMain.sizeWidth;
			m_defMain.sizeHeight = m_lytMain.sizeHeight;
			m_defMain.sizeOrgWidth = m_lytMain.sizeOrgWidth;
			m_defMain.sizeOrgHeight = m_lytMain.sizeOrgHeight;

			// The main and title layouts each get their own listener instance, even though both
			// use the same type.
			m_lytMain.eventListener = new LayoutMainEventListener();
			m_lytTitle.eventListener = new LayoutMainEventListener();
			m_lytLow.eventListener   = new LayoutLowerMenuEventListener();
			m_lytUp.eventListener    = new LayoutUpperInfoEventListener();

			// Binds the six bottom buttons already in the base layout. CreateLower does the same
			// for buttons loaded later from XML.
			WelteNix.GmObjButton.setEventCallback( m_lytLow, "common_quest", m_lytLow.eventListener);
			WelteNix.GmObjButton.setEventCallback( m_lytLow, "common_deck", m_lytLow.eventListener );
			WelteNix.GmObjButton.setEventCallback( m_lytLow, "common_shop", m_lytLow.eventListener );
			WelteNix.GmObjButton.setEventCallback( m_lytLow, "common_gacha", m_lytLow.eventListener );
			WelteNix.GmObjButton.setEventCallback( m_lytLow, "common_friend", m_lytLow.eventListener );
			WelteNix.GmObjButton.setEventCallback( m_lytLow, "common_other", m_lytLow.eventListener );

            // Both menu bars start hidden. Scenes turn them on with SetVisibleUpper and
            // SetVisibleLower.
            SetVisibleUpper(false);
            SetVisibleLower(false);


            //個々に座標を設定
            float bgX = 0f;
            float bgY = 0f;
            // Same rule as in CreateLower: X moves by the background X, and Y by the background Y
            // minus 864.
            float bgBaseY = 864;

            WelteNix.GmObjSprite.getPos(m_lytBaseBg, "CommonBg", out bgX, out bgY);

            float[] x = new float[6];
			float[] y = new float[6];

            float plusX = bgX;
			// Computed once from CommonBg. The same bgX and bgY also give the upper header's
			// offset further down.
			float plusY = (bgY - bgBaseY);

			WelteNix.GmObjSprite.getPos(m_lytLow, "common_quest", out x[0], out y[0]);
			WelteNix.GmObjSprite.getPos(m_lytLow, "common_deck", out x[1], out y[1]);
			WelteNix.GmObjSprite.getPos(m_lytLow, "common_shop", out x[2], out y[2]);
			WelteNix.GmObjSprite.getPos(m_lytLow, "common_gacha", out x[3], out y[3]);
			WelteNix.GmObjSprite.getPos(m_lytLow, "common_friend", out x[4], out y[4]);
			WelteNix.GmObjSprite.getPos(m_lytLow, "common_other", out x[5], out y[5]);
			
			// Adds the shift to each button's own position, so the buttons keep their spacing
			// relative to each other.
			WelteNix.GmObjSprite.setPos(m_lytLow, "common_quest", x[0] + plusX, y[0] + plusY);
			WelteNix.GmObjSprite.setPos(m_lytLow, "common_deck", x[1] + plusX, y[1] + plusY);
			WelteNix.GmObjSprite.setPos(m_lytLow, "common_shop", x[2] + plusX, y[2] + plusY);
			WelteNix.GmObjSprite.setPos(m_lytLow, "common_gacha", x[3] + plusX, y[3] + plusY);
			WelteNix.GmObjSprite.setPos(m_lytLow, "common_friend", x[4] + plusX, y[4] + plusY);
			WelteNix.GmObjSprite.setPos(m_lytLow, "common_other", x[5] + plusX, y[5] + plusY);





			float upperX = 0f;
			float upperY = 0f;

			float upperPlusX = bgX;
			// The upper header uses the full background Y, not the difference from 864 used for
			// the bottom buttons.
			float upperPlusY = bgY;

			WelteNix.GmObjSprite.getPos(m_lytUp, "common_header", out upperX, out upperY);

			WelteNix.GmObjSprite.setPos(m_lytUp, "common_header", upperX + upperPlusX, upperY + upperPlusY);


			// CommonBg is hidden only after all offsets have been read from it. It serves as a
			// position reference, not as a visible image.
			WelteNix.GmObjSprite.SetVisible(m_lytBaseBg, "CommonBg", false);



            // コードで作る正常背景タイルレイアウト

            m_chipLayer = GmMain.GetBaseLayout().FindObject("chipscroll_layer") as WelteNix.GmObjLayer;

            // The chip layer and layout are looked up without null checks. createChipBG skips
            // building when the layout is missing.
            m_chipLyt = GmMain.GetBaseLayout().FindObject("chipscroll_bg") as WelteNix.GmObjLayout;


            // Builds the tile grid once at startup. OnUpdate then moves this layout every frame.
            createChipBG();


        }

        /// <summary>
        /// Frame counter that drives the background scroll. It goes up by one per OnUpdate and is
        /// used modulo 124.
        /// </summary>
        private int scrollXY = 0;
		//-----------------------------------------------------------------------------
		/// <summary>
		/// スクロールBGの表示を開始する
		/// </summary>
		//-----------------------------------------------------------------------------
		public static void AwakeChipBG()
		{
            // Only shows the chip layout. The tiles themselves are built in createChipBG.
            Me.m_chipLyt.visible = true;
        }
        public void releaseChipBG()
        {

            if (m_chipLyt == null)
            {
                return;
            }

            // Removes every tile. A later createChipBG adds a fresh grid; calling create without
            // release adds a second set of tiles on top.
            m_chipLyt.ReleaseObjectAll();

        }

        public void createChipBG()
        {

            if (m_chipLyt == null)
            {
                return;
            }

            // Builds 7 columns and 15 rows (j from -3 to 11) of tiles 124 units apart, 105 in all.
            // X runs from 0 to 744 and Y from -372 to 1364, so the grid overhangs the 640x960
            // screen while it scrolls.
            for (int i = 0; i < 7; i++)
            {
                for (int j = -3; j < 12; j++)
                {

                    // Example: i = 2 and j = -1 put a tile at (248, -124).
                    m_chipLyt.AddObject(_createBGChip(0 + (124 * i), 0 + (j * 124)));

                }
            }
        }

        public static void ReleaseChipBG()
        {
            // Static wrappers forward to the instance methods through Me.
            Me.releaseChipBG();
        }
        public static void CreateChipBG()
        {
            Me.createChipBG();
        }
        
        public static void setActiveChipBG(bool flag)
        {

            // Walks the chip layout's children and calls setActive only on those that are sprites.
            // Any other child type is left as it is.
            Me.m_chipLyt.ActionChildAll(0, delegate (WelteNix.GmObject obj) {

                if (obj is GmObjSprite)
                {
                    var spr = obj as WelteNix.GmObjSprite;

                    if (spr != null)
                    {
                        spr.setActive(flag);
                    }

                }

            });

        }

        public static GmObjLayer getChipLayer()
        {
            // Exposes the chip layer and layout found in OnInit. Each is null if its lookup
            // failed.
            return Me.m_chipLayer;
        }
        public static GmObjLayout getChipLyt()
        {
            return Me.m_chipLyt;
        }

		//-----------------------------------------------------------------------------
		/// <summary>
		/// スクロールするBGの作成・データ登録
		/// </summary>
		//-----------------------------------------------------------------------------
		private WelteNix.GmObjSprite _createBGChip(float x, float y)
		{
			// Every tile is the same named sprite on the SYS_BACK_01 layer with a top-left anchor,
			// so its position is its top-left corner.
			return new WelteNix.GmObjSprite("chip", "Graphic/Png/menu_ui/common/common_bg_chip", null, 0, WelteNix.GmObjDraw.LAYER.SYS_BACK_01, 1, x, y, 0, 0,
												WelteNix.GmObjDraw.ANCHOR.TOP_LEFT, 1.0f, true, 
												0.0f, 0.0f, false,false);
			
																												
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// フレームの裏は黒
		/// </summary>
		//-----------------------------------------------------------------------------
		public static void AwakeFrameCamera()
		{

			// Looks up both cameras by object name on each call and sets their clear colour to
			// black.
			GameObject.Find("BackGroundCamera").GetComponent<Camera>().backgroundColor = Color.black;
			GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = Color.black;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// フレームをゲーム画面に適切な大きさにする
		/// </summary>
		//-----------------------------------------------------------------------------
		public static void SettingFrame()
		{
			//縦
			GameObject.Find("BackGroundCamera/FrameBg_Bottom").GetComponent<FrameSizeSetting>().SettingScale();

			//横
			GameObject.Find("BackGroundCamera/FrameBg_Top").GetComponent<FrameSizeSetting>().SettingScale();


		}
		/// <summary>
		/// 更新前処理
		/// </summary>
		public override void OnUpdate()
        {
            // The offset cycles from -124 up to -1 and then jumps back, by exactly one tile step,
            // so the repeat cannot be seen. Example: scrollXY 123 gives -1, and 124 gives -124
            // again. Both axes share the value, so the motion is diagonal.
            m_chipLyt.posX = (-124 + (scrollXY % 124));
            m_chipLyt.posY = (-124 + (scrollXY % 124));
            scrollXY++;

            // The card view mover is updated every frame, whichever scene is current.
            GameScene.SceneDeckCardView.CardViewMover.Instance.OnUpdate();

            WelteNix.GmScene scn = GmMain.GetSceneManager().currentScene;
            // The deck card view scene's process is driven from here while it is the current
            // scene. The scene name is compared as a string.
            if(scn != null && scn.name == "SCENE_DECK_CARDVIEW")
            {
                (scn as GameScene.SceneDeckCardView)?.process();
            }

            // The tutorial arrow and the debug command handler are also ticked every frame, after
            // the scene work.
            Tutorial.TutorialArrow.OnUpdate();

            DebugCommand.Instance.OnUpdate();
        }//=============================================================================

        /// <summary>//=============================================================================
        ///     解放
        /// </summary>
        //=============================================================================
        public override void OnRelease()
        {            

            // Clears the children of all four layouts first and then drops their listeners. The
            // background and chip layouts are not touched here.
            m_lytMain.ReleaseObjectAll();
            m_lytLow.ReleaseObjectAll();
			m_lytUp.ReleaseObjectAll();
			m_lytTitle.ReleaseObjectAll();


            // Clearing the listeners stops released layouts from passing events to old handlers.
            m_lytMain.eventListener = null;
            m_lytLow.eventListener  = null;
			m_lytUp.eventListener   = null;
			m_lytTitle.eventListener = null;
		}

		//=============================================================================
		/// <summary>
		///     サーバーアプリケーションアップデート初期化
		/// </summary>
		//=============================================================================
		public override void OnServerAppUpdateInit()
        {
        }

        //=============================================================================
        /// <summary>
        ///     サーバーアプリケーションアップデート解放
        /// </summary>
        //=============================================================================
        public override void OnServerAppUpdateRelease()
        {
        }

        //=============================================================================
        /// <summary>
        ///     ユーザーシステムポップアップ生成
        /// </summary>
        //=============================================================================
        public override bool OnSystemPopupUserEnded(int userSystemPopupNo)
        {
            // Logs the popup number before it is mapped to USER_SYSTEMPOPUP.
            Debug.Log("OnSystemPopupUserEnded=" + userSystemPopupNo);
            // LOGIN_INFO, LOGIN_BONUS and every other value all return true. The switch only marks
            // the cases by name.
            switch ((USER_SYSTEMPOPUP)userSystemPopupNo)
            {
            case USER_SYSTEMPOPUP.LOGIN_INFO:
                return true;
            case USER_SYSTEMPOPUP.LOGIN_BONUS:
                return true;
            }
            return true;
        }

		/// <summary>
		/// Holds a copy of the main layout's position and sizes so it can be restored. Being a
		/// struct, it is copied by value into m_defMain.
		/// </summary>
		[Serializable]
		public struct default_settingS
		{
			/// <summary>
			/// Properties mirror the GmObjLayout members of the same name that OnInit reads and
			/// SetLytDefault writes back.
			/// </summary>
			public float posX { get; set; }
			public float posY { get; set; }

			public float sizeWidth { get; set; }
			public float sizeHeight { get; set; }
			public float sizeOrgWidth { get; set; }
			public float sizeOrgHeight { get; set; }
		}



        #region private

        /// <summary>
        /// Main, lower and upper layouts, all found by name in OnInit and shared by the static
        /// helpers through Me.
        /// </summary>
        private WelteNix.GmObjLayout m_lytMain;
		private WelteNix.GmObjLayout m_lytLow;
		private WelteNix.GmObjLayout m_lytUp;



        /// <summary>
        /// Background layout; its CommonBg sprite sets the offset for the menu positions.
        /// </summary>
        private WelteNix.GmObjLayout m_lytBaseBg;

        /// <summary>
        /// Title bar layout. It takes part in the animation, visibility and release calls together
        /// with the main layout.
        /// </summary>
        private WelteNix.GmObjLayout m_lytTitle;



        /// <summary>
        /// Filled once in OnInit and read by SetLytDefault.
        /// </summary>
        private default_settingS    m_defMain;

        // 常時背景動作のために、固定のレイヤーを持つ (Scene間をまたいで存在している必要がある)
        private GmObjLayer m_chipLayer = null;


        /// <summary>
        /// Parent of the scrolling tiles. OnUpdate moves it every frame; createChipBG and
        /// releaseChipBG fill and empty it.
        /// </summary>
        private GmObjLayout m_chipLyt = null;



        /// <summary>
        /// Values that OnSystemPopupUserEnded casts the popup number to. Declaration order fixes
        /// the numbers, starting at 0.
        /// </summary>
        public enum USER_SYSTEMPOPUP
        {
            LOGIN_INFO,
            LOGIN_STAMP,
			LOGIN_BONUS,
            KIND,
        }
        #endregion
    }
}
