/*
 * Builds the gacha top menu. OnInit fills the information panel from a master record. It then
 * either locks the screen for the limited-gacha tutorial or runs EventCheck, which looks at the
 * first published event gacha. If that gacha's images and text are present, the shared button
 * "E_gacha6" gets its texture and ID, and EventGachaSet moves the other buttons and the info
 * panel. Otherwise a loading indicator appears, EventGachaOFF sets the plain layout and a download
 * starts, which OnUpdate polls through UpdateEventBanner while m_eventGachaId is positive. A tap
 * picks a gacha type, plus the gacha ID for event buttons, and goes to SCENE_GACHA.
 */
using UnityEngine;
using System;
using WelteNix;
using User;
using Tutorial;
using User.SQLiteModule;
using User.SQLiteModule.MstDB;

namespace GameScene
{
	class SceneGachaTop : User.Scene
	{
        /// <summary>
        /// Shared tutorial save; OnUpdate reads it again on the first frame to decide whether to
        /// lock the lower menu.
        /// </summary>
        private TutorialSave tutorial;
		/// <summary>
		/// True from OnInit until the first OnUpdate, so the tutorial lock-down and arrow run once,
		/// and polling for a download cannot start before the second frame.
		/// </summary>
		bool first;
		private GmObjLayoutScroll InfoScroll;
		private GmObjLayoutScroll ScrollLayer;
		/// <summary>
		/// InfoScroll's position as laid out, read in OnInit before EventGachaOFF or EventGachaSet
		/// move it.
		/// </summary>
		private float infoHomePosY = 0;

        /// <summary>
        /// Concatenated into the object name, so every event gacha uses the single button
        /// "E_gacha6".
        /// </summary>
        private int _commonEventGacharesourceId = 6;//姫神様イベントリソースを使用しているので処理を分岐するためのIDを用意する。

        private UnityEngine.Texture2D _eventGacha2D;

        /// <summary>
        /// -1 after OnInit, the ID of a gacha whose download is pending, then 0 once
        /// UpdateEventBanner has handled the result; only a positive value makes OnUpdate poll.
        /// </summary>
        int m_eventGachaId;	//ネットワークでまだ画像がないガチャID

        /// <summary>
        /// Loading sprite added to the base layout, not this scene's layout, so it has to be
        /// released from there by hand.
        /// </summary>
        GmObjSprite indicator;

        public SceneGachaTop(string name, int groupID) : base(name, groupID)
		{
		}
		public override void OnPreInit()
		{
			base.OnPreInit();

			this.fadeInListener = new User.MenuUIFadeListener();
			this.fadeOutListener = new User.MenuUIFadeListener();
		}

