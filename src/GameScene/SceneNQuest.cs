/*
 * Shows a scrollable list of quest plates and, every frame, runs a small state machine that, when
 * in-app billing is supported, scans shop items for owned products to verify and then resends
 * unconsumed local purchase records before quest plates respond again. OnPreInit arms that scan
 * only when arriving from a scene other than character entry or battle. OnInit builds the plates,
 * pinning them to tutorial quest IDs during tutorial phases, and advances the review-prompt
 * counters kept in PlayerPrefs. OnUpdate runs the tutorial checks, the state machine, the review
 * prompt and the banner handling, and rebuilds the plates if the collaboration banner turns out to
 * be shown. Server replies and popup results come back through OnWWWSuccess, OnWWWFailure and
 * OnPopupEnded, which move mState along.
 */
using System;
using System.Collections.Generic;
using EvaGateUtility = Common.Utility.EvaGateUtility;

namespace GameScene
{
	internal class SceneNQuest : User.Scene
	{
		/// <summary>
		/// Steps of the purchase-recovery flow. IAB_CHECK scans shop items, IAB_WAIT polls the
		/// service, and IAB_END refreshes user data and scans again. The CONSUME_* steps do the
		/// same for unconsumed local records. NONE is the idle step, and it is the only one in
		/// which quest plates are updated and can be selected.
		/// </summary>
		protected enum NQUEST_STATE
		{
			NONE,
			IAB_CHECK,
			IAB_WAIT,
			IAB_END,
			CONSUME_CHECK,
			CONSUME_WAIT,
			CONSUME_END
		}

		/// <summary>
		/// Same number as the request id passed to WWWStart for the review request and checked in
		/// both WWW callbacks.
		/// </summary>
		private const int WWW_REVIEW = 30;

		/// <summary>
		/// Set to -1 on every OnInit. After 20 non-tutorial frames it takes the result of
		/// isShowCoraboBanner, so the query runs once per init. Only a result of 1 shrinks and
		/// rebuilds the list.
		/// </summary>
		private int _coraboBannerStatus;

		/// <summary>
		/// Stays true until the first OnPreFadeIn. While it is true, OnInit hides NQuestView and
		/// the title, and OnPreFadeIn shows them again just as the fade-in starts.
		/// </summary>
		private bool m_isFirst = true;

		/// <summary>
		/// Index of the next shop item IabFunction examines. OnPreInit resets it to 0. A rescan
		/// that follows a match resumes after the matched item instead of starting over.
		/// </summary>
		private int mIabCheck;

		/// <summary>
		/// Once true, OnPreInit does not arm IAB_CHECK again for this scene instance.
		/// </summary>
		private bool mConsumeCheck;

		private SceneNQuest.NQUEST_STATE mState;

		/// <summary>
		/// Number of plates built. It is forced to 1 while the tutorial list is in use.
		/// </summary>
		private int m_questNum;

		private List<Common.LayoutQuest> m_questList;

		private WelteNix.GmObjLayoutScroll scroll;

		/// <summary>
		/// Scroll offset saved in OnRelease and reapplied whenever the plates are built. A later
		/// OnInit on the same instance therefore restores where the list was left.
		/// </summary>
		private float m_ScrollPosY;

		/// <summary>
		/// Set true in OnInit. Each checkTutorial_* method clears it when it acts, so only the
		/// first matching check in a frame does anything, and none run again until the next init.
		/// </summary>
		private bool m_tutorialCheckFirst;

		/// <summary>
		/// Gates every tutorial check. The constructor sets it true, and both WWW callbacks set it
		/// true for request 1.
		/// </summary>
		private bool m_isWWWEnd;

		/// <summary>
		/// Keeps the review popup from opening more than once per OnInit.
		/// </summary>
		private bool m_dispReview;

		/// <summary>
		/// Static, so it outlives scene instances. Once true, OnInit does not increment
		/// cancelReview again while the type stays loaded.
		/// </summary>
		private static bool reviewCount = false;

		/// <summary>
		/// Mirrors the PlayerPrefs key of the same name. When it holds "true", OnUpdate resends the
		/// review request and clears both copies.
		/// </summary>
		public static string reviewComeBack;

		/// <summary>
		/// Counts non-tutorial update frames. The collaboration banner is queried only after this
		/// exceeds 20.
		/// </summary>
		private int m_frameCount;

		/// <summary>
		/// Set once a banner has been requested, so OnUpdate shows it only once if the tutorial
		/// ends while the scene is open.
		/// </summary>
		private bool _bannerIsShown;

