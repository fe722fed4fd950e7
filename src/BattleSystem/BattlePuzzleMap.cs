/*
 * Lays out the puzzle board as cells addressed by column and row, each turned by setPos into a
 * panel drawing point and a hit rectangle. Static tables hold the 6 by 5 active grid (rows -1 to
 * 3), refill areas past each edge, and a scan order for each direction; cell lookups hand back
 * those shared table entries rather than new objects. checkFieldPosChange maps a block's centre
 * onto an active cell, findRegenPos picks a free refill cell, findEmptyField picks a free active
 * cell to move toward, and getPanelSequence lists existing blocks in scan order. Occupancy always
 * comes from GameScene.SceneBattle.FindMapObj, and PanelDir picks the direction whose tables are
 * used.
 */
using UnityEngine;
using WelteNix;
using User;

namespace BattleSystem
{
	// ==================================================
	// マップ情報
	// ==================================================
	public class BattlePuzzleMap
	{
		// マップ定数
		public const float BlockWidth  = 105f;
		/// <summary>
		/// One cell is 105 wide and 110 high; setPos steps cells by these amounts and also uses
		/// them as the hit rectangle size, so neighbouring rectangles touch edge to edge.
		/// </summary>
		public const float BlockHeight = 110f;
		/// <summary>
		/// The empty-cell scans for the right and bottom directions start from ColumnSize - 1 and
		/// RowSize - 1, that is column 5 and row 3, the last active column and row.
		/// </summary>
		public const int ColumnSize = 6;
		public const int RowSize    = 4;

		// 探索方向
		private const int FindDir_Top    = 0;
		/// <summary>
		/// These four values are what PanelDir and the switch statements compare against; they have
		/// no meaning beyond picking a direction.
		/// </summary>
		private const int FindDir_Right  = 1;
		private const int FindDir_Bottom = 2;
		private const int FindDir_Left   = 3;

		/// <summary>
		/// Cell (0, 0) has its unshifted corner at (40, 560) and each column or row steps by one
		/// block, before setPos applies its own offsets.
		/// </summary>
		private static readonly float RO_FieldWidth  = BlockWidth;
		private static readonly float RO_FieldHeight = BlockHeight;
		private static readonly float RO_FieldX      = 40f;
		private static readonly float RO_FieldY      = 560f;

		// アクティブフィールド
		private static readonly BattlePuzzleMap[] RO_ActiveField = new BattlePuzzleMap[]
		{
			//            column   row
			new BattlePuzzleMap(   0,  -1 ),
			new BattlePuzzleMap(   1,  -1 ),
			new BattlePuzzleMap(   2,  -1 ),
			new BattlePuzzleMap(   3,  -1 ),
			new BattlePuzzleMap(   4,  -1 ),
			new BattlePuzzleMap(   5,  -1 ),
			
			new BattlePuzzleMap(   0,   0 ),
			new BattlePuzzleMap(   1,   0 ),
			new BattlePuzzleMap(   2,   0 ),
			new BattlePuzzleMap(   3,   0 ),
			new BattlePuzzleMap(   4,   0 ),
			new BattlePuzzleMap(   5,   0 ),

			new BattlePuzzleMap(   0,   1 ),
			new BattlePuzzleMap(   1,   1 ),
			new BattlePuzzleMap(   2,   1 ),
			new BattlePuzzleMap(   3,   1 ),
			new BattlePuzzleMap(   4,   1 ),
			new BattlePuzzleMap(   5,   1 ),

			new BattlePuzzleMap(   0,   2 ),
			new BattlePuzzleMap(   1,   2 ),
			new BattlePuzzleMap(   2,   2 ),
			new BattlePuzzleMap(   3,   2 ),
			new BattlePuzzleMap(   4,   2 ),
			new BattlePuzzleMap(   5,   2 ),

			new BattlePuzzleMap(   0,   3 ),
			new BattlePuzzleMap(   1,   3 ),
			new BattlePuzzleMap(   2,   3 ),
			new BattlePuzzleMap(   3,   3 ),
			new BattlePuzzleMap(   4,   3 ),
			new BattlePuzzleMap(   5,   3 ),
		};

		// 更新用フィールド [TOP]
		private static readonly BattlePuzzleMap[] RO_RegenField_top = new BattlePuzzleMap[]
		{
			//            column   row
			new BattlePuzzleMap(   0,   4 ),
			new BattlePuzzleMap(   1,   4 ),
			new BattlePuzzleMap(   2,   4 ),
			new BattlePuzzleMap(   3,   4 ),
			new BattlePuzzleMap(   4,   4 ),
			new BattlePuzzleMap(   5,   4 ),
			
			new BattlePuzzleMap(   0,   5 ),
			new BattlePuzzleMap(   1,   5 ),
			new BattlePuzzleMap(   2,   5 ),
			new BattlePuzzleMap(   3,   5 ),
			new BattlePuzzleMap(   4,   5 ),
			new BattlePuzzleMap(   5,   5 ),

			new BattlePuzzleMap(   0,   6 ),
			new BattlePuzzleMap(   1,   6 ),
			new BattlePuzzleMap(   2,   6 ),
			new BattlePuzzleMap(   3,   6 ),
			new BattlePuzzleMap(   4,   6 ),
			new BattlePuzzleMap(   5,   6 ),

			new BattlePuzzleMap(   0,   7 ),
			new BattlePuzzleMap(   1,   7 ),
			new BattlePuzzleMap(   2,   7 ),
			new BattlePuzzleMap(   3,   7 ),
			new BattlePuzzleMap(   4,   7 ),
			new BattlePuzzleMap(   5,   7 ),
		};

