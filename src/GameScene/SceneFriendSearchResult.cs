/*
 * Shows a friend-request dialog for the ID the search scene passed in nextParam[0]. Yes sends a
 * friend request for that ID; No, success or failure returns to the previous scene. The footer
 * stays untouchable while the dialog is up and is re-enabled on No or on success.
 */
namespace GameScene
{
	using Common;
	using WelteNix;
	using UnityEngine;

	public class SceneFriendSearchResult : User.Scene
	{
		private DialogFriendRequest m_FReq;
		private int m_profileUserId;

		public SceneFriendSearchResult(string name, int groupID)
			: base(name, groupID)
		{
		}

		// レイアウトの読込と変数の初期化
		public override void OnInit()
		{
			base.OnInit();
			User.Main.getLytLower().touchEnable = false;
			int searchID = 0;
			// A missing or non-int parameter leaves the ID at 0.
			if (this.nextParam[0] is int)
			{
				searchID = (int)this.nextParam[0];
			}

			this.m_FReq = new DialogFriendRequest();
			this.m_FReq.SearchID = this.m_profileUserId;
			this.m_FReq.Init(layout);
			this.m_FReq.friendType = DialogFriendRequest.friendtype.SearchResult;
			this.m_FReq.setCallbackYesNo(this.OnYes, this.OnNo);
			this.m_FReq.SearchID = searchID;
			this.m_FReq.Show();

			this.setVisiblePrevButton(true);

			this.m_profileUserId = searchID;
		}

		// 更新
		public override void OnUpdate()
		{
			base.OnUpdate();
			this.m_FReq.update();
		}
		// フェードアウトが完了した場合
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();
			this.m_FReq.finalize();
		}

		// 終了
		public override void OnRelease()
		{
			base.OnRelease();
			// Cleared so a later visit does not pick up this ID.
			this.nextParam[0] = null;
		}

		// YESボタンを押した際の処理
		public void OnYes()
		{
			this.wwwParamList.Add(this.m_profileUserId);
			Debug.LogWarning("toUserId : " + this.m_profileUserId);
			this.WWWStart("WWW/Friend/WWW_FriendRequest", 0, false);
		}

		// NOボタンを押した際の処理
		public void OnNo()
		{
			this.prevSceneChange();
			User.Main.getLytLower().touchEnable = true;
		}

		public override void OnWWWSuccess(int wwwNo)
		{
			#region WWW-解析
			base.OnWWWSuccess(wwwNo);

			this.prevSceneChange();
			User.Main.getLytLower().touchEnable = true;
			#endregion

			#region WWW-通信
			#endregion
		}

		// WWWアクセスが失敗した場合
		public override void OnWWWFailure(int wwwNo, int errNo)
		{
			#region WWW-解析
			base.OnWWWFailure(wwwNo, errNo);

			this.prevSceneChange();
			#endregion
		}
	}
}