		/// <summary>
		/// When set, the next non-tutorial update snaps the scroll back to m_ScrollPosY and clears
		/// the flag.
		/// </summary>
		private bool _touchScrollBar;

		public SceneNQuest(string name, int groupID) : base(name, groupID)
		{
			// Starts true so the tutorial checks can act on the first frame.
			this.m_isWWWEnd = true;
		}

		/// <summary>
		/// Coming from character entry or battle, only the fade listeners change, and mState keeps
		/// its current value. From any other scene it also resets battle data and the shop scan
		/// index, sets mState to NONE, and starts IAB_CHECK if billing is supported and no check
		/// has been armed yet.
		/// </summary>
		public override void OnPreInit()
		{
			base.OnPreInit();
			UnityEngine.Debug.LogError("sceneName : " + base.name);
			SupUserPrefabPool.Instance.Load();
			User.Main.SetVisibleLower(true);
			User.Main.SetVisibleUpper(true);
			if (GmMain.GetSceneManager().prevSceneName == "SCENE_ENTRY_CHARA" || GmMain.GetSceneManager().prevSceneName == "SCENE_BATTLE")
			{
				this.fadeInListener = GmMain.GetWhiteFadeListener();
				this.fadeOutListener = new User.MenuUIFadeListener();
			}
			else
			{
				this.fadeInListener = new User.MenuUIFadeListener();
				this.fadeOutListener = new User.MenuUIFadeListener();
				GameDocument.Doc.BatData_setup();
				this.mIabCheck = 0;
				this.mState = SceneNQuest.NQUEST_STATE.NONE;
				// mConsumeCheck is set here, so the billing check is armed at most once per
				// instance.
				if (!this.mConsumeCheck && User.Iab.IabService.GetIabSupported())
				{
					this.mState = SceneNQuest.NQUEST_STATE.IAB_CHECK;
					this.mConsumeCheck = true;
				}
				this.m_frameCount = 0;
			}
		}