		// 更新用フィールド [RIGHT]
		private static readonly BattlePuzzleMap[] RO_RegenField_right = new BattlePuzzleMap[]
		{
			new BattlePuzzleMap(  -1,   0 ),
			new BattlePuzzleMap(  -1,   1 ),
			new BattlePuzzleMap(  -1,   2 ),
			new BattlePuzzleMap(  -1,   3 ),
			
			new BattlePuzzleMap(  -2,   0 ),
			new BattlePuzzleMap(  -2,   1 ),
			new BattlePuzzleMap(  -2,   2 ),
			new BattlePuzzleMap(  -2,   3 ),

			new BattlePuzzleMap(  -3,   0 ),
			new BattlePuzzleMap(  -3,   1 ),
			new BattlePuzzleMap(  -3,   2 ),
			new BattlePuzzleMap(  -3,   3 ),

			new BattlePuzzleMap(  -4,   0 ),
			new BattlePuzzleMap(  -4,   1 ),
			new BattlePuzzleMap(  -4,   2 ),
			new BattlePuzzleMap(  -4,   3 ),
			
			new BattlePuzzleMap(  -5,   0 ),
			new BattlePuzzleMap(  -5,   1 ),
			new BattlePuzzleMap(  -5,   2 ),
			new BattlePuzzleMap(  -5,   3 ),

			new BattlePuzzleMap(  -6,   0 ),
			new BattlePuzzleMap(  -6,   1 ),
			new BattlePuzzleMap(  -6,   2 ),
			new BattlePuzzleMap(  -6,   3 ),
		};

		// 更新用フィールド [BOTTOM]
		private static readonly BattlePuzzleMap[] RO_RegenField_bottom = new BattlePuzzleMap[]
		{
			new BattlePuzzleMap(   0,  -2 ),
			new BattlePuzzleMap(   1,  -2 ),
			new BattlePuzzleMap(   2,  -2 ),
			new BattlePuzzleMap(   3,  -2 ),
			new BattlePuzzleMap(   4,  -2 ),
			new BattlePuzzleMap(   5,  -2 ),
			
			new BattlePuzzleMap(   0,  -3 ),
			new BattlePuzzleMap(   1,  -3 ),
			new BattlePuzzleMap(   2,  -3 ),
			new BattlePuzzleMap(   3,  -3 ),
			new BattlePuzzleMap(   4,  -3 ),
			new BattlePuzzleMap(   5,  -3 ),

			new BattlePuzzleMap(   0,  -4 ),
			new BattlePuzzleMap(   1,  -4 ),
			new BattlePuzzleMap(   2,  -4 ),
			new BattlePuzzleMap(   3,  -4 ),
			new BattlePuzzleMap(   4,  -4 ),
			new BattlePuzzleMap(   5,  -4 ),

			new BattlePuzzleMap(   0,  -5 ),
			new BattlePuzzleMap(   1,  -5 ),
			new BattlePuzzleMap(   2,  -5 ),
			new BattlePuzzleMap(   3,  -5 ),
			new BattlePuzzleMap(   4,  -5 ),
			new BattlePuzzleMap(   5,  -5 ),
		};
		
		// 更新用フィールド [LEFT]
		private static readonly BattlePuzzleMap[] RO_RegenField_left = new BattlePuzzleMap[]
		{
			new BattlePuzzleMap(   6,   0 ),
			new BattlePuzzleMap(   6,   1 ),
			new BattlePuzzleMap(   6,   2 ),
			new BattlePuzzleMap(   6,   3 ),
			
			new BattlePuzzleMap(   7,   0 ),
			new BattlePuzzleMap(   7,   1 ),
			new BattlePuzzleMap(   7,   2 ),
			new BattlePuzzleMap(   7,   3 ),

			new BattlePuzzleMap(   8,   0 ),
			new BattlePuzzleMap(   8,   1 ),
			new BattlePuzzleMap(   8,   2 ),
			new BattlePuzzleMap(   8,   3 ),

			new BattlePuzzleMap(   9,   0 ),
			new BattlePuzzleMap(   9,   1 ),
			new BattlePuzzleMap(   9,   2 ),
			new BattlePuzzleMap(   9,   3 ),

			new BattlePuzzleMap(  10,   0 ),
			new BattlePuzzleMap(  10,   1 ),
			new BattlePuzzleMap(  10,   2 ),
			new BattlePuzzleMap(  10,   3 ),

			new BattlePuzzleMap(  11,   0 ),
			new BattlePuzzleMap(  11,   1 ),
			new BattlePuzzleMap(  11,   2 ),
			new BattlePuzzleMap(  11,   3 ),
		};

