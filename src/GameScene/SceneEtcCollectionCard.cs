/*
 * Shows the card collection as a scrolling grid of icons, five per row, and hands a tapped card to
 * the detail scene. OnInit sizes the scroll area from the card count and restores the saved scroll
 * offset. Each OnUpdate then builds at most one row of CardIcon objects until every card has one.
 * After loading finishes, a tap parks the scroll offset and the built icons in static fields
 * (gScrollY, gBak), so coming back from the detail scene relinks the same icons instead of
 * rebuilding them.
 */
using System;
using System.Collections.Generic;
using User;
using WelteNix;


namespace GameScene
{
	public class SceneEtcCollectionCard : User.Scene
	{

		/// <summary>
		/// Grid geometry used by both the scroll height in OnInit and icon placement in loadIcon:
		/// five icons per row, 120 units per cell in each direction, plus left and top margins.
		/// </summary>
		const int ICON_SIDE_LINE	= 5;
		const int ICON_WIDTH_SPACE	= 120;
		const int	ICON_LEFT_OFS	= 20;
		const int	ICON_TOP_OFS	= 10;

		/// <summary>
		/// m_cardNum is the total to show. loadCardNum counts the icons built so far and is also
		/// the next card index, so loading is done once the two are equal.
		/// </summary>
		private int			m_cardNum;
		private int			loadCardNum;
		private GmObjLayout	mainLyt = null;
		private GmObjLayoutScroll	scroll = null;

		/// <summary>
		/// One grid cell. It owns its layout object and tracks which scroll container it is
		/// attached to, so it can be detached and attached again across scene changes.
		/// </summary>
		public class CardIcon
		{
			private string	m_FilePath_CharaIcon		= null;
			private string	m_FilePath_FrameIcon		= null;
			private string	m_URL						= null;

			int		m_cardid;
			int		m_attribute;

			GmObjLayoutScroll		m_lytParent = null;
			GmObjLayout				m_lyt = null;
			public System.Action<CardIcon> touchCallback{get; set;}

			private Common.LayoutNumber CollectionIconNo = null;

			public CardIcon( GmObjLayoutScroll lytParent )
			{
				m_lytParent		= lytParent;
				touchCallback	= null;
				MyDebug.UNUSED_VARIABLE( m_FilePath_CharaIcon );
				MyDebug.UNUSED_VARIABLE( m_FilePath_FrameIcon );
				MyDebug.UNUSED_VARIABLE( m_URL );
				MyDebug.UNUSED_VARIABLE( CollectionIconNo );
			}

			public int CardID{
				get { return m_cardid; }
			}

			public void setVisible( bool visible ){
				if ( m_lyt == null ){ return; }
				m_lyt.visible = visible;
				m_lyt.OnUpdate();
			}

			/// <summary>
			/// Detaches the layout and forgets the parent, so relink must be called before the icon
			/// can show again. If no layout was built, it does nothing and keeps the parent.
			/// </summary>
			public void remove(){
				if ( m_lytParent == null ){ return; }
				if ( m_lyt == null ){ return; }
				m_lytParent.RemoveObject( m_lyt );
				m_lytParent = null;
			}
			/// <summary>
			/// Stores the new parent before the checks, so the reference is kept even when there is
			/// no layout yet to add.
			/// </summary>
			public void relink( GmObjLayoutScroll lytParent ){
				m_lytParent = lytParent;
				if ( m_lytParent == null ){ return; }
				if ( m_lyt == null ){ return; }
				m_lytParent.AddObject( m_lyt );
			}

			public void setPos( float x, float y ){
				if ( m_lyt == null ){ return; }
				m_lyt.posX = x;
				m_lyt.posY = y;
			}

