using UnityEngine;
using GameScene;
using Common;
using DeckLayout;
using Tutorial;

namespace GameScene
{
	/// <summary>
	/// デッキ編成カードボックス  編成中のデッキの枠に入れるカードの選択
	/// </summary>
	public class DeckCardBoxFormation : DeckCardBox
	{
		//========================================================================//
		//					    コンストラクタ						    　									  //
		//========================================================================//
		#region コンストラクタ
		public DeckCardBoxFormation()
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
			Debug.LogWarning("デッキ編成　カード選択");
			_setBoxMode(LayoutDeckCardBox.Mode.Formation);

			// Cards already in the deck being edited are shown as in use and cannot be selected.
			_setDeckIndex(SceneDeckFormation.getEditDeckIndex());
		}
		/// <summary>
		/// セットアップ
		/// </summary>
		override protected void _setup()
		{
			base._setup();

			// Only a sub slot can be emptied; the leader slot always keeps a card.
			if (SceneDeckCardBox.isSubCardSelect())
			{
				_setUseRemoveButton(true);

				// During the tutorial the remove button is shown but cannot be tapped.
				if (TutorialSave.Instance.isTutorialEnable())
				{
					_setTouchEnableRemove(false);
				}
			}
		}
		/// <summary>
		/// カードアイコンが押下された時の処理
		/// </summary>
		/// <param name="icon"></param>
		protected override void _onSelectCard(LayoutCardIcon icon)
		{
			icon.playSnd();
			_showDetail(icon.serial);
			_changeProc(_proc01);

			// Greys out select for a card already in this deck.
			_selectDisable(false);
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
		}
		/// <summary>
		/// 詳細
		/// </summary>
		override protected void _proc01()
		{
			if (isFirst)
			{
				_setTouchEnable(false);
			}

			if (detail_showInfomation == true)
			{
				SceneDeckCardBox.ChangeDetailScene(selectCardSerial);
			}
			if (detail_selected == true)
			{
				// The card goes into the slot being edited and the formation screen opens again.
				SceneDeckCardBox.ChangeFormationScene(selectCardSerial);
			}
			if (detail_back == true)
			{
				_changeProc(_proc00);
			}
		}
		/// <summary>
		/// 選択外す
		/// </summary>
		override protected void _onTapRemoveButton()
		{
			base._onTapRemoveButton();

			// Serial 0 empties the slot.
			SceneDeckCardBox.ChangeFormationScene(0);
		}
		#endregion

	}

}
