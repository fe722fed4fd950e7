/*
 * Terms screen that replaces the layout's agree button with a close button at the same position.
 * The new button calls OnTapCLOSE by name on this scene and plays a sound when tapped. OnTapCLOSE
 * returns to the previous scene.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcTermsofuse : SceneEtcBase {
	
		
		public SceneEtcTermsofuse( string name, int groupID ) : base(name,groupID) {
		}
		
		public override void OnInit() {
			base.OnInit();

			GmObjUIButton button = layout.FindObject( "agree_button" ) as GmObjUIButton;
			// The position is read before hiding the original button so the close button takes its
			// place.
			float x = button.posX;
			float y = button.posY;

			button.visible = false;

			// The handler is given as the method name "OnTapCLOSE" on this object.
			GmObjUIButton button_1 = new GmObjUIButton(
				"CLOSE",								// ボタン名
				"Graphic/Prefab/common/sys_closebtn",	// ファイルパス
				null,									// ユーザーデータ
				0,										// ユーザーデータ
				layout.layer,							// レイヤー
				100,									// テクスチャのアニメ番号
				x, y,									// 座標
				0, 0,									// サイズ
				GmObjDraw.ANCHOR.TEXTURE_OFFSET	,		// 標準のタッチサイズ使用
				1f,										// この値にスケールを合せる
				true,									// 初期表示状態
				this, "OnTapCLOSE", 
				null, null, null, 0, 0,					// 文字
				false								// 生成時の当たり判定
			);
			layout.AddObject( button_1 );
			button_1.tapEventPlaySound = new GmObjSound("CLOSE","Audio/se_sys/A5_01013",null,false,GmObjSound.SOUND_TYPE.SE,false);
		}
		
		 public void OnTapCLOSE(GmObjUIButton touchObj) {
			prevSceneChange();
		}
	}
  
}
