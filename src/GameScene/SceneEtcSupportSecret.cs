/*
 * Shows the transfer code by formatting the Text object's own text with GmDefine.USER_SECRET_ID,
 * keeps that same string for the copy button, and opens a mail through AndroidAPI for the inquiry
 * button.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene
{
	public class SceneEtcSupportSecret : SceneEtcBase
    {
		private string copyText;

        public SceneEtcSupportSecret(string name, int groupID) : base(name, groupID) {}

		public override void OnInit()
		{
            base.OnInit();

			// リッチテキストに引き継ぎコードの表示.
			GmObjText text = this.layout.FindObject("Text") as GmObjText;
			string numberText = GmDefine.USER_SECRET_ID;

			string format = string.Empty;

			// When the code is shorter than nine characters, format stays string.Empty, so the
			// text is cleared and the copy button copies that value.
			if (numberText.Length >= 9) {
				numberText = numberText.Insert(numberText.Length-3, string.Empty);
				numberText = numberText.Insert(numberText.Length-7, string.Empty);
				format = string.Format(text.GetText(), numberText);	
			}

			text.SetText(format);
			copyText = format;
		}

		private void OnTapToiawase(GmObjUIButton button)
		{			
			// お問い合わせメール起動
			AndroidAPI.Intent.SendMail();
		}

		// コピーされました.
		private void OnTapCopy(WelteNix.GmObjUIButton button)
		{
			string text = this.copyText;
			AdBannerObserver.CopyText(text);
		}
		
	}
}
