/*
 * Adds nothing to its base, which only sets up the back button.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcSyouhou : SceneEtcBase {
		public SceneEtcSyouhou( string name, int groupID ) : base( name, groupID ) {
		}
	}
}
