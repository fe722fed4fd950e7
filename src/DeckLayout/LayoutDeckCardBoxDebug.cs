/*
 * Displays owned cards in the same 5×5 recycled-icon grid as the main card box, using
 * LayoutCardIconDebug icons and touch handlers that change card levels. Serial loading, sorting
 * and the per-scroll rebinding in OnUpdate follow the same path as the main class. OnTap raises
 * the touched icon's level by 1. OnLongTouch lowers it by 1 on the first and every tenth hit of a
 * hold. The shared _decrementCount tells OnTap whether a hold just ended. resetLevelUpIconList and
 * collectLevelUpIconList let a caller clear or gather the icons whose isNeedUpdate reports a
 * change.
 */
using WelteNix;
using Common;
using System;
using System.Collections.Generic;

/// カードボックス部品レイアウト
namespace DeckLayout
{
	/// <summary>
	/// カードボックス部品
	/// </summary>
	public class LayoutDeckCardBoxDebug
	{
		/// <summary>
		/// The values are single bits, but OnUpdate uses switch equality. This class also has no
		/// SynchroBaseCard case, so that mode and any combined value take the default branch.
		/// </summary>
		public enum Mode
		{
			Default = 0x01,				///< 通常状態
			Formation = 0x02,			///< フォーメーション用
			Cashex = 0x04,				///< キャッシュ交換用
			SelectSynchroMaterial = 0x08,	///< 素材カードを所持している場合に所持数を表示
			SelectSynchroMulti = 0x10,	///< どちらのモードでも素材カードを所持している場合に所持数を表示
			SynchroBaseCard = 0x20,		///< シンクロ時用。フレンドカードに「フレンド」表示していれば、「使用中」表示。
		}

		/// <summary>
		/// A cell holding -1 is hidden by OnUpdate, leaving room for the separate remove button
		/// sprite.
		/// </summary>
		public const int REMOVE_BUTTON = -1;
		/// <summary>
		/// 25 icons form a 5×5 grid. The 5 columns and the 106/140 spacing also appear as literals
		/// in GetSerial, initialize and OnUpdate.
		/// </summary>
		private const int CARD_PREF_SIZE = 25;	// カードは5x5の25枚しか同時にエントリーしない

		private Comparison<int> m_sortLogic;	// ソート時に使われる比較ロジック
		private int m_sortNo;					// ソート時に使われる選択肢No

		/// <summary>
		/// Serials in display order. At scroll 0, cell (column, row) maps to element column +
		/// row*5.
		/// </summary>
		private List<int> m_serialList;			// 常に２進検索できるよう要素がソートされているリストを保持

		/// <summary>
		/// Icons are rebound to the serials in view on every OnUpdate rather than tied to one card.
		/// </summary>
		private LayoutCardIconDebug[] m_iconList;	// カードを表示するアイコンレイアウト配列（カード管理ではない）

		private GmObjLayout m_lyt;				// 構築されたレイアウト
		private GmObjLayout m_lytParent;		// 子レイアウトを追加する親レイアウト
		private GmObjSprite m_removeButton;		// 解除ボタン
		private int m_selectCardSerial;			// 選択されたカードのシリアル番号
		private LayoutCardIcon m_selectIcon;	// 選択されたカードのアイコン
		private float m_removeButtonHomePosX;	// 解除ボタンの初期位置X
		private float m_removeButtonHomePosY;	// 解除ボタンの初期位置Y

