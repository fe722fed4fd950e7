/*
 * Test scene that replays the layout's "flash" animation every 200 frames while updating a glitter
 * effect built on "B_glit", and restarts itself when X is pressed.
 */
namespace GameScene
{
	using User;

	class TEST_FirstClearAnim : User.Scene
	{
		float m_frame;

		private Common.Utility.GlitterEffect blue = new Common.Utility.GlitterEffect(20, false);

		public TEST_FirstClearAnim(string name, int groupID) : base(name, groupID)
		{
		}

		public override void OnPreInit ()
		{
			base.OnPreInit ();
		}


		public override void OnInit()
		{
			base.OnInit();
			m_frame = 0;
			UnityEngine.Debug.Log("SceneName " + this.name);

			blue.buildlyt( this.layout, "B_glit" );
		}
		/// <summary>
		/// ゲームの更新処理
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			//Xキーでこのシーンをやり直す
			if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.X ) ){
				this.nextScene = "TEST_FIRSTCLEAR_ANIM";
			}
			if (m_frame == 0) {
				layout.playAnimPlayer ("flash");
			}

			blue.OnUpdate();

			m_frame += WelteNix.GmDefine.deltaframe;
			// m_frame returns to 0 once it reaches 200, so the next update plays the flash again.
			// With deltaframe 1 that happens every 200 updates.
			if (m_frame >= 200) {
				m_frame = 0;
			}
		}
	}

}
