/*
 * My page scene that makes the upper and lower main UI visible before init and otherwise only runs
 * the base scene behaviour.
 */
using UnityEngine;

namespace GameScene
{
	public class SceneMyPage : User.Scene
	{
		public SceneMyPage (string name, int groupID) : base (name, groupID)
		{
		}
		
		public override void OnPreInit ()
		{
			base.OnPreInit ();
			Debug.Log ("sceneName : " + name);
			
			User.Main.SetVisibleLower (true);
			User.Main.SetVisibleUpper (true);
	
		}
		

		// 初期処理
		public override void OnInit ()
		{
			base.OnInit ();
	
		}
		
		public override void OnUpdate ()
		{
			base.OnUpdate ();
		}
		
	}
}
