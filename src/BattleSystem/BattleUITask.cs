/*
 * Runs the battle screen's UI layer. On init it builds six player cards, an HP gauge, a time gauge
 * and a weapon icon, and registers each with Manager. It also registers other display tasks and
 * preloads drop-card images. One live instance is held in the static gSelf, so static helpers
 * called from elsewhere can find cards by column or serial, drive drag-and-swap of the held card,
 * and turn touches into requests. CounterNumber animates a number by linear counting in coroutines
 * started on GmMain. DamageCounter extends it so the number follows a card, with flashing plates
 * and a sparkle.
 */
using Task;
using GameScene;
using WelteNix;
using System.Collections;
using UnityEngine;

namespace BattleSystem
{
	/*=============================================================================
		バトルUI　タスク												BattleUITask.cs

	=============================================================================*/
	public class BattleUITask : BattleTask
	{
		// カードオブジェクト
		PlayerCard		m_selectCard = null;
		/// <summary>
		/// Six cards, each built with its slot index. A card's column can change through swaps, so
		/// after dragging the slot index and the column can differ; the lookups below go by column
		/// or by serial.
		/// </summary>
		PlayerCard[]	m_card;

		// HPゲージ
		PlayerHPGauge	m_hpGauge;
		// 時間制限バー
		PlayerTimeGauge	m_timeGauge;
		// 武器アイコン
		WeaponIconUI	m_weapon;
		// カード移動可能フラグ
		bool			m_cardMoveEnable;

		/// <summary>
		/// Set in init and cleared in finalize. Every static helper checks it first and returns a
		/// neutral value (0, -1, null, true or nothing) when no instance is live.
		/// </summary>
		static BattleUITask		gSelf = null;

		// コントラクト
		public BattleUITask()
		{
		}
		
		// 初期化
		public override void init()
		{	
			// Assigned first so the static helpers see this instance from here until finalize
			// clears it.
			gSelf = this;

			BattleCardMap.setupPosList();

			//カード
			m_card = new PlayerCard[6];
			for( int a=0; a<m_card.Length; a++ )
			{
				// Each card gets its slot number and is handed to Manager, which then drives it as
				// a task.
				m_card[a] = new PlayerCard( a );
				Manager.entryTask( m_card[a] );
			}
			
			// HPゲージ
			m_hpGauge = new PlayerHPGauge();
			// 時間制限バー
			m_timeGauge = new PlayerTimeGauge();
			// 武器アイコン
			m_weapon = new WeaponIconUI();
			// カード移動可能フラグ
			m_cardMoveEnable = true;

            // カード獲得演出
            Manager.entryTask( new PlayerGetCard(0) );
            Manager.entryTask( new PlayerGetCard(1) );
            Manager.entryTask( new PlayerGetCard(2) );
            Manager.entryTask( new PlayerGetCard(3) );
            Manager.entryTask( new PlayerGetCard(4) );

            // コイン獲得
            Manager.entryTask( new PlayerGetCoin() );
            // カード枚数
            Manager.entryTask( new PlayerGetCardNum() );
            
            // 武器アイコン
            Manager.entryTask( m_weapon );
            // HPゲージ
            Manager.entryTask( m_hpGauge );
            // 時間制限バー
            Manager.entryTask( m_timeGauge );

			// カード詳細(スキル発動と合成表示)
			Manager.entryTask( new CardSkillDetail() );

			// 敵ターゲット
			Manager.entryTask( new EnemyTarget() );
			
			// ドロップカード画像ロード
			for( int a=1; a<=10;	a++ ){
			// Walks a = 1..10 and b = 1..5, so 50 drop-list entries are asked for. Only entries
			// that name an existing card have their image loaded.
			for( int b=1; b<=5; 	b++ ){
				int cardListIndex = GameDocument.Doc.BatData_getEnemyDropCardList( a, b );
				if( GameDocument.Doc.Card_isExist( cardListIndex ) )
				{
					// カードID
					int cardid = GameDocument.Doc.Card_getImageID( cardListIndex );					
					// ロードファイル設定
					string smallcard_pool = string.Format( "s_card_{0:D4}", cardid );
					// D4 pads to four digits: image id 12 gives pools "s_card_0012" and
					// "l_card_0012", both loaded from "card/card_0012".
					string largecard_pool = string.Format(	"l_card_{0:D4}", cardid );
					string loadFileName = string.Format( "card/card_{0:D4}", cardid );

				    // The small and large pools are filled from the same file.
				    GmObjSprite.LoadTexPool( smallcard_pool, loadFileName );
				    GmObjSprite.LoadTexPool( largecard_pool, loadFileName );
				}
			}}
		}
		
