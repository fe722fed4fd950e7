/*
 * Runs the character-entry step of new-user registration as a frame-driven state machine. OnInit
 * clears the local user database and lays out three starter card icons, and OnUpdate watches them
 * until one is selected. The choice is stored as the eva number, then OnUpdate sends an ID
 * registration request. When OnWWWSuccess reports it, a full user-data fetch follows. Once that
 * data arrives the scene either opens the CHARAENTRY tutorial window, whose OK tap leads to
 * SCENE_BATTLE, or moves to the next scene name from the user main. OnWWWFailure feeds the failed
 * request number back so OnUpdate enters that state again.
 */
using WelteNix;
using User;

using Common;

using Tutorial;

namespace GameScene
{
	/// <summary>
	/// シーン：チュートリアルキャラ選択
	/// </summary>
	class SceneEntryChara : Scene
	{
		/// <summary>
		/// Set to 0, 0 and "0" in OnInit and copied into GmDefine and PlayerPrefs when registration
		/// succeeds.
		/// </summary>
		public int userId;
		public int customId;
		public string secretId;
		/// <summary>
		/// State numbers double as request numbers, so the same constant selects both the OnUpdate
		/// case and the OnWWWSuccess case; SELECT_CARD is the idle state that waits for an icon
		/// tap.
		/// </summary>
		public const int SELECT_CARD = 0;
		public const int WWW_ID_REGISTER = 1;
		public const int WWW_GetUserAll = 3;//ユーザ関連データを全て取得
		public const int WWW_OK = 4;
        /// <summary>
        /// Used only as a request number for the tutorial battle call; OnUpdate has no case for it.
        /// </summary>
        public const int WWW_TUTORIAL_NEXT_QUEST_BATTLE_1 = 5;

		/// <summary>
		/// m_state is the state handled this frame and m_stateNext the requested one, so a
		/// difference between them marks a state's first frame; m_errState holds a failed request
		/// number, or -1 when none is pending.
		/// </summary>
		private int m_state;
		private int m_stateNext;
		private int m_errState;
		private bool m_isfirst;
		/// <summary>
		/// Once an icon's selection has gone to TapIcon, OnUpdate stops polling and updating the
		/// icons, so a second tap cannot start another registration.
		/// </summary>
		private bool m_isTouchIcon;
		/// <summary>
		/// Indexed 1 to 3 to match the button names and each icon's serial; slot 0 stays null.
		/// </summary>
		private LayoutCardIcon[] icon;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="name">Name.</param>
		public SceneEntryChara(string name, int groupID) : base(name, groupID)
		{
		}

		/// <summary>
		/// 初期化前処理.
		/// </summary>
		public override void OnPreInit()
		{
			base.OnPreInit();

			//デバッグ用
			Debug.Log("SceneName : " + name);

            fadeInListener = GmMain.GetWhiteFadeListener();           // フェードイン
            fadeOutListener = GmMain.GetWhiteFadeListener();       // フェードアウト

		}
	
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void OnInit()
		{
            Debug.LogError("SceneEntryName Start!!!!!!!!!!!!!");
			// Resetting here means that entering the scene again starts from SELECT_CARD with no
			// pending error.
			m_errState = -1;
			m_state = 0;
			m_stateNext = 0;
			m_isfirst = false;
			m_isTouchIcon = false;

			// Base
			base.OnInit();

            GmXMLLayout xml = new GmXMLLayout();

			// A layout that is already assigned is reused; the file is loaded only when none
			// exists.
			if ( layout == null )
			{
				layout = xml.LoadFile("Layout/OP/LayoutEntryChara", this) as GmObjLayout;
			}

			// カードアイコン
			GmMain.GetBaseLayout().AddObject(layout);
			icon = new LayoutCardIcon[4];
			for ( int i=1; i<=3; ++i )
			{
				int cardId = 0;
				int attr = 0;
				switch(i)
				{
					case 1:
						cardId = 130;
						attr = 2;
						break;
					case 2:
						cardId = 134;
						attr = 5;
						break;
					case 3:
						cardId = 140;
						attr = 1;
						break;
				}

				icon[i] = new LayoutCardIcon(layout);
				icon[i].setCardID(cardId);
				icon[i].setCardAttr(attr);

                GmObjSprite spr = null;
                switch (i)
                {
                    case 1:
                        spr = layout.FindObject("button_001") as GmObjSprite;
                        break;
                    case 2:
                        spr = layout.FindObject("button_002") as GmObjSprite;
                        break;
                    case 3:
                        spr = layout.FindObject("button_003") as GmObjSprite;
                        break;
                }
                // When a button sprite is missing, that icon is still created but never built or
                // positioned, and it gets no serial.
                if (spr == null)
                {
                    continue;
                }

				icon[i].buildLyt();
				// Each icon is offset from its button by -255 on x and -50 on y, e.g. a button at
				// (400, 300) puts its icon at (145, 250).
				icon[i].posX = spr.posX - 255;
				icon[i].posY = spr.posY - 50;
				icon[i].setPri(100);
				icon[i].setCardSerial( i );
            }

            userId = 0;
            customId = 0;
            secretId = "0";
            // Local user tables are dropped and recreated, so the data fetched after registration
            // starts from an empty database.
            GmMain.GetUserDatabase().DropTableAll();
            GmMain.GetUserDatabase().Init();
        }

