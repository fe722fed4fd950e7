/*
 * Shows the details of the equipped weapon. init reads the weapon id and fills the image path,
 * name and skill texts into public fields before loading the layout with this object. It then adds
 * a dark backdrop sprite to the layout and adds the layout to the battle scene.
 */
namespace BattleSystem
{
	public class BattleMenuWeaponDetail : MenuSceneBase
	{
		
		WelteNix.GmObjSprite m_black;
 
		public string ImageEquipWeponStr;// 武器画像URL
		public int m_weaponID;// 武器ID
		public string equipNameText;// 武器名
		public string equipSkillText;// 武器スキル名
		public string equipSkillCommentText;// 武器スキル説明

		public BattleMenuWeaponDetail()
		{
		}
		
		public override void init()
		{
			base.init();


			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			m_weaponID = GameDocument.Doc.getWeaponID();

			// With no weapon (id 0 or below), init returns early and layout stays null, so the
			// base fi and fo report done immediately.
			if(m_weaponID <= 0)
			{
				return;
			}

			int imgid = GameDocument.Doc.Weapon_GetWeaponImgID (m_weaponID);
				
			// An image id of 7 gives a path ending in weapon_007.
			ImageEquipWeponStr = string.Format( "Graphic/Png/menu_ui/deck/weapon/weapon_{0:D3}", imgid );
			
			// Type 1 weapons get a two-digit suffix, so number 2 gives weapon_007_02.
			if (GameDocument.Doc.Weapon_isType(m_weaponID) == 1) {
				int evaNo = GameDocument.Doc.getEvaNo();
				ImageEquipWeponStr = string.Format( ImageEquipWeponStr + "_{0:D2}", evaNo );
			}
			
			equipNameText = GameDocument.Doc.Weapon_GetWeaponName(m_weaponID);
			equipSkillText = GameDocument.Doc.Weapon_GetWeaponSkillName(m_weaponID);
			equipSkillCommentText = GameDocument.Doc.Weapon_GetWeaponSkillDetail(m_weaponID);
			
			layout = loader.LoadFile("Layout/Etc/LayoutEtcCollectionWeaponDetail", this, 0) as WelteNix.GmObjLayout;			

			
			
			//レイアウトが暗幕なくて暗いのでここで足す
			m_black = new WelteNix.GmObjSprite("black", "SystemGraphic/PopUp/black_bg", null,
			                                   0, layout.layer, 1, 320, 480, 0, 0,
			                                   WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,
			                                   0.75f, true, 0, 0, false, false);
			layout.AddObject(m_black);
			
			GameScene.SceneBattle.AddObject(layout);
		}
		
		public override void finalize()
		{
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject(layout);
		}

		public void OnBack(WelteNix.GmObjUIButton touchObj)
		{
			// Back closes the whole menu instead of moving to another menu.
			BattleMenuTask.CloseMenu ();
		}
	}
}
