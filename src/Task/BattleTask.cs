/*
 * Defines battle tasks that register themselves as request listeners when constructed, and a
 * static Manager that runs them. entryTask calls init before adding a task, update advances each
 * task once per call and drops those whose isActive is false, and finalize shuts every remaining
 * task down. Removal always goes through finalize_base, which unregisters the listener before the
 * task's own finalize runs.
 */
using UnityEngine;
using System.Collections.Generic;

using User;
using WelteNix;
using BattleSystem;

namespace Task
{
	//--------------------------------------------------
	// バトル専用タスク
	//--------------------------------------------------
	public abstract class BattleTask : BattleSystem.RequestParam.ReceiveListener
	{
		public bool isActive { get; set; }

		public BattleTask()
		{
			isActive = true;
			// Registration happens here, not in entryTask, so a task keeps receiving requests
			// until finalize_base runs, even if it was never entered.
			BattleSystem.RequestParam.addReceiveListener( this );	// リクエスト受信のリスナー登録
		}
		
		// 初期化
		public abstract void init();

		// [バトルタスクの内容記述用]
		public abstract void update();

		// ファイナライズ
		public abstract void finalize();

		public void finalize_base()
		{
			// リクエストの解除
			BattleSystem.RequestParam.releaseReceiveListener( this ); 
			
			finalize();
		}
		
		public virtual void receiveRequest( BattleSystem.RequestParam req )
		{
		}
	}	
	
	//--------------------------------------------------
	// バトル専用タスクマネージャー
	//--------------------------------------------------
	public class Manager
	{
		public static List<BattleTask> gTask;            // バトルタスク管理テーブル

		// [プロモート]

		// 初期化
		public static void initialize()
		{
			gTask = new List<BattleTask>();   
		}

		// タスクに新しいタスクを登録する
		public static void entryTask( BattleTask task )
		{
			if( gTask == null ) return;
			if( task == null ) return;
			task.init();	// initの呼び出しを先に行う
			gTask.Add(task);
		}

		// タスクの更新
		public static void update()
		{
			if( gTask == null ) return;

			for( int n = 0; n < gTask.Count; n++ )
			{
				// 削除フラグが立ったら破棄
				if( gTask[n].isActive == false )
				{
					gTask[n].finalize_base();
					// After removal the next task moves into slot n and is updated in the same
					// pass: with tasks A, B, C and B inactive, B is finalized and C runs at n = 1.
					gTask.RemoveAt(n);
				}
				
				// 破棄でタスク数が減少した場合は中断
				if( n >= gTask.Count )
				{
					break;
				}

				// タスク進行
				gTask[n].update();
			}
		}

		// 終了化
		public static void finalize()
		{
			if( gTask == null ) return;
			// ファイナライズを呼び出しながら登録タスクを空にする
			while(true)
			{
				if( gTask.Count == 0 ) break;
				
				// 要素数が一つ減るので常に【0】を呼び出してればOK
				gTask[0].finalize_base();
				// Each pass finalizes the task at the front and then removes it, until the list is
				// empty.
				gTask.Remove( gTask[0] );
			}
			gTask = null;
		}
	}

}
