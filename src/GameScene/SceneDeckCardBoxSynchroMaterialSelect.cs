/*
 * Provides the shared base for synchro material boxes, which only sets the material-select mode,
 * and the box that picks one material at a time. In the unit box, a tap opens the card's detail,
 * and select writes the serial as the current pick in GameDocument and goes back to the previous
 * scene. The remove button clears every slot holding the card that was picked when the box opened
 * and also goes back. As in base selection, m_frame times the tutorial arrow after a back from
 * detail.
 */
using UnityEngine;
using GameScene;
using Common;
using DeckLayout;
using Tutorial;

namespace GameScene
{
	/// <summary>
	/// シンクロ合成カードボックス　ベースカード用
	/// </summary>
	public class DeckCardBoxSynchroBase : DeckCardBox
	{
		#region コンストラクタ
		public DeckCardBoxSynchroBase()
			: base()
		{

		}
		#endregion
        //========================================================================//
        //					    内　部　処　理						    　									  //
        //========================================================================//	
        #region 内　部　処　理
        /// <summary>
        /// 初期化
        /// </summary>
        override protected void _init()
        {
            _setBoxMode(LayoutDeckCardBox.Mode.SelectSynchroMaterial);
        }
        #endregion
    }

    /// <summary>
    /// シンクロ合成カードボックス　１体１体素材　選択
    /// </summary>
    public class DeckCardBoxSynchroMaterialUnitSelect : DeckCardBoxSynchroBase
	{
        /// <summary>
        /// m_isTapRemove is set once remove has run; m_selectMaterialCardSerial is the pick
        /// captured at init; m_frame is the tutorial arrow counter.
        /// </summary>
        private bool m_isTapRemove;
        private int m_selectMaterialCardSerial;
        private int m_frame;

		#region コンストラクタ
		public DeckCardBoxSynchroMaterialUnitSelect()
			: base()
		{

		}
		#endregion
        //========================================================================//
        //					    内　部　処　理						    　									  //
        //========================================================================//	
        #region 内　部　処　理
        /// <summary>
        /// 初期化
        /// </summary>
        override protected void _init()
        {
            base._init();
            Debug.LogWarning("シンクロ合成　選択");
            // Starting at 2 keeps the arrow hidden on entry; back from detail resets it to 0, and
            // the arrow shows when it reaches 1.
            m_frame = 2;

            m_isTapRemove = false;
            // Captured once, so remove acts on the card picked before this box opened, not on the
            // card being viewed in detail.
            m_selectMaterialCardSerial = GameDocument.Doc.Synchro_getSelectCard_serial();
            Debug.LogWarning("選択されたカードシリアル " + GameDocument.Doc.Synchro_getSelectCard_serial());
        }
        override protected void _setup()
        {
            base._setup();
            // The remove button is added for every box of this type, but it cannot be touched
            // while the tutorial is on.
            _setUseRemoveButton(true);

            if (TutorialSave.Instance.isTutorialEnable())
            {
                _setTouchEnableRemove(false);
            }
        }
        /// <summary>
        /// カードアイコンが押下された時の処理
        /// </summary>
        /// <param name="icon"></param>
        protected override void _onSelectCard(LayoutCardIcon icon)
        {
            // Icons with card id 0 do nothing.
            if (icon.cardid == 0)
            {
                return;
            }
            icon.playSnd();
            _showDetail(icon.serial);
            _changeProc(_proc01);
            // Every real card opens its detail, but select is disabled for cards that are in use,
            // favourite or already chosen as a material.
            if (icon.isUse() == true ||
                GameDocument.Doc.MyCard_isFav(icon.serial) == true ||
                GameDocument.Doc.Synchro_isSelect(icon.serial) == true
                )
            {
                _selectDisable(true);
            }

            _infoDisable();

        }
        /// <summary>
        /// 通常
        /// </summary>
        override protected void _proc00()
        {
            if (isFirst)
            {
                _setTouchEnable(true);
            }

            // The arrow logic runs only at step 1 of the synchro tutorial, and the title bar stays
            // locked on each frame of it.
            if (TutorialSave.Instance.FlagCheck(TUTORIAL_PHASE.SYNCHRO, 1) && TutorialSave.Instance.isTutorialEnable())
            {
                User.Main.getLytTitle().touchEnable = false;

                if (m_frame == 1)
                {
                    TutorialArrow.Show(TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE, 25, 50, 80, 575);
                }

                if (m_frame <= 1)
                {
                    m_frame++;
                }
            }
        }
        /// <summary>
        /// 詳細
        /// </summary>
        override protected void _proc01()
        {
            if (isFirst)
            {
                _setTouchEnable(false);
                TutorialArrow.DeleteAll();
            }

            if (detail_showInfomation == true)
            {
                SceneDeckCardBox.ChangeDetailScene(selectCardSerial);
            }
            if (detail_selected == true)
            {
                // Select stores the viewed card as the current pick and leaves at once; the slot
                // assignment itself is not done in this method.
                GameDocument.Doc.Synchro_setSelectCard_serial(selectCardSerial);
                SceneDeckCardBox.PrevSceneChange();
                TutorialArrow.DeleteAll();
            }
            if (detail_back == true)
            {
                _changeProc(_proc00);
                m_frame = 0;
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        override protected void _update()
        {
            base._update();

            if (m_isTapRemove)
            {
                return;
            }
            
        }
        /// <summary>
        /// 選択外す
        /// </summary>
        override protected void _onTapRemoveButton()
        {
            base._onTapRemoveButton();

            // Every one of the five slots equal to the captured serial is set to 0, so a card
            // stored twice is cleared from both.
            for (int i = 0; i < 5; i++)
            {
                int num = GameDocument.Doc.Synchro_getCard_serial(i);
                if (num == m_selectMaterialCardSerial)
                {
                    GameDocument.Doc.Synchro_setCard_serial(i, 0);
                }
                Debug.LogWarning(GameDocument.Doc.Synchro_getCard_serial(i) + "," + selectCardSerial);
            }

            SceneDeckCardBox.PrevSceneChange();

            // The flag is set after the scene change is requested, and from then on _update
            // returns early.
            m_isTapRemove = true;
        }

        #endregion

    }
}
