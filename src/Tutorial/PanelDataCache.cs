/*
 * Keeps a stack of battle-board snapshots so the board can be put back to an earlier layout.
 * Pushing scans the grid and records every map object found, together with its column and row.
 * Restoring hands each recorded object its stored position again, using the top snapshot without
 * removing it, and popping discards that top entry. Callers reach it only through the three static
 * methods, which use a lazily created instance.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

namespace Tutorial
{
	public class PanelDataCache
	{
		
		public struct paneldataS
		{
			public int column;
			public int row;
			public MapObjBlock panel;
		}
		
		public class panelgroupS
		{
			public List<paneldataS> paneldata;
			
			public panelgroupS()
			{
				paneldata = new List<paneldataS>();
			}
			
			public void memory()
			{
				//メモリする
				for(int y = 0 ; y < 4 ; y++)
				{
					// Scans columns 0 to 5 in rows 0 to 3, and empty cells add nothing.
					for(int x = 0 ; x < 6 ; x++)
					{
						MapObjBlock p = GameScene.SceneBattle.FindMapObj(x,y);
						if(p != null)
						{
							paneldataS ps;
							ps = new paneldataS();
							ps.column = x;
							ps.row = y;
							ps.panel = p;
							paneldata.Add(ps);
						}
					}
				}
			}
			
			public void restore()
			{
				for(int i = 0 ;i < paneldata.Count ; i++)
				{
					paneldataS p = paneldata[i];
					p.panel.resetMap(p.column, p.row);
				}
			}
			
		}
		
		private List<panelgroupS> memory_stack;
		
		private static PanelDataCache instance;
		
		private PanelDataCache()
		{
			memory_stack = new List<panelgroupS>();
		}
		
		public void push_panel_group()
		{
			Debug.Log("push");
			panelgroupS tmp = new panelgroupS();
			tmp.memory();
			memory_stack.Add(tmp);
		}
		
		public void pop_panel_group()
		{
			if(memory_stack.Count > 0)
			{
				memory_stack.RemoveAt(memory_stack.Count - 1);
			}
		}

		public void restore()
		{
			// With an empty stack nothing is restored, and popping likewise does nothing.
			if(memory_stack.Count > 0)
			{
				memory_stack[memory_stack.Count - 1].restore();
			}
		}

		//シングルトン
		private static PanelDataCache Instance
		{
			get 
			{
				if(instance == null)
				{
					instance = new PanelDataCache();
				}
				
				return instance;
			}
		}
		
		public static void MemoryPanelGroup()
		{
			Instance.push_panel_group();
		}
		
		public static void PopPanelGroup()
		{
			Instance.pop_panel_group();
		}
		
		public static void RestorePanelGroup()
		{
			Instance.restore();
		}

	}

}
