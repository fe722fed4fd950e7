/*
 * Keeps one shared, lazily created set of DeckEditPrefab objects (one here) and hands them out by
 * index or as the first free one. Load must run before getTask, which otherwise fails on the null
 * array; LoadSync reports whether it has.
 */
namespace GameScene
{
	/// <summary>
	/// デッキ編成画面の5枠編集(DeckEditPrefab)の使い回し用プール。Instance で共有する。
	/// Load で用意し、以後 getTask で借りて FinishTask で返す。
	/// </summary>
	public class DeckEditPrefabPool
	{
		private const int DECK_EDIT_COUNT = 1;

		private DeckEditPrefab[] m_deckEdit;

		private static DeckEditPrefabPool instance = null;
		public static DeckEditPrefabPool Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DeckEditPrefabPool();
				}
				return instance;
			}
		}

		/// <summary>
		/// ロード完了チェック(Load の後 true)
		/// </summary>
		public bool LoadSync
		{
			get { return m_deckEdit != null; }
		}

		/// <summary>
		/// 用意する。2回目以降は今あるものをそのまま使う。
		/// </summary>
		public void Load()
		{
			if (m_deckEdit != null)
			{
				return;
			}

			m_deckEdit = new DeckEditPrefab[DECK_EDIT_COUNT];
			for (int i = 0; i < m_deckEdit.Length; ++i)
			{
				m_deckEdit[i] = new DeckEditPrefab();
			}
		}

		/// <summary>
		/// index が負なら未使用の先頭、範囲外や全部使用中なら最後のものを返す。
		/// </summary>
		public DeckEditPrefab getTask(int index)
		{
			// Example with the single object: getTask(-1) returns it when it is free. When it is
			// in use, -1 also fails the range check, so the same in-use object comes back and
			// callers can end up sharing it.
			if (index < 0)
			{
				for (int i = 0; i < m_deckEdit.Length; ++i)
				{
					if (!m_deckEdit[i].isUsePrefab)
					{
						return m_deckEdit[i];
					}
				}
			}
			if (index >= 0 && index < m_deckEdit.Length)
			{
				return m_deckEdit[index];
			}
			return m_deckEdit[m_deckEdit.Length - 1];
		}
	}
}
