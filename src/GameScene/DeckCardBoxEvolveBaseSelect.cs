using UnityEngine;
using GameScene;
using Common;
using DeckLayout;

namespace GameScene
{
	/// <summary>
	/// 進化合成カードボックス  ベースカード選択
	/// </summary>
	public class DeckCardBoxEvolveBaseSelect : DeckCardBox
	{
		//========================================================================//
		//					    コンストラクタ						    　									  //
		//========================================================================//
		#region コンストラクタ
		public DeckCardBoxEvolveBaseSelect()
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
			Debug.LogWarning("進化合成　ベースカード選択");
			_setBoxMode(LayoutDeckCardBox.Mode.Default);
		}
		/// <summary>
		/// カードアイコンが押下された時の処理
		/// </summary>
		/// <param name="icon"></param>
		protected override void _onSelectCard(LayoutCardIcon icon)
		{
			// Any owned card opens its detail; whether it can evolve is checked by the evolve
			// screen, which goes back here when it cannot.
			icon.playSnd();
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
				// Choosing a card makes it the evolve base and opens the evolve screen.
				SceneDeckCardBox.ChangeEvolveScene(selectCardSerial);
			}
			if (detail_back == true)
			{
				_changeProc(_proc00);
			}
		}
		#endregion

	}

}
