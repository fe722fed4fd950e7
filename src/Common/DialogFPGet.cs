/*
 * Friend-point popup built on CommonDialog: _show loads the layout into the parent, adds a friend
 * plate, and draws the points gained and the current friend-point total. m_friendStatus is set
 * through setFriendStatus before Show. It picks the gained number (5 for 1, 10 for 2) and which
 * texts appear. The OK button only calls the action set by setCallbackOnOK and does not close the
 * dialog.
 */
using System;
using WelteNix;

namespace Common
{
	/// <summary>
	/// フレンドポイント取得ポップアップ.
	/// </summary>
	public class DialogFPGet : CommonDialog
	{
		private LayoutSupCharaPlate m_friend;
		Action m_OnOKButtonCallback;

		//FPポイントが「増減した」理由ですよ。
		//0：増減なし元のFP
		//1：相互フレンド成立時。固定５
		//2：バトルで支援。固定１０
		//3：プレゼント受け取り。必要数分
		/// <summary>
		/// FP増減ステータス
		/// </summary>
		private int m_friendStatus;

		public DialogFPGet()
		{
			m_OnOKButtonCallback = null;
			m_friendStatus = 0;
		}

		public void setFriendStatus( int friendStatus )
		{
			this.m_friendStatus = friendStatus;
		}
		public void setCallbackOnOK( Action onok )
		{
			this.m_OnOKButtonCallback = onok;
		}

		/// <summary>
		/// Only the plate is finalized here; releasing the layout is left to Close.
		/// </summary>
		public void finalize()
		{
			if (m_friend != null) {
				m_friend.finalize();
			}
		}

		protected override void _show ()
		{
			GmXMLLayout loader = new GmXMLLayout ();
			m_lyt = loader.LoadFile ("Layout/Common/LayoutDialogFPGet", this) as GmObjLayout;
			if (m_lyt != null) {
				m_lytParent.AddObject( m_lyt );

				// ユーザデータ
				m_friend = new LayoutSupCharaPlate( -1, m_lyt );
				m_friend.setPos(50f, 200f);
				m_friend.setPri(10);
				m_friend.update();

				this.numberset();

				GmObjText request_text = m_lyt.FindObject<GmObjText>("request_text");
				GmObjButton ok = m_lyt.FindObject<GmObjButton>("ok");

				request_text.visible = false;
				// Every status other than 2 shows request_text, moves it and the OK button down by
				// 40, and replaces the fuser_text wording.
				if( this.m_friendStatus != 2 ){
					request_text.visible = true;
					request_text.posY += 40;
					ok.posY += 40;
					GmObjText text = m_lyt.FindObject<GmObjText>("fuser_text");
					text.SetText("支援してくれたプレイヤー");

				}

			}
		}

		private void numberset()
		{
			LayoutNumber number = new LayoutNumber();
			number.buildLyt ( m_lyt , 3 );
			number.setPos ( 380f, 355f );
			number.setcolor( 0f,2f,0f );
			number.setSizeRate ( 0, 1.5f );
			number.setSizeRate ( 1, 1.5f );
			number.setPri ( 10 );
			// Statuses 0 and 3 set no value here, so the number keeps whatever LayoutNumber starts
			// with.
			switch (m_friendStatus)
			{
				case 1:
				number.setValue(5);
				break;
				case 2:
				number.setValue(10);
				break;
			}
			number.OnUpdate ();

			LayoutNumber maxnumber = new LayoutNumber();
			maxnumber.fontAnchor = LayoutNumberBase.FontAnchor.Left;
			maxnumber.buildLyt ( m_lyt , 4 );
			maxnumber.setPos ( 425f, 398f );
			maxnumber.setPri ( 10 );
			maxnumber.setValue ( GameDocument.Doc.getFriendPoint() );
			maxnumber.OnUpdate ();

		}
		public void OnOK(GmObjButton touchObj)
		{
			if (m_OnOKButtonCallback != null) {
				m_OnOKButtonCallback ();
			}
			return;
		}
	}
}
