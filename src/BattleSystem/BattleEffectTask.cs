/*
 * Runs a pooled set of battle effects and the battle sound table. The constructor stores the
 * instance in gSelf, and init fills the FreeWork pool with a fixed number of each effect class. It
 * also creates one GmObjSound per SndTable row and adds each sound to the battle scene. Each
 * static entry method takes a matching effect out of FreeWork through findEffect, sets its
 * parameters and appends it to ActiveWork. update ticks the active effects and returns finished
 * ones to the pool, while finalize returns and releases everything. Every static entry point does
 * nothing, or returns null, true or false, while gSelf is null.
 */
using UnityEngine;
using System.Collections.Generic;
using Task;
using System;

namespace BattleSystem
{
		public class BattleEffectTask : BattleTask
		{
				/// <summary>
				/// Instance used by all static members; it is set by the constructor and cleared by
				/// finalize.
				/// </summary>
				private static BattleEffectTask gSelf;

				public BattleEffectTask ()
				{
					// The most recently constructed task becomes the one the static entry points
					// use.
					gSelf = this;
					// FreeWork is static, so constructing a new task replaces the shared pool
					// list.
					FreeWork = new List<BattleEffectBase> ();
					ActiveWork = new List<BattleEffectBase> ();
					ChainStack = new List<BattleEffect_12> ();
					Debug.LogWarning ("FreeWork [Size " + FreeWork.Count + "]");
					SoundEffect = new List<WelteNix.GmObjSound>();
				}

				/// <summary>
				/// Values match the row order of SndTable, and SENUM equals the row count (23).
				/// Lookups compare the seid field, though, so row order does not affect playback.
				/// </summary>
				public enum SEID {
					puzzle_del	= 0,
					A5_02036	= 1,
					Mech_014	= 2,
					puzzle_move	= 3,
					num_rollup	= 4,
					hp			= 5,
					electronic_8	= 6,
					shito_bakuha	= 7,
					A5_05164		= 8,
					skill_ok		= 9,
					B9_10160		= 10,
					B9_10159		= 11,
					atack_power_up	= 12,
					A5_12373		= 13,
					alert			= 14,
					BattleLose		= 15,
					BattleWin		= 16,
					BattleIntro		= 17,
					NormalBattle	= 18,
					BossBattle		= 19,
					B9_19309		= 20,
					CUTIN_SE		= 21,
					TODOME			= 22,

					SENUM,
				};

				/// <summary>
				/// One row per sound: the seid used by callers, the Name that matches the created
				/// GmObjSound's name, the asset path, looping, and the SE/BGM type.
				/// </summary>
				public class sndtable {
					public SEID seid { get; set; }
					public string Name { get; set; }
					public string Src { get; set; }
					public bool loopFlag { get; set; }
					public WelteNix.GmObjSound.SOUND_TYPE sType { get; set; }
				}

