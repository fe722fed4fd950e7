/*
 * Runs an owned-card grid screen by wiring a LayoutDeckCardBox grid, the scene's scroll and
 * clipping layer, and a card detail panel, leaving the screen's behavior to subclass hooks. OnInit
 * builds everything in a fixed order (_init, grid setup, _setup, scroll size) and queues _proc00.
 * Each OnUpdate first hands a tapped card to _onSelectCard, then switches steps and runs the
 * current one. It then runs _update, the detail panel, and the grid with the current scroll
 * offset. Detail button presses are kept in the detail_ flags for the current step to read.
 */
using System;
using System.Collections.Generic;
using WelteNix;
using Common;
using DeckLayout;

namespace GameScene
{
	/// <summary>
	/// カードボックス（所持カード一覧）の基底クラス。
	/// 5x5 のカードグリッド(LayoutDeckCardBox)、シーンレイアウトの "Scroll"(スクロール量とバー)と
	/// "LayerSetting"(グリッドを切り抜くレイヤーカメラ)、カード詳細(CharaDetail)をまとめ、
	/// サブクラスが _proc00～_proc03 の処理を書く。_changeProc は次の処理を予約するだけで、
	/// 切り替えは次の OnUpdate で行い、その回だけ isFirst が true になる。
	/// </summary>
	public class DeckCardBox
	{
		/// <summary>
		/// OnEvent に渡すリストは [EventID, 通信番号(int)]。
		/// </summary>
		public enum EventID
		{
			/// <summary>
			/// These are the only two event values; the base OnEvent ignores both.
			/// </summary>
			WWW_SUCCESS,
			WWW_FAILURE,
		}

		// グリッドの行の間隔と先頭行の位置(LayoutDeckCardBox と同じ値)
		private const int ROW_HEIGHT = 140;
		private const int ROW_TOP = 45;

		private LayoutDeckCardBox m_cardBox;
		private GmObjLayoutScroll m_scroll;
		private GmObjLayer m_layer;
		private CharaDetail m_detail;
		private LayoutDeckCardBox.Mode m_boxMode;
		/// <summary>
		/// When false, taps and long presses anywhere reach the grid; see _isOutOfBox.
		/// </summary>
		private bool m_clippingEnable;

		/// <summary>
		/// m_proc is the running step and m_procNext the requested one; they differ only between a
		/// _changeProc call and the next OnUpdate.
		/// </summary>
		private Action m_proc;
		private Action m_procNext;

		public DeckCardBox()
		{
			m_boxMode = LayoutDeckCardBox.Mode.Default;
			m_clippingEnable = false;
		}

		#region 公開
		/// <summary>
		/// 現在のボックスモード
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
			lyt = layout;
			m_scroll = layout.FindObject("Scroll") as GmObjLayoutScroll;
			m_layer = layout.FindObject("LayerSetting") as GmObjLayer;

			m_cardBox = new LayoutDeckCardBox(layout);
			// タップされたカードは OnUpdate で _onSelectCard へ、長押しは _onLongTouchCard へ
			m_cardBox.cardSelectCallback = (LayoutCardIcon icon) =>
			{
				// Empty slots have card ID 0 and are never passed on.
				if (icon.cardid != 0)
				{
					_onLongTouchCard(icon);
				}
			};
			m_cardBox.OnTapRemoveButton = _onTapRemoveButton;
			m_cardBox.ViewCardCallback = _viewCardCallback;

			m_detail = new CharaDetail(layout);
			m_detail.setCallback(_onTouchDetail);

			// _init runs before the grid's setLayer and initialize, and _setup runs after them;
			// the scroll size is computed last, so it counts whatever cards the grid holds after
			// _setup.
			_init();

			// グリッドは切り抜きレイヤーに描く(アイコンは initialize で親のレイヤーを受け継ぐ)
			m_cardBox.setLayer(m_layer.layer);
			m_cardBox.initialize();
			// 解除ボタンは使うサブクラスだけが _setup で出す
			m_cardBox.setVisibleRemove(false);

			_setup();
			_setupScrollSize();

			// m_proc starts as null, so the first OnUpdate always switches to _proc00 with isFirst
			// true.
			_changeProc(_proc00);
		}

