/*
 * Runs a scene that plays the layout's "flash" animation when Z is pressed and, after a fixed
 * count of updates, asks to switch to SCENE_N_QUEST.
 */
using UnityEngine;
using WelteNix;

using User;
namespace GameScene
{
	public class SceneBattleRetireEffect : Scene
	{
		public SceneBattleRetireEffect( string name, int groupID ) : base(name, groupID)
		{
		} 
		private int m_frame = 0;
		
		public override void OnInit()
		{
			base.OnInit();
			m_frame = 0;
		}
		
		//--------------------------------------------------
		public override void OnUpdate()
		{
			base.OnUpdate();

			if( Debug.GetKeyDown( KeyCode.Z ) )
			{
			  	layout.playAnimPlayer( "flash" );
			}
			
			// m_frame is checked before it grows, so the switch is first requested on the 302nd
			// OnUpdate after OnInit, and again on each later one.
			if( this.m_frame > 300 )
			{
				nextScene = "SCENE_N_QUEST";
			}
			m_frame++;
		}
		
		//--------------------------------------------------
		public override void OnRelease()
		{
			base.OnRelease();
		}
	}
}
