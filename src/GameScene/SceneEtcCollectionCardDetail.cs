/*
 * Shows one card's master data: name, cost, stats, maximum level and a large card image. The card
 * ID arrives through the static notifyCardID before the scene starts. OnPreInit reads the card row
 * and its leader and support skill rows into properties. OnInit then builds one number widget per
 * value plus the card image, and _update redraws the numbers. Tapping the card image requests the
 * card view scene with this card's ID.
 */
using User;
using WelteNix;
using Common;
using DeckLayout;


namespace GameScene
{
	// カード詳細
	public class SceneEtcCollectionCardDetail : User.Scene , GmInputManager.TouchListener
	{
		/// <summary>
		/// Shown as both skill name and skill detail when no matching skill row is found.
		/// </summary>
		private const string	NULL_SKILL_STRING	= "なし";

		/// <summary>
		/// Static, so the collection list can set it through notifyCardID before this scene exists.
		/// OnPreInit reads it.
		/// </summary>
		static private int		gCardID;
		DeckLayout.LayoutDeckCard	m_card;

		Common.LayoutNumber		m_card_co;
		Common.LayoutNumber		m_card_lv;
		Common.LayoutNumber		m_card_hp;
		Common.LayoutNumber		m_card_atk;
		Common.LayoutNumber		m_card_heal;
		Common.LayoutNumber_PerMax	m_max_lv;
		Common.LayoutNumber		m_number;

		/// <summary>
		/// These properties are filled in OnPreInit from the master card row and drawn by the
		/// number widgets built in OnInit.
		/// </summary>
		public  int		cost{
			get;
			set;
		}
		public  int		lv{
			get;
			set;
		}
		public  int		hp{
			get;
			set;
		}
		public  int		atk{
			get;
			set;
		}
		public  int		heal{
			get;
			set;
		}
		public  int		maxlv{
			get;
			set;
		}
		public  int		num{
			get;
			set;
		}
		public	int		exp{
			get;
			set;
		}
		public	int		userid{
			get;
			set;
		}
		public	string	cardName{
			get;
			set;
		}
		public	int		cardid{
			get;
			set;
		}
		public	int		cardid_serial{
			get;
			set;
		}
		public	int		card_attr{
			get;
			set;
		}
		private string	m_CardFileName		= null;
		private string	m_CardFrameFileName	= null;
		private string	m_AssetBundleURL	= null;

		public string	Sskill_text;
		public string	Sskill_info_text;
		public string	Lskill_text;
		public string	Lskill_info_text;

		public SceneEtcCollectionCardDetail(string name, int groupID)
		: base ( name , groupID )
		{
		}


		public static void notifyCardID( int cardid ){
			gCardID = cardid;
		}

		/// <summary>
		/// 事前処理
		/// </summary>
		public override void OnPreInit()
		{
			base.OnPreInit();

			int cardID = gCardID;
			Debug.Log( "cardID:"+cardID );

			// カードデータの取得
			User.SQLiteModule.MstDB.mst_card_data		card = User.SQLiteModule.MstDB.mst_card_table.Instance().FindFromPrimaryKey( cardID );
			User.SQLiteModule.MstDB.mst_leader_skill_data		lskill = User.SQLiteModule.MstDB.mst_leader_skill_table.Instance().FindFromPrimaryKey( card.LeaderSkillID );
			User.SQLiteModule.MstDB.mst_support_skill_data		sskill = User.SQLiteModule.MstDB.mst_support_skill_table.Instance().FindFromPrimaryKey( card.SupportSkillID );

			cardName	= card.CardName;
			cardid		= card.CardID;
			card_attr	= card.AttrLeader;
			cost		= card.Cost;
			// Level is always shown as 1, and the displayed number is the card ID itself.
			lv			= 1;
			hp			= card.hp;
			atk			= card.Attackpoint;
			heal		= card.Recovery;
			maxlv		= card.MaxLevel;
			num			= cardid;

			Sskill_text					= NULL_SKILL_STRING;
			Sskill_info_text			= NULL_SKILL_STRING;
			Lskill_text					= NULL_SKILL_STRING;
			Lskill_info_text			= NULL_SKILL_STRING;

			if ( sskill != null ){
				Sskill_text					= sskill.SuportSkillName;
				Sskill_info_text			= sskill.SuportSkillDetail;
			}

			if ( lskill != null ){
				Lskill_text					= lskill.LeaderSkillName;
				Lskill_info_text			= lskill.LeaderSkillDetail;
			}

			Debug.Log( "CardName:" +card.CardName );
		}


		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			setVisiblePrevButton( true );					// 戻るボタンを有効

