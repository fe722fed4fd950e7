/*
 * Draws one friend entry: an icon for the friend's main card, the friend's name, a battle-type
 * sprite and the player level. The userID setter only stages a new ID. OnUpdate applies it,
 * reloads the friend's data and refreshes every part, so the plate shows the new friend only after
 * its next update. Plates whose applied ID is zero or less are hidden.
 */
using User;
using WelteNix;
using Common;

namespace LayoutFriend
{
	// 友達枠
	public class LayoutFriendPlate
	{
		private	int		m_cardid;
		private	int		m_cardAttr;
		private	int		m_cardType;
		private	int		m_playerLv;
		private	int		m_cardLv;
		private	string	m_playerName;
		
		private	bool	m_isSelect;
		Common.LayoutCardIcon	m_cardIcon;

		private	int		m_lastPlayTimeMinute;
		private	int 	m_lastPlayTimeHour;
		

		private GmObjSprite	m_imgfriend		= null;

		GmObjSprite		m_imgIconUnei;
		GmObjSprite		m_imgCardLv;

		GmObjSprite		battletype;
		GmObjText		friend_name;

		GmObjLayout		m_lyt			= null;

		Common.LayoutNumber		m_numLv = null;

		int			m_userID;
		int			m_userIDNew;

		public LayoutFriendPlate( GmObjLayout layout )
		{

			WelteNix.GmXMLLayout xmllyt = new GmXMLLayout();
			// If the layout file is missing, the constructor logs and returns with m_lyt null.
			// setPos and setLayer handle that, but OnUpdate and finalize use the parts without
			// checks.
			m_lyt = xmllyt.LoadFile( "Layout/Common/LayoutFriendPlate", this ) as GmObjLayout;

	 	   	if ( m_lyt == null ){
				Debug.LogError( "Layout [Layout/Common/LayoutFriendPlate]が見つかりません" );
				return;
			}

			// Built before any user is applied, so the card ID and attribute start at their
			// default of 0 until OnUpdate sets them.
			m_cardIcon = new Common.LayoutCardIcon( m_lyt );
			m_cardIcon.setCardID( m_cardid );
			m_cardIcon.setCardAttr( m_cardAttr );
			m_cardIcon.setUserLyt( LayoutCardIcon.UseLyt.NumLv );
			m_cardIcon.buildLyt();
			m_cardIcon.posX = 0;
			m_cardIcon.posY = 5;
			m_cardIcon.setPri( 15 );
			m_cardIcon.setVisibleLv( true );

			m_lyt.SetLayerChildAll( layout.layer );
			layout.AddObject( m_lyt );


			friend_name	= m_lyt.FindObject( "friend_name" ) as GmObjText;
			if( friend_name != null )
			{
				friend_name.SetText( m_playerName );
			}

			MyDebug.UNUSED_VARIABLE( m_cardType );
			MyDebug.UNUSED_VARIABLE( m_playerLv );
			MyDebug.UNUSED_VARIABLE( m_cardLv );
			MyDebug.UNUSED_VARIABLE( m_playerName );
			MyDebug.UNUSED_VARIABLE( m_cardIcon );
			MyDebug.UNUSED_VARIABLE( m_cardAttr );

			battletype			= m_lyt.FindObject( "battletype" ) as GmObjSprite;
			//  バトルタイプの基準が不明なので、いったんカードの属性でセット
			if( battletype != null )
			{
				battletype.texAnimNo	= m_cardAttr;
			}



			// Three-digit player level, right-aligned and black, at a fixed spot on the plate.
			m_numLv				= new LayoutNumber();
			m_numLv.type 		= LayoutNumberBase.NumberType.font_num_002;
			m_numLv.buildLyt( m_lyt, 3 );
			m_numLv.setValue( m_playerLv );
			m_numLv.setPos( 510, 19 );
			m_numLv.fontAnchor	= LayoutNumberBase.FontAnchor.Right;
			m_numLv.setcolor( 0, 0, 0 );
		}

		public bool isSelect{
			get { return m_isSelect; }
		}

		/// <summary>
		/// The setter writes the staged ID and the getter returns the applied one, so the getter
		/// shows the old value until OnUpdate runs.
		/// </summary>
		public int userID{
			get { return m_userID; }
			set { m_userIDNew = value; }
		}

		public int CardID{
			get { return m_cardid; }
		}
		public int CardAttr{
			get { return m_cardAttr; }
		}

		public void setPos( float x, float y ){
			if ( m_lyt == null ){ return; }
			m_lyt.posX = x;
			m_lyt.posY = y;
		}

		public void setLayer( GmObjDraw.LAYER layer ){
			if ( m_lyt == null ){ return; }
			m_lyt.SetLayerChildAll( layer );
		}

		/// <summary>
		/// Sets the flag that isSelect reports. OnUpdate clears it, so isSelect is true only
		/// between a tap and the next update.
		/// </summary>
		public void OnTapPlate( GmObjButton touchObj )
		{
			Debug.Log( "Select!! " );
			m_isSelect = true;
		}

		public void finalize(){
			m_cardIcon.Finish();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void OnUpdate()
		{
			m_isSelect = false;
			// Friend data is fetched only when the staged ID differs, so repeated updates with the
			// same ID do not query again.
			if( m_userID != m_userIDNew ){
				m_userID		= m_userIDNew;
				m_cardid = GameDocument.Doc.Friend_GetCardID( m_userID );		// メインカードのシリアルIDを取得(4桁)
            	m_cardAttr = GameDocument.Doc.Friend_GetCardAttr( m_userID );	// メインカードのカード属性を所得
				m_cardType = 0;						// カードのタイプは使っていない
				m_playerLv = GameDocument.Doc.Friend_GetLv( m_userID );		// プレイヤーの合計レベル
				m_cardLv = GameDocument.Doc.Friend_GetCardLv( m_userID );		// メインカードのカードレベルを所得
				m_playerName = GameDocument.Doc.Friend_GetUserName( m_userID );	// ユーザーネームを所得
				friend_name.SetText( m_playerName );
			}

			m_lyt.visible = true;
			// An ID of zero or less hides the plate, but the rest of the refresh still runs.
			if( m_userID <= 0 ){
				m_lyt.visible = false;
			}

			battletype.texAnimNo	= m_cardAttr;


			// Pushes the current card values into the icon on every update, not only when the ID
			// changes.
			m_cardIcon.setCardID( m_cardid );
			m_cardIcon.setCardAttr( m_cardAttr );
			m_cardIcon.setLv( m_cardLv );
			m_cardIcon.OnUpdate();
	
			m_numLv.setValue( m_playerLv );
			m_numLv.OnUpdate();
		}
	}

}
