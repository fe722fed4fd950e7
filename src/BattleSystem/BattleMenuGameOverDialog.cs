/*
 * Offers a continue after a lost battle and shows the player's core count. Yes asks the battle
 * scene to connect for a continue. On success the player's HP is refilled and the battle moves to
 * its Save state. No moves to the retire confirmation.
 */
namespace BattleSystem
{
	public class BattleMenuGameOverDialog : MenuSceneBase
	{
		public BattleMenuGameOverDialog()
		{
		}

		public override void init()
		{
			base.init();

			GameScene.SceneBattle.SetTouchEnable(true);

			UnityEngine.Debug.Log("BattleMenuGameOverDialog Init");

			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuGameOverDialog", this, 0) as WelteNix.GmObjLayout;
			
			GameScene.SceneBattle.AddObject( layout );

			int core = GameDocument.Doc.getCore();

			WelteNix.GmObjText objText = layout.FindObject ( "Message3" )	as WelteNix.GmObjText;
			WelteNix.GmObjRichText objRText = layout.FindObject ( "Message4" )	as WelteNix.GmObjRichText;
			objRText.colorR = 0;
			objRText.colorG = 1;
			objRText.colorB = 0;
			// The core count is shown in green. Message3 is then pushed right 10 units per
			// character, so a count of 250 (3 characters) moves it 30.
			objRText.SetText( core.ToString() );

			int sum = objRText.GetText().Length;

			objText.posX = objText.posX + (10 * sum);

		}

		public override void finalize()
		{
			UnityEngine.Debug.Log("BattleMenuGameOverDialog Finalize");
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject( layout );
		}

		public void OnYes(WelteNix.GmObjUIButton touchObj)
		{			
			GameScene.SceneBattle.ConnectContinue(OnWWWSuccess, OnWWWFailure);
		}
		
		public void OnWWWSuccess()
		{
			//HPフル回復
			int HPMax = GameDocument.Doc.BatData_getPlayerHPMax();
			GameDocument.Doc.BatData_setPlayerHP(HPMax);

			// The menu closes before the battle state moves on to Save.
			BattleMenuTask.CloseMenu();
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.Save);
		}
		
		public void OnWWWFailure()
		{
			//通信失敗
			GameScene.SceneBattle.ConnectContinue(OnWWWSuccess, OnWWWFailure);
		}

		public void OnNo(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.GameOverDialog_Confirm);
		}
	}
}
