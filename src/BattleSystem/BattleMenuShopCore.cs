/*
 * Lists purchasable core packs in a vertical scroll and opens a purchase prompt when a pack is
 * tapped. init walks all shop items, keeps those whose type is 1, and builds one row for each kept
 * item. Each row's buy callback opens a yes/no popup tagged POPUPNO_BUY and records the product id
 * in the in-app billing service. The billing state is reset both when the menu opens and on each
 * tap.
 */
using System.Collections.Generic;

namespace BattleSystem
{
	public class BattleMenuShopCore : MenuSceneBase
	{
	    /// <summary>
	    /// Popup number passed to PopUpOpen for the buy confirmation.
	    /// </summary>
	    public const int POPUPNO_BUY = 1;
		List<GameScene.LayoutGetCore> m_coreList;

		public BattleMenuShopCore()
		{
		}

		public override void init()
		{

			base.init();

			// レイアウトの読み込み
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuShopCore", this, 0) as WelteNix.GmObjLayout;
			layout.OnInit ();
			GameScene.SceneBattle.AddObject( layout );


			///////////////////////////////////////////////////////////////////////////

			int             cnt     = 0;
			int             num     = GameDocument.Doc.ShopItem_GetCount();
			int             itemId  = 0;
			
			// スクロールレイアウトを取得
			WelteNix.GmObjLayoutScroll objScroll = layout.FindObject( "Scroll" )	as WelteNix.GmObjLayoutScroll;
			
			
			WelteNix.GmObjLayer layer= layout.FindObject("LayerSetting")	as WelteNix.GmObjLayer;
			m_coreList = new List<GameScene.LayoutGetCore>();
			
			for( int idx = 0; idx < num; ++idx )
			{
				itemId = GameDocument.Doc.ShopItem_GetItemID( idx );
				
				//コア購入商品だけ取得
				if(GameDocument.Doc.ShopItem_GetType(itemId) == 1)
				{
					GameScene.LayoutGetCore lyt = new GameScene.LayoutGetCore( itemId );
					
					// Rows stack 160 apart starting at 40: 40, 200, 360.
					lyt.posY = 160 * cnt + 40;
					objScroll.AddObject ( lyt.lyt );
					// Each row takes the scroll's layer.
					lyt.lyt.SetLayerChildAll( objScroll.layer );
					
					//ボタン登録
					lyt.BuyCallback		= OnTapBuyButton;
					/////////////////////
					
					m_coreList.Add( lyt );
					++cnt;
				}
				
			}


		    layer.layer = WelteNix.GmObjDraw.LAYER.USER_07;
			// The whole layout goes to USER_06 first, and the scroll is set to USER_07 afterwards,
			// so the later call decides the scroll's own layer.
			layout.SetLayerChildAll( WelteNix.GmObjDraw.LAYER.USER_06 );
			objScroll.SetLayerChildAll( WelteNix.GmObjDraw.LAYER.USER_07 );

			// Height is 180 per row plus 20, so 3 rows give 560; the scroll limit equals that
			// height.
			objScroll.sizeOrgHeight	= 180 * cnt + 20;
			objScroll.scrollMaxY		= objScroll.sizeOrgHeight;

            User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.NONE);
		}
		
		public void OnTapBuyButton( GameScene.LayoutGetCore lyt )
		{
			UnityEngine.Debug.Log("購入 [productid " + lyt.productID + "][price " + lyt.price + "][quantity " + lyt.quantity + "]");
			GmMain.GetSceneManager().currentScene.PopUpOpen( WelteNix.GmScene.POPUP_TYPE.YES_NO, POPUPNO_BUY, 340, "\nコア購入確認", "コア" + lyt.quantity + "個を￥" + lyt.price + "で\n\n購入しますか？", string.Empty );
            User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.NONE);
            User.Iab.IabService.SetProductId(lyt.productID);
		}

		public override void update()
		{
		
		}

		public override void finalize()
		{
			base.finalize();

			WelteNix.GmObjLayer layer= layout.FindObject("LayerSetting")	as WelteNix.GmObjLayer;
			// Resets the USER_07 camera that the scroll and its rows draw on.
			GmMain.LayerCameraReset (WelteNix.GmObjDraw.LAYER.USER_07);

			GameScene.SceneBattle.ReleaseObject (layout);

		}

		public void OnBack(WelteNix.GmObjButton button)
		{
			// Back returns to the age-confirmation shop menu.
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.Shop);
		}

	}
}
