/*
 * Deck edit header. It loads a layout onto a parent and shows two per-max numbers built once in
 * the constructor: the player's card count against the card maximum, and the chosen deck's total
 * cost against the maximum cost. Both are read from GameDocument, and afterwards only visibility
 * can be changed.
 */
using UnityEngine;
using WelteNix;
using Common;

namespace DeckLayout
{
	public class LayoutDeckHensyu
	{
	    private GmObjLayout m_lyt;
		
		/// <summary>
		/// 所持数：DigitPossession
		/// </summary>
		private LayoutNumber_PerMax m_count;//現在の所持枚数
		
		/// <summary>
		/// コスト：DigitCost
		/// </summary>
		private LayoutNumber_PerMax m_cost;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="layout">親レイアウト</param>
        public LayoutDeckHensyu(GmObjLayout layout, int deckindex)
        {
            // With no parent nothing is built, and setVisible then does nothing.
            if (layout == null) { return; }
            GmXMLLayout xml = new GmXMLLayout();
            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckHensyu", this) as GmObjLayout;
            if (m_lyt != null)
            {
                //レイアウトリンク
                layout.AddObject(m_lyt);
            }
			
			// Reads the costs of the deck's five slots, 0 to 4, which are summed below.
			int total_cost0 = GameDocument.Doc.PlayerDeck_getCardCost(deckindex, 0);
			int total_cost1 = GameDocument.Doc.PlayerDeck_getCardCost(deckindex, 1);
			int total_cost2 = GameDocument.Doc.PlayerDeck_getCardCost(deckindex, 2);
			int total_cost3 = GameDocument.Doc.PlayerDeck_getCardCost(deckindex, 3);
			int total_cost4 = GameDocument.Doc.PlayerDeck_getCardCost(deckindex, 4);
		

			//現在のカード所持枚数/カードを持てる最大枚数
			m_count = new LayoutNumber_PerMax();
			m_count.type= LayoutNumberBase.NumberType.font_num_002;
			m_count.buildLyt(m_lyt, 11);
			m_count.numberLimitFlag = false;//表示数値が限却数に達した際に、それ以上増やさないか？のフラグ
			
			

			
			//現在のコストの最大コストの表示
			m_cost = new LayoutNumber_PerMax();
			m_cost.type= LayoutNumberBase.NumberType.font_num_002;
			m_cost.buildLyt(m_lyt, 11);
			m_cost.numberLimitFlag = false;//表示数値が限却数に達した際に、それ以上増やさないか？のフラグ
			
			int cnt = GameDocument.Doc.MyCard_getCount();//現在の所持数
			int pos = GameDocument.Doc.getCardMax();//所持枚数上限
			m_count.setValue(cnt, pos);
			// The count goes at x 570, y 594, and the cost sits on the same row at x 235.
			m_count.posX = 570;
			m_count.posY = 594;
			m_count.setPri(5);
			m_count.OnUpdate();
			
			// Example: slot costs 10, 8, 6, 5 and 4 give 33, which is shown against getCost().
			int total_cost = total_cost0 + total_cost1 + total_cost2 + total_cost3 + total_cost4;//選択中のデッキのコスト
			int sum = GameDocument.Doc.getCost();//最大コスト
			m_cost.setValue(total_cost, sum);
			m_cost.posX = 235;
			m_cost.posY = 594;
			m_cost.setPri(5);
			m_cost.OnUpdate();
        }

        /// <summary>
		/// 表示・非表示を設定します.
		/// </summary>
		/// <param name="visible">表示するならtrue</param>
        public void setVisible(bool visible)
        {
            if (m_lyt != null)
            {
                m_lyt.visible = visible;
            }
        }
	}
}
