/*
 * Lists the missions of one title and starts the chosen one, with the quest type taken from
 * getQuestType, which subclasses override. OnInit counts the missions shown, places one scroll
 * entry for each, and shows tutorial arrows. OnUpdate watches for a selected entry and opens the
 * drop-card popup. The popup calls back OnTapYes, OnCloseEnd and OnTapNo. A Yes either sends a
 * tutorial request or moves on to support selection. WWWNO_QUEST_TUTORIAL_START success refreshes
 * the document and enters battle; failure sends the same tutorial request again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using User;
using User.SQLiteModule;
using UserDB = User.SQLiteModule.UserDB;
using WelteNix;

using Tutorial;



namespace GameScene
{
    /// <summary>
    /// ミッション一覧シーン
    /// </summary>
    public class MissionSelectBase : Scene, Common.MissionDropCardListPopup.EventListener
    {
        /// <summary>
        /// Shared request number for both tutorial requests, WWW_NextTutorialBattle and
        /// WWW_QuestBattleRestart, so the handlers use m_nextTutorialBattleSent to tell them apart.
        /// </summary>
        private const int WWWNO_QUEST_TUTORIAL_START = 1;

		protected virtual QuestType getQuestType()
		{
			return QuestType.Normal;
		}

        // 選択した章
        int m_questNum;
        /// <summary>
        /// Mission number of the selected entry; OnCloseEnd passes it to BatData_setChildQuestID
        /// for a normal start.
        /// </summary>
        int m_missionNo;

        /// <summary>
        /// Title whose missions are listed, taken from nextParam[0]; it stays 0 when that parameter
        /// is not an int.
        /// </summary>
        int m_titleID;

        /// <summary>
        /// Fixed in OnPreInit by the virtual getQuestType call, so for SceneCNQuest the tutorial
        /// phase at scene entry decides the type.
        /// </summary>
        QuestType m_questType;

        // 描画
        Common.MissionDropCardListPopup m_dropCard;

		//クエストのコンボボタンを配列に
		List<Common.LayoutQuestBase> m_questList;
        /// <summary>
        /// Scroll area that holds the mission entries; it is locked while the popup is open and
        /// unlocked in OnCloseEnd.
        /// </summary>
        GmObjLayoutScroll Scroll;
        /// <summary>
        /// Copy of the parameters most recently sent with WWW_QuestBattleRestart, written by
        /// wwwParamListCopy.
        /// </summary>
        ArrayList lastParamList;
        /// <summary>
        /// True when the last tutorial request sent was the next-tutorial-battle request.
        /// </summary>
        bool m_nextTutorialBattleSent;

        public MissionSelectBase(string name, int groupID)
            : base(name, groupID)
        {
        }

        public override void OnPreInit()
        {
            base.OnPreInit();
            Debug.Log("SceneName : " + name);

			User.Main.SetVisibleLower(true);
			User.Main.SetVisibleUpper(true);

            m_titleID = 0;
            m_missionNo = 0;
            m_questNum = 0;

			m_questType = this.getQuestType();
        }

        public override void OnInit()
        {
            base.OnInit();

			fadeInListener = new MenuUIFadeListener ();
			fadeOutListener = new MenuUIFadeListener ();

			// The list is rebuilt on each init, and OnRelease clears it and sets it to null.
			m_questList = new List <Common.LayoutQuestBase>();
            
			//引数はintで返ってくる
            if (nextParam[0] is int)
            {
                m_titleID = (int)nextParam[0];
            }

			Scroll = layout.FindObject ("Scroll") as GmObjLayoutScroll;
            
			//クエストの数により最大値を出す
            for (int i = 0; i < GameDocument.Doc.Title_getMissionNum(this.m_questType); ++i)
            {
				int titleID = GameDocument.Doc.Mission_getTitleID (i, this.m_questType);
				int missionNo = GameDocument.Doc.Mission_getMissionNo (i, this.m_questType);
				Debug.Log ("TitleID [" + m_titleID + "] Mission_TitleID[" + titleID + "][MissionNo " + missionNo + "]");
				
				//クエストのタイトルIDとミッションのタイトルIDが同じなら
				if( m_titleID == titleID )
				{
					m_questNum++;
					if(this.m_questType != QuestType.Special && !GameDocument.Doc.Mission_isClear(this.m_questType, m_titleID, missionNo) )
					{
						break;
					}
				}
            }


			//クエストレイアウトを作成
            int count = 0;
            // Minus counts the entries already placed and sets each entry's Y offset; count gives
            // each entry its number, starting at 0.
            int Minus=0;
            for (int i = 0; i < GameDocument.Doc.Title_getMissionNum(this.m_questType); ++i)
            {
				int titleID = GameDocument.Doc.Mission_getTitleID (i, this.m_questType);
				int missionNo = GameDocument.Doc.Mission_getMissionNo (i, this.m_questType);
				
				if(m_titleID == titleID)
				{
					Debug.Log ("[TitleID "+titleID+"][MissionNo "+missionNo+ "]生成");
					Common.LayoutChildQuest child = new Common.LayoutChildQuest(this.m_questType, m_titleID, missionNo);
                    child.lyt.SetLayerChildAll(Scroll.layer);
					child.posX = 45.0f;	//こっちでないと表示が変になる
					// Example with m_questNum 3: the entries get posY 220, 110 and 0, and numbers
					// 0, 1 and 2.
					child.posY = 0 + (110)*(m_questNum - 1) - (110 * Minus++);
                    child.setNo(count++);

					m_questList.Add (child);
					//クエストの数だけスクロールオブジェクトを追加
                    Scroll.AddObject(child.lyt);
				}

                //ミッションクリアデータからクリアしているかどうかを判別している
                bool enable=true;
                // Only Normal keeps enable true. For Special and Tutorial the loop goes on, so
                // every mission of the title gets an entry.
                if(this.m_questType==QuestType.Special)
                {
                    enable = false;
                }
                if( this.m_questType==QuestType.Normal )
                {
                    enable=true;
                }
                if (this.m_questType == QuestType.Tutorial)
                {
                    enable = false;
                }
                if (!enable)
                {
                    continue;
                }
				//ミッションがクリアしていなければ止まる
				//見つけた瞬間に止める
				if( !GameDocument.Doc.Mission_isClear(this.m_questType, titleID, missionNo) )
				{
					break;
				}
            }
            // Scroll height is 110 units per counted mission; example: 3 missions give 330.
            Scroll.scrollMaxY = 110 * m_questNum;

            setVisiblePrevButton(true);

            // The popup is built on this scene's layout and reports back through this scene's
            // EventListener methods.
            m_dropCard = new Common.MissionDropCardListPopup(layout);
            m_dropCard.initialize(this);
            // In any of these tutorial phases an arrow points the player at the list and the back
            // button is disabled.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.CHARAENTRY)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_2)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_3)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_4)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_2)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_3)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_4))
            {
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 50.0f, 90f, 455f);
                setTouchEnablePrevButton(false);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
			//クエストの数の文回していく
            foreach (Common.LayoutQuestBase quest in this.m_questList)
            {
                // 更新
                //選択されたクエストのパネルならば
                if (quest as Common.LayoutChildQuest != null && quest.isSelected)
                {
                    Debug.Log("Selected!!");

                    // スクロールロック
                    Scroll.touchEnable=false;

                
                    Common.LayoutChildQuest childQuest = quest as Common.LayoutChildQuest;

                    m_missionNo = childQuest.MissionNo;
                    // The selected mission is stored under QuestType.Special, whatever m_questType
                    // holds.
                    GameDocument.Doc.Buff_setSelectMissionID(QuestType.Special, m_missionNo);

                    // 黒いBG
                    _createBlackBG();

                    // ランダムドロップ一覧画面オープン
                    m_dropCard.open(m_titleID, this.m_missionNo, this.m_questType);

                    TutorialArrow.DeleteAll();
                }
                quest.OnUpdate();
            }
            m_dropCard.update();
        }

        public override void OnPostFadeOut()
        {
            base.OnPostFadeOut();

            // The popup is finalized after the fade-out, while the scene objects still exist and
            // before OnRelease sets the fields to null.
            m_dropCard.finalize();
        }

        public override void OnRelease()
        {
            base.OnRelease();

			m_questList.Clear ();
			m_questList = null;
            m_dropCard = null;
            Scroll = null;
            TutorialArrow.DeleteAll();
        }

        // --- EventListener -----------------------------------
        // 質問「はい」
        public void OnTapYes()
        {
            // Closing the popup leads to OnCloseEnd, which acts on the kind of touch the popup
            // reports.
            m_dropCard.close();
        }
        public void OnCloseEnd(Common.MissionDropCardListPopup.TouchType type)
        {
            // スクロールロック解除
            Scroll.touchEnable = true;

            // 「はい」
            if (type == Common.MissionDropCardListPopup.TouchType.Yes)
            {               
                // The flag is set before the request so that OnWWWFailure knows which request to
                // send again.
                if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.CHARAENTRY))
                {
                    m_nextTutorialBattleSent = true;
                    // 「戦闘開始」タップ
                    TutorialSave.Instance.setNextPhase(TUTORIAL_PHASE.QUEST_BATTLE_1);
                    WWWStart("WWW/Tutorial/WWW_NextTutorialBattle", WWWNO_QUEST_TUTORIAL_START);
                    return; // return
                }
                else if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1))
                {
                    // チュートリアルのバトルのため次フェイズへ
                    UserDB.user_data_data dat = UserDB.user_data_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
                    // The parameters are the value 0 and the tutorial number read from the user's
                    // row in the local user table.
                    m_nextTutorialBattleSent = false;
                    wwwParamList.Add(0);
                    wwwParamList.Add(dat.TutorialNum);
                    WWWStart("WWW/Tutorial/WWW_QuestBattleRestart",WWWNO_QUEST_TUTORIAL_START);
                    wwwParamListCopy(wwwParamList);
                    return; // return
                }

                // 通常の「バトルスタート」
                nextScene = "SCENE_SELECT_SUPPORT";
                        

                GameDocument.Doc.BatData_setChildQuestID(m_missionNo);

            }
        }
        
        /// <summary>
        /// Builds a new list with the same element references, so later changes to wwwParamList do
        /// not change the stored copy.
        /// </summary>
        public void wwwParamListCopy(ArrayList wwwParamList)
        {
            lastParamList = new ArrayList();
            for (int i = 0; i < wwwParamList.Count; i++)
            {
                lastParamList.Add(wwwParamList[i]);
            }
        }
        // 質問「いいえ」
        public void OnTapNo()
        {
            Debug.Log("OnTapNoButton");
            // Removes the black overlay that was added when the entry was selected.
            _destroyBlackBG();

            m_dropCard.close();

            // The arrow shows again only in the selection phases, because OnUpdate deleted it when
            // the entry was selected.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_2)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_3)
                || TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_4))
            {
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 50.0f, 90f, 455f);
            }
        }
        // ---------------------------------------------------

        #region　戻るボタン

        public override void OnTapBackButton(GmObjButton touchObj)
        {
            base.OnTapBackButton(touchObj);

			// A fresh menu fade listener replaces the current one, and the lower menu layout can
			// take touches again.
			fadeOutListener = new MenuUIFadeListener ();
			User.Main.getLytLower ().touchEnable = true;
        }
        #endregion
        //画面真っ暗にする
        void _createBlackBG()
        {
            // The overlay is created only when no object named black exists, so repeated
            // selections do not stack overlays.
            GmObjSprite s = layout.FindObject("black") as GmObjSprite;
            if (s == null)
            {
                s = new GmObjSprite("black", "SystemGraphic/PopUp/black_bg", null, 0, WelteNix.GmObjDraw.LAYER.USER_03, 10, 320.0f, 335.0f, 0.0f, 605.0f,WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,1.0f);
                layout.AddObject(s);
            }
        }
        //黒いBGを消す
        void _destroyBlackBG()
        {
            // Does nothing when no overlay exists; setting s to null only clears the local
            // variable.
            GmObjSprite s = layout.FindObject("black") as GmObjSprite;
            if (s != null)
            {
                layout.ReleaseObject(s);
                s = null;
            }
        }

        public override void OnWWWSuccess(int wwwNo)
        {
            base.OnWWWSuccess(wwwNo);
            switch (wwwNo)
            {
                case WWWNO_QUEST_TUTORIAL_START:
                    
                    // Refreshes the document data, sets up the tutorial battle, and then moves to
                    // the battle scene with a white fade.
                    GameDocument.Doc.ShopItem_Update();
                    GameDocument.Doc.UserData_Update();
                    GameDocument.Doc.PlayerDeck_Update();
                    GameDocument.Doc.Quest_Update();
                    GameDocument.Doc.SupUser_Update();
                    GameDocument.Doc.BatData_Update();
                    TutorialSave.Instance.QuestBattle_Setup();
                    nextScene = "SCENE_BATTLE";
                    fadeOutListener = GmMain.GetWhiteFadeListener();
                    
                    break;
                default:
                    break;
            }
        }
        public override void OnWWWFailure(int wwwNo, int errNo)
        {
            base.OnWWWFailure(wwwNo, errNo);
            UserDB.user_data_data dat;

            switch (wwwNo)
            {
                // A failed tutorial request sends the same request again.
                case WWWNO_QUEST_TUTORIAL_START:
                    // If the next-battle request failed, the phase is set again and the same
                    // request is sent again.
                    if (m_nextTutorialBattleSent)
                    {
                        // 「戦闘開始」タップ
                        TutorialSave.Instance.setNextPhase(TUTORIAL_PHASE.QUEST_BATTLE_1);
                        WWWStart("WWW/Tutorial/WWW_NextTutorialBattle", WWWNO_QUEST_TUTORIAL_START);
                        return; // return
                    }
                    else if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1))
                    {
                        // チュートリアルのバトルのため次フェイズへ
                        dat = UserDB.user_data_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
                        wwwParamList.Add(0);
                        wwwParamList.Add(dat.TutorialNum);
                        WWWStart("WWW/Tutorial/WWW_QuestBattleRestart", WWWNO_QUEST_TUTORIAL_START);
                        wwwParamListCopy(wwwParamList);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    ///  ノーマルシーン
    /// </summary>
    class SceneCNQuest : MissionSelectBase
    {
        public SceneCNQuest(string name, int groupID) : base(name, groupID) { }
		/// <summary>
		/// Returns Tutorial for any of the seven tutorial phases checked below, and Normal
		/// otherwise.
		/// </summary>
		protected override QuestType getQuestType()
		{
			// チュートリアル用
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1))
			{
				return QuestType.Tutorial;
			}
			//QUEST_SELECT_2
			//-->メッセージをタップ後
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_2))
			{
				return QuestType.Tutorial;
			}
			//QUEST_BATTLE_2
			//-->「はい」ボタンタップ後
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_2))
			{
				return QuestType.Tutorial;
			}
			//QUEST_SELECT_3
			//-->メッセージをタップ後
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_3))
			{
				return QuestType.Tutorial;
			}
			//QUEST_BATTLE_3
			//-->「はい」ボタンタップ後
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_3))
			{
				return QuestType.Tutorial;
			}
			//QUEST_SELECT_4
			//-->メッセージをタップ後
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_4))
			{
				return QuestType.Tutorial;
			}
			//QUEST_BATTLE_4
			//-->「はい」ボタンタップ後
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_4))
			{
				return QuestType.Tutorial;
			}
			
			
			return QuestType.Normal;
		}
    }

	//特殊クエストのクラス
    class SceneCSQuest : MissionSelectBase
    {
        public SceneCSQuest(string name, int groupID) : base(name, groupID) { }
		/// <summary>
		/// Special disables the stop at the first uncleared mission in both loops of OnInit, so
		/// every mission of the title is counted and listed.
		/// </summary>
		protected override QuestType getQuestType()
		{

			return QuestType.Special;
		}
    }

}
