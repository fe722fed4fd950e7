/*
 * Draws a six-slot deck view from one layout file: five card icons looked up by card serial, and a
 * sixth built from a helper user ID. The caller runs setupTask, stores values with setCardSerial
 * and calls Update each frame. Update rebuilds only the slots whose value changed and refreshes
 * every level from GameDocument. Touch is switched for the whole layout rather than per slot.
 * FinishTask returns the icons and the layout so SupUserPrefabPool can hand the object out again.
 */
using UnityEngine;
using WelteNix;
using Common;

namespace GameScene
{
	/// <summary>
	/// クエスト前のデッキ選択で出すデッキ表示(使い回し)。DeckLayout.LayoutDeckSelect と同じ
	/// レイアウトと並びで、枠 0～4 にデッキのカード(0 がリーダー)、枠 5 に援護ユニットのカードと
	/// レベル、リーダースキルとフレンドスキルを出す。中身は setCardSerial で枠ごとに入れ、
	/// 変わった枠だけ次の Update でアイコンを作り直す。
	/// </summary>
	public class DeckSelectPrefab
	{
		private const int SLOT_COUNT = 6;
		private const int SLOT_HELPER = 5;		// この枠だけはカードシリアルではなく援護ユーザーID
		/// <summary>
		/// X offset of each slot's icon inside the layout, indexed by slot; index 5 is the helper
		/// slot.
		/// </summary>
		private static readonly float[] ICON_POS_X = { 20f, 124f, 223f, 322f, 421f, 526f };
		private const float ICON_POS_Y = 285f;

		private bool m_isUse;
		private GmObjLayout m_parent;
		private GmObjLayout m_lyt;
		private LayoutCardIcon[] m_icon;
		private int[] m_serial;			// 入れられた値
		private int[] m_shown;			// アイコンを作った値

		/// <summary>
		/// One flag covers the whole layout. It is set true only in the constructor, so a value set
		/// during one use carries into the next setupTask.
		/// </summary>
		private bool m_touchEnable;
		private float m_posX;
		private float m_posY;

		public DeckSelectPrefab()
		{
			m_isUse = false;
			m_touchEnable = true;
			m_serial = new int[SLOT_COUNT];
			m_shown = new int[SLOT_COUNT];
		}

		public bool isUsePrefab { get { return m_isUse; } }

		/// <summary>
		/// 親レイアウトに付けて使用中にする
		/// </summary>
		public void setupTask(GmObjLayout parent)
		{
			m_parent = parent;
			GmXMLLayout loader = new GmXMLLayout();
			m_lyt = loader.LoadFile("Layout/Deck/LayoutDeckSelect", this, 0) as GmObjLayout;
			m_lyt.SetLayerChildAll(parent.layer);
			parent.AddObject(m_lyt);
			m_lyt.posX = m_posX;
			m_lyt.posY = m_posY;
			// Applies a touch setting made before setup, since setTouchEnable only stores it while
			// m_lyt is null.
			m_lyt.touchEnable = m_touchEnable;

			m_icon = new LayoutCardIcon[SLOT_COUNT];
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				m_serial[i] = 0;
				// 最初の Update で全部の枠を作る
				m_shown[i] = -1;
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

		public void setTouchEnable(bool touchEnable)
		{
			m_touchEnable = touchEnable;
			if (m_lyt != null)
			{
				m_lyt.touchEnable = touchEnable;
			}
		}

		/// <summary>
		/// 枠 0～4 はカードシリアル、枠 5 は援護ユーザーID
		/// </summary>
		public void setCardSerial(int slot, int serial)
		{
			m_serial[slot] = serial;
		}

		public void Update()
		{
			GameDocument doc = GameDocument.Doc;
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				if (m_serial[i] != m_shown[i])
				{
					_buildIcon(i);
				}

				// The helper slot holds a user ID, so its level comes from the SupUser lookup; the
				// card slots pass their serial to MyCard.
				if (i == SLOT_HELPER)
				{
					m_icon[i].setLv(doc.SupUser_getCardLv(m_serial[i]));
				}
				else
				{
					m_icon[i].setLv(doc.MyCard_getCardLevel(m_serial[i]));
				}
				m_icon[i].OnUpdate();
			}
		}

		/// <summary>
		/// 親から外してプールに返す
		/// </summary>
		public void FinishTask()
		{
			for (int i = 0; i < SLOT_COUNT; i++)
			{
				if (m_icon[i] != null)
				{
					m_icon[i].Finish();
				}
			}
			// The touch flag is kept; setupTask resets the stored values but not the flag.
			m_icon = null;
			m_parent.ReleaseObject(m_lyt);
			m_lyt = null;
			m_parent = null;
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

			int value = m_serial[slot];
			LayoutCardIcon icon = new LayoutCardIcon(m_lyt);
			// For the helper slot, the icon's serial, card ID and attribute are all looked up from
			// the user ID, and the friend skill name and detail are rewritten on each rebuild.
			if (slot == SLOT_HELPER)
			{
				icon.setCardSerial(doc.SupUser_getCardID_serial(value));
				icon.setCardID(doc.SupUser_getCardID(value));
				icon.setCardAttr(doc.SupUser_getCardAttr(value));
				_setText("Fskill", doc.SupUser_getCardLSkillName(value));
				_setText("FS_info", doc.SupUser_getCardLSkillDet(value));
			}
			else
			{
				icon.setCardSerial(value);
				icon.setCardID(doc.MyCard_getCardID(value));
				icon.setCardAttr(doc.MyCard_getAttribute(value));
				// Leader skill texts are refreshed only when slot 0 is rebuilt.
				if (slot == 0)
				{
					_setText("Lskill", doc.MyCard_getCard_lskillName(value));
					_setText("LS_info", doc.MyCard_getCard_lskillDet(value));
				}
			}
			icon.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
			icon.buildLyt();
			icon.posX = ICON_POS_X[slot];
			icon.posY = ICON_POS_Y;
			// Every slot shows its level, and Update sets that value each frame.
			icon.setVisibleLv(true);
			icon.setPri(20);

			m_icon[slot] = icon;
			m_shown[slot] = value;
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
