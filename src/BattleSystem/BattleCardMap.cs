/*
 * Keeps a fixed row of six card slots in a static list that setupPosList fills, each slot with a
 * centre point and a 100 by 100 hit box. findPos and findMapPos look a slot up by column, and
 * checkFieldPosChange tells which other slot a card's x coordinate has entered. setupPosList must
 * run first; until then the list is empty, so every lookup gives 0 and no change.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using WelteNix;

namespace BattleSystem
{
	// ==================================================
	// カードのマップ情報
	// ==================================================
	public class BattleCardMap
	{
		// [プロパティ]
		public float width { get; set; }
		public float height { get; set; }
		public float posX { get; set; }
		public float posY { get; set; }
		public int column { get; set; }
		private float mapX { get; set; }
		private float mapY { get; set; }

		private void __debug_createTestSprite()
		{
			GameScene.SceneBattle.AddObject( 
					 new GmObjSprite(
						"カード位置",
						"SystemGraphic/white",
						null,
						0,
						GmObjDraw.LAYER.SYS_FRONT,
						10,
						0f,
						0f,
						0f,
						0f,
						GmObjDraw.ANCHOR.TOP_LEFT,
						0.5f,
						true,
						0f,
						0f,
						false,
						false
					)				
				{
					posX = this.mapX,
					posY = this.mapY,
					sizeWidth  = this.width - 1f,
					sizeHeight = this.height - 1f,
				}
			);
		}

		public BattleCardMap( int column, float posX, float posY )
		{
			// Every slot gets the same 100 by 100 box; mapX and mapY below depend on these two
			// values being set first.
			this.width  = 100f;
			this.height = 100f;
			this.column = column;
			this.posX = posX;
			this.posY = posY;
			// The box corner sits half a box left of and above the centre: column 0 at (62, 450)
			// gets its corner at (12, 400), so its x range is 12 to 112.
			this.mapX = posX - this.width * 0.5f;
			this.mapY = posY - this.height * 0.5f;
		}

		// [カード座標]
		private static List<BattleCardMap> RO_CardPosList = new List<BattleCardMap>();
		
		public static void setupPosList()
		{
			BattleCardMap[] cardPos = new BattleCardMap[]
			{
				new BattleCardMap( 0,  62f, 450f ),
				new BattleCardMap( 1, 165f, 450f ),
				new BattleCardMap( 2, 270f, 450f ),
				new BattleCardMap( 3, 374f, 450f ),
				new BattleCardMap( 4, 478f, 450f ),
				new BattleCardMap( 5, 580f, 450f ),
			};
			// Replaces the list on each call, so calling setup again does not stack duplicate
			// slots.
			RO_CardPosList = new List<BattleCardMap>( cardPos.ToList() );
			
		}
		
		public static void findPos( int column, out float x, out float y )
		{
			// Both outputs stay 0 when no slot has the column; every slot is visited and the last
			// match wins.
			x = 0f;
			y = 0f;
			for( int n = 0; n < RO_CardPosList.Count; n++ )
			{
				if( RO_CardPosList[n].column == column )
				{
					x = RO_CardPosList[n].posX;
					y = RO_CardPosList[n].posY;
				}
			}
		}

		public static void findMapPos( int column, out float x, out float y )
		{
			// Same search as findPos, but yields the top-left corner of the slot's box rather than
			// its centre.
			x = 0f;
			y = 0f;
			for( int n = 0; n < RO_CardPosList.Count; n++ )
			{
				if( RO_CardPosList[n].column == column )
				{
					x = RO_CardPosList[n].mapX;
					y = RO_CardPosList[n].mapY;
				}
			}
		}

		// カード座標を変更する
		public static void checkFieldPosChange(
				float card_x,
				int   card_column,
				out int nextColumn,
				out bool isChange
			)
		{
			// Only x is tested, inclusive at both ends, against every slot except the card's own
			// column. Ranges run 12–112, 115–215, 220–320 and so on, so x = 113 matches nothing
			// and leaves isChange false, while x = 150 for a card in column 0 gives nextColumn 1.
			isChange = false;
			nextColumn = 0;

			for( int i = 0; i < RO_CardPosList.Count; i++ )
			{
				float px = RO_CardPosList[i].mapX;
				float pw = RO_CardPosList[i].width;
				int   pc = RO_CardPosList[i].column;

				if( pc != card_column )
				{
					if( card_x >= px && card_x <= px+pw )
					{
						// 変更
						isChange = true;
						nextColumn = pc;
					}
				}
			}
		}
	}
}