				private static readonly sndtable[] SndTable = {
					new sndtable{ seid= SEID.puzzle_del, Name= "puzzle_del", Src="Audio/se_btl/puzzle_del", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.A5_02036, Name= "A5_02036", Src="Audio/se_btl/A5_02036", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.Mech_014, Name= "Mech_014", Src="Audio/se_btl/Mech_014", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.puzzle_move, Name= "puzzle_move", Src="Audio/se_btl/puzzle_move", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.num_rollup, Name= "num_rollup", Src="Audio/se_btl/num_rollup", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.hp, Name= "hp", Src="Audio/se_btl/hp", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.electronic_8, Name= "electronic_8", Src="Audio/se_btl/electronic_8", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.shito_bakuha, Name= "shito_bakuha", Src="Audio/se_btl/shito_bakuha", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.A5_05164, Name= "A5_05164", Src="Audio/se_btl/A5_05164", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.skill_ok, Name= "skill_ok", Src="Audio/se_btl/skill_ok", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.B9_10160, Name= "B9_10160", Src="Audio/se_btl/B9_10160", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.B9_10159, Name= "B9_10159", Src="Audio/se_btl/B9_10159", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.atack_power_up, Name= "atack_power_up", Src="Audio/se_btl/atack_power_up", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.A5_12373, Name= "A5_12373", Src="Audio/jingle_btl/A5_12373", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.alert, Name= "alert", Src="Audio/jingle_btl/alert", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.BattleLose, Name= "BattleLose", Src="Audio/jingle_btl/BattleLose", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.BattleWin, Name= "BattleWin", Src="Audio/jingle_btl/BattleWin", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.BattleIntro, Name= "BattleIntro", Src="Audio/bgm_btl/BattleIntro", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.BGM },
					new sndtable{ seid= SEID.NormalBattle, Name= "NormalBattle", Src="Audio/bgm_btl/NormalBattle", loopFlag=true, sType=WelteNix.GmObjSound.SOUND_TYPE.BGM },
					new sndtable{ seid= SEID.BossBattle, Name= "BossBattle", Src="Audio/bgm_btl/BossBattle", loopFlag=true, sType=WelteNix.GmObjSound.SOUND_TYPE.BGM },
					new sndtable{ seid= SEID.B9_19309, Name= "B9_19309", Src="Audio/bgm_btl/B9_19309", loopFlag=true, sType=WelteNix.GmObjSound.SOUND_TYPE.BGM },
					new sndtable{ seid= SEID.CUTIN_SE, Name= "cutin_se", Src="Audio/bgm_btl/cutin_se", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
					new sndtable{ seid= SEID.TODOME, Name= "todome", Src="Audio/bgm_btl/todome", loopFlag=false, sType=WelteNix.GmObjSound.SOUND_TYPE.SE },
				};

				/// <summary>
				/// Idle effects ready for reuse; findEffect takes from here, and update and
				/// finalize return effects here.
				/// </summary>
				private static List<BattleEffectBase> FreeWork { get; set; }
				private List<BattleEffectBase> ActiveWork { get; set; }
				/// <summary>
				/// Chain effects in the order Block_pushChain added them; Block_popChain consumes
				/// them from the front.
				/// </summary>
				private List<BattleEffect_12> ChainStack { get; set; }
				private List<WelteNix.GmObjSound> SoundEffect { get; set; }

				/// <summary>
				/// Nothing else in this file creates effects, so these counts cap how many of each
				/// class can be in use at once. 342 objects are made in total, for example 99 each
				/// of BattleEffect_11 and BattleEffect_12. When a class's pool is empty, requests
				/// for it are dropped.
				/// </summary>
				public override void init ()
				{
					{
						for (int i = 0; i < 32; i++) {
							FreeWork.Add (new BattleEffect_00 (i));
						}
					}
					{
						for (int i = 0; i < 4; i++) {
							FreeWork.Add (new BattleEffect_01 (i));
						}
					}
					{
						for (int i = 0; i < 4; i++) {
							FreeWork.Add (new BattleEffect_02 (i));
						}
					}
					{
						for (int i = 0; i < 4; i++) {
							FreeWork.Add (new BattleEffect_03 (i));
						}
					}
					{
						for (int i = 0; i < 4; i++) {
							FreeWork.Add (new BattleEffect_04 (i));
						}
					}
					{
						for (int i = 0; i < 4; i++) {
							FreeWork.Add (new BattleEffect_05 (i));
						}
					}
					{
						for (int i = 0; i < 12; i++) {
							FreeWork.Add (new BattleEffect_06 ());
						}
					}
					{
						for (int i = 0; i < 12; i++) {
							FreeWork.Add (new BattleEffect_07 ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_08_A ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_08_B ());
						}
					}
					{
						for (int i = 0; i < 8; i++) {
							FreeWork.Add (new BattleEffect_09 ());
						}
					}
					{
						for (int i = 0; i < 16; i++) {
							FreeWork.Add (new BattleEffect_10 ());
						}
					}
					{
						for (int i = 0; i < 99; i++) {
							FreeWork.Add (new BattleEffect_11 (i));
						}
					}
					{
						for (int i = 0; i < 99; i++) {
							FreeWork.Add (new BattleEffect_12 (i));
						}
					}
					{
						for (int i = 0; i < 32; i++) {
							FreeWork.Add (new BattleEffect_16 ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_17 ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_18 ());
						}
					}
					{
						for (int i = 0; i < 5; i++) {
							FreeWork.Add (new BattleEffect_19 ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_20 ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_21 ());
						}
					}
					{
						for (int i = 0; i < 1; i++) {
							FreeWork.Add (new BattleEffect_22 ());
						}
					}

					// One sound object per table row, created with the row's Name so _findSnd can
					// find it later.
					for(int i=0; i<SndTable.Length; i++){
						WelteNix.GmObjSound snd = new WelteNix.GmObjSound(SndTable[i].Name, SndTable[i].Src, null, SndTable[i].loopFlag, SndTable[i].sType, true);
						SoundEffect.Add(snd);
						GameScene.SceneBattle.AddObject(snd);
					}
				}

				public override void finalize ()
				{
					Debug.LogWarning ("EffectTask::finalize()");
					// Finalizes the active effects and moves them back to the pool first, so the
					// release loop below reaches every pooled object.
					while (ActiveWork.Count > 0) {
							BattleEffectBase obj = ActiveWork [0];
							ActiveWork.Remove (obj);
							obj.finalize ();
							FreeWork.Add (obj);
					}
					Debug.LogWarning ("[FreeWorkSize " + FreeWork.Count + "]");
					for (int i = 0; i < FreeWork.Count; i++) {
							FreeWork [i].release ();
					}
					Debug.LogWarning ("resource counter :: " + BattleEffectBase.getResourceCount ());
					FreeWork.Clear ();
					gSelf = null;
				}

				public override void update ()
				{
					// Effects freeze while the battle menu is open: no update_base calls and no
					// recycling.
					if(BattleMenuTask.isMenuMode()) {
						return;
					}
					for (int i = 0; i < ActiveWork.Count; i++) {
							ActiveWork [i].update_base ();
							if (ActiveWork [i].active == false) {
									BattleEffectBase obj = ActiveWork [i];
									// A finished effect is finalized before it goes back to
									// FreeWork, so findEffect only hands out objects that have
									// been through finalize and then setup.
									obj.finalize ();
									ActiveWork.Remove (obj);
									FreeWork.Add (obj);
									if (ActiveWork.Count <= 0) {
											break;
									}
							}
					}
				}

				
				private void activeEffList__dump ()
				{
					string str = "activeEffect :: __dump__\n";
					for (int j = 0; j < ActiveWork.Count; j++) {
							str += ActiveWork [j].effectID + "\n";
					}
					Debug.LogWarning (str);
				}

				/// <summary>
				/// Linear scan for the first idle effect with this id. It removes the effect from
				/// FreeWork and calls setup before returning it, so the result is in neither list
				/// until the caller adds it to ActiveWork. Returns null when none is free.
				/// </summary>
				public static BattleEffectBase findEffect (EffectID effect)
				{
					if (gSelf == null) {
							return null;
					}
					for (int i = 0; i < FreeWork.Count; i++) {
							if (FreeWork [i].effectID == effect) {
									BattleEffectBase obj = FreeWork [i];
									FreeWork.Remove (obj);
									obj.setup ();
									return obj;
							}
					}
					return null;
				}

				/// <summary>
				/// Generic entry: position and latency are set after setup, so they override
				/// anything setup assigns.
				/// </summary>
				public static void entryEffect (EffectID effectid, float x, float y, float latency)
				{
					if (gSelf == null) {
							return;
					}
					BattleEffectBase eff = null;
					eff = findEffect (effectid);
					if (null == eff) {
							Debug.LogWarning ("--entryEffect Failure-- : " + effectid);
							return;
					}
					eff.posX = x;
					eff.posY = y;
					eff.latency = latency;
					gSelf.ActiveWork.Add (eff);
					Debug.Log("effect x:"+ x + "   effect y:" + y);

				}

				/// <summary>
				/// Same as the four-argument form with latency -1.
				/// </summary>
				public static void entryEffect (EffectID effectid, float x, float y)
				{
					entryEffect (effectid, x, y, -1.0f);
				}

				/// <summary>
				/// attr 1 to 5 selects Effect_01 to Effect_05; any other value selects nothing, and
				/// the call does nothing. Placement uses a latency of 15 and the given column.
				/// </summary>
				public static void Block_ChainEffectHeight (int attr, float x, float y, int column)
				{
					if (gSelf == null) {
							return;
					}
					BattleEffectBase eff = null;
					switch (attr) {
					case 1:
							eff = findEffect (EffectID.Effect_01) as BattleEffect_01;
							break;
					case 2:
							eff = findEffect (EffectID.Effect_02) as BattleEffect_02;
							break;
					case 3:
							eff = findEffect (EffectID.Effect_03) as BattleEffect_03;
							break;
					case 4:
							eff = findEffect (EffectID.Effect_04) as BattleEffect_04;
							break;
					case 5:
							eff = findEffect (EffectID.Effect_05) as BattleEffect_05;
							break;
					}
					if (eff != null) {
							BattleEffect_BlockEffect_Base obj = eff as BattleEffect_BlockEffect_Base;
							if (obj != null) {
									obj.posX = x;
									obj.posY = y;
									obj.latency = 15;
									obj.column = column;
									gSelf.ActiveWork.Add (obj);
							}
					}
				}

				/// <summary>
				/// Starts the recovery effect with the amount and a latency of 30.
				/// </summary>
				public static void entryRecover (int recover)
				{
					if (gSelf == null) {
						return;
					}
					BattleEffect_16 eff = findEffect (EffectID.Effect_16) as BattleEffect_16;
					if (null != eff) {
						eff.recover = recover;
						eff.latency = 30;
						gSelf.ActiveWork.Add (eff);
					}
				}

				/// <summary>
				/// Starts the damage effect for the given card serial with a latency of 15.
				/// </summary>
				public static void DeckCard_AddDamage (int silial)
				{
					if (gSelf == null) {
						return;
					}
					BattleEffect_09 eff = findEffect (EffectID.Effect_09) as BattleEffect_09;
					if (null != eff) {
						eff.silial = silial;
						eff.latency = 15;
						gSelf.ActiveWork.Add (eff);
					}
				}

				public static void DeckCard_WhiteFlash (float posX, float posY, int serial)
				{
					if (gSelf == null) {
						return;
					}
					BattleEffect_07 eff = findEffect (EffectID.Effect_07) as BattleEffect_07;
					if (null != eff) {
						eff.posX = posX;
						eff.posY = posY;
						eff.serial = serial;
						gSelf.ActiveWork.Add (eff);
					}
				}

				/// <summary>
				/// Card and enemy lookups run even when no effect is free. An unknown card leaves
				/// the attribute at 0, and the start point is the card position offset by 50 on
				/// both axes.
				/// </summary>
				public static void DeckCard_AttackEffect (int CardSerial, int CardDamage, int TargEnemySerial)
				{
					if (gSelf == null) {
							return;
					}
					BattleEffect_10 eff = findEffect (EffectID.Effect_10) as BattleEffect_10;
					int card_attr = 0;
					float CardX = 0;
					float CardY = 0;
					float enemyX = 0;
					float EnemyY = 0;
					PlayerCard card = null;
					card = BattleUITask.FindCard_by_serial (CardSerial);
					if (card != null) {
							card_attr = card.attribute;
					}
					BattleUITask.getDeckCardPosition_by_serial (CardSerial, out CardX, out CardY);
					BattleEnemyTask.Enemy_getPos (TargEnemySerial, out enemyX, out EnemyY);
					if (eff != null) {
							eff.attribute = card_attr;
							eff.posX = CardX + 50.0f;
							eff.posY = CardY + 50.0f;
							eff.enemyX = enemyX;
							eff.enemyY = EnemyY;
							eff.AtkCardSerial = CardSerial;
							eff.TargEnemySerial = TargEnemySerial;
							eff.damage = CardDamage;
							gSelf.ActiveWork.Add (eff);
					}
				}

				/// <summary>
				/// Starts the weapon attack effect with a latency of 30.
				/// </summary>
				public static void WeaponAttack ()
				{
					if (gSelf == null) {
						return;
					}
					BattleEffect_20 eff = findEffect (EffectID.Effect_20) as BattleEffect_20;
					if (null != eff) {
						eff.latency = 30; 
						gSelf.ActiveWork.Add (eff);
					}
				}
				/// <summary>
				/// Damage and attribute come from the game document for this enemy. The effect
				/// travels from the enemy's position to the fixed point (320, 480).
				/// </summary>
				public static void Enemy_AttackEffect (int EnemySerial, bool showDamage)
				{
					if (gSelf == null) {
						return;
					}
					BattleEffect_19 eff = findEffect (EffectID.Effect_19) as BattleEffect_19;
					if (null != eff) {
						Debug.Log ("BattleEffect_19BattleEffect_19BattleEffect_19BattleEffect_19");
						int damage = GameDocument.Doc.BatData_getEnemyAtk (EnemySerial);
						int attribute = GameDocument.Doc.BatData_getEnemyAttr (EnemySerial);
						float enemyX = 0;
						float enemyY = 0;
						float playerX = 320.0f;
						float playerY = 480.0f;
						BattleEnemyTask.Enemy_getPos (EnemySerial, out enemyX, out enemyY);
						eff.attribute = attribute;
						eff.posX = enemyX;
						eff.posY = enemyY;
						eff.playerX = playerX;
						eff.playerY = playerY;
						eff.damage = damage;
						eff.serial = EnemySerial;
						eff.showDamage = showDamage;
						gSelf.ActiveWork.Add (eff);
					}
				}

				public static void GetCardAnim (int cardid)
				{
						if (gSelf == null) {
								return;
						}
						// The card id is checked first, so no effect is taken from the pool for a
						// card that does not exist.
						if (!GameDocument.Doc.Card_isExist (cardid)) {
								Debug.LogWarning ("存在しないカード : " + cardid);
								return;
						}
						BattleEffect_17 eff = findEffect (EffectID.Effect_17) as BattleEffect_17;
						if (eff != null) {
								eff.cardid = cardid;
								eff.attribute = GameDocument.Doc.Card_getAttribute (cardid);
								gSelf.ActiveWork.Add (eff);
						}
				}

				/// <summary>
				/// Starts the single mission-start effect if it is idle.
				/// </summary>
				public static void MissionStartAnim ()
				{
						if (gSelf == null) {
								return;
						}
						BattleEffect_18 eff = findEffect (EffectID.Effect_18) as BattleEffect_18;
						if (eff != null) {
								gSelf.ActiveWork.Add (eff);
						}
				}

				/// <summary>
				/// Starts a block erase effect at the given point with the block's attribute.
				/// </summary>
				public static void Block_EraseEffect (float posX, float posY, int attribute)
				{
						if (gSelf == null) {
								return;
						}
						BattleEffect_11 eff = findEffect (EffectID.Effect_11) as BattleEffect_11;
						if (eff != null) {
								eff.attribute = attribute;
								eff.posX = posX;
								eff.posY = posY;
								gSelf.ActiveWork.Add (eff);
						}
				}

				public static void Block_pushChain (float posX, float posY, int combo)
				{
						if (gSelf == null) {
								return;
						}
						// A combo of 1 gets no chain effect. For any other combo the effect goes
						// into both ActiveWork and ChainStack, carrying the current damage
						// magnification.
						if (combo == 1) {
								return;
						}
						BattleEffect_12 eff = findEffect (EffectID.Effect_12) as BattleEffect_12;
						if (eff != null) {
								int magificent = GameDocument.Doc.getDamageMagnification ();
								eff.posX = posX;
								eff.posY = posY;
								eff.combo = combo;
								eff.magnification = magificent;
								gSelf.ActiveWork.Add (eff);
								gSelf.ChainStack.Add (eff);
						}
				}

				/// <summary>
				/// Attaches the HP gauge so the effect can follow it.
				/// </summary>
				public static void HPKirakira (PlayerHPGauge hpGauge)
				{
						if (gSelf == null) {
								return;
						}
						BattleEffect_21 eff = findEffect (EffectID.Effect_21) as BattleEffect_21;
						if (eff != null) {
								eff.hpGauge = hpGauge;
								gSelf.ActiveWork.Add (eff);
						}
				}

				/// <summary>
				/// The effect and the callback run only if the effect is free, but the text window
				/// below opens whenever a task exists.
				/// </summary>
				public static void PlayAnimSimulation (Action<string> animEndCallback)
				{
					if (gSelf == null){
						return;
					}

					BattleEffect_22 eff = findEffect(EffectID.Effect_22) as BattleEffect_22;
					if (eff != null){
						eff.setAnimEndCallback (animEndCallback);
						gSelf.ActiveWork.Add (eff);
					}

					///とりあえず、戦闘シュミレーションのゲーム開始メッセージはBattleTextWindowで実装
					BattleText.BattleTextWindow.Instance.Open("TEXT_ID_00");
					BattleText.BattleTextWindow.animState = BattleText.BattleTextWindow.WINDOW_ANIM_STATE.FIRST_START;
				}

				/// <summary>
				/// Notifies and drops the oldest pushed chain effect, giving first-in, first-out
				/// order. Does nothing when the stack is empty.
				/// </summary>
				public static void Block_popChain ()
				{
						if (gSelf == null) {
								return;
						}
						if (gSelf.ChainStack.Count > 0) {
								gSelf.ChainStack [0].notifyDestroy ();
								gSelf.ChainStack.RemoveAt (0);
						}
				}

				/// <summary>
				/// True while any pushed chain effect has not yet been popped.
				/// </summary>
				public static bool Block_hasChainStack ()
				{
						if (gSelf == null) {
								return false;
						}
						if (gSelf.ChainStack.Count > 0) {
								return true;
						}
						return false;
				}

				/// <summary>
				/// True when no active effect has this id, including when no task exists. Idle
				/// pooled effects are not checked.
				/// </summary>
				public static bool isEffectEndAll (EffectID effectid)
				{
						if (gSelf == null) {
								return true;
						}
						for (int i = 0; i < gSelf.ActiveWork.Count; i++) {
								if (gSelf.ActiveWork [i].effectID == effectid) {
										return false;
								}
						}
						return true;
				}

				/// <summary>
				/// Returns the first sound whose name equals Name exactly, or null.
				/// </summary>
				private WelteNix.GmObjSound _findSnd(string Name){
					for(int i=0; i<SoundEffect.Count; i++){
						if(SoundEffect[i].name.Equals(Name)){
							return SoundEffect[i];
						}
					}
					return null;
				}

				/// <summary>
				/// Two-step lookup: SEID to the table row by seid, then the row's Name to the sound
				/// object. An id with no row, or a name with no sound, plays nothing.
				/// </summary>
				public static void PlaySE(SEID soundID){
					if (gSelf == null) {
						return;
					}
					WelteNix.GmObjSound hd = null;
					foreach (var so in SndTable){
						if(so.seid == soundID){
							hd = gSelf._findSnd(so.Name);
							break;
						}
					}
					if(hd != null){
						hd.Play(true);
					}
				}

				/// <summary>
				/// Same lookup as PlaySE, but stops the sound.
				/// </summary>
				public static void StopSE(SEID soundID){
					if (gSelf == null) {
						return;
					}
					WelteNix.GmObjSound hd = null;
					foreach (var so in SndTable){
						if(so.seid == soundID){
							hd = gSelf._findSnd(so.Name);
							break;
						}
					}
					if(hd != null){
						hd.Stop();
					}
				}

				/// <summary>
				/// Returns the sound object for an id through the same lookup, or null if either
				/// step fails.
				/// </summary>
				public static WelteNix.GmObjSound getSnd(SEID soundID){
					if(gSelf == null){
						return null;
					}
					WelteNix.GmObjSound hd = null;
					foreach(var so in SndTable){
						if(so.seid == soundID){
							hd = gSelf._findSnd(so.Name);
							return hd;
						}
					}
					return null;
				}

				/// <summary>
				/// Plays the erase effect at a fixed point with attribute 1.
				/// </summary>
				public static void ExecSkillEffect(){
					//set position (50.0f, 195.0f)
					Block_EraseEffect(50.0f, 195.0f, 1);
				}

				/// <summary>
				/// Resolves serial to card index, card id and attribute through the game document,
				/// then plays the erase effect 50 units right of and below the card's deck
				/// position.
				/// </summary>
				public static void ExecSupSkillEffect(int serial){
					int index = GameDocument.Doc.BatData_findCardIndex_by_serial(serial);
					int id = GameDocument.Doc.BatData_getCardID(index);
					int attr = GameDocument.Doc.Card_getAttribute(id);
					float x = 0.0f;
					float y = 0.0f;
					BattleUITask.getDeckCardPosition_by_serial(serial, out x, out y);
					Block_EraseEffect(x + 50.0f, y + 50.0f, attr);
				}
				
		};
}
