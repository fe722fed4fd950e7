/*
 * Shown when the player has no cores to continue. It offers the core shop or giving up. While it
 * is open, it checks the core count on every update and switches to the continue dialog as soon as
 * any cores are held.
 */
namespace BattleSystem
{
	public class BattleMenuGameOverDialog_NoMoney : MenuSceneBase
	{
		public BattleMenuGameOverDialog_NoMoney()
		{
		}

		public override void init()
		{
			GameScene.SceneBattle.SetTouchEnable(true);
			base.init();

			UnityEngine.Debug.Log("BattleMenuGameOverDialog_NoMoney Init");

			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuGameOverDialog_NoMoney", this, 0) as WelteNix.GmObjLayout;
			
			GameScene.SceneBattle.AddObject( layout );
		}

		public override void finalize()
		{
			// Touch is disabled on close; GameOverDialog and the confirm dialog turn it back on in
			// their init.
			GameScene.SceneBattle.SetTouchEnable(false);

			UnityEngine.Debug.Log("BattleMenuGameOverDialog_NoMoney Finalize");
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject( layout );
		}

		public override void update()
		{
			base.update();

			//ショップで体力購入時のみコア所持してるか
			if(GameDocument.Doc.getCore() > 0)
			{
				BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.GameOverDialog);
			}
		}

		public void OnGetCore(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.Shop);
		}

		public void OnGiveup(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.GameOverDialog_Confirm);
		}
	}
}
