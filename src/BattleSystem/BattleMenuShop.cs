/*
 * Age-confirmation step in front of the core shop. It draws on layer USER_07 over a black
 * background. Tapping the button moves to the core shop; Back returns to the no-money dialog and
 * removes the black background.
 */
namespace BattleSystem
{
	public class BattleMenuShop : MenuSceneBase
	{
		public BattleMenuShop()
		{
		}

		public override void init()
		{
			base.init();

			// レイアウトの読み込み
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuShopConfirmAge", this, 0) as WelteNix.GmObjLayout;
			layout.SetLayerChildAll (WelteNix.GmObjDraw.LAYER.USER_07);
			GameScene.SceneBattle.AddObject (layout);
			GameScene.SceneBattle.SetTouchEnable (true);
			GameScene.SceneBattle.ShowBlackBG ();
		}

		public override void update()
		{
		
		}

		public override void finalize()
		{
			base.finalize ();
			GameScene.SceneBattle.ReleaseObject (layout);
		}

		public void onTapButton( WelteNix.GmObjUIButton button )
		{
			BattleMenuTask.notifyNextMenu( BattleMenuTask.MenuSceneName.ShopCore );
		}

		public void OnBack(WelteNix.GmObjButton button)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.GameOverDialog_NoMoney);
			// The black background is closed only on Back; moving on to ShopCore leaves it shown.
			GameScene.SceneBattle.CloseBlackBG ();
		}

	}
}
