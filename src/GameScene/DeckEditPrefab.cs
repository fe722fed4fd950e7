/*
 * Draws a five-slot deck row from one layout file and keeps its card icons in step with serials
 * set from outside. setupTask must run first: it loads and attaches the layout, creates the icon
 * array and marks every slot stale. Until then, Update, setTouchEnable and the touch handlers have
 * no icons to work on. Each Update rebuilds only the slots whose serial changed, then refreshes
 * level and cost from GameDocument for all five. FinishTask returns the icons and the layout, and
 * frees the object for DeckEditPrefabPool to hand out again.
 */
using System;
using WelteNix;
using Common;

namespace GameScene
{
	/// <summary>
	/// デッキ編成画面の5枠編集(使い回し)。DeckLayout.LayoutDeckFormation と同じレイアウトと並びで、
	/// 枠 0(リーダー)～4 のカードをレベルとコスト付きで、リーダースキルを出す。
	/// 中身は setCardSerial で枠ごとに入れ、変わった枠だけ次の Update でアイコンを作り直す。
	/// 枠のタップで (デッキ番号, 枠番号)、長押しでそのアイコンを setEvent の関数に渡す。
	/// </summary>
	public class DeckEditPrefab
	{
		private const int SLOT_COUNT = 5;
		/// <summary>
		/// X offset of each slot's icon inside the layout, indexed by slot; slot 0 at 52 sits 160
		/// left of slot 1, while slots 1 to 4 are 100 apart.
		/// </summary>
		private static readonly float[] ICON_POS_X = { 52f, 212f, 312f, 412f, 512f };
		private const float ICON_POS_Y = 85f;

		private bool m_isUse;
		private GmObjLayout m_parent;
		private GmObjLayout m_lyt;
		private LayoutCardIcon[] m_icon;
		private int[] m_serial;			// 入れられたシリアル
		/// <summary>
		/// Compared with m_serial on each Update; when they differ, the slot's icon is rebuilt and
		/// this entry takes the new serial.
		/// </summary>
		private int[] m_shown;			// アイコンを作ったシリアル
		private bool[] m_touchEnable;
		private int m_deckIndex;

		private Action<int, int> m_onTap;
		private Action<LayoutCardIcon> m_onLongTouch;

		private float m_posX;
		private float m_posY;

		public DeckEditPrefab()
		{
			m_isUse = false;
			m_serial = new int[SLOT_COUNT];
			m_shown = new int[SLOT_COUNT];
			m_touchEnable = new bool[SLOT_COUNT];
		}

		public bool isUsePrefab { get { return m_isUse; } }

		/// <summary>
		/// 親レイアウトに付けて使用中にする。枠はすべてタッチ有効に戻る。
		/// </summary>
		public void setupTask(GmObjLayout parent)
		{
			m_parent = parent;
			GmXMLLayout loader = new GmXMLLayout();
			// Loaded anew on every setupTask; FinishTask gives it back through the parent's
			// ReleaseObject.
			m_lyt = loader.LoadFile("Layout/Deck/LayoutDeckFormation", this, 0) as GmObjLayout;
			m_lyt.SetLayerChildAll(parent.layer);
			parent.AddObject(m_lyt);
			// Applies a position given to setPos before setup; after setup, setPos moves the
			// layout directly.
			m_lyt.posX = m_posX;
			m_lyt.posY = m_posY;

			m_icon = new LayoutCardIcon[SLOT_COUNT];
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				// Serials go back to 0 on each setup, so a reused object does not keep the
				// previous deck's cards.
				m_serial[i] = 0;
				// 最初の Update で全部の枠を作る
				m_shown[i] = -1;
				m_touchEnable[i] = true;
			}
			m_isUse = true;
		}

		public void setPos(float x, float y)
		{
			m_posX = x;
			m_posY = y;
			if (m_lyt != null)
			{
				m_lyt.posX = x;
				m_lyt.posY = y;
			}
		}

		/// <summary>
		/// onTap(デッキ番号, 枠番号) はタップ、onLongTouch(アイコン) は長押し
		/// </summary>
		public void setEvent(Action<int, int> onTap, Action<LayoutCardIcon> onLongTouch)
		{
			m_onTap = onTap;
			m_onLongTouch = onLongTouch;
		}