		// 更新
		public override void update()
		{
			// Nothing here runs while the menu is open, including the bonus-alpha step at the end,
			// so any drag in progress freezes.
			if( BattleMenuTask.isMenuMode() )
			{// メニュー中は更新しない
				return;
			}

			// その状態に遷移して1回目かどうか
			bool _flg = SceneBattle.BatStateChange_isFirst();

			// Only the block move, erase and fall states and JudgeCombo move a held card; other
			// states leave it alone.
			switch( SceneBattle.getBatState() )
			{
				case BatState.MoveBlock:
				case BatState.JudgeEraseBlock:
				case BatState.EraseEffect:
				case BatState.FallBlock:
					if( m_selectCard != null )
					{
						float selPosX = m_selectCard.posX;
						int	selColumn = m_selectCard.column;
						int	changeColumn;
						bool	isChange;

						// posX is the card's left edge because BatCard_Move stores pointer minus
						// 50, so adding 50 gives the centre back. When the centre has crossed into
						// another column, the two cards get each other's column as their next
						// column. Example: the held card is in column 2 and its centre reaches
						// column 3; the card in 3 gets setColumnNext(2) and the held card gets
						// setColumnNext(3).
						BattleCardMap.checkFieldPosChange( selPosX + 50f, selColumn, out changeColumn, out isChange );
						if( isChange )
						{
							PlayerCard c = FindCard_by_column( changeColumn );
							if( c != null )
							{
								c.setColumnNext( selColumn );
								m_selectCard.setColumnNext( changeColumn );
							}
						}
					}
					break;
				// On the first frame of JudgeCombo any held card is dropped, the same way a
				// release drops it. A card selected later in this state is still dragged and
				// swapped below.
				case BatState.JudgeCombo:	
					// その状態に遷移して1回目ならば
					if( _flg && m_selectCard != null )
					{
						m_selectCard.notifySelect( false );
						m_selectCard.motStart();
						m_selectCard = null;
					}

					if( m_selectCard != null )
					{
						float selPosX = m_selectCard.posX;
						int	selColumn = m_selectCard.column;
						int	changeColumn;
						bool	isChange;
						
						BattleCardMap.checkFieldPosChange( selPosX + 50f, selColumn, out changeColumn, out isChange );
						if( isChange )
						{
							PlayerCard c = FindCard_by_column( changeColumn );
							if( c != null )
							{
								c.setColumnNext( selColumn );
								m_selectCard.setColumnNext( changeColumn );
							}
						}
					}
					break;
			}

			// BonusEffectAlpha is reached through the PlayerCard type, so this single call per
			// frame advances it for all cards.
			PlayerCard.BonusEffectAlpha.update();		
		}
		
		// 終了
		public override void finalize()
		{
			// From here on, every static helper returns its default.
			gSelf = null;
		}

		// リクエスト受信
		public override void receiveRequest( RequestParam req )
		{   
			if( BattleMenuTask.isMenuMode() )
			{// メニュー中は更新しない
				return;
			}

			// Requests are dropped outside these five states, so selection and drag only work
			// while blocks move, erase or fall, or while combos are judged.
			if( SceneBattle.getBatState() == BatState.MoveBlock 		||
				SceneBattle.getBatState() == BatState.JudgeEraseBlock 	||
				SceneBattle.getBatState() == BatState.FallBlock 		||
				SceneBattle.getBatState() == BatState.EraseEffect 		||
				SceneBattle.getBatState() == BatState.JudgeCombo 		 )
			{   	
				switch( req.reqid )
				{
				case ReqID.BatCard_Selected:						// 列が選択された
				{
					// param[0] must be a boxed int column. Anything else is ignored and the
					// current selection stays.
					if( !(req.param[0] is int) )
					{
						return;
					}
					int	col = (int)req.param[0];
					// The selection is replaced even when no card has this column (it becomes
					// null) or the card's serial is 0 or less. Only a positive serial gets
					// notifySelect(true), yet such a card can still be moved.
					m_selectCard = FindCard_by_column( col );
					if( m_selectCard != null && m_selectCard.cardid_serial > 0 )
					{
						m_selectCard.notifySelect( true );
					}
								
					Debug.Log(  "BatCard Selected ["+col+"]" );
				}
				break;
				case ReqID.BatCard_Move:							// マウスドラッグ立ち上げ・カード移動
				{
					// A move needs a prior selection, a float pointer x, and movement enabled
					// through SetCardMoveEnable; otherwise it is ignored. The stored position is
					// the pointer minus 50, the card's left edge.
					if( m_selectCard == null )
					{
						return;
					}
					if( !(req.param[0] is float) )
					{
						return;
					}
					if( !m_cardMoveEnable )
					{
						return;
					}
					// card is center location.
					m_selectCard.posX = (float)req.param[0] - 50f;
					// The sound plays on every accepted move request, not once per drag.
					BattleEffectTask.PlaySE( BattleEffectTask.SEID.B9_10159 );
				}
				break;
				case ReqID.BatCard_Released:						// ドラッグ終わり
					Debug.Log(  "BatCard Released" );
					// A release with nothing selected only logs.
					if( m_selectCard != null )
					{
						m_selectCard.notifySelect( false );
						m_selectCard.motStart();
						m_selectCard = null;
					}
					break;
				}
			}
		}

		// カード：タッチ開始
		public void OnTouchBegan( float x, float y )
		{   
			// Every card hit by the point gets its own request, carrying the card's current column
			// rather than its slot index.
			for( int a=0; a<m_card.Length; a++ )
			{
				if( m_card[a].isHit( x, y ) )
				{
					// A request object is taken with pop, filled, and queued with enqueueRequest
					// instead of being handled here.
					RequestParam req = RequestParam.pop();
					req.reqid = ReqID.Touch_BatCard;
					req.pushValue( 0, m_card[a].column );
					req.enqueueRequest();
											
					BattleEffectTask.PlaySE( BattleEffectTask.SEID.B9_10160 );
					Debug.Log(  "touch BatCard" );
				}
			}
		}

