/*
 * Shows a tappable icon for the equipped weapon that opens the weapon detail menu. init builds the
 * icon path from the weapon's image id and adds the icon to the scene. With no weapon (id 0) the
 * task deactivates and creates no icon, which update, finalize and setTouchEnable check for.
 */
using UnityEngine;

using WelteNix;
using GameScene;
using static GameDocument;

namespace BattleSystem {
// 武器のアイコンを表示している
public class WeaponIconUI : Task.BattleTask
{
	public const float	IconPosX = 50;		// 表示位置Ｘ
	public const float	IconPosY = 320-125;		// 表示位置Ｙ
	
	int m_weaponID;
	GmObjButton	m_icon;
	
	public WeaponIconUI() : base() {
	}
	
	public override void init() {
		
		string baseName = "Graphic/Png/menu_ui/deck/weapon/weapon_";
		m_weaponID = Doc.getWeaponID();
		if (m_weaponID == 0) {
			isActive = false;
			return;
		}
		
		int id = Doc.Weapon_GetWeaponImgID(m_weaponID);
		// Image id 7 gives the suffix 007; for a weapon of type 1, a getEvaNo of 3 then adds _03.
		baseName = string.Format(baseName + "{0:D3}", id);
		
		// フィルター武器
		if (Doc.Weapon_isType(m_weaponID) == 1) {
			int fil = Doc.getEvaNo();
			baseName = string.Format(baseName + "_{0:D2}", fil);
		}
		
		// When tapped, the button calls OnTapWeapon on this task by name.
		m_icon = new GmObjButton
			(
				"__weaponicon__"	//フレーム
				, baseName	//フレーム名
				, null
				, 0
				, SceneBattle.getSceneLayout().layer
				, 6				, 0				, 0		, 0		, 0
				, GmObjDraw.ANCHOR.TEXTURE_OFFSET, 1.0f, true, this, "OnTapWeapon", null,null,null
				, 0, 0, false
			);
		
		m_icon.posX = IconPosX;
		m_icon.posY = IconPosY;
		
		// Only the width is halved.
		m_icon.scaleX = 0.5f;
		
		SceneBattle.AddObject(m_icon);
	}
	
	public override void update() {
		if (m_icon == null) {
			return;
		}
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	public override void finalize(){
		if (m_icon == null) {
			return;
		}
		
		SceneBattle.ReleaseObject(m_icon);
	}
	
	public void OnTapWeapon(GmObjButton touchObj) {
		if (BattleMenuTask.isMenuMode()) return;	// メニューモードの場合は関係ない
		BattleMenuTask.OpenWeaponDetail();
	}
	
	public void setTouchEnable(bool touchEnable) {
		if (m_icon == null) {
			return;
		}
		m_icon.touchEnable = touchEnable;
	}
	
}

}
