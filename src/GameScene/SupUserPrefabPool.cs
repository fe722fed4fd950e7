/*
 * Keeps one shared, lazily created set of five SupUserPrefab plates and one DeckSelectPrefab, all
 * built together by Load. Both getters return the first free object for a negative index, the
 * object at a valid index, or else the last one. Load must come first, since the arrays stay null
 * until then.
 */
namespace GameScene
{
	/// <summary>
	/// 援護ユニット一覧のプレート(SupUserPrefab)とデッキ選択のデッキ表示(DeckSelectPrefab)の
	/// 使い回し用プール。Instance で共有する。Load で用意し、以後 getTask で借りて FinishTask で返す。
	/// </summary>
	public class SupUserPrefabPool
	{
		// 援護ユニット一覧が同時に出すプレートの数
		private const int SUP_USER_COUNT = 5;
		private const int DECK_SELECT_COUNT = 1;

		private SupUserPrefab[] m_supUser;
		private DeckSelectPrefab[] m_deckSelect;

		private static SupUserPrefabPool instance = null;
		public static SupUserPrefabPool Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SupUserPrefabPool();
				}
				return instance;
			}
		}

		/// <summary>
		/// ロード完了チェック(Load の後 true)
		/// </summary>
		public bool LoadSync
		{
			// Load fills both arrays in one call, so checking m_supUser covers m_deckSelect too.
			get { return m_supUser != null; }
		}

		/// <summary>
		/// プレートを用意する。2回目以降は今あるものをそのまま使う。
		/// </summary>
		public void Load()
		{
			if (m_supUser != null)
			{
				return;
			}

			m_supUser = new SupUserPrefab[SUP_USER_COUNT];
			for (int i = 0; i < m_supUser.Length; ++i)
			{
				m_supUser[i] = new SupUserPrefab(i);
			}
			m_deckSelect = new DeckSelectPrefab[DECK_SELECT_COUNT];
			for (int i = 0; i < m_deckSelect.Length; ++i)
			{
				m_deckSelect[i] = new DeckSelectPrefab();
			}
		}

		/// <summary>
		/// 援護ユニットのプレートを返す。index が負なら未使用の先頭、範囲外や全部使用中なら最後のもの。
		/// </summary>
		public SupUserPrefab getTask(int index)
		{
			// Example: with plates 0 and 1 in use, getTask(-1) gives plate 2. With all five in
			// use, it falls through and gives plate 4 although that plate is in use; getTask(9)
			// also gives plate 4.
			if (index < 0)
			{
				for (int i = 0; i < m_supUser.Length; ++i)
				{
					if (!m_supUser[i].isUsePrefab)
					{
						return m_supUser[i];
					}
				}
			}
			if (index >= 0 && index < m_supUser.Length)
			{
				return m_supUser[index];
			}
			return m_supUser[m_supUser.Length - 1];
		}

		/// <summary>
		/// デッキ表示を返す。index の扱いは getTask と同じ。
		/// </summary>
		public DeckSelectPrefab getDeckSelectTask(int index)
		{
			// With one object here, every index, whether that object is in use or not, ends at the
			// same object.
			if (index < 0)
			{
				for (int i = 0; i < m_deckSelect.Length; ++i)
				{
					if (!m_deckSelect[i].isUsePrefab)
					{
						return m_deckSelect[i];
					}
				}
			}
			if (index >= 0 && index < m_deckSelect.Length)
			{
				return m_deckSelect[index];
			}
			return m_deckSelect[m_deckSelect.Length - 1];
		}
	}
}
