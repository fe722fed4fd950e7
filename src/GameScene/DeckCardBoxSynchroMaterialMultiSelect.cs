/*
 * Lets the player pick several synchro materials at once. Taps toggle cards in the five synchro
 * slots kept in GameDocument, and cards that are in use or favourite are skipped. Each update
 * redraws the multi panel and recomputes the required price and gained EXP for the current base
 * card, and it shows those along with card possession. OK leaves through _proc01 to the previous
 * scene, and Reset sets all five slots to 0. The base _init sets the material-select mode first,
 * and this class then replaces it with the multi mode.
 */
using UnityEngine;
using GameScene;
using Common;
using DeckLayout;

namespace GameScene
{
    /// <summary>
    /// シンクロ合成カードボックス　複数素材　選択
    /// </summary>
    public class DeckCardBoxSynchroMaterialMultiSelect : DeckCardBoxSynchroBase
    {
        #region 変数
        //========================================================================//
        //					    変　数　・　定　数
        //========================================================================//
        LayoutDeckMulti m_multi;

        /// <summary>
        /// Number display for the price needed for synthesis, filled by _processPrice.
        /// </summary>
        LayoutNumber_Digit m_DigitNeedPrice;

        /// <summary>
        /// Number display for the EXP the base card would gain, and, below it, owned cards against
        /// the maximum.
        /// </summary>
        LayoutNumber_Digit m_GetEXP;
        LayoutNumber_PerMax m_SynchroPossession;
        #endregion

