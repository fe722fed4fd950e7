/*
 * Runs a battle's block puzzle and steps the battle turn as a state machine from update. init
 * builds a board of six columns, four playable rows and a leader row. The touch handlers let the
 * player drag one block along a row, column or exact diagonal while the blocks in between shift
 * back, and releasing after a move starts a fall-and-judge loop. judgeEraseBlock, searchChain and
 * searchEnd mark runs of three or more equal kinds and turn them into per-card attack damage or
 * recovery. The combo, skill, recover, player-attack and enemy-attack states then play out, partly
 * in coroutines started on GmMain. State is shared through GameDocument.Doc battle data and this
 * object's fields, and state changes are requested through
 * GameScene.SceneBattle.notifyBatStateNext.
 */
using UnityEngine;
using WelteNix;

using System.Collections;
using System.Collections.Generic;
using User.SQLiteModule.BtlDB;

using BattleText;

namespace BattleSystem
{

/// <summary>
/// Owns the puzzle field of one battle scene. The fields below carry state between update frames,
/// the coroutines and the touch callbacks, so a change in one path usually needs checking in the
/// others.
/// </summary>
public class BattleMapObjTask : Task.BattleTask
{
	//移動方向
	const int DIR_MOVE_RIGHT = 0;
	/// <summary>
	/// searchChain and searchEnd take these directions as bare numbers: 0 steps column+1, 1 steps
	/// column-1, 2 steps row-1 and 3 steps row+1; only 0 and 3 start a run search.
	/// </summary>
	const int DIR_MOVE_LEFT  = 1;
	const int DIR_MOVE_TOP	 = 2;
	const int DIR_MOVE_BOTTOM= 3;

	/// <summary>
	/// Set to the latest instance in init; PlayBossEffect, OnMoveEvent and OnRelEvent reach the
	/// instance only through it, and the last two do nothing while it is null.
	/// </summary>
	static BattleMapObjTask __me;

	/// <summary>
	/// Highlight that follows the finger; its map cell is the drag's current cell, which
	/// changeBlock moves to the target after each shift.
	/// </summary>
	MapObjSelect 	m_select;
	/// <summary>
	/// Block picked in OnTouchBlock; while it is null, the MoveBlock state returns before any drag
	/// handling, and onRelEvent clears it.
	/// </summary>
	MapObjBlock		m_touchObj;
	/// <summary>
	/// Frame counter reset on the first frame of every state and raised by GmDefine.deltaframe at
	/// the end of update; cases that leave update with return skip that raise.
	/// </summary>
	float			m_frametime;
	/// <summary>
	/// Set by searchChain when it marks a run; judgeEraseBlock stops scanning once either flag is
	/// set, and EraseEffect reads them to decide whether another judge pass is needed.
	/// </summary>
	bool			m_foundChain_width;
	bool			m_foundChain_height;
	/// <summary>
	/// Column and kind of the latest vertical run found by searchChain, -1 when none;
	/// processCardPowerup uses them to reward the card in that column.
	/// </summary>
	int				m_eraseColumn;
	int				m_eraseAttr;
	/// <summary>
	/// Kind of the block that last started a run in judgeEraseBlock, -1 when none; only cards whose
	/// attribute equals it receive attack damage.
	/// </summary>
	int				m_chainBlockKind;
	/// <summary>
	/// True when JudgeCombo may pop the next chain-stack entry; cleared on each pop and set again
	/// 0.4 seconds later.
	/// </summary>
	bool			m_comboFirst;
	/// <summary>
	/// Layouts loaded on demand for the next-enemy and boss animations; the end callbacks release
	/// them and null these fields, so the next play loads them again.
	/// </summary>
	GmObjLayout 	m_enemyEffectAnim;
	GmObjLayout 	m_bossEffectAnim;
	bool			m_blockChanged;//チェーンがあった場合:true
	/// <summary>
	/// Card id of the latest drop seen by ObserveEnemyState, 0 for none; later checks overwrite
	/// earlier ones, so the highest of enemies 1 to 5 with a drop wins.
	/// </summary>
	int 			m_dropCardID;
	BattleFinalAttack m_finalAttack;
	/// <summary>
	/// Running ObserveEnemyState coroutine, or null; RunEnemyState starts a new one only while this
	/// is null, and the coroutine clears it when it finishes.
	/// </summary>
	IEnumerator 	m_enemyObserver;
	/// <summary>
	/// Seconds, summed from Time.deltaTime, used to space combo pops and the exit to JudgeSkill.
	/// </summary>
	public float 	comboDirectionFrame;
	/// <summary>
	/// Whether JudgeCombo has already sent the board through one extra FallBlock pass this turn;
	/// reset on the first MoveBlock frame.
	/// </summary>
	bool			recheckChain;
	
