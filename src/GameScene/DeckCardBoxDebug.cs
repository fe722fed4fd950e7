/*
 * Runs the debug card grid with the same scene scroll and clipping layer as the normal card box,
 * but without a detail panel, a step queue or clipping of touches. OnInit finds the scroll and
 * layer, lets _init run, sets up the grid and fixes the scroll range. OnUpdate only passes the
 * scroll offset to the grid, and level edits are read back or undone through the grid.
 */
using System.Collections;
using WelteNix;
using Common;
using DeckLayout;

namespace GameScene
{
	/// <summary>
	/// カードボックス(デバッグ用 カードレベル編集)の基底クラス。
	/// DeckCardBox と同じく、シーンレイアウトの "Scroll" と "LayerSetting" を使って
	/// LayoutDeckCardBoxDebug のグリッドを出す。タップでレベル+1、長押しでレベル-1(グリッドの処理)。
	/// </summary>
	public class DeckCardBoxDebug
	{
		// グリッドの行の間隔と先頭行の位置(LayoutDeckCardBoxDebug と同じ値)
		private const int ROW_HEIGHT = 140;
		private const int ROW_TOP = 45;

		private LayoutDeckCardBoxDebug m_cardBox;
		private GmObjLayoutScroll m_scroll;
		private GmObjLayer m_layer;
		private LayoutDeckCardBox.Mode m_boxMode;

		public DeckCardBoxDebug()
		{
			m_boxMode = LayoutDeckCardBox.Mode.Default;
		}

		/// <summary>
		/// 現在のボックスモード(シーンは通常のカードボックスと同じ型で読む)
		/// </summary>
		public LayoutDeckCardBox.Mode BoxMode
		{
			get { return m_boxMode; }
		}

		/// <summary>
		/// 作成。layout はシーンのレイアウトで、"Scroll" と "LayerSetting" を持つこと。
		/// </summary>
		public void OnInit(GmObjLayout layout)
		{
			m_scroll = layout.FindObject("Scroll") as GmObjLayoutScroll;
			m_layer = layout.FindObject("LayerSetting") as GmObjLayer;

			m_cardBox = new LayoutDeckCardBoxDebug(layout);

			_init();

			m_cardBox.setLayer(m_layer.layer);
			m_cardBox.initialize();
			m_cardBox.setVisibleRemove(false);

			// Uses the same row formula as DeckCardBox: 12 cards give 3 rows and a range of 3 ×
			// 140 + 45 = 465, computed only once here.
			int rows = (m_cardBox.getCount() + 4) / 5;
			m_scroll.scrollMaxY = rows * ROW_HEIGHT + ROW_TOP;
		}

		public void OnUpdate()
		{
			m_cardBox.OnUpdate((int)m_scroll.scrollX, (int)m_scroll.scrollY);
		}

		public void finalize()
		{
			m_cardBox.finalize();
			// Resets the shared sort number on exit, as the normal card box does.
			SortNumber.SortNum = 0;
		}

		public void setTouchEnable(bool touchEnable)
		{
			m_cardBox.setTouchEnable(touchEnable);
			m_scroll.touchEnable = touchEnable;
		}

		/// <summary>
		/// ソート(番号の意味は DeckCardBox.compareCard と同じ)
		/// </summary>
		public void sort(int no)
		{
			// Uses the normal box's comparer, so both grids order cards the same way for a given
			// number.
			m_cardBox.Sort((int serial1, int serial2) => DeckCardBox.compareCard(no, serial1, serial2), no);
			SortNumber.SortNum = no;
		}

		public int getSortNo()
		{
			return m_cardBox.sortNo;
		}

		/// <summary>
		/// スクロールはシーンレイアウトの "Scroll" が自分でタッチを受けて行う
		/// </summary>
		public void OnTouchBegan(float x, float y)
		{
		}

		public void OnTouchMove(float x, float y)
		{
			m_cardBox.OnTouchMove(x, y);
		}

		public void OnTap(float x, float y)
		{
			// Taps go straight to the grid with no visible-area check.
			m_cardBox.OnTap(x, y);
		}

		public void OnLongTouch(float x, float y)
		{
			m_cardBox.OnLongTouch(x, y);
		}

		/// <summary>
		/// レベル変更の取り消し
		/// </summary>
		public void resetLevelUpIconList()
		{
			m_cardBox.resetLevelUpIconList();
		}

		/// <summary>
		/// レベルを変えたアイコン(LayoutCardIconDebug)の一覧
		/// </summary>
		public ArrayList collectLevelUpIconList()
		{
			return m_cardBox.collectLevelUpIconList();
		}

		protected void _setBoxMode(LayoutDeckCardBox.Mode mode)
		{
			m_boxMode = mode;
			// 2つの Mode は同じ値で別の型
			m_cardBox.boxMode = (LayoutDeckCardBoxDebug.Mode)mode;
		}

		protected virtual void _init() { }
	}
}
