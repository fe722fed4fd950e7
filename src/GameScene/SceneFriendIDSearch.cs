/*
 * Lets the player enter a friend ID and search for it, and shows the player's own ID formatted
 * with dashes and ready to copy. A search parses the input and rejects zero, negative or own IDs
 * with a popup. Otherwise it sends the ID to the server as request number 200. On success the next
 * scene is the search result, with the ID in nextParam[0]; on failure the scene goes back.
 */
namespace GameScene
{
	using WelteNix;
	using UnityEngine;

	public class SceneFriendIDSearch : User.Scene
	{
		private GmObjEditText m_toUserID;
		private int m_profileUserId;
		private string copyText;

		public SceneFriendIDSearch(string name, int groupID)
			: base(name, groupID)
		{
		}
		// レイアウトの読込と変数の初期化
		public override void OnInit()
		{
			base.OnInit();
			Debug.Log("sceneName : " + this.name);

			this.setVisiblePrevButton(true);
			this.m_toUserID = (this.layout.FindObject("toUserID") as GmObjEditText);
			this.m_toUserID.mIsForEdit = true;

			var oUserID = (this.layout.FindObject("userid") as GmObjText);
			if (oUserID != null)
			{
				Debug.LogWarning(GmDefine.USER_CUSTOM_ID);

				var tmpUserID = GmDefine.USER_CUSTOM_ID.ToString();
				// Dashes split off the last three digits and the three before them: 123456789
				// becomes 123456-789, then 123-456-789. IDs under nine digits leave the label and
				// copyText unchanged.
				if (tmpUserID.Length >= 9)
				{
					tmpUserID = tmpUserID.Insert(tmpUserID.Length - 3, "-");
					tmpUserID = tmpUserID.Insert(tmpUserID.Length - 7, "-");
					oUserID.SetText(tmpUserID);
					this.copyText = tmpUserID;
				}
				Debug.Log(GmDefine.USER_CUSTOM_ID);
			}

			var idStr = GmDefine.USER_CUSTOM_ID.ToString();

			// Outside release builds the input is prefilled with the player's own ID.
			if (GmMain.IsRelease)
			{
				idStr = "";
			}

			this.m_toUserID.SetText(idStr);
		}
		// 更新
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		// 終了
		public override void OnRelease()
		{
			base.OnRelease();
		}

		/// <summary>
		/// Returns true for zero, for the player's own ID, or for any value whose text has a
		/// non-digit, which for an int means a negative value such as -5.
		/// </summary>
		private bool isErrorID(int id)
		{
			if (id == 0)
			{
				return true;
			}
			if (GmDefine.USER_CUSTOM_ID == id)
			{
				return true;
			}

			string value = id.ToString();
			bool packFlag = true;
			for (int i = 0; i < value.Length; i++)
			{
				char onesDigit = value[i];
				if (onesDigit >= '0' && onesDigit <= '9')
				{
					packFlag = false;
				}
				else
				{
					return true;
				}
			}
			if (packFlag)
			{
				return true;
			}
			return false;
		}

		// タッチ処理
		public void OnTapSearchButton(GmObjUIButton touchObj)
		{
			this.m_profileUserId = 0;
			// A failed parse leaves 0, which isErrorID rejects.
			int.TryParse(this.m_toUserID.GetText(), out this.m_profileUserId);
			if (isErrorID(this.m_profileUserId))
			{
				this.PopUpOpen(GmScene.POPUP_TYPE.OK, 0, 440, string.Empty, "不正なフレンドＩＤです", string.Empty);
				return;
			}

			this.wwwParamList.Add(this.m_profileUserId);
			this.WWWStart("WWW/Friend/WWW_FriendSearch", 200, false);
			Debug.LogWarning("WWWParamList");
			Debug.LogWarning("profileUserId : " + this.m_profileUserId);
			GameDocument.Doc.Friend_Update();
		}

		public void OnTapCopyButton(GmObjUIButton touchObj)
		{
			AdBannerObserver.CopyText(copyText);
		}

		public override void OnWWWSuccess(int wwwNo)
		{
			#region WWW-解析
			User.Main.getLytLower().touchEnable = true;
			base.OnWWWSuccess(wwwNo);

			if (wwwNo == 200)
			{
				this.nextScene = "SCENE_FRIEND_SEARCH_RESULT";
				// SceneFriendSearchResult reads this ID back from nextParam[0].
				this.nextParam[0] = this.m_profileUserId;
			}
			#endregion
		}

		// WWWアクセスが失敗した場合
		public override void OnWWWFailure(int wwwNo, int errNo)
		{
			#region WWW-解析
			User.Main.getLytLower().touchEnable = true;
			base.OnWWWFailure(wwwNo, errNo);

			if (wwwNo == 200)
			{
				this.prevSceneChange();
			}
			#endregion
		}
	}
}
