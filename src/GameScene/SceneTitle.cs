/*
 * Title scene that loads its layout, picks one of two background/light pairs at random, and
 * animates the light's alpha and the start button's grey level every frame. A tap accepted on the
 * start button plays a sound, shows a loading indicator and sets isTap. Once SceneLogo2 reports
 * user data synced, OnUpdate releases the indicator and moves to the start scene. When
 * GmDefine.MAINTENANCE_FLAG is positive, the scene shows the server's maintenance message instead
 * of the button, and a tap starts request 100 to recheck. A success with the flag cleared moves to
 * SCENE_LOGO. Failed requests 1 and 2 are rerun through SceneLogo2, and a successful request 2 may
 * store a card-level flag in PlayerPrefs.
 */
using System;
using WelteNix;
using UnityEngine;

namespace GameScene
{
	public class SceneTitle : User.Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// Request id used by OnTap for the maintenance recheck; OnWWWSuccess and OnWWWFailure
		/// match it as the value 100.
		/// </summary>
		public const int WWW_ID_CHECK_FOR_MAINTENANCE = 100;

		private GmObjLayout m_lyt;

		private GmObjSprite m_bg;

		private GmObjSprite m_bg_light;

		private GmObjSprite m_btn;

		private GmObjSprite m_maintenance;

		/// <summary>
		/// Alpha for m_bg_light, swept between 0 and 1 in steps of 0.015 per frame; m_lightstate 0
		/// means rising and 1 means falling.
		/// </summary>
		private float m_light;

		/// <summary>
		/// Grey level for the start button, swept between 0.5 and 1 in steps of 0.025 per frame;
		/// m_colorstate 0 means rising and 1 means falling.
		/// </summary>
		private float m_color;

		private int m_lightstate;

		private int m_colorstate;

		private GmObjSound TapSE;

		/// <summary>
		/// Set when OnUpdate opens an HTTP error popup and cleared by any request success; while it
		/// is set, OnUpdate turns layout touch off each frame.
		/// </summary>
		private bool mIsWWWErrorNow;

		private global::System.Random m_rnd;

		/// <summary>
		/// Set by the first accepted tap; it blocks later taps and tells OnUpdate to wait for the
		/// user-data sync before changing scene.
		/// </summary>
		private bool isTap;

		private GmObjSprite indicator;

		/// <summary>
		/// True while request 100 is in flight, so repeated taps do not start another; cleared on
		/// its success or failure.
		/// </summary>
		private bool m_isInCheckForMaintenance;

		public SceneTitle(string name, int groupID)
			: base(name, groupID)
		{
		}

		/// <summary>
		/// Builds the scene before any request runs: loads the title layout, fits it into the base
		/// layout, and registers this scene as its touch listener so the OnTouch and OnTap methods
		/// receive input.
		/// </summary>
		public override void OnPreWWW()
		{
			base.OnPreWWW();
			GmXMLLayout gmXMLLayout = new GmXMLLayout();
			GmObjLayout gmObjLayout = gmXMLLayout.LoadFile("Layout/Title/LayoutTitle", this) as GmObjLayout;
			GmMain.GetBaseLayout().AddObjectAndFit(gmObjLayout);
			GmMain.GetBaseLayout().touchEnable = true;
			m_lyt = gmObjLayout;
			m_lyt.Init();
			m_lyt.touchListener = this;
			m_lyt.touchEnable = true;
			m_rnd = new global::System.Random();
			// Next(10) yields 0 to 9, so the five even values pick the first background pair and
			// the five odd values pick the second.
			if (m_rnd.Next(10) % 2 == 0)
			{
				m_bg = m_lyt.FindObject("bg") as GmObjSprite;
				m_bg_light = m_lyt.FindObject("bg_light") as GmObjSprite;
			}
			else
			{
				m_bg = m_lyt.FindObject("bg2") as GmObjSprite;
				m_bg_light = m_lyt.FindObject("bg_light2") as GmObjSprite;
			}
			m_maintenance = m_lyt.FindObject("maintenance") as GmObjSprite;
			m_btn = m_lyt.FindObject("btn_start") as GmObjSprite;
			m_bg.visible = true;
			m_bg_light.visible = true;
			// The same width and X position are applied to whichever light sprite was picked.
			m_bg_light.sizeWidth = 512f;
			m_bg_light.posX = 129f;
			m_light = 0f;
			m_color = 0.5f;
			m_lightstate = 0;
			m_colorstate = 0;
			mIsWWWErrorNow = false;
			GmMain.GetHttpManager().setWWWErrorPopupOpen(flag: true);
			m_maintenance.visible = false;
			// In maintenance mode, hides the backgrounds and the start button, so OnTap's
			// visibility check rejects start taps, and shows the server-supplied message.
			if (GmDefine.MAINTENANCE_FLAG > 0)
			{
				m_bg.visible = false;
				m_bg_light.visible = false;
				m_btn.visible = false;
				m_maintenance.visible = true;
				GmObjText gmObjText = m_lyt.FindObject<GmObjText>("maintenance_text");
				gmObjText.visible = true;
				gmObjText.SetText(GmDefine.MAINTENANCE_SERVER_MESSAGE);
			}
		}

