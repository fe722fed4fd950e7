/*
 * Shop menu that shows an ad banner while open and sends its numbered buttons to the shop
 * sub-scenes. Buttons 1 and 2 always move on. Buttons 3, 4 and 5 first check energy, card maximum
 * and friend maximum, and show an OK popup instead of leaving when the value is already at its
 * limit.
 */
using UnityEngine;
using Common;
using Common.Utility;
using GameScene;
using WelteNix;
using User;

namespace GameScene
{
	class SceneShop : User.Scene
	{
		public SceneShop(string name, int groupID)
			: base(name, groupID)
		{
		}
		
		public override void OnPreInit()
		{
			base.OnPreInit();
			fadeInListener = new MenuUIFadeListener();
			fadeOutListener = new MenuUIFadeListener();
		}
		
		// 解放処理
		public override void OnRelease()
		{
			base.OnRelease();
			
			AdBannerObserver.HideBanner();
		}
		
		public override void OnInit()
		{
			base.OnInit();

			AdBannerObserver.ShowBanner(150);
			
			Debug.Log("sceneName : " + name);

		// On iOS, the button numbered 2, which leads to SCENE_SHOP_WEAPON, is hidden.
		if (GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS) {
			GmObjUIButton btnWeapon
					= layout.FindObject<GmObjUIButton>(2);
			
			btnWeapon.visible = false;
		}
			
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
		}

		public void onTapButton(GmObjUIButton touchObj) {
			switch (touchObj.no) {
			case 1:
				nextScene = "SCENE_SHOP_CHECKAGE";
				break;
			case 2:
				nextScene = "SCENE_SHOP_WEAPON";
				break;
			case 3:
				int recoverable = GameDocument.Doc.getEnergy();
				int recoverMax = GameDocument.Doc.getEnergyMax();
				// Example: energy 50 of 50 shows the popup and stays on this screen, while 49 of
				// 50 goes to SCENE_SHOP_RECOVER.
				if (recoverable >= recoverMax) {
					PopUpOpen (GmScene.POPUP_TYPE.OK, 1, 340,
					          string.Empty, "エナジーは満タンです", string.Empty
					          );
					return;
				}
				nextScene = "SCENE_SHOP_RECOVER";
				break;
			case 4:
				if(GameDocument.Doc.getCardMax() >= 300){
					PopUpOpen (GmScene.POPUP_TYPE.OK, 1, 340,
					          string.Empty, 
					           "これ以上最大数を増やすことは\n\n" +
					           "できません", 
					           string.Empty);
					break;
				}
				nextScene = "SCENE_SHOP_EXCARD";
				break;
			case 5:
				if(GameDocument.Doc.getFriendCntMax() >= 100){
					PopUpOpen (GmScene.POPUP_TYPE.OK, 1, 340,
					          string.Empty, 
					           "これ以上最大数を増やすことは\n\n" +
					           "できません", 
					           string.Empty);
					break;
				}
				nextScene = "SCENE_SHOP_EXFRIEND";
				break;
			}
		}

	}
}
