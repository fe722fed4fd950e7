/*
 * Runs the weapon shop: a scrollable grid of weapon icons, a detail popup, a purchase confirmation
 * and the purchase request. Touch callbacks from icons and popups only request a state, and
 * OnUpdate applies it at the start of the next frame and runs that state's setup once. Entering
 * the normal state closes both popups, removes the dark backdrop and re-enables touch, while the
 * detail and purchase states dim the screen and disable touch. A successful purchase request
 * refreshes game data and returns to the normal state.
 */
using System.Collections.Generic;
using UnityEngine;
using WelteNix;
using User;

namespace GameScene
{
	/// <summary>
	/// 武器ショップシーン
	/// </summary>
	public class SceneShopWeapon : User.Scene
	{
		//ステート
		private const int STATE_NORMAL			= 0;
		private const int STATE_SHOW_DETAIL		= 1;
		private const int STATE_SHOW_PURCHASE	= 2;
		private const int STATE_BUY				= 3;
		
		//ボタン番号
		private const int BTN_YES				= 1;
		private const int BTN_NO				= 2;
		
		//ポップアップ
		private const int POPUP_NO_NOT_ENOUGH_CORE	= 1;
		/// <summary>
		/// Compared against the button number passed to OnPopupEnded for the not-enough-core popup.
		/// </summary>
		private const int POPUP_BTN_YES				= 65536;
		
		//武器アイコン
		List<LayoutWeaponIcon> m_weaponList = null;
		
		
		//武器詳細
		WeaponDetail m_detail = null;
		//購入確認
		WeaponBuyConfirm m_confirm = null;
		
		GmObjLayoutScroll scroll;
		
		/// <summary>
		/// m_state is the state being run; m_stateNext holds a requested change until OnUpdate
		/// applies it.
		/// </summary>
		int		m_state;
		int		m_stateNext;
		int		m_selectWeaponID;
		int		m_selectWeaponItemID;
		
		/// <summary>
		/// シーンのコンストラクタ
		/// </summary>
		public SceneShopWeapon( string name, int groupID ) : base( name, groupID )
		{
		
		}
		
		/// <summary>
		/// シーン初期化
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			// -1 matches no state, so the first OnUpdate sees a change and runs the normal state's
			// setup.
			m_state = -1;
			m_stateNext = ( STATE_NORMAL );
			m_selectWeaponID = 0;
			
			m_weaponList = new List<LayoutWeaponIcon>();
			
			int max = GameDocument.Doc.Weapon_GetWeaponShopAllCount();
			int num = 0;
			scroll = layout.FindObject( "Scroll" ) as GmObjLayoutScroll;
			
			for( int i = 0; i < max; i++ )
			{
				
				//販売商品ID
				int productID = GameDocument.Doc.Weapon_GetWeaponProductID( i );
				int weaponID =  GameDocument.Doc.Weapon_GetShopWeaponID( productID );
				// A product ID of 0 is skipped and takes no grid slot, since num counts only
				// placed icons.
				if( productID == 0 ) { continue; }
				
				
				
				//スクロール背景作成
				if( (num % 20) == 0 )
				{
					// A 560-pixel background is added every 20 icons, which is four rows of five
					// at 140 pixels each; icon 20 gets its background at y 560.
					int j = num / 20;
					GmObjSprite sprBG = new GmObjSprite( 
						"BG", "Graphic/Png/menu_ui/deck/deck_bg", null, 
						0, scroll.layer, 1, 
						0, j * 560, 0,0, 
						GmObjDraw.ANCHOR.TOP_LEFT, 1, true, 0,0, false, false );
					
					scroll.AddObject( sprBG );
				}
				int itemPrice = GameDocument.Doc.Weapon_GetWeaponPrice( productID );
				
				//カード作成 
				LayoutWeaponIcon weapon = new LayoutWeaponIcon(scroll); 
				
				// Weapons the user already has are shown without a price.
				if(GameDocument.Doc.Weapon_isExist( weaponID ))
				{
					weapon.UsePrice = false;
				}
				weapon.setWeaponID( weaponID );
				weapon.setCore( itemPrice );
				weapon.touchCallback = WeaponIcon_OnTouchCallback;
				
				// Five columns 106 apart and rows 140 apart; icon 7 goes to x 67 + 212 = 279 and y
				// 45 + 140 = 185.
				weapon.setPos( 67 + 106*(num%5), 45 + 140*(num/5) );
				weapon.setItemID( productID );
				weapon.setSize(95,95);
				weapon.buildLyt();
				m_weaponList.Add( weapon );
				num++;
					
			}
			
			// Twelve icons give 12/5 = 2 and a scroll limit of 170 + 280 = 450.
			scroll.scrollMaxY = 170 + 140*(num/5);
			
			m_detail 	= new WeaponDetail( layout );
			m_confirm 	= new WeaponBuyConfirm( layout );
			
			
			//ボタン制御
			m_detail.touchCallback = WeaponDetail_OnTouchCallback;
			m_confirm.touchCallback =  WeaponConfirm_OnTouchCallback;
			
			setVisiblePrevButton( true );
		}
		
		/// <summary>
		/// アイコンのタッチを制御する
		/// </summary>
		private void _setTouchEnableIcon( bool touchEnable )
		{
			foreach( LayoutWeaponIcon icon in m_weaponList )
			{
				icon.setTouchEnable( touchEnable );
			}
		}
		
		/// <summary>
		/// 状態を遷移　次のフレームでステートの変更がある
		/// </summary>
		private void _changeState( int nextstate )
		{
			m_stateNext = nextstate;
		}
		
		/// <summary>
		/// 黒背景生成
		/// </summary>
		private void _createBlackBG()
		
