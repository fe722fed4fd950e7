/*
 * Failure counterpart of SceneExCardComplete with the same setup: back button enabled and the
 * current card maximum printed left-aligned at 365, 362.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;
using Common;

namespace GameScene
{
	class SceneExCardFailed : User.Scene
	{
		public SceneExCardFailed(string name, int groupID)
			: base(name, groupID)
		{
		}
		
		public override void OnInit()
		{
			base.OnInit();
			Debug.Log("sceneName : " + name);
			setVisiblePrevButton(true);
			
			LayoutNumber m_Remind = new LayoutNumber();
			m_Remind.type = LayoutNumberBase.NumberType.font_num_015;
			m_Remind.fontAnchor = LayoutNumberBase.FontAnchor.Left;
			m_Remind.buildLyt(layout, 3);
			m_Remind.setPos(365, 362);
			m_Remind.setPri(30);
			m_Remind.setcolor(0.5f, 84f / 255f, 3.5f / 255f);
			m_Remind.setValue(GameDocument.Doc.getCardMax());
			m_Remind.OnUpdate();
		}
	}
}
