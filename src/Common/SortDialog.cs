/*
 * Shows a popup of ten sort buttons over a host layout and reports which button is tapped. The
 * constructor loads the sort layout, attaches it to the host, picks a card or user button set by
 * SortType and places the buttons on a fixed grid. Show starts the open animation with all buttons
 * hidden, and OnUpdate, called each frame, then reveals them one by one. Close plays the close
 * animations, and OnUpdate hides the layout after 20 frame units. OnTapButton hides the dialog and
 * passes the button's no value to the callback set with setOnTouchCallback.
 */
using System;
using WelteNix;

namespace Common
{
	public class SortDialog
	{
		public enum SortType
		{
			MyCard,		//デッキ構成系
			SupUser,	//スポーツユーザ系
			Friend,	//フレンド系
		}
		
		private GmObjLayout					m_lyt;
		private GmObjSprite					m_frame;
		/// <summary>
		/// Holds the ten sort buttons in reveal order, so a button's index is the order in which it
		/// appears.
		/// </summary>
		private GmObjAnimButton[]			m_btn;
		private bool						m_isOpen;
		private bool						m_isClose;
		/// <summary>
		/// Accumulates GmDefine.deltaframe: while opening it paces the button reveals, and while
		/// closing it counts up to 20 before the layout is hidden.
		/// </summary>
		private float						m_frametime;
		/// <summary>
		/// Index of the next button to reveal. It keeps counting past the end of the array, where
		/// _openBtn ignores it.
		/// </summary>
		private int							m_openBtnIndex;
		private Action<int>					m_onTouchBtn;
		private SortType 					m_sorttype;
		
