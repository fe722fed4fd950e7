/*
 * Yes/No dialog that confirms a card sale. It loads its own layout onto a parent, shows the total
 * price on the front system layer, and lays out up to ten card icons in a five-column grid. show
 * and close toggle visibility, and close also finishes and drops every icon, so the next use
 * starts empty. Button touches set m_btnID, which OnUpdate clears on every call, so the owner must
 * read btnID before updating.
 */
using System.Collections.Generic;
using UnityEngine;
using WelteNix;
using Common;


namespace DeckLayout
{
    public  class LayoutDeckCashConfirmDialog
    {
        public enum BtnID
        {
            Nonce,          // 待機中
            Yes,
            No,
        }

        private GmObjLayout m_lyt;

        private List<LayoutCardIcon> m_iconList;

        private BtnID m_btnID;

		/// <summary>
		/// 金額表示
		/// </summary>
        private LayoutNumber_Digit m_CashComfirmPrice;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="layout">親レイアウト</param>
        public LayoutDeckCashConfirmDialog(GmObjLayout layout)
        {
            // With no parent nothing is built, and every other method then needs m_lyt or
            // m_iconList that do not exist.
            if (layout == null) { return; }
            GmXMLLayout xml = new GmXMLLayout();
            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckCashConfirmDialog", this) as GmObjLayout;

            m_iconList = new List<LayoutCardIcon>();
            m_btnID = BtnID.Nonce;
			
			m_CashComfirmPrice = new LayoutNumber_Digit();
			m_CashComfirmPrice.type= LayoutNumberBase.NumberType.font_num_008;
			m_CashComfirmPrice.buildLyt(m_lyt, 11);
			m_CashComfirmPrice.setLayer(GmObjDraw.LAYER.SYS_FRONT);
            // Priority 35 is above the 30 that addIcon gives each card icon.
            m_CashComfirmPrice.setPri(35);
			m_CashComfirmPrice.setPos(265, 442);
			
			m_CashComfirmPrice.OnUpdate();

            //レイアウトリンク
            if (m_lyt != null)
            {
                layout.AddObject(m_lyt);
            }
        }

        public BtnID btnID { get { return m_btnID; } }
        
        public void setPrice(int price)
        {
            m_CashComfirmPrice.setValue(price);
            m_CashComfirmPrice.OnUpdate();
        }

        public bool isShow()
        {
            // Reads m_lyt directly, so the dialog must have been built with a parent.
            if (m_lyt.visible)
            {
                return true;
            }
            return false;
        }
        public void show()
        {
            m_lyt.visible = true;
        }
        public void close()
        {
            m_lyt.visible = false;
            for (int i = 0; i < m_iconList.Count; i++)
            {
                m_iconList[i].Finish();
            }
            m_iconList.Clear();
        }

        public void addIcon( int cardid_serial )
        {
            if (m_lyt == null) { return; }

            // Icons past the tenth are dropped without notice.
            if (m_iconList.Count >= 10)
            {
                return;
            }
            // The argument is the serial of an owned card, and the card ID and attribute are
            // looked up from it.
            int cardid = GameDocument.Doc.MyCard_getCardID(cardid_serial);
            int attr = GameDocument.Doc.MyCard_getAttribute(cardid_serial);
            LayoutCardIcon icon = new LayoutCardIcon(m_lyt);

            icon.setCardID(cardid);
            icon.setCardAttr(attr);
            icon.buildLyt();
            // Five icons per row, 105 apart across and 120 down. The fourth icon (count 3) lands
            // at x 375, y 90, and the seventh (count 6) at x 165, y 210.
            icon.posX = 60+105*(m_iconList.Count % 5 );
            icon.posY = 90+120*(m_iconList.Count / 5 );
            icon.setPri(30);
            icon.OnUpdate();

            m_iconList.Add(icon);
        }

        public bool isSelected()
        {
            if (m_btnID == BtnID.Nonce)
            {
                return false;
            }
            return true;
        }
		
        /// <summary>
        /// ↓で流す.
        /// </summary>
        public void OnUpdate()
        {
            // Resets the choice on every call before refreshing, so a Yes or No press must be read
            // before this runs.
            m_btnID = BtnID.Nonce;
			
			m_CashComfirmPrice.OnUpdate();
            for (int i=0; i<m_iconList.Count; i++)
            {
                m_iconList[i].OnUpdate();
            }
        }
        [DefineListener(name="deck_yes",message="onTouch")]
        public void onYesButton(GmObjUIButton touchObj)
        {
            m_btnID = BtnID.Yes;
            Debug.Log("YES");

        }
        [DefineListener(name = "deck_no", message = "onTouch")]
        public void onNoButton(GmObjUIButton touchObj)
        {
            m_btnID = BtnID.No;
            Debug.Log("NO");
        }
	}
}
