/*
 * Asks the player to confirm retiring after declining a continue. Yes sends the battle to
 * MissionRetire. No returns to the continue dialog, so these two menus lead back and forth until
 * one path is chosen.
 */
namespace BattleSystem
{
	public class BattleMenuGameOverDialog_Confirm : MenuSceneBase
	{
		public BattleMenuGameOverDialog_Confirm()
		{
		}
		
		public override void init()
		{
			GameScene.SceneBattle.SetTouchEnable(true);
			base.init();
			
			UnityEngine.Debug.Log("BattleMenuGameOverDialog_Confirm Init");
			
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuGameOverDialog_Confirm", this, 0) as WelteNix.GmObjLayout;			
			GameScene.SceneBattle.AddObject( layout );
		}
		
		public override void finalize()
		{
			UnityEngine.Debug.Log("BattleMenuGameOverDialog_Confirm Finalize");
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject( layout );
		}
		
		public void OnYes(WelteNix.GmObjUIButton touchObj)
		{
			//リタイヤ
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.MissionRetire);
		}
		
		public void OnNo(WelteNix.GmObjUIButton touchObj)
		{
			// Going back runs GameOverDialog's init again, which reloads its layout and core
			// count.
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.GameOverDialog);
		}
	}
}