		/// <summary>
		/// 枠ごとのタッチ有効無効(アイコンを作り直しても残る)
		/// </summary>
		public void setTouchEnable(int slot, bool touchEnable)
		{
			// The flag is kept so _buildIcon can apply it to a replacement icon. m_icon exists
			// only after setupTask, so calling this earlier fails on the null array.
			m_touchEnable[slot] = touchEnable;
			if (m_icon[slot] != null)
			{
				m_icon[slot].setTouchEnable(touchEnable);
			}
		}

		public void setCardSerial(int slot, int serial)
		{
			m_serial[slot] = serial;
		}

		/// <summary>
		/// タップで渡すデッキ番号
		/// </summary>
		public void setDeckIndex(int deckIndex)
		{
			m_deckIndex = deckIndex;
		}

		public void Update()
		{
			GameDocument doc = GameDocument.Doc;
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				// For example, after setCardSerial(2, 1234) only slot 2 differs from m_shown and
				// is rebuilt; the other four keep their icons.
				if (m_serial[i] != m_shown[i])
				{
					_buildIcon(i);
				}
				// Level and cost are read again every frame, so a change to a card's level or cost
				// shows without a rebuild.
				m_icon[i].setLv(doc.MyCard_getCardLevel(m_serial[i]));
				m_icon[i].setCost(doc.MyCard_getCardCost(m_serial[i]));
				m_icon[i].OnUpdate();
			}
		}

		/// <summary>
		/// 最初に当たった枠のタップを通知する
		/// </summary>
		public void OnTap(float x, float y)
		{
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				// Slots are checked from 0 upward, and the first hit ends the search even when no
				// handler is set.
				if (m_icon[i] != null && m_icon[i].isHit(x, y))
				{
					if (m_onTap != null)
					{
						m_onTap(m_deckIndex, i);
					}
					return;
				}
			}
		}

		/// <summary>
		/// 最初に当たった枠の長押しを通知する(押している間毎フレーム)
		/// </summary>
		public void OnLongTouch(float x, float y)
		{
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				if (m_icon[i] != null && m_icon[i].isHit(x, y))
				{
					if (m_onLongTouch != null)
					{
						m_onLongTouch(m_icon[i]);
					}
					return;
				}
			}
		}

		/// <summary>
		/// 親から外してプールに返す
		/// </summary>
		public void FinishTask()
		{
			// m_serial and m_shown are left as they are; setupTask resets them before the next
			// use.
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				if (m_icon[i] != null)
				{
					m_icon[i].Finish();
				}
			}
			m_icon = null;
			m_parent.ReleaseObject(m_lyt);
			m_lyt = null;
			m_parent = null;
			// With this false, DeckEditPrefabPool.getTask(-1) may hand the object out again.
			m_isUse = false;
		}

		private void _buildIcon(int slot)
		{
			GameDocument doc = GameDocument.Doc;

			// 前のアイコンはプールに返して、新しいアイコンを借りる
			if (m_icon[slot] != null)
			{
				m_icon[slot].Finish();
			}

			int serial = m_serial[slot];
			LayoutCardIcon icon = new LayoutCardIcon(m_lyt);
			icon.setCardSerial(serial);
			icon.setCardID(doc.MyCard_getCardID(serial));
			icon.setCardAttr(doc.MyCard_getAttribute(serial));
			icon.setUserLyt(LayoutCardIcon.UseLyt.e_DECK);
			icon.buildLyt();
			icon.posX = ICON_POS_X[slot];
			icon.posY = ICON_POS_Y;
			icon.setPri(10);
			icon.setTouchEnable(m_touchEnable[slot]);

			// Leader skill name and detail are written only when slot 0 is rebuilt, not on every
			// Update.
			if (slot == 0)
			{
				_setText("Lskill", doc.MyCard_getCard_lskillName(serial));
				_setText("LS_info", doc.MyCard_getCard_lskillDet(serial));
			}

			m_icon[slot] = icon;
			// Recorded last, so the next Update sees this slot as current and skips it.
			m_shown[slot] = serial;
		}

		private void _setText(string name, string text)
		{
			// レイアウトに無い文字は飛ばす
			GmObjText obj = m_lyt.FindObject(name) as GmObjText;
			if (obj != null)
			{
				obj.SetText(text);
			}
		}
	}
}
