/*
 * Shows a detail popup for one weapon inside a parent layout and forwards button presses. show
 * fills the image path and the name and skill texts, then loads the detail layout with this object
 * and adds it to the parent. close removes the layout, and OnTouch hands the pressed button number
 * to touchCallback.
 */
using System;
using UnityEngine;
using WelteNix;


namespace GameScene
{
	public class WeaponDetail
	{
		//表示文字列
		public string ImageEquipWeponStr = null;
		public string equipNameText = null;
		public string equipSkillText = null;
		
		public string equipSkillCommentText = null;
		//レイアウト 
		private GmObjLayout m_lyt = null;
		private GmObjLayout m_lytParent = null;
		
		public WeaponDetail( GmObjLayout lytParent )
		{
			m_lytParent = lytParent;
			touchCallback = null;
		}
		
		public Action<int> touchCallback{ set; get; }
		
		/// <summary>
		/// 武器詳細画面を表示する
		/// </summary>
		public void show( int weaponID )
		{
			if ( m_lytParent == null ) { return; }
			// Nothing happens while a popup is already open, so close must come first.
			if ( m_lyt != null ) { return; }
			
			//レイアウト読み込み
			GmXMLLayout loader = new GmXMLLayout();
			int iml = GameDocument.Doc.Weapon_GetWeaponImgID( weaponID );
			// The image ID is padded to three digits, so 7 gives weapon_007; item-type weapons add
			// a two-digit suffix from getEvaNo, as in weapon_007_02.
			ImageEquipWeponStr = string.Format("Graphic/Png/menu_ui/deck/weapon/weapon_{0:D3}", iml);
			if(GameDocument.Doc.Weapon_isType( weaponID ) == WEAPON_TYPE.ITEM)
			{
				int evaNo = GameDocument.Doc.getEvaNo();
				ImageEquipWeponStr = string.Format("Graphic/Png/menu_ui/deck/weapon/weapon_{0:D3}_{1:D2}", iml,evaNo);
			}
			// These strings are filled before the layout is loaded with this object passed in.
			equipNameText = GameDocument.Doc.Weapon_GetWeaponName( weaponID );
			equipSkillText = GameDocument.Doc.Weapon_GetWeaponSkillName( weaponID );
			equipSkillCommentText = GameDocument.Doc.Weapon_GetWeaponSkillDetail( weaponID );
			
			m_lyt = loader.LoadFile( "Layout/Shop/LayoutShopWeaponDetail", this ) as GmObjLayout;
			
			//描画レイアウトに追加
			m_lytParent.AddObject( m_lyt );
			
		}
		
		/// <summary>
		/// 武器詳細画面を消去する
		/// </summary>
		public void close()
		{
			if ( m_lytParent == null ) { return; }
			if ( m_lyt == null ) { return; }
			
			m_lytParent.ReleaseObject( m_lyt );
			m_lyt = null;
		}
		
		public void OnTouch( GmObjUIButton touchObj )
		{
	
			if ( touchCallback != null )
			{
				touchCallback( touchObj.no );
			}
		
		}		
	}//public class WeaponDetail
}