	//----------------
	//初期化
	//----------------
	public override void init()
	{
		__me = this;

		//エネミー演出アニメ用
		m_bossEffectAnim = null;
		m_enemyEffectAnim = null;

		//XMLのロード
		GmXMLLayout loader = new GmXMLLayout();
		// If the layout does not load, init stops here, before any block or the selector is
		// created.
		GmObjLayout obj = loader.LoadFile("Layout/Battle/LayoutMapObj",this,0) as GmObjLayout;

		if(obj == null)
		{
			Debug.LogError("XMLロード失敗");
			return;
		}
		
		//--------------
		//フィールドのブロックの作成
		//4行とリーダー1行
		//--------------
		du<int,int>[] array = new du<int,int>[]{
		new du<int,int>( 0,-1),
		new du<int,int>( 1,-1),
		new du<int,int>( 2,-1),
		new du<int,int>( 3,-1),
		new du<int,int>( 4,-1),
		new du<int,int>( 5,-1),
		new du<int,int>( 0, 0),
		new du<int,int>( 1, 0),
		new du<int,int>( 2, 0),
		new du<int,int>( 3, 0),
		new du<int,int>( 4, 0),
		new du<int,int>( 5, 0),
		new du<int,int>( 0, 1),
		new du<int,int>( 1, 1),
		new du<int,int>( 2, 1),
		new du<int,int>( 3, 1),
		new du<int,int>( 4, 1),
		new du<int,int>( 5, 1),
		new du<int,int>( 0, 2),
		new du<int,int>( 1, 2),
		new du<int,int>( 2, 2),
		new du<int,int>( 3, 2),
		new du<int,int>( 4, 2),
		new du<int,int>( 5, 2),
		new du<int,int>( 0, 3),
		new du<int,int>( 1, 3),
		new du<int,int>( 2, 3),
		new du<int,int>( 3, 3),
		new du<int,int>( 4, 3),
		new du<int,int>( 5, 3),
		};
		// True only when the battle table returned at least one record; together with a cleared
		// tutorial it makes the stored board override every other block source.
		bool		isExistMission		= false;
		if ((btl_battle_table.Instance().GetDataAll() != null) &&
		    (btl_battle_table.Instance().GetDataAll().Length > 0))
		{
			isExistMission	= true;
		}
		Debug.LogWarning("isExistMission? = " + (isExistMission ? "YES" : "NO"));
		// Restores the stored field before the loop, which may read it through BatData_getBlock.
		GameDocument.Doc.RestorePuzzleField();

		// Each of the 30 entries (six columns for row -1 and for rows 0 to 3) first gets a random
		// next block; a tutorial phase then overwrites it with the tutorial panel list, and a
		// mission with a cleared tutorial overwrites it again with the stored board, so the last
		// matching source wins.
		foreach(du<int,int> i in array)
		{
			int kind = GameScene.SceneBattle.getNextBlock();

			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1))
			{
				kind = Tutorial.TutorialPanelList.getPanelAttributeFirst(i.column,i.row);
			}

			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2))
			{
				kind = Tutorial.TutorialPanelList.getPanelAttributeFirst(i.column,i.row);
			}
			
			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3))
			{
				kind = Tutorial.TutorialPanelList.getPanelAttributeFirst(i.column,i.row);
			}

			if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4))
			{
				kind = Tutorial.TutorialPanelList.getPanelAttributeFirst(i.column,i.row);
			}

			//チュートリアル攻略済みの場合はBattle_Tableからブロックロードしてください
			if ((isExistMission == true) && Tutorial.TutorialSave.Instance.user_data_isTutorialClear())
			{
				kind = GameDocument.Doc.BatData_getBlock(i.column, i.row);
			}

			// Example keys: column 2, row -1 gives panel_2_-1_leader; column 2, row 0 gives
			// panel_2_0.
			string keyname	= string.Format("panel_{0}_{1}",i.column,i.row);
			if(i.row < 0)
			{
				keyname += "_leader";
			}

			// 初期ブロック
			MapObjBlock block = new MapObjBlock(kind,i.column,i.row,keyname);
			GameScene.SceneBattle.AddObject(block);
			
			// Every block starts at half alpha; EffectTouchEnable later plays its enable animation
			// on blocks below alpha 1.0.
			block.alpha = 0.5f;
			block.eventCallbackObject 			= this;
			block.tapEventCallbackMethodName 	= null;
			block.longTouchEventCallbackMethodName = null;
			// Only the touch-began event is wired, by method name, to OnTouchBlock; tap and long
			// touch are left without a handler.
			block.touchBeganCallbackMethodName = "OnTouchBlock";
		}

		// 選択されているブロック
		m_select = new MapObjSelect("panel_select");
		m_select.pri 			= 15;
		m_select.alpha 			= 0.5f;
		// The selector never takes touches itself, so they still reach the blocks underneath, and
		// it stays hidden until OnTouchBlock shows it.
		m_select.touchEnable 	= false;
		m_select.visible 		= false;

		m_touchObj = null;
		m_frametime = 0.0f;

		//パズルエネミーアニメ
		m_enemyEffectAnim = null;
		
		m_blockChanged = false;
		m_dropCardID = 0;
		m_finalAttack = null;
		
		// 追加
		GameScene.SceneBattle.AddObject(m_select);

		obj.Release();

		// All four tutorial phases keep their fixed panel layout, so they return before
		// shuffleBlock.
		if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1))
		{
			return;
		}
		
		if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2))
		{
			return;
		}
		
		if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3))
		{
			return;
		}
		
		if(Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4))
		{
			return;
		}
		
		// Outside the tutorials, shuffleBlock rerolls the board until no run of three remains, and
		// this includes boards loaded from the battle table.
		shuffleBlock();
	}
	
	//ボス演出再生 新しいボス演出です
	public IEnumerator playBossEffect_RetryBattle()
	{
		// Coroutine form of the boss animation: it polls the animation player each frame instead
		// of using a callback, then requests Save, releases the layout and starts the game. Unlike
		// OnBossAnimEnd, it leaves the battle index unchanged.
		if(m_bossEffectAnim == null)
		{
			GmXMLLayout loader = new GmXMLLayout();
			m_bossEffectAnim = loader.LoadFile("Layout/Battle/LayoutBattleBossAnim",this,0) as GmObjLayout;
			m_bossEffectAnim.SetLayerChildAll(GmObjDraw.LAYER.USER_00);
		}
		m_bossEffectAnim.ActionChildAll(0, EffectActive);
		m_bossEffectAnim.ActionChildAll(0, effectPriority);
		var anim = m_bossEffectAnim.playAnimPlayer("flash_change");
		GameScene.SceneBattle.AddObject(m_bossEffectAnim);
		// yield return 0 waits one frame, so the loop ends on the first frame after the animation
		// player is no longer active.
		while(anim.isActive)
		{
			yield return 0;
		}

		GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.Save);
		GameScene.SceneBattle.ReleaseObject(m_bossEffectAnim);
		
		m_bossEffectAnim = null;
		
		//ゲーム開始
		GameScene.SceneBattle.notifyGameStart( true );
		
		BattleEffectTask.StopSE(BattleEffectTask.SEID.alert);
	}
	
	//static 版　使用は禁止
	public static void PlayBossEffect()
	{
		// Needs init to have run, because the coroutine is taken from the instance held in __me.
		GmMain.gGmMain.StartCoroutine( __me.playBossEffect_RetryBattle() );
	}
	
	/// <summary>
	/// Starts the boss transition: it loads the layout if needed, activates its sprites, raises
	/// their draw priority and plays flash_change with OnBossAnimEnd as the end callback. It also
	/// stops the intro and normal battle sounds, plays BossBattle and alert, and opens the battle
	/// text window.
	/// </summary>
	void _playBossEffect()
	{
		if(m_bossEffectAnim == null)
		{
			GmXMLLayout loader = new GmXMLLayout();
			{
				m_bossEffectAnim = loader.LoadFile("Layout/Battle/LayoutBattleBossAnim", this, 0) as GmObjLayout;
			}
			m_bossEffectAnim.SetLayerChildAll(GmObjDraw.LAYER.USER_00);
		}
		m_bossEffectAnim.ActionChildAll(0, EffectActive);
		// Runs after the children are activated; each call adds 15 to the priority of every
		// drawable child.
		m_bossEffectAnim.ActionChildAll(0, effectPriority);
		m_bossEffectAnim.playAnimPlayer("flash_change", OnBossAnimEnd);
		GameScene.SceneBattle.AddObject(m_bossEffectAnim);

		BattleEffectTask.StopSE(BattleEffectTask.SEID.BattleIntro);
		BattleEffectTask.StopSE(BattleEffectTask.SEID.NormalBattle);
		BattleEffectTask.StopSE(BattleEffectTask.SEID.B9_19309);
		
		BattleEffectTask.PlaySE(BattleEffectTask.SEID.BossBattle);
		BattleEffectTask.PlaySE(BattleEffectTask.SEID.alert);
		
		BattleText.BattleTextWindow.animState = BattleText.BattleTextWindow.WINDOW_ANIM_STATE.APOSTLE_START;
		BattleText.BattleTextWindow.Instance.Open("TEXT_ID_01", -1);
	}
	
	/// <summary>
	/// Non-boss form of _playBossEffect: same loading and activation, with OnChangeAnimEnd as the
	/// callback and only the alert sound.
	/// </summary>
	void _playEnemyEffect()
	{
		if(m_enemyEffectAnim == null)
		{
			GmXMLLayout loader = new GmXMLLayout();
			m_enemyEffectAnim = loader.LoadFile("Layout/Battle/LayoutBattleChangeAnim",this,0) as GmObjLayout;
			m_enemyEffectAnim.SetLayerChildAll(GmObjDraw.LAYER.USER_00);
		}
		
		m_enemyEffectAnim.ActionChildAll(0, EffectActive);
		m_enemyEffectAnim.ActionChildAll(0, effectPriority);
		m_enemyEffectAnim.playAnimPlayer("flash_change", OnChangeAnimEnd);
		GameScene.SceneBattle.AddObject(m_enemyEffectAnim);
		
		BattleEffectTask.PlaySE(BattleEffectTask.SEID.alert);

	}
	
	/// <summary>
	/// Children that are not GmObjDraw fail the as cast and are left alone.
	/// </summary>
	void effectPriority(GmObject obj)
	{
		var drawObj = obj as GmObjDraw;
		if(drawObj != null)
		{
			drawObj.pri += 15;
		}
	}
	
	/// <summary>
	/// Only GmObjSprite children are activated; others fail the cast and are skipped.
	/// </summary>
	void EffectActive(GmObject obj)
	{
		var drawObj = obj as GmObjSprite;
		if(drawObj != null)
		{
			drawObj.setActive(true);
		}
	}
	
	/// <summary>
	/// Counterpart of EffectActive that deactivates the sprite children.
	/// </summary>
	void EffectInactive(GmObject obj)
	{
		var drawObj = obj as GmObjSprite;
		if(drawObj != null)
		{
			drawObj.setActive(false);
		}
	}

	/// <summary>
	/// Alternates between checking the whole board (state 0) and giving every block a new random
	/// kind (state 1) until a check finds no horizontal or vertical run of three. The loop stops
	/// after 100,000 passes, counting both states, and leaves the board as it is at that point.
	/// </summary>
	void shuffleBlock()
	{
		int state = 0;
		bool isChain = false;
		int loopCount = 0;
		while(loopCount++ <= 99999)
		{
			switch(state)
			{
			case 0://チェック状態
				isChain = false;
				for(int row = -1;row < 4;row++)
				{
					for(int column = 0;column < 6;column++)
					{
						MapObjBlock block = GameScene.SceneBattle.FindMapObj(column,row);
						if(block != null)
						{
							// searchChain marks blocks and sets the found flags as a side effect
							// even here; the reroll calls resetChain on each block, and the clean
							// exit clears the flags so that judgeEraseBlock starts fresh.
							int w = searchChain( block.map.column , block.map.row , DIR_MOVE_RIGHT , 1 );
							int h = searchChain( block.map.column , block.map.row , DIR_MOVE_BOTTOM , 1 );

							if(w >= 3)
							{
								isChain = true;
							}

							if(h >= 3)
							{
								isChain = true;
							}
						}
					}
				}

				if(isChain == true)
				{
					state = 1;
				}
				else
				{
					m_foundChain_width = false;
					m_foundChain_height = false;
					return;
				}
				break;
			case 1://ブロック再セット
				IEnumerator<MapObjBlock> it = null;
				it = getBlockEnumerator();
				while(it.MoveNext())
				{
					it.Current.resetChain();
					it.Current.blockKind = GameScene.SceneBattle.getNextBlock();
				}
				state = 0;
				break;
			}
		}
	}

	//ファイナライズ処理
	public override void finalize()
	{
		// Acts only on effect layouts whose end callback has not yet cleared the field.
		if(m_enemyEffectAnim != null)
		{
			GameScene.SceneBattle.AddObject( m_enemyEffectAnim );
		}
		if(m_bossEffectAnim != null)
		{
			GameScene.SceneBattle.AddObject( m_bossEffectAnim );
		}
	}
	
	//押されているブロックと指定したブロックの入れ替え
	void changeBlock(int column,int row,int nextColumn,int nextRow)
	{
		// Moves the held block from (column,row) straight to (nextColumn,nextRow) and shifts each
		// block on the path one cell back toward the start. Example: moving from column 1 to
		// column 3 in row 2 gives dc 2; the blocks at columns 2 and 3 go to columns 1 and 2, and
		// the held block goes to 3. Moves that are neither straight nor on an exact diagonal
		// change nothing and leave m_blockChanged as it was.
		int dc = System.Math.Abs(column - nextColumn);
		int dr = System.Math.Abs(row - nextRow);

		MapObjBlock block = GameScene.SceneBattle.FindMapObj(column,row);

		//横移動
		if(dc >= 1 && dr == 0)
		{
			// Any accepted move sets m_blockChanged, which onRelEvent requires before it starts
			// the fall.
			m_blockChanged = true;

			//左から右
			if(column > nextColumn)
			{
				for(int i = column;i > nextColumn;i--)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(i-1,row);
					if(nextBlock != null)
					{
						nextBlock.setNext(i, row);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					// Moving the selector's cell makes the next update measure the drag from the
					// target cell.
					m_select.map.setPos(nextColumn,nextRow);
				}
			}
			//右から左
			else
			{
				for(int i = column;i < nextColumn;i++)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(i+1,row);
					if(nextBlock != null)
					{
						nextBlock.setNext(i, row);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}
			}

			return;
		}
		//縦移動
		if(dr >= 1 && dc == 0)
		{
			// Same shifting along a column: moving from row 0 to row 2 sends the blocks at rows 1
			// and 2 to rows 0 and 1.
			m_blockChanged = true;

			//上から下
			if(row > nextRow)
			{
				for(int i = row;i > nextRow;i--)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(column,i-1);
					if(nextBlock != null)
					{
						nextBlock.setNext(column, i);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}
			}
			//下から上
			else
			{
				for(int i = row;i < nextRow;i++)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(column,i+1);
					if(nextBlock != null)
					{
						nextBlock.setNext(column, i);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}
			}

			return;
		}
		//斜め移動
		if(dc > 0 && dr > 0 && dc == dr)
		{
			// Diagonals need equal column and row distance; for example, moving from (1,1) to
			// (3,3) sends the blocks at (2,2) and (3,3) to (1,1) and (2,2).
			m_blockChanged = true;

			//左上から右下
			if(nextColumn > column && nextRow > row)
			{
				for(int i = 0;i < dc;i++)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(column+(i+1),row+(i+1));
					if(nextBlock != null)
					{
						nextBlock.setNext(column+i, row+i);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}

				return;
			}
			//左下から右上
			else if(nextColumn > column && nextRow < row)
			{
				for(int i = 0;i < dc;i++)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(column+(i+1),row-(i+1));
					if(nextBlock != null)
					{
						nextBlock.setNext(column+i, row-i);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}

				return;
			}
			//右下から左上
			else if(nextColumn < column && nextRow < row)
			{
				for(int i = 0;i < dc;i++)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(column-(i+1),row-(i+1));
					if(nextBlock != null)
					{
						nextBlock.setNext(column-i, row-i);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}

				return;
			}
			//右上から左下
			else if(nextColumn < column && nextRow > row)
			{
				for(int i = 0;i < dc;i++)
				{
					MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj(column-(i+1),row+(i+1));
					if(nextBlock != null)
					{
						nextBlock.setNext(column-i, row+i);
					}
				}

				if(block != null)
				{
					block.setNext(nextColumn, nextRow);
					m_select.map.setPos(nextColumn,nextRow);
				}

				return;
			}
		}
	}
	
	//消せるブロックを判別
	void judgeEraseBlock()
	{
		// Runs one judge pass. It clears the searchEnd marks and finds the first block, scanning
		// rows -1 to 3 from left to right, that starts a run of three. It marks that run and any
		// linked runs, then turns the marked panels into a chain-stack entry, per-card attack
		// damage or recovery, and the height-erase reward.
		IEnumerator<MapObjBlock> it = null;

		m_chainBlockKind = -1;
		m_foundChain_width = false;
		m_foundChain_height = false;
		m_eraseColumn = -1;
		m_eraseAttr   = -1;

		//取得チェックフラグをクリアにする
		it = getBlockEnumerator();
		while(it.MoveNext())
		{
			// checkFlag is the visited mark of searchEnd; clearing it here lets every pass walk
			// the whole board again.
			it.Current.checkFlag = false;
		}


		for(int row = -1;row < 4;row++)
		{
			for(int column = 0;column < 6;column++)
			{
				// Once searchChain has set either flag, the rest of the scan is skipped, so each
				// pass marks runs from one starting block; blocks already marked stop searchChain,
				// which lets the later passes started from EraseEffect find the next group.
				if(m_foundChain_width)
				{
					continue;
				}
				if(m_foundChain_height)
				{
					continue;
				}

				MapObjBlock block = GameScene.SceneBattle.FindMapObj(column,row);
				if(block != null)
				{
					int w = searchChain( block.map.column , block.map.row , DIR_MOVE_RIGHT , 1 );
					int h = searchChain( block.map.column , block.map.row , DIR_MOVE_BOTTOM, 1 );

					if(w >= 3 || h >= 3)
					{
						// searchChain marks only the blocks after the start, so the start block is
						// marked here.
						block.notifyChain( true );

						//横
						if(w >= 3)
						{
							block.setChainType(MapObjBlock.ChainType.Width);

							// For a horizontal run, the block directly below with the same kind is
							// checked for its own horizontal run, so two stacked runs are marked
							// in the same pass.
							MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj( column , row+1);
							if(nextBlock != null)
							{
								if(block.blockKind == nextBlock.blockKind)
								{
									w = searchChain( nextBlock.map.column , nextBlock.map.row , DIR_MOVE_RIGHT , 1 );
									if(w >= 3)
									{
										nextBlock.notifyChain(true);
										nextBlock.setChainType(MapObjBlock.ChainType.Width);
									}
								}
							}
						}

						//縦判定
						if(h >= 3)
						{
							block.setChainType(MapObjBlock.ChainType.Height);

							// Likewise, a vertical run checks the block to its right for a
							// parallel vertical run.
							MapObjBlock nextBlock = GameScene.SceneBattle.FindMapObj( column+1 , row);
							if(nextBlock != null)
							{
								if(block.blockKind == nextBlock.blockKind)
								{
									h = searchChain( nextBlock.map.column , nextBlock.map.row , DIR_MOVE_BOTTOM , 1 );
									if(h >= 3)
									{
										nextBlock.notifyChain(true);
										nextBlock.setChainType(MapObjBlock.ChainType.Height);
									}
								}
							}

						}

						m_chainBlockKind = block.blockKind;
					}
				}
			}
		}
		
		
		float baseX = 0;
		float baseY = 0;
		if(m_foundChain_width == true || m_foundChain_height == true)
		{
			// count is read after the push and passed to Block_pushChain below.
			GameDocument.Doc.BatData_pushChain();
			
			int count = GameDocument.Doc.BatData_getChainCount();
			{
				int target_column = -1;
				int target_row = -1;
				
				int w_count = 0;
				int h_count = 0;
				float baseWX = 0.0f;
				float baseWY = 0.0f;
				float baseHX = 0.0f;
				float baseHY = 0.0f;
				
				// Only rows 0 to 3 are scanned, and broken blocks are skipped. The first marked
				// width block gives the horizontal anchor and the first cross or height block
				// gives the vertical anchor, while w_count and h_count count the marked blocks; a
				// block that is both cross and height counts twice in h_count.
				for(int i = 0; i < 4; i++)
				{
					for(int j = 0; j < 6; j++)
					{
						MapObjBlock block = GameScene.SceneBattle.FindMapObj(j,i);
						
						if(block != null)
						{
							if(block.isBreak)
							{
								continue;
							}
							
							if(block.isChain && block.isCross && target_row < 0)
							{
								target_row = block.map.row;
								baseHX = block.map.mapX;
								baseHY = block.map.mapY;
							}
							
							//横方向の消しあり
							if(block.isChain && block.chainType == MapObjBlock.ChainType.Width && target_column < 0)
							{
								target_column = block.map.column;
								baseWX = block.map.mapX;
								baseWY = block.map.mapY;
							}
							
							//縦方向の消しあり
							if(block.isChain && block.chainType == MapObjBlock.ChainType.Height && target_row < 0)
							{
								target_row = block.map.row;
								baseHX = block.map.mapX;
								baseHY = block.map.mapY;
							}

							if(block.isChain && block.isCross)
							{
								h_count++;
							}
							
							if(block.isChain && block.chainType == MapObjBlock.ChainType.Width)
							{
								w_count++;
							}
							
							if(block.isChain && block.chainType == MapObjBlock.ChainType.Height)
							{
								h_count++;
							}
						}
					}
				}
				
				//横+縦消し
				if(m_foundChain_width && m_foundChain_height)
				{
					// With both directions, x comes from the width anchor and y from the height
					// anchor, each offset by half its block count times the step used here.
					baseX = baseWX + (w_count * 105.0f/2);
					baseY = baseHY + (h_count * 110.0f/2);
				}
				
				//横消しのみ
				if(m_foundChain_width && !m_foundChain_height)
				{
					// Example for width only: anchor x 100 and three width blocks give 100 + 3 *
					// 52.5 = 257.5, and y is the anchor y plus 55.
					baseX = baseWX + (w_count * 105.0f/2);
					baseY = baseWY + 55.0f;
				}
				
				//縦消しのみ
				if(!m_foundChain_width && m_foundChain_height)
				{
					baseX = baseHX + 52.5f;
					baseY = baseHY + (h_count * 110.0f/2);
				}

				//攻撃エフェクト表示位置修正
				if(baseX < 0)
				{
					// Out-of-range positions are moved to 50 or 590 on x (limit 640) and to 50 or
					// 910 on y (limit 960), not onto the edge itself; for example, x 700 becomes
					// 590.
					baseX = 50.0f;
				}
				if(baseX > 640.0f)
				{
					baseX = 590.0f;
				}
				if(baseY < 0)
				{
					baseY = 50.0f;
				}
				if(baseY > 960.0f)
				{
					baseY = 910.0f;
				}

			}
			
			GameDocument.Doc.CheckChainMagnification();
	
			BattleEffectTask.Block_pushChain(baseX,baseY,count);
			
			// Every case plays puzzle_del, so count matters here only for the pushed effect.
			switch(count)
			{
			case 1: BattleEffectTask.PlaySE(BattleEffectTask.SEID.puzzle_del);
				break;
			case 2:	BattleEffectTask.PlaySE(BattleEffectTask.SEID.puzzle_del);
				break;
			case 3:	BattleEffectTask.PlaySE(BattleEffectTask.SEID.puzzle_del);
				break;
			default:BattleEffectTask.PlaySE(BattleEffectTask.SEID.puzzle_del);
				break;
			}
		}

		// Recounts every active marked block on the board, not just this pass's run;
		// chain_panel_attr ends as the kind of the last such block in column-major order, and a
		// kind of 0 sends the result to recovery instead of damage.
		GameDocument.Doc.chain_panel_count = 0;
		GameDocument.Doc.chain_panel_attr = 0;

		it = getBlockEnumerator ();
		while (it.MoveNext ()) {
			if (it.Current.isActive && it.Current.isChain) {
				GameDocument.Doc.chain_panel_count += 1;
				GameDocument.Doc.chain_panel_attr = it.Current.blockKind;
			}
		}

		int recover = 0;
		for (int i = 0; i < BattleUITask.getMaxColumn (); i++) {
			float atk 			= GameDocument.Doc.BatData_getCardAtk (i);
			float recover_value = GameDocument.Doc.BatData_getCardRecover (i);
			int cardid_serial 	= GameDocument.Doc.BatData_getCardID_serial (i);
			int cardindex 		= GameDocument.Doc.BatData_findCardIndex_by_serial (cardid_serial);
			int cardid 			= GameDocument.Doc.BatData_getCardID (cardindex);
			int attr 			= GameDocument.Doc.Card_getAttribute (cardid);
			float powerup 	= 1.0f;

			if(cardid_serial <= 0)
			{
				continue;
			}
			
			// For 3 to 30 marked panels the multiplier is 1 + (count - 3) * 0.25; for example, 5
			// panels give 1.5, so an attack of 200 becomes 300. Counts outside that range keep
			// 1.0.
			switch(GameDocument.Doc.chain_panel_count)
			{
			case 3:
				powerup = 1.0f;
				break;

			case 4:
				powerup = 1.25f;
				break;
				
			case 5:
				powerup = 1.5f;
				break;

			case 6:
				powerup = 1.75f;
				break;

			case 7:
				powerup = 2.0f;
				break;

			case 8:
				powerup = 2.25f;				
				break;

			case 9:
				powerup = 2.5f;
				break;

			case 10:
				powerup = 2.75f;				
				break;

			case 11:
				powerup = 3.0f;				
				break;

			case 12:
				powerup = 3.25f;				
				break;

			case 13:
				powerup = 3.5f;				
				break;

			case 14:
				powerup = 3.75f;				
				break;

			case 15:
				powerup = 4.0f;				
				break;

			case 16:
				powerup = 4.25f;				
				break;

			case 17:
				powerup = 4.5f;				
				break;

			case 18:
				powerup = 4.75f;				
				break;

			case 19:
				powerup = 5.0f;
				break;

			case 20:
				powerup = 5.25f;				
				break;

			case 21:
				powerup = 5.5f;				
				break;

			case 22:
				powerup = 5.75f;				
				break;

			case 23:
				powerup = 6.0f;
				break;

			case 24:
				powerup = 6.25f;				
				break;

			case 25:
				powerup = 6.5f;				
				break;

			case 26:
				powerup = 6.75f;				
				break;

			case 27:
				powerup = 7.0f;
				break;

			case 28:
				powerup = 7.25f;				
				break;

			case 29:
				powerup = 7.5f;				
				break;
			case 30:
				powerup = 7.75f;				
				break;
			}
			
			atk *= powerup;

			// Damage is stacked only for cards whose attribute matches the kind that started the
			// run, and only when the marked panels are not kind 0.
			if(m_chainBlockKind == attr && 
				GameDocument.Doc.chain_panel_attr > 0)
			{
				GameDocument.Doc.BatData_pushCardAttackDamageStack(cardindex,(int)atk);
				if(!m_foundChain_height && m_foundChain_width)
				{
					BattleEffectTask.Block_ChainEffectHeight(GameDocument.Doc.chain_panel_attr,baseX,baseY,-1);
				}
			}

			
			//回復描画用のオブジェクト保存
			if(m_foundChain_height || m_foundChain_width)
			{
				// Kind 0 panels add each card's recover value times the same multiplier, and the
				// sum is shown once after the loop.
				if(GameDocument.Doc.chain_panel_attr == 0)
				{
					recover += (int)(recover_value * powerup);
				}
			}
		}

		if(recover > 0 && GameDocument.Doc.chain_panel_attr == 0)
		{
			BattleEffectTask.entryRecover(recover);
		}
		// The results go to the battle data for later states: the erased attribute, the run's kind
		// and the marked panel count.
		GameDocument.Doc.notifyEraseAttribute( GameDocument.Doc.chain_panel_attr );
		GameDocument.Doc.BatData_setChainAttribute( m_chainBlockKind );
		GameDocument.Doc.BatData_setChainPanelCount( GameDocument.Doc.chain_panel_count );
		
		// processCardPowerup reads m_eraseColumn and m_eraseAttr as searchChain left them during
		// this pass.
		processCardPowerup();

	}

	/// <summary>
	/// Rewards a vertical run: when one of a kind other than 0 was found and the card in its column
	/// has the same attribute, it starts heightErase for that card; every other case returns
	/// without effect.
	/// </summary>
	void processCardPowerup()
	{
		if(m_eraseAttr == 0)
		{
			return;
		}

		if(m_eraseColumn == -1)
		{
			return;
		}

		if(m_eraseAttr == -1)
		{
			return;
		}

		PlayerCard card = BattleUITask.FindCard_by_column(m_eraseColumn);
		if(card != null)
		{
			if(card.attribute == m_eraseAttr)
			{
				Debug.Log("[連鎖列 "+m_eraseColumn+"][属性 "+m_eraseAttr+"]");

				int index = GameDocument.Doc.BatData_findCardIndex_by_serial(card.cardid_serial);

				GmMain.gGmMain.StartCoroutine(heightErase(index));
			}
		}
	}
	
	/// <summary>
	/// After half a second, flags the card's height erase and passes 1.25 to BatData_addDamageRate;
	/// JudgeCombo later multiplies that card's damage by BatData_getDamageRate.
	/// </summary>
	IEnumerator heightErase(int index)
	{
		yield return new WaitForSeconds(0.5f);
		GameDocument.Doc.BatData_notifyHeightErase(index,true);
		Debug.Log("[連鎖列         1.25f 1.25f 1.25f 1.25f 1.25f 1.25f ");
		GameDocument.Doc.BatData_addDamageRate(index,1.25f);
	}
	
	/// <summary>
	/// Returns the length of the run of equal kinds that starts at (column,row) and goes right (dir
	/// 0) or down (dir 3), counting on from count. It recurses one block per step, stops at an
	/// empty cell, a different kind or an already marked block, and on the way back marks each
	/// following block once the total reaches three. Example: kinds A A A B in row 1 from column 0
	/// return 3; the returning calls mark columns 2 and 1, and the caller marks column 0.
	/// </summary>
	int searchChain(int column,int row, int dir,int count)
	{
		// Rows below 0 form no horizontal runs: a rightward search there returns the count it was
		// given.
		if(row < 0 && dir == 0)
		{
			return count;
		}
		
		MapObjBlock block = GameScene.SceneBattle.FindMapObj(column,row);
		if(block == null)
		{
			return count;
		}
		
		//チェック済なので終了する
		if(block.isChain)
		{
			// A marked block ends the walk, so runs found earlier are not counted again.
			return count;
		}
		
		switch(dir)
		{
		//右
		case 0:
			MapObjBlock rightBlock = GameScene.SceneBattle.FindMapObj(column+1,row);
			
			//同じ色のブロックかチェックする
			if(rightBlock != null && block.blockKind == rightBlock.blockKind)
			{
				count = searchChain( column+1,row, 0,count+1);
				if(count >= 3)
				{
					// When the following block is not yet marked, searchEnd climbs from it to the
					// top of its same-kind column, and a downward search from there marks that top
					// block as a crossing vertical run of three or more.
					if(!rightBlock.isChain)
					{
						//終端を検索
						MapObjBlock endBlock = searchEnd( rightBlock.blockKind , rightBlock , 2);
						if(endBlock != null)
						{
							int h = searchChain( endBlock.map.column , endBlock.map.row , 3, 1 );
							if(h >= 3)
							{
								endBlock.notifyChain( true );
								endBlock.setChainType(MapObjBlock.ChainType.Height);
							
							}
						}
					}
					
					m_foundChain_width = true;
					
					rightBlock.notifyChain(true);
					rightBlock.setChainType(MapObjBlock.ChainType.Width);
				}
			}
			break;
		//下
		case 3:
			MapObjBlock bottomBlock = GameScene.SceneBattle.FindMapObj(column,row+1);
			
			//同じ色のブロックかチェックする
			if(bottomBlock != null && block.blockKind == bottomBlock.blockKind)
			{
				count = searchChain( column,row+1, 3,count+1);
				if(count >= 3)
				{
					if(!bottomBlock.isChain)
					{
						//終端を検索
						MapObjBlock endBlock = searchEnd( bottomBlock.blockKind , bottomBlock , 1);
						if(endBlock != null)
						{
							int w = searchChain( endBlock.map.column , endBlock.map.row , 0 , 1 );
							if(w >= 3)
							{
								endBlock.notifyChain( true );
								endBlock.setChainType(MapObjBlock.ChainType.Width);
							
							}
						}
					}
					// Only vertical runs record m_eraseColumn and m_eraseAttr for
					// processCardPowerup.
					m_eraseColumn = bottomBlock.map.column;
					m_eraseAttr   = bottomBlock.blockKind;
					
					m_foundChain_height = true;
					
					bottomBlock.notifyChain(true);
					bottomBlock.setChainType(MapObjBlock.ChainType.Height);
				}
			}

			break;
		}
		
		return count;
	}
	
	//終端
	MapObjBlock searchEnd(int blockKind,MapObjBlock src,int dir)
	{
		// Walks from src one cell at a time in direction dir while the kind stays the same, and
		// returns the last matching block; an empty cell, a different kind or a cell already
		// visited in this pass ends the walk at the current block.
		if(src == null)
		{
			return null;
		}
		
		int column = src.map.column;
		int row = src.map.row;
		
		switch(dir)
		{
		//右
		case 0:
			column++;
			break;
		//左
		case 1:
			column--;
			break;
		//上
		case 2:
			row--;
			break;
		//下
		case 3:
			row++;
			break;
		}
		
		MapObjBlock result = src;
		
		MapObjBlock block = GameScene.SceneBattle.FindMapObj(column,row);
		//データがない
		if(block == null)
		{
			return src;
		}
		
		//既にチェック済みだったら処理を打ち切る
		if(block.checkFlag)
		{
			return src;
		}
		
		//チェック済マークにする
		block.checkFlag = true;
		
		//同じブロックだったら再帰
		if(src.blockKind == block.blockKind) 
		{
			// Every neighbour it looks at, matching or not, keeps its visited mark until
			// judgeEraseBlock clears the flags.
			result = searchEnd(blockKind,block,dir);
		}
		
		return result;
	}
	
	/// <summary>
	/// Lazily yields every existing block column by column, rows -1 to 7 within each column, and
	/// skips cells without a block. Callers walk it with MoveNext, and the order matters where the
	/// last match wins, as with chain_panel_attr.
	/// </summary>
	IEnumerator<MapObjBlock> getBlockEnumerator()
	{
		for(int column = 0;column < 6;column++)
		{
			for(int row = -1;row < 8;row++)
			{
				MapObjBlock block = GameScene.SceneBattle.FindMapObj(column,row);
				if(block != null)
				{
					yield return block;
				}
			}
		}
	}

	//連鎖の消去処理は終わってる？
	bool isChainProcEnd()
	{
		// True only when every block has finished moving and animating and every marked block has
		// reached the Break state; EraseEffect waits on it before the fall.
		IEnumerator<MapObjBlock> it = getBlockEnumerator();
		while(it.MoveNext())
		{
			//位置がおかしい
			if(it.Current.isMotionEnd() == false)
			{
				return false;
			}
			
			//モーションがまだ再生されてる
			if(it.Current.animState == GmObjDraw.ANIM_STATE.PLAY)
			{
				return false;
			}
			
			//消してないパネルがある
			if(it.Current.isChain 
			&& it.Current.state != MapObjBlock.State.Break)
			{
				return false;
			}
		}
		
		return true;
	}


	//ブロック全体のモーションは終わった？
	bool isMotionEndAll()
	{
		// Checks movement only, not animation or break state; FallBlock and JudgeCombo wait on it.
		IEnumerator<MapObjBlock> it = getBlockEnumerator();
		while(it.MoveNext())
		{
			//位置がおかしい
			if(it.Current.isMotionEnd() == false)
			{
				return false;
			}
		}

		return true;
	}

	bool hasChain()
	{
		// True as soon as one block reports isChain.
		IEnumerator<MapObjBlock> it = getBlockEnumerator();

		while(it.MoveNext())
		{
			if(it.Current.isChain)
			{
				return true;
			}
		}

		return false;
	}

	void EffectTouchDisable()
	{
		var it = getBlockEnumerator();
		while(it.MoveNext())
		{
			// Blocks at alpha 0.9 or less are skipped, so only blocks at nearly full alpha get the
			// disable animation; EffectTouchEnable below skips blocks already at alpha 1.0.
			if(it.Current.alpha <= 0.9f)
			{
				continue;
			}
			GameScene.SceneBattle.playAnimData("Block_TouchDisable",it.Current);
		}
	}

	void EffectTouchEnable()
	{
		var it = getBlockEnumerator();
		while(it.MoveNext())
		{
			if(it.Current.alpha >= 1.0f)
			{
				continue;
			}
			GameScene.SceneBattle.playAnimData("Block_TouchEnable",it.Current);
		}
	}

	bool isSukaTurn()
	{
		// True when the battle data holds a chain count of zero or less.
		int count = GameDocument.Doc.BatData_getChainCount();
		if(count <= 0)
		{
			return true;
		}

		return false;
	}

	void RunEnemyState()
	{
		// Called on every MoveBlock frame; the null check keeps a single observer running, and the
		// observer clears the field when it ends.
		if(m_enemyObserver == null)
		{
			m_enemyObserver = ObserveEnemyState();
			GmMain.gGmMain.StartCoroutine(m_enemyObserver);
		}
	}

	/// <summary>
	/// Watches for drops and defeat while the player moves blocks. Each frame it pays out the total
	/// coin when there is any and BatData_isZenmetsu is true, and records every existing drop card
	/// of enemies 1 to 5; once anything has dropped, it leaves the first loop. With no drop but
	/// BatData_isZenmetsu true, it waits for the attack effects and damage motions and then
	/// requests CheckNextBattle.
	/// </summary>
	IEnumerator ObserveEnemyState()
	{
		while(true)
		{
			// The observer idles while the state is CheckNextBattle.
			if(GameScene.SceneBattle.getBatState() == GameScene.BatState.CheckNextBattle)
			{
				yield return 0;
				continue;
			}

			bool isDrop = false;

			//ドロップ分をチェックする
			int drop_coin_1 = GameDocument.Doc.BatData_getEnemyDropCoin( 1 );
			int drop_cardid_1 = GameDocument.Doc.BatData_getEnemyDropCardID( 1 );

			//ドロップ分をチェックする
			int drop_coin_2 = GameDocument.Doc.BatData_getEnemyDropCoin( 2 );
			int drop_cardid_2 = GameDocument.Doc.BatData_getEnemyDropCardID( 2 );

			//ドロップ分をチェックする
			int drop_coin_3 = GameDocument.Doc.BatData_getEnemyDropCoin( 3 );
			int drop_cardid_3 = GameDocument.Doc.BatData_getEnemyDropCardID( 3 );

			//ドロップ分をチェックする
			int drop_coin_4 = GameDocument.Doc.BatData_getEnemyDropCoin( 4 );
			int drop_cardid_4 = GameDocument.Doc.BatData_getEnemyDropCardID( 4 );

			//ドロップ分をチェックする
			int drop_coin_5 = GameDocument.Doc.BatData_getEnemyDropCoin( 5 );
			int drop_cardid_5 = GameDocument.Doc.BatData_getEnemyDropCardID( 5 );
			
			//ドロップ発生
			int coin = GameDocument.Doc.BatData_getAllEnemyDropCoin();
			if(coin > 0 && GameDocument.Doc.BatData_isZenmetsu())
			{
				BattleEffectTask.PlaySE(BattleEffectTask.SEID.A5_05164);
				GameDocument.Doc.BatData_addDropCoin( coin );
				isDrop = true;
			}

			//カードドロップ
			if(GameDocument.Doc.Card_isExist(drop_cardid_1))
			{
				m_dropCardID = drop_cardid_1;
				GameDocument.Doc.BatData_addDropCardID( drop_cardid_1 );
				isDrop = true;
			}
			if(GameDocument.Doc.Card_isExist(drop_cardid_2))
			{
				m_dropCardID = drop_cardid_2;
				GameDocument.Doc.BatData_addDropCardID( drop_cardid_2 );
				isDrop = true;
			}

			if(GameDocument.Doc.Card_isExist(drop_cardid_3))
			{
				m_dropCardID = drop_cardid_3;
				GameDocument.Doc.BatData_addDropCardID( drop_cardid_3 );
				isDrop = true;
			}

			if(GameDocument.Doc.Card_isExist(drop_cardid_4))
			{
				m_dropCardID = drop_cardid_4;
				GameDocument.Doc.BatData_addDropCardID( drop_cardid_4 );
				isDrop = true;
			}

			if(GameDocument.Doc.Card_isExist(drop_cardid_5))
			{
				m_dropCardID = drop_cardid_5;
				GameDocument.Doc.BatData_addDropCardID( drop_cardid_5 );
				isDrop = true;
			}

			//ドロップが発生したらエフェクトを再生する
			if(isDrop)
			{
				Debug.LogWarning("drop_coin_1 "+drop_coin_1);
				Debug.LogWarning("drop_coin_2 "+drop_coin_2);
				Debug.LogWarning("drop_coin_3 "+drop_coin_3);
				Debug.LogWarning("drop_coin_4 "+drop_coin_4);
				Debug.LogWarning("drop_coin_5 "+drop_coin_5);
				
				Debug.LogWarning("drop_cardid_1 "+drop_cardid_1);
				Debug.LogWarning("drop_cardid_2 "+drop_cardid_2);
				Debug.LogWarning("drop_cardid_3 "+drop_cardid_3);
				Debug.LogWarning("drop_cardid_4 "+drop_cardid_4);
				Debug.LogWarning("drop_cardid_5 "+drop_cardid_5);
				// Leaving this loop goes to the second phase, which plays the card animation
				// before the battle moves on.
				break;
			}
			
			if(GameDocument.Doc.BatData_isZenmetsu())
			{
				//ドロップしてないのでディレイも終わり
				EffectTouchDisable();

				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_08_A))
				{
					yield return 0;
					continue;
				}
				
				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_10))
				{
					yield return 0;
					continue;
				}

				if(!BattleUITask.AtkDamage_isMotionEndAll())
				{
					yield return 0;
					continue;
				}
				
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.CheckNextBattle);

				m_enemyObserver = null;
				yield break;
			}
			
			yield return 0;
		}

		// Second phase: the same wait for attack effects and damage motions as above, but only
		// while BatData_isZenmetsu holds.
		while(true)
		{
			if(GameDocument.Doc.BatData_isZenmetsu())
			{
				EffectTouchDisable();

				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_08_A))
				{
					yield return 0;
					continue;
				}
				
				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_10))
				{
					yield return 0;
					continue;
				}

				if(!BattleUITask.AtkDamage_isMotionEndAll())
				{
					yield return 0;
					continue;
				}
			}
			break;
		}

		//カードドロップあり！
		bool isCardAnim = false;
		// GetCardAnim shows only m_dropCardID, so with several card drops just the last recorded
		// one is animated, although each was added to the battle data.
		if(m_dropCardID != 0)
		{
			BattleEffectTask.PlaySE(BattleEffectTask.SEID.A5_12373);
			BattleEffectTask.GetCardAnim(m_dropCardID);
			isCardAnim = true;
			yield return 0;
		}

		if(isCardAnim)
		{
			while(true)
			{
				if(BattleEffectTask.isEffectEndAll( EffectID.Effect_17))
				{
					break;
				}
				yield return 0;
			}
		}
		
		// Only a defeated wave moves on to CheckNextBattle; otherwise the observer just ends, and
		// RunEnemyState starts a new one on the next MoveBlock frame.
		if(GameDocument.Doc.BatData_isZenmetsu())
		{
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.CheckNextBattle);
		}

		m_enemyObserver = null;
		
		yield break;
	}
	
	//プレイヤー攻撃プロセス
	IEnumerator PlayerAttack()
	{
		// Coroutine started on the first PlayerAttack frame. It runs the turn-start weapon skills,
		// the weapon attack and, when set, the final attack animation. It then sends every card
		// with stacked damage at its target enemy, stores and clears each column's damage, and
		// waits for the effects before either going back to PlayerActStandby or moving on to
		// EnemyAtk.
		m_frametime = 0;

		//ダメージカウンター再生中は1フレーム待つ
		while(true)
		{
			if(!BattleUITask.DamageCounter_isMotionEndAll())
			{
			yield return 0;
			}

			break;
		}

		bool AttackPlayerExist = false;
		
		//スキル処理 ターン開始時
		GameDocument.Doc.ExecWeaponSkill( 2 );

		//スキル処理 ターン開始時
		GameDocument.Doc.ExecWeaponSkill( 3 );

		//スキル処理 ターン開始時
		GameDocument.Doc.ExecWeaponSkill( 4 );
		

		//ウェポンのダメージ値取得
		int weaponDamage = GameDocument.Doc.BatData_getWeaponAtkDamage();

		if(weaponDamage > 0)
		{
			BattleEffectTask.WeaponAttack();
			AttackPlayerExist = true;
		}

		//ファイナルアタック演出
		if(GameDocument.Doc.BatData_isFinalAttack())
		{
			int leaderCardID = GameDocument.Doc.BatData_getLeaderCardID();
			m_finalAttack = new BattleFinalAttack(leaderCardID);
			// The final attack object is driven by hand: update is called once per frame until it
			// reports m_animEnd, and then it is released.
			while(true)
			{
				if(m_finalAttack.m_animEnd)
				{
					break;
				}
				m_finalAttack.update();
				yield return 0;
			}
			m_finalAttack.releas();
		}

		//カード飛ばす飛ばす
		for(int i = 0; i < BattleUITask.getMaxColumn(); i++)
		{
			// Damage is read before the reset below; only columns with damage above 0 fire an
			// effect, but every column has its damage stored for the critical calculation, set to
			// 0 and its height-erase flag cleared.
			int damage = GameDocument.Doc.BatData_getCardAttackDamage( i );
			
			int serial = GameDocument.Doc.BatData_getCardID_serial(i);
			if(damage > 0)
			{
				AttackPlayerExist = true;

				int TargEnemySerial = GameDocument.Doc.BatData_getAttackTargetEnemySerial( serial, true );
				BattleEffectTask.DeckCard_AttackEffect(serial,damage,TargEnemySerial);
			}
			
			//クリティカルダメージ領域に保管する
			GameDocument.Doc.BatData_memoryAttackDamage(i);
			
			GameDocument.Doc.BatData_setCardAttackDamage( i , 0);

			//クリア
			GameDocument.Doc.BatData_notifyHeightErase(i,false);
		}
		
		//カードの攻撃が一回でもあったら少し時間を開けて処理する
		if(AttackPlayerExist)
		{
			// One shared effect with parameters 0, 0 and 30 is entered when any attack happened;
			// the wait below ends only after it and the damage motions have finished.
			BattleEffectTask.entryEffect(EffectID.Effect_08_A,0,0,30);
		}
		
		GameDocument.Doc.BatData_KillAngelIfNeed();
	
		//なんかしらの攻撃演出を実施した場合
		if(AttackPlayerExist)
		{
			while(true)
			{
				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_08_A))
				{
					yield return 0;
					continue;
				}
				
				if(!BattleUITask.AtkDamage_isMotionEndAll())
				{
					yield return 0;
					continue;
				}
				
				GameDocument.Doc.BatData_KillAngelIfNeed();

				break;
			}
			
			GameDocument.Doc.BatData_KillAngelIfNeed();
			
			if(GameDocument.Doc.BatData_isExistActiveEnemyForTsuigeki()) 
			{
				//スキル処理 ターン終了時
				GameDocument.Doc.ExecLeaderSkill( 4 );

				//スキル処理 追撃時
				GameDocument.Doc.ExecLeaderSkill( 8 );

				//スキル処理 追撃時
				GameDocument.Doc.ExecWeaponSkill( 10 );
			}

			GameDocument.Doc.BatData_KillAngelIfNeed();
			//プレイヤーに攻撃があった
			if(GameDocument.Doc.BatData_isExistAttackPlayer())
			{
				//回復を待つ
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.PlayerActStandby);
				// Going back to PlayerActStandby runs the recover and attack states again for the
				// attack that the skills above left pending.
				yield break;
			}
		}

		// Without any attack, the loop waits until no attack is pending before it resets the
		// effect card number and requests EnemyAtk.
		while(true)
		{
			if(!GameDocument.Doc.BatData_isExistAttackPlayer())
			{
				break;
			}

			yield return 0;
		}
		
		BattleEffectCard.m_number = 0;

		//アニメも攻撃ダメージカウンターも終わった
		GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.EnemyAtk);

		yield break;
	}
	
	/// <summary>
	/// Appends the serial of each attackable enemy to the given list, so callers pass an empty
	/// list; returns whether any serial was added.
	/// </summary>
	bool isExistAttackEnemy(List<int> enemySerial)
	{
		for(int i = 0;i < GameDocument.Doc.BatData_getEnemyCount();i++)
		{
			if(GameDocument.Doc.BatData_isAttackableEnemy(i) == false)
			{
				continue;
			}
			int serial = GameDocument.Doc.BatData_getEnemyID_serial(i);
			enemySerial.Add(serial);
		}

		//一体でも攻撃する敵キャラがいたらtrueを返す
		if(enemySerial.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Coroutine started on the first EnemyAtk frame. Two flags cut it short before the turn
	/// advances: isExecAtkSupSkill goes back to MoveBlock and isEnemyAttacked goes to Save.
	/// Otherwise it advances the turn, plays the angel effect, sends each attacking enemy's effect
	/// and waits for the shared effect. It then runs leader skill 5 and picks PlayerActStandby when
	/// a player attack is pending, else Save.
	/// </summary>
	IEnumerator EnemyAttackState()
	{
		if(GameDocument.Doc.isExecAtkSupSkill)
		{
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.MoveBlock);
			yield break;
		}
		if(GameDocument.Doc.isEnemyAttacked)
		{
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.Save);
			yield break;
		}

		GameDocument.Doc.BatData_ProgressTurn();

		List<int> atkEnemySerials = new List<int>();
		bool attacked = isExistAttackEnemy(atkEnemySerials);
		if(attacked)
		{
			BattleEnemyTask.AngelEffectStart();
			EffectTouchDisable();
			while(true)
			{
				if(BattleEnemyTask.IsAngelEffectEnd())
				{
					break;
				}
				yield return 0;
			}
			// Only the first enemy's effect shows damage; the later ones pass false.
			bool showDamage = true;
			foreach(int enemySerial in atkEnemySerials)
			{
				BattleEffectTask.Enemy_AttackEffect(enemySerial, showDamage);
				showDamage = false;
			}
		}

		//敵の攻撃演出分のエフェクトがあるか
		if(attacked)
		{
			BattleEffectTask.entryEffect(EffectID.Effect_08_B,0,0,10);

			//再生しきるまで待つ
			while(!BattleEffectTask.isEffectEndAll(EffectID.Effect_08_B))
			{
				yield return 0;
			}
		}
	
		//スキルが敵を倒したら終わる
		GameDocument.Doc.ExecLeaderSkill(5);
		
		if(GameDocument.Doc.BatData_isExistAttackPlayer())
		{
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.PlayerActStandby);
			yield break;
		}
		
		//終端処理に行く
		GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.Save);
		yield break;
	}

	/// <summary>
	/// Pops every remaining chain-stack entry; JudgeCombo calls it when a turn ends without damage
	/// or useful recovery, so that no entries carry over into the next turn.
	/// </summary>
	void chainPopAll()
	{
		//チェックスタックが残っているかをチェックする
		while(true)
		{
			bool has = BattleEffectTask.Block_hasChainStack();

			if(!has)
			{
				break;
			}

			BattleEffectTask.Block_popChain();
		}
	}

	//----------------
	//アップデート
	//----------------
	public override void update()
	{
		//読み込み
		if(!GameScene.SceneBattle.isSyncGameStart)
		{
			return;
		}
		
		//メニューモードに入った
		if(BattleMenuTask.isMenuMode())
		{
			return;
		}

		//新たな状態に遷移した最初のフレーム
		bool BatStateFirst = GameScene.SceneBattle.BatStateChange_isFirst();
		// BatStateChange_isFirst marks the first frame of a state; most cases do their one-time
		// work only then and poll on later frames.
		if(BatStateFirst)
		{
			m_frametime = 0.0f;
		}


		// Normal turn order: MoveBlock, FallBlock, then JudgeEraseBlock and EraseEffect in turns
		// while new runs appear, FallBlock after each erase, JudgeCombo, JudgeSkill,
		// PlayerActStandby, PlayerRecover, PlayerAttack, EnemyAtk, Save, SaveWait and back to
		// MoveBlock. ObserveEnemyState branches to CheckNextBattle and EffectEnemy when a wave
		// falls.
		switch(GameScene.SceneBattle.getBatState())
		{
		//パズルを移動させる状態
		case GameScene.BatState.MoveBlock:
			
			//敵の行動が終わるまで監視する
			//終わったら 終端処理
			RunEnemyState();

			//絶命してしまった場合は行動が出来ないようにします
			if(GameDocument.Doc.BatData_isZenmetsu())
			{
				// With a defeated wave or no HP left, the observer keeps running but block input
				// stops.
				break;
			}
			{
				int HP = GameDocument.Doc.BatData_getPlayerHP();
				if(HP <= 0)
				{
					break;
				}
			}
			
			if(BatStateFirst)
			{
				// On the first MoveBlock frame, touch is turned back on and the per-turn flags are
				// reset before the player can drag.
				EffectTouchEnable();
				
				BattleUITask.DamageRateEffectInit();
				GameScene.SceneBattle.SetTouchEnable( true );
				
				GameDocument.Doc.BatData_InitRotation();

				//スキル処理 カード選択時
				GameDocument.Doc.ExecLeaderSkill( 7 );

				//初期化
				m_blockChanged = false;
				recheckChain = false;
				m_dropCardID = 0;
			}
			
			//パズルが止まる
			GameDocument.Doc.StopTimerUpdate();
			
			//選択したブロックが無ければ何もしない
			if(m_touchObj == null)
			{
				// Without a held block, update returns here, which also skips the frame counter
				// raise at the end.
				return;
			}
			
			int column = m_select.map.column;
			int row = m_select.map.row;
			int targetColumn = 0;
			int targetRow = 0;
			bool isChange = false;
			
			// checkFieldPosChange reports, from the selector, a target cell and whether it
			// changed; changeBlock then moves the blocks from the selector's current cell.
			BattlePuzzleMap.checkFieldPosChange(m_select,out targetColumn,out targetRow,out isChange);
			if(isChange)
			{
				changeBlock(column,row,targetColumn,targetRow);

				BattleEffectTask.PlaySE(BattleEffectTask.SEID.puzzle_move);
			}
			
			//時間切れになったら処理を終えパズルを判定に賭ける
			if(GameDocument.Doc.isStopTimerEnable())
			{
				// While the stop timer is on, the touch time does not advance, so the drag never
				// times out.
				break;
			}
			
			if(GameDocument.Doc.BatData_isTouchTimeOver())
			{
				BattleEffectTask.PlaySE(BattleEffectTask.SEID.Mech_014);
				// Time over forces a release, as if the finger had been lifted.
				onRelEvent(0,0);
			}
			else
			{
				float nowTime = GameDocument.Doc.BatData_getNowTouchTime();
				float dt = Time.deltaTime;


				// Touch time grows by real seconds each frame until BatData_isTouchTimeOver
				// reports true.
				GameDocument.Doc.BatData_setNowTouchTime( (nowTime + dt) );
			}

			break;
		case GameScene.BatState.JudgeEraseBlock:
			if(BatStateFirst)
			{
				// One judge pass per entry: if it marked anything, the erase effect plays;
				// otherwise a turn with no chain at all ends at once in EnemyAtk.
				judgeEraseBlock();

				//チェーンが発生したらエフェクト再生状態に遷移
				if(hasChain())
				{
					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.EraseEffect);
					break;
				}

				//チェーン終了
				int count = GameDocument.Doc.BatData_getChainCount();
				if(count <= 0)
				{
					//ターン 進める
					GameDocument.Doc.BatData_ProgressTurnPlayer();
					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.EnemyAtk);
				}
			}

			//演出終了しているか & ダメージドカウンター終了しているか 判別し制御
			if(m_frametime >= 10.0f )
			{
				// With chains already counted but no new run, the state waits at least 10 frames
				// and for the recover and damage counters before the combo step.
				if(BattleUITask.Recover_isMotionEnd() && BattleUITask.DamageCounter_isMotionEndAll())
				{
					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.JudgeCombo);
				}
			}


			break;
		//消去エフェクト 再生中
		//連鎖 or 落下の準備
		case GameScene.BatState.EraseEffect:
			// After 7 frames, if the last pass found a run, the board is judged again to catch the
			// next group. Once a pass finds none, both flags are false, and the state waits for
			// all marked blocks to finish breaking, then pushes the regen position command and
			// lets the board fall.
			if(m_frametime > 7.0f)
			{
				//改めてチェックをし その後処理を行います
				if(m_foundChain_height || m_foundChain_width)
				{
					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.JudgeEraseBlock);

					break;
				}

				//ブロックのエフェクトの終了待ち
				if(isChainProcEnd())
				{
					GameScene.SceneBattle.pushCmd( MapObjBlock.cmdSetRegenPos );
					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.FallBlock);
				}
			}

			break;
		//消去したブロックが落ちて新たにブロックを再生成する
		case GameScene.BatState.FallBlock:
			if(BatStateFirst)
			{
				// On entry every panel gets its regen and position commands; later frames only
				// wait for all motion to end before judging again.
				IEnumerator<MapObjBlock> it2 = BattlePuzzleMap.getPanelSequence();
				while(it2.MoveNext())
				{
					MapObjBlock.cmdRegen(it2.Current);
					MapObjBlock.cmdUpdatePos(it2.Current);
				}
			}
			if(isMotionEndAll())
			{
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.JudgeEraseBlock);
			}

			break;

		case GameScene.BatState.JudgeCombo:
			if(BatStateFirst)
			{
				//落下後にもう一度連鎖を確認する
				if(!recheckChain)
				{
					// The first JudgeCombo of a turn sends the board through one more FallBlock
					// and judge cycle; the second one reaches the code below.
					recheckChain = true;
					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.FallBlock);
					return;
				}

				for(int i = 0; i < BattleUITask.getMaxColumn(); i++)
				{
					int targCardSerial = GameDocument.Doc.BatData_getCardID_serial(i);

					//ダメージ倍率取得
					float damagerate = GameDocument.Doc.BatData_getDamageRate(i);

					//改めて高さ方向に消しが発生しているかチェック
					//発生している場合倍率分のダメージが付与されます
					int damage = GameDocument.Doc.BatData_getCardAttackDamage(i);
					bool isErase = GameDocument.Doc.BatData_isHeightErase(i);
						
					if(!isErase)
					{
						continue;
					}
									
					if(damage <= 0)
					{
						continue;
					}
					// Height-erase columns get their damage scaled by their rate; for example, 400
					// at rate 1.25 becomes 500.
					float nextdamage = damage*damagerate;
					GameDocument.Doc.BatData_setCardAttackDamage(i, (int)nextdamage);
				}
					
				comboDirectionFrame = 0;
				GameScene.SceneBattle.SetTouchEnable( false );
				
				m_comboFirst = true;
				
				int drop = 0;
				drop += GameDocument.Doc.BatData_getCardAttackDamage(0);
				drop += GameDocument.Doc.BatData_getCardAttackDamage(1);
				drop += GameDocument.Doc.BatData_getCardAttackDamage(2);
				drop += GameDocument.Doc.BatData_getCardAttackDamage(3);
				drop += GameDocument.Doc.BatData_getCardAttackDamage(4);
				drop += GameDocument.Doc.BatData_getCardAttackDamage(5);

				int recover = 0;
				recover = GameDocument.Doc.BatData_getRecoverTotal();

				// With no damage and no recovery, pending chain entries are dropped, the turn ends
				// and the enemy attacks.
				if(recover <= 0 && drop <= 0)
				{
					//チェックスタックが残っているかをチェックする
					chainPopAll();

					//スキル処理 ターン終了時
					GameDocument.Doc.ExecLeaderSkill( 3 );
					//ターン 進める
					GameDocument.Doc.BatData_ProgressTurnPlayer();

					GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.EnemyAtk);

					GameDocument.Doc.BatData_resetRecoverTotal();

					return;
				}

				//回復したけど全快状態だった場合。
				if(recover > 0 && drop <= 0)
				{
					// Recovery alone at full HP ends the turn the same way.
					int nowhp = GameDocument.Doc.BatData_getPlayerHP();
					int maxhp = GameDocument.Doc.BatData_getPlayerHPMax();

					if(nowhp >= maxhp)
					{
						//チェックスタックが残っているかをチェックする
						chainPopAll();

						//スキル処理 ターン終了時
						GameDocument.Doc.ExecLeaderSkill( 3 );

						//ターン 進める
						GameDocument.Doc.BatData_ProgressTurnPlayer();

						GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.EnemyAtk);
						GameDocument.Doc.BatData_resetRecoverTotal();
						return;
					}
				}

				EffectTouchDisable();
				
				GameDocument.Doc.BatData_prepareForComboCalcurate();
			}

			//チェックスタックあるかチェック
			bool has = BattleEffectTask.Block_hasChainStack();
			
				// Each frame with the chain stack empty moves to JudgeSkill once 0.5 seconds have
				// passed since the last pop. With entries left and all blocks settled, one entry
				// is popped whenever m_comboFirst is true, and m_comboFirst comes back 0.4 seconds
				// later, so pops are at least 0.4 seconds apart.
				if(!has)
				{
					if(comboDirectionFrame >= 0.5f)
					{
						GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.JudgeSkill);
					}
					comboDirectionFrame += Time.deltaTime;
				}
				//連鎖した
				else if(isMotionEndAll () && isChainProcEnd() && has)
				{
					if(m_comboFirst)
					{
							m_comboFirst = false;
							m_frametime = 0.0f;
							comboDirectionFrame = 0;
							
							BattleEffectTask.Block_popChain();

							//ダメージ値 = ダメージ値 + 元ダメージ値*0.25f
							for(int i = 0; i < BattleUITask.getMaxColumn(); i++)
							{
								int damage = GameDocument.Doc.BatData_getCardAttackDamage(i);
								if(damage > 0)
								{
									int immediacy    = GameDocument.Doc.BatData_getOrgCardAttackDamage(i);
									// Each pop adds a quarter of the original damage: 500 with an
									// original 400 becomes 600.
									float Damage     = damage + immediacy*0.25f;
									Debug.Log("DDDDDDDDDDDDDDDDDDAMAGE:"+damage+"ORGDAMAGE:"+immediacy+"NewDamage:"+Damage+"column:"+i);
									GameDocument.Doc.BatData_setCardAttackDamage( i , (int)Damage);
								}
							}
							
							//回復
							int recoverve = GameDocument.Doc.BatData_getRecoverTotal();
							if(recoverve > 0)
							{
								// Each pop also raises total recovery by 15 percent, truncated:
								// 200 becomes 230.
								float Recoverve     = recoverve*1.15f;
								GameDocument.Doc.BatData_setRecoverTotal((int)Recoverve);
							}
					}
					else
					{
						if(!m_comboFirst)
						{
							if(comboDirectionFrame >= 0.4f)
							{
								m_comboFirst = true;
							}
						}
						
						comboDirectionFrame += Time.deltaTime;
					}
				}
				else
				{
					break;
				}
			break;

		//スキル反映
		case GameScene.BatState.JudgeSkill:
			// Skills run on entry, then the damage-rate effect is removed for every height-erase
			// column with damage; the state moves on to PlayerActStandby in the same frame.
			if(BatStateFirst)
			{
				//フレーム初期化
				m_frametime = 0.0f;
				
				//全員にかかるスキルは上から処理する
				
					//スキル処理 スキル判定
					GameDocument.Doc.ExecLeaderSkill( 2 );
					
					//スキル処理 スキル判定
					GameDocument.Doc.ExecLeaderSkill( 10 );
					
					//スキル処理
					GameDocument.Doc.ExecWeaponSkill(1);
					
					//スキル処理
					GameDocument.Doc.ExecWeaponSkill(4);

				for(int i = 0; i < BattleUITask.getMaxColumn(); i++)
				{
					int targCardSerial = GameDocument.Doc.BatData_getCardID_serial(i);
					float damagerate = GameDocument.Doc.BatData_getDamageRate(i);
					//高さ方向に消しが発生しているか
					int damage = GameDocument.Doc.BatData_getCardAttackDamage(i);
					bool isErase = GameDocument.Doc.BatData_isHeightErase(i);
					
					if(!isErase)
					{
						continue;
					}
					
					if(damage <= 0)
					{
						continue;
					}
					
					BattleUITask.DamageRateEffectDestroy(targCardSerial);
				}

				
			}
			
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.PlayerActStandby);
			
			break;
		case GameScene.BatState.PlayerActStandby:
			//ダメージカウンター終了待ち
			if(!BattleUITask.DamageCounter_isMotionEndAll())
			{
				break;
			}
			//スキル状態を終了する
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.PlayerRecover);
			
			break;
		//回復測定中
		case GameScene.BatState.PlayerRecover:
			//回復 15フレーム演出を待つ
			if(m_frametime < 15.0f)
			{
				// Waits 15 frames and for the damage counters, then adds the total recovery to HP,
				// clears it and requests PlayerAttack.
				break;
			}

			//ダメージカウンター終了待ち
			if(!BattleUITask.DamageCounter_isMotionEndAll())
			{
				break;
			}

			//回復値が0の場合は即PlayerAttackに移行する
			int recove = GameDocument.Doc.BatData_getRecoverTotal();
			int nowHP  = GameDocument.Doc.BatData_getPlayerHP();
			if(recove > 0)
			{
				//回復したらゲージも規定値より上回っていた場合は調整する
				GameDocument.Doc.BatData_setPlayerHP(nowHP + recove);
			}


			//回復値を初期化する
			GameDocument.Doc.BatData_resetRecoverTotal();
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.PlayerAttack);

			//スキル処理 ターン終了時
			GameDocument.Doc.ExecLeaderSkill( 3 );

			//TUTORIAL
			//ターン数が2のときは何も操作させない
			if(Tutorial.TutorialBattle_1.TutorialPhase_At2Turn())
			{
				// In the tutorial case, TutorialWait is requested after PlayerAttack in the same
				// frame.
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.TutorialWait);
			}

			break;
		//プレーヤー攻撃中
		case GameScene.BatState.PlayerAttack:
			//モーション終了待ちをする
			if(BatStateFirst)
			{
					// The player turn advances and the attack coroutine starts once, on entry; the
					// coroutine itself requests the next state.
					GameDocument.Doc.BatData_ProgressTurnPlayer();
				GmMain.gGmMain.StartCoroutine( PlayerAttack() );
			}

			break;
		//エネミー攻撃準備中
		case GameScene.BatState.EnemyAtk:
			if(BatStateFirst)
			{
				GmMain.gGmMain.StartCoroutine( EnemyAttackState() );
			}
			break;
		//再生完了待ち
		//敵の攻撃と攻撃演出が終わるとここに来て同期できる
		case GameScene.BatState.Save:

			//ゲームに必要な情報のフィードバック状態に遷移
			GameDocument.Doc.BatData_Save();
			// Save lasts one frame and always goes on to SaveWait.
			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.SaveWait);
			
			break;
			
		//フィードバック状態
		//情報のフィードバック状態の終了することを確定する待ち
		case GameScene.BatState.SaveWait:

			// Re-judges enemy status each frame, waits for the attack effects when the wave is
			// defeated, and always waits for the damage counters before going back to MoveBlock.
			GameDocument.Doc.BatData_JudgeEnemyStatus();
			
			if(GameDocument.Doc.BatData_isZenmetsu())
			{
				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_08_A))
				{
					break;
				}
				
				if(!BattleEffectTask.isEffectEndAll( EffectID.Effect_10))
				{
					break;
				}
				
				if(!BattleUITask.AtkDamage_isMotionEndAll())
				{
					break;
				}
			}

			//攻撃演出が行われる待ち
			if(!BattleUITask.DamageCounter_isMotionEndAll())
			{
				break;
			}

			GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.MoveBlock);
			
			break;
			
		//敵の体力をチェックし0以下なら次のステップに行く
		case GameScene.BatState.CheckNextBattle:
			// The current battle index decides between the next wave and MissionClear.
			int advBattle = GameDocument.Doc.BatData_getAdvBattle();
			
			if(GameDocument.Doc.BatData_hasNextBattle(advBattle))
			{
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.EffectEnemy);
				return;
			}
			else
			{
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.MissionClear);
			}
			break;
		
		//次の敵を再生する
		case GameScene.BatState.EffectEnemy:
			if(BatStateFirst)
			{
				// The stage is set up for index + 1 and the boss or normal animation plays; its
				// end callback raises the index and requests Save.
				int checkAdv = GameDocument.Doc.BatData_getAdvBattle();
				BattleEnemyTask.NextStage(checkAdv+1);

				//次の敵がボスだった場合はボス演出を入れる
				if(GameDocument.Doc.BatData_isLastBattle(checkAdv+1))
				{
					_playBossEffect();
					return;
				}
				else
				{
					_playEnemyEffect();
					return;
				}
			}
			else
			{
				//ボス演出終わったんだ
				if(GameDocument.Doc.BatData_isLastBattle(GameDocument.Doc.BatData_getAdvBattle()+1))
				{
					// Until that callback runs, later frames stop the intro and normal battle
					// sounds when the coming battle is the last one.
					BattleEffectTask.StopSE(BattleEffectTask.SEID.BattleIntro);
					BattleEffectTask.StopSE(BattleEffectTask.SEID.NormalBattle);
				}
			}
			break;
		}
		
		// Counted in GmDefine.deltaframe units, not seconds; the thresholds 7, 10 and 15 above
		// compare against this value.
		m_frametime += GmDefine.deltaframe;
	}
	
	public void OnChangeAnimEnd(string name)
	{
		// Both end callbacks raise the battle index by one, release their layout, request Save and
		// stop the alert sound; the field is nulled so that the next play loads the layout afresh.
		int bosschange = GameDocument.Doc.BatData_getAdvBattle();
		
		bosschange++;
		GameDocument.Doc.BatData_setAdvBattle( bosschange );
		GameScene.SceneBattle.ReleaseObject(m_enemyEffectAnim);
		GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.Save);
		BattleEffectTask.StopSE(BattleEffectTask.SEID.alert);
		m_enemyEffectAnim = null;
	}
	
	public void OnBossAnimEnd(string name)
	{
		int bosschange = GameDocument.Doc.BatData_getAdvBattle();
		
		bosschange++;
		GameDocument.Doc.BatData_setAdvBattle( bosschange );
		GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.Save);
		GameScene.SceneBattle.ReleaseObject(m_bossEffectAnim);
		BattleEffectTask.StopSE(BattleEffectTask.SEID.alert);
		m_bossEffectAnim = null;
	}
	
	public void onRelEvent(float x,float y)
	{
		//メニューモードに入ったらタッチイベントを取らない
		if(BattleMenuTask.isMenuMode())
		{
			return;
		}

		if(GameScene.SceneBattle.getBatState() != GameScene.BatState.MoveBlock)
		{
			return;
		}
		// The selector is hidden on any release during MoveBlock, even when no block is held.
		m_select.visible = false;

		if(m_touchObj != null)
		{
			GameScene.SceneBattle.playAnimData("Block_NormalAnim",m_touchObj);

			m_touchObj = null;


			//転送量初期化
			BattleUITask.notifyTouchRel();
			
			// Touch time resets on each release, so the next drag gets the full time again.
			GameDocument.Doc.BatData_setNowTouchTime(0.0f);
			
			// Each unfinished tutorial step keeps the state in MoveBlock, and so does an active
			// stop timer.
			if(Tutorial.TutorialBattle_1.TutorialStep_1_Clear() == false)
			{
				return;
			}
			if(Tutorial.TutorialBattle_1.TutorialStep_2_Clear() == false)
			{
				return;
			}
			if(Tutorial.TutorialBattle_2.TutorialStep_1_Clear() == false)
			{
				return;
			}
			if(Tutorial.TutorialBattle_2.TutorialStep_2_Clear() == false)
			{
				return;
			}
			if(Tutorial.TutorialBattle_2.TutorialStep_3_Clear() == false)
			{
				return;
			}
			if(Tutorial.TutorialBattle_3.TutorialStep_1_Clear() == false)
			{
				return;
			}
			if(GameDocument.Doc.isStopTimerEnable())
			{
				return;
			}

			// If no block was moved, the release does nothing more and the player can drag again.
			if(m_blockChanged)
			{
				GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.FallBlock);
			}
		}
	}
	
	public void onMoveEvent(float x,float y)
	{
		//メニューモードに入ったらタッチイベントを取らない
		if(BattleMenuTask.isMenuMode())
		{
			return;
		}

		if(GameScene.SceneBattle.getBatState() != GameScene.BatState.MoveBlock)
		{
			return;
		}
		
		// The finger position is clamped to the board before the scene adjusts it: x to 55..578
		// and y to 575..903, so that, for example, (20, 1000) becomes (55, 903).
		float newX = x;
		float newY = y;

		//盤面移動可能範囲に抑える
		if(newX < 55.0f)
		{
			newX = 55.0f;
		}
		if(newX > 578.0f)
		{
			newX = 578.0f;
		}
		
		if(newY < 575.0f)
		{
			newY = 575.0f;
		}
		if(newY > 903.0f)
			{
			newY = 903.0f;
		}

		float nextX = 0;
		float nextY = 0;

		GameScene.SceneBattle.checkRectAndResetPos(newX,newY,
			out nextX,out nextY);
		m_select.posX = nextX;
		m_select.posY = nextY;
	}
	
	public void OnTouchBlock(GmObjTouch touchObj)
	{
		//メニューモードに入ったらタッチイベントを取らない
		if(BattleMenuTask.isMenuMode())
		{
			return;
		}
		
		if(GameScene.SceneBattle.getBatState() != GameScene.BatState.MoveBlock)
		{
			return;
		}
		
		MapObjBase block = touchObj as MapObjBlock;
		if(block == null)
		{
			return;
		}

		// Leader-row blocks, with a row below 0, cannot be picked up.
		if(block.map.row < 0)
		{
			return;
		}
		
		if(GameScene.SceneBattle.isTouchRectOver(block.posX,block.posY))
		{
			return;
		}

		int column = block.map.column;
		int row = block.map.row;
		int texAnimNo = block.texAnimNo;
		
		// The selector takes the touched block's texture frame and cell and is shown enlarged at
		// that cell.
		m_select.alpha = 0.75f;
		m_select.scaleX = 1.25f;
		m_select.scaleY = 1.25f;
		m_select.texAnimNo = texAnimNo;
		m_select.map.setPos(column, row);
		m_select.posX = m_select.map.posX;
		m_select.posY = m_select.map.posY;
		m_select.visible = true;

		//既にタッチしてたブロックがある
		if(m_touchObj != null)
		{
			// A second touch during a drag still moves the selector to the new block before this
			// return, but the held block stays the first one.
			return;
		}
		
		m_touchObj = block as MapObjBlock;
		
		//選択時の演出の再生
		GameScene.SceneBattle.playAnimData("Block_SelectAnim",m_touchObj);
	}
	
	
	public static void OnMoveEvent(float x,float y)
	{
		// Static entry points for touch input; they do nothing until init has run.
		if(__me == null)
		{
			return;
		}
		
		__me.onMoveEvent(x,y);
	}
	
	public static void OnRelEvent(float x,float y)
	{
		if(__me == null)
		{
			return;
		}
		__me.onRelEvent(x,y);
	}
}

}
