/*
 * Shows received mail in a scroll list backed by five reusable plates. OnInit builds the plates.
 * It then either requests mail from the server, if three minutes have passed since the last
 * request, or builds the list from cached mail data. The sorted serial list is the model: each
 * frame OnUpdate maps the scroll offset to a window of serials and assigns them to the plates.
 * Plate buttons route to OnTouchMailButton. That method either moves to the read-mail scene or
 * sends a read, approve or deny request, whose result OnWWWSuccess handles.
 */
namespace GameScene
{
	using System;
	using System.Collections.Generic;
	using Common;
	using LayoutFriend;
	using WelteNix;
	using UnityEngine;
	using System.Linq;

	public class SceneFriendInBox : User.Scene
	{
		private const int WWWID_GET_MAIL = 0;
		private const int WWWID_READ_MAIL = 1;
		private const int WWWID_FRIEND_APPROVAL = 2;
		private const int WWWID_FRIEND_DENIAL = 3;

		/// <summary>
		/// Latest constructed instance, used only by ResetTimer.
		/// </summary>
		private static SceneFriendInBox gself;

		/// <summary>
		/// Five plates recycled while scrolling, not one per mail.
		/// </summary>
		private List<LayoutFriend.FriendMailPlate> m_mails;
		private int m_mailSerial;

		// レイアウトにあわせて変更する
		private GmObjLayoutScroll Scroll;
		private GmObjLayout FriendPlateLayout;

		private List<int> m_mailSerialList;

		private DateTime m_lastUpdate;

		public SceneFriendInBox(string name, int groupID)
			: base(name, groupID)
		{
			// Set three minutes back so the first OnInit always fetches.
			this.m_lastUpdate = DateTime.Now.AddMinutes(-3); //最初のシーン変化時に通信するようにする
			SceneFriendInBox.gself = this;
		}

		// 初期化
		public override void OnInit()
		{
			base.OnInit();
			this.setVisiblePrevButton(true);
			this.m_mailSerial = 0;
			this.m_mailSerialList = new List<int>();
			this.m_mails = new List<LayoutFriend.FriendMailPlate>();
			this.Scroll = (layout.FindObject("Scroll") as GmObjLayoutScroll);
			this.FriendPlateLayout = (layout.FindObject("FriendPlateLayout") as GmObjLayout);

			for (int i = 0; i < 5; i++)
			{
				var plt = new LayoutFriend.FriendMailPlate(this.FriendPlateLayout);
				this.m_mails.Add(plt);
				plt.mailSerial = 0;
				plt.buildLyt();
				plt.setTouchButtonCallback(OnTouchMailButton);
				// Plates sit 157 units apart starting at y 65; OnUpdate relies on that spacing.
				plt.setPos(65f, (65 + (157 * i)));
				plt.OnUpdate();	
			}
			this.Scroll.scrollBarPosX += 2f; //バーの微調整　見た目&計算しやすい為
			this.Scroll.scrollBarPosY += 30f; //端末ごとでバーの位置が変わることがあり補正した
			DateTime dt = DateTime.Now;
			if ((dt - this.m_lastUpdate).TotalMinutes >= 3) //前回の更新から3分経っていたら再度取得する
			{
				this.m_lastUpdate = DateTime.Now;
				// Touch stays off until OnWWWSuccess turns it back on.
				_setTouchEnable(false);		
				this.WWWStart("WWW/Mail/WWW_GetMail", WWWID_GET_MAIL, false);
			}
			else
			{
				_buildMailPlate();
				_setTouchEnable(true);
			}	
		}

		//Touchを切り替える
		private void _setTouchEnable(bool touchEnable)
		{
			GmMain.GetBaseLayout().touchEnable = touchEnable;
			this.setTouchEnablePrevButton(touchEnable);
			this.layout.touchEnable = touchEnable;
			User.Main.GetLytMain().touchEnable = touchEnable;
			User.Main.getLytLower().touchEnable = touchEnable;
		}

