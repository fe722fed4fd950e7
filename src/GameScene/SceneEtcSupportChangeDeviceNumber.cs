/*
 * Lets the user copy two values through AdBannerObserver.CopyText: one button copies
 * GmDefine.USER_SECRET_ID as it is, the other copies USER_CUSTOM_ID converted with ToString.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene
{
	public class SceneEtcSupportChangeDeviceNumber : SceneEtcBase
    {
		private string copyText;

        public SceneEtcSupportChangeDeviceNumber(string name, int groupID) : base(name, groupID) {}

		public override void OnInit()
		{
            base.OnInit();

		}

		// コピーされました.
		private void OnTapCopyButton(GmObjUIButton button)
		{	
			string text = GmDefine.USER_SECRET_ID;
			AdBannerObserver.CopyText(text);
		}

		// コピーされました.
		private void OnTapCopyButton2(GmObjUIButton button)
		{	
			string text = GmDefine.USER_CUSTOM_ID.ToString();
			AdBannerObserver.CopyText(text);
		}
	}
}