		// パネル方角
		private static readonly int PanelDir = FindDir_Top;

		// 順番リスト [TOP]
		private static readonly BattlePuzzleMap[] FindSequence_top = new BattlePuzzleMap[]
		{
			//            column   row
			new BattlePuzzleMap(   0,  -1 ),
			new BattlePuzzleMap(   1,  -1 ),
			new BattlePuzzleMap(   2,  -1 ),
			new BattlePuzzleMap(   3,  -1 ),
			new BattlePuzzleMap(   4,  -1 ),
			new BattlePuzzleMap(   5,  -1 ),
			
			new BattlePuzzleMap(   0,   0 ),
			new BattlePuzzleMap(   1,   0 ),
			new BattlePuzzleMap(   2,   0 ),
			new BattlePuzzleMap(   3,   0 ),
			new BattlePuzzleMap(   4,   0 ),
			new BattlePuzzleMap(   5,   0 ),

			new BattlePuzzleMap(   0,   1 ),
			new BattlePuzzleMap(   1,   1 ),
			new BattlePuzzleMap(   2,   1 ),
			new BattlePuzzleMap(   3,   1 ),
			new BattlePuzzleMap(   4,   1 ),
			new BattlePuzzleMap(   5,   1 ),

			new BattlePuzzleMap(   0,   2 ),
			new BattlePuzzleMap(   1,   2 ),
			new BattlePuzzleMap(   2,   2 ),
			new BattlePuzzleMap(   3,   2 ),
			new BattlePuzzleMap(   4,   2 ),
			new BattlePuzzleMap(   5,   2 ),

			new BattlePuzzleMap(   0,   3 ),
			new BattlePuzzleMap(   1,   3 ),
			new BattlePuzzleMap(   2,   3 ),
			new BattlePuzzleMap(   3,   3 ),
			new BattlePuzzleMap(   4,   3 ),
			new BattlePuzzleMap(   5,   3 ),

			new BattlePuzzleMap(   0,   4 ),
			new BattlePuzzleMap(   1,   4 ),
			new BattlePuzzleMap(   2,   4 ),
			new BattlePuzzleMap(   3,   4 ),
			new BattlePuzzleMap(   4,   4 ),
			new BattlePuzzleMap(   5,   4 ),
			
			new BattlePuzzleMap(   0,   5 ),
			new BattlePuzzleMap(   1,   5 ),
			new BattlePuzzleMap(   2,   5 ),
			new BattlePuzzleMap(   3,   5 ),
			new BattlePuzzleMap(   4,   5 ),
			new BattlePuzzleMap(   5,   5 ),

			new BattlePuzzleMap(   0,   6 ),
			new BattlePuzzleMap(   1,   6 ),
			new BattlePuzzleMap(   2,   6 ),
			new BattlePuzzleMap(   3,   6 ),
			new BattlePuzzleMap(   4,   6 ),
			new BattlePuzzleMap(   5,   6 ),

			new BattlePuzzleMap(   0,   7 ),
			new BattlePuzzleMap(   1,   7 ),
			new BattlePuzzleMap(   2,   7 ),
			new BattlePuzzleMap(   3,   7 ),
			new BattlePuzzleMap(   4,   7 ),
			new BattlePuzzleMap(   5,   7 ),

			new BattlePuzzleMap(   0,   8 ),
			new BattlePuzzleMap(   1,   8 ),
			new BattlePuzzleMap(   2,   8 ),
			new BattlePuzzleMap(   3,   8 ),
			new BattlePuzzleMap(   4,   8 ),
			new BattlePuzzleMap(   5,   8 ),
		};