		//メール一覧を取得
		private void _buildMailPlate()
		{
			int mailCount = GameDocument.Doc.Mail_getRecvMailCount();
			Debug.LogWarning("メール :" + mailCount + "件");
			this.m_mailSerialList.Clear();
			for (int i = 0; i < mailCount; i++) //配列はFreeは存在しては行けない為、0や1固定ではない所に入っているデータを
			{
				int sl = GameDocument.Doc.Mail_getSerial(i); //そのままの状態で保持しておきソートしてあげる事で配列になったようにする
				this.m_mailSerialList.Add(sl);
			}

			//日付でソートする
			m_mailSerialList.Sort((int cmp1, int cmp2) => { return cmp2 - cmp1; });

			// Height is 170 per mail, so three mails give 510.
			this.Scroll.sizeOrgHeight = 170 * mailCount; //5個以下の時にしたのりが出来なくなるのでサイズをプレートの個数に合わせてずらしてあげる
			this.Scroll.scrollMaxY = this.Scroll.sizeOrgHeight;
		}

		// WWWアクセスが成功した場合
		public override void OnWWWSuccess(int wwwNo)
		{
			#region 通信-解析
			// Caches are refreshed before the switch, so the mail count read below is current.
			_setTouchEnable(true);
			GameDocument.Doc.UserData_Update();
			GameDocument.Doc.Mail_Update();
			GameDocument.Doc.Friend_Update();

			base.OnWWWSuccess(wwwNo);

			switch (wwwNo)
			{
			case WWWID_GET_MAIL: 
				{
					this._buildMailPlate();
				}
				break;
			case WWWID_FRIEND_APPROVAL:
			case WWWID_FRIEND_DENIAL: 
				{
					int mailCount = GameDocument.Doc.Mail_getRecvMailCount();
					// Drops the handled mail from the list so no plate shows it again; the height
					// is then recomputed from the refreshed count.
					this.m_mailSerialList.Remove(this.m_mailSerial); //一度使ったメールを取り除く
					this.Scroll.sizeOrgHeight = 170 * mailCount;
					this.Scroll.scrollMaxY = this.Scroll.sizeOrgHeight;
				}
				break;
			case WWWID_READ_MAIL:
				this.nextScene = "SCENE_FRIEND_READMAIL";
				// nextParam carries serial, message type and item type to the read-mail scene.
				this.nextParam[0] = this.m_mailSerial;
				this.nextParam[1] = MsgType.FriendMail;
				this.nextParam[2] = 0;
				break;
			}
			#endregion

			#region メールがあるかどうか
			if (this.m_mails.Count <= 0)
			{
				this.PopUpOpen(GmScene.POPUP_TYPE.OK, 1, 340, string.Empty, "メールがありません。", string.Empty);
			}
			#endregion

			#region WWW-通信
			#endregion
		}

		// メニューのタップボタンを押下
		public void OnTouchMailButton(FriendMailPlate.TouchButtonID btnID, FriendMailPlate plt)
		{
			// Stored before the switch because OnWWWSuccess uses it for removal and navigation.
			m_mailSerial = plt.mailSerial;
			switch (btnID)
			{
			case FriendMailPlate.TouchButtonID.Reception:
				// Official support presents open directly without a read request. Already read
				// ones open as a normal mail with item type 0, and nextParam[3] is 1 when
				// bookmarked.
				if (plt.mailtype == FriendMailPlate.MailType.OfficialSupportPresent)
				{
					this.nextScene = "SCENE_FRIEND_READMAIL";
					this.nextParam[0] = this.m_mailSerial;
					this.nextParam[1] = MsgType.Present;
					this.nextParam[2] = plt.ItemType;
					this.nextParam[3] = 0;
					if (plt.isRead)
					{
						this.nextParam[1] = MsgType.FriendMail;
						this.nextParam[2] = 0;
					}
					if (plt.isBookMark)
					{
						this.nextParam[3] = 1;
					}
				}
				else
				{
					this.wwwParamList.Add(m_mailSerial);
					this.WWWStart("WWW/Mail/WWW_MailReadFriend", SceneFriendInBox.WWWID_READ_MAIL, false);
				}
				break;
			case FriendMailPlate.TouchButtonID.Approval:
				this.wwwParamList.Add(m_mailSerial);
				this.WWWStart("WWW/Mail/WWW_FrinedApproval", WWWID_FRIEND_APPROVAL, false);
				break;
			case FriendMailPlate.TouchButtonID.Denial:
				this.wwwParamList.Add(m_mailSerial);
				this.WWWStart("WWW/Mail/WWW_FrinedDenial", WWWID_FRIEND_DENIAL, false);
				break;
			case FriendMailPlate.TouchButtonID.Take:
				this.nextScene = "SCENE_FRIEND_READMAIL";
				this.nextParam[0] = this.m_mailSerial;
				this.nextParam[1] = MsgType.Present;
				this.nextParam[2] = plt.ItemType;
				break;
			case FriendMailPlate.TouchButtonID.Read:
				this.nextScene = "SCENE_FRIEND_READMAIL";
				this.nextParam[0] = this.m_mailSerial;
				this.nextParam[1] = MsgType.FriendMail;
				this.nextParam[2] = plt.ItemType;
				this.nextParam[3] = 0;
				if (plt.isBookMark)
				{
					this.nextParam[3] = 1;
				}
				break;
			default:
				break;
			}
		}

