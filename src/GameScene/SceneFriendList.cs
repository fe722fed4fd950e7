/*
 * Adds tap handling to the friend list. Tapping a plate opens a detail panel for that friend and
 * locks list scrolling. The panel's buttons lead to the card detail scene, back to the list, or to
 * a yes/no removal popup. A confirmed removal sends a request, and on success the friend data and
 * ID list are reloaded.
 */
using UnityEngine;
using User;
using WelteNix;

namespace GameScene
{
	public class SceneFriendList : FriendListBase
	{
		const int		POPUPID_REMOVE_FRIEND = 101;
		const int		WWWID_REMOVE_FRIEND = 102;

		private Common.CharaDetail	m_detail;

		private int		m_userID;
		/// <summary>
		/// Set while the removal popup is open, so further taps can't change which user m_userID
		/// names.
		/// </summary>
		private bool	removeNow;

		private GmObjLayoutScroll	m_lytScroll;

		public SceneFriendList(string name, int groupID) : base(name, groupID){}

		// Use this for initialization
		public override void OnInit ()
		{
			base.OnInit();

			m_detail = new Common.CharaDetail(layout);

			m_lytScroll = layout.FindObject("Scroll") as GmObjLayoutScroll;

			removeNow = false;
		}
		
		// Update is called once per frame
		public override void OnUpdate ()
		{
			base.OnUpdate();

			m_detail.OnUpdate();
			m_detail.setCallback(OnTouchDetail);
		}

		protected override void OnTouchCard(LayoutFriend.LayoutFriendPlate plate)
		{
			if(!removeNow)	m_userID = plate.userID;

			m_detail.setUserType(Common.CharaDetail.UserType.Friend);
			m_detail.Show(plate.CardID, plate.CardAttr, plate.userID);
			m_detail.setLayer(GmObjDraw.LAYER.USER_01);

			if(m_lytScroll.touchEnable)	m_lytScroll.touchEnable = false;
		}

		protected void OnTouchDetail(Common.CharaDetail.TouchID touchID)
		{
			switch(touchID)
			{
			case Common.CharaDetail.TouchID.ShowInfomation:
				SceneDeckDetail.setCardInfo(0, m_userID, SceneDeckDetail.CardType.Friend);
				nextScene = "SCENE_DECK_DETAIL";
				break;
			case Common.CharaDetail.TouchID.RemoveFriend:
				m_detail.Close();
				removeNow = true;
				PopUpOpen( POPUP_TYPE.YES_NO , POPUPID_REMOVE_FRIEND , 400 , "フレンド解除" , 
				          string.Format("本当に{0}さんの\nフレンドを解除して\nよろしいでしょうか？", GameDocument.Doc.Friend_GetUserName(m_userID)) , "" );
				break;
			case Common.CharaDetail.TouchID.BackTo:
				m_lytScroll.touchEnable = true;
				m_detail.Close();
				break;
			}
		}

		public override bool OnPopupEnded( int popupNo , GmObjUIButton btn )
		{
			switch( popupNo )
			{
			case POPUPID_REMOVE_FRIEND:	
				// Only the button numbered 65536 sends the removal. Any other choice just closes
				// the popup, and both paths unlock scrolling.
				if(btn.no == 65536)
				{
					int userID = m_userID;
					wwwParamList.Add(userID);
					WWWStart("WWW/Friend/WWW_FriendRemove", WWWID_REMOVE_FRIEND, false);
				}
				removeNow = false;
				m_lytScroll.touchEnable = true;
				break;
			}
			// Returns true for every popup without calling the base handler.
			return true;
		}


		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
			switch(wwwNo)
			{
			case WWWID_REMOVE_FRIEND:
				GameDocument.Doc.Friend_Update();
				// Reloading the ID list lets the next state-0 update show only the remaining
				// friends.
				initUserID();
				break;
			}
		}

	}

}