		/// <summary>
		/// A null layout makes the constructor return early, leaving the list, icons and layouts
		/// null. Otherwise it loads the shared card box layout, matches the parent's height and
		/// layer, attaches it and records the remove button's start position. It then builds 25
		/// debug icons.
		/// </summary>
		public LayoutDeckCardBoxDebug(GmObjLayout layout)
		{
			//動作確認用にレイアウトnullの時はアイコンを作成しない（ロジック部分のみ実行）
			if (null == layout) {
				return;
			}

			m_serialList = new List<int>();
			m_iconList = new LayoutCardIconDebug[CARD_PREF_SIZE];

			m_lytParent = layout;
			GmXMLLayout loadLayout = new GmXMLLayout();
			m_lyt = loadLayout.LoadFile( "Layout/Deck/LayoutDeckCardBox", this ) as GmObjLayout;
			if ( null != m_lyt ) {
				m_lyt.sizeOrgHeight = layout.sizeOrgHeight;
				m_lyt.sizeHeight = layout.sizeHeight;
				m_lyt.SetLayerChildAll( m_lytParent.layer );
				layout.AddObject( m_lyt );
				// Found by name in the parent layout; its start position is the base that OnUpdate
				// adds the scroll offset to.
				m_removeButton = layout.FindObject( "RemoveButton" ) as GmObjSprite; 
				m_removeButtonHomePosX = m_removeButton.posX;
				m_removeButtonHomePosY = m_removeButton.posY;
			}

			for ( int i = 0; i < m_iconList.Length; i++ ) {
				m_iconList[i] = new LayoutCardIconDebug( m_lyt );
			}

			deckindex = -1;
			boxMode = LayoutDeckCardBoxDebug.Mode.Default;

			// The initial comparison sorts serials in ascending order. Sort later replaces it and
			// UpdateMyCard reuses it.
			m_sortLogic = ( int serial1, int serial2 ) =>
			{
				return serial1 - serial2;
			};
			m_sortNo = 13;

			m_selectCardSerial = 0;

			this.OnTapRemoveButton = null;
			this.ViewCardCallback = null;
		}
		/// <summary>
		/// Declared here, but neither OnLongTouch nor any other code shown here invokes it.
		/// </summary>
		public Action<LayoutCardIconDebug> cardSelectCallback { get; set; }

		public Action OnTapRemoveButton { get; set; }
		public Action<int, LayoutCardIconDebug> ViewCardCallback { get; set; }

		/// <summary>
		/// Starts at -1 and is used only by Formation mode's PlayerDeck_isUse call.
		/// </summary>
		public int deckindex { get; set; }
		public LayoutDeckCardBoxDebug.Mode boxMode { get; set; }

		/// <summary>
		/// Calls resetLevelUp on all 25 icons.
		/// </summary>
		public void resetLevelUpIconList() {
			for(int i = 0; i < m_iconList.Length; i ++) {
				m_iconList[i].resetLevelUp();
			}
		}
		/// <summary>
		/// Returns a new ArrayList holding only the icons whose isNeedUpdate is true; it is empty
		/// when none qualify.
		/// </summary>
		public System.Collections.ArrayList collectLevelUpIconList() {
			System.Collections.ArrayList ar = new System.Collections.ArrayList();
			for(int i = 0; i < m_iconList.Length; i ++) {
				if( m_iconList[i].isNeedUpdate() ) {
					ar.Add( m_iconList[i] );
				}
			}
			return ar;
		}


		public int sortNo {
			get { return m_sortNo; }
		}
		
		public int SelectCardSerial {
			get { return m_selectCardSerial; }
		}
		public LayoutCardIcon SelectIcon {
			get { return m_selectIcon; }
		}
		
		/// <summary>
		/// Reparents the box layout, detaching it from the old parent first. It only logs a warning
		/// if the new parent or the loaded layout is null.
		/// </summary>
		public void Link( GmObjLayout lytParent )
		{
			if ( null == lytParent )
			{
				UnityEngine.Debug.LogWarning( "lytParent is null" );
				return;
			}
			if ( null == m_lyt ) {
				UnityEngine.Debug.LogWarning( "lyt is null" );
				return;
			}
			
			if ( null != m_lytParent ) {
				UnityEngine.Debug.LogWarning( "Remove Object : " + m_lytParent.name );
				m_lytParent.RemoveObject( m_lyt );
			}
			m_lytParent = lytParent;
			m_lytParent.AddObject( m_lyt );
		}
		
		/// <summary>
		/// 終了メソッド
		/// </summary>
		public void finalize()
		{
			// After this loop the layout is released and both layout references are nulled.
			// Methods that touch m_lyt or m_lytParent must not run after finalize.
			for ( int i = 0; i < m_iconList.Length; i++ ) {
				// アイコンリソースにエントリしているカードテクスチャを全て解放
				m_iconList[i].setVisible( true );
				m_iconList[i].Finish();
			}
			if ( null != m_lyt ) {
				m_lytParent.ReleaseObject( m_lyt );
				m_lytParent = null;
				m_lyt.parent = null;
				m_lyt = null;
			}
		}
		
		
		/// <summary>
		/// カードボックス内のカードを指定のロジックでソートします
		/// </summary>
		/// <param name="Logic">ソートロジック</param>
		public void Sort( Comparison<int> Logic, int sortNo )
		{
			m_sortLogic = Logic;
			m_sortNo = sortNo;
			// The stored comparison and sortNo let UpdateMyCard restore this order. The grid
			// reflects it at the next OnUpdate.
			m_serialList.Sort( Logic );
		}
		
