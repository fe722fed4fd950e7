//
//  SceneNewGetCard
//
using UnityEngine;
using WelteNix;
using User;

namespace GameScene
{
	/// <summary>
	/// Shows the new-card flash animation once, keeps the lower layout locked while it plays, and
	/// then switches to the quest result scene.
	/// </summary>
	internal class SceneNewGetCard : Scene
	{
		private Common.Utility.GlitterEffect m_flash;
		private float	m_frame;
		//----------------------
		//コンストラクタです
		public SceneNewGetCard( string name, int groupID ) : base(name, groupID)
		{
		}

		//----------------------
		//初期化前処理
		public override void OnPreInit()
		{
			base.OnPreInit();
			Debug.Log("SceneName " + this.name);
		}


		//----------------------
		//初期化処理
		public override void OnInit()
		{
			base.OnInit();
			m_frame = 0;
			
			// The glitter effect is attached to the "flash" element here and advanced once per
			// frame in OnUpdate.
			m_flash = new Common.Utility.GlitterEffect(9,false);
			m_flash.buildlyt(layout,"flash");

			//タイトルオフ
			setVisibleTitle(false);
			
			layout.ActionChildAll(0,delegate(GmObject obj) {
					GmObjSprite spr = obj as GmObjSprite;
					if(spr != null){
						spr.sizeWidth*=1.0f;
						spr.sizeHeight*=1.0f;
					}
				});
			
			//下レイアウトのタッチをロック
			User.Main.getLytLower().touchEnable = false;
		}


		//----------------------
		//ゲーム本体の処理
		public override void OnUpdate()
		{
			base.OnUpdate();

			// m_frame acts only as a one-shot flag, so the animation is started on the first
			// update alone and OnAnimEnd is registered as its end callback.
			if(m_frame == 0){
				layout.playAnimPlayer("newget_flash", OnAnimEnd);
				m_frame++;
			}
			m_flash.OnUpdate();
			
		}
		public void OnAnimEnd(string name){
			// Touch on the lower layout was disabled in OnInit and is given back only here, once
			// the animation has finished.
			User.Main.getLytLower().touchEnable = true;

			nextScene = "SCENE_QUEST_RESULT";
		}	
	}
}
