/*
 * Scene whose init, update and release do nothing beyond the base User.Scene behaviour.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;
using Common;

namespace GameScene
{
	public class SceneSkelton:User.Scene
	{
		public SceneSkelton(string name, int groupID)
			: base(name, groupID)
		{
		}

		public override void OnInit()
		{
			base.OnInit();

		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		// 解放処理
		public override void OnRelease()
		{
			base.OnRelease();
		}
	}
}
