/*
 * Shows the player's current event points as a layout number on a scene with its title hidden,
 * redraws that number each frame, and returns to the previous scene when tapped back.
 */
using UnityEngine;

namespace GameScene
{
	public class SceneEventCheck :  User.Scene
	{
		private Common.LayoutNumber user_point;
		
		public SceneEventCheck(string name,int groupID) : base(name,groupID)
		{
		}
		
		public override void OnInit()
		{
			base.OnInit ();

			Debug.Log("sceneName : " + name);
			
			this.setVisibleTitle(false);
			
			// Read only once, here, so the shown number stays at its value from scene start.
			int ANM_POINT2 = GameDocument.Doc.getEventPoint();
			
			//現在のイベントポイント
			user_point =new Common.LayoutNumber();
			user_point.type =Common.LayoutNumberBase.NumberType.font_num_031;
			user_point.buildLyt(this.layout,10);
			user_point.setPri(20);
			user_point.setPos(435,183);
			user_point.marginRate = 0.9f;
			user_point.setValue( ANM_POINT2 );
			user_point.visible = true;
			user_point.OnUpdate();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// user_point is created in OnInit, so OnInit must run before this.
			user_point.OnUpdate();
		}
		
		public override void OnRelease ()
		{
			base.OnRelease();
		}
		
		public void OnTapCheckBack(WelteNix.GmObject touchObj)
		{
			this.prevSceneChange();
		}
	}
}