		// 順番リスト [RIGHT]
		private static readonly BattlePuzzleMap[] FindSequence_right = new BattlePuzzleMap[]
		{	new BattlePuzzleMap(   5,  -1 ),
			new BattlePuzzleMap(   5,   0 ),
			new BattlePuzzleMap(   5,   1 ),
			new BattlePuzzleMap(   5,   2 ),
			new BattlePuzzleMap(   5,   3 ),
			
			new BattlePuzzleMap(   4,  -1 ),
			new BattlePuzzleMap(   4,   0 ),
			new BattlePuzzleMap(   4,   1 ),
			new BattlePuzzleMap(   4,   2 ),
			new BattlePuzzleMap(   4,   3 ),

			new BattlePuzzleMap(   3,  -1 ),
			new BattlePuzzleMap(   3,   0 ),
			new BattlePuzzleMap(   3,   1 ),
			new BattlePuzzleMap(   3,   2 ),
			new BattlePuzzleMap(   3,   3 ),

			new BattlePuzzleMap(   2,  -1 ),
			new BattlePuzzleMap(   2,   0 ),
			new BattlePuzzleMap(   2,   1 ),
			new BattlePuzzleMap(   2,   2 ),
			new BattlePuzzleMap(   2,   3 ),

			new BattlePuzzleMap(   1,  -1 ),
			new BattlePuzzleMap(   1,   0 ),
			new BattlePuzzleMap(   1,   1 ),
			new BattlePuzzleMap(   1,   2 ),
			new BattlePuzzleMap(   1,   3 ),

			new BattlePuzzleMap(   0,  -1 ),
			new BattlePuzzleMap(   0,   0 ),
			new BattlePuzzleMap(   0,   1 ),
			new BattlePuzzleMap(   0,   2 ),
			new BattlePuzzleMap(   0,   3 ),
	
			new BattlePuzzleMap(  -1,  -1 ),
			new BattlePuzzleMap(  -1,   0 ),
			new BattlePuzzleMap(  -1,   1 ),
			new BattlePuzzleMap(  -1,   2 ),
			new BattlePuzzleMap(  -1,   3 ),
			
			new BattlePuzzleMap(  -2,  -1 ),
			new BattlePuzzleMap(  -2,   0 ),
			new BattlePuzzleMap(  -2,   1 ),
			new BattlePuzzleMap(  -2,   2 ),
			new BattlePuzzleMap(  -2,   3 ),

			new BattlePuzzleMap(  -3,  -1 ),
			new BattlePuzzleMap(  -3,   0 ),
			new BattlePuzzleMap(  -3,   1 ),
			new BattlePuzzleMap(  -3,   2 ),
			new BattlePuzzleMap(  -3,   3 ),

			new BattlePuzzleMap(  -4,  -1 ),
			new BattlePuzzleMap(  -4,   0 ),
			new BattlePuzzleMap(  -4,   1 ),
			new BattlePuzzleMap(  -4,   2 ),
			new BattlePuzzleMap(  -4,   3 ),
			
			new BattlePuzzleMap(  -5,  -1 ),
			new BattlePuzzleMap(  -5,   0 ),
			new BattlePuzzleMap(  -5,   1 ),
			new BattlePuzzleMap(  -5,   2 ),
			new BattlePuzzleMap(  -5,   3 ),

			new BattlePuzzleMap(  -6,  -1 ),
			new BattlePuzzleMap(  -6,   0 ),
			new BattlePuzzleMap(  -6,   1 ),
			new BattlePuzzleMap(  -6,   2 ),
			new BattlePuzzleMap(  -6,   3 ),
		};

		// 順番リスト [BOTTOM]
		private static readonly BattlePuzzleMap[] FindSequence_bottom = new BattlePuzzleMap[]
		{	new BattlePuzzleMap(   0,   3 ),
			new BattlePuzzleMap(   1,   3 ),
			new BattlePuzzleMap(   2,   3 ),
			new BattlePuzzleMap(   3,   3 ),
			new BattlePuzzleMap(   4,   3 ),
			new BattlePuzzleMap(   5,   3 ),
			
			new BattlePuzzleMap(   0,   2 ),
			new BattlePuzzleMap(   1,   2 ),
			new BattlePuzzleMap(   2,   2 ),
			new BattlePuzzleMap(   3,   2 ),
			new BattlePuzzleMap(   4,   2 ),
			new BattlePuzzleMap(   5,   2 ),

			new BattlePuzzleMap(   0,   1 ),
			new BattlePuzzleMap(   1,   1 ),
			new BattlePuzzleMap(   2,   1 ),
			new BattlePuzzleMap(   3,   1 ),
			new BattlePuzzleMap(   4,   1 ),
			new BattlePuzzleMap(   5,   1 ),
	
			new BattlePuzzleMap(   0,   0 ),
			new BattlePuzzleMap(   1,   0 ),
			new BattlePuzzleMap(   2,   0 ),
			new BattlePuzzleMap(   3,   0 ),
			new BattlePuzzleMap(   4,   0 ),
			new BattlePuzzleMap(   5,   0 ),
			
			new BattlePuzzleMap(   0,  -1 ),
			new BattlePuzzleMap(   1,  -1 ),
			new BattlePuzzleMap(   2,  -1 ),
			new BattlePuzzleMap(   3,  -1 ),
			new BattlePuzzleMap(   4,  -1 ),
			new BattlePuzzleMap(   5,  -1 ),
			
			new BattlePuzzleMap(   0,  -2 ),
			new BattlePuzzleMap(   1,  -2 ),
			new BattlePuzzleMap(   2,  -2 ),
			new BattlePuzzleMap(   3,  -2 ),
			new BattlePuzzleMap(   4,  -2 ),
			new BattlePuzzleMap(   5,  -2 ),

			new BattlePuzzleMap(   0,  -3 ),
			new BattlePuzzleMap(   1,  -3 ),
			new BattlePuzzleMap(   2,  -3 ),
			new BattlePuzzleMap(   3,  -3 ),
			new BattlePuzzleMap(   4,  -3 ),
			new BattlePuzzleMap(   5,  -3 ),
			
			new BattlePuzzleMap(   0,  -4 ),
			new BattlePuzzleMap(   1,  -4 ),
			new BattlePuzzleMap(   2,  -4 ),
			new BattlePuzzleMap(   3,  -4 ),
			new BattlePuzzleMap(   4,  -4 ),
			new BattlePuzzleMap(   5,  -4 ),

			new BattlePuzzleMap(   0,  -5 ),
			new BattlePuzzleMap(   1,  -5 ),
			new BattlePuzzleMap(   2,  -5 ),
			new BattlePuzzleMap(   3,  -5 ),
			new BattlePuzzleMap(   4,  -5 ),
			new BattlePuzzleMap(   5,  -5 ),
			
			new BattlePuzzleMap(   0,  -6 ),
			new BattlePuzzleMap(   1,  -6 ),
			new BattlePuzzleMap(   2,  -6 ),
			new BattlePuzzleMap(   3,  -6 ),
			new BattlePuzzleMap(   4,  -6 ),
			new BattlePuzzleMap(   5,  -6 ),
		};
		
