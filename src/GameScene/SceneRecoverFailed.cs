/*
 * Screen for a failed energy recovery, set up the same way: it logs its name and enables the back
 * button.
 */
using UnityEngine;
using User;
using Common.Utility;
using WelteNix;
using Common;

namespace GameScene
{
	class SceneRecoverFailed : User.Scene
	{
		public SceneRecoverFailed(string name, int groupID)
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