		// カード：ロングタッチ
		public void OnLongTouch( float x, float y )
		{   
			// Same hit test and column parameter as a touch start, but no sound.
			for( int a=0; a<m_card.Length; a++ )
			{
				if( m_card[a].isHit( x, y ) )
				{
					RequestParam req = RequestParam.pop();
					req.reqid = ReqID.LongTouch_BatCard;
					req.pushValue( 0, m_card[a].column );
					req.enqueueRequest();
										
					Debug.Log(  "long touch BatCard" );
				}
			}
		}

		// カード：タップ
		public void OnTap( float x, float y )
		{   
			// A tap goes straight to each hit card; no request is queued.
			for( int a=0; a<m_card.Length; a++ )
			{
				if( m_card[a].isHit( x, y ) )
				{
					m_card[a].OnTap();
				}
			}
		}

		// シリアルIDからカードの座標取得
		public static void getDeckCardPosition_by_serial( int silial, out float x, out float y )
		{
			// Callers get (0,0) when there is no instance or no card has the serial. The loop does
			// not stop at a match, so the last matching card wins.
			x = 0;
			y = 0;

			if( gSelf == null )
			{
				return;
			}

			for( int a=0; a<gSelf.m_card.Length; a++ )
			{
				if( gSelf.m_card[a] == null )
				{
					continue;
				}

				if( silial == gSelf.m_card[a].cardid_serial )
				{
					x = gSelf.m_card[a].posX;
					y = gSelf.m_card[a].posY;
				}
			}   
		}

		// 指定列のカードの属性取得
		public static int getDeckCardAttribute( int column )
		{
			// Returns the first card's attribute for the column, or -1 when there is no instance
			// or no card.
			if( gSelf == null )
			{
				return -1;
			}

			for( int a=0; a<gSelf.m_card.Length; a++ )
			{
				if( gSelf.m_card[a] == null )
				{
					continue;
				}

				if( column == gSelf.m_card[a].column )
				{
					return gSelf.m_card[a].attribute;
				}
			}   
			
			return -1;
		}
		
		// 列指定でカードを検索
		public static PlayerCard FindCard_by_column( int column )
		{
			// Returns the first card whose current column matches. update and receiveRequest use
			// it to map columns back to cards.
			if( gSelf == null )
			{
				return null;
			}

			for( int a=0; a<gSelf.m_card.Length; a++ )
			{
				if( gSelf.m_card[a] == null )
				{
					continue;
				}

				if( column == gSelf.m_card[a].column )
				{
					return gSelf.m_card[a];
				}
			}		

			return null;
		}
		
		// シリアルID指定でカードを検索
		public static PlayerCard FindCard_by_serial( int serial )
		{
			if( gSelf == null )
			{
				return null;
			}

			for( int a=0; a<gSelf.m_card.Length; a++ )
			{
				if( gSelf.m_card[a] == null )
				{
					continue;
				}

				if( serial == gSelf.m_card[a].cardid_serial )
				{
					return gSelf.m_card[a];
				}
			}
			
			return null;
		}

		// シリアルIDからカードの与ダメージ演出の終了判定
		public static bool DamageCounter_isMotionEnd( int serial )
		{
			// True when there is no instance or no card matches, so anyone waiting on the motion
			// is not held up.
			if( gSelf == null )
			{
				return true;
			}

			for(int a=0; a<gSelf.m_card.Length; a++){
				if( gSelf.m_card[a] == null )
				{
					continue;
				}
				
				if( serial == gSelf.m_card[a].cardid_serial )
				{
					return gSelf.m_card[a].DamageCounter_isMotionEnd();
				}
			}

			return true;
		}

		// シリアルIDからカードの被ダメージ演出の終了判定
		public static bool AtkDamage_isMotionEnd( int serial )
		{
			if( gSelf == null )
			{
				return true;
			}

			for(int a=0; a<gSelf.m_card.Length; a++){
				if( gSelf.m_card[a] == null )
				{
					continue;
				}
				
				if( serial == gSelf.m_card[a].cardid_serial )
				{
					return gSelf.m_card[a].AtkDamage_isMotionEnd();
				}
			}

			return true;
		}

		// シリアルIDからカードの被ダメージ値設定
		public static void setAtkDamageValue( int silial, int damage, int damageOrg, bool isJakuten )
		{
			// Applies to every card with this serial, not just the first.
			if( gSelf == null )
			{
				return;
			}
			for(int a=0; a<gSelf.m_card.Length; a++){
				if( gSelf.m_card[a] == null )
				{
					continue;
				}
				
				if( silial == gSelf.m_card[a].cardid_serial )
				{
					gSelf.m_card[a].setAtkDamage( damage, damageOrg, isJakuten );
				}
			}
		}

		//シリアルIDからカードの与ダメージ％エフェクト破棄
		public static void DamageRateEffectDestroy( int serial )
		{
			if( gSelf == null )
			{
				return;
			}
			for(int a=0; a<gSelf.m_card.Length; a++){
				if( gSelf.m_card[a] == null )
				{
					continue;
				}
				
				if( serial == gSelf.m_card[a].cardid_serial )
				{
					gSelf.m_card[a].damageRateEffectDestroy();
				}
			}
		}