		// 順番リスト [LEFT]
		private static readonly BattlePuzzleMap[] FindSequence_left = new BattlePuzzleMap[]
		{
			new BattlePuzzleMap(   0,  -1 ),
			new BattlePuzzleMap(   0,   0 ),
			new BattlePuzzleMap(   0,   1 ),
			new BattlePuzzleMap(   0,   2 ),
			new BattlePuzzleMap(   0,   3 ),
			
			new BattlePuzzleMap(   1,  -1 ),
			new BattlePuzzleMap(   1,   0 ),
			new BattlePuzzleMap(   1,   1 ),
			new BattlePuzzleMap(   1,   2 ),
			new BattlePuzzleMap(   1,   3 ),

			new BattlePuzzleMap(   2,  -1 ),
			new BattlePuzzleMap(   2,   0 ),
			new BattlePuzzleMap(   2,   1 ),
			new BattlePuzzleMap(   2,   2 ),
			new BattlePuzzleMap(   2,   3 ),

			new BattlePuzzleMap(   3,  -1 ),
			new BattlePuzzleMap(   3,   0 ),
			new BattlePuzzleMap(   3,   1 ),
			new BattlePuzzleMap(   3,   2 ),
			new BattlePuzzleMap(   3,   3 ),

			new BattlePuzzleMap(   4,  -1 ),
			new BattlePuzzleMap(   4,   0 ),
			new BattlePuzzleMap(   4,   1 ),
			new BattlePuzzleMap(   4,   2 ),
			new BattlePuzzleMap(   4,   3 ),

			new BattlePuzzleMap(   5,  -1 ),
			new BattlePuzzleMap(   5,   0 ),
			new BattlePuzzleMap(   5,   1 ),
			new BattlePuzzleMap(   5,   2 ),
			new BattlePuzzleMap(   5,   3 ),

			new BattlePuzzleMap(   6,  -1 ),
			new BattlePuzzleMap(   6,   0 ),
			new BattlePuzzleMap(   6,   1 ),
			new BattlePuzzleMap(   6,   2 ),
			new BattlePuzzleMap(   6,   3 ),
			
			new BattlePuzzleMap(   7,  -1 ),
			new BattlePuzzleMap(   7,   0 ),
			new BattlePuzzleMap(   7,   1 ),
			new BattlePuzzleMap(   7,   2 ),
			new BattlePuzzleMap(   7,   3 ),

			new BattlePuzzleMap(   8,  -1 ),
			new BattlePuzzleMap(   8,   0 ),
			new BattlePuzzleMap(   8,   1 ),
			new BattlePuzzleMap(   8,   2 ),
			new BattlePuzzleMap(   8,   3 ),

			new BattlePuzzleMap(   9,  -1 ),
			new BattlePuzzleMap(   9,   0 ),
			new BattlePuzzleMap(   9,   1 ),
			new BattlePuzzleMap(   9,   2 ),
			new BattlePuzzleMap(   9,   3 ),

			new BattlePuzzleMap(  10,  -1 ),
			new BattlePuzzleMap(  10,   0 ),
			new BattlePuzzleMap(  10,   1 ),
			new BattlePuzzleMap(  10,   2 ),
			new BattlePuzzleMap(  10,   3 ),

			new BattlePuzzleMap(  11,  -1 ),
			new BattlePuzzleMap(  11,   0 ),
			new BattlePuzzleMap(  11,   1 ),
			new BattlePuzzleMap(  11,   2 ),
			new BattlePuzzleMap(  11,   3 ),
		};
		
		//--------------------------------------------------
		// [プロパティ]		
		//--------------------------------------------------
		public int column { get{ return m_column; } }
		/// <summary>
		/// Read-only views of the values setPos computes; nothing outside setPos changes them.
		/// </summary>
		public int row { get{ return m_row; } }
		public float posX { get{ return m_posX; } }
		public float posY { get{ return m_posY; } }
		public float mapX { get{ return m_mapX; } }
		public float mapY { get{ return m_mapY; } }
		public float mapWidth { get{ return m_mapWidth; } }
		public float mapHeight { get{ return m_mapHeight; } }
		