			/// <summary>
			/// Needs a non-null parent, because the loaded layout is added to it. A card that is
			/// neither owned nor in the collection gets the placeholder layout. Otherwise it gets
			/// the icon layout, drawn at half opacity when the card is collected but not owned.
			/// </summary>
			public void buildLyt( int cardid )
			{
				string	layoutfilename		= null;

				// リストにたくわえる
				m_cardid		= cardid;
				m_attribute		= GameDocument.Doc.Card_getAttribute( m_cardid );

				GmXMLLayout	xmlflyt = new GmXMLLayout();
				layoutfilename	= "Layout/Etc/LayoutEtcCollectionNullIcon";

				// 良くわからない不具合対策
				Single alpha = 1.0f;
				bool existCard				= GameDocument.Doc.MyCard_isExistCardID( m_cardid );
				bool existCollection		= GameDocument.Doc.Card_isExistCollection( CardID );
				if ( !existCard && existCollection ){
					alpha = 0.5f;
				}
				if ( existCard || existCollection ){
					int	serialid		= GameDocument.Doc.Card_getImageID( m_cardid );
					int rarity			= GameDocument.Doc.Card_getRarity( m_cardid );
					// The frame path follows rarity. Rarity 1, 2 or any unlisted value gives the
					// plain frame, and 3 to 5 add _rare01 to _rare03. For example, attribute 7
					// with rarity 4 gives common_icon_frm_007_rare02.
					switch ( rarity ){
					case 1:		m_FilePath_FrameIcon	= string.Format ( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}", m_attribute );		break;
					case 2:		m_FilePath_FrameIcon	= string.Format ( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}", m_attribute ); 		break;
					case 3:		m_FilePath_FrameIcon	= string.Format ( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare01", m_attribute );break;
					case 4:		m_FilePath_FrameIcon	= string.Format ( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare02", m_attribute );break;
					case 5:		m_FilePath_FrameIcon	= string.Format ( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare03", m_attribute );break;
					default:	m_FilePath_FrameIcon	= "Graphic/Texture/common_icon_frm/common_icon_frm_" + m_attribute.ToString("000");				break;
					}
					m_FilePath_CharaIcon	= string.Format ( "card_icon_{0:D4}", serialid );
					m_URL					= string.Format ( "card/card_{0:D4}", serialid );
					layoutfilename			= "Layout/Etc/LayoutEtcCollectionCardIcon";
				}

				// The layout takes the parent's layer for all its children before it is attached
				// to the scroll container.
				m_lyt = xmlflyt.LoadFile( layoutfilename, this ) as GmObjLayout;
				m_lyt.SetLayerChildAll( m_lytParent.layer );
				m_lytParent.AddObject( m_lyt );


				//--------------------------------------
				CollectionIconNo = new Common.LayoutNumber();
				CollectionIconNo.type = Common.LayoutNumberBase.NumberType.font_num_012;
				CollectionIconNo.buildLyt( m_lyt, 3 );
				CollectionIconNo.setPos( 78, 103 );
				CollectionIconNo.setPri( 15 );
				CollectionIconNo.setValue( m_cardid );
				CollectionIconNo.OnUpdate();

				// Either sprite may be absent, in which case its alpha is simply not set.
				GmObjSprite	icon	= m_lyt.FindObject( "Icon" ) as GmObjSprite;
				GmObjSprite	frame	= m_lyt.FindObject( "Frame" ) as GmObjSprite;

				// 良くわからない不具合
				if( icon != null )
				{
					icon.alpha = alpha;
				}
				if( frame != null )
				{
					frame.alpha = alpha;
				}
			}

			/// <summary>
			/// Forwards the tap to touchCallback, which loadIcon sets to OnTouchCardIcon. Nothing
			/// happens when no callback is set.
			/// </summary>
			public void OnTapCardIconButton( GmObjButton touchObj )
			{
				Debug.Log( "OnTapCardIconButton" );
				if( touchCallback != null )
				{
					touchCallback( this );
				}
			}
		}
		
		/// <summary>
		/// The icons currently in the grid, in card order. gBak holds those same icons while the
		/// detail scene is open, and gScrollY holds the offset to restore. Both are static, so they
		/// outlive this scene instance.
		/// </summary>
		private static List<CardIcon>	cardIconList;

		private static	List<CardIcon>	gBak		= null;
		private static	float			gScrollY;


		/// <summary>
		/// Constructing the scene discards any icons and scroll offset saved earlier.
		/// </summary>
		public SceneEtcCollectionCard( string name, int groupID ) : base ( name , groupID )
		{
			MyDebug.UNUSED_VARIABLE( mainLyt );
			gScrollY	= 0;
			gBak		= null;
		}

		public override void OnPreInit()
		{
			base.OnPreInit();

			// フェードの設定
			fadeInListener	= new MenuUIFadeListener();
			fadeOutListener	= new DefaultFadeListener();
		}


		public override void OnInit()
		{
			base.OnInit();

			// 戻るボタンを有効
			setVisiblePrevButton( true );

			layout.posY += 40;

			cardIconList		= new List<CardIcon>();

			scroll				= (GmObjLayoutScroll)layout.FindObject( "Scroll" );
			mainLyt				= layout;

			m_cardNum	= GameDocument.Doc.Card_getCount();
			this.loadCardNum		= 0;
			// Height is the row count times the cell size, plus 15. For 12 cards: (11 / 5 + 1) *
			// 120 + 15 = 375. With 0 cards, integer division still gives one row, so the height is
			// 135.
			scroll.scrollMaxY		= ((m_cardNum - 1) / ICON_SIDE_LINE + 1) * ICON_WIDTH_SPACE + 15;
			scroll.scrollY			= gScrollY;
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			loadIcon();
		}

		/// <summary>
		/// Parked icons are only hidden here, not discarded, so loadIcon can attach them again.
		/// </summary>
		public override void OnRelease ()
		{
			base.OnRelease ();
			// BAK破棄
			if( gBak != null ){
				for( int i = 0 ; i < gBak.Count ; i++ ){
					gBak[i].setVisible( false );
				}
			}
		}

		// 摸写カードアイコン表示
		private void loadIcon()
		{ 
			if ( nextScene != null ){ return; }

			// 詳細から戻ってきた
			if( gBak != null ){
				Debug.LogWarning( "BAKを使用します" );
				for( int i = 0 ; i < gBak.Count ; i++ ){
					gBak[i].relink( scroll );
					gBak[i].setVisible( true );
					cardIconList.Add(gBak[i]);
				}
				loadCardNum = m_cardNum;
				gBak = null;
			}
			if ( loadCardNum >= m_cardNum ){ return; }
			// Builds at most one row per call. For example, 12 cards fill over three updates: 5,
			// 5, then 2.
			for ( int i = 0; i < ICON_SIDE_LINE; ++i ) {
				if ( loadCardNum >= m_cardNum ){ return; }

				// リストにたくわえる
				CardIcon	e	= new CardIcon( scroll );

				e.touchCallback	= OnTouchCardIcon;

				e.buildLyt( GameDocument.Doc.Card_getCardID( loadCardNum ) );

				// Card index 7 falls in column 7 % 5 = 2 and row 7 / 5 = 1, giving x = 260 and y =
				// 130.
				float x = loadCardNum % ICON_SIDE_LINE * ICON_WIDTH_SPACE + ICON_LEFT_OFS;
				float y = loadCardNum / ICON_SIDE_LINE * ICON_WIDTH_SPACE + ICON_TOP_OFS;
				e.setPos( x, y );

				cardIconList.Add( e );
				loadCardNum++;
			}

		}


		/// <summary>
		/// カードアイコンボタンタップ
		/// </summary>
		public void OnTouchCardIcon( CardIcon thisObj )
		{
			// Taps are ignored until every icon exists, so gBak always receives the full set that
			// loadIcon restores in one step.
			if (loadCardNum < m_cardNum ){ return; }
			gScrollY = scroll.scrollY;
			SceneEtcCollectionCardDetail.notifyCardID( thisObj.CardID );
			nextScene = "SCENE_ETC_COLLECTION_CARD_DETAIL";

			// Icons are detached and hidden before parking. If gBak is already filled, they are
			// not parked a second time.
			if ( gBak == null ){
				gBak	= new List<CardIcon>();
				for( int i = 0; i < cardIconList.Count; i++ ){
					CardIcon	e = cardIconList[i];
					e.remove();
					e.setVisible( false );
					gBak.Add( e );
				}
			}
		}

		/// <summary>
		/// 戻るボタンタップ
		/// </summary>
		/// <param name="touchObj">Touch object.</param>
		public override void OnTapBackButton( GmObjButton touchObj )
		{
			base.OnTapBackButton (touchObj);
			// Leaving by the back button clears the saved offset, so the next visit starts at the
			// top.
			gScrollY = 0;
		}

		/// <summary>
		/// 下メニューボタンタップ
		/// </summary>
		/// <param name="NextNo">Next no.</param>
		public override void OnTapLowerMenuButton( int NextNo )
		{
			base.OnTapLowerMenuButton( NextNo );
			// スクロールバーを最上部に設定する

			// 最初に戻る
			gScrollY = 0;
		}

	}
}
