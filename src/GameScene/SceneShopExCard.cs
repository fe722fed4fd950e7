/*
 * Card-limit expansion screen. It shows the current card maximum, and button 1 sends the card
 * expansion request if the core count read at init is above zero; otherwise it sets nextScene to
 * SCENE_EXCARD_FAILED. A successful request refreshes user data and moves to
 * SCENE_EXCARD_COMPLETE.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;
using Common;

namespace GameScene
{
	class SceneShopExCard : User.Scene
	{
		private int m_core;
		
		public SceneShopExCard(string name, int groupID)
			: base(name, groupID)
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			
			// The core count is read once here, so changes made while this screen is open are not
			// seen by onTapButton.
			m_core = GameDocument.Doc.getCore();
			
			LayoutNumber m_Remind = new LayoutNumber();
			m_Remind.type = LayoutNumberBase.NumberType.font_num_015;
			m_Remind.fontAnchor = LayoutNumberBase.FontAnchor.Left;
			m_Remind.buildLyt(layout, 3);
			m_Remind.setPos(365, 362);
			m_Remind.setPri(30);
			m_Remind.setcolor(0.5f, 84f / 255f, 3.5f / 255f);
			m_Remind.setValue(GameDocument.Doc.getCardMax());
			m_Remind.OnUpdate();
			
			Debug.Log("sceneName : " + name);

			setVisiblePrevButton(true);
		}
		
		public void onTapButton(GmObjUIButton touchObj)
		{
			switch (touchObj.no)
			{
				case 1:
					if (m_core > 0)
						WWWStart("WWW/Shop/WWW_CardMaxExpansion", 0);
					else
						nextScene = "SCENE_EXCARD_FAILED";

					break;

				default:
					break;
			}
		}

		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);

			GameDocument.Doc.UserData_Update();
			
			nextScene = "SCENE_EXCARD_COMPLETE";
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if (Debug.GetKeyDown(KeyCode.Z)) {
				nextScene = "SCENE_EXCARD_FAILED";
			}
		}
	}
}
