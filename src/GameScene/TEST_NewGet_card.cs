/*
 * Test scene for the new-card flash effect: it hides the title, builds a glitter effect on the
 * flash object, and replays the newget_flash animation each time its frame counter wraps.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;

/// <summary>
/// TEST ポップアップ演出シーン
/// </summary>
namespace GameScene
{
	class TEST_NewGet_card : User.Scene
	{
		float m_frame;
		GlitterEffect flash = new GlitterEffect(9);
		
		// コンストラクタ
		public TEST_NewGet_card(string name, int groupID)
			: base(name, groupID)
		{
		}
		
		public override void OnPreInit()
		{
			base.OnPreInit();
			Debug.Log("SceneName " + name);
		}
		
		public override void OnInit()
		{
			base.OnInit();
			m_frame = 0;
			flash.buildlyt(layout, "flash");
			// タイトルを隠す
			setVisibleTitle(false);
			layout.ActionChildAll(0, (GmObject obj) => {
				GmObjSprite sp = obj as GmObjSprite;
				if (sp != null) {
					sp.sizeWidth *= 1.0f;
					sp.sizeHeight *= 1.0f;
				}
			});
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if (Debug.GetKeyDown(KeyCode.X)) {
			}
			
			if(m_frame == 0){
				layout.playAnimPlayer("newget_flash");
			}
			m_frame += GmDefine.deltaframe;
			// The counter advances by deltaframe and returns to 0 once it reaches 195, so the
			// animation restarts about every 195 frames.
			if(m_frame >= 195){
				m_frame = 0;
			}
			flash.OnUpdate();
			
		}
	}
}
