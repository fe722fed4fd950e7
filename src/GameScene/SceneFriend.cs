/*
 * Runs the friend menu. On its first update it enables touch and, at most once every three minutes
 * across all instances, requests the friend list. A button or footer tap adds a loading indicator
 * and starts a coroutine. The coroutine waits until the scene manager reports the request
 * finished, removes the indicator and refreshes friend data. It then either sets the next scene or
 * hands the footer choice to the base scene. The two static times hold the throttle, and the
 * indicator field doubles as a guard against repeat taps.
 */
namespace GameScene
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using WelteNix;
	using UnityEngine;

	public class SceneFriend : User.Scene
	{
		private GmObjSprite m_indicatorSprite;
		/// <summary>
		/// Static, so the three-minute throttle survives leaving and re-entering the scene; the
		/// constructor sets it to now, so the first visit fetches at once.
		/// </summary>
		private static DateTime gNextConnectTime;
		private static DateTime gNowTime;
		private bool m_isTouchEnable;

		public SceneFriend(string name, int groupID)
			: base(name, groupID)
		{
			SceneFriend.gNextConnectTime = DateTime.Now;
			SceneFriend.gNowTime = DateTime.Now;
			this.m_isTouchEnable = false;
		}

		// 初期化前処理
		public override void OnPreInit()
		{
			base.OnPreInit();
			this.fadeInListener = new User.MenuUIFadeListener();
			this.fadeOutListener = new User.MenuUIFadeListener();
			this.m_isTouchEnable = false;
		}
		// レイアウトの読込と変数の初期化
		public override void OnInit()
		{
			base.OnInit();

			AdBannerObserver.ShowBanner(150);

			// Sampled only here, so the throttle compares the time the scene was entered, not the
			// current frame.
			SceneFriend.gNowTime = DateTime.Now;

			Debug.Log("sceneName : " + this.name);
			this.m_indicatorSprite = null;

			this.m_isTouchEnable = false;

			// On iOS, buttons 5 and 6 of the layout are hidden.
			if (GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS)
			{
				GmObjUIButton btn = layout.FindObject<GmObjUIButton>(5);
				btn.visible = false;
				GmObjUIButton btn2 = layout.FindObject<GmObjUIButton>(6);
				btn2.visible = false;
			}
		}

		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
		}

		// 更新
		public override void OnUpdate()
		{
			base.OnUpdate();
			if (this.isStFirst())
			{
				this.m_isTouchEnable = true;
				GmMain.GetBaseLayout().touchEnable = true;
				// Example: entering at minute 0 fetches and pushes the next time to minute 3;
				// re-entering at minute 2 skips the fetch, and re-entering at minute 4 fetches
				// again.
				if (SceneFriend.gNowTime >= SceneFriend.gNextConnectTime)
				{
					SceneFriend.gNextConnectTime = DateTime.Now.AddMinutes(3.0);
					Debug.Log("現在時間 : " + SceneFriend.gNowTime.ToString() + "次回接続時間 : " + SceneFriend.gNextConnectTime.ToString());
					// Cleared before the request and set back to true in OnRelease.
					GmMain.GetSceneManager().WWWSyncFlag = false;
					this.WWWStart("WWW/Friend/WWW_GetFriend", 0, false);
				}
			}
		}
		// 終了
		public override void OnRelease()
		{
			base.OnRelease();
			AdBannerObserver.HideBanner();
			GmMain.GetSceneManager().WWWSyncFlag = true;
		}

		// タッチ処理
		public void OnTapButton(GmObjUIButton touchObj)
		{
			// Taps are ignored until OnUpdate has enabled touch.
			if (this.m_isTouchEnable == false)
			{
				return;
			}
			// A non-null indicator means a tap is already being handled, so later taps do nothing
			// until the coroutine clears it; the footer handler below uses the same guard.
			if (this.m_indicatorSprite == null)
			{
				this.m_indicatorSprite = GmSceneManager.BuildIndicatorSprite();
				GmMain.GetBaseLayout().AddObject(this.m_indicatorSprite);
				GmMain.gGmMain.StartCoroutine(this.syncWWWAfterSceneChange(touchObj.no));
			}
		}
		// フッターがタップされた場合
		public override void OnTapLowerMenuButton(int NextNo)
		{
			if (this.m_isTouchEnable == false)
			{
				return;
			}
			if (this.m_indicatorSprite == null)
			{
				this.m_indicatorSprite = GmSceneManager.BuildIndicatorSprite();
				GmMain.GetBaseLayout().AddObject(this.m_indicatorSprite);
				GmMain.gGmMain.StartCoroutine(this.syncWWWAfterSceneChangeLowerMenu(NextNo));
			}
		}
		#region タッチしたらシーンが変わる場合
		private IEnumerator syncWWWAfterSceneChangeLowerMenu(int NextNo)
		{
			GmMain.GetBaseLayout().touchEnable = false;
			// Polls once per frame while the base layout stays untouchable.
			while (GmMain.GetSceneManager().isSyncWWW == false)
			{
				yield return 0;
			}
			if (this.m_indicatorSprite != null)
			{
				this.m_indicatorSprite.RemoveParentRelease();
				this.m_indicatorSprite = null;
			}
			GmMain.GetBaseLayout().touchEnable = true;

			GameDocument.Doc.Friend_Update();
			// The footer navigation itself is left to the base scene, after the indicator is gone.
			base.OnTapLowerMenuButton(NextNo);
			yield break;
		}

		private IEnumerator syncWWWAfterSceneChange(int NextNo)
		{
			GmMain.GetBaseLayout().touchEnable = false;
			while (GmMain.GetSceneManager().isSyncWWW == false)
			{
				yield return 0;
			}
			GmMain.GetBaseLayout().touchEnable = true;

			// Button numbers 1 to 4 pick the list, ID search, inbox and present scenes; any other
			// number leaves nextScene as it was.
			switch (NextNo)
			{
			case 1:
				this.nextScene = "SCENE_FRIEND_LIST";
				break;
			case 2:
				this.nextScene = "SCENE_FRIEND_IDSEARCH";
				break;
			case 3:
				this.nextScene = "SCENE_FRIEND_INBOX";
				break;
			case 4:
				this.nextScene = "SCENE_FRIEND_PRESENT";
				break;
			}

			if (this.m_indicatorSprite != null)
			{
				this.m_indicatorSprite.RemoveParentRelease();
				this.m_indicatorSprite = null;
			}
			GameDocument.Doc.Friend_Update();
			yield break;
		}
		#endregion
	}
}