		//ダメージ％エフェクト初期化
		public static void DamageRateEffectInit()
		{
			if( gSelf == null )
			{
				return;
			}
            // Unlike the other loops this one skips the null check; it relies on init having
            // filled all six slots. The document's damage rate is reset by slot index 0..5.
            for(int a=0;a<gSelf.m_card.Length;a++){

				gSelf.m_card[a].damageRateEffectInit();
				GameDocument.Doc.BatData_setDamageRate( a, 0f );
			}
		}

		// バーをタッチ終了
		public static void notifyTouchRel()
		{
			if( gSelf == null )
			{
				return;
			}
			gSelf.m_timeGauge.notifyTouchRel();
		}

		public static bool DamageCounter_isMotionEndAll(){
			if( gSelf == null )
			{
				return true;
			}			
			for(int a=0; a<gSelf.m_card.Length; a++){
				if( gSelf.m_card[a] == null )
				{
					continue;
				}
				// Serials come from the document's card order at index a, not from the card in
				// slot a. Any unfinished motion returns false; for example, the serial at document
				// index 2 still counting makes the whole check false.
				int serial = GameDocument.Doc.BatData_getCardID_serial( a );
				if( !DamageCounter_isMotionEnd( serial ) )
				{
					return false;
				}
			}
			return true;
		}

		public static bool AtkDamage_isMotionEndAll(){
			if( gSelf == null )
			{
				return true;
			}			
			for(int a=0; a<gSelf.m_card.Length; a++){
				if( gSelf.m_card[a] == null )
				{
					continue;
				}
				// Same walk as above, for the attack-damage motion.
				int serial = GameDocument.Doc.BatData_getCardID_serial( a );
				if( !AtkDamage_isMotionEnd( serial ) )
				{
					return false;
				}
			}
			return true;
		}

		// HP回復の終了判定
		public static bool Recover_isMotionEnd()
		{
			if( gSelf == null )
			{
				return true;
			}
			
			return gSelf.m_hpGauge.isRecoverMotionEnd();
		}

		// 武器のタッチ有効・無効フラグ設定
		public static void WeaponIcon_setTouchEnable( bool touchEnable )
		{
			if( gSelf == null )
			{
				return;
			}
			gSelf.m_weapon.setTouchEnable( touchEnable );
		}

		// ゲージ幅
		public static int getHPGaugeWidth()
		{
			if( gSelf == null )
			{
				return 0;
			}
			return gSelf.m_hpGauge.gaugeWidth;
		}

		// ゲージ高さ
		public static int getHPGaugeHeight()
		{
			if( gSelf == null )
			{
				return 0;
			}
			return gSelf.m_hpGauge.imgHeight;
		}

		public static void setHPGaugeColor( float r, float g, float b )
		{
			if( gSelf == null )
			{
				return;
			}
			gSelf.m_hpGauge.setGaugeColor( r, g, b );
		}
				
		/// <summary>
		/// Fixed at 6, the length of the card array made in init.
		/// </summary>
		public static int getMaxColumn()
		{
			return 6;
		}
		
		/// <summary>
		/// The static input entry points forward screen coordinates to the instance and are ignored
		/// when there is none.
		/// </summary>
		public static void OnTouchBeganEvent( float x, float y )
		{
			if( gSelf == null )
			{
				return;
			}
			gSelf.OnTouchBegan( x, y );
		}

		public static void OnLongTouchEvent( float x, float y )
		{
			if( gSelf == null )
			{
				return;
			}
			gSelf.OnLongTouch( x, y );
		}

		public static void OnTapEvent( float x, float y )
		{
			if( gSelf == null )
			{
				return;
			}
			gSelf.OnTap( x, y );
		}

		// カード移動可能フラグ
		public static void SetCardMoveEnable( bool flag )
		{
			if( gSelf == null )
			{
				return;
			}
			// Read only by BatCard_Move. While false, drag moves are dropped, but select and
			// release still work.
			gSelf.m_cardMoveEnable = flag;
		}	
	}
	
	// ナンバー（ダメージ、回復、コンボ数演出等に使用）
	public class CounterNumber
	{
		/// <summary>
		/// m_Value is the number shown. m_ValuePrev is where the running count started, and
		/// m_ValueNext is its target.
		/// </summary>
		protected int					m_Value;
		protected int					m_ValuePrev;
		protected int					m_ValueNext;
		protected Common.LayoutNumber 	m_num;
		/// <summary>
		/// Seven interpolators, the same count passed to buildLyt. countAnim_00 uses one per
		/// position for the Y offset.
		/// </summary>
		protected WelteNix.Interpolation[]	m_intp;
		protected bool					m_first;
		/// <summary>
		/// update copies m_stateNext into m_state and raises m_first for that one update. The
		/// coroutines set m_stateNext to 1 when they finish.
		/// </summary>
		protected int					m_state;
		protected int					m_stateNext;
		/// <summary>
		/// Elapsed time of the running coroutine: seconds from Time.deltaTime in countAnim_00 and
		/// countAnim_02, GmDefine.deltaframe units in countAnim_01.
		/// </summary>
		protected float					m_frametime;
		protected float					m_homeX;
		protected float					m_homeY;
		/// <summary>
		/// Null means the number's layout is currently detached from the scene layout.
		/// </summary>
		private WelteNix.GmObjLayout	m_lytParent;

