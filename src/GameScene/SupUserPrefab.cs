/*
 * Shows one helper-user plate on its own full-screen layout under a parent and keeps it matched to
 * the userid property. setupTask attaches the layout and clears the user, so userid must be set
 * after it. Each Update compares userid with the user the plate was built for, and replaces the
 * plate when they differ. isHit tests the plate's sprite, and FinishTask frees the plate before
 * the layout.
 */
using WelteNix;
using Common;

namespace GameScene
{
	/// <summary>
	/// 援護ユニット一覧の使い回しプレート1枚。userid を入れ替えると次の Update で、
	/// そのユーザーの Common.LayoutSupCharaPlate を作り直して表示する(0 は空き枠で何も出さない)。
	/// setupTask で親レイアウトに付け、FinishTask で外してプールに返す。
	/// </summary>
	public class SupUserPrefab
	{
		/// <summary>
		/// Layout name built from the index; for example, index 3 gives SupUser_03.
		/// </summary>
		private const string PREFAB_NAME = "SupUser_{0:00}";

		private int m_index;
		private bool m_isUse;

		private GmObjLayout m_parent;
		private GmObjLayout m_lyt;			// プレートを載せる画面サイズのレイアウト
		private LayoutSupCharaPlate m_plate;
		private int m_plateUserid;			// m_plate を作ったユーザーID

		private int m_userid;
		private bool m_touchEnable;
		private float m_posX;
		private float m_posY;

		public SupUserPrefab(int index)
		{
			m_index = index;
			m_isUse = false;
		}

		public bool isUsePrefab { get { return m_isUse; } }

		/// <summary>
		/// 表示するユーザーID(0 は空き枠)
		/// </summary>
		public int userid
		{
			get { return m_userid; }
			set { m_userid = value; }
		}

		/// <summary>
		/// false の間は isHit が false を返し、プレートのボタンも押せない
		/// </summary>
		public bool touchEnable
		{
			set
			{
				m_touchEnable = value;
				if (m_plate != null)
				{
					m_plate.setTouchEnable(value);
				}
			}
		}

		public int cardid
		{
			get { return (m_plate != null) ? m_plate.cardid : 0; }
		}

		public int cardid_serial
		{
			get { return (m_plate != null) ? m_plate.cardid_serial : 0; }
		}

		public int cardAttr
		{
			get { return (m_plate != null) ? m_plate.cardAttr : 0; }
		}

		/// <summary>
		/// 親レイアウトに付けて使用中にする
		/// </summary>
		public void setupTask(GmObjLayout parent)
		{
			m_parent = parent;
			// Created at the position from an earlier setPos, with the screen's width and height.
			m_lyt = new GmObjLayout(string.Format(PREFAB_NAME, m_index), parent.layer, m_posX, m_posY, GmDefine.SCR_W, GmDefine.SCR_H);
			parent.AddObject(m_lyt);

			m_plate = null;
			m_plateUserid = 0;
			// Clears any userid set before setup; 0 means no plate is built.
			m_userid = 0;
			m_touchEnable = true;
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

		public void setLayer(GmObjDraw.LAYER layer)
		{
			// Needs setupTask first, as m_lyt is null before it and after FinishTask.
			m_lyt.SetLayerChildAll(layer);
		}

		/// <summary>
		/// 毎フレーム。ユーザーが変わっていればプレートを作り直す。
		/// </summary>
		public void Update()
		{
			// Example: userid going from 0 to 1234 builds a plate for 1234; going from 1234 to 0
			// frees that plate and builds none.
			if (m_userid != m_plateUserid)
			{
				_releasePlate();
				m_plateUserid = m_userid;
				if (m_userid != 0)
				{
					m_plate = new LayoutSupCharaPlate(m_userid, m_lyt);
					m_plate.setTouchEnable(m_touchEnable);
				}
			}

			if (m_plate != null)
			{
				m_plate.update();
			}
		}

		/// <summary>
		/// プレート台("SupPlate")の上か
		/// </summary>
		public bool isHit(float x, float y)
		{
			if (!m_touchEnable || m_plate == null)
			{
				return false;
			}
			GmObjSprite plate = m_lyt.FindObject("SupPlate") as GmObjSprite;
			if (plate == null)
			{
				return false;
			}
			// The negation makes a point count as a hit only when Clipping reports false for the
			// plate sprite.
			return !plate.Clipping(x, y);
		}

		/// <summary>
		/// 親から外してプールに返す
		/// </summary>
		public void FinishTask()
		{
			_releasePlate();
			m_parent.ReleaseObject(m_lyt);
			m_lyt = null;
			m_parent = null;
			m_isUse = false;
		}

		private void _releasePlate()
		{
			if (m_plate == null)
			{
				return;
			}
			// カードアイコンはプールに返してから、プレートのレイアウトを解放する
			m_plate.finalize();
			// Empties the layout of everything the plate put there, so the next plate starts on a
			// bare layout.
			m_lyt.ReleaseObjectAll();
			m_plate = null;
		}
	}
}
