/*
 * Age check step before buying cores: whichever numbered button is tapped, nextScene becomes
 * SCENE_GETCORE; init only logs the name and enables the back button.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;

namespace GameScene
{
	class SceneShopCheckAge : User.Scene
	{
		public SceneShopCheckAge(string name, int groupID)
			: base(name, groupID)
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			Debug.Log("sceneName : " + name);
			
			setVisiblePrevButton(true);
		}

		public void onTapButton(GmObjUIButton touchObj) {
			switch (touchObj.no) {
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			}
			nextScene = "SCENE_GETCORE";
		}
	}
}
