/*
 * Lists what the battle has yielded so far: experience and coin totals as strings, and one icon
 * per dropped card inside a horizontal scroll layout. init fills the strings before loading the
 * layout, which receives this object. SetCardData must run before GetCardViewer, because the
 * viewer builds icons from the array that SetCardData fills. Each update shows or hides the left
 * and right scroll arrows based on the scroll position.
 */
using Common;

namespace BattleSystem
{
	public class BattleMenuGetItem : MenuSceneBase
	{
		/// <summary>
		/// Drop count times 106, the same per-card spacing used in GetCardViewer.
		/// </summary>
		public int	MaxX;						// スクロール可能範囲
		public string GetEXP;
		public string GetCoin;
		public int CardNum;						// ドロップカード数

		WelteNix.GmObjLayoutScroll scrLay;
		LayoutCardIcon[] m_GetCardData;

		public BattleMenuGetItem()
		{
		}

		public override void init()
		{
			base.init();

			UnityEngine.Debug.Log("BattleMenuGetItem Init");


			MaxX = GameDocument.Doc.BatData_getDropCardCount() * 106;


			int expCount = GameDocument.Doc.BatData_getExp();
			// Grouped with commas, so 12345 becomes "12,345" and 0 stays "0".
			GetEXP = expCount.ToString("#,##0");
			
			int coinCount = GameDocument.Doc.BatData_getCoinNum();
			GetCoin = coinCount.ToString("#,##0");
			
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuGetItem", this, 0) as WelteNix.GmObjLayout;
			
			GameScene.SceneBattle.AddObject( layout );

			SetCardData();
			GetCardViewer();// ドロップカードのアイコンを作成
		}
		
		public override void update()
		{
			base.update ();

			StopMove();
		}
		
		public override void finalize()
		{
			UnityEngine.Debug.Log("BattleMenuGetItem Finalize");
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject( layout );
		}

		public void OnBack(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.HomeMenu);
		}

		private void StopMove()
		{
			WelteNix.GmObjSprite sprite;

			// With fewer than 5 cards both arrows stay hidden and the scroll layout is not read.
			if( CardNum < 5 )
			{
				sprite = layout.FindObject( "LMove" ) as WelteNix.GmObjSprite;
				sprite.visible = false;
				sprite = layout.FindObject( "RMove" ) as WelteNix.GmObjSprite;
				sprite.visible = false;
				return;
			}

			// LMove
			sprite = layout.FindObject( "LMove" ) as WelteNix.GmObjSprite;
			sprite.visible = false;
			float stopX = 0;
			// The left arrow appears once the scroll has moved past 0.
			if( scrLay.scrollX > stopX ) {
				sprite.visible = true;
			}
			// RMove
			sprite = layout.FindObject( "RMove" ) as WelteNix.GmObjSprite;
			sprite.visible = false;
			// The right arrow hides at 90 plus 106 for each card beyond five; 7 cards give 90 +
			// 2*106 = 302.
			stopX = 90 + (CardNum - 5) * 106;
			if( scrLay.scrollX < stopX ) {
				sprite.visible = true;
			}
		}

		void SetCardData()
		{

			CardNum = GameDocument.Doc.BatData_getDropCardCount();
			m_GetCardData = new LayoutCardIcon[CardNum];
			scrLay = layout.FindObject ( "ScrLayout" )	as WelteNix.GmObjLayoutScroll;// 描画スクロールするカードレイアウトを取得するコード

			for( int idx = 0; idx < CardNum; ++idx )
			{
				// Drop cards are fetched with a 1-based index, while the icon array is 0-based.
				int id = GameDocument.Doc.BatData_getDropCard(idx+1);//ドロップしたカードのカードIDを格納
				int attr = GameDocument.Doc.Card_getAttribute( id );
				// Each icon is constructed with the scroll layout it belongs to.
				m_GetCardData[idx] = new LayoutCardIcon(scrLay);

				// カードID、カード属性をセット
				m_GetCardData[idx].setCardID( id );
				m_GetCardData[idx].setCardAttr( attr );

			}
		}
		
		void GetCardViewer()//ドロップカードのアイコンを作成
		{
			for( int idx = 0; idx < CardNum; ++ idx )
			{
				m_GetCardData[idx].buildLyt();
				// Icons sit 106 apart starting at 106: index 0 is at 106 and index 2 is at 318.
				m_GetCardData[idx].posX = ( 106 * (idx+1) );//カード間隔
				m_GetCardData[idx].posY = 522;//最初のカードのy座標
			}
		}
	}
}