		public SortDialog( GmObjLayout layout, SortType sorttype )
		{
			m_isOpen = false;
			m_isClose = false;
			m_openBtnIndex = 0;
			m_frametime = 0.0f;
			
			GmXMLLayout xml = new GmXMLLayout();
			m_lyt = xml.LoadFile( "Layout/Common/LayoutSort", this, 0 ) as GmObjLayout;
			if( m_lyt == null ) {
				return;
			}
			// Without a host layout the dialog is loaded but not attached, and no buttons are
			// looked up.
			if( layout == null ) {
				return;
			}

			layout.AddObject( m_lyt );
			m_frame = m_lyt.FindObject( "frame" ) as GmObjSprite;
			m_frame.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
			
			// The dialog stays hidden until Show is called.
			m_lyt.visible = false;
			// Twelve slots form a grid of 3 columns and 4 rows: x is 80, 245 or 410, and y runs
			// from 150 to 420 in steps of 90. Buttons 0 to 8 fill the first three rows, and button
			// 9 takes slot 10, the middle of the fourth row, which leaves slots 9 and 11 empty.
			float[,] pos = {
				{  80.0f, 150.0f },
				{ 245.0f, 150.0f },
				{ 410.0f, 150.0f },
				{  80.0f, 240.0f },
				{ 245.0f, 240.0f },
				{ 410.0f, 240.0f },
				{  80.0f, 330.0f },
				{ 245.0f, 330.0f },
				{ 410.0f, 330.0f },
				{  80.0f, 420.0f },
				{ 245.0f, 420.0f },
				{ 410.0f, 420.0f },
			};
			
			// Friend lists hold users as the helper list does, so Friend takes the SupUser buttons.
			switch(sorttype)
			{
			case SortType.SupUser:
			case SortType.Friend:
				m_btn = new GmObjAnimButton[10];
				m_btn[0] = m_lyt.FindObject( "play" )               as GmObjAnimButton;
				m_btn[1] = m_lyt.FindObject( "entry" )              as GmObjAnimButton;
				m_btn[2] = m_lyt.FindObject( "property" )           as GmObjAnimButton;
				m_btn[3] = m_lyt.FindObject( "attack" )             as GmObjAnimButton;
				m_btn[4] = m_lyt.FindObject( "hp" )                 as GmObjAnimButton;
				m_btn[5] = m_lyt.FindObject( "recovery" )           as GmObjAnimButton;
				m_btn[6] = m_lyt.FindObject( "lv" )                 as GmObjAnimButton;
				m_btn[7] = m_lyt.FindObject( "type" )               as GmObjAnimButton;
				m_btn[8] = m_lyt.FindObject( "card_lv" )            as GmObjAnimButton;
				m_btn[9] = m_lyt.FindObject( "rare" )               as GmObjAnimButton;
				// The card-only buttons fav, cost and get are hidden for user lists.
				GmObjSprite fav = m_lyt.FindObject( "fav" ) as GmObjAnimButton;
				GmObjSprite cost = m_lyt.FindObject( "cost" ) as GmObjAnimButton;
				GmObjSprite get = m_lyt.FindObject( "get" ) as GmObjAnimButton;
				fav.visible = false;
				cost.visible = false;
				get.visible = false;
				
				m_btn[0].posX = pos[0,0];
				m_btn[0].posY = pos[0,1];
				m_btn[1].posX = pos[1,0];
				m_btn[1].posY = pos[1,1];
				m_btn[2].posX = pos[2,0];
				m_btn[2].posY = pos[2,1];
				m_btn[3].posX = pos[3,0];
				m_btn[3].posY = pos[3,1];
				m_btn[4].posX = pos[4,0];
				m_btn[4].posY = pos[4,1];
				m_btn[5].posX = pos[5,0];
				m_btn[5].posY = pos[5,1];
				m_btn[6].posX = pos[6,0];
				m_btn[6].posY = pos[6,1];
				m_btn[7].posX = pos[7,0];
				m_btn[7].posY = pos[7,1];
				m_btn[8].posX = pos[8,0];
				m_btn[8].posY = pos[8,1];
				m_btn[9].posX = pos[10,0];
				m_btn[9].posY = pos[10,1];
				break;
			case SortType.MyCard:
				m_btn = new GmObjAnimButton[10];
				m_btn[0] = m_lyt.FindObject( "fav" )                as GmObjAnimButton;
				m_btn[1] = m_lyt.FindObject( "get" )                as GmObjAnimButton;
				m_btn[2] = m_lyt.FindObject( "property" )           as GmObjAnimButton;
				m_btn[3] = m_lyt.FindObject( "attack" )             as GmObjAnimButton;
				m_btn[4] = m_lyt.FindObject( "hp" )                 as GmObjAnimButton;
				m_btn[5] = m_lyt.FindObject( "recovery" )           as GmObjAnimButton;
				m_btn[6] = m_lyt.FindObject( "card_lv" )            as GmObjAnimButton;
				m_btn[7] = m_lyt.FindObject( "type" )               as GmObjAnimButton;
				m_btn[8] = m_lyt.FindObject( "cost" )               as GmObjAnimButton;
				m_btn[9] = m_lyt.FindObject( "rare" )               as GmObjAnimButton;
				// The user-only buttons are hidden for card lists. MyCard puts card_lv at index 6
				// and cost at index 8, where the user set has lv and card_lv.
				GmObjSprite play = m_lyt.FindObject( "play" ) as GmObjAnimButton;
				GmObjSprite entry = m_lyt.FindObject( "entry" ) as GmObjAnimButton;
				GmObjSprite lv = m_lyt.FindObject( "lv" ) as GmObjAnimButton;
				play.visible = false;
				entry.visible = false;
				lv.visible = false;
				
				m_btn[0].posX = pos[0,0];
				m_btn[0].posY = pos[0,1];
				m_btn[1].posX = pos[1,0];
				m_btn[1].posY = pos[1,1];
				m_btn[2].posX = pos[2,0];
				m_btn[2].posY = pos[2,1];
				m_btn[3].posX = pos[3,0];
				m_btn[3].posY = pos[3,1];
				m_btn[4].posX = pos[4,0];
				m_btn[4].posY = pos[4,1];
				m_btn[5].posX = pos[5,0];
				m_btn[5].posY = pos[5,1];
				m_btn[6].posX = pos[6,0];
				m_btn[6].posY = pos[6,1];
				m_btn[7].posX = pos[7,0];
				m_btn[7].posY = pos[7,1];
				m_btn[8].posX = pos[8,0];
				m_btn[8].posY = pos[8,1];
				m_btn[9].posX = pos[10,0];
				m_btn[9].posY = pos[10,1];
				break;
			}

			// Every button gets fit-to-XY scaling, as the frame does.
			for( int i=0; i<m_btn.Length; i++ ) {
				m_btn[i].scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
			}
			
			m_onTouchBtn = null;
		}
		