		/// <summary>
		/// Non-null while a count coroutine runs. Each coroutine clears it on exit, and isMotionEnd
		/// reports exactly that.
		/// </summary>
		protected System.Collections.IEnumerator	m_animCoroutine;
		private bool					m_initFlag;
		private bool					m_numVisible;
		private bool					m_numVisibleNext;

		// コントラクト
		public CounterNumber( Common.LayoutNumberBase.NumberType numType )
		{
			_setup( numType );
		}

		public CounterNumber()
		{
			_setup( Common.LayoutNumberBase.NumberType.font_num_005 );
		}

		// 状態が変わった一回目か
		protected bool	first
		{
			get
			{
				return m_first;
			}
		}

		// 終了処理
		public virtual void finalize()
		{
			// A detached layout is added back first, so ReleaseObject is always called on an
			// attached object.
			if( m_lytParent == null )
			{
				m_lytParent = SceneBattle.getSceneLayout();
				m_lytParent.AddObject( m_num.lyt );
			}
			m_lytParent.ReleaseObject( m_num.lyt );
		}

		// 内部セットアップ
		private void _setup( Common.LayoutNumberBase.NumberType numType )
		{
			m_lytParent = SceneBattle.getSceneLayout();
			m_num = new Common.LayoutNumber();
			m_num.type = numType;
			m_num.buildLyt( m_lytParent, 7 );
			// 優先度設定
			m_num.setPri( 25 );	
			// レイヤー変更
			m_num.setLayer( GmObjDraw.LAYER.USER_01 );
			
			m_intp = new Interpolation[7];
			for( int a=0; a<m_intp.Length; a++ )
			{
				m_intp[a] = new Interpolation();
			}

			// m_state at -1 against m_stateNext 0 makes the first update count as a state change.
			m_first = true;
			m_Value = 0;
			m_ValuePrev = 0;
			m_ValueNext = 0;
			m_state = -1;
			m_stateNext = 0;
			m_frametime = 0;

			m_homeX = 0;
			m_homeY = 0;
			// _init is put off to the first update because it is virtual. A derived constructor's
			// fields, such as DamageCounter's card, are not set yet while this base constructor
			// runs.
			m_initFlag = true;
			m_animCoroutine = null;

			m_numVisible = false;
			m_numVisibleNext = false;
		}

		public void setValueNext( int value )
		{
			m_ValueNext = value;
		}		

		public void setPos( float x, float y )
		{
			m_homeX = x;
			m_homeY = y;
			m_num.setPos( m_homeX, m_homeY );
		}

		// 更新
		public virtual void update()
		{
			if( m_state != m_stateNext )
			{
				m_state = m_stateNext;
				m_first = true;
			}

			if( m_initFlag )
			{
				m_initFlag = false;
				_init();
			}
			_update();

			// 表示するかどうか
			m_numVisibleNext = true;
			// Shown only when both the current value and the target are above zero.
			if( m_ValueNext <= 0 )
			{
				m_numVisibleNext = false;
			}
			if( m_Value <= 0 )
			{
				m_numVisibleNext = false;
			}

			// visible is written only when it changes.
			if( m_numVisible != m_numVisibleNext )
			{
				m_numVisible = m_numVisibleNext;
				m_num.visible = m_numVisible;
			}
			
			// 数字セット
			m_num.setValue( m_Value );

			m_num.OnUpdate();

			// 表示するかどうか:	ダメージ演出放置されるため
			if( m_lytParent != null && m_Value <= 0 )
			{
				// At zero or below, the layout is updated once more, deactivated and removed from
				// the scene layout. The next branch adds it back as soon as the value turns
				// positive.
				m_num.lyt.OnUpdate();
				m_num.setActive(false);
				m_lytParent.RemoveObject( m_num.lyt );
				m_lytParent = null;
			}
			if( m_lytParent == null && m_Value > 0 )
			{
				m_num.setActive(true);
				m_lytParent = SceneBattle.getSceneLayout();
				m_lytParent.AddObject( m_num.lyt );
			}

			// first stays true for only one update after a state change.
			m_first = false;
		}

		public bool isMotionEnd()
		{
			if( m_animCoroutine == null )
			{
				return true;
			}
			return false;
		}

		// 各演出ごとの初期化処理
		protected virtual void _init()
		{
		}

		// 各演出ごとの更新処理
		protected virtual void _update()
		{
		}