		/// <summary>
		/// 実行.
		/// </summary>
		public override void OnUpdate()
		{
			// Base
			base.OnUpdate();

			// A failed request is retried: its number becomes the next state and m_state gets a
			// value no state uses, so the check below sees a change. For example, a failed
			// registration sets m_errState to 1, then m_stateNext becomes 1, m_state goes from -1
			// to 1 and m_isfirst turns true, so the request is sent again.
			if ( m_errState > -1 )
			{
				m_stateNext = m_errState;
				m_state = -1;//この値は使用しない
				m_errState = -1;
			}

			if ( m_state != m_stateNext )
			{
				m_state = m_stateNext;
				m_isfirst = true;
			}

			switch ( m_state )
			{
				case SELECT_CARD:
				break;
				case WWW_ID_REGISTER:
				{
					if ( m_isfirst == true )
					{
						int evano = GameDocument.Doc.getEvaNo();
						string username = GameDocument.Doc.getUserName();
						
						// 新規登録
						wwwParamList.Add( evano );
						wwwParamList.Add( username );
						WWWStart("WWW/System/WWW_IDRegister", this, WWW_ID_REGISTER, false );
					}
				}
				break;
				case WWW_GetUserAll:
				{
					if ( m_isfirst == true )
					{
                        WWWStart("WWW/System/WWW_GetUserAll", this, WWW_GetUserAll, false);
					}
				}
				break;

				case WWW_OK:
				{
                    if ( m_isfirst == true )
					{
                        // 最初のタップを有効にする
                        GmMain.GetBaseLayout().touchEnable = true;
                        // From here only the base layout takes touches, which turns off the scene
                        // layout's own buttons.
                        layout.touchEnable = false;

                        // チュートリアルをしているかどうか
                        checkTutorial();
					}
				}
				break;
			}

			// Cleared after the switch so a state's first-frame work runs only once while the
			// scene stays in that state.
			m_isfirst = false;

			// タッチされた
			if ( m_isTouchIcon )
			{
				return;
			}
			
			// カードのタップ反応
			for ( int i=1; i<=3; ++i )
			{
                if (icon[i].isSelected)
                {
                    TapIcon(icon[i].serial);
                    m_isTouchIcon = true;
                }
                icon[i].OnUpdate();
            }
		}

		/// <summary>
		/// 解放.
		/// </summary>
		public override void OnRelease()
		{
			// Base
			base.OnRelease();

			GmMain.GetBaseLayout().ReleaseObject( "EntryChara" );
		}



		/// <summary>
		/// アイコンタップ
		/// </summary>
		/// <param name="touchObj">Touch object.</param>
		public void OnTapChara( GmObjButton touchObj )
		{
			// IDは適合具合のNoに従っている
			switch ( touchObj.no )
			{
				// Button numbers 1 to 3 set the matching eva number; any other number leaves it
				// unchanged but still starts registration.
				case 1:
					GameDocument.Doc.setEvaNo(1);
					break;

				case 2:
					GameDocument.Doc.setEvaNo(2);
					break;

				case 3:
					GameDocument.Doc.setEvaNo(3);
					break;
			}
			m_stateNext = WWW_ID_REGISTER;
		}

		public void TapIcon( int index )
		{
            GameDocument.Doc.setEvaNo(index);
			
			// 新規登録
			m_stateNext = WWW_ID_REGISTER;
		}

