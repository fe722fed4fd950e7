/*
 * On init it logs a warning and sets the card box to default mode; everything else is inherited
 * from DeckCardBoxDebug.
 */
using UnityEngine;
using DeckLayout;

namespace GameScene
{
	/// <summary>
	/// 所持カード一覧(デバッグ用 カードレベル編集)
	/// </summary>
	public class DeckCardBoxMyCardListDebug : DeckCardBoxDebug
	{
		public DeckCardBoxMyCardListDebug()
			: base()
		{

		}

		/// <summary>
		/// 初期化
		/// </summary>
		override protected void _init()
		{
			Debug.LogWarning("所持カード一覧 デバッグ");
			_setBoxMode(LayoutDeckCardBox.Mode.Default);
		}
	}
}
