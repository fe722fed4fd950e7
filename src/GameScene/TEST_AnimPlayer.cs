/*
 * A test scene that loads the LayoutSkl test layout and plays its "flash" animation when Z is
 * pressed. The other overrides only call the base class and log.
 */
using UnityEngine;

namespace GameScene
{
	//----------------
	// Animation検証
	internal class TEST_AnimPlayer : User.Scene
	{
		public TEST_AnimPlayer( string name, int groupID )
			: base( name, groupID )
		{
		}
		public override void OnPreInit()
		{
			base.OnPreInit();
			Debug.Log("SceneName " + name);
		}
		//-------------
		// OnInit()
		public override void OnInit() 
		{
			base.OnInit() ;
		}
		//-------------------
		// ゲームの更新処理
		public override void OnUpdate()
		{
			base.OnUpdate();

			// Each Z press loads a new layout instance.
			if( Debug.GetKeyDown( KeyCode.Z ) ){
				// レイアウトを作成
				WelteNix.GmXMLLayout load = new WelteNix.GmXMLLayout();
				WelteNix.GmObjLayout lyt  = load.LoadFile( "Layout/Test/LayoutSkl", this, 0) as WelteNix.GmObjLayout;
				// アニメーションの再生
				lyt.playAnimPlayer( "flash" );
			}
		}
	}
}
