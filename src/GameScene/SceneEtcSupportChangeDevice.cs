/*
 * Routes taps on the device-change support screen: button 1 leads to the number scene, button 2 to
 * the code input scene, and other numbers leave nextScene unchanged.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene
{
	public class SceneEtcSupportChangeDevice : SceneEtcBase
    {
		private string copyText;

        public SceneEtcSupportChangeDevice(string name, int groupID) : base(name, groupID) {}

		public override void OnInit()
		{
            base.OnInit();
		}

		// ボタンイベント.
		public void onTapButton(GmObjButton touchobj)
		{
			if (touchobj.no == 1) {
				nextScene = "SCENE_ETC_SUPPORT_CHANGE_DEVICE_NUMBER";
			}
			else if (touchobj.no == 2) {
				nextScene = "SCENE_ETC_SUPPORT_CHANGE_DEVICE_INPUT";
			}
		}

	}

}