		public override void OnPreInit()
		{
			base.OnPreInit();
			User.Main.SetVisibleUpper(visible: false);
			User.Main.SetVisibleLower(visible: false);
			User.LayoutLowerMenuEventListener.setNextNo(0);
			fadeInListener = GmMain.GetWhiteFadeListener();
			fadeOutListener = GmMain.GetWhiteFadeListener();
			if (GmMain.GetSceneManager().prevSceneName == "SCENE_ETC_TOP")
			{
				fadeInListener = GmMain.GetWhiteFadeListener();
			}
			// Tap sound played by OnTap; it is added to the layout here and released explicitly in
			// OnRelease.
			TapSE = new GmObjSound("OK", "Audio/se_sys/A5_01013", null, isloop: false, GmObjSound.SOUND_TYPE.SE);
			m_lyt.AddObject(TapSE);
		}

		public override bool OnLoadSync()
		{
			return DeckCardIconPool.Instance.LoadSync;
		}

		/// <summary>
		/// Reruns failed requests: id 1 repeats the ID check and id 2 repeats the full user-data
		/// fetch through SceneLogo2, both synchronously with error popups. A failed maintenance
		/// check only clears its in-flight flag, so the next tap can try again.
		/// </summary>
		public override void OnWWWFailure(int wwwNo, int errNo)
		{
			base.OnWWWFailure(wwwNo, errNo);
			Debug.Log("OnWWWFailure: " + GmDefine.MAINTENANCE_FLAG);
			switch (wwwNo)
			{
			case 1:
				SceneLogo2.WWW_IDCheck_RUN(sync: true, popupOpenFlag: true);
				break;
			case 2:
				SceneLogo2.WWW_GetUserAll_RUN(sync: true, popupOpenFlag: true);
				break;
			case 100:
				m_isInCheckForMaintenance = false;
				break;
			}
		}