        /// <summary>
        /// WWW成功時通知
        /// </summary>
        /// <param name="wwwNo">WWWの種類</param>
        public override void OnWWWSuccess(int wwwNo)
        {
            // 基底呼ぶ
            base.OnWWWSuccess(wwwNo);

            string username = GameDocument.Doc.getUserName();

            switch (wwwNo)
            {
                // Publishes the scene's ids to GmDefine, passes the user id to IntroduceMan as a
                // decimal string, and saves custom_id and secret_id before moving on to the full
                // data fetch.
                case WWW_ID_REGISTER:
                    // ユーザ情報更新
                    GmDefine.USER_ID = userId;
                    GmDefine.USER_CUSTOM_ID = customId;
                    GmDefine.USER_SECRET_ID = secretId;
                    SceneLogo2.notifyUser(GmDefine.USER_ID, 1);
                    IntroduceMan.DefaultManager().setUserId(string.Empty + GmDefine.USER_ID);
                    UnityEngine.PlayerPrefs.SetInt("custom_id", GmDefine.USER_CUSTOM_ID);
                    UnityEngine.PlayerPrefs.SetString("secret_id", GmDefine.USER_SECRET_ID);
                    UnityEngine.PlayerPrefs.Save();
                    m_stateNext = WWW_GetUserAll;
                    break;
                
                case WWW_GetUserAll:
                    GameDocument.Doc.ShopItem_Update();  // ショップの情報を更新
                    GameDocument.Doc.UserData_Update();  // ユーザー情報を更新
                    GameDocument.Doc.PlayerDeck_Update();  // プレイヤー情報を更新
                    GameDocument.Doc.Quest_Update();
                    User.LayoutUpperInfoEventListener.initializeSvTime();
                    GameDocument.Doc.SupUser_Update();//サポートユーザ全リストを更新
                    
                    //ユーザ全データ更新完了
                    // チュートリアル初期化（プログレスをサーバから取得）
                    TutorialSave.Instance.UpdateProgressSv();
                    
                    m_stateNext = WWW_OK;
                    break;

                // The tutorial advances to QUEST_BATTLE_1, the battle is set up, and the scene
                // moves to SCENE_BATTLE.
                case WWW_TUTORIAL_NEXT_QUEST_BATTLE_1:
                    SceneLogo2.notifyUser(GmDefine.USER_ID, 1);
                    TutorialWindow.Instance.Close();
                    TutorialSave.Instance.setNextPhase(TUTORIAL_PHASE.QUEST_BATTLE_1);
                    TutorialSave.Instance.QuestBattle_Setup();
                    nextScene = "SCENE_BATTLE";
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// WWW失敗時通知
        /// </summary>
        /// <param name="wwwNo">wwwNo.</param>
        /// <param name="errNo">errorNo.</param>
		public override void OnWWWFailure( int wwwNo, int errNo )
		{
			// Base
			base.OnWWWFailure( wwwNo, errNo );

			// Only the request number is kept; OnUpdate handles it on its next frame.
			m_errState = wwwNo;
		}

        /// <summary>
        /// チュートリアルを行うかどうか
        /// </summary>
        private void checkTutorial()
        {
            // A pending CHARAENTRY phase shows the tutorial window and waits for its OK tap;
            // otherwise the scene moves on at once.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.CHARAENTRY))
            {
                TutorialWindow.Instance.Open("TEXT_ID_00");
                TutorialWindow.Instance.TapOKButtonCallback = new System.Action<string>(TutorialTapOKButton);
            }
            else
            {
                changeNextScene();
            }
        }

        /// <summary>
        /// チュートリアルOKボタンタップコールバック
        /// </summary>
        /// <param name="textid"></param>
        private void TutorialTapOKButton(string textid)
        {
            // Only the TEXT_ID_00 window opened by checkTutorial starts the tutorial battle
            // request; other ids are ignored.
            if (textid.Equals("TEXT_ID_00"))
            {
                Debug.LogWarning("チュートリアル進める");
                WWWStart("WWW/Tutorial/WWW_NextTutorialBattle", WWW_TUTORIAL_NEXT_QUEST_BATTLE_1, false);
            }
        }


        /// <summary>
        /// SceneChange先を決める
        /// </summary>
        private void changeNextScene()
        {
            var nextScene = GmMain.GetUserMain().OnStantSceneGetNextSceneName();
            // A null or empty name from the user main falls back to the home scene.
            if (string.IsNullOrEmpty(nextScene))
            {
                this.nextScene = GmMain.homeSceneName;
            }
            else
            {
                this.nextScene = nextScene;
            }
        }
    }
}