		/// <summary>
		/// mapX, mapY, mapWidth and mapHeight describe the hit rectangle, and posX, posY the panel
		/// drawing point; both are recomputed together whenever setPos runs.
		/// </summary>
		private int m_column = 0;
		private int m_row = 0;
		private float m_mapX = 0f;
		private float m_mapY = 0f;
		private float m_mapWidth = 0f;
		private float m_mapHeight = 0f;
		private float m_posX = 0f;
		private float m_posY = 0f;

		/// <summary>
		/// Each table entry above is built through this constructor, so every cell's coordinates
		/// are fixed once the static tables are created.
		/// </summary>
		public BattlePuzzleMap( int column, int row )
		{
			setPos( column, row );
		}
		
		// フィールド設定
		public void setPos( int column, int row )
		{
			m_column = column;
			m_row = row;
			// Worked example for column 2, row 1: mapX = 40 + 2 × 105 = 250 and mapY = 560 + 1 ×
			// 110 = 670 at this point.
			m_mapX = RO_FieldX + m_column * RO_FieldWidth;
			m_mapY = RO_FieldY + m_row * RO_FieldHeight;
			m_mapWidth = BattlePuzzleMap.BlockWidth;
			m_mapHeight = BattlePuzzleMap.BlockHeight;
			
			// Cells above the active grid on the negative side sit 50 further out, so row -1 has
			// mapY = 560 - 110 - 50 = 400 instead of 450; this leaves a gap between row -1 and row
			// 0 that hit tests cannot land in.
			if( m_row < 0  ) { m_mapY -= 50f; }

			// パネルの表示座標
			m_posX = m_mapX + 15f;
			// The panel point is 15 in from the unshifted corner; for column 2, row 1 that gives
			// (265, 685).
			m_posY = m_mapY + 15f;

			// The hit rectangle is then moved 40 back, so it starts 55 before the panel point and
			// ends 50 past it: for column 2, row 1 it spans x 210 to 315 and y 630 to 740.
			m_mapX -= 40f;
			m_mapY -= 40f;
		}
		
		// マップ情報作成
		private static BattlePuzzleMap __( int column, int row )
		{
			// Builds a fresh cell for a column and row, with coordinates from setPos, instead of
			// returning a shared table entry.
			return new BattlePuzzleMap( column, row );
		}
		
		// 補充フィールドから検索
		private static BattlePuzzleMap getRegenField_top( int column, int row )
		{
			// Linear search of the top refill table (columns 0 to 5, rows 4 to 7); returns the
			// shared entry, or null for a cell outside that range.
			for( int n = 0; n < RO_RegenField_top.Length; n++ )
			{
				if( RO_RegenField_top[n].column == column &&
					RO_RegenField_top[n].row == row )
				{
					return RO_RegenField_top[n];
				}
			}
			return null;
		}
		
		private static BattlePuzzleMap getRegenField_right( int column, int row )
		{
			// Searches the right refill table, which covers columns -1 to -6 in rows 0 to 3; null
			// when the pair is not in it.
			for( int n = 0; n < RO_RegenField_right.Length; n++ )
			{
				if( RO_RegenField_right[n].column == column &&
					RO_RegenField_right[n].row == row )
				{
					return RO_RegenField_right[n];
				}
			}
			return null;
		}
		
		private static BattlePuzzleMap getRegenField_bottom( int column, int row )
		{
			// Searches the bottom refill table, which covers rows -2 to -5 in columns 0 to 5; null
			// when the pair is not in it.
			for( int n = 0; n < RO_RegenField_bottom.Length; n++ )
			{
				if( RO_RegenField_bottom[n].column == column &&
					RO_RegenField_bottom[n].row == row )
				{
					return RO_RegenField_bottom[n];
				}
			}
			return null;
		}
		
		private static BattlePuzzleMap getRegenField_left( int column, int row )
		{
			// Searches the left refill table, which covers columns 6 to 11 in rows 0 to 3; null
			// when the pair is not in it.
			for( int n = 0; n < RO_RegenField_left.Length; n++ )
			{
				if( RO_RegenField_left[n].column == column &&
					RO_RegenField_left[n].row == row )
				{
					return RO_RegenField_left[n];
				}
			}
			return null;
		}

		// アクティブフィールドからフィールド情報の検索
		private static BattlePuzzleMap getActiveField( int column, int row )
		{
			// Searches the 30 active cells, columns 0 to 5 and rows -1 to 3. The returned object
			// is the table's own entry, so calling setPos on it moves that cell for every later
			// lookup.
			for( int n = 0; n < RO_ActiveField.Length; n++ )
			{
				if( RO_ActiveField[n].column == column &&
					RO_ActiveField[n].row == row )
				{
					return RO_ActiveField[n];
				}
			}
			return null;
		}
		