		/// <summary>
		/// Resets the tap state and shows the ad banner only outside maintenance. On the staging
		/// domain it also adds a two-layer text label to the base layout.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			Debug.LogError("Title OnInit");
			isTap = false;
			indicator = null;
			if (GmDefine.MAINTENANCE_FLAG > 0)
			{
			}
			else
			{
				AdBannerObserver.ShowBanner(60);
			}
			AdBannerObserver.InitializePrivateBanner();
			if (GmMain.gGmMain.DomainName == GmDefine.HttpEntryPoint.Staging)
			{
				// A red label plus a white copy offset by one unit on each axis; both are added to
				// the base layout.
				GmObjText gmObjText = new GmObjText("20000", "開発環境", m_lyt.layer, 20, 10f, 0f, 200f, 25f, 25f, GmObjDraw.ANCHOR.TOP_LEFT, GmObjText.ALIGN.LEFT, visible: true, isLoadClipping: true, isBindObject: false);
				gmObjText.colorB = 0f;
				gmObjText.colorG = 0f;
				gmObjText.colorR = 1f;
				GmObjText gmObjText2 = new GmObjText("20000", "開発環境", m_lyt.layer, 19, gmObjText.posX + 1f, gmObjText.posY + 1f, 200f, 25f, 25f, GmObjDraw.ANCHOR.TOP_LEFT, GmObjText.ALIGN.LEFT, visible: true, isLoadClipping: false, isBindObject: false);
				gmObjText2.colorB = 1f;
				gmObjText2.colorG = 1f;
				gmObjText2.colorR = 1f;
				GmMain.GetBaseLayout().AddObject(gmObjText2);
				GmMain.GetBaseLayout().AddObject(gmObjText);
			}
		}

		/// <summary>
		/// Moves straight to STATE.UPDATE and does no other work.
		/// </summary>
		public override void state_checkLogin()
		{
			changeState(STATE.UPDATE);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// When the server reports a client version newer than this build's, the button and
			// layout stop taking touches and the listener is dropped.
			if (GmDefine.RESULT_CLIENT_APP_VERSION > GmDefine.CURRENT_CLIENT_APP_VERSION)
			{
				m_btn.touchEnable = false;
				m_lyt.touchEnable = false;
				m_lyt.touchListener = null;
			}
			switch (m_lightstate)
			{
			case 0:
				// Starting from 0, about 67 frames (1 / 0.015) reach 1 and about 67 more return to
				// 0, so one light cycle takes roughly 134 frames.
				m_light += 0.015f;
				if (m_light >= 1f)
				{
					m_light = 1f;
					m_lightstate = 1;
				}
				break;
			case 1:
				m_light -= 0.015f;
				if (m_light <= 0f)
				{
					m_light = 0f;
					m_lightstate = 0;
				}
				break;
			}
			switch (m_colorstate)
			{
			case 0:
				// From 0.5, about 20 frames (0.5 / 0.025) reach 1 and about 20 more return, giving
				// a button pulse of roughly 40 frames.
				m_color += 0.025f;
				if (m_color >= 1f)
				{
					m_color = 1f;
					m_colorstate = 1;
				}
				break;
			case 1:
				m_color -= 0.025f;
				if (m_color <= 0.5f)
				{
					m_color = 0.5f;
					m_colorstate = 0;
				}
				break;
			}
			// Touch is switched back on each frame and then off again while an HTTP error popup is
			// being shown.
			m_lyt.touchEnable = true;
			if (mIsWWWErrorNow)
			{
				m_lyt.touchEnable = false;
			}
			// Pending error info is shown once: the popup opens, and the info is then reset so the
			// next frame does not reopen it.
			if (GmMain.GetHttpManager().isErrInfoExist())
			{
				mIsWWWErrorNow = true;
				GmMain.GetSceneManager().WWWSyncFlag = true;
				GmMain.GetHttpManager().OpenErrorPopup();
				GmMain.GetHttpManager().resetErrorInfo();
			}
			// The M key drops and reinitialises the master database, then starts the update
			// request with id 0.
			if (Debug.GetKeyDown(KeyCode.M))
			{
				GmMain.GetMasterDatabase().DropTableAll();
				GmMain.GetMasterDatabase().Init();
				WWWStart("WWW/System/WWW_Update", this, 0);
			}
			// The scene change waits for both a tap and SceneLogo2's user-data sync. The indicator
			// is released from the base layout first, because it was added there directly rather
			// than to m_lyt.
			if (isTap && SceneLogo2.IsSyncGetUserData())
			{
				if (indicator != null)
				{
					GmMain.GetBaseLayout().ReleaseObject(indicator);
					indicator = null;
				}
				nextScene = GmDefine.STRATSCENE_NAME;
			}
			m_bg_light.alpha = m_light;
			m_btn.SetColor(m_color, m_color, m_color);
		}

		public override void OnSystemPopupStart(int popupNo)
		{
			base.OnSystemPopupStart(popupNo);
		}

		/// <summary>
		/// Stores the flag as 1 or 0 under its PlayerPrefs key and saves at once.
		/// </summary>
		private void setIsAlreadyUpdateCardLevel(bool isTrue)
		{
			int value = 0;
			if (isTrue)
			{
				value = 1;
			}
			PlayerPrefs.SetInt("SAVEKEY_UPDATE_CARD_LEVEL_KEY", value);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Any success clears the error lock. For id 100, the scene moves to SCENE_LOGO only if
		/// maintenance has ended. For id 2, a server version above 18 stores the card-level flag as
		/// 1: for example, 19 sets it and 18 leaves it untouched.
		/// </summary>
		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
			mIsWWWErrorNow = false;
			Debug.Log("OnWWWSuccess: " + GmDefine.MAINTENANCE_FLAG);
			if (wwwNo == 100)
			{
				m_isInCheckForMaintenance = false;
				Debug.Log("GmDefine.MAINTENANCE_FLAG: " + GmDefine.MAINTENANCE_FLAG);
				if (GmDefine.MAINTENANCE_FLAG > 0)
				{
				}
				else
				{
					nextScene = "SCENE_LOGO";
				}
			}
			else if (wwwNo == 2)
			{
				int cardLevelUpdateServerAppVersion = 18;
				if (GmDefine.CURRENT_SERVER_APP_VERSION > cardLevelUpdateServerAppVersion)
				{
					Debug.LogError("oooooo setIsAlreadyUpdateCardLevel:" + GmDefine.CURRENT_SERVER_APP_VERSION);
					setIsAlreadyUpdateCardLevel(isTrue: true);
				}
				else
				{
					Debug.LogError("xxxxxx setIsAlreadyUpdateCardLevel:" + GmDefine.CURRENT_SERVER_APP_VERSION);
				}
			}
		}

		public override void OnSystemPopupEnded(int popupNo)
		{
			base.OnSystemPopupEnded(popupNo);
		}

		public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
		{
			Debug.LogError("OnTouchBegan:" + x + " : " + y);
		}

		/// <summary>
		/// Each move event changes the button scale by 0.05: it grows to at most 1.1 when Clipping
		/// returns false and shrinks to no less than 1 when Clipping returns true.
		/// </summary>
		public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
		{
			if (!m_btn.Clipping(x, y))
			{
				m_btn.scaleX += 0.05f;
				m_btn.scaleY += 0.05f;
				if (m_btn.scaleX >= 1.1f)
				{
					m_btn.scaleX = 1.1f;
				}
				if (m_btn.scaleY >= 1.1f)
				{
					m_btn.scaleY = 1.1f;
				}
			}
			else
			{
				m_btn.scaleX -= 0.05f;
				m_btn.scaleY -= 0.05f;
				if (m_btn.scaleX <= 1f)
				{
					m_btn.scaleX = 1f;
				}
				if (m_btn.scaleY <= 1f)
				{
					m_btn.scaleY = 1f;
				}
			}
		}

		/// <summary>
		/// On staging, a stored StagingTutorialDisable value other than 0 disables the tutorial
		/// again every time a touch ends.
		/// </summary>
		public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
		{
			if (GmMain.gGmMain.DomainName == GmDefine.HttpEntryPoint.Staging)
			{
				int num = PlayerPrefs.GetInt("StagingTutorialDisable", 0);
				if (num != 0)
				{
					Debug.LogError("from prefs GmDefine.HttpEntryPoint == GmDefine.HttpEntryPoint.Staging");
					Tutorial.TutorialSave.Instance.TutorialDisable();
				}
			}
		}

		public void OnTap(float x, float y, GmObjDraw touchObj)
		{
			Debug.Log("OnTap");
			// In maintenance mode this starts the ticker request unless one is pending; the button
			// is hidden then, so the checks below end the tap.
			if (GmDefine.MAINTENANCE_FLAG > 0 && !m_isInCheckForMaintenance)
			{
				WWWStart("WWW/Common/WWW_GetTicker", this, 100);
				m_isInCheckForMaintenance = true;
			}
			// A start tap is ignored while HTTP error info exists, after an earlier tap, when the
			// button is disabled or hidden, or when Clipping returns true for the tap point.
			if (GmMain.GetHttpManager().isErrInfoExist() || isTap || !m_btn.touchEnable || !m_btn.visible || m_btn.Clipping(x, y))
			{
				return;
			}
			isTap = true;
			TapSE.Play(true);
			if (indicator == null)
			{
				// Turns on sync mode and error popups and adds the loading indicator; OnUpdate
				// then waits for the user data before changing scene.
				GmMain.GetSceneManager().WWWSyncFlag = true;
				GmMain.GetHttpManager().setWWWErrorPopupOpen(flag: true);
				indicator = GmSceneManager.BuildIndicatorSprite();
				GmMain.GetBaseLayout().AddObject(indicator);
			}
		}

		/// <summary>
		/// On staging, disables the tutorial at once and stores 1 under StagingTutorialDisable so
		/// OnTouchEnded keeps applying it.
		/// </summary>
		public void OnLongTouch(float x, float y, GmObjDraw touchObj)
		{
			if (GmMain.gGmMain.DomainName == GmDefine.HttpEntryPoint.Staging)
			{
				Debug.LogError("GmDefine.HttpEntryPoint == GmDefine.HttpEntryPoint.Staging");
				Tutorial.TutorialSave.Instance.TutorialDisable();
				PlayerPrefs.SetInt("StagingTutorialDisable", 1);
			}
		}

		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();
		}

		/// <summary>
		/// Hides the banner, removes the object named Title and turns off base-layout touch before
		/// the base release, then releases the tap sound and resets the fields.
		/// </summary>
		public override void OnRelease()
		{
			AdBannerObserver.HideBanner();
			GmMain.GetBaseLayout().ReleaseObject("Title");
			GmMain.GetBaseLayout().touchEnable = false;
			base.OnRelease();
			TapSE.OnRelease();
			m_lyt = null;
			m_bg = null;
			m_bg_light = null;
			m_btn = null;
			m_light = 0f;
			m_color = 0f;
			m_lightstate = 0;
			m_colorstate = 0;
			TapSE = null;
			mIsWWWErrorNow = false;
			m_rnd = null;
		}

		public void CallbackBgmOnButton(GmObject obj)
		{
			Debug.LogError("TTTTTTTTTTTTT");
		}

		public void CallbackBgmOffButton(GmObject obj)
		{
			Debug.LogError("TTTTTTTTTTTTTT");
		}
	}
}
