/*
 * Shows a purchase confirmation for one weapon inside a parent layout and reports button presses
 * back. show loads the layout, adds a fixed-size weapon icon and fills the price and held-core
 * texts. OnTouch passes the pressed button number to touchCallback, and close removes the layout.
 */
using System;
using UnityEngine;
using WelteNix;


namespace GameScene
{
	public class WeaponBuyConfirm
	{
		string WeaponName;
		
		//表示文字列
		public int Price{ set; get; }
		//レイアウト
		private GmObjLayout m_lytParent = null;
		private GmObjLayout m_lyt = null;
		
		LayoutWeaponIcon m_icon = null;
		
		public WeaponBuyConfirm( GmObjLayout lytParent )
		{
			MyDebug.UNUSED_VARIABLE( WeaponName );
			m_lytParent = lytParent;
			m_lyt = null;
			touchCallback = null;
			Price = 1;
		}
		
		public Action<int> touchCallback{ set; get; }
		
		public void show( int weaponID, int itemID )
		{
			if ( m_lytParent == null ) { return; }
			// Returns while already showing, so close must run before another show takes effect.
			if ( m_lyt != null ) { return; }

			WeaponName = GameDocument.Doc.Weapon_GetWeaponName( weaponID );
			Price = GameDocument.Doc.Weapon_GetWeaponPrice( itemID );
			
			
			//レイアウト読み込み
			GmXMLLayout loader = new GmXMLLayout();
			m_lyt = loader.LoadFile( "Layout/Shop/LayoutShopWeaponConfirm", this ) as GmObjLayout;
			
			//描画レイアウトに追加
			m_lytParent.AddObject( m_lyt );
			
			//アイコンを設定する
			m_icon = new LayoutWeaponIcon( m_lyt );
			m_icon.UsePrice = false;
			m_icon.setWeaponID( weaponID );
			m_icon.setTouchEnable( false );
			m_icon.buildLyt();
			m_icon.setSize( 149, 149 );
			m_icon.setPos( 250,150 );
			
			GmObjText	ObjPrice 	 	= m_lyt.FindObject("Text1") as GmObjText;
			GmObjText	ObjPriceNum  	= m_lyt.FindObject("Price") as GmObjText;
			GmObjText	ObjUserCoreNum  = m_lyt.FindObject("UserCoreNum") as GmObjText;
			// Each text is looked up by name and skipped if the layout lacks it.
			if ( ObjPriceNum != null )
			{
				ObjPriceNum.SetText(Price+"個");
			}
			
			if ( ObjUserCoreNum != null )
			{
				int core = GameDocument.Doc.getCore();
				
				ObjUserCoreNum.SetText(""+core);
				
				// The held-core number turns red when the price exceeds it, for example a price of
				// 300 against 250 held.
				if ( Price > core )
				{
					ObjUserCoreNum.colorR = 1.0f;
					ObjUserCoreNum.colorG =  0;
					ObjUserCoreNum.colorB =  0;
				}
			}
			GmObjText	Myhave  = m_lyt.FindObject("Text3") as GmObjText;
			GmObjText	Mycore  = m_lyt.FindObject("Text4") as GmObjText;
			if( Myhave != null )
			{
				Myhave.colorR = 1.0f;
				Myhave.colorG = 168.0f/255.0f;
				Myhave.colorB =  0;
			}
			if( Mycore != null )
			{
				Mycore.colorR = 204.0f/255.0f;;
				Mycore.colorG = 1.0f;
				Mycore.colorB =  0;
			}
			
		}
		
		public void update()
		{
			// The icon created in show is updated each frame while it exists.
			if ( m_icon != null ) { m_icon.update() ; }
		}
		
		public void OnTouch( GmObjUIButton touchObj )
		{
			Debug.LogWarning("OnTouch");
			
			if ( touchCallback != null )
			{
				// Passes the button's number on; the shop compares it with its yes and no
				// constants.
				touchCallback( touchObj.no );
			}
		
		}

		public void close()
		{
			if ( m_lytParent == null ) { return; }
			if ( m_lyt == null ) { return; }
			
			m_lytParent.ReleaseObject( m_lyt );
			m_lyt = null;
		}
		
	}//public class WeaponBuyConfirm
}
