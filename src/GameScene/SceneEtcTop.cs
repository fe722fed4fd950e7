using UnityEngine;
using WelteNix;

namespace GameScene {
	/// <summary>
	/// Top Etc menu. It uses menu fade listeners for both directions and hides the scroll and
	/// object 12 unless the debug menu is enabled. Popup 2 asks whether to re-fetch game data.
	/// Choosing the button numbered 65536 there zeroes the stored server-app and asset versions, in
	/// memory and in PlayerPrefs, and then calls check_dataReload. The same button on popup 1 goes
	/// to the title scene with a white fade.
	/// </summary>
	public class SceneEtcTop : User.Scene {
		public SceneEtcTop(string name,int groupID) : base( name, groupID ){
		}
		public override void OnPreInit(){
			base.OnPreInit ();
			fadeInListener = new User.MenuUIFadeListener();
			fadeOutListener = new User.MenuUIFadeListener();
		}
		public override void OnInit (){
			base.OnInit ();
			if(GmMain.debugFlag_DebugMenuEnable==false){
					GmObjLayoutScroll scr_0 = layout.FindObject<GmObjLayoutScroll>("Scroll");
					GmObjUIButton but_0 = layout.FindObject<GmObjUIButton>( 12 );
					// Setting scrollMaxY to 0 stops the list from scrolling.
					scr_0.scrollMaxY = 0;
					but_0.visible = false;
			}
		}
		private void OnTapTitleBack(GmObjUIButton touchObj){
			Application.OpenURL("http://feedback.example/index.php?mmmsid=app&actype=page&page_id=report_list&category=app_store");
		}
		
		public void OnTapDataReload(GmObjUIButton touchObj) {
			PopUpOpen( GmScene.POPUP_TYPE.YES_NO, 2, 340, string.Empty, "\n\nゲームデータの再取得を行いますか？", string.Empty );
		}
		public void OnTapNotice(GmObjUIButton touchObj) 
		{
			AdBannerObserver.ShowWebView("http://notice.example/pb_info/index_android.html");
		}
		
		public override bool OnPopupEnded( int popupNo, GmObjUIButton btn ) {
			bool ret = base.OnPopupEnded( popupNo, btn );
			if ( popupNo == 1 && btn.no == 65536 ) {
				// Overrides the menu fade set in OnPreInit for this transition only.
				fadeOutListener = GmMain.GetWhiteFadeListener(); 
				Debug.Log("YESが押された");
				nextScene = "SCENE_TITLE";
			}
			if ( popupNo == 2 && btn.no == 65536 ) {
				// The versions are zeroed and saved before check_dataReload runs.
				WelteNix.GmDefine.CURRENT_SERVER_APP_VERSION = 0;
				WelteNix.GmDefine.ASSET_VERSION = 0;
				PlayerPrefs.SetInt( "server_app_version" , 0);
				PlayerPrefs.SetInt( "asset_version" , 0);
				PlayerPrefs.Save();
				check_dataReload();
			}
			return ret;
		}
	}
}
