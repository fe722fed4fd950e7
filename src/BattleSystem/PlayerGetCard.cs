/*
 * Shows one of five drop-card slots in the battle UI, loaded from a layout and placed by its slot
 * number. Each update reads battle progress, and when progress changes the slot's background is
 * rebuilt from the attribute of the card assigned to it. It then looks the card up again and
 * switches the icon between a framed card image and a question-mark image. The framed image is
 * used when the card dropped this battle or is already in the collection. The pos table maps the
 * slot to an index in the enemy's drop list, keyed by how many cards the enemy drops.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using WelteNix;

namespace BattleSystem{
public class PlayerGetCard: Task.BattleTask {
	public int No { get; set; }
	public float posX { get; set; }
	public float posY { get; set; }

		protected GmObjDraw.LAYER	layer;
		private int cardid { get; set; }
		private GmObjSprite		m_cardBg;
		private GmObjSprite		m_cardIcon;
		private GmObjSprite		m_cardFrame;
		private GmObjLayout		m_lyt;
		/// <summary>
		/// Slots 0 to 4 are placed at x 110 to 530 in steps of 105, at y 40; any other number keeps
		/// position 0,0 and no background path.
		/// </summary>
		public PlayerGetCard(int no) {
			layer = WelteNix.GmObjDraw.LAYER.USER_00;
			GetCardFilePath = null;
			CardFileURL = null;
			CardFilePath = "Graphic/Png/battle/ui/ui_get_card_hatena";
		 	No = no;
			switch(No)
			{
				case 0: 
						posX=110f;posY=40f;
						GetCardFilePath = "Graphic/Png/battle/ui/ui_get_card_clo_001";
						break;
				case 1: 
						posX=215f;posY=40f;
						GetCardFilePath = "Graphic/Png/battle/ui/ui_get_card_clo_002";
						break;
				case 2: 
						posX=320f;posY=40f;
						GetCardFilePath = "Graphic/Png/battle/ui/ui_get_card_clo_003";
						break;
				case 3: 
						posX=425f;posY=40f;
						GetCardFilePath = "Graphic/Png/battle/ui/ui_get_card_clo_004";
						break;
				case 4: 
						posX=530f;posY=40f;
						GetCardFilePath = "Graphic/Png/battle/ui/ui_get_card_clo_005";
						break;
			}
			GmXMLLayout lyt = new GmXMLLayout();
			m_lyt = lyt.LoadFile("Layout/Battle/LayoutGetCard", (object)this, 0) as GmObjLayout;
			m_lyt.SetLayerChildAll(layer);
			m_cardBg = m_lyt.FindObject("bg") as GmObjSprite;
			m_cardIcon = m_lyt.FindObject("card") as GmObjSprite;
			// If the layout lacks "bg" or "card", construction stops before the layout joins the
			// scene and before the progress fields are read.
			if (m_cardBg == null) {
				return;
			}
			if (m_cardIcon == null) {
				return;
			}
			GameScene.SceneBattle.AddObject(m_lyt);

			// m_advBattle starts at 0 while m_advBattleNext holds current progress, so the first
			// update rebuilds the background when progress is non-zero.
			m_advBattle = 0;
			m_advBattleNext = GameDocument.Doc.BatData_getAdvBattle();
			m_dropped = 0;
			// With m_slvDropped at 0, the layout's own icon stays until a dropped or collected
			// card id appears.
			m_slvDropped = 0;
			m_cardFrame = null;
		}
		private int m_advBattleNext;
		private int m_advBattle;
		private int m_dropped;
		private int m_slvDropped;
		protected string GetCardFilePath;
		protected string CardFilePath;
		protected string CardFileURL;
		/// <summary>
		/// One row per drop count; _1 to _5 give the drop-list index for slots 0 to 4, with -1
		/// where a slot has no index.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
        public struct positionS {
		 	public int dropCardCount { get; set; }
		 	public int _1 { get; set; }
		 	public int _2 { get; set; }
		 	public int _3 { get; set; }
		 	public int _4 { get; set; }
		 	public int _5 { get; set; }
		}
		/// <summary>
		/// Example: an enemy dropping 2 cards fills slots 1 and 3 with list indices 1 and 2,
		/// symmetric around slot 2, while the other slots get -1.
		/// </summary>
		private static readonly positionS[] pos = new positionS[]{
		 	new positionS {dropCardCount = 5, _1 = 1, _2 = 2, _3 = 3, _4 = 4, _5 = 5},
		 	new positionS {dropCardCount = 4, _1 = 1, _2 = 2, _3 = -1, _4 = 3, _5 = 4},
		 	new positionS {dropCardCount = 3, _1 = -1, _2 = 1, _3 = 2, _4 = 3, _5 = -1},
		 	new positionS {dropCardCount = 2, _1 = -1, _2 = 1,_3 = -1, _4 = 2, _5 = -1},
		 	new positionS {dropCardCount = 1, _1 = -1, _2 = -1, _3 = 1, _4 = -1, _5 = -1},
		};

	public override void init() {}
	public override void update() {
		// The layout follows the slot position, then the background is refreshed before the icon
		// so the icon can use the background's size.
		m_lyt.posX = this.posX;
		m_lyt.posY = this.posY;
		_batcardUpdate();
		_cardVisibleUpdate();
	}
	/// <summary>
	/// Returns 0 when no row matches the enemy's drop count, e.g. a count of 0 or more than 5.
	/// </summary>
	private int _getDropCardID() {
		int dropcardID = 0;
			for(int i = 0; i < pos.Length; i++)
			{
				positionS p = pos[i];
				if(GameDocument.Doc.BatData_getEnemyDropCardCount(m_advBattle) == p.dropCardCount)
				{
					switch(No)
					{
						case 0: dropcardID = 
								GameDocument.Doc.BatData_getEnemyDropCardList(
								m_advBattle,p._1);
								break;
						case 1: dropcardID = 
								GameDocument.Doc.BatData_getEnemyDropCardList(
								m_advBattle,p._2);
								break;
						case 2: dropcardID = 
								GameDocument.Doc.BatData_getEnemyDropCardList(
								m_advBattle,p._3);
								break;
						case 3: dropcardID = 
								GameDocument.Doc.BatData_getEnemyDropCardList(
								m_advBattle,p._4);
								break;
						case 4: dropcardID = 
								GameDocument.Doc.BatData_getEnemyDropCardList(
								m_advBattle,p._5);
								break;
					}
				}
			}
		return dropcardID;
	}
	private void _batcardUpdate() {
		// 進行度を更新する.
		m_advBattleNext = GameDocument.Doc.BatData_getAdvBattle();

		if (m_advBattle != m_advBattleNext) {
			m_advBattle = m_advBattleNext;
			Debug.LogWarning("AdvBattle : " + m_advBattle);

			// ドロップカードを探す.
			int dropcardID = _getDropCardID();
			Debug.Log("dropcardID:" + dropcardID);
			// カード背景.
			m_lyt.ReleaseObject(m_cardBg);
			int nextCardAttribute = GameDocument.Doc.Card_getAttribute(dropcardID);
			Debug.Log("attribute:"+nextCardAttribute);
			// The attribute is formatted to three digits, e.g. 2 gives ui_get_card_clo_002,
			// matching the constructor's paths.
			string path = string.Format("Graphic/Png/battle/ui/ui_get_card_clo_{0:D3}", nextCardAttribute);
			m_cardBg = new WelteNix.GmObjSprite ("bg", path, null, 0, layer, 6, m_cardBg.posX, m_cardBg.posY,
                                                    0.0f,0.0f,WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,
													1.0f,
													true,
													0.0f, 0.0f, false, false);
			m_lyt.AddObject(m_cardBg);
		}
	}
	private void _cardVisibleUpdate() {
		// Runs every frame; an id of 0 or less hides the slot unless the icon is rebuilt further
		// down.
		int cardID = _getDropCardID();
		m_lyt.visible = true;
		if (cardID <= 0) {
			// 不可視にする.
			m_lyt.visible = false;
		}
		// m_dropped holds the card id if it dropped this battle or is in the collection, and 0
		// otherwise.
		bool slvCardDrop = GameDocument.Doc.BatData_isDropped(cardID);
		m_dropped = 0;
		if (slvCardDrop) {
			m_dropped = cardID;
		}
		if(GameDocument.Doc.Card_isExistCollection(cardID) == true)
		{
			m_dropped = cardID;
		}
		// ドロップ状態に変化したら、アイコンを変更する(まだドロップしていない場合は、?で表示する).
		if (m_slvDropped != m_dropped) {
			m_slvDropped = m_dropped;
			// 位置を保持する.
			float iconLocalX = 0.0f;
			float iconLocalY = 0.0f;
			if (m_cardIcon != null) {
				iconLocalX = m_cardIcon.posX;
				iconLocalY = m_cardIcon.posY;
				// The old icon is released only if it is attached to a parent.
				if (m_cardIcon.parent != null) {
					m_lyt.ReleaseObject(m_cardIcon);
					m_cardIcon = null;
				}
			}
			if (m_cardFrame != null) {
				m_lyt.ReleaseObject(m_cardFrame);
				m_cardFrame = null;
			}
			if (GameDocument.Doc.Card_isExist(m_slvDropped) == true) {
				// The image id is formatted to four digits, e.g. 12 gives s_card_0012 locally and
				// card/card_0012 as the URL.
				CardFilePath = string.Format("s_card_{0:D4}", GameDocument.Doc.Card_getImageID(m_slvDropped));
				CardFileURL = string.Format("card/card_{0:D4}", GameDocument.Doc.Card_getImageID(m_slvDropped));
				// カード画像の作成.
				m_cardIcon = new WelteNix.GmObjSprite (
									"card", CardFilePath, CardFileURL,
									0, layer, 7,
									0.0f-m_cardBg.sizeWidth/8.0f, 0.0f-m_cardBg.sizeHeight/8.0f,
                                                    0.0f,0.0f,WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,
													1.0f,
													true,
													0.0f, 0.0f, false, false);
				m_cardFrame = new WelteNix.GmObjSprite ("card_frame", "Graphic/Png/battle/ui/ui_get_card_frm", null, 0, layer, 8, m_cardBg.posX, m_cardBg.posY,
				                                        0.0f,0.0f,WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,
													1.0f,
													true,
													0.0f, 0.0f, false, false);
				m_lyt.AddObject(m_cardFrame);
				m_lyt.AddObject(m_cardIcon);
				// 表示する.
				m_lyt.visible = true;
			} else {
				// hatena画像.
				m_cardIcon = new WelteNix.GmObjSprite ("card", "Graphic/Png/battle/ui/ui_get_card_hatena", null, 0, layer, 7, 0.0f, 0.0f,
                                                    0.0f,0.0f,WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,
													1.0f,
													true,
													0.0f, 0.0f, false, false);
				m_lyt.AddObject(m_cardIcon);
				// 表示する.
				m_lyt.visible = true;
				m_lyt.SetLayerChildAll(layer);
			}
		}
	}
	public override void finalize() {}
	public override void receiveRequest(RequestParam req) {}
};
}