		/// <summary>
		/// Builds the plate list and prepares the banner and review state. It runs before
		/// OnPreFadeIn, which reveals the view on the first pass.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			bool flag = false;
			QuestType type = QuestType.Normal;
			GameDocument.Doc.Buff_setSelectQuestID(QuestType.Normal, 0);
			GameDocument.Doc.Buff_setSelectMissionID(QuestType.Normal, 0);
			// The tutorial list is used only while the tutorial is enabled and the stored
			// TutorialNum is below 11. For example, TutorialNum 11 falls back to the normal type
			// with the full title count.
			if (Tutorial.TutorialSave.Instance.isTutorialEnable())
			{
				flag = true;
				type = QuestType.Tutorial;
				User.SQLiteModule.UserDB.user_data_data user_data_data = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
				if (user_data_data.TutorialNum >= 11)
				{
					flag = false;
					type = QuestType.Normal;
				}
			}
			// Reset here so OnUpdate polls the collaboration banner again after 20 frames.
			this._coraboBannerStatus = -1;
			if (!Tutorial.TutorialSave.Instance.isTutorialEnable())
			{
				UnityEngine.Debug.LogError("AdBannerObserver.ShowBanner");
				// Banners are shown only outside the tutorial. _bannerIsShown stops OnUpdate from
				// showing the standard banner a second time.
				AdBannerObserver.ShowBanner(150);
				string customerId = EvaGateUtility.getCustomerId(WelteNix.GmDefine.USER_CUSTOM_ID.ToString());
				AdBannerObserver.ShowCoraboBanner(customerId);
				this._bannerIsShown = true;
			}
			else
			{
				UnityEngine.Debug.LogError("Tutorial.TutorialSave.Instance.isTutorialEnable() == true");
			}
			if (!GmMain.GetSceneManager().currentBgm.isPlay)
			{
				GmMain.GetSceneManager().currentBgm.Play(true);
				GmMain.GetSceneManager().currentBgm.FadeIn(1f);
			}
			DeckCardIconPool.Instance.CardInit();
			this.m_questList = new List<Common.LayoutQuest>();
			if (this.m_isFirst)
			{
				WelteNix.GmObjLayout gmObjLayout = this.layout.FindObject("NQuestView") as WelteNix.GmObjLayout;
				gmObjLayout.visible = false;
				this.setVisibleTitle(false);
			}
			// Sprite 1 and button 2 stay hidden in tutorial mode. TutorialOnTap_43 makes them
			// visible again.
			if (flag)
			{
				WelteNix.GmObjSprite gmObjSprite = this.layout.FindObject<WelteNix.GmObjSprite>(1);
				WelteNix.GmObjButton gmObjButton = this.layout.FindObject<WelteNix.GmObjButton>(2);
				gmObjSprite.visible = false;
				gmObjButton.visible = false;
			}
			this.m_questNum = GameDocument.Doc.Title_getTitleNum(type);
			// Tutorial mode builds a single plate and locks all six lower-menu buttons (0 to 5).
			if (flag)
			{
				this.m_questNum = 1;
				User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
			}
			this.scroll = (this.layout.FindObject("Scroll_1") as WelteNix.GmObjLayoutScroll);
			this.layout.touchEnable = true;
			// Inside the loop, each matching tutorial phase replaces the title ID with that
			// phase's quest, 1 to 4. When several phases matched, the last matching check would
			// win.
			for (int i = 0; i < this.m_questNum; i++)
			{
				int num = GameDocument.Doc.Title_getTitleID(type, i);
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.CHARAENTRY))
				{
					num = 1;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1))
				{
					num = 1;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2))
				{
					num = 2;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2))
				{
					num = 2;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_3))
				{
					num = 3;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3))
				{
					num = 3;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4))
				{
					num = 4;
				}
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4))
				{
					num = 4;
				}
				Common.LayoutQuest layoutQuest = new Common.LayoutQuest(type, num);
				// setNo receives i + 3, so the first plate gets 3.
				layoutQuest.setNo(i + 3);
				this.scroll.AddObject(layoutQuest.lyt);
				layoutQuest.lyt.SetLayerChildAll(this.scroll.layer);
				layoutQuest.posX = 45f;
				// Plates stack downward from the top at 110-unit steps, with the last plate at 30.
				// With 3 quests, i = 0, 1 and 2 give posY 250, 140 and 30, and scrollMaxY below
				// becomes 110 * 3 + 60 = 390.
				layoutQuest.posY = (float)(30 + 110 * (this.m_questNum - 1) - 110 * i);
				this.m_questList.Add(layoutQuest);
			}
			this.scroll.scrollMaxY = (float)(110 * this.m_questNum);
			this.scroll.scrollMaxY += 60f;
			this.scroll.scrollY = this.m_ScrollPosY;
			this.m_tutorialCheckFirst = true;
			// Unity returns an empty string for a missing key, so the Equals call in OnUpdate
			// always has a string to compare.
			SceneNQuest.reviewComeBack = UnityEngine.PlayerPrefs.GetString("reviewComeBack");
			this.m_dispReview = false;
			// Review bookkeeping runs outside the tutorial only. The first visit ever just records
			// isCount = 1 and sets reviewCount, so that run does not count as a cancel. Later runs
			// default isReview to "false" and review to 3, then raise cancelReview by one per
			// loaded lifetime until reviewDisp's threshold is reached.
			if (!Tutorial.TutorialSave.Instance.isTutorialEnable())
			{
				int num2 = UnityEngine.PlayerPrefs.GetInt("isCount");
				if (num2 == 0)
				{
					num2++;
					SceneNQuest.reviewCount = true;
					UnityEngine.PlayerPrefs.SetInt("isCount", num2);
				}
				else
				{
					string @string = UnityEngine.PlayerPrefs.GetString("isReview");
					UnityEngine.Debug.LogError("isReview====================>" + @string);
					if (@string == null || @string.Equals(string.Empty))
					{
						UnityEngine.PlayerPrefs.SetString("isReview", "false");
						@string = UnityEngine.PlayerPrefs.GetString("isReview");
					}
					UnityEngine.Debug.LogError("isReview====================>" + @string);
					if (@string.Equals("false"))
					{
						int num3 = UnityEngine.PlayerPrefs.GetInt("review");
						if (num3 == 0)
						{
							UnityEngine.PlayerPrefs.SetInt("review", 3);
							num3 = UnityEngine.PlayerPrefs.GetInt("review");
						}
						int num4 = UnityEngine.PlayerPrefs.GetInt("cancelReview");
						if (!SceneNQuest.reviewCount)
						{
							num4++;
							UnityEngine.Debug.LogError("cancelReview====================>" + num4);
							UnityEngine.PlayerPrefs.SetInt("cancelReview", num4);
							SceneNQuest.reviewCount = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reveals the view hidden in OnInit on the first fade-in only. Later fade-ins return
		/// straight away.
		/// </summary>
		public override void OnPreFadeIn()
		{
			base.OnPreFadeIn();
			if (!this.m_isFirst)
			{
				return;
			}
			WelteNix.GmObjLayout gmObjLayout = this.layout.FindObject("NQuestView") as WelteNix.GmObjLayout;
			gmObjLayout.visible = true;
			this.setVisibleTitle(true);
			this.m_isFirst = false;
		}

		/// <summary>
		/// The tutorial checks run before CheckState. The review popup check follows, then banner
		/// display, the review request retry and, outside the tutorial, the collaboration banner
		/// layout.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			this.checkTutorial_questSelect_01();
			this.checkTutorial_questSelect_02();
			this.checkTutorial_questSelect_03();
			this.checkTutorial_questSelect_04();
			this.checkTutorial_deckedit();
			this.checkTutorial_synchro();
			this.checkTutorial_limitedGacha();
			this.checkTutorial_tutorialEnd();
			this.CheckState();
			this.reviewDisp();
			if (!Tutorial.TutorialSave.Instance.isTutorialEnable())
			{
				UnityEngine.Debug.LogError("Tutorial.TutorialSave.Instance.isTutorialEnable() == false");
				if (!this._bannerIsShown)
				{
					this._bannerIsShown = true;
					UnityEngine.Debug.LogError("AdBannerObserver.ShowBanner");
					AdBannerObserver.ShowBanner(150);
				}
			}
			// Set after a failed review request, either in OnWWWFailure or from PlayerPrefs, so
			// the request is retried on the next frame.
			if (SceneNQuest.reviewComeBack.Equals("true"))
			{
				base.WWWStart("WWW/Quest/WWW_Review", null, 30, false);
				SceneNQuest.reviewComeBack = "false";
				UnityEngine.PlayerPrefs.SetString("reviewComeBack", "false");
			}
			if (!Tutorial.TutorialSave.Instance.isTutorialEnable())
			{
				if (this._touchScrollBar)
				{
					this.scroll.scrollY = this.m_ScrollPosY;
					this._touchScrollBar = false;
				}
				this.m_frameCount++;
				// Waits more than 20 frames before asking about the collaboration banner. Once
				// _coraboBannerStatus leaves -1, this block never runs again until the next
				// OnInit.
				if (this.m_frameCount > 20 && this._coraboBannerStatus == -1)
				{
					this._coraboBannerStatus = AdBannerObserver.isShowCoraboBanner();
					// When the banner is shown, the layer and scroll are cut to a height of 330.
					// Every object named LayoutQuestPlate is released one by one until FindObject
					// returns null, and the plates are rebuilt with the layout used in OnInit.
					// This branch runs only outside the tutorial, so it uses normal title IDs
					// without phase overrides.
					if (this._coraboBannerStatus == 1)
					{
						WelteNix.GmObjLayer gmObjLayer = this.layout.FindObject("LayerSetting") as WelteNix.GmObjLayer;
						gmObjLayer.sizeHeight = 330f;
						this.scroll.sizeHeight = 330f;
						while (true)
						{
							WelteNix.GmObject gmObject = this.scroll.FindObject("LayoutQuestPlate");
							if (gmObject == null)
							{
								break;
							}
							this.scroll.ReleaseObject(gmObject);
						}
						gmObjLayer.UpdateForce();
						QuestType type = QuestType.Normal;
						this.m_questList.Clear();
						for (int i = 0; i < this.m_questNum; i++)
						{
							int titleID = GameDocument.Doc.Title_getTitleID(type, i);
							Common.LayoutQuest layoutQuest = new Common.LayoutQuest(type, titleID);
							layoutQuest.setNo(i + 3);
							this.scroll.AddObject(layoutQuest.lyt);
							layoutQuest.lyt.SetLayerChildAll(this.scroll.layer);
							layoutQuest.posX = 45f;
							layoutQuest.posY = (float)(30 + 110 * (this.m_questNum - 1) - 110 * i);
							this.m_questList.Add(layoutQuest);
						}
						this.scroll.scrollMaxY = (float)(110 * this.m_questNum);
						this.scroll.scrollMaxY += 60f;
						this.scroll.scrollY = this.m_ScrollPosY;
					}
				}
			}
		}

		/// <summary>
		/// Opens the yes/no popup number 3 once per init when the stored threshold "review" is less
		/// than or equal to "cancelReview" and isReview is still "false". For example, review 10
		/// and cancelReview 10 opens it. After a "true" answer the popup never opens again.
		/// </summary>
		private void reviewDisp()
		{
			if (!Tutorial.TutorialSave.Instance.isTutorialEnable())
			{
				string @string = UnityEngine.PlayerPrefs.GetString("isReview");
				if (@string == null || @string.Equals(string.Empty))
				{
					UnityEngine.PlayerPrefs.SetString("isReview", "false");
					@string = UnityEngine.PlayerPrefs.GetString("isReview");
				}
				if (@string.Equals("false"))
				{
					int num = UnityEngine.PlayerPrefs.GetInt("review");
					if (num == 0)
					{
						UnityEngine.PlayerPrefs.SetInt("review", 3);
						num = UnityEngine.PlayerPrefs.GetInt("review");
					}
					int @int = UnityEngine.PlayerPrefs.GetInt("cancelReview");
					if (num <= @int && !this.m_dispReview)
					{
						string message = "ストアにレビューを書いてみませんか\nストアにレビューを書くと\n★☆コア3個プレゼント☆★\n";
						base.PopUpOpen(WelteNix.GmScene.POPUP_TYPE.YES_NO, 3, 320, string.Empty, message, string.Empty);
						this.m_dispReview = true;
					}
				}
			}
		}

		/// <summary>
		/// The scroll position must be read before scroll is cleared. Banners and tutorial arrows
		/// are removed so they do not carry over into the next scene.
		/// </summary>
		public override void OnRelease()
		{
			base.OnRelease();
			AdBannerObserver.HideBanner();
			AdBannerObserver.HideCoraboBanner();
			this.m_ScrollPosY = this.scroll.scrollY;
			this.scroll = null;
			this.m_questList.Clear();
			this.m_questList = null;
			Tutorial.TutorialArrow.DeleteAll();
		}

		/// <summary>
		/// Request 16777217 moves the billing service to CONSUMESTART. Request 16777218 ends it and
		/// sends mState to IAB_END or CONSUME_END, depending on whether the shop scan was waiting,
		/// and CheckState then refreshes user data and loops back. Request 30 resets the inbox
		/// timer. Request 1 reopens the tutorial checks.
		/// </summary>
		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
			GmMain.GetBaseLayout().touchEnable = true;
			if (wwwNo == 16777217)
			{
				User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.CONSUMESTART);
			}
			else if (wwwNo == 16777218)
			{
				User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.END);
				if (this.mState == SceneNQuest.NQUEST_STATE.IAB_WAIT)
				{
					this.mState = SceneNQuest.NQUEST_STATE.IAB_END;
				}
				else
				{
					this.mState = SceneNQuest.NQUEST_STATE.CONSUME_END;
				}
			}
			else if (wwwNo == 30)
			{
				SceneFriendInBox.ResetTimer();
			}
			if (wwwNo == 1)
			{
				this.m_isWWWEnd = true;
			}
		}

		/// <summary>
		/// For the two billing requests, the service goes back to the start state that IabFunction
		/// or ConsumeFunction set, while mState keeps polling. A failed request 30 stores "true" in
		/// reviewComeBack, so the next OnUpdate resends it.
		/// </summary>
		public override void OnWWWFailure(int wwwNo, int errNo)
		{
			base.OnWWWFailure(wwwNo, errNo);
			if (wwwNo == 16777217)
			{
				User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.VERIFYSTART);
			}
			else if (wwwNo == 16777218)
			{
				User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.UPDATESTART);
			}
			else if (wwwNo == 30)
			{
				SceneNQuest.reviewComeBack = "true";
				UnityEngine.PlayerPrefs.SetString("reviewComeBack", "true");
			}
			if (wwwNo == 1)
			{
				this.m_isWWWEnd = true;
			}
		}

		public override bool OnPopupEnded(int popupNo, WelteNix.GmObjUIButton btn)
		{
			bool result = base.OnPopupEnded(popupNo, btn);
			// Popup 3 is the review prompt. Button 65536 stores isReview "true", which stops all
			// later prompts, and opens an external URL.
			if (popupNo == 3)
			{
				if (btn.no == 65536)
				{
					UnityEngine.Debug.Log("YESが押された");
					UnityEngine.PlayerPrefs.SetString("isReview", "true");
					UnityEngine.PlayerPrefs.SetString("reviewWWWStart", "true");
					UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID&hl=ja");
				}
				else if (btn.no == 65537)
				{
					int i = UnityEngine.PlayerPrefs.GetInt("review");
					int @int = UnityEngine.PlayerPrefs.GetInt("countReview");
					switch (i)
					{
					case 3:
						i = 10;
						break;
					case 10:
						i = 20;
						break;
					case 20:
						if (@int == 1)
						{
							i = 30;
							UnityEngine.PlayerPrefs.SetInt("countReview", 0);
						}
						else
						{
							i = 20;
							@int++;
							UnityEngine.PlayerPrefs.SetInt("countReview", @int);
						}
						break;
					case 30:
						if (@int == 1)
						{
							i = 40;
							UnityEngine.PlayerPrefs.SetInt("countReview", 0);
						}
						else
						{
							i = 30;
							@int++;
							UnityEngine.PlayerPrefs.SetInt("countReview", @int);
						}
						break;
					case 40:
						i = 40;
						break;
					}
					UnityEngine.Debug.LogError("CountReview====================>" + @int);
					UnityEngine.Debug.LogError("Review====================>" + i);
					UnityEngine.PlayerPrefs.SetInt("review", i);
					UnityEngine.PlayerPrefs.SetInt("cancelReview", 0);
				}
			}
			// Popup 16777216 sends the flow back to a check step. It goes to IAB_CHECK from
			// IAB_WAIT, otherwise to CONSUME_CHECK. mIabCheck is not reset, so the shop scan
			// resumes after the last item examined.
			if (popupNo == 16777216)
			{
				if (this.mState == SceneNQuest.NQUEST_STATE.IAB_WAIT)
				{
					this.mState = SceneNQuest.NQUEST_STATE.IAB_CHECK;
				}
				else
				{
					this.mState = SceneNQuest.NQUEST_STATE.CONSUME_CHECK;
				}
			}
			return result;
		}

		/// <summary>
		/// Walks shop items from mIabCheck and advances the index before testing each one, so a
		/// matched item is not revisited. The first item of type 1 with a non-empty product ID that
		/// the inventory reports as purchased moves to IAB_WAIT and starts verification. For
		/// example, with 5 items and a match at index 2, mIabCheck is left at 3. With no match, or
		/// when billing is unsupported, the flow moves to CONSUME_CHECK.
		/// </summary>
		public void IabFunction()
		{
			if (User.Iab.IabService.GetIabSupported())
			{
				int num = GameDocument.Doc.ShopItem_GetCount();
				for (int i = this.mIabCheck; i < num; i++)
				{
					this.mIabCheck++;
					int num2 = GameDocument.Doc.ShopItem_GetItemID(i);
					if (GameDocument.Doc.ShopItem_GetType(num2) == 1)
					{
						string text = GameDocument.Doc.ShopItem_GetProductID(num2);
						bool flag = User.Iab.IabService.CheckInventoryPurchase(text);
						UnityEngine.Debug.LogError("sku = " + text + " bool = " + flag);
						if (!string.IsNullOrEmpty(text))
						{
							if (flag)
							{
								this.mState = SceneNQuest.NQUEST_STATE.IAB_WAIT;
								User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.VERIFYSTART);
								User.Iab.IabService.SetInvUpdate();
								return;
							}
						}
					}
				}
			}
			this.mState = SceneNQuest.NQUEST_STATE.CONSUME_CHECK;
		}

		/// <summary>
		/// Sends only the first not-yet-consumed local record and waits in CONSUME_WAIT.
		/// CONSUME_END returns here, so records are handled one per round trip. When none remain,
		/// or billing is unsupported, local records are deleted and the scene returns to NONE.
		/// </summary>
		public void ConsumeFunction()
		{
			if (User.Iab.IabService.GetIabSupported())
			{
				User.SQLiteModule.LocalDB.local_iab_data[] selectWhereNotConsume = User.SQLiteModule.LocalDB.local_iab_table.Instance().GetSelectWhereNotConsume();
				if (selectWhereNotConsume != null && selectWhereNotConsume.Length > 0)
				{
					User.Iab.IabService.SetSendData(selectWhereNotConsume[0].order_id, selectWhereNotConsume[0].iab_data);
					this.mState = SceneNQuest.NQUEST_STATE.CONSUME_WAIT;
					User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.UPDATESTART);
					return;
				}
			}
			User.SQLiteModule.LocalDB.local_iab_table.Instance().IabDeleteRecord();
			this.mState = SceneNQuest.NQUEST_STATE.NONE;
		}

		/// <summary>
		/// Called every frame from OnUpdate. Quest plates are updated and their selection is acted
		/// on only in NONE. In IAB_WAIT and CONSUME_WAIT, IabUpdate is polled until a WWW callback
		/// or popup moves mState on.
		/// </summary>
		protected void CheckState()
		{
			switch (this.mState)
			{
			case SceneNQuest.NQUEST_STATE.NONE:
				foreach (Common.LayoutQuest current in this.m_questList)
				{
					// A selected plate stores its id as the next scene parameter and as the battle
					// quest ID and type.
					if (current.isSelected)
					{
						this.nextParam[0] = current.id;
						this.nextScene = "SCENE_BATTLE";
						this.nextScene = "SCENE_CN_QUEST";
						GameDocument.Doc.BatData_setQuestID(current.id);
						GameDocument.Doc.BatData_setQuestType(current.questType);
					}
					current.OnUpdate();
				}
				break;
			case SceneNQuest.NQUEST_STATE.IAB_CHECK:
				this.IabFunction();
				break;
			case SceneNQuest.NQUEST_STATE.IAB_WAIT:
				User.Iab.IabService.IabUpdate();
				break;
			case SceneNQuest.NQUEST_STATE.IAB_END:
				GameDocument.Doc.UserData_Update();
				User.Iab.IabService.IabUpdate();
				this.mState = SceneNQuest.NQUEST_STATE.IAB_CHECK;
				break;
			case SceneNQuest.NQUEST_STATE.CONSUME_CHECK:
				this.ConsumeFunction();
				break;
			case SceneNQuest.NQUEST_STATE.CONSUME_WAIT:
				User.Iab.IabService.IabUpdate();
				break;
			case SceneNQuest.NQUEST_STATE.CONSUME_END:
				GameDocument.Doc.UserData_Update();
				User.Iab.IabService.IabUpdate();
				this.mState = SceneNQuest.NQUEST_STATE.CONSUME_CHECK;
				break;
			}
		}

		/// <summary>
		/// Tutorial phases for the first quest. All six lower-menu buttons are locked and an arrow
		/// points at the top plate.
		/// </summary>
		private void checkTutorial_questSelect_01()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.CHARAENTRY) || Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1))
			{
				User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
				Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 90f, 510f);
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// Same handling for the second quest's select and battle phases.
		/// </summary>
		private void checkTutorial_questSelect_02()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2) || Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2))
			{
				User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
				Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 90f, 510f);
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// Third quest phases. Lower-menu button 0 is not locked here, unlike in the first two
		/// checks.
		/// </summary>
		private void checkTutorial_questSelect_03()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_3) || Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3))
			{
				User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
				Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 90f, 510f);
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// The battle phase locks buttons 1 to 5 and shows the arrow. The select phase first opens
		/// text 35, and its OK callback shows the arrow.
		/// </summary>
		private void checkTutorial_questSelect_04()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4))
			{
				User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
				User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
				Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 90f, 510f);
				this.m_tutorialCheckFirst = false;
			}
			else if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4))
			{
				Tutorial.TutorialWindow.Instance.Open("TEXT_ID_35");
				Tutorial.TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(this.TutorialOnTap_35);
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// The phase flag makes the window open only while flag 0 is unset, but
		/// m_tutorialCheckFirst is cleared either way, so later checks in this frame stay silent.
		/// </summary>
		private void checkTutorial_deckedit()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.DECK_EDIT))
			{
				if (!Tutorial.TutorialSave.Instance.FlagCheck(Tutorial.TUTORIAL_PHASE.DECK_EDIT, 0))
				{
					Tutorial.TutorialSave.Instance.SetFlag(Tutorial.TUTORIAL_PHASE.DECK_EDIT, 0, true);
					Tutorial.TutorialWindow.Instance.Open("TEXT_ID_20");
					Tutorial.TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(this.TutorialOnTap_20);
				}
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// Same pattern as the deck-edit check, for the synchro phase and text 28.
		/// </summary>
		private void checkTutorial_synchro()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO))
			{
				if (!Tutorial.TutorialSave.Instance.FlagCheck(Tutorial.TUTORIAL_PHASE.SYNCHRO, 0))
				{
					Tutorial.TutorialSave.Instance.SetFlag(Tutorial.TUTORIAL_PHASE.SYNCHRO, 0, true);
					Tutorial.TutorialWindow.Instance.Open("TEXT_ID_28");
					Tutorial.TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(this.TutorialOnTap_28);
				}
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// When the tutorial is already cleared it returns without clearing m_tutorialCheckFirst.
		/// checkTutorial_tutorialEnd, called right after in the same frame, then handles that case.
		/// </summary>
		private void checkTutorial_limitedGacha()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.LIMITED_GACHA))
			{
				if (Tutorial.TutorialSave.Instance.user_data_isTutorialClear())
				{
					return;
				}
				Tutorial.TutorialWindow.Instance.Open("TEXT_ID_40");
				Tutorial.TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(this.TutorialOnTap_40);
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// Reports progress, disables the tutorial and opens the closing text. Its callback
		/// restores the menu and moves the scene on.
		/// </summary>
		private void checkTutorial_tutorialEnd()
		{
			if (!this.m_isWWWEnd)
			{
				return;
			}
			if (!this.m_tutorialCheckFirst)
			{
				return;
			}
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.LIMITED_GACHA) && Tutorial.TutorialSave.Instance.user_data_isTutorialClear())
			{
				Tutorial.TutorialSave.Instance.UpdateProgressSv();
				Tutorial.TutorialSave.Instance.TutorialDisable();
				Tutorial.TutorialWindow.Instance.Open("TEXT_ID_43");
				Tutorial.TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(this.TutorialOnTap_43);
				this.m_tutorialCheckFirst = false;
			}
		}

		/// <summary>
		/// Locks the scene's own layout and leaves only lower-menu button 1 enabled, with an arrow
		/// pointing down at it.
		/// </summary>
		public void TutorialOnTap_20(string textid)
		{
			this.layout.touchEnable = false;
			Tutorial.TutorialWindow.Instance.Close();
			User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(1, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
			Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.BOTTOM, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 130f, 765f);
		}

		/// <summary>
		/// Same as TutorialOnTap_20, used after the synchro text.
		/// </summary>
		public void TutorialOnTap_28(string textid)
		{
			this.layout.touchEnable = false;
			Tutorial.TutorialWindow.Instance.Close();
			User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(1, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
			Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.BOTTOM, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 130f, 765f);
		}

		/// <summary>
		/// Closes the window and then points at the top plate with every lower-menu button locked,
		/// as the earlier quest checks do.
		/// </summary>
		public void TutorialOnTap_35(string textid)
		{
			Tutorial.TutorialWindow.Instance.Close();
			User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
			Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 90f, 510f);
		}

		/// <summary>
		/// Chains straight into text 41 without closing the window, and points down at the lower
		/// menu.
		/// </summary>
		public void TutorialOnTap_40(string textid)
		{
			Tutorial.TutorialWindow.Instance.Open("TEXT_ID_41");
			Tutorial.TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(this.TutorialOnTap_41);
			User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(3, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
			Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.BOTTOM, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 340f, 765f);
		}

		/// <summary>
		/// Leaves only lower-menu button 3 enabled and locks the scene's own layout.
		/// </summary>
		public void TutorialOnTap_41(string textid)
		{
			Tutorial.TutorialWindow.Instance.Close();
			User.LayoutLowerMenuEventListener.setTouchEnable(0, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(2, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(3, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(4, false);
			User.LayoutLowerMenuEventListener.setTouchEnable(5, false);
			this.layout.touchEnable = false;
		}

		/// <summary>
		/// Ends the tutorial. All lower-menu buttons are re-enabled, the sprite and button hidden
		/// in OnInit are shown again, the result-login flag is set to 1, and the scene state
		/// changes to CHECK_MASTER_UPDATE.
		/// </summary>
		public void TutorialOnTap_43(string textid)
		{
			Tutorial.TutorialWindow.Instance.Close();
			User.LayoutLowerMenuEventListener.setTouchEnable(0, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(1, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(2, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(3, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(4, true);
			User.LayoutLowerMenuEventListener.setTouchEnable(5, true);
			WelteNix.GmObjSprite gmObjSprite = this.layout.FindObject<WelteNix.GmObjSprite>(1);
			WelteNix.GmObjButton gmObjButton = this.layout.FindObject<WelteNix.GmObjButton>(2);
			gmObjSprite.visible = true;
			gmObjButton.visible = true;
			Tutorial.TutorialSave.Instance.TutorialDisable();
			WelteNix.GmDefine.RESULT_LOGIN_FLAG = 1;
			this.changeState(User.Scene.STATE.CHECK_MASTER_UPDATE);
		}

		/// <summary>
		/// Removes any tutorial arrow when the player leaves through the lower menu.
		/// </summary>
		public override void OnTapLowerMenuButton(int NextNo)
		{
			base.OnTapLowerMenuButton(NextNo);
			Tutorial.TutorialArrow.DeleteAll();
		}
	}
}