		public void setTouchEnable( bool touchEnable ) {
			for ( int i = 0; i < m_iconList.Length; i++ ) {
				m_iconList[i].setTouchEnable( touchEnable );
			}
		}
		
		/// <summary>
		/// シリアルリストの総数を返します
		/// </summary>
		/// <returns>総数</returns>
		public int getCount()
		{
			return m_serialList.Count;
		}
		
		private int GetSerial( int column, int row )
		{
			// Example: column 4, row 2 gives element 14. Any index outside the list yields 0,
			// which OnUpdate then treats as a serial.
			int eleNo = column + row * 5;
			if ( 0 <= eleNo && eleNo < m_serialList.Count ) {
				return m_serialList[eleNo];
			}
			// 注意:特殊な戻り値があるので、上記の数値範囲内でしかこのメソッドは使用できない
			return 0;
		}
		
		public void setVisible( bool visible )
		{
			m_lyt.visible = visible;
		}
		
		public void initialize()
		{
			// Icons are built with card ID 1 and attribute 1, then placed at x = 67 + column*106,
			// y = 45 + row*140. For example, i = 12 gives column 2, row 2 and the position (279,
			// 325).
			for ( int i = 0; i < m_iconList.Length; i++ ) {
				m_iconList[i].setUserLyt( LayoutCardIconDebug.UseLyt.Card );
				m_iconList[i].setCardID( 1 );
				m_iconList[i].setCardAttr( 1 );
				m_iconList[i].buildLyt();
				
				// 配置確定
				int column = i % 5;
				int row = i / 5;
				
				float posX = 67 + (column * 106);
				float posY = 45 + (row * 140);
				
				m_iconList[i].posX = posX;
				m_iconList[i].posY = posY;
			}
			
			// フォーマットに使う情報を取得するため、カードリストを走査
			for ( int i = 0; i < GameDocument.Doc.MyCard_getCount() ; i++ ) {
				int serial = GameDocument.Doc.MyCard_getCardID_serial(i);
				int cardid = GameDocument.Doc.MyCard_getCardID( serial );
				int attribute = GameDocument.Doc.MyCard_getAttribute( serial );
				CardTexInfo ti = new CardTexInfo ();
				ti.cardid = cardid;
				ti.cardattr = attribute;
				m_serialList.Add( serial );
			}
			
			OnUpdate( 0, 0 );
		}
		
		// カードリスト再取得
		public void UpdateMyCard()
		{
			// Clearing also removes a REMOVE_BUTTON entry; setVisibleRemove(true) has to be called
			// again afterward.
			m_serialList.Clear();
			// フォーマットに使う情報を取得するため、カードリストを走査
			for ( int i = 0; i < GameDocument.Doc.MyCard_getCount() ; i++ ) {
				int serial = GameDocument.Doc.MyCard_getCardID_serial(i);
				int cardid = GameDocument.Doc.MyCard_getCardID( serial );
				int attribute = GameDocument.Doc.MyCard_getAttribute( serial );
				CardTexInfo ti = new CardTexInfo ();
				ti.cardid = cardid;
				ti.cardattr = attribute;
				m_serialList.Add( serial );
			}
			// The reload keeps the last chosen sort order and sort number.
			Sort( m_sortLogic, m_sortNo );
		}
		/// <summary>
		/// 表示絵のDrawLayerを変更します
		/// </summary>
		/// <param name="layer">DrawLayer</param>
		public void setLayer( GmObjDraw.LAYER layer )
		{
			m_lyt.SetLayerChildAll( layer );
		}
		/// <summary>
		/// 解除ボタン表示非表示
		/// </summary>
		/// <param name="flag">On/OFF</param>
		public void setVisibleRemove( bool flag )
		{
			// true inserts another -1 at the front on every call. false removes only the first -1.
			if ( flag ) {
				m_removeButton.visible = true;
				// ボタンとして先頭にいれる
				m_serialList.Insert( 0, REMOVE_BUTTON );
			} else {
				m_serialList.Remove( REMOVE_BUTTON );
				m_removeButton.visible = false;
			}
		}
		/// <summary>
		/// 解除ボタンのタッチ操作有効化
		/// </summary>
		/// <param name="touchEnable">On/OFF</param>
		public void setTouchEnableRemove( bool touchEnable )
		{
			m_removeButton.touchEnable = touchEnable;
		}
		/// <summary>
		/// 指定のシリアル番号を含む要素を除去します
		/// </summary>
		/// <param name="card_serial">削除対象のシリアル番号</param>
		public void removeSerial( int card_serial )
		{
			// Removes the first occurrence only; an absent serial is a no-op.
			m_serialList.Remove( card_serial );
		}
		/// <summary>
		/// 選択リセット
		/// </summary>
		public void selectReset()
		{
			m_selectIcon = null;
			m_selectCardSerial = 0;
		}
		/// <summary>
		/// タッチ移動
		/// </summary>
		public void OnTouchMove( float x, float y )
		{
		}
		
