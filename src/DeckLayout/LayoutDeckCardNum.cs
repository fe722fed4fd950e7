/*
 * Loads a small layout onto a parent and shows the player's owned card count against the card
 * maximum in a per-max number widget. The widget is built and filled once in the constructor from
 * GameDocument, and afterwards only visibility can be changed.
 */
using UnityEngine;
using WelteNix;
using Common;


namespace DeckLayout
{
	public class LayoutDeckCardNum
	{
        private GmObjLayout m_lyt;

		/// <summary>
		/// 所持数：DigitCount
		/// </summary>
		private LayoutNumber_PerMax m_count;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="layout">親レイアウト</param>
        public LayoutDeckCardNum(GmObjLayout layout)
        {
            // With no parent nothing is loaded and m_count stays null, so setVisible does nothing.
            if (layout == null) { return; }
            GmXMLLayout xml = new GmXMLLayout();
            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckCardNum", this) as GmObjLayout;
            if (m_lyt != null)
            {
                //レイアウトリンク
                layout.AddObject(m_lyt);
            }
			
			//現在のカード所持枚数/カードを持てる最大枚数
			m_count = new LayoutNumber_PerMax();
			m_count.type= LayoutNumberBase.NumberType.font_num_002;
			m_count.buildLyt(m_lyt, 11);
			m_count.numberLimitFlag = false;//表示数値が限却数に達した際に、それ以上増やさないか？のフラグ
			int cnt = GameDocument.Doc.MyCard_getCount();//現在の所持数
			int pos = GameDocument.Doc.getCardMax();//所持枚数上限
			// The values are read once, here; nothing in this class refreshes them later.
			m_count.setValue(cnt, pos);
			m_count.posX = 570;
			m_count.posY = 594;
            
			m_count.setPri(5);
			m_count.OnUpdate();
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