		// 各演出の動き（テンキー0）
		protected virtual IEnumerator countAnim_00()
		{
			m_frametime = 0;
			m_ValuePrev = m_Value;
			for( int a=0; a<m_intp.Length; a++ ){
				// Position a starts at -(15+10a), so 0 starts at -15, 1 at -25 and 6 at -75. Each
				// eases back to 0 over 0.15 s with the SQR curve.
				float ofsPosY = (15+(10*a))*-1;
				m_intp[a].init( 0.0f, 0.15f, ofsPosY, 0, Interpolation.MOVE_TYPE.SQR, GmObjAnimDefault.CalcType.DeltaTime );
				m_intp[a].start();
			}
			
			while(true){
				// After 0.15 s the value snaps to the target, every offset is reset to 0, and the
				// state moves to 1.
				if( m_frametime >= 0.15f )
				{
					m_Value = m_ValueNext;
					m_stateNext = 1;
					for( int a=0; a<m_num.getNumLength(); a++ ){
						m_num.setOfsPosY( a, 0.0f );
					}
					
					break;
				}
				else
				{
					float t = m_frametime;
					float d = 0.15f;
					// Straight-line count: from 100 toward 400, at t = 0.075 v is 150, so 250 is
					// shown.
					float v = (m_ValueNext-m_ValuePrev)/d*t;		// 一次関数
					float value = m_ValuePrev+v;
					m_Value = (int)value;
					
					m_frametime += Time.deltaTime;
				}
				
				for( int a=0; a<m_intp.Length; a++ ){
					m_intp[a].update();
					m_num.setOfsPosY( a, (float)m_intp[a].value );
				}
				
				// Yields once per frame; the coroutine host resumes it.
				yield return 0;
			}

			m_animCoroutine = null;
			yield break;
		}

		protected IEnumerator countAnim_01()
		{
			m_frametime = 0;
			m_ValuePrev = m_Value;
			while(true){
				// For the first 10 units the value counts toward the target. It then holds the
				// target until 60, after which value and target both become 0, which hides the
				// number.
				if( m_frametime >= 10 )
				{
					m_Value = m_ValueNext;
				
					if( m_frametime >= 60 )
					{// 1秒で終了
						m_stateNext = 1;
						
						m_Value = 0;
						m_ValueNext = 0;
						break;
					}
					m_frametime += GmDefine.deltaframe;
				}
				else
				{
					float t = m_frametime;
					int d = 10;
					float v = (m_ValueNext-m_ValuePrev)/d*t;		// 一次関数
					float value = m_ValuePrev+v;
					m_Value = (int)value;

					m_frametime += GmDefine.deltaframe;
				}
				yield return 0;
			}

			m_animCoroutine = null;
			yield break;
		}

		// コルーチン開始
		protected void Run( IEnumerator coroutine )
		{	
			if( coroutine == null )
			{
				Debug.LogWarning( "coroutine is null" );
				return;
			}
			// Runs on GmMain.gGmMain's StartCoroutine, so the animation advances per frame on its
			// own, apart from this object's update.
			GmMain.gGmMain.StartCoroutine( coroutine );
		}
	}

	// 与ダメージ演出
	public class DamageCounter : CounterNumber
	{
		/// <summary>
		/// The card the number follows. m_cardIndex, its index in the document, is found in _init.
		/// </summary>
		private	PlayerCard							m_card;
		private int									m_cardIndex;

		private WelteNix.GmObjSprite 				m_plate_1;
		private WelteNix.GmObjSprite 				m_plate_2;
		private WelteNix.GmObjSprite 				m_kirakira;

		/// <summary>
		/// Separate from the base class's private field. It tracks whether the plates and sparkle
		/// are attached, while the base tracks the number.
		/// </summary>
		private	WelteNix.GmObjLayout				m_lytParent;
		/// <summary>
		/// True only while countAnim_02 runs. _update attaches or detaches the effect sprites based
		/// on it.
		/// </summary>
		private bool								m_visible;

		// コントラクト
		public DamageCounter( PlayerCard card )
		{
			m_card = card;
			m_lytParent = SceneBattle.getSceneLayout();
			
			// The sprites use the number's layer, so they draw with it; the plates use priority 50
			// and the sparkle 70.
			m_plate_1		= new GmObjSprite( "plate_1", 			"Graphic/Png/battle/effect/plate_1", null, 0, m_num.layer, 50, 0,0,0,0,
												GmObjDraw.ANCHOR.MIDDLE_CENTER, 1f, true, 0, 0, false, false );
			m_plate_2		= new GmObjSprite( "plate_2", 			"Graphic/Png/battle/effect/plate_2", null, 0, m_num.layer, 50, 0,0,0,0,
												GmObjDraw.ANCHOR.MIDDLE_CENTER, 1f, true, 0, 0, false, false );
			m_kirakira		= new GmObjSprite( "kirakira_effect", 	"Graphic/Prefab/gacha/rare_flash", null,
												0, m_num.layer, 70, 0,0,0,0,
												GmObjDraw.ANCHOR.MIDDLE_CENTER, 1f, true, 0, 0, false, false );
		
			m_lytParent.AddObject( m_plate_1 );
			m_lytParent.AddObject( m_plate_2 );
			m_lytParent.AddObject( m_kirakira );
			
			m_visible = false;
		}

		// 終了処理
		public override void finalize()
		{
			// After the base releases the number, the three sprites go through the same
			// re-attach-then-release step.
			base.finalize();
			if( m_lytParent == null )
			{
				m_lytParent = SceneBattle.getSceneLayout();
				m_lytParent.AddObject( m_plate_1 );
				m_lytParent.AddObject( m_plate_2 );
				m_lytParent.AddObject( m_kirakira );
			}
			m_lytParent.ReleaseObject( m_plate_1 );
			m_lytParent.ReleaseObject( m_plate_2 );
			m_lytParent.ReleaseObject( m_kirakira );
		}
		