		{
			GmObjSprite objBlack = layout.FindObject( "black" ) as GmObjSprite;
			// The backdrop is created only if none exists, so moving between popup states never
			// stacks two of them.
			if ( objBlack == null )
			{
				//背景黒
				objBlack = new GmObjSprite( "black", "SystemGraphic/PopUp/black_bg", null,
								0, GmObjDraw.LAYER.USER_03, 10,
								320,335, 0, 605, 
								GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.8f, true, 0,0,false,false );
				layout.AddObject( objBlack );
			}
		}


		private void _destroyBlackBG()
		{
			
			GmObjSprite objBlack = layout.FindObject( "black" ) as GmObjSprite;
			if ( objBlack != null )
			{
				layout.ReleaseObject( objBlack );
				objBlack = null;
			}
		}

		/// <summary>
		/// シーンの更新関数
		/// </summary>
		public override void OnUpdate()
		{	
			base.OnUpdate();

			
			bool initFlag = false;
			
			// initFlag is true only on the first frame after a state change, so each case's setup
			// runs once.
			if ( m_state != m_stateNext )
			{
				initFlag = true;
				m_state = m_stateNext;
			}
			
			switch( m_state )
			{
			case STATE_NORMAL:
				if ( initFlag )
				{
					m_detail.close();
					m_confirm.close();
					_destroyBlackBG();
					_setTouchEnableIcon( true );
					m_selectWeaponID = 0;
					m_selectWeaponItemID = 0;
					scroll.touchEnable = true;
				}
				
				break;
			
			case STATE_SHOW_DETAIL:
				if ( initFlag )
				{
					_createBlackBG();
					_setTouchEnableIcon( false );
					m_detail.show( m_selectWeaponID );
					scroll.touchEnable = false;
				}
				break;
			
			case STATE_SHOW_PURCHASE:
				if ( initFlag )
				{
					_createBlackBG();
					_setTouchEnableIcon( false );
					m_confirm.show( m_selectWeaponID, m_selectWeaponItemID );
					scroll.touchEnable = false;
				}
				break;
			case STATE_BUY:
				if ( initFlag )
				{
					// The item ID is queued as the request parameter; the state stays here until
					// OnWWWSuccess requests the normal state.
					int itemID = m_selectWeaponItemID;
					Debug.LogWarning( "購入する武器ID : " + 
							m_selectWeaponID + " アイテムID : " + 
							m_selectWeaponItemID );
					wwwParamList.Add(itemID);
					WWWStart( "WWW/Shop/WWW_GetWeapon", 0, false );
				}
				break;
			}
			
			// Icons and the confirmation popup are updated every frame, in every state.
			for ( int i = 0 ; i < m_weaponList.Count ; i++ ) 
			{
				m_weaponList[i].update();
			}
			
			m_confirm.update();
		}
		
		public override void OnWWWSuccess( int wwwNo )
		{
			base.OnWWWSuccess( wwwNo );
			// Data is refreshed before returning to the normal state, so prices and owned weapons
			// come from the new data.
			GameDocument.Doc.UserData_Update();
			GameDocument.Doc.PlayerDeck_Update();
			GameDocument.Doc.Weapon_Update();
			_changeState( STATE_NORMAL );
		}

		public void WeaponIcon_OnTouchCallback( LayoutWeaponIcon icon )
		{
			_changeState( STATE_SHOW_DETAIL );
			// The selection is written after the change is requested; this still works because the
			// detail state reads it only on the next OnUpdate.
			m_selectWeaponID = icon.weaponID;
			m_selectWeaponItemID = icon.ItemID;
		}
		
		public void WeaponDetail_OnTouchCallback( int selectNo )
		{
			switch( selectNo )
			{
			case BTN_YES: 	
				_changeState( STATE_SHOW_PURCHASE ); 	
				break;
				
			case BTN_NO:	
				_changeState( STATE_NORMAL );	
				break;
			}
			
			// The detail popup closes whatever button was pressed; a number other than yes or no
			// closes it without changing the state.
			m_detail.close();
		}
		
		/// <summary>
		/// 購入確認 
		/// </summary>
		/// <param name="selectNo"></param>
		public void WeaponConfirm_OnTouchCallback( int selectNo )
		{
			switch( selectNo )
			{
			case BTN_YES: 	
				int core = GameDocument.Doc.Weapon_GetWeaponPrice( m_selectWeaponItemID );
				int userCore = GameDocument.Doc.getCore();
				// With too little core, the confirmation stays open and a popup is offered instead
				// of buying; the price is looked up by the product ID held in
				// m_selectWeaponItemID.
				if ( core > userCore )
				{
					PopUpOpen( WelteNix.GmScene.POPUP_TYPE.YES_NO, POPUP_NO_NOT_ENOUGH_CORE, 250,  "", "コアが足りません。\n\n購入しますか？", "" );				 	
				}
				else
				{
				 	_changeState( STATE_BUY ); 	
				}
				break;
				
			case BTN_NO:	
				_changeState( STATE_NORMAL );	
				break;
			}
		}
		
		public override bool OnPopupEnded( int popupNo, GmObjUIButton btn )
		{
			bool ret = base.OnPopupEnded( popupNo, btn );
			
			// Only the yes button of the not-enough-core popup leads to the core shop scene; the
			// base result is returned unchanged.
			if( (popupNo == POPUP_NO_NOT_ENOUGH_CORE) && (btn.no == POPUP_BTN_YES) )
			{
				nextScene = "SCENE_SHOP_CHECKAGE";
			}
			
			
			return ret;
			
		}		
		
	}//public class SceneShopWeapon
}