		// フィールド変更チェック
		private static void checkFieldPosChange(
				float block_x,
				float block_y,
				int   block_column,
				int   block_row,
				out int nextColumn,
				out int nextRow,
				out bool isChange
			)
		{
			// The outputs start at no change and column 0, row 0, and keep those values when the
			// point lies in no active cell or only in the block's own cell.
			isChange = false;
			nextColumn = 0;
			nextRow = 0;

			// Every active cell is tested without stopping early, so a point on a shared edge
			// takes the later cell in table order: x = 105 lies in both column 0 (0 to 105) and
			// column 1 (105 to 210) and resolves to column 1.
			for( int i = 0; i < RO_ActiveField.Length; i++ )
			{
				float px = RO_ActiveField[i].m_mapX;
				float py = RO_ActiveField[i].m_mapY;
				int   pc = RO_ActiveField[i].column;
				int   pr = RO_ActiveField[i].row;
				float pw = RO_ActiveField[i].mapWidth;
				float ph = RO_ActiveField[i].mapHeight;
				
				// Bounds are inclusive on all four sides, using the shifted corner and block size
				// set by setPos.
				if( block_x >= px && block_x <= px+pw &&
					block_y >= py && block_y <= py+ph )
				{
					// Landing inside the cell the block already occupies is not a change; only a
					// different column or row sets isChange.
					if( block_column != pc ||
						block_row != pr )
					{
						// 変更
						isChange = true;
						nextColumn = pc;
						nextRow = pr;
					}
				}
			}
		}
		
		// フィールド変更チェック
		// 対象の座標はブロックの中心座標
		public static void checkFieldPosChange( MapObjBase block, out int nextColumn, out int nextRow, out bool isChange )
		{
			// Outputs are reset first so a null or hidden block reports no change with column and
			// row 0.
			isChange = false;
			nextColumn = 0;
			nextRow = 0;
			
			if( block == null ) return;

			// A hidden block never triggers a move, whatever its coordinates.
			if( block.visible == false ) return;
			
			// The block's centre is tested against the active grid, and its current cell is read
			// from block.map.
			checkFieldPosChange(
					block.posX,
					block.posY,
					block.map.column,
					block.map.row,
					out nextColumn,
					out nextRow,
					out isChange
				);
		}
		
		// パネル補充位置を探す
		public static BattlePuzzleMap findRegenPos( int mycolumn, int myrow )
		{
			// PanelDir is FindDir_Top, so the top branch is the one taken here. Each branch walks
			// its refill band outward from the board along the block's own column or row and
			// returns the first slot where FindMapObj finds nothing.
			switch( PanelDir )
			{
			case FindDir_Top:
				// 上方向から
				for( int n = 4; n < 8; n++ )
				{
					// Rows 4 to 7 in the same column are checked in rising order; myrow plays no
					// part in this branch.
					MapObjBlock obj = GameScene.SceneBattle.FindMapObj( mycolumn, n );
					if( obj == null )
					{
						return BattlePuzzleMap.getRegenField_top( mycolumn, n );
					}
				}
				break;
			case FindDir_Right:
				// 右方向から
				for( int n = -1; n > -7; n-- )
				{
					// Columns -1 to -6 in the same row are checked, moving away from the board.
					MapObjBlock obj = GameScene.SceneBattle.FindMapObj( n, myrow );
					if( obj == null )
					{
						return BattlePuzzleMap.getRegenField_right( n, myrow );
					}
				}
				break;
			case FindDir_Bottom:
				// 下方向から
				for( int n = -2; n > -6; n-- )
				{
					// Rows -2 to -5 in the same column are checked; row -1 belongs to the active
					// grid and is not tried here.
					MapObjBlock obj = GameScene.SceneBattle.FindMapObj( mycolumn, n );
					if( obj == null )
					{
						return BattlePuzzleMap.getRegenField_bottom( mycolumn, n );
					}
				}
				break;
			case FindDir_Left:
				// 左方向から
				for( int n = 6; n < 12; n++ )
				{
					// Columns 6 to 11 in the same row are checked in rising order.
					MapObjBlock obj = GameScene.SceneBattle.FindMapObj( n, myrow );
					if( obj == null )
					{
						return BattlePuzzleMap.getRegenField_left( n, myrow );
					}
				}
				break;
			}
			// Reached when every slot in the band is occupied, so the caller gets null and no
			// refill position.
			return null;
		}

		// 空きフィールドを探す [TOP] 
		private static BattlePuzzleMap _findEmptyField_top( int myColumn, int myRow )
		{		
			// Scans rows 0 up to myRow - 1 in the block's column and returns the first empty one,
			// so the lowest free row wins. Row -1 is never tried, a block at row 0 or below gets
			// null, and an empty row of 4 or more gives null because getActiveField has no such
			// cell.
			for( int n = 0; n < myRow; n++ )
			{
				MapObjBlock obj = GameScene.SceneBattle.FindMapObj( myColumn, n );
				if( obj == null )
				{
					return BattlePuzzleMap.getActiveField( myColumn, n );
				}
			}
			return null;
		}

		// 空きフィールドを探す [RIGHT] 
		private static BattlePuzzleMap _findEmptyField_right( int myColumn, int myRow )
		{		
			// Scans from column 5 back to the block's own column, inclusive, and returns the first
			// empty cell, so the rightmost free column wins.
			for( int n = BattlePuzzleMap.ColumnSize -1; n >= myColumn; n-- )
			{
				MapObjBlock obj = GameScene.SceneBattle.FindMapObj( n, myRow );
				if( obj == null )
				{
					return BattlePuzzleMap.getActiveField( n, myRow );
				}
			}
			return null;
		}

