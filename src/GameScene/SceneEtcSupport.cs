/*
 * Support menu where button number 1 opens the transfer-password scene and 2 opens the
 * device-change scene. Other numbers cause no scene change.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcSupport : SceneEtcBase 
	{

		string copyText;
		public SceneEtcSupport( string name, int groupID ) : base(name,groupID) {
		}

		public override void OnInit() {
			base.OnInit();
		}

		
		public void onTapButton (GmObjButton touchobj)
		{
			if (touchobj.no == 1)
			{
				nextScene = "SCENE_ETC_SUPPORT_SECRET";		//引継ぎパスワードシーンを開く
			}
			else if (touchobj.no == 2)
			{
				nextScene = "SCENE_ETC_SUPPORT_CHANGE_DEVICE";
			}

		}
		
	}
}