		public void setOnTouchCallback( Action<int> onTouch )
		{
			m_onTouchBtn = onTouch;
		}
		
		public bool isVisible()
		{
			if( m_lyt == null ) {
				return false;
			}
			return m_lyt.visible;
		}
		
		/// <summary>
		/// 指定フレームで描画
		/// </summary>
		public void Show()
		{
			if( m_lyt == null ) {
				return;
			}

			// All buttons are hidden first so that OnUpdate can reveal them one at a time.
			for( int i=0; i<m_btn.Length; i++ ) {
				m_btn[i].visible = false;
			}		

			// Only a dialog that is not already opening restarts. Calling Show during the close
			// phase clears m_isClose, cancels the pending hide and starts the reveal again from
			// button 0.
			if( m_isOpen == false ) {
				m_openBtnIndex = 0;
				m_frametime = 0.0f;
				m_isOpen = true;
				m_isClose = false;
				m_lyt.visible = true;
				m_lyt.playAnimData( "UtilityDialogAnimation", m_frame );
				GmObjSprite title = m_lyt.FindObject("title") as GmObjSprite;
				m_lyt.playAnimData( "UtilityDialogAnimation", title );
			}
		}
		
		private void _openBtn()
		{
			// This guard covers the calls made after all ten buttons are shown, since OnUpdate
			// keeps advancing the index while the dialog is open.
			if( m_openBtnIndex < m_btn.Length ) {
				m_frametime = 0.0f;
				m_btn[ m_openBtnIndex ].visible = true;
				m_lyt.playAnimData( "UtilityDialogAnimation", m_btn[ m_openBtnIndex ] );
			}
		}

		/// <summary>
		/// 毎フレーム
		/// </summary>
		public void OnUpdate()
		{
			if( m_isOpen ) {
				// A button appears on the first update where the accumulated time has reached 1.0.
				// With deltaframe 1.0, button 0 shows on the second update after Show, and each
				// later button follows one update apart. Only one button is revealed per call,
				// even when deltaframe exceeds 1.
				if( m_frametime >= 1.0f ) {
					this._openBtn();
					m_openBtnIndex++;
					m_frametime = 0.0f;
				}
				m_frametime += GmDefine.deltaframe;
			}
			else if( m_isClose ) {
				// With deltaframe 1.0 the layout is hidden on the 21st update after Close, which
				// gives the close animations that long to play.
				if( m_frametime >= 20.0f ) {
					m_frametime = 0.0f;
					m_isClose = false;
					m_lyt.visible = false;
					return;
				}
				m_frametime += GmDefine.deltaframe;
			}
		}
		
		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close()
		{
			if( m_lyt == null ) {
				return;
			}

			// The call is ignored unless the dialog is open and not already closing, so repeated
			// calls do not restart the close animation.
			if( m_isOpen == true && m_isClose == false ) {
				m_isOpen = false;
	    		m_frametime = 0.0f;
				m_isClose = true;
				m_lyt.playAnimData( "close", m_frame );
				for( int i=0; i<m_btn.Length; i++ ) {
					m_lyt.playAnimData( "close", m_btn[i] );
				}
				GmObjSprite title = m_lyt.FindObject("title") as GmObjSprite;
				m_lyt.playAnimData( "close", title );
			}
		}
		
		public void OnTapButton( GmObjAnimButton touchObj )
		{
			// The layout is hidden at once, without the close animation, before the tapped
			// button's no value goes to the callback, if one is set.
			m_lyt.visible = false;
			if( m_onTouchBtn != null ) {
				m_onTouchBtn( touchObj.no );
			}
		}
		
		public bool isHit( float x, float y )
		{
	        // Returns the opposite of m_frame.Clipping for the given point.
	        if( m_frame.Clipping( x, y ) ) {
	            return false;
	        } 
			return true;
		}
	}
}
