/*
 * Supplies fixed starting panel attributes for the tutorial quest battles. Four tables of 4 rows
 * by 6 columns, indexed [row, column], belong to quest battle phases 1 to 4.
 * getPanelAttributeFirst uses the table of the first phase that is active. It returns 0 for any
 * position outside the table or when no such phase is active, and it replaces cells holding the
 * placeholder _ with the leader card's attribute.
 */
using System;

namespace Tutorial
{
	public class TutorialPanelList
	{
		public TutorialPanelList()
		{
		}
		
		//メリット
		private readonly static int L = 0; //L		LIKE
		private readonly static int B = 2; //B		BUG
		private readonly static int G = 3; //G		GENE
		/// <summary>
		/// The placeholder only marks cells to be replaced at lookup, so its own value is never
		/// returned directly.
		/// </summary>
		private static int _ = 6;//_		本人の属性

		private readonly static int[,] TutorialBattle_01 =
		{
			{_,G,_,B,G,B},
			{_,B,_,G,B,G},
			{G,_,B,_,G,B},
			{G,_,B,_,G,B}
		};

		private readonly static int[,] TutorialBattle_02 =
		{
			{G,_,_,B,G,B},
			{_,B,_,G,B,L},
			{G,_,B,_,L,_},
			{G,_,B,_,L,B}
		};

		private readonly static int[,] TutorialBattle_03 =
		{
			{_,G,_,B,G,B},
			{_,B,_,G,_,B},
			{G,_,B,_,G,_},
			{G,_,B,_,B,B}
		};

		/// <summary>
		/// Holds the same layout as TutorialBattle_03.
		/// </summary>
		private readonly static int[,] TutorialBattle_04 =
		{
			{_,G,_,B,G,B},
			{_,B,_,G,_,B},
			{G,_,B,_,G,_},
			{G,_,B,_,B,B}
		};

		public static int getPanelAttributeFirst(int column, int row)
		{
			// Example for QUEST_BATTLE_1: column 1, row 0 reads TutorialBattle_01[0,1], which is G
			// and is returned as is. Column 0, row 0 is _ and yields the leader card's attribute.
			// Column 6 is out of range and yields 0.
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1))
			{
				if(row < 0 || row >= TutorialBattle_01.GetLength(0))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(column < 0 || column >= TutorialBattle_01.GetLength(1))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(TutorialBattle_01[row, column] == _)
				{
					//自分属性
					int card_serial = GameDocument.Doc.BatData_getLeaderCardID();
					int Attribute = GameDocument.Doc.Card_getAttribute(card_serial);
					return Attribute;
				}
				return TutorialBattle_01[row, column];
			}
			else if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_2))
			{
				if(row < 0 || row >= TutorialBattle_02.GetLength(0))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(column < 0 || column >= TutorialBattle_02.GetLength(1))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(TutorialBattle_02[row, column] == _)
				{
					//自分属性
					int card_serial = GameDocument.Doc.BatData_getLeaderCardID();
					int Attribute = GameDocument.Doc.Card_getAttribute(card_serial);
					return Attribute;
				}
				return TutorialBattle_02[row, column];
			}
			else if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_3))
			{
				if(row < 0 || row >= TutorialBattle_03.GetLength(0))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(column < 0 || column >= TutorialBattle_03.GetLength(1))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(TutorialBattle_03[row, column] == _)
				{
					//自分属性
					int card_serial = GameDocument.Doc.BatData_getLeaderCardID();
					int Attribute = GameDocument.Doc.Card_getAttribute(card_serial);
					return Attribute;
				}
				return TutorialBattle_03[row, column];
			}
			else if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_4))
			{
				if(row < 0 || row >= TutorialBattle_04.GetLength(0))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(column < 0 || column >= TutorialBattle_04.GetLength(1))
				{
					//管理データの範囲外の場合
					return 0;
				}
				if(TutorialBattle_04[row, column] == _)
				{
					//自分属性
					int card_serial = GameDocument.Doc.BatData_getLeaderCardID();
					int Attribute = GameDocument.Doc.Card_getAttribute(card_serial);
					return Attribute;
				}
				return TutorialBattle_04[row, column];
			}
			else
			{
				// Reached when no quest battle phase is active, including when the tutorial is
				// disabled, since isTutorial then returns false for every phase.
				return 0;
			}
		}
	}
}
