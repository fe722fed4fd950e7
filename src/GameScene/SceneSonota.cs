/*
 * A scene with no behaviour of its own beyond the base Scene initialisation.
 */
using UnityEngine;
using User;
using WelteNix;

namespace GameScene
{
	/// <summary>
	/// その他シーン.
	/// </summary>
	class SceneSonota : Scene
    {
		public SceneSonota(string name, int groupID)
		    : base(name, groupID)
	    {
		}

	    public override void OnInit()
	    {
		    base.OnInit();
	    }
    }
}
