/*
 * Friend request popup on CommonDialog whose yes and no buttons call the actions set through
 * setCallbackYesNo. _show loads the layout, puts all its children on the SYS_FRONT layer, and
 * builds a friend plate with -1 for BattleResult or -2 for SearchResult. It then lays the screen
 * out by friendType and adds the layout to the parent. friendType and SearchID are read only while
 * building, so both must be set before Show. update refreshes the plate and the search-ID number
 * on each call.
 */
using System;
using WelteNix;

namespace Common
{
	/// <summary>
	/// フレンドリクエストダイアログ.
	/// </summary>
	public class DialogFriendRequest : CommonDialog
	{
		private LayoutSupCharaPlate m_friend;

		Action m_OnYesButton;
		Action m_OnNoButton;

		public enum friendtype
		{
			BattleResult,
			SearchResult,
		}

		public DialogFriendRequest()
		{
			this.m_friend = null;
			this.m_OnYesButton = null;
			this.m_OnNoButton = null;
			this.m_searchid = null;
			this.friendType = friendtype.BattleResult;
		}

		public friendtype  friendType
		{
			get ;
			set ;
		}

		public int SearchID
		{
			get ;
			set ;
		}

		LayoutNumber_Digit m_searchid;

		public void setCallbackYesNo( Action yes, Action no )
		{
			this.m_OnYesButton = yes;
			this.m_OnNoButton = no;
		}

		public void finalize()
		{
			if (this.m_friend != null){
				this.m_friend.finalize();
			}
		}

		protected override void _show ()
		{
			// A second Show while the layout is still loaded does nothing until _close clears
			// m_lyt.
			if ( m_lyt == null) {
				GmXMLLayout loader = new GmXMLLayout ();
				m_lyt = loader.LoadFile ("Layout/Common/LayoutPopupFriendRequest", this) as GmObjLayout;
				if (m_lyt != null) {

					m_lyt.SetLayerChildAll (GmObjDraw.LAYER.SYS_FRONT);

					if (m_friend == null) {
						int costumeType = 0;
						switch (friendType) {
						case friendtype.BattleResult:
							costumeType = -1;
							break;
						case friendtype.SearchResult:
							costumeType = -2;
							break;
						default:
							break;
						}
						// ユーザデータ
						this.m_friend = new LayoutSupCharaPlate (costumeType, m_lyt);
						this.m_friend.setPos (50f, 200f);
						this.m_friend.setPri (10);
						this.m_friend.setTouchEnable (false);
						this.m_friend.update ();
					}

					this.screen_layout ();

					m_lytParent.AddObject (m_lyt);
				}
			}
		}

		/// <summary>
		/// 画面レイアウト
		/// </summary>
		private void screen_layout ()
		{
			switch (this.friendType) {
			case friendtype.BattleResult:

				{
					// Battle result: shows a fixed gain of 5 beside the current friend-point
					// total.
					LayoutNumber number = new LayoutNumber ();
					number.buildLyt (m_lyt, 3);
					number.setPos (370f, 355f);
					number.setcolor (0f, 2f, 0f);
					number.setSizeRate (0, 1.5f);
					number.setPri (10);
					number.setValue (5);
					number.OnUpdate ();

					LayoutNumber maxnumber = new LayoutNumber ();
					maxnumber.fontAnchor = LayoutNumberBase.FontAnchor.Left;
					maxnumber.buildLyt (m_lyt, 4);
					maxnumber.setPos (425f, 393f);
					maxnumber.setPri (10);
					maxnumber.setValue (GameDocument.Doc.getFriendPoint ());
					maxnumber.OnUpdate ();
				}
				break;
			case friendtype.SearchResult:
				{
					// Search result: hides the three friend-point texts, raises yes and no by 50,
					// and shows SearchID. It moves the plate to 220 in its Mini form and rewrites
					// the title and prompt.
					var textlist = new GmObjText[]{
						m_lyt.FindObject ("text_title") as GmObjText,
						m_lyt.FindObject ("text_id") as GmObjText,
						m_lyt.FindObject ("text_send_friend") as GmObjText,
					};
					(m_lyt.FindObject ("fpget_text") as GmObjText).visible = false;
					(m_lyt.FindObject ("nowfp_text") as GmObjText).visible = false;
					(m_lyt.FindObject ("friend_text") as GmObjText).visible = false;
					(m_lyt.FindObject ("yes") as GmObjSprite).posY -= 50f;
					(m_lyt.FindObject ("no") as GmObjSprite).posY -= 50f;

					m_searchid = new LayoutNumber_Digit ();
					m_searchid.fontAnchor = LayoutNumberBase.FontAnchor.Right;
					m_searchid.type = LayoutNumberBase.NumberType.font_num_008;
					m_searchid.buildLyt (m_lyt, 11);
					m_searchid.setPos (400f, 175f);
					m_searchid.setPri (10);
					m_searchid.setValue (SearchID);
					m_searchid.NumberFindEvent = SearchIDFindEvent;
					m_searchid.OnUpdate ();
					this.m_friend.setPos (50f, 220f);
					this.m_friend.setUseLyt (LayoutCardIcon.UseLyt.Mini);
					this.m_friend.update ();
					textlist [0].posY += 15;
					textlist [0].SetText ("フレンド登録");
					textlist [1].visible = true;
					textlist [2].SetText ("フレンド申請を送りますか？");
					textlist [2].posY -= 70;
				}
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Called back by m_searchid with each sprite it finds; only a texAnimNo of 12 gets a
		/// one-unit posY shift.
		/// </summary>
		void SearchIDFindEvent( int index, GmObjSprite spr ) {
			if (spr.texAnimNo == 12) {
				spr.posY += 1;
			}
		}
		
		/// <summary>
		/// Does nothing if no yes action was set; the dialog stays open either way, so closing is
		/// up to the callback.
		/// </summary>
		private void OnYesButton ( GmObjUIButton touchObj )
		{
			if (this.m_OnYesButton != null) {
				this.m_OnYesButton ();
			}
			return;
		}

		private void OnNoButton ( GmObjUIButton touchObj )
		{
			if (this.m_OnNoButton != null) {
				this.m_OnNoButton ();
			}
			return;
		}
		
		/// <summary>
		/// Before Show both fields are null, so a call then does nothing.
		/// </summary>
		public void update()
		{
			if (this.m_friend != null) {
				this.m_friend.update ();
			}
			if (this.m_searchid != null) {
				this.m_searchid.OnUpdate ();
			}
		}
	}
}