		// 演出A
		protected IEnumerator countAnim_02()
		{
			m_frametime = 0;
			m_ValuePrev = m_Value;

			m_plate_1.alpha = 1f;
			m_plate_2.alpha = 1f;

			float srcR = m_num.colorR;
			float srcG = m_num.colorG;
			float srcB = m_num.colorB;				

			Interpolation	plate_1_intp = new Interpolation();
			Interpolation	plate_2_intp = new Interpolation();
			Interpolation	kirakira_intp = new Interpolation();
			Interpolation	r_intp = new Interpolation();
			Interpolation	g_intp = new Interpolation();
			Interpolation	b_intp = new Interpolation();

			// Each of these runs 0.2 s. The plates fade 1 to 0, the sparkle offset goes 0 to 30
			// (negated below so it rises), and the number's colour returns from 1 to its attribute
			// colour, matching the restore when the loop ends.
			plate_1_intp.init( 0,			0.2f, 1,	0, 	Interpolation.MOVE_TYPE.SIN, 	GmObjAnimDefault.CalcType.DeltaTime );
			plate_2_intp.init( 0,			0.2f, 1,	0, 	Interpolation.MOVE_TYPE.SIN, 	GmObjAnimDefault.CalcType.DeltaTime );
			kirakira_intp.init(0,			0.2f, 0,	30, Interpolation.MOVE_TYPE.LINER, 	GmObjAnimDefault.CalcType.DeltaTime );
			r_intp.init( 0, 				0.2f, 1, 	srcR, 	Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime );
			g_intp.init( 0,					0.2f, 1,	srcG, 	Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime );
			b_intp.init( 0,					0.2f, 1,	srcB, 	Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime );

			plate_1_intp.start();
			plate_2_intp.start();
			kirakira_intp.start();
			r_intp.start();
			g_intp.start();
			b_intp.start();

			m_kirakira.texAnimPlay(1);
			m_kirakira.alpha 	= 1f;
			m_kirakira.offsetPosY = 0f;
			
			m_visible = true;
			
			while(true){
				// The loop ends only when the sparkle animation has stopped and more than 0.2 s
				// has passed.
				bool isEnd = true;

				// キラキラアニメーション終了
				if( m_kirakira.isTexAnimPlay )
				{	
					isEnd = false;
				}
				// アニメーション時間終了
				if( m_frametime <= 0.2f )
				{	
					isEnd = false;
				}
				
				if( !m_kirakira.isTexAnimPlay )
				{
					m_kirakira.alpha = 1f;
				}				
				
				if( isEnd )
				{
					m_Value = m_ValueNext;
					m_plate_1.alpha = 0f;
					m_plate_2.alpha = 0f;
					m_kirakira.offsetPosY = 0f;
					m_kirakira.alpha = 1f;
					m_num.setcolor( srcR, srcG, srcB );
					m_visible = false;					
					break;
				}
				else
				{
					// Only plate_1 restarts when it ends, so it keeps pulsing while the sparkle
					// plays; plate_2 fades once.
					if( plate_1_intp.isEnd() )
					{
						plate_1_intp.start();
					}
					float t = m_frametime;
					// Counting uses 0.35 s rather than 0.2, capped at the target. From 0 to 700, t
					// = 0.2 gives 400, and the end of the loop snaps it to 700.
					float d = 0.35f;
					float v = (m_ValueNext-m_ValuePrev)/d*t;		// 一次関数
					float value = m_ValuePrev+v;
					if( value >= m_ValueNext )
					{
						value = m_ValueNext;
					}
					m_Value = (int)value;
					
					m_frametime += Time.deltaTime;
				}
				
				// Values are applied before the interpolators step, so each frame shows the
				// previous step's values.
				m_plate_1.alpha = (float)plate_1_intp.value;
				m_plate_2.alpha = (float)plate_2_intp.value;
				m_kirakira.offsetPosY = (float)(kirakira_intp.value*-1);
				m_num.setcolor( (float)r_intp.value, (float)g_intp.value, (float)b_intp.value );
				plate_1_intp.update();
				plate_2_intp.update();
				kirakira_intp.update();
				r_intp.update();
				g_intp.update();
				b_intp.update();

				yield return 0;
			}

			m_animCoroutine = null;
			yield break;
		}