		// 空きフィールドを探す [BOTTOM] 
		private static BattlePuzzleMap _findEmptyField_bottom( int myColumn, int myRow )
		{		
			// Scans from row 3 back to the block's own row, inclusive, logging the first empty
			// cell it finds and returning it.
			for( int n = BattlePuzzleMap.RowSize -1; n >= myRow; n-- )
			{
				MapObjBlock obj = GameScene.SceneBattle.FindMapObj( myColumn, n );
				if( obj == null )
				{
					Debug.Log( "FindEmpty : " + myColumn + "," + n );

					return BattlePuzzleMap.getActiveField( myColumn, n );
				}
			}
			return null;
		}

		// 空きフィールドを探す [LEFT]
		private static BattlePuzzleMap _findEmptyField_left( int myColumn, int myRow )
		{		
			// Scans columns 0 up to myColumn - 1 in the block's row and returns the first empty
			// one; a block in column 0 gets null.
			for( int n = 0; n < myColumn; n++ )
			{
				MapObjBlock obj = GameScene.SceneBattle.FindMapObj( n, myRow );
				if( obj == null )
				{
					return BattlePuzzleMap.getActiveField( n, myRow );
				}
			}
			return null;
		}

		//--------------------------------------------------
		public static System.Collections.Generic.IEnumerator<MapObjBlock> getPanelSequence()
		{
			// Built as an iterator, so FindMapObj runs only as the caller advances; blocks added
			// or removed between steps are seen by the later steps. Positions with no block are
			// skipped silently.
			switch( PanelDir )
			{
			case FindDir_Top:
				// The top order runs row by row from -1 up to 8, columns 0 to 5 within each row.
				for( int n = 0; n < BattlePuzzleMap.FindSequence_top.Length; n++ )
				{
					int fC = BattlePuzzleMap.FindSequence_top[n].column;
					int fR = BattlePuzzleMap.FindSequence_top[n].row;
					MapObjBlock panel = GameScene.SceneBattle.FindMapObj( fC, fR );
					if( panel != null )
					{
						yield return panel;
					}
				}
				break;
			case FindDir_Right:
				// The right order runs column by column from 5 down to -6, rows -1 to 3 within
				// each column.
				for( int n = 0; n < BattlePuzzleMap.FindSequence_right.Length; n++ )
				{
					int fC = BattlePuzzleMap.FindSequence_right[n].column;
					int fR = BattlePuzzleMap.FindSequence_right[n].row;
					MapObjBlock panel = GameScene.SceneBattle.FindMapObj( fC, fR );
					if( panel != null )
					{
						yield return panel;
					}
				}
				break;
			case FindDir_Bottom:
				// The bottom order runs row by row from 3 down to -6, columns 0 to 5 within each
				// row.
				for( int n = 0; n < BattlePuzzleMap.FindSequence_bottom.Length; n++ )
				{
					// Row -1 entries are left out of the bottom walk even though they are in its
					// table.
					if( BattlePuzzleMap.FindSequence_bottom[n].row == -1 ) continue;
					int fC = BattlePuzzleMap.FindSequence_bottom[n].column;
					int fR = BattlePuzzleMap.FindSequence_bottom[n].row;
					MapObjBlock panel = GameScene.SceneBattle.FindMapObj( fC, fR );
					if( panel != null )
					{
						yield return panel;
					}
				}
				break;
			case FindDir_Left:
				// The left order runs column by column from 0 up to 11, rows -1 to 3 within each
				// column.
				for( int n = 0; n < BattlePuzzleMap.FindSequence_left.Length; n++ )
				{
					int fC = BattlePuzzleMap.FindSequence_left[n].column;
					int fR = BattlePuzzleMap.FindSequence_left[n].row;
					MapObjBlock panel = GameScene.SceneBattle.FindMapObj( fC, fR );
					if( panel != null )
					{
						yield return panel;
					}
				}
				break;
			}
		}

		//--------------------------------------------------
		// パネルの移動先としてのフィールド座標を探す
		public static BattlePuzzleMap findEmptyField( int myColumn, int myRow )
		{
			// Dispatches on PanelDir to the matching scan; with FindDir_Top this is
			// _findEmptyField_top, and null means no free cell in that direction.
			BattlePuzzleMap field;
			switch( PanelDir )
			{
			case FindDir_Top:
				field = BattlePuzzleMap._findEmptyField_top( myColumn, myRow );
				return field;
			case FindDir_Right:
				field = BattlePuzzleMap._findEmptyField_right( myColumn, myRow );
				return field;
			case FindDir_Bottom:
				field = BattlePuzzleMap._findEmptyField_bottom( myColumn, myRow );
				return field;
			case FindDir_Left:
				field = BattlePuzzleMap._findEmptyField_left( myColumn, myRow );
				return field;
			}
			return null;
		}
	}
}
