/*
 * Energy recovery screen. Button 1 sends the stamina recovery request if the core count read at
 * init is above zero, and otherwise sets nextScene to SCENE_RECOVER_FAILED. A successful request
 * refreshes user data and leads to SCENE_RECOVER_COMPLETE.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;
using Common;

namespace GameScene
{
	class SceneShopRecover : User.Scene
	{
		private int m_core;
		
		public SceneShopRecover(string name, int groupID)
			: base(name, groupID)
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			
			m_core = GameDocument.Doc.getCore();
			
			Debug.Log("sceneName : " + name);
			setVisiblePrevButton(true);
		}

		public void onTapButton(GmObjUIButton touchObj)
		{
			switch (touchObj.no)
			{
				case 1:
					if (m_core > 0)
						WWWStart("WWW/Shop/WWW_StaminaRecovery", 0);
					else
						nextScene = "SCENE_RECOVER_FAILED";
					break;
				default:
					break;
			}
		}
		
		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
			
			nextScene = "SCENE_RECOVER_COMPLETE";
			GameDocument.Doc.UserData_Update();
			
		}
		
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			// Pressing Z, checked through Debug.GetKeyDown, forces the failed scene.
			if (Debug.GetKeyDown(KeyCode.Z)) {
				nextScene = "SCENE_RECOVER_FAILED";
			}
		}
	}
}
