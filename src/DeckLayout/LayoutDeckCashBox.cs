/*
 * Sale panel for the deck screens. It loads a layout with OK and Reset buttons and three number
 * widgets: the selected price, the selected count against its limit, and the owned card count
 * against the card maximum. Touch listeners record the pressed button in m_btnId. The owner reads
 * btnId or isSelected, and OnUpdate then clears the choice back to Nonce and refreshes the
 * numbers. setValue takes the first two numbers from the caller and rereads the possession numbers
 * from GameDocument each time.
 */
using System;
using UnityEngine;
using WelteNix;

using Common;

namespace DeckLayout
{
	public class LayoutDeckCashBox
	{
        public enum BtnID
        {
            Nonce,          // 待機中
            OK,
            Reset,
        }

        private GmObjLayout m_lyt;

        private BtnID m_btnId;
		
		/// <summary>
		/// SELECTED 
		/// </summary>
		private LayoutNumber_Digit m_DigitSelePrice;
		
		/// <summary>
		/// SELECTED COUNT
		/// </summary>
		private LayoutNumber_PerMax m_DigitSelector;
		
		/// <summary>
		/// POSSESION COUNT
		/// </summary>
		private LayoutNumber_PerMax m_DigitPossession;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="layout">親レイアウト</param>
        public LayoutDeckCashBox(GmObjLayout layout)
        {
            // With no parent nothing is built, so only setPos and setVisible remain usable, and
            // both of those do nothing.
            if (layout == null) { return; }
            GmXMLLayout xml = new GmXMLLayout();
            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckCashBox", this) as GmObjLayout;         // 透明板レイアウト
			m_btnId = BtnID.Nonce;
			
			//選択された金額
			m_DigitSelePrice = new LayoutNumber_Digit();
			m_DigitSelePrice.type= LayoutNumberBase.NumberType.font_num_008;
			// The number widgets are built on the parent layout, not on m_lyt, so setPos and
			// setVisible on this panel neither move nor hide them.
			m_DigitSelePrice.buildLyt(layout, 11);
			// The three rows are stacked 40 units apart, at y 482, 522 and 562.
			m_DigitSelePrice.setPos(396, 482);
			m_DigitSelePrice.visible = true;
			//現在選択されている枚数/選択可能枚数
			m_DigitSelector = new LayoutNumber_PerMax();
			m_DigitSelector.type= LayoutNumberBase.NumberType.font_num_008;
			m_DigitSelector.buildLyt(layout, 11);
			m_DigitSelector.setPos(396, 522);
			m_DigitSelector.visible = true;
			//現在持ってるカード枚数/カード所持可能数
			m_DigitPossession = new LayoutNumber_PerMax();
			m_DigitPossession.type= LayoutNumberBase.NumberType.font_num_008;
			m_DigitPossession.buildLyt(layout, 11);
			m_DigitPossession.setPos(396, 562);
			m_DigitPossession.numberLimitFlag = false;//表示数値が限却数に達した際に、それ以上増やさないか？のフラグ
			m_DigitPossession.visible = true;
			
			m_DigitSelector.OnUpdate();
			m_DigitPossession.OnUpdate();
			m_DigitSelePrice.OnUpdate();

            //レイアウトリンク
            if (m_lyt != null)
            {
                layout.AddObject(m_lyt);
            }
        }

        public BtnID btnId { get { return m_btnId; } }

        public bool isSelected()
        {
            if (m_btnId == BtnID.Nonce)
            {
                return false;
            }
            return true;
        }
        public void setPos(float x, float y)
        {
            if (m_lyt == null) { return; }
            m_lyt.posX = x;
            m_lyt.posY = y;
        }

        public void setVisible(Boolean visible)
        {
            if (m_lyt == null) { return; }
            m_lyt.visible = visible;

        }

        /// <summary>
        /// The attribute ties this method to touches on deck_ok. It only records the press; acting
        /// on it is left to whoever polls btnId.
        /// </summary>
        [DefineListener(name="deck_ok",message="onTouch")]
        public void onOKButton(GmObjUIButton touchObj)
        {
            m_btnId = BtnID.OK;
            Debug.Log("OK");

        }
        [DefineListener(name = "deck_reset", message = "onTouch")]
        public void onResetButton(GmObjUIButton touchObj)
        {
            m_btnId = BtnID.Reset;
        }

        /// <summary>
        /// タッチ可不可を設定する.
        /// </summary>
        /// <param name="touchEnable"></param>
        public void setTouchEnable(Boolean touchEnable)
        {
            //OKボタンがタッチ可か不可かを設定する
            GmObjUIButton ui = m_lyt.FindObject("deck_ok") as GmObjUIButton;
            // Both buttons are looked up by name on each call and used without a null check, so
            // m_lyt and both buttons must exist.
            ui.touchEnable = touchEnable;

            //リセットボタンがタッチ可か不可かを設定する
            ui = m_lyt.FindObject("deck_reset") as GmObjUIButton;
            ui.touchEnable = touchEnable;
            return;
        }

        public void setButtonEnable(Boolean flag)
        {
            //OKボタンがタッチ可か不可かを設定する
            GmObjUIButton ui = m_lyt.FindObject("deck_ok") as GmObjUIButton;
            ui.touchEnable = flag;
			// When enabling, the button's current red level is written to all three channels. When
			// disabling, all three channels become 0.3, which grays the button out.
			float col = (flag) ? ui.colorR : 0.3f;
			ui.SetColor(col, col, col);

            //リセットボタンがタッチ可か不可かを設定する
            ui = m_lyt.FindObject("deck_reset") as GmObjUIButton;
            ui.touchEnable = flag;
			col = (flag) ? ui.colorR : 0.3f;
			ui.SetColor(col, col, col);
        }
		/// <summary>
        /// 値をセットする.
		/// </summary>
		/// <param name="totalPrice">選択されている金額</param>
		/// <param name="checkCount">金額に含まれている枚数</param>
		/// <param name="saleMax">最大枚数</param>
		public void setValue(int totalPrice,int checkCount,int saleMax)
		{
            m_DigitSelePrice.setValue(totalPrice);
			
			m_DigitSelector.setValue(checkCount, saleMax); 
			// Possession is reread from GameDocument on every call, so the caller never passes it.
			m_DigitPossession.setValue(GameDocument.Doc.getCardNum(), GameDocument.Doc.getCardMax());
		}
        /// <summary>
        /// ↓で流す.
        /// </summary>
        public void OnUpdate()
        {
			// Clearing the choice here means a press can be seen by one poll only, so the caller
			// must check btnId before calling OnUpdate.
			if (m_btnId != BtnID.Nonce)
			{
				m_btnId = BtnID.Nonce;
			}
			m_DigitSelector.OnUpdate();
            m_DigitPossession.OnUpdate();
			m_DigitSelePrice.OnUpdate();
        }
	}
}
