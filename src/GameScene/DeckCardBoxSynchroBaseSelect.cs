/*
 * Handles the card box used to pick the base card for synchro. Tapping a card opens its detail,
 * and choosing select there passes the serial to SceneDeckCardBox as the base card, while back
 * returns to the list. During the synchro tutorial, _proc00 locks the title bar and uses m_frame
 * as a short countdown before showing the guide arrow.
 */
using UnityEngine;
using GameScene;
using Common;
using DeckLayout;
using Tutorial;

namespace GameScene
{
	/// <summary>
	/// シンクロ合成カードボックス  ベースカード選択
	/// </summary>
	public class DeckCardBoxSynchroBaseSelect : DeckCardBox
	{
		/// <summary>
		/// Tutorial arrow counter: the arrow is shown only on the frame where it equals 1, and
		/// counting stops at 2.
		/// </summary>
		private int m_frame;
		//========================================================================//
		//					    コンストラクタ						    　									  //
		//========================================================================//
		#region コンストラクタ
		public DeckCardBoxSynchroBaseSelect()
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
			Debug.LogWarning("シンクロ合成　ベースカード選択");
			_setBoxMode(LayoutDeckCardBox.Mode.SynchroBaseCard);

            // Starting at 2 means no arrow is shown from this box on first entry; a back from
            // detail resets it to 0, so the arrow appears two frames later, as 0 becomes 1 and
            // then 1 shows.
            m_frame = 2;
		}
		/// <summary>
		/// カードアイコンが押下された時の処理
		/// </summary>
		/// <param name="icon"></param>
		protected override void _onSelectCard(LayoutCardIcon icon)
		{
            icon.playSnd();
			// The detail view is opened and the state moves to _proc01, which polls its buttons;
			// _infoDisable runs after the detail is shown.
			_showDetail(icon.serial);
			_changeProc(_proc01);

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

            // While the synchro tutorial runs, the title bar stays untouchable on every frame of
            // this state.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO) && TutorialSave.Instance.isTutorialEnable())
            {
                User.Main.getLytTitle().touchEnable = false;

                if (m_frame == 1)
                {
                    TutorialArrow.Show(TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE, 25, 50, 80, 440);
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
            // On entry, the list is locked and any tutorial arrow is removed while the detail is
            // up.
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
				// Select hands the base card to the scene but does not change the state here.
				SceneDeckCardBox.SetSynchroBaseCard(selectCardSerial);
				TutorialArrow.DeleteAll();
			}
			if (detail_back == true)
			{
                _changeProc(_proc00);
                // Back resets the counter so the tutorial arrow is shown again after returning.
                m_frame = 0;
			}
		}
		#endregion

	}

}