		/// <summary>
		/// 毎フレーム
		/// </summary>
		public void OnUpdate()
		{
			// タップの選択はグリッドの更新で消えるので、その前に読む。
			// 詳細が閉じ切るまで(閉じる演出中も)次の詳細は開けないので、その間のタップは捨てる。
			LayoutCardIcon icon = m_cardBox.SelectIcon;
			if (icon != null && icon.cardid != 0 && !m_detail.isShow())
			{
				// Because this runs before the step switch below, a _changeProc call made in
				// _onSelectCard takes effect in this same frame.
				_onSelectCard(icon);
			}

			isFirst = false;
			// Delegates compare by target and method, so requesting the step that is already
			// running does not make isFirst true again.
			if (m_proc != m_procNext)
			{
				m_proc = m_procNext;
				isFirst = true;
			}
			if (m_proc != null)
			{
				m_proc();
			}

			_update();

			m_detail.OnUpdate();
			// Scroll offsets are truncated to whole pixels for the grid.
			m_cardBox.OnUpdate((int)m_scroll.scrollX, (int)m_scroll.scrollY);
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void finalize()
		{
			_finalize();
			m_cardBox.finalize();
			// アイコンの表示項目はソート番号に従うので、画面を出るときに戻す
			SortNumber.SortNum = 0;
		}

		/// <summary>
		/// イベント受け取り。paramList は [EventID, 通信番号]。
		/// </summary>
		public virtual void OnEvent(List<object> paramList)
		{
		}

		/// <summary>
		/// カードとスクロールのタッチ有効無効
		/// </summary>
		public virtual void setTouchEnable(bool touchEnable)
		{
			_setTouchEnable(touchEnable);
		}

		/// <summary>
		/// ソート。番号はソートダイアログのボタン番号(SortNumber.SortNum にも入れ、アイコンの表示項目を決める)
		/// </summary>
		public void sort(int no)
		{
			// Each comparison looks the two cards up in GameDocument through compareCard.
			m_cardBox.Sort((int serial1, int serial2) => compareCard(no, serial1, serial2), no);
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
			if (_isOutOfBox(y))
			{
				return;
			}
			m_cardBox.OnTap(x, y);
		}

		public void OnLongTouch(float x, float y)
		{
			if (_isOutOfBox(y))
			{
				return;
			}
			m_cardBox.OnLongTouch(x, y);
		}

		/// <summary>
		/// カードの並び順。番号はソートダイアログのボタン番号:
		/// 3 お気に入り, 4 属性, 5 攻撃力, 6 HP, 7 回復力, 9 種類, 10 レベル, 11 コスト, 12 レアリティ,
		/// それ以外(13 入手順を含む)はシリアル昇順。属性と種類は昇順、他は大きい順。
		/// 同じ値はシリアル昇順、解除ボタンの枠(-1)は常に先頭。
		/// </summary>
		internal static int compareCard(int sortNo, int serial1, int serial2)
		{
			if (serial1 == LayoutDeckCardBox.REMOVE_BUTTON || serial2 == LayoutDeckCardBox.REMOVE_BUTTON)
			{
				// With -1 on one side, the subtraction is negative for it; for example, (-1, 57)
				// returns -58, so the remove slot sorts first.
				return serial1 - serial2;
			}

			GameDocument doc = GameDocument.Doc;
			// An unknown sort number leaves both values at 0, which falls through to serial order.
			int v1 = 0;
			int v2 = 0;
			switch (sortNo)
			{
				case 3:
					// Favorite, attack, HP, heal, level, cost and rarity read serial2 into v1 and
					// serial1 into v2, which reverses the order. For example, attack 800 for
					// serial 20 and 500 for serial 10 make compare(10, 20) return 1, so serial 20
					// comes first.
					v1 = doc.MyCard_isFav(serial2) ? 1 : 0;
					v2 = doc.MyCard_isFav(serial1) ? 1 : 0;
					break;
				case 4:
					v1 = doc.MyCard_getAttribute(serial1);
					v2 = doc.MyCard_getAttribute(serial2);
					break;
				case 5:
					v1 = doc.MyCard_getCardAtk(serial2);
					v2 = doc.MyCard_getCardAtk(serial1);
					break;
				case 6:
					v1 = doc.MyCard_getCardHP(serial2);
					v2 = doc.MyCard_getCardHP(serial1);
					break;
				case 7:
					v1 = doc.MyCard_getCardHeal(serial2);
					v2 = doc.MyCard_getCardHeal(serial1);
					break;
				case 9:
					v1 = doc.Card_getCardType(doc.MyCard_getCardID(serial1));
					v2 = doc.Card_getCardType(doc.MyCard_getCardID(serial2));
					break;
				case 10:
					v1 = doc.MyCard_getCardLevel(serial2);
					v2 = doc.MyCard_getCardLevel(serial1);
					break;
				case 11:
					v1 = doc.MyCard_getCardCost(serial2);
					v2 = doc.MyCard_getCardCost(serial1);
					break;
				case 12:
					v1 = doc.Card_getRarity(doc.MyCard_getCardID(serial2));
					v2 = doc.Card_getRarity(doc.MyCard_getCardID(serial1));
					break;
			}
			if (v1 != v2)
			{
				// Values are compared rather than subtracted, so the result here is only -1 or 1.
				return v1 < v2 ? -1 : 1;
			}
			return serial1 - serial2;
		}
		#endregion

		#region サブクラス用
		/// <summary>
		/// シーンのレイアウト(下部パネルなどの親)
		/// </summary>
		protected GmObjLayout lyt { get; private set; }

		/// <summary>
		/// 現在の処理に切り替わった最初のフレームだけ true
		/// </summary>
		protected bool isFirst { get; private set; }

		/// <summary>
		/// カード詳細で押されたボタン(_showDetail で下ろす)
		/// </summary>
		protected bool detail_showInfomation { get; private set; }
		/// <summary>
		/// _onTouchDetail sets these flags from the detail panel's buttons.
		/// </summary>
		protected bool detail_selected { get; private set; }
		protected bool detail_back { get; private set; }
		protected bool detail_fav { get; private set; }
		protected bool detail_remove { get; private set; }

		/// <summary>
		/// 詳細を開いたカードのシリアル
		/// </summary>
		protected int selectCardSerial { get; private set; }

		/// <summary>
		/// 次の処理を予約する。切り替えは次の OnUpdate。
		/// </summary>
		protected void _changeProc(Action procNext)
		{
			// Only the latest request before the next OnUpdate counts; an earlier one is
			// overwritten.
			m_procNext = procNext;
		}

		protected void _setBoxMode(LayoutDeckCardBox.Mode mode)
		{
			m_boxMode = mode;
			// The mode is also kept here, because BoxMode reads this copy.
			m_cardBox.boxMode = mode;
		}

		/// <summary>
		/// 使用中判定をするデッキ(Formation モードのグリッドとカード詳細の選択不可判定)
		/// </summary>
		protected void _setDeckIndex(int deckindex)
		{
			m_cardBox.deckindex = deckindex;
			m_detail.setDeckIndex(deckindex);
		}

		/// <summary>
		/// カード詳細で選択ボタンの代わりにお気に入り登録・解除ボタンを出す
		/// </summary>
		protected void _setDetailFavUse(bool favUse)
		{
			m_detail.favUse = favUse;
		}

		/// <summary>
		/// グリッドを切り抜くレイヤーの高さ
		/// </summary>
		protected void _setLayerHeight(float height)
		{
			m_layer.sizeHeight = height;
		}

		protected void _setScrollHeight(float height)
		{
			m_scroll.sizeHeight = height;
		}

		protected void _setScrollBarPos(float x, float y)
		{
			m_scroll.scrollBarPosX = x;
			m_scroll.scrollBarPosY = y;
		}

		/// <summary>
		/// true にすると、スクロールの表示範囲(高さ)の外のタップと長押しはカードに届かない
		/// </summary>
		protected void _setClippingEnable(bool enable)
		{
			m_clippingEnable = enable;
		}

		protected void _setTouchEnable(bool touchEnable)
		{
			m_cardBox.setTouchEnable(touchEnable);
			m_scroll.touchEnable = touchEnable;
		}

		/// <summary>
		/// 解除ボタンをグリッドの先頭に出す・消す
		/// </summary>
		protected void _setUseRemoveButton(bool use)
		{
			m_cardBox.setVisibleRemove(use);
		}

		protected void _setTouchEnableRemove(bool touchEnable)
		{
			m_cardBox.setTouchEnableRemove(touchEnable);
		}

		/// <summary>
		/// 所持カードのカード詳細を開き、ボタンのフラグを下ろす
		/// </summary>
		protected void _showDetail(int serial)
		{
			selectCardSerial = serial;
			// Flags from the previous detail are cleared, so a step reading them sees only presses
			// made on this card.
			detail_showInfomation = false;
			detail_selected = false;
			detail_back = false;
			detail_fav = false;
			detail_remove = false;

			GameDocument doc = GameDocument.Doc;
			m_detail.serial = serial;
			m_detail.level = doc.MyCard_getCardLevel(serial);
			m_detail.cost = doc.MyCard_getCardCost(serial);
			m_detail.hp = doc.MyCard_getCardHP(serial);
			m_detail.atk = doc.MyCard_getCardAtk(serial);
			m_detail.lic = doc.MyCard_getCardHeal(serial);
			m_detail.Show(doc.MyCard_getCardID(serial), doc.MyCard_getAttribute(serial), 0);
		}

		protected void _selectDisable(bool force)
		{
			m_detail.selectDisable(force);
		}

		protected void _infoDisable()
		{
			m_detail.infoDisable();
		}

		/// <summary>
		/// 所持カードを読み直す(並び順はそのまま)
		/// </summary>
		protected void _cardBoxUpdate()
		{
			m_cardBox.UpdateMyCard();
		}

		/// <summary>
		/// スクロール幅をカード枚数(5枚で1行)に合わせる
		/// </summary>
		protected void _setupScrollSize()
		{
			// Rounds the card count up to whole rows: 23 cards give 5 rows and a scroll range of 5
			// × 140 + 45 = 745; an empty box gives 45.
			int rows = (m_cardBox.getCount() + 4) / 5;
			m_scroll.scrollMaxY = rows * ROW_HEIGHT + ROW_TOP;
			m_scroll.LimitScrollY();
		}
		#endregion

		#region フック
		protected virtual void _init() { }
		protected virtual void _setup() { }
		protected virtual void _update() { }
		protected virtual void _finalize() { }

		/// <summary>通常(一覧)</summary>
		protected virtual void _proc00() { }
		/// <summary>詳細・確認</summary>
		protected virtual void _proc01() { }
		/// <summary>通信後</summary>
		protected virtual void _proc02() { }
		/// <summary>待機(タッチ無効中)</summary>
		protected virtual void _proc03() { }

		/// <summary>カードがタップされた(カードの無い枠は来ない)</summary>
		protected virtual void _onSelectCard(LayoutCardIcon icon) { }
		/// <summary>カードが長押しされた(押している間毎フレーム来る)</summary>
		protected virtual void _onLongTouchCard(LayoutCardIcon icon) { }
		/// <summary>解除ボタンが押された</summary>
		protected virtual void _onTapRemoveButton() { }
		/// <summary>グリッドがアイコンを描く直前(index はグリッド上の位置 0～24)</summary>
		protected virtual void _viewCardCallback(int index, LayoutCardIcon icon) { }
		#endregion

		#region 内部
		/// <summary>
		/// 詳細のボタン。戻る・お気に入り登録・解除では詳細を閉じる。
		/// </summary>
		private void _onTouchDetail(CharaDetail.TouchID id)
		{
			switch (id)
			{
				// Select and ShowInfomation leave the detail open; the other buttons close it, and
				// all flags stay set until the next _showDetail.
				case CharaDetail.TouchID.Select:
					detail_selected = true;
					break;
				case CharaDetail.TouchID.ShowInfomation:
					detail_showInfomation = true;
					break;
				case CharaDetail.TouchID.BackTo:
					detail_back = true;
					m_detail.Close();
					break;
				case CharaDetail.TouchID.Fav:
					detail_fav = true;
					m_detail.Close();
					break;
				case CharaDetail.TouchID.Remove:
					detail_remove = true;
					m_detail.Close();
					break;
			}
		}

		private bool _isOutOfBox(float y)
		{
			if (!m_clippingEnable)
			{
				return false;
			}
			// スクロールは scrollY だけ上に動くので、オフセットを足すと表示枠の上端になる
			float top = m_scroll.resultPosY + m_scroll.GetClippingOffsetY();
			// The box spans [top, top + sizeHeight): with top 200 and height 500, a touch at y 699
			// reaches the grid and one at y 700 does not.
			return (y < top || y >= top + m_scroll.sizeHeight);
		}
		#endregion
	}
}
