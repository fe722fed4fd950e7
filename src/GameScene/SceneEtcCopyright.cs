/*
 * Adds nothing to its base, so the screen only gets the shared back-button setup.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcCopyright : SceneEtcBase {
		public SceneEtcCopyright( string name, int groupID ) : base(name,groupID) {
		}
	}
}
