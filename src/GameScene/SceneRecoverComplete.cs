/*
 * Result screen after energy recovery succeeds; it logs its scene name and shows the back button.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;
using Common;

namespace GameScene
{
	class SceneRecoverComplete : User.Scene
	{
		public SceneRecoverComplete(string name, int groupID)
			: base(name, groupID)
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			Debug.Log("sceneName : " + name);
			setVisiblePrevButton(true);
		}
	}

}