		// 初期化処理
		protected override void _init()
		{
			base._init();
			// _update uses this index to read the card's attack damage from the document.
			m_cardIndex = GameDocument.Doc.BatData_findCardIndex_by_serial( m_card.cardid_serial );
			// Attributes 1 to 5 tint the number; any other value keeps the colour it already has.
			switch( m_card.attribute )
			{
			case 1:	// fire
				m_num.setcolor( 0.48039216f, 0.23137255f, 0.23137255f );
				break;
			case 2: // aqua
				m_num.setcolor( 0.19803922f, 0.3372549f, 0.46666667f	);
				break;
			case 3: // leaf
				m_num.setcolor( 0.20784314f, 0.48235294f, 0.26666668f );
				break;
			case 4: // electric
				m_num.setcolor( 0.49607843f, 0.43137255f, 0.20588236f );
				break;
			case 5: // soil
				m_num.setcolor( 0.44509804f, 0.25686276f, 0.5f );
				break;
			}
			
			m_plate_1.alpha = 0;
			m_plate_2.alpha = 0;
			m_plate_1.SetColor( 1f, 1f, 1f );
			m_plate_2.SetColor( 1f, 1f, 1f );

			m_kirakira.alpha = 0;
			m_kirakira.texAnimNo = 0;
			m_kirakira.scaleX = 1.5f;
			m_kirakira.scaleY = 1.5f;
			// The sparkle takes the same attribute tint as the number.
			switch( m_card.attribute )
			{
			case 1:	// fire
				m_kirakira.SetColor( 0.48039216f, 0.23137255f, 0.23137255f );
				break;
			case 2: // aqua
				m_kirakira.SetColor( 0.19803922f, 0.3372549f, 0.46666667f	);
				break;
			case 3: // leaf
				m_kirakira.SetColor( 0.20784314f, 0.48235294f, 0.26666668f );
				break;
			case 4: // electric
				m_kirakira.SetColor( 0.49607843f, 0.43137255f, 0.20588236f );
				break;
			case 5: // soil
				m_kirakira.SetColor( 0.44509804f, 0.25686276f, 0.5f );
				break;
			}
			
			m_visible = false;
		}
		// 更新処理
		protected override void _update()
		{
			base._update();
			// The number is anchored to the right of the card. Fewer digits shift it further left:
			// one digit by 40, four by 10.
			m_homeX = m_card.posX + 85;
			m_homeY = m_card.posY + 80;
			
			// Counts decimal digits: 345 gives 3, so the shift is 20. Zero or a negative value
			// gives 0 digits and no shift; 5 to 7 digits leave the position as it is.
			int keta = 0;
			int val = m_Value;
			while( true ){
				if( val <= 0 )
				{break;}
				
				val /= 10;
				keta ++;
			}
			switch( keta )
			{
			case 1:
				m_homeX -= 40;
				break;
			case 2:
				m_homeX -= 30;
				break;
			case 3:
				m_homeX -= 20;
				break;
			case 4:
				m_homeX -= 10;
				break;
			case 5:
				m_homeX = m_homeX;
				break;			
			case 6:
				m_homeX = m_homeX;
				break;			
			case 7:
				m_homeX = m_homeX;
				break;			
			}

			// 表示するかどうか
			// 放置対応
			if( m_lytParent != null && !m_visible )
			{
				m_plate_1.visible 	= false;
				m_plate_2.visible 	= false;
				m_kirakira.visible 	= false;
				m_plate_1.OnUpdate();
				m_plate_2.OnUpdate();
				m_kirakira.OnUpdate();
				
        		m_plate_1.setActive(false);
        		m_plate_2.setActive(false);
        		m_kirakira.setActive(true);

				m_lytParent.RemoveObject( m_plate_1 );
				m_lytParent.RemoveObject( m_plate_2 );
				m_lytParent.RemoveObject( m_kirakira );
				m_lytParent = null;
			}
			if( m_lytParent == null && m_visible )
			{
				m_lytParent = SceneBattle.getSceneLayout();
				m_lytParent.AddObject( m_plate_1 );
				m_lytParent.AddObject( m_plate_2 );
				m_lytParent.AddObject( m_kirakira );
				m_plate_1.visible 	= true;
				m_plate_2.visible 	= true;
				m_kirakira.visible 	= true;
        		m_plate_1.setActive(true);
        		m_plate_2.setActive(true);
        		m_kirakira.setActive(true);
			}
			
			m_num.setPos( m_homeX, m_homeY );
			m_num.setScaleXY( 0.8f );
			m_plate_1.posX = m_card.posX+47;
			m_plate_1.posY = m_card.posY+90;
			m_plate_2.posX = m_card.posX+47;
			m_plate_2.posY = m_card.posY+90;
			m_kirakira.posX = m_card.posX;
			m_kirakira.posY = m_card.posY+50;
			
			// The target is read from the document every frame. When it differs and no animation
			// is running, the battle state picks which animation to start.
			m_ValueNext = GameDocument.Doc.BatData_getCardAttackDamage( m_cardIndex );
			
			if( m_Value != m_ValueNext && m_animCoroutine == null )
			{
				BatState	st = SceneBattle.getBatState();
				switch( st )
				{
				case BatState.MoveBlock:
				case BatState.JudgeEraseBlock:
				case BatState.EraseEffect:
				case BatState.FallBlock:
					m_animCoroutine = countAnim_00();
					break;
				case BatState.JudgeCombo:
				case BatState.JudgeSkill:
				case BatState.PlayerActStandby:
				case BatState.PlayerRecover:
				case BatState.PlayerAttack:
				case BatState.EnemyDamage:
				case BatState.CheckDropItem:
				case BatState.CheckEnemyAlive:
				case BatState.EnemyAtk:
					m_animCoroutine = countAnim_02();
					break;
				}

				// 0の場合は瞬時に表示反映
				if( m_ValueNext <= 0 )
				{
					m_animCoroutine = countAnim_01();
				}
				// In a state not listed above with a positive target, m_animCoroutine stays null.
				// Run only logs a warning, and the check repeats next frame.
				Run( m_animCoroutine );
			}
		}
	}
}