			// Makes this scene the touch listener, so OnTap receives taps on the layout.
			layout.touchListener	= this;

			// タイトル表示設定
			setTitleText( cardName );
			setTitleSize( 18 );
			setTitleTextpos( 140, 45 );

			GmObjSprite		cardtype	= (GmObjSprite)layout.FindObject( "CardType" ) as GmObjSprite;
			// Sets the CardType sprite's texAnimNo to the card's type. The sprite is used without
			// a null check.
			cardtype.texAnimNo	= GameDocument.Doc.Card_getType( cardid );

			//-------------------------
			// 表示情報のセット/生成
			//-------------------------
			m_card_co	= new Common.LayoutNumber();
			m_card_co.type = Common.LayoutNumberBase.NumberType.font_num_009;
			m_card_co.buildLyt( layout, 2 );
			m_card_co.setPos( 615, 116 );
			m_card_co.setPri( 30 );
			m_card_co.setValue( cost );

			m_card_hp	= new Common.LayoutNumber();
			m_card_hp.type = Common.LayoutNumberBase.NumberType.font_num_009;
			m_card_hp.buildLyt( layout, 4 );
			m_card_hp.setPos( 615, 216 );
			m_card_hp.setPri( 30 );
			m_card_hp.setValue( hp );

			m_card_atk	= new Common.LayoutNumber();
			m_card_atk.type = Common.LayoutNumberBase.NumberType.font_num_009;
			m_card_atk.buildLyt( layout, 4 );
			m_card_atk.setPos( 615, 266 );
			m_card_atk.setPri( 30 );
			m_card_atk.setValue( atk );

			m_card_heal	= new Common.LayoutNumber();
			m_card_heal.type = Common.LayoutNumberBase.NumberType.font_num_009;
			m_card_heal.buildLyt( layout, 4 );
			m_card_heal.setPos( 615, 316 );
			m_card_heal.setPri( 30 );
			m_card_heal.setValue( heal );

			// Shows current and maximum level together in 11 digit slots, each then scaled by
			// 1.25. The loop bound must match the slot count passed to buildLyt.
			m_max_lv	= new Common.LayoutNumber_PerMax();
			m_max_lv.type = Common.LayoutNumberBase.NumberType.font_num_013;
			m_max_lv.buildLyt( layout, 11 );
			m_max_lv.setPos( 615, 166 );
			m_max_lv.setPri( 30 );
			m_max_lv.setValue( lv, maxlv );
			for( int i = 0;i < 11;i++ ){
				m_max_lv.setSizeRate( i , 1.25f );
			}

			// A three-digit number near the top showing num, which equals the card ID.
			m_number	= new Common.LayoutNumber();
			m_number.type = Common.LayoutNumberBase.NumberType.font_num_009;
			m_number.buildLyt( layout, 3 );
			m_number.setPos( 520, 70 );
			m_number.setPri( 30 );
			m_number.setValue( num );

			//-------------------
			// カードイメージ
			//-------------------
			m_card = new DeckLayout.LayoutDeckCard( layout );
			m_card.buildLyt( cardid, card_attr, DeckLayout.LayoutDeckCard.CardSize.L );
			m_card.setPos( -40, 50 );


			// Must run after every widget above exists, since _update calls OnUpdate on each one.
			// The card image is not refreshed there.
			_update();
		}
		public void _update()
		{
			m_card_co.OnUpdate();
			m_card_hp.OnUpdate();
			m_card_atk.OnUpdate();
			m_card_heal.OnUpdate();
			m_max_lv.OnUpdate();
			m_number.OnUpdate();
		}
		

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public void OnTouchBegan( float x , float y , GmObjDraw touchObj ){}
		public void OnTouchMoved( float x , float y , GmObjDraw touchObj ){}
		public void OnTouchEnded( float x , float y , GmObjDraw touchObj ){}
		/// <summary>
		/// Only taps inside the card image count. They request the card view scene and pass the
		/// card ID in nextParam[0].
		/// </summary>
		public void OnTap( float x , float y , GmObjDraw touchObj ){
			if( m_card.isHit( x,y ) ){
				nextScene = "SCENE_DECK_CARDVIEW";
				nextParam[0] = this.cardid;
			}
		}
		public void OnLongTouch( float x , float y , GmObjDraw touchObj ){}
	}
}