		public override void OnInit()
		{
			base.OnInit();

			m_eventGachaId = -1;

			Debug.Log("sceneName : " + base.name);

			//　ガシャー、カードプール画面インフォメーション処理
			mst_information_data infoGacha = mst_information_table.Instance().FindFromPrimaryKey(2, 3);
			GmObjText titleGacha = layout.FindObject("info_title") as GmObjText;
			GmObjText textGacha = layout.FindObject("info_text") as GmObjText;

			InfoScroll = layout.FindObject<GmObjLayoutScroll>("InfoScroll");
			ScrollLayer = layout.FindObject<GmObjLayoutScroll>("Scroll");

			// Both texts are cleared first so a missing record leaves them empty; a found record
			// fills the title and the separate "text" object, while "info_text" stays blank.
			titleGacha.SetText(string.Empty);
			textGacha.SetText(string.Empty);
			infoHomePosY = InfoScroll.posY;

			if (infoGacha != null)
			{
				titleGacha.SetText(infoGacha.Title);
				GmObjText text = layout.FindObject("text") as GmObjText;
				text.SetText(infoGacha.Text);
			}

			tutorial = TutorialSave.Instance;
			// During the limited-gacha tutorial the event button is hidden and the normal gacha
			// button is made untouchable and half transparent.
			if (tutorial.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
			{
                Debug.LogError("isTutorial");
                EventGachaOFF();
                GmObjUIButton M_gacha = layout.FindObject("N_gacha") as GmObjUIButton;

                M_gacha.touchEnable = false;
                M_gacha.alpha = 0.5f;
                // Must come after EventGachaOFF, which sets scrollMaxY to 620; setting 0 here
                // stops the list from scrolling.
                ScrollLayer.scrollMaxY = 0;
			}
			else
			{
				Debug.LogError("EventCheck");
				// イベントガシャ処理
				EventCheck();
				AdBannerObserver.ShowBanner(150);
			}

			first = true;
		}

		public override void OnUpdate()
		{
			if (first)
			{
				first = false;

				// All six lower-menu buttons, indices 0 to 5, are disabled and a guide arrow is
				// shown, once, on the first update.
				if (tutorial.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
				{
					User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
					User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
					User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
					User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
					User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
					User.LayoutLowerMenuEventListener.setTouchEnable(5, false);

					TutorialArrow.Show(TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 50.0f, 100.0f, 440.0f);
				}
            }
            else if (m_eventGachaId > 0)
            {
                // Runs every frame from the second frame on, until UpdateEventBanner sets
                // m_eventGachaId to 0.
                UpdateEventBanner();
            }
			base.OnUpdate();
		}

		public override void OnRelease()
		{
			base.OnRelease();
			AdBannerObserver.HideBanner();
			// A loading indicator left by a banner download still running goes with the screen.
			if (indicator != null)
			{
				GmMain.GetBaseLayout().ReleaseObject(indicator);
				indicator = null;
			}
		}

		/// <summary>
		/// Event buttons carry their gacha ID in no, so the no check comes last and wins over the
		/// name checks; e.g. a button with no 12 sends Event and 12 to SCENE_GACHA.
		/// </summary>
		public void OnTapButton(GmObjUIButton touchObj)
		{
			if (touchObj.name.Equals("N_gacha"))
			{
				nextParam[0] = GachaType.Normal;
			}
			if (touchObj.name.Equals("L_gacha"))
			{
				nextParam[0] = GachaType.Limited;
			}
			if (touchObj.no > 4)
			{
				nextParam[0] = GachaType.Event;
				nextParam[1] = touchObj.no;
			}
			nextScene = "SCENE_GACHA";
		}

		public override void OnPreFadeOut()
		{
			base.OnPreFadeOut();
			// Tutorial arrows are removed before the screen fades out.
			TutorialArrow.DeleteAll();
		}

		/// <summary>
		/// Counts event gachas whose Gacha_isPublication is true and logs the rest; e.g. IDs 3, 5
		/// and 8 with only 5 published give 1.
		/// </summary>
		private int getAvailableGachaCount()
		{
			int count = 0;
			int m_gachaNum = GameDocument.Doc.Gacha_getEventGachaCount();
			for (int i = 0; i < m_gachaNum; i++)
			{
				int gachaID = GameDocument.Doc.Gacha_getGachaID(i);
				if (!GameDocument.Doc.Gacha_isPublication(gachaID))
				{
					Debug.Log("GACHA IS INVALIDATE:" + gachaID);
				}
				else
				{
					count++;
				}
			}
			return count;
		}

        //イベントガシャの処理更新
        private void UpdateEventBanner()
        {
            // 0 means the download is still running and nothing happens this frame; -1 falls back
            // to the no-event layout; any other value reads the three assets for m_eventGachaId.
            int result = GameDocument.Doc.Gacha_GetResultForDownloadGachaImage();
            Debug.LogError("m_eventGachaId:" + result);
            if (result != 0)
            {
                //画像データ作成処理が完了
                if (indicator != null)
                {
                    GmMain.GetBaseLayout().ReleaseObject(indicator);
                    indicator = null;
                }
                Debug.LogError("Gacha_GetResultForDownloadGachaImage: " + m_eventGachaId + "  result: " + result);
                if (result == -1)
                {
                    EventGachaOFF();
                }
                else
                {
                
                    _eventGacha2D = GameDocument.Doc.GetEventGachaEgachaImage(m_eventGachaId);
                    string[] infoGachaText = GameDocument.Doc.GetEventGachaTextList(m_eventGachaId);
                    UnityEngine.Texture2D _eventGacha2Dbanner = GameDocument.Doc.GetEventGachaBannerImage(m_eventGachaId);

                    //ダウンロードしたDataが異常だったときは
                    if (_eventGacha2D == null || infoGachaText == null || _eventGacha2Dbanner == null)
                    {
                        // Cleared before returning so OnUpdate stops polling, as after a normal
                        // finish.
                        m_eventGachaId = 0;
                        EventGachaOFF();
                        return;
                    }
                    // Same placement as EventCheck gives a ready gacha: button at 120, the other
                    // buttons and info panel moved by EventGachaSet(120).
                    GmObjUIButton Espasss = layout.FindObject("E_gacha" + _commonEventGacharesourceId) as GmObjUIButton;
                    Espasss.SetTexture(_eventGacha2D, "egachaImage" + m_eventGachaId);
                    Debug.LogError("GACHA IS VALIDATE:" + m_eventGachaId);
                    Espasss.no = m_eventGachaId;
                    Espasss.posY = 120;
                    Espasss.visible = true;
                    Debug.LogError("GACHA IS posY = " + Espasss.posY);

                    EventGachaSet(120);
                }
                m_eventGachaId = 0;
            }
        }

		// イベントガシャ処理
		private void EventCheck()
		{
            // Only the first published gacha is examined. With all three assets it goes on the
            // shared button and the loop breaks. With any asset missing, its ID is kept, a loading
            // indicator is shown, EventGachaOFF sets the plain layout and a download starts;
            // UpdateEventBanner finishes the job later.
            int m_gachaNum = GameDocument.Doc.Gacha_getEventGachaCount();
            Debug.LogError("GACHA IS m_gachaNumm_gachaNum = " + m_gachaNum);
			int m_gachaNum2 = 0;
			for (int i = 0; i < m_gachaNum; i++)
			{
				int gachaID = GameDocument.Doc.Gacha_getGachaID(i);
				if (!GameDocument.Doc.Gacha_isPublication(gachaID))
				{
					Debug.LogError("GACHA IS INVALIDATE:" + gachaID);
				}
				else
				{
					GmObjUIButton Espasss = layout.FindObject("E_gacha" + _commonEventGacharesourceId) as GmObjUIButton;
                    _eventGacha2D = GameDocument.Doc.GetEventGachaEgachaImage(gachaID);
					string[] infoGachaText = GameDocument.Doc.GetEventGachaTextList(gachaID);
                    UnityEngine.Texture2D _eventGacha2Dbanner = GameDocument.Doc.GetEventGachaBannerImage(gachaID);

					//ダウンロードしたDataが異常だったときは
					if (_eventGacha2D != null && infoGachaText != null && _eventGacha2Dbanner != null)
					{
                        Espasss.SetTexture(_eventGacha2D, "egachaImage" + gachaID);
						Debug.LogError("GACHA IS VALIDATE:" + gachaID);
						Espasss.no = gachaID;
						m_gachaNum2++;

						break;
					}
					else
					{
						Debug.LogError("GACHA IS INNNNNVALIDATE!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!:" + gachaID);
						m_eventGachaId = gachaID;

						//「表示しない」のでとりあえずローディングを表示する
						if(indicator == null)
						{
						    // Guarded so a repeated call does not add a second indicator.
						    indicator = GmSceneManager.BuildIndicatorSprite();
						    GmMain.GetBaseLayout().AddObject(indicator);
						}


						EventGachaOFF();
						//画像ファイルをＤＬ
						GameDocument.Doc.Gacha_DownloadEventGachaImage();
						return;
					}
				}
			}
			// Still 0 when no event gacha is published or the event count is 0.
			if (m_gachaNum2 == 0)
			{
				EventGachaOFF();
				return;
			}
			bool b=false;
			int ck=0;
			for (int i = 0; i < m_gachaNum; i++)
			{
				int gachaID = GameDocument.Doc.Gacha_getGachaID(i);
				if (!GameDocument.Doc.Gacha_isPublication(gachaID))
				{
					continue;
				}
				Debug.LogError("GachaID:" + gachaID);
				GmObjUIButton Espasss = layout.FindObject("E_gacha" + _commonEventGacharesourceId) as GmObjUIButton;
				if (Espasss == null)
				{
					continue;
				}
                // m_gachaNum2 is at most 1 here, so the first pass gives 120, the slot that
                // UpdateEventBanner uses above EventGachaSet(120)'s limited button at 250; each later
                // published event moves the same shared button up 140. The last one decides posY.
                Espasss.posY = 120 + 140 * ((m_gachaNum2) - 1)-140*(ck++);
				Espasss.visible = true;
				Debug.LogError("GACHA IS posY = " + Espasss.posY);

				// b limits EventGachaSet to one call however many published gachas the loop
				// visits.
				if (!b)
				{
					EventGachaSet(120);
					b = true;
				}
			}
		}

		private void EventGachaOFF()
		{
			// Every pass looks up the same "E_gacha6" object, so the loop hides that one button,
			// once per event gacha; with a count of 0 the button is left as it is.
			int m_gachaNum = GameDocument.Doc.Gacha_getEventGachaCount();
			for (int i = 0; i < m_gachaNum; i++)
			{
				int gachaID = GameDocument.Doc.Gacha_getGachaID(i);
				GmObjSprite Espasss = layout.FindObject("E_gacha" + _commonEventGacharesourceId) as GmObjSprite;
				if (Espasss != null)
				{
					Espasss.visible = false;
				}
				else
				{
					Debug.LogError("Gacha not found ID:" + gachaID);
				}
			}
			
			GmObjSprite L_Espasss = layout.FindObject("L_gacha") as GmObjSprite;
			GmObjSprite M_Espasss = layout.FindObject("N_gacha") as GmObjSprite;
			GmObjSprite Infos = layout.FindObject("info") as GmObjSprite;
			GmObjText info_title = layout.FindObject("info_title") as GmObjText;
			GmObjText info_text = layout.FindObject("info_text") as GmObjText;
			GmObjText rtext = layout.FindObject("text") as GmObjText;
			GmObjLayer info = layout.FindObject("InfoLayer") as GmObjLayer;

            // Fixed positions equal those of EventGachaSet(0), except the two gacha buttons, which
            // sit 10 less: 120 and 250 instead of 130 and 260.
            L_Espasss.posY = 120;
			M_Espasss.posY = 250;
			Infos.posY = 465;
			info_title.posY = 375;
			info_text.posY = -130;
			rtext.posY = 410;
			info.posY = 400;
			InfoScroll.posY = 400;
			ScrollLayer.scrollMaxY = 620;
		}

		/// <summary>
		/// Places everything below the event button relative to posY; the normal button goes 130
		/// past the limited one. With 120: limited 250, normal 380, info 585, title 495, info_text
		/// -10, text 530, InfoLayer and InfoScroll 520, scrollMaxY 740.
		/// </summary>
		private void EventGachaSet(float posY)
		{
			GmObjSprite L_Espasss = layout.FindObject("L_gacha") as GmObjSprite;
			GmObjSprite M_Espasss = layout.FindObject("N_gacha") as GmObjSprite;
			GmObjSprite Infos = layout.FindObject("info") as GmObjSprite;
			GmObjText info_title = layout.FindObject("info_title") as GmObjText;
			GmObjText info_text = layout.FindObject("info_text") as GmObjText;
			GmObjText rtext = layout.FindObject("text") as GmObjText;
			GmObjLayer info = layout.FindObject("InfoLayer") as GmObjLayer;
			
			L_Espasss.posY = posY + 130;
			M_Espasss.posY = L_Espasss.posY + 130;
			Infos.posY = posY + 465;
            info_title.posY = posY + 375;
            info_text.posY = posY + -130;
            rtext.posY = posY + 410;
            info.posY = posY + 400;
			InfoScroll.posY = posY + 400;
			ScrollLayer.scrollMaxY = posY + 620;
		}
	}
}
