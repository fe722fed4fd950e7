/*
 * Takes a transfer code from ID1 and a user ID from ID2, rejects either one when empty with an OK
 * popup, and otherwise asks for confirmation in popup 3. Confirming sends both texts as request
 * 200. When that request succeeds, the upper and lower layouts are hidden and the scene returns to
 * the logo.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;


namespace GameScene
{
	public class SceneEtcSupportChangeDeviceInput : SceneEtcBase
    {
		private string copyText;

        public SceneEtcSupportChangeDeviceInput(string name, int groupID) : base(name, groupID) {}

		public override void OnInit()
		{
            base.OnInit();

			GmObjEditText t1 = this.layout.FindObject("ID1") as GmObjEditText;
			GmObjEditText t2 = this.layout.FindObject("ID2") as GmObjEditText;

			// Both fields become editable here, and later handlers look them up again by name
			// instead of keeping references.
			t1.mIsForEdit = true;
			t2.mIsForEdit = true;
		}

		// ボタンイベント.
		private void OnTapButton(GmObjUIButton button)
		{	
			GmObjEditText t1 = this.layout.FindObject("ID1") as GmObjEditText;
			GmObjEditText t2 = this.layout.FindObject("ID2") as GmObjEditText;

			// 入力チェック
			if(t1.GetText().Length <= 0)
			{
				PopUpOpen(GmScene.POPUP_TYPE.OK, 10, 340, string.Empty, "\n\n"+"引継ぎコードが入力されていません。"+"", string.Empty
			          );
				return;
			}
			// 入力チェック
			if(t2.GetText().Length <= 0)
			{
				PopUpOpen(GmScene.POPUP_TYPE.OK, 11, 340, string.Empty, "\n\n"+"あなたのIDが入力されていません。"+"", string.Empty
				     );
				return;
			}
			
			// Nothing is sent here; the request starts only from OnPopupEnded once this popup is
			// answered.
			PopUpOpen (GmScene.POPUP_TYPE.YES_NO, 3, 480, string.Empty,
			           "データの引き継ぎを行いますか？\n\n"+
			           "移行作業は、必ず通信状態が良好な\n"+
			           "状態で行って下さい。\n\n"+
			           "※移行が完了すると、古い端末の\n"+
			           "ゲームデータは初期化されますので\n"+
			           "ご注意ください。\n\n"+
			           "※下記の「はい」ボタンを押下すると\n"+
			           "引き継ぎコード発行、引き継ぎコード\n"+
			           "入力画面の全ての内容に同意したと\n"+
			           "みなします。\n\n"+
			           "※引継ぎが完了するとタイトル\n"+
			           "画面に戻ります。", string.Empty
			           );
		}

		// WWW通信成功
		public override void OnWWWSuccess(int wwwNo)
		{
			// Touch on the lower layout is turned back on before the base handler runs, for every
			// request number.
			User.Main.getLytLower().touchEnable = true;

			base.OnWWWSuccess(wwwNo);

			// 成功.
			if(wwwNo == 200)
			{
				User.Main.SetVisibleUpper(false); //←上部を非表示
				User.Main.SetVisibleLower(false); //←アイコン等も非表示
				this.nextScene = "SCENE_LOGO";	// ←トップに戻る。
			}
		}

		//WWW通信失敗
		public override void OnWWWFailure(int wwwNo, int errNo)
		{
			base.OnWWWFailure(wwwNo, errNo);

			User.Main.getLytLower().touchEnable = true;
		}

		// ポップアップ終了.
		public override bool OnPopupEnded(int popupNo, GmObjUIButton btn)
		{
			bool isInput = base.OnPopupEnded(popupNo, btn);
			// Only the button numbered 65536 on popup 3 starts the request, and the base result is
			// returned either way.
			if(popupNo == 3 && btn.no == 65536)
			{
				GmObjEditText t1 = this.layout.FindObject("ID1") as GmObjEditText;
				GmObjEditText t2 = this.layout.FindObject("ID2") as GmObjEditText;

				this.wwwParamList.Add (t1.GetText());
				this.wwwParamList.Add (t2.GetText());
				this.WWWStart("WWW/Etc/WWW_ChangeDeviceInput", 200, false);
			}
			return isInput;
		}
	}
}