        #region コンストラクタ
        public DeckCardBoxSynchroMaterialMultiSelect()
            : base()
        {

        }
        #endregion
        //========================================================================//
        //					    内　部　処　理						    　									  //
        //========================================================================//	
        #region 内部処理
        /// <summary>
        /// 初期化
        /// </summary>
        override protected void _init()
        {
            // Base init runs first and sets the single-material mode, which the next call
            // overrides.
            base._init();
            Debug.LogWarning("シンクロ合成　素材まとめて選択");
            _setBoxMode(LayoutDeckCardBox.Mode.SelectSynchroMulti);
            _setLayerHeight(435f);
            _setScrollHeight(435f);
            _setScrollBarPos(0f, 20f);
            _setClippingEnable(true);

            // The multi panel supplies the OK and Reset buttons read in _proc00 and sits at (70,
            // 430).
            m_multi = new LayoutDeckMulti(lyt);
            m_multi.setVisible(true);
            m_multi.setPos(70f, 430f);

            // Three number displays are stacked at x 396 and y 484, 523 and 562, all built with
            // the same font type and argument 11.
            m_DigitNeedPrice = new LayoutNumber_Digit();
            m_DigitNeedPrice.type = LayoutNumberBase.NumberType.font_num_008;
            m_DigitNeedPrice.buildLyt(lyt, 11);
            m_DigitNeedPrice.setPos(396, 484f);

            m_GetEXP = new LayoutNumber_Digit();
            m_GetEXP.type = LayoutNumberBase.NumberType.font_num_008;
            m_GetEXP.buildLyt(lyt, 11);
            m_GetEXP.setPos(396f, 523f);

            //________所持（現在枚数 / 最大所持）
            m_SynchroPossession = new LayoutNumber_PerMax();
            m_SynchroPossession.type = LayoutNumberBase.NumberType.font_num_008;
            m_SynchroPossession.buildLyt(lyt, 11);
            m_SynchroPossession.setPos(396, 562f);

            // Possession stays hidden until the first _processPrice call makes it visible.
            m_SynchroPossession.visible = false;
            m_SynchroPossession.numberLimitFlag = false;
        }
        /// <summary>
        /// タッチの有効無効を切り替える
        /// </summary>
        /// <param name="touchEnable"></param>
        public override void setTouchEnable(bool touchEnable)
        {
            base.setTouchEnable(touchEnable);
            // The multi panel follows the box's touch state, and the state machine moves to
            // _proc03 when touch is off or _proc00 when it is on.
            m_multi.setTouchEnable(touchEnable);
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
            // Used or favourite cards are ignored; any other card toggles between selected and not
            // selected as a material.
            if (icon.isUse() == true ||
                GameDocument.Doc.MyCard_isFav(icon.serial) == true
                )
            {
                return;
            }

            if (GameDocument.Doc.Synchro_isSelect(icon.serial) == true)
            {
                GameDocument.Doc.Synchro_removeMaterial(icon.serial);
            }
            else
            {
                GameDocument.Doc.Synchro_pushMaterialCard(icon.serial);
            }
        }
        /// <summary>
        /// 通常
        /// </summary>
        override protected void _proc00()
        {
            base._proc00();
            if (m_multi.isSelected() == true)
            {
                switch (m_multi.btnId)
                {
                    case LayoutDeckMulti.BtnID.OK:
                        _changeProc(_proc01);
                        break;
                    case LayoutDeckMulti.BtnID.Reset:
                        // Reset empties all five material slots by writing serial 0, the same five
                        // slots _processPrice reads.
                        for (int i = 0; i < 5; i++)
                        {
                            GameDocument.Doc.Synchro_setCard_serial(i, 0);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 終了
        /// </summary>
        override protected void _proc01()
        {
            base._proc01();
            // Reaching this state at once returns to the previous scene, and the selections stay
            // in GameDocument.
            SceneDeckCardBox.PrevSceneChange();
        }
        /// <summary>
        /// 更新
        /// </summary>
        override protected void _update()
        {
            base._update();
            m_multi.OnUpdate();
            // Called every update, so the price and EXP follow selection changes on the same
            // frame.
            _processPrice();
        }



        #endregion
        //========================================================================//
        //					    デ　バ　ッ　グ　情　報							  //
        //========================================================================//
        #region デ バ ッ グ 情 報
        private void _processPrice()
        {
            int baseSerial = GameDocument.Doc.Synchro_getBaseCard_serial();
            int baseCardid = GameDocument.Doc.MyCard_getCardID(baseSerial);
            int baseLevel = GameDocument.Doc.MyCard_getCardLevel(baseSerial);
            int baseRarity = GameDocument.Doc.Card_getRarity(baseCardid);

            // Integer math runs left to right: rarity 3 and level 10 give 3 * 100 = 300, then 300
            // / 2 = 150, then 150 * 10 = 1500 per material, so 2 materials cost 3000.
            int needSynchroPricePerOne = baseRarity * 100 / 2 * baseLevel;
            int synchroSerialNum = GameDocument.Doc.Synchro_getSelectMaterialCount();
            int alpha = synchroSerialNum;
            int needSynchroPrice = needSynchroPricePerOne * alpha;

            int getEXP = 0;
            // The EXP of each of the five slots is taken against the base card's attribute and
            // added only when the slot holds an existing card.
            for (int i = 0; i < 5; i++)
            {
                int synchroSerial = GameDocument.Doc.Synchro_getCard_serial(i);
                int attr = GameDocument.Doc.MyCard_getAttribute(baseSerial);
                int expPerOne = GameDocument.Doc.MyCard_getMaterialExp(synchroSerial, attr);
                if (GameDocument.Doc.MyCard_isExist(synchroSerial) == true)
                {
                    getEXP += expPerOne;
                }
            }

            // A base card already at or above its max level gains nothing, so EXP is shown as 0.
            if (baseLevel >= GameDocument.Doc.MyCard_getCardMaxLv(baseSerial))
            {
                //カードのレベルが最大カードレベルのとき
                getEXP = 0;
            }

            m_DigitNeedPrice.visible = true;
            m_DigitNeedPrice.setValue(needSynchroPrice);
            m_DigitNeedPrice.OnUpdate();

            m_GetEXP.visible = true;
            m_GetEXP.setValue(getEXP);
            m_GetEXP.OnUpdate();

            m_SynchroPossession.visible = true;
            // Shows the number of cards owned against the card maximum.
            m_SynchroPossession.setValue(
                GameDocument.Doc.getCardNum(),
                GameDocument.Doc.getCardMax()
                );
            m_SynchroPossession.OnUpdate();
        }
        #endregion
    }

}