		// タッチ処理
		public void OnTouchDeleteButton(GmObjButton touchObj)
		{
			this.PopUpOpen(POPUP_TYPE.YES_NO, 2, 340, string.Empty, "メールを全て削除します。\n\nよろしいですか？", string.Empty);
		}

		// 更新
		public override void OnUpdate()
		{
			base.OnUpdate();

			int _y = (int)this.Scroll.scrollY; //小数点を入れると見栄えが悪かったので整数にする
			int _y_abs = Math.Abs(_y); //スクロールバー上方への最大値で絶対値がほしかったので絶対値にあてた
			for (int i = 0; i < this.m_mails.Count; i++)
			{
				int msn = 0;
				// Example: scrollY -400 gives 400 / 157 = 2, so plates 0 to 4 show list entries 2
				// to 6. Indexes past the list give serial 0, which hides the plate.
				int li = i + _y_abs / 157; //どのプレートに表示されるのかを表した数値
				if (li >= 0 && li < this.m_mailSerialList.Count)
				{
					msn = this.m_mailSerialList[li];
				}

				this.m_mails[i].mailSerial = msn;
				this.m_mails[i].OnUpdate();
			}

			// The remainder shifts the plate group up within one row: 400 % 157 = 86, so posY is
			// -86.
			FriendPlateLayout.posY = -1 * (_y_abs % 157); //_y_absで実際の処理を、現在表示されている以上にずらして表示し、
														  //隙間をこの処理で補っている。
		}
		// フェードアウトが完了した場合
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();
			// Each plate releases the layout it attached to the shared plate layout.
			for (int i = 0; i < this.m_mails.Count; i++)
			{
				this.m_mails[i].finalize();
			}
		}

		// ポップアップが終了した場合
		public override bool OnPopupEnded(int popupNo, GmObjUIButton btn)
		{
			bool ret = base.OnPopupEnded(popupNo, btn);

			if (popupNo == 1)
			{
				// Popup 1 follows both the empty-mailbox message and a deletion; OK returns to the
				// previous scene.
				if (btn.no == (int)GmScene.POPUP_BTNNO.OK)
				{
					Debug.Log("OKが押された");
					this.prevSceneChange();
				}
			}
			else if (popupNo == 2 && btn.no == (int)GmScene.POPUP_BTNNO.YES)
			{
				Debug.Log("YESが押された");
				// After all mail is deleted, popup 1 is shown, and its OK returns to the previous
				// scene.
				GameDocument.Doc.Mail_DeleteAll();
				this.PopUpOpen(GmScene.POPUP_TYPE.OK, 1, 340, string.Empty, "メールを削除しました。", string.Empty);
			}
			return ret;
		}

		public static void ResetTimer()
		{
			if (gself == null)
			{
				return;
			}
			// Makes the next OnInit fetch again; does nothing if no instance has been constructed.
			gself.m_lastUpdate = DateTime.Now.AddMinutes(-3); //勝手に削除するなどでリストが正しくない可能性もあり通信はさせる
		}
	}
}