		/// <summary>
		/// Counts icon hits during long touches. OnTap reads it to skip the level increment when a
		/// hold just happened, then resets it to 0.
		/// </summary>
		int _decrementCount = 0;
		
		/// <summary>
		/// タップ
		/// </summary>
		public void OnTap( float x, float y )
		{
			// A tap raises the level by 1 only when _decrementCount is 0. After a hold, the ending
			// tap resets the counter without adding a level. SelectIcon is not assigned here, only
			// the serial.
			for (int i = 0; i < m_iconList.Length; i++ ) {
				if ( m_iconList[i].isHit( x, y ) ) {
					m_selectCardSerial = m_iconList[i].serial;
					
					if ( 0 == _decrementCount ) {
						m_iconList[i].incrementLevel( 1 );
					}
					
					_decrementCount = 0;
				}
			}
		}
		/// <summary>
		/// ロングタッチ
		/// </summary>
		public void OnLongTouch( float x, float y ) {
			// The level drops by 1 when the counter is a multiple of 10, then the counter grows
			// per hit. With one icon held, drops happen on calls 1, 11, 21 and so on.
			for (int i = 0; i < m_iconList.Length; i++ ) {
				if ( m_iconList[i].isHit( x, y ) ) {
					if ( 0 == _decrementCount % 10 ) {
						m_iconList[i].incrementLevel( -1 );
					}
					
					_decrementCount++;
				}
			}
		}
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="scrollX">スクロールポジションX</param>
		/// <param name="scrollY">スクロールポジションY</param>
		public void OnUpdate( int scrollX, int scrollY )
		{
			// Every update clears the current selection.
			m_selectCardSerial = 0;
			m_selectIcon = null;
			
			/// 解除ボタンスクロール
			m_removeButton.posX = m_removeButtonHomePosX + scrollX;
			// x follows scrollX and y moves opposite to scrollY, keeping the button aligned with
			// the scrolled cards.
			m_removeButton.posY = m_removeButtonHomePosY - scrollY;
			
			
			// カードテクスチャが活動してないことをチェックする
			for ( int i = 0; i < m_iconList.Length; i++ ) {
				// check(0) clears every icon's mark before the mode code below reapplies it.
				m_iconList[i].check(0);
			}
			
			// カードの表示内容を決めるには、スクロールポジションを考慮した行の算出が欲しい
			for (int i = 0; i < m_iconList.Length; i++ ) {
				LayoutCardIconDebug iconLayout = m_iconList[i];
				
				// 配置確定
				int column = i % 5;
				int row = i / 5;
				
				float posX = 67 + (column * 106);
				float posY = 45 + (row * 140);
				
				int elcolumn = column;
				// Whole rows scrolled come from integer division. For example, scrollY = 420
				// shifts by 3 rows, so slot i = 2 shows element 2 + 3*5 = 17.
				int elrow = (int)(row + (scrollY / 140));
				
				int serial = GetSerial( elcolumn, elrow );
				
				int cardid = GameDocument.Doc.MyCard_getCardID( serial );
				int cardlv = GameDocument.Doc.MyCard_getCardLevel( serial );
				bool useThisCard = false;
				bool visible = true;
				// REMOVE_BUTTON cells are hidden.
				if ( serial == -1 ) visible = false;
				bool isNew = GameDocument.Doc.MyCard_isNew( serial );
				
				iconLayout.setCardID( cardid );
				iconLayout.setVisible( visible );
				iconLayout.setCardSerial( serial );
				iconLayout.setVisibleNew( isNew );
				iconLayout.setVisibleChk( true );
				iconLayout.setVisibleLv( true );
				iconLayout.setLv( cardlv );
				
				iconLayout.posX = posX;
				// The partial-row remainder is subtracted. With scrollY = 420, 420 % 140 = 0, so
				// icons sit exactly on their grid positions.
				iconLayout.posY = posY - ( scrollY % 140 );
				
				// Called before the mode and tutorial settings, which can override its changes.
				if ( null != ViewCardCallback ) {
					ViewCardCallback( i, iconLayout );
				}
				
				switch( boxMode ) {
				case LayoutDeckCardBoxDebug.Mode.Cashex:
					// 使用状態取得
					m_iconList[i].setVisibleChk( true );
					useThisCard = GameDocument.Doc.PlayerDeck_isUse( serial );
					int counter;
					// A card on sale gets check(counter + 1), because 0 means no mark.
					if ( GameDocument.Doc.SaleCard_isExist( m_iconList[i].serial, out counter ) ) {
						// 複数使用することはないので、＋１のみで可
						m_iconList[i].check( counter + 1 );
					}
					break;
				case LayoutDeckCardBoxDebug.Mode.SelectSynchroMaterial:
				case LayoutDeckCardBoxDebug.Mode.SelectSynchroMulti:
					// 使用状態取得&シンクロベースカードとの重複チェック
					m_iconList[i].setVisibleChk( true );
					useThisCard = GameDocument.Doc.PlayerDeck_isUse( serial );
					// ベースカードと同一だった場合にtrueを設定
					if ( GameDocument.Doc.Synchro_getBaseCard_serial() == iconLayout.serial ) {
						useThisCard = true;
					}
					
					
					// チェックマークの付与
					for ( int uix = 0; uix < 5; uix++ ) {
						int seri = GameDocument.Doc.Synchro_getCard_serial( uix );
						
						if ( ( iconLayout.serial == seri ) && ( iconLayout.serial != 0 ) ) {
							m_iconList[i].check( uix + 1 );
						}
					}
					
					break;
				case LayoutDeckCardBoxDebug.Mode.Formation:
					// 使用状態取得
					useThisCard = GameDocument.Doc.PlayerDeck_isUse( deckindex, serial );
					break;
				default:
					m_iconList[i].setVisibleChk( false );
					break;
				}
				// Applied in every mode here, including modes that fall through to default with
				// useThisCard still false.
				iconLayout.setVisibleUse( useThisCard );
				// During the DECK_EDIT tutorial only slot 4 stays at full opacity; the rest are
				// dimmed to 0.5.
				if ( Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.DECK_EDIT ) ) {
					iconLayout.setAlpha( 0.5f );
					if ( i == 4 ) {
						iconLayout.setAlpha( 1.0f );
					}
				}
				if ( Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.SYNCHRO ) ) {
					if ( Mode.SynchroBaseCard == boxMode ) {
						// During the SYNCHRO tutorial in SynchroBaseCard mode, only the icon
						// matching the first serial of deck 0 stays opaque.
						int synchroBaseCardMyIndex = GameDocument.Doc.PlayerDeck_getCardID_serial( 0, 0 );
						iconLayout.setAlpha( 0.5f );
						if ( serial == synchroBaseCardMyIndex ) {
							iconLayout.setAlpha( 1.0f );
						}
					}
				}
				iconLayout.OnUpdate();
			}
			
			// The box's sizes are copied from the parent on every update.
			m_lyt.sizeOrgWidth = m_lytParent.sizeOrgWidth;
			m_lyt.sizeOrgHeight = m_lytParent.sizeOrgHeight;
			m_lyt.sizeWidth = m_lytParent.sizeWidth;
			m_lyt.sizeHeight = m_lytParent.sizeHeight;
		}
		
		/// <summary>
		/// Forwards to OnTapRemoveButton when it is set.
		/// </summary>
		private void OnTapResetBtn( GmObjButton touchObj )
		{
			if ( null != OnTapRemoveButton ) {
				OnTapRemoveButton();
			}
		}
	}
}
