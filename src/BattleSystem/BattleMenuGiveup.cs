/*
 * Asks whether to give up the mission from the battle menu. Yes moves the battle to MissionRetire
 * and No returns to the home menu. Touch input is enabled before the base init runs.
 */
namespace BattleSystem
{
	public class BattleMenuGiveup : MenuSceneBase
	{
		public BattleMenuGiveup()
		{
		}

		public override void init()
		{
			GameScene.SceneBattle.SetTouchEnable(true);
			base.init();

			UnityEngine.Debug.Log("BattleMenuGiveup Init");

			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuGiveup", this, 0) as WelteNix.GmObjLayout;

			GameScene.SceneBattle.AddObject (layout);

		}
		
		public override void finalize()
		{
			UnityEngine.Debug.Log ("BattleMenuGiveup Finalize");

			base.finalize ();
			GameScene.SceneBattle.ReleaseObject( layout );
		}

		public void OnYes(WelteNix.GmObjUIButton touchObj)
		{
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.MissionRetire);
		}

		public void OnNo(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.HomeMenu);
		}
	}
}
