/*
 * Runs the weapon-equip deck screen and a separate confirmation scene. SceneDeckWepon reads the
 * equipped weapon in OnPreInit and sets up the paging lights and scroll limits in OnInit. On each
 * OnUpdate it adds one icon through EquipIconList, works out the page from scrollX and sets the
 * arrows. Tapping an owned icon opens a detail layout over a dark sprite, and the static
 * md_dialogOpen flag blocks scrolling, further icon taps and the reset button until it is closed.
 * Equip, remove and reset write the weapon ID to GameDocument and reload this scene. Back and
 * lower-menu taps first compare that ID with the stored user record, and if it differs they send
 * it to the server and finish the move in OnWWWSuccess.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameScene
{
	//--------------------
	// 武器装備シーン
	public class SceneDeckWepon : User.Scene
	{
		#region const define
		/// <summary>
		/// Width in scroll units of one page of icons. Both scrollMaxX and the page number worked
		/// out in UpdatePageNum depend on it.
		/// </summary>
		private const ushort PAGE_WIDTH           = 510;					// スプライトアイコンの間隔
		/// <summary>
		/// Icons per page. The icon count is padded with dummy icons up to a multiple of this.
		/// </summary>
		private const byte   PAGE_ICON_NUM        = 5;						// ページあたりの武器数
		/// <summary>
		/// Popup number for the unequip confirmation, which OnPopupEnded uses to tell it apart from
		/// popup 1.
		/// </summary>
		private const int    RESET_POP_NO         = 61440;					// 装備リセット用PoPNo
		/// <summary>
		/// Spacing between icons: icon n is placed at posX = 102 * n, so icon 5 starts at 510,
		/// exactly one PAGE_WIDTH along.
		/// </summary>
		private const byte 	 ICON_SIZE			  = 102;					// アイコンサイズ
		/// <summary>
		/// Prefix for weapon image paths. The image ID is appended as three digits, and type-1
		/// weapons also get an underscore and the two-digit Eva number, so image 7 with Eva 3 gives
		/// weapon_007_03.
		/// </summary>
		private const string IMAGE_SPRITE		  = "Graphic/Png/menu_ui/deck/weapon/weapon_";	// 武器画
		#endregion
		static float		 gScrollPosX;			// X軸スクロール保存用フィールド
		// ウエポンIMG文字列
		private string		ImageEquipWeponStr;
		private string		equipNameText;
		private string		equipSkillText;
		private string		equipSkillCommentText;

		private int			m_userEvaNo;			// ユーザのeva
		/// <summary>
		/// Weapon equipped when the scene was pre-initialised. Equip and unequip write to
		/// GameDocument and then reload this scene, so this value is read again at that point.
		/// </summary>
		private int			m_weaponID;				// ユーザの装備武器ID
		private WelteNix.GmObjLayoutScroll scroll;	// アイコンスクロール用
		private EquipIconList	scrollEquipIconLyt;	// 武器アイコン画像リスト用
		private EquipPageLight	pageLight;			// 武器アイコンページ数制御用
		/// <summary>
		/// Number of icons created so far. LoadIcon adds one per frame until this reaches
		/// empty_cnt.
		/// </summary>
		private int 		m_loadCount;			// 武器アイコンロード回数
		private int 		m_WeaponAlls;			// 武器の所持数
		/// <summary>
		/// Zero-based index of the last page, so 0 means a single page.
		/// </summary>
		private int 		m_pageMax;				// 武器のページ総数
		/// <summary>
		/// Page currently shown. UpdatePageNum derives it from scrollX and UpdateArrow reads it.
		/// </summary>
		private byte 		PageNo;					// ページ数
		/// <summary>
		/// Total icons to create: owned weapons plus dummy padding.
		/// </summary>
		private int			empty_cnt;				// ダミーカウント数

		//-------------------------------------------
		// 武器詳細画面用
		private WelteNix.GmObjLayout m_detaillyt;
		//-------------------------------------------
		// 武器選択一時保存ID
		private int m_selectWeaponID = 0;				// 厳密には選択していない状態では非選択状態のIDをいれてます
		private string md_ImageEquipWeponStr = null;																					// 武器アイコン文字列
		private string md_equipNameText = null, md_equipSkillText = null, md_equipSkillCommentText = null;								// 装備詳細情報

		//---------------------------
		// 武器画面が開かれているか？
		//---------------------------
		public static bool  md_dialogOpen = false;

		//---------------------------
		// コンストラクタ
		// EN:Constructor
		public SceneDeckWepon( string name, int groupID )
			: base( name, groupID )
		{
			MyDebug.UNUSED_VARIABLE( equipNameText );
			MyDebug.UNUSED_VARIABLE( equipSkillText );
			MyDebug.UNUSED_VARIABLE( equipSkillCommentText );
			MyDebug.UNUSED_VARIABLE( md_ImageEquipWeponStr );
			MyDebug.UNUSED_VARIABLE( md_equipNameText );
			MyDebug.UNUSED_VARIABLE( md_equipSkillText );
			MyDebug.UNUSED_VARIABLE( md_equipSkillCommentText );
		}

		//-----------------
		// 初期化の直前に通知される
		// EN:Is notified immediately before initialization
		public override void OnPreInit() 
		{
			base.OnPreInit() ;
			Debug.Log("sceneName : "+name);

			//  画面遷移時にタッチ出来ないように
			User.Main.SetTouchLower(true);
			m_pageMax = 0;
			
			m_userEvaNo = GameDocument.Doc.getEvaNo();			// まず始めにユーザEvaを取得
			m_weaponID  = GameDocument.Doc.getWeaponID();
			ImageEquipWeponStr     = "Graphic/Texture/common_icon_ch/common_icon_ch_hatenaicon";
			equipNameText          = "なし";
			equipSkillText         = "なし";
			equipSkillCommentText  = "なし";
			//-----------------------------
			// 装備をしていたら表示する
			//-----------------------------
			if( m_weaponID > 0 ) {
				// 画像ID取得
				int wpnImageID 		= GameDocument.Doc.Weapon_GetWeaponImgID( m_weaponID );
				ImageEquipWeponStr	= IMAGE_SPRITE + wpnImageID.ToString( "000" );					// 武器id(3桁)
				Debug.Log( "WeaponID:" + m_weaponID + "   ImgID:" + wpnImageID );
				if( GameDocument.Doc.Weapon_isType(m_weaponID) == 1) {
					ImageEquipWeponStr = ImageEquipWeponStr + "_" + m_userEvaNo.ToString( "00" );	// 機体id(2桁)
				}
				equipNameText		   = GameDocument.Doc.Weapon_GetWeaponName(m_weaponID);
				equipSkillText		   = GameDocument.Doc.Weapon_GetWeaponSkillName(m_weaponID) ;
				equipSkillCommentText  = GameDocument.Doc.Weapon_GetWeaponSkillDetail( m_weaponID);
				Debug.Log( "equipNameText:" + equipNameText + "   equipSkillText:" + equipSkillText + "   equipSkillCommentText:" + equipSkillCommentText );
			}
		}

		//---------------
		// 画面タッチ
		//---------------
		public void OnTouchIcon( EquipIconList.LytIcon icon ) {
			// Icons are wired to this callback only when their weapon ID is non-zero, which
			// SetEquipIcon decides.
			m_selectWeaponID = icon.weaponID;
			// 暗幕作成
			_createBlackBG();
			// 詳細画面表示
			show();
			// ページは開いている
			md_dialogOpen = true;
			// ボタンコントロール
			buttonEnable();
			Debug.Log( "OnTouchIcon is SceneDeckWepon" );
		}
		//-------------
		// OnInit()
		//-------------
		public override void OnInit() 
		{
			User.Scene.gAnchorScene = AnchorScene.DeckWepon;
			base.OnInit() ;

			// 戻るボタンを表示
			setVisiblePrevButton(true);

			// レイアウトパーツ取得（ページングライト）
			WelteNix.GmObjLayout lyt = this.layout ;
				// pageLight keeps the scene layout and adds its light layouts to it.
				pageLight = new EquipPageLight( ref lyt );
			// 武器アイコンスクロールレイアウト
			scroll = (layout.FindObject("Scroll") as WelteNix.GmObjLayoutScroll) ;
			// 武器アイコンレイアウト
			scrollEquipIconLyt = new EquipIconList( scroll );
				// Every owned icon created later copies this callback, so it must be set before
				// LoadIcon runs from OnUpdate.
				scrollEquipIconLyt.onTouch = OnTouchIcon;
			// 武器総数取得
			m_WeaponAlls = GameDocument.Doc.Weapon_GetWeaponCount();
			// Restarts icon loading. Example: with 7 weapons, empty_cnt = (7/5+1)*5 = 10 (three
			// dummies) and m_pageMax = 6/5 = 1. With 10 weapons, empty_cnt is 15. With none,
			// empty_cnt is 5 and m_pageMax = -1/5 = 0, because integer division truncates toward
			// zero.
			m_loadCount = 0;
			// ダミー作成数（PAGE_ICON_NUMの倍数になるように）
			empty_cnt = ( m_WeaponAlls / PAGE_ICON_NUM + 1) * PAGE_ICON_NUM;
			// ページング数設定
			m_pageMax = ( m_WeaponAlls - 1 ) / PAGE_ICON_NUM;
			// Lights are built only when there are two or more pages. With one page, PageNum stays
			// 0 and SetLightVisible loops over nothing.
			if( m_pageMax > 0 ) {
				pageLight.SetEquipPageLight( (byte)m_pageMax, 0 );
			}
			// スクロールの制限を超えない最大値取得（次ページへの矢印を表示する為）
			scroll.scrollMaxX = ( m_pageMax + 1 ) * PAGE_WIDTH ;

			Debug.Log( "PageIconNum : " + PAGE_ICON_NUM + "  weaponCount : " + m_WeaponAlls );
			PageNo = 0;
			scroll.scrollX = 0.0f ;									// データのロード前にここでスクロールを初期化

			// The dialog starts closed, so the reset button depends only on whether a weapon is
			// equipped.
			md_dialogOpen = false;
			buttonEnable();
		}
		//-------------------
		// ゲームの更新処理
		// EN:Game update processing
		public override void OnUpdate() 
		{
			base.OnUpdate() ;

			// 詳細画面を開いている場合はスクロールをタッチ不可に設定
			if( md_dialogOpen == true ) {
				scroll.touchEnable = false;
			} else {
				scroll.touchEnable = true;
			}

			// 左右への矢印表示制御
			UpdatePageNum();
			UpdateArrow();
			
			// IconLayoutのロード
			LoadIcon();

			// 武器無い時は強制移動 dailogOpenを付けないと２つポップアップがあらわれる事がある
			if( GameDocument.Doc.Weapon_GetWeaponCount() <= 0 && false == md_dialogOpen ){
				md_dialogOpen = true;
				// OnPopupEnded handles popup 1: the button coded as YES goes to the weapon shop,
				// and the one coded as NO goes back to the previous scene.
				PopUpOpen( WelteNix.GmScene.POPUP_TYPE.YES_NO,1,340,string.Empty, "武器を１つも所持していません。\n\n武器を購入しますか？",string.Empty) ;
			}
		}
		//-----------------
		// 終了処理
		// EN:End processing
		public override void OnRelease() 
		{
			base.OnRelease() ;
		}

		//-----------------
		// HTTPレスポンス成功＋データ成功
		// EN:HTTP response success + Data success
		public override void OnWWWSuccess( int wwwNo )
		{
			base.OnWWWSuccess( wwwNo ) ;
			// Re-enables the lower-menu touch and the back button that connectWeaponChange
			// disabled before sending the request.
			User.Main.SetTouchLower(true);
			setTouchEnablePrevButton(true);
			// 構造体のデータ更新
			GameDocument.Doc.UserData_Update() ;
			Debug.Log( "wwwNo : " + wwwNo );
			// wwwNo is the ConnectNo passed to connectWeaponChange: 2 from the back button, or
			// 1000 plus the menu index from the lower menu. So 1003 resumes a tap on menu button
			// 3.
			switch(wwwNo){
			case 2: nextScene = "SCENE_DECK" ; break;				// 戻る

			// Calls the base version directly. This class's override would run checkWeaponChange
			// again instead of moving on.
			case 1000: base.OnTapLowerMenuButton( 0 ); 	break;		// 装備画面
			case 1001: base.OnTapLowerMenuButton( 1 ); 	break;		// 料理画面
			case 1002: base.OnTapLowerMenuButton( 2 ); 	break;		// マップ画面
			case 1003: base.OnTapLowerMenuButton( 3 ); 	break;		// 出撃画面
			case 1004: base.OnTapLowerMenuButton( 4 ); 	break;		// ショップ画面
			case 1005: base.OnTapLowerMenuButton( 5 ); 	break;		// メニュー画面
			default: break;
			}
		}

		//-----------------
		// HTTPレスポンス失敗
		// EN:HTTP response failure
		public override void OnWWWFailure( int wwwNo, int errNo ) 
		{
			base.OnWWWFailure( wwwNo, errNo ) ;
			User.Main.SetTouchLower(true);
			setTouchEnablePrevButton(true);
		}

		#region アイコンの制御
		//-----------------------------
		// アイコンレイアウトをロード
		private void LoadIcon()
		{
			// ダミーまで出力が行われたら抜ける
			if( m_loadCount >= empty_cnt )	{ return; }

			// 武器IDを所持状態の配列番号で取得
			int weaponID = GameDocument.Doc.Weapon_GetHaveWeaponID( m_loadCount );
			if( m_loadCount < m_WeaponAlls ) {
				// 所持しているなら
				scrollEquipIconLyt.SetEquipIcon( weaponID );
			} else {
				// 所持していないならダミー
				scrollEquipIconLyt.SetEquipIcon( 0 );
			}
			m_loadCount++;
		}
		#endregion

		#region サーバ通信関連
		//------------------------------
		// 武器が変更されているかチェック
		private bool checkWeaponChange() {
			// Stays 0 when no user record exists for USER_ID.
			int no = 0;
			int cnt = GameDocument.Doc.getWeaponID();
			// Compares the weapon ID held in GameDocument, which the equip actions change, with
			// the one in the local user_data_table record.
			User.SQLiteModule.UserDB.user_data_data i_userdt = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
			if (i_userdt != null) {
				no = i_userdt.WeaponID;
			}
			// 通信で取得した武器と武器レイヤーの武器が違っていたら trueを返す
			if( no == cnt ) {
				return false;
			}
			return true;
		}
		//----------------------
		// サーバへ接続 武器変更
		private void connectWeaponChange( int ConnectNo ) {
			int change_wpnid = GameDocument.Doc.getWeaponID();
			User.Main.SetTouchLower(false);
			setTouchEnablePrevButton(false);
			// An unequipped state (ID 0) is sent to the server as -1.
			if( 0 == change_wpnid ) {
				change_wpnid = -1;
			}
			wwwParamList.Add( change_wpnid );
			// The result arrives in OnWWWSuccess or OnWWWFailure, with ConnectNo passed as wwwNo.
			WWWStart("WWW/Deck/WWW_WeaponSetting", ConnectNo, false);
		}
		#endregion

		#region ページング制御
		//-----------------
		// ページ更新
		private void UpdatePageNum()
		{
			byte pageNoCalc = 0;	// 計算用
			// 0以下の場合はスクロールコンポーネント内で移動しているだけなので変更無し。
			if( scroll.scrollX >= 96.0f  ) {			// 2P目に移るには96pixelはみ出す必要がある
				float offsetScrollX = scroll.scrollX - 96.0f;	// １ページにつき、96pixel動くそれ以下なら計算しないように96pixel減算
				// Example: scrollX 96 gives page 1, and scrollX 700 gives 604/510 + 1 = 2.18,
				// truncated to page 2. Below 96 the page stays 0.
				pageNoCalc =  (byte)((offsetScrollX / (float)PAGE_WIDTH ) + 1.0f);	// さらにページを一つ開く用、処理で１プラスしておく
			}
			if( PageNo == pageNoCalc ) {return;}							// 前のページと変わっていなければ計算結果を反映しない
			PageNo = pageNoCalc;											// ページ数更新
			// Lights are redrawn only when the computed page actually changes.
			pageLight.SetLightVisible( pageNoCalc );						// ページに合わせたライト表示
		}
		//---------------------
		// 矢印表示
		private void UpdateArrow()
		{
			// Both arrows are looked up by name on every frame.
			WelteNix.GmObjSprite arrowLeft  = (layout.FindObject("arrow_left") as WelteNix.GmObjSprite) ;
			WelteNix.GmObjSprite arrowRight = (layout.FindObject("arrow_right") as WelteNix.GmObjSprite) ;
			// 01ページ目
			if( PageNo == 0 ){
				arrowLeft.visible = false;
				// The first-page branch is tested first, so with m_pageMax 0 neither arrow is ever
				// shown.
				if( m_pageMax >= 1 ){	arrowRight.visible = true; }
				else {					arrowRight.visible = false; }
			// 最大ページ
			} else if( PageNo == m_pageMax ) {
				if(  m_pageMax >= 1 ){	arrowLeft.visible  = true; }
				else {					arrowLeft.visible  = false; }
				arrowRight.visible = false;
			} else {
				arrowLeft.visible  = true;
				arrowRight.visible = true;
			}
		}
		#endregion
		
		#region 装備解除ボタン
		//------------------------------
		// レセットボタンの挙動
		public void OnTapResetButton( WelteNix.GmObjUIButton touchObj ){
			Debug.Log( "OnTapResetButton" );
			// Touch stays locked until OnPopupEnded handles RESET_POP_NO.
			User.Main.SetTouchLower(false);
			setTouchEnablePrevButton(false);
			PopUpOpen( WelteNix.GmScene.POPUP_TYPE.YES_NO, RESET_POP_NO, 300, "装備の解除", "装備している武器を外します\n\nよろしいですか？", string.Empty );
		}
		//--------------------------
		// 装備カードボタン（無しと装備してない）状態.
		private void buttonEnable() {
			WelteNix.GmObjSprite resetBtn = ( layout.FindObject("resetBtn") as WelteNix.GmObjSprite );
			// The button is disabled while the detail view is open or nothing is equipped.
			// Disabling also darkens the sprite to a quarter of its colour.
			if( ( md_dialogOpen == true ) || ( m_weaponID == 0 ) ) {						// カードを開いた場合もしくは武器無し装備の場合
				resetBtn.touchEnable = false;				// ボタン無効
				resetBtn.colorR      = 0.25f;
				resetBtn.colorG      = 0.25f;
				resetBtn.colorB      = 0.25f;
			} else {
				resetBtn.touchEnable = true;				// ボタン有効
			}
		}
		#endregion
		
		#region 戻るボタン
		//----------------------------------
		// 戻るボタン押されたら
		public override void OnTapBackButton( WelteNix.GmObjButton touchObj )
		{
			Debug.Log( "OnTapBackButton:" + touchObj.name );
			// If the weapon in memory differs from the stored record, the scene change waits for
			// the server reply, and OnWWWSuccess case 2 then sets SCENE_DECK.
			if( checkWeaponChange() ) {
				// 変更があったので、通信で戻る
				connectWeaponChange( 2 );
				return;
			}
			nextScene = "SCENE_DECK" ;
			md_dialogOpen = false;
			buttonEnable();
		}
		#endregion
		
		#region 下部ボタンの動作
		//-------------------
		// 下部ボタン押されたら
		public override void OnTapLowerMenuButton( int NextNo ) {
			// Same deferral as the back button, but with ConnectNo 1000 + NextNo so that
			// OnWWWSuccess knows which menu button to resume.
			if( checkWeaponChange() ) {
				// 変更があったので、通信でシーン遷移をする
				connectWeaponChange( 1000 + NextNo );
				return;
			}																
			base.OnTapLowerMenuButton(NextNo);
		}
		#endregion

		#region ポップアップ動作
		//--------------
		// ポップアップ
		public override bool OnPopupEnded( int popupNo, WelteNix.GmObjUIButton btn )
		{
			bool ret = base.OnPopupEnded( popupNo, btn );
			// 装備解除ボタンを押された時のポップアップ
			if( popupNo == RESET_POP_NO ) {
				User.Main.SetTouchLower(true);
				setTouchEnablePrevButton(true);
				// Button 65537 returns without changes, matching the branch logged as NO for popup
				// 1. Any other button unequips the weapon.
				if( btn.no == 65537 ) {
					return ret;
				}
				GameDocument.Doc.setWeaponID( 0 );
				// 矢印を非表示にして画面を再読み込み
				WelteNix.GmObjSprite arrowLeft  = ( layout.FindObject("arrow_left") as WelteNix.GmObjSprite );
				WelteNix.GmObjSprite arrowRight = ( layout.FindObject("arrow_right") as WelteNix.GmObjSprite );
				arrowLeft.visible = false;
				arrowRight.visible = false;
				// Reloading this scene makes OnPreInit re-read the weapon ID and rebuilds the
				// icons without the equipped mark.
				nextScene = "SCENE_DECK_WEPON" ;
			}
			// Popup 1 is the no-weapon popup opened from OnUpdate.
			if(popupNo ==1){
				if(btn.no == 65536 ){
					Debug.Log("YESが押された");
					nextScene="SCENE_SHOP_WEAPON";
				}else if(btn.no == 65537){
					Debug.Log("NOが押された");
					prevSceneChange();
				}
			}
			return ret;
		}
		#endregion

		//-----------------
		// 詳細画面表示
		private void show() 
		{
			// The detail values are reset to placeholders before being filled from
			// m_selectWeaponID, so an ID of 0 shows only the placeholders.
			m_detaillyt = null;
			// 武器アイコン画像リンク
			md_ImageEquipWeponStr     = "Graphic/Texture/common_icon_ch/common_icon_ch_hatenaicon";
			md_equipNameText          = "なし";
			md_equipSkillText         = "なし";
			md_equipSkillCommentText  = "なし";
			//-----------------------------
			// 装備をしていたら表示する
			//-----------------------------
			if( m_selectWeaponID > 0 ) {
				// 画像ID取得
				int wpnImageID = GameDocument.Doc.Weapon_GetWeaponImgID( m_selectWeaponID );
				md_ImageEquipWeponStr	   = IMAGE_SPRITE + wpnImageID.ToString( "000" );						//武器id(3桁)
				md_equipNameText		   = GameDocument.Doc.Weapon_GetWeaponName(m_selectWeaponID);
				if( GameDocument.Doc.Weapon_isType(m_selectWeaponID) == 1) {
					md_ImageEquipWeponStr  = md_ImageEquipWeponStr + "_" + m_userEvaNo.ToString( "00" );	//機体id(2桁)
				}
				md_equipSkillText		   = GameDocument.Doc.Weapon_GetWeaponSkillName(m_selectWeaponID) ;
				md_equipSkillCommentText   = GameDocument.Doc.Weapon_GetWeaponSkillDetail( m_selectWeaponID);
			}
			
			// 武器アイコン詳細情報表示用レイアウト生成
			WelteNix.GmXMLLayout load = new WelteNix.GmXMLLayout();
			// Each call loads a new detail layout into the scene layout. OnTapReverseButton only
			// hides it.
			m_detaillyt = load.LoadFile("Layout/Deck/LayoutWeponCheck", this, 0) as WelteNix.GmObjLayout;
			layout.AddObject( m_detaillyt );
			// ボタン切り替え用
			WelteNix.GmObjLayout lytBtn = null;
			string loadBtnLyt ="Layout/Deck/LayoutWeponCheck_ButtonSet";
			// When the selected weapon is the equipped one, the remove button set is loaded
			// instead of the set button set.
			if( m_weaponID ==  m_selectWeaponID ){
				loadBtnLyt = "Layout/Deck/LayoutWeponCheck_ButtonRemove";
			}
			lytBtn = load.LoadFile( loadBtnLyt, this, 0) as WelteNix.GmObjLayout;
			m_detaillyt.AddObject( lytBtn );
		}
		//--------------------
		// 装備ボタン押下時処理
		public void OnTapEquipButton( WelteNix.GmObjUIButton touchObj )
		{
			Debug.Log( "OnTapEquipButton" );
			GameDocument.Doc.setWeaponID( m_selectWeaponID );
			// 装備中の武器を選んだ場合は解除
			if( m_weaponID == m_selectWeaponID ) {
				GameDocument.Doc.setWeaponID( 0 );
			}
			// Reloading the scene rebuilds the icons and re-reads m_weaponID for the new equip
			// state.
			nextScene = "SCENE_DECK_WEPON" ;
		}
		//------------------
		// 戻るボタン押下時
		public void OnTapReverseButton( WelteNix.GmObjUIButton touchObj )
		{
			Debug.Log( "OnTapReverseButton" );
			// 暗転の解除
			_destroyBlackBG();
			// 装備情報を非表示
			m_detaillyt.visible = false;
			// ページ閉じた
			md_dialogOpen = false;
			// The reset button comes back only if a weapon was equipped when the scene loaded.
			buttonEnable();
		}
		//----------------
		// 暗幕の作成
		private void _createBlackBG()
		{
			WelteNix.GmObjSprite black = (layout.FindObject("black") as WelteNix.GmObjSprite) ;
			// An existing "black" sprite is reused, so opening the view repeatedly keeps a single
			// backdrop.
			if( black == null ) {
				// 暗幕作成
				black = new WelteNix.GmObjSprite("black", "SystemGraphic/PopUp/black_bg", null, 0, WelteNix.GmObjDraw.LAYER.USER_03, 10, 320f, 335f, 0f, 605f, WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.8f, true, 0f, 0f, false, false );
				layout.AddObject(black);
			}
		}
		//--------------------
		// 暗幕の解除
		private void _destroyBlackBG()
		{	
			WelteNix.GmObjSprite black = (layout.FindObject("black") as WelteNix.GmObjSprite) ;
			if( black != null ) {
				layout.ReleaseObject( black );
				black = null;
			}
		}
		
		//-----------------------
		// 武器アイコンのデータ
		public class EquipIconList {
			private WelteNix.GmObjLayoutScroll	m_scroll;		// アイコンを並べるスクロール
			private List<LytIcon>				m_iconList;		// 作成済みアイコン
			public System.Action<LytIcon>		onTouch;		// アイコンタッチ時の通知先
			//----------------------
			// コンストラクタ
			public EquipIconList( WelteNix.GmObjLayoutScroll scrollLyt ) {
				m_scroll   = scrollLyt;
				m_iconList = new List<LytIcon>();
				onTouch    = null;
			}
			//----------------------
			// アイコンを追加（0はダミー）
			public void SetEquipIcon( int weaponID ) {
				// icon.no is the list index, which sets both the icon's x position and its button
				// number.
				LytIcon icon  = new LytIcon( m_scroll );
				icon.no       = m_iconList.Count;
				icon.weaponID = weaponID;
				icon.buildLyt();
				// Dummy icons (ID 0) get no callback, so tapping them does nothing.
				if( weaponID != 0 ) {
					icon.onTouch = onTouch;
				}
				m_iconList.Add( icon );
			}
			//----------------------
			// 武器の装備スプライト
			public class LytIcon {
				// レイアウト詳細
				private string ImageSpriteStr;
				private bool   m_isEquip;
				private WelteNix.GmObjLayout m_lytParent;
				private WelteNix.GmObjLayout m_lyt;
				public LytIcon( WelteNix.GmObjLayout lytParent ) {
					m_lytParent = lytParent;
					m_lyt       = null;
					m_isEquip = false;
					onTouch = null;
				}
				public int weaponID { get; set; }
				public int no { get; set; }
				public System.Action<LytIcon> onTouch { get; set; }
				//-------------------------
				// アイコンのレイアウト作成
				public void buildLyt() {
					int wpnImageID				= GameDocument.Doc.Weapon_GetWeaponImgID( weaponID );
					ImageSpriteStr				= IMAGE_SPRITE + wpnImageID.ToString( "000" );						//武器id(3桁)
					if( GameDocument.Doc.Weapon_isType(weaponID) == 1){
						ImageSpriteStr  = ImageSpriteStr + "_" + GameDocument.Doc.getEvaNo().ToString( "00" );		// 機体ついてるなら機体数値情報付与
					}
					WelteNix.GmXMLLayout load		= new WelteNix.GmXMLLayout();
					m_lyt							= load.LoadFile( "Layout/Deck/LayoutWeponIcon", this, 0 ) as WelteNix.GmObjLayout;
					WelteNix.GmObjButton icon		= ( m_lyt.FindObject("equipIcon2") as WelteNix.GmObjButton );
					// Example: icon 7 sits at 7 * 102 = 714.
					m_lyt.posX						= (float)( ICON_SIZE * no );
					// Appending the index makes each button's name unique.
					icon.name = icon.name + "[" + no + "]";
					icon.no							= no;
					m_isEquip 						= false;
					// Compares with GameDocument's current weapon, so only the equipped icon is
					// darkened and shows the nowequip sprite.
					if( ( weaponID != 0) && ( GameDocument.Doc.getWeaponID() == weaponID ) ) {
						Debug.Log ("weaponID : " + weaponID);
						m_isEquip = true;
					}
					if( m_isEquip == true ) {
						icon.colorR					= 0.25f;
						icon.colorG					= 0.25f;
						icon.colorB					= 0.25f;
						WelteNix.GmObjSprite nowequip = ( m_lyt.FindObject("nowequip") as WelteNix.GmObjSprite );
						nowequip.visible			= true;
					}
					m_lytParent.AddObject( m_lyt );
					// Children take the scroll's layer so the icons are drawn with the scroll.
					m_lyt.SetLayerChildAll( m_lytParent.layer );
				}
				//------------------------------------
				// 選択肢のボタンが押されたときの処理
				public void OnTapEquipIconButton( WelteNix.GmObjButton touchObj ) {
					// Taps are ignored while the shared static flag says the detail view is open.
					if( false == SceneDeckWepon.md_dialogOpen ) {
						Debug.Log( "OnTapEquipIconButton:" + touchObj.name + " touchObj.no:" + touchObj.no );
						if( onTouch != null ) { onTouch( this ); }
					}
				}
			}
		}
		//------------------------
		// ページングライトクラス
		public class EquipPageLight {
			private const byte LIGHT_SIZE = 32;
			private WelteNix.GmObjLayout layout ;
			private byte PageNum ;			// ページライト数
			/// <summary>
			/// 255 means no page is lit yet, so the first SetLightVisible call for any page from 0
			/// to 254 redraws.
			/// </summary>
			private byte PageNo = 255;		// 現在のページ
			//----------------------
			// コンストラクタ
			// 引数 :	WelteNix.GmObjLayout lyt	lytパーツのデータ
			public EquipPageLight( ref WelteNix.GmObjLayout lyt ) {
				layout = lyt;
			}
			//-----------------------------------------------
			// ライトを作成
			// 引数 :	byte no 	ページ数
			//			byte page	現在のページ
			public void SetEquipPageLight( byte no, byte page ) {
				// no is the last page index, so the number of lights is no + 1.
				PageNum = (byte)( no + 1 );
				WelteNix.GmXMLLayout load = new WelteNix.GmXMLLayout();
				for (ushort i = 0; i < PageNum ; i++) {
					WelteNix.GmObjLayout lytlight  = load.LoadFile( "Layout/Deck/LayoutWeponLight" , null, 0) as WelteNix.GmObjLayout;
					lytlight.name = lytlight.name + i.ToString();										// ライト毎の名前を作る
					// Centres the row on x = 320. With 3 lights the offset is 2*32/2 = 32, giving
					// 288, 320 and 352; with 2 lights the positions are 304 and 336.
					lytlight.posX = (float)(320 + ( i * LIGHT_SIZE )) - ( ( PageNum -1 ) * LIGHT_SIZE / 2 );	// ここでX軸の位置(番号からの計算）
					lytlight.posY = 525.0f;																	// Y軸の位置
					layout.AddObject( lytlight );
				}
				// Page 0 is lit as soon as the lights are built.
				SetLightVisible( 0 );
			}
			//---------------------
			// ページングライト表示
			// 引数 :	byte no	ページ数
			public void SetLightVisible( byte no ) {
				if( PageNo == no ) {return;}	// 前回と同じだったら帰る
				for (int i = 0; i < PageNum; i++) {
					// Lights are found as WeponLight plus the index. This matches only if the
					// loaded layout's own name is WeponLight, since SetEquipPageLight appends the
					// index to that name.
					string lightno   = "WeponLight"+i.ToString();
					WelteNix.GmObjLayout lyt  = (layout.FindObject( lightno ) as WelteNix.GmObjLayout);
					WelteNix.GmObjSprite light = ( lyt.FindObject( "pageLightOn" ) as WelteNix.GmObjSprite);
					// Exactly one light is on: the one at the requested page, or none if no is
					// past the last light.
					if( i == no ) {
						light.visible = true;
					} else {
						light.visible = false;
					}
				}
				PageNo = no;
			}
			//---------------------
			// 終了処理
			public void OnRelease() {
				if( layout != null ) {
					layout.OnRelease() ;
				}
				layout = null;
				PageNum = 0;
				// Resetting to 255 makes the next SetLightVisible call redraw.
				PageNo  = 255;
			}
		}
	}
	//--------------------
	// 再度確認用シーン
	public class SceneDeckWeponCheck : User.Scene
	{
		/// <summary>
		/// Static so that notifySelectWeapon can set it before this scene is constructed. OnPreInit
		/// reads it.
		/// </summary>
		private static int	gSelectWeaponID ;
		private int	m_userEvaNo;				// ユーザのeva
		private int m_userWeaponID;				// ユーザの装備武器ID
		// ウエポンIMG文字列
		private string		ImageEquipWeponStr;
		private string		equipNameText;
		private string		equipSkillText;
		private string		equipSkillCommentText;
		//---------------------------
		// コンストラクタ
		// EN:Constructor
		public SceneDeckWeponCheck( string name, int groupID )
			: base( name, groupID )
		{
			MyDebug.UNUSED_VARIABLE( equipNameText );
			MyDebug.UNUSED_VARIABLE( equipSkillText );
			MyDebug.UNUSED_VARIABLE( equipSkillCommentText );
		}
		//------------------------
		// 次画面で使用する武器ID
		public static void notifySelectWeapon( int weaponID ) {
			SceneDeckWeponCheck.gSelectWeaponID = weaponID;
		}
		//-----------------
		// 初期化の直前に通知される
		// EN:Is notified immediately before initialization
		public override void OnPreInit() 
		{
			base.OnPreInit() ;
			Debug.Log("sceneName : "+name);
			// Read before the selected weapon so that OnInit can choose between the Set and Remove
			// button sets.
			m_userWeaponID = GameDocument.Doc.getWeaponID() ;
			int wpnImageID 		= GameDocument.Doc.Weapon_GetWeaponImgID( SceneDeckWeponCheck.gSelectWeaponID );
			ImageEquipWeponStr	= "Graphic/Png/menu_ui/deck/weapon/weapon_" + wpnImageID.ToString( "000" );					// 武器id(3桁)
			if( GameDocument.Doc.Weapon_isType(SceneDeckWeponCheck.gSelectWeaponID) == 1) {
				// m_userEvaNo is assigned only for type-1 weapons, the only case where it is
				// appended to the image path.
				m_userEvaNo 	  = GameDocument.Doc.getEvaNo();
				ImageEquipWeponStr = ImageEquipWeponStr + "_" + m_userEvaNo.ToString( "00" );	// 機体id(2桁)
			}
			equipNameText		   = GameDocument.Doc.Weapon_GetWeaponName(SceneDeckWeponCheck.gSelectWeaponID);
			equipSkillText		   = GameDocument.Doc.Weapon_GetWeaponSkillName(SceneDeckWeponCheck.gSelectWeaponID) ;
			equipSkillCommentText  = GameDocument.Doc.Weapon_GetWeaponSkillDetail( SceneDeckWeponCheck.gSelectWeaponID);
			User.Main.SetVisibleLower(true);
			User.Main.SetVisibleUpper(true);
			User.Main.SetTouchLower(false);
		}
		public override void OnInit() 
		{
			base.OnInit() ;
			User.Scene.gAnchorScene = AnchorScene.DeckWeponCheck;
			//--------------------------
			// 再確認の場合は暗転はない
			//--------------------------
			WelteNix.GmXMLLayout load = new WelteNix.GmXMLLayout();
			WelteNix.GmObjLayout btnLyt = null;
			string loadLyt ="Layout/Deck/LayoutWeponCheck_ButtonSet";
			// Same Set/Remove choice as SceneDeckWepon.show.
			if( m_userWeaponID == SceneDeckWeponCheck.gSelectWeaponID ) {
				loadLyt = "Layout/Deck/LayoutWeponCheck_ButtonRemove";
			}
			btnLyt = load.LoadFile( loadLyt, this, 0) as WelteNix.GmObjLayout;
			layout.AddObject( btnLyt );
			setVisiblePrevButton(true);
		}
		//--------------------
		// 装備ボタン押下時処理
		public void OnTapEquipButton( WelteNix.GmObjUIButton touchObj )
		{
			Debug.Log( "OnTapEquipButton" );
			GameDocument.Doc.setWeaponID( SceneDeckWeponCheck.gSelectWeaponID );
			// Same toggle as SceneDeckWepon: picking the weapon already equipped writes 0.
			if( m_userWeaponID ==  SceneDeckWeponCheck.gSelectWeaponID ) {
				GameDocument.Doc.setWeaponID( 0 );
			}
			nextScene = "SCENE_DECK_WEPON" ;
		}
		//------------------
		// 戻るボタン押下時
		public void OnTapReverseButton( WelteNix.GmObjUIButton touchObj )
		{
			Debug.Log( "OnTapReverseButton" );
			// 装備画面へ戻る
			prevSceneChange();
		}
		//----------------------------------
		// 下部ボタンは設定はしてない。
		public override void OnTapLowerMenuButton( int NextNo ) {}
	}
}
