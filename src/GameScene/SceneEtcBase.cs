/*
 * Shared base for the Etc screens: its init shows the previous-screen button and logs the scene
 * name as a warning.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcBase : User.Scene {
		public SceneEtcBase( string name, int groupID ) : base(name,groupID) {
		}
		
		public override void OnInit() {
			base.OnInit();
			setVisiblePrevButton( true );
			Debug.LogWarning(name);
		}
	}
}
