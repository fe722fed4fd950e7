/*
 * Runs the card-selling box. Tapping a card adds it to, or removes it from, the sale list held in
 * GameDocument, and each update totals the list's prices from the master card table and shows that
 * sum and the count in the cash box panel. The OK button opens a confirm dialog in _proc01, and
 * Yes there sends every sale slot as a WWW parameter and starts the sale request with id 1.
 * OnEvent waits for WWW_SUCCESS with that id and moves to _proc02, which clears the list, rebuilds
 * the box and returns to _proc00. Disabling touch moves the state machine to _proc03, and enabling
 * it moves it to _proc00.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameScene;
using Common;
using DeckLayout;

namespace GameScene
{
    /// <summary>
    ///  カード売却
    /// </summary>
    public class DeckCardBoxSale : DeckCardBox
    {
        #region 変数
        //========================================================================//
        //					    変　数　・　定　数
        //========================================================================//
        LayoutDeckCashBox m_cashbox;
        /// <summary>
        /// Dialog that lists the chosen cards and their total; it is created closed and opened only
        /// from _proc01.
        /// </summary>
        LayoutDeckCashConfirmDialog m_cashConfirm;
        /// <summary>
        /// Sale total that _processSale rebuilds on every update; _proc01 reads it when it opens
        /// the dialog.
        /// </summary>
        int m_sumMoney;

        #endregion
        //========================================================================//
        //					    コンストラクタ						    　									  //
        //========================================================================//
        #region コンストラクタ
        public DeckCardBoxSale()
            : base()
        {

        }
        #endregion
        //========================================================================//
        //					    カード押下							    　									  //
        //========================================================================//        
        #region カード押下
        protected override void _viewCardCallback(int index, LayoutCardIcon icon)
        {
            // nothing
        }
        #endregion
        //========================================================================//
        //					    内　部　処　理						    　									  //
        //========================================================================//	
        #region 内 部 処 理
        /// <summary>
        /// 初期化
        /// </summary>
        override protected void _init()
        {
            // The layout is set before the panels are built; the panels are created here because
            // setTouchEnable and _update call into them.
            Debug.LogWarning("カード売却");
            _setBoxMode(LayoutDeckCardBox.Mode.Cashex);
            _setLayerHeight(435f);
            _setScrollHeight(435f);
            _setScrollBarPos(0f, 20f);
            _setClippingEnable(true);

            // The cash box shows the total, the count and the OK and Reset buttons, placed above
            // the scroll area at (70, 430).
            m_cashbox = new LayoutDeckCashBox(lyt);
            m_cashbox.setPos(70f, 430f);
            m_cashbox.setVisible(true);

            m_sumMoney = 0;

            m_cashConfirm = new LayoutDeckCashConfirmDialog(lyt);
            // Kept closed so that only the OK button in _proc01 can show it.
            m_cashConfirm.close();

        }
        /// <summary>
        /// タッチの有効無効を切り替える
        /// </summary>
        /// <param name="touchEnable"></param>
        public override void setTouchEnable(bool touchEnable)
        {
            // The cash box follows the same touch state, and the state machine is moved so that
            // input handling stops or resumes with it.
            base.setTouchEnable(touchEnable);
            m_cashbox.setTouchEnable(touchEnable);
            if (!touchEnable)
            {
                _changeProc(_proc03);
            }
            else
            {
                _changeProc(_proc00);
            }
        }
        /// <summary>
        /// カードアイコンが押下された時の処理
        /// </summary>
        /// <param name="icon"></param>
        protected override void _onSelectCard(LayoutCardIcon icon)
        {
            int selectcheckNum;
            // The already-selected check comes first, so a tap on a listed card always removes it,
            // even when the list is at MAX_SALE_CARD or the card has since become used.
            bool isCheck = GameDocument.Doc.SaleCard_isExist(icon.serial, out selectcheckNum);

            if (isCheck == true)
            {
                GameDocument.Doc.SaleCard_removeCardSerial(icon.serial);
                Debug.LogWarning("remove " + icon.serial);
                return;
            }

            int nowCheckCount = GameDocument.Doc.SaleCard_getCheckCount();

            // A full list ignores new cards; for example, with MAX_SALE_CARD entries checked, a
            // tap on an unchecked card does nothing until one is removed.
            if (nowCheckCount >= GameDocument.MAX_SALE_CARD)
            {
                Debug.LogWarning("checkCount Over " + nowCheckCount);
                return;
            }

            // Cards in use or marked favourite can never be added to the sale list.
            if (icon.isUse() || GameDocument.Doc.MyCard_isFav(icon.serial))
            {
                Debug.LogWarning("use or fav " + icon.serial);
                return;
            }

            GameDocument.Doc.SaleCard_addCardSerial(icon.serial);
        }
        /// <summary>
        /// 通常
        /// </summary>
        override protected void _proc00()
        {
            // On the first frame of this state, touch is restored on the box, the cash box and the
            // sort control, after the dialog state had locked them.
            base._proc00();
            if (isFirst == true)
            {
                _setTouchEnable(true);
                m_cashbox.setTouchEnable(true);
                SceneDeckCardBox.SetTouchEnableSort(true);
            }

            //選択数判定
            bool chkBtn = false;
            // OK and Reset are enabled only while at least one card is checked; with 0 checked,
            // both buttons are off.
            int checkCount = GameDocument.Doc.SaleCard_getCheckCount();
            if (checkCount > 0)
            {
                chkBtn = true;
            }
            m_cashbox.setButtonEnable(chkBtn);

            //ボタン判定
            if (m_cashbox.isSelected() == true)
            {
                switch (m_cashbox.btnId)
                {
                    case LayoutDeckCashBox.BtnID.OK:
                        _changeProc(_proc01);
                        break;
                    case LayoutDeckCashBox.BtnID.Reset:
                        // Only the document list is cleared here; the total and count refresh on
                        // the next _update through _processSale.
                        GameDocument.Doc.SaleCard_allClear();
                        break;
                }
            }


        }
        /// <summary>
        /// 売却情報
        /// </summary>
        override protected void _proc01()
        {
            base._proc01();
            if (isFirst == true)
            {
                // Slots whose serial is 0 or less are empty and get no icon in the dialog.
                for (int i = 0; i < GameDocument.MAX_SALE_CARD; i++)
                {
                    int serial = GameDocument.Doc.SaleCard_getCardSerial(i);

                    if (serial > 0)
                    {
                        m_cashConfirm.addIcon(serial);
                    }
                }
                m_cashConfirm.show();
                // The price comes from the last _processSale run, so it matches the list the
                // dialog was just filled from.
                m_cashConfirm.setPrice(m_sumMoney);

                // The box, cash box and sort control are locked while the dialog is open; _proc00
                // unlocks them again.
                _setTouchEnable(false);
                m_cashbox.setTouchEnable(false);
                SceneDeckCardBox.SetTouchEnableSort(false);
            }

            if (m_cashConfirm.isSelected() == true)
            {
                switch (m_cashConfirm.btnID)
                {
                    case LayoutDeckCashConfirmDialog.BtnID.Yes:

                        string dumpStr = "__dump__ :: 売買カードリスト \n";

                        // Slot values are copied into ten fixed variables by index, and any index
                        // past 9 has no case and is not copied. The request therefore always
                        // carries exactly ten values in slot order, with empty slots passed as
                        // stored.
                        int cardSer01 = 0;
                        int cardSer02 = 0;
                        int cardSer03 = 0;
                        int cardSer04 = 0;
                        int cardSer05 = 0;
                        int cardSer06 = 0;
                        int cardSer07 = 0;
                        int cardSer08 = 0;
                        int cardSer09 = 0;
                        int cardSer10 = 0;

                        for (int i = 0; i < GameDocument.MAX_SALE_CARD; i++)
                        {
                            int serial = GameDocument.Doc.SaleCard_getCardSerial(i);
                            switch (i)
                            {
                                case 0: cardSer01 = serial; break;
                                case 1: cardSer02 = serial; break;
                                case 2: cardSer03 = serial; break;
                                case 3: cardSer04 = serial; break;
                                case 4: cardSer05 = serial; break;
                                case 5: cardSer06 = serial; break;
                                case 6: cardSer07 = serial; break;
                                case 7: cardSer08 = serial; break;
                                case 8: cardSer09 = serial; break;
                                case 9: cardSer10 = serial; break;
                            }

                        }

                        SceneDeckCardBox.AddWWWParam(cardSer01);
                        dumpStr += "[saleChara1  " + cardSer01 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer02);
                        dumpStr += "[saleChara2  " + cardSer02 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer03);
                        dumpStr += "[saleChara3  " + cardSer03 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer04);
                        dumpStr += "[saleChara4  " + cardSer04 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer05);
                        dumpStr += "[saleChara5  " + cardSer05 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer06);
                        dumpStr += "[saleChara6  " + cardSer06 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer07);
                        dumpStr += "[saleChara7  " + cardSer07 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer08);
                        dumpStr += "[saleChara8  " + cardSer08 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer09);
                        dumpStr += "[saleChara9  " + cardSer09 + "]\n";
                        SceneDeckCardBox.AddWWWParam(cardSer10);
                        dumpStr += "[saleChara10 " + cardSer10 + "]\n";

                        // Id 1 here is the value OnEvent matches with WWW_SUCCESS; Yes does not
                        // change the state, so this state stays put until that event moves it to
                        // _proc02.
                        SceneDeckCardBox.WWWConnectStart("WWW/Deck/WWW_CardSale", 1);

                        Debug.LogWarning(dumpStr);
                        break;

                    case LayoutDeckCashConfirmDialog.BtnID.No:
                        // No returns to the normal state, which unlocks touch on its first frame.
                        _changeProc(_proc00);
                        break;

                }

                // クローズの実行はボタン押下時
                m_cashConfirm.close();
            }

        }
        /// <summary>
        /// 売却情報
        /// </summary>
        override protected void _proc02()
        {
            // This state runs only after a successful sale request, so the list is cleared, the
            // card list and scroll size are rebuilt, and control goes back to normal.
            base._proc02();
            if (isFirst == true)
            {

                GameDocument.Doc.SaleCard_allClear();
                _cardBoxUpdate();
                _setupScrollSize();
                _changeProc(_proc00);
            }
        }
        /// <summary>
        /// イベントを受け取る
        /// </summary>
        /// <param name="paramList">送られてきたparamList</param>
        public override void OnEvent(List<object> paramList)
        {
            // Only a list of [EventID, int] is handled; anything shorter or of other types is
            // ignored.
            base.OnEvent(paramList);
            if (paramList == null)
                return;
            if (paramList.Count < 2)
                return;
            if ((paramList[0] is EventID) == false)
                return;
            if ((paramList[1] is int) == false)
                return;

            EventID ID = (EventID)paramList[0];
            int arg = (int)paramList[1];

            // Only success of the request started with id 1 counts; other WWW results leave the
            // current state as it is.
            if (ID == EventID.WWW_SUCCESS && arg == 1)
            {
                _changeProc(_proc02);
            }

        }
        /// <summary>
        /// 更新
        /// </summary>
        override protected void _update()
        {
            base._update();
            // The total is recomputed before the panels update, so they show the current list on
            // the same frame.
            _processSale();

            m_cashConfirm.OnUpdate();
            m_cashbox.OnUpdate();
        }
        /// <summary>
        /// 終了
        /// </summary>
        override protected void _finalize()
        {
            // Closes the dialog so it does not stay on screen after this box ends.
            m_cashConfirm.close();
        }


        #endregion
        //========================================================================//
        //					    デ　バ　ッ　グ　情　報							  //
        //========================================================================//
        #region デ バ ッ グ 情 報

        private void _processSale()
        {
            // For each slot with a positive serial, the price is looked up and added. For example,
            // slots holding cards priced 100 and 250 with the rest empty give 350, shown with a
            // count of 2 out of MAX_SALE_CARD.
            m_sumMoney = 0;
            for (int i = 0; i < GameDocument.MAX_SALE_CARD; i++)
            {
                int serial = GameDocument.Doc.SaleCard_getCardSerial(i);
                if (serial <= 0)
                {
                    continue;
                }

                int salePrice = User.SQLiteModule.MstDB.mst_card_table.GetCardPriceValue(serial);
                m_sumMoney += salePrice;
            }

            int chkNum = GameDocument.Doc.SaleCard_getCheckCount();
            m_cashbox.setValue(m_sumMoney, chkNum, GameDocument.MAX_SALE_CARD);

        }
        #endregion
    }

}
