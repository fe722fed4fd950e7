using System.Collections.Generic;
using UnityEngine;
using GameScene;
using Common;
using DeckLayout;

namespace GameScene
{
	/// <summary>
	/// 所持カード一覧  カードの閲覧とお気に入り(ロック)の登録・解除
	/// </summary>
	public class DeckCardBoxMyCardList : DeckCardBox
	{
		/// <summary>
		/// お気に入り登録・解除の通信ファイル。どこにも名前の無い通信なので、
		/// メールのロック(WWW/Mail/WWW_MailLockFriend, WWW_MailUnLockFriend)に倣った名前。
		/// パラメータはカードシリアル1つ。
		/// </summary>
		private const string WWW_CARD_LOCK = "WWW/Deck/WWW_CardLock";
		private const string WWW_CARD_UNLOCK = "WWW/Deck/WWW_CardUnLock";

		//========================================================================//
		//					    コンストラクタ						    　									  //
		//========================================================================//
		#region コンストラクタ
		public DeckCardBoxMyCardList()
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
			Debug.LogWarning("所持カード一覧");
			_setBoxMode(LayoutDeckCardBox.Mode.Default);

			// The detail shows the favourite buttons instead of select.
			_setDetailFavUse(true);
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
		}
		/// <summary>
		/// カードアイコンが長押しされた時の処理
		/// </summary>
		/// <param name="icon"></param>
		protected override void _onLongTouchCard(LayoutCardIcon icon)
		{
			// A long press opens the card detail screen through the owning scene.
			SceneDeckCardBox scene = lyt.touchListener as SceneDeckCardBox;
			if (scene != null)
			{
				scene.OnLongTouchCardIcon(icon);
			}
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
			if (detail_fav == true)
			{
				// The detail has closed; the box waits with touch off until the reply.
				SceneDeckCardBox.AddWWWParam(selectCardSerial);
				SceneDeckCardBox.WWWConnectStart(WWW_CARD_LOCK, SceneDeckCardBox.WWWID_CARD_LOCK);
				_changeProc(_proc03);
			}
			if (detail_remove == true)
			{
				SceneDeckCardBox.AddWWWParam(selectCardSerial);
				SceneDeckCardBox.WWWConnectStart(WWW_CARD_UNLOCK, SceneDeckCardBox.WWWID_CARD_UNLOCK);
				_changeProc(_proc03);
			}
			if (detail_back == true)
			{
				_changeProc(_proc00);
			}
		}
		/// <summary>
		/// イベントを受け取る
		/// </summary>
		/// <param name="paramList">送られてきたparamList</param>
		public override void OnEvent(List<object> paramList)
		{
			base.OnEvent(paramList);
			if (paramList == null)
				return;
			if (paramList.Count < 2)
				return;
			if ((paramList[0] is EventID) == false)
				return;
			if ((paramList[1] is int) == false)
				return;

			int arg = (int)paramList[1];

			// Success or failure of the lock request ends the wait; the scene reloads the card
			// data (and so the favourite marks) after a success.
			if (arg == SceneDeckCardBox.WWWID_CARD_LOCK || arg == SceneDeckCardBox.WWWID_CARD_UNLOCK)
			{
				_changeProc(_proc00);
			}
		}
		#endregion

	}

}
