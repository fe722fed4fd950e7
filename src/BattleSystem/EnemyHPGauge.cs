/*
 * Draws an HP bar, a remaining-turns counter and its label above one battle enemy. The constructor
 * builds a frame sprite, three meter segments, the label sprite and a number layout, registers the
 * sprites with the scene layout and leaves everything inactive. Each update recolours the meters
 * by the enemy's attribute, decides whether the gauge should show, detaches or reattaches its
 * parts, tweens the drawn HP toward the enemy's HP and places everything relative to the enemy. A
 * null m_lytParent marks the detached state, and finalize reattaches before releasing.
 */
using UnityEngine;
using WelteNix;
using Task;
using Common;
using static GameDocument;

namespace BattleSystem
{
	public class EnemyHPGauge : BattleTask
	{
		/// <summary>
		/// Stays null when the constructor receives no enemy; update and finalize then do nothing.
		/// </summary>
		BattleEnemyBase	m_enemy = null;

		GmObjSprite	m_gauge = null;
		GmObjSprite m_meter_1 = null;
		GmObjSprite m_meter_2 = null;
		GmObjSprite m_meter_3 = null;
		GmObjSprite	m_ato = null;
		LayoutNumber m_numAto = null;

		/// <summary>
		/// Non-null while the parts are registered with the scene layout; update sets it to null
		/// when it detaches them and back when it reattaches them.
		/// </summary>
		GmObjLayout m_lytParent = null;
		
		/// <summary>
		/// Drives the blinking alpha of the label and number in _numupdate.
		/// </summary>
		Interpolation	m_interAtoAlpha = null;
		
		/// <summary>
		/// 状態
		/// </summary>
		int		m_state = 0;
		/// <summary>
		/// HP tween state: 0 waits for a change and 1 runs the tween. At the start of update
		/// m_stateNext is copied into m_state, which marks the first frame of a state.
		/// </summary>
		int		m_stateNext = 0;

		/// <summary>
		/// HP currently drawn; it starts at 0, so the first updates tween the bar up from empty to
		/// the enemy's HP.
		/// </summary>
		float	m_hp = 0;
		float	m_hpNext = 0;
		Interpolation	m_hpMot = null;

		EnemyType	m_eType;

		/// <summary>
		/// Blink state for the counter: 0 fades in and 1 fades out. It starts at -1 so the first
		/// blinking call sees a change and starts the fade-in.
		/// </summary>
		int			m_numstate;
		int			m_numstatenext = 0;
		bool 		m_numfirst = false;

		// 敵が消える予告状態
		bool		m_isNoAtackEnemy = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="enemy"></param>
		public EnemyHPGauge(BattleEnemyBase enemy)
		{
			if (enemy == null) {
				return;
			}

			m_enemy = enemy;
			m_gauge	= new GmObjSprite("__gauge__", "Graphic/Png/battle/ui/ui_enemy_gauge", null , 0, GameScene.SceneBattle.getSceneLayout().layer
			                          , 14, 0, 0
			                          , 0, 0, GmObjDraw.ANCHOR.TOP_LEFT, 1, true);

			m_meter_1 = new GmObjSprite("__meter__", "Graphic/Png/battle/ui/ui_enemy_hp_1", null , 0, GameScene.SceneBattle.getSceneLayout().layer, 15);
			m_meter_2 = new GmObjSprite("__meter__", "Graphic/Png/battle/ui/ui_enemy_hp_2", null , 0, GameScene.SceneBattle.getSceneLayout().layer, 15);
			m_meter_3 = new GmObjSprite("__meter__", "Graphic/Png/battle/ui/ui_enemy_hp_3", null , 0, GameScene.SceneBattle.getSceneLayout().layer, 15);
			m_ato	= new GmObjSprite("__ui_ato__", "Graphic/Png/battle/ui/ui_ato"	, null , 0, GameScene.SceneBattle.getSceneLayout().layer, 15);

			m_numAto = new LayoutNumber();
			m_numAto.type = LayoutNumberBase.NumberType.font_num_006;

			m_lytParent	= GameScene.SceneBattle.getSceneLayout();

			if (m_lytParent != null) {
				m_numAto.buildLyt(m_lytParent, 1);
				m_numAto.setPri(15);
			}


			m_lytParent.AddObject(m_gauge);
			m_lytParent.AddObject(m_meter_1);
			m_lytParent.AddObject(m_meter_2);
			m_lytParent.AddObject(m_meter_3);
			m_lytParent.AddObject(m_ato);
			
			m_state = 0;
			m_stateNext = 0;
			m_hp = 0;
			m_hpNext = (float)0;
			m_hpMot = new Interpolation();

			if (enemy != null) {
				//エネミーのタイプを取る
				m_eType = GameDocument.Doc.BatData_getEnemyType(enemy.serial);
			}
			// An ATField gauge uses half the frame width, and in update a meter width of 133
			// instead of 269.
			if (m_eType == EnemyType.ATField) {
				// 前半分だけ使う
				m_gauge.sizeWidth = m_gauge.sizeWidth / 2.0f;
			}

			m_isNoAtackEnemy = false;
			if (m_eType == EnemyType.Enemy) {
				int turn = GameDocument.Doc.BatData_getEnemyTurnDefault(enemy.serial);
				if (turn == 0) {
					m_isNoAtackEnemy = true;
				}
			}

			m_interAtoAlpha = new Interpolation();
			m_numstate = -1;
			m_numstatenext = 0;
			m_numfirst = false;

			m_gauge.setActive(false);
			m_meter_1.setActive(false);
			m_meter_2.setActive(false);
			m_meter_3.setActive(false);
			m_numAto.setActive(false);
			m_ato.setActive(false);
		}

		public override void init()
		{
		}

		private void _setcol(float r255, float g255, float b255) {
			m_meter_1.SetColor(r255/255.0f, g255/255.0f, b255/255.0f);
			m_meter_2.SetColor(r255/255.0f, g255/255.0f, b255/255.0f);
			m_meter_3.SetColor(r255/255.0f, g255/255.0f, b255/255.0f);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void update(){
			
			// エネミーがいない
			if (m_enemy == null) {
				return;
			}
			
			// エネミー非表示
			if (m_enemy.visible == false) {
				return;
			}
			// Attributes 1 to 5 each get a meter colour given in 0-255 units; any other value
			// keeps the last colour set.
			switch (m_enemy.attribute) {
			case 1:	//火
				_setcol(147, 19, 19);
				break;
			case 2:	//水
				_setcol(27, 69, 95);
				break;
			case 3:	//木
				_setcol(90, 128, 36);
				break;
			case 4:	//光
				_setcol(225, 175, 0);
				break;
			case 5:	//闇
				_setcol(125, 55, 145);
				break;
			}

			m_gauge.alpha = m_enemy.alpha;
			m_meter_1.alpha = m_enemy.alpha;
			m_meter_2.alpha = m_enemy.alpha;
			m_meter_3.alpha = m_enemy.alpha;

			bool isActive = true;
			m_gauge.visible = 	true;
			m_meter_1.visible = true;
			m_meter_2.visible = true;
			m_meter_3.visible = true;
			m_numAto.visible = true;
			m_ato.visible = true;

			// The three segments form one bar: segment 1 is hidden only below 0 HP, and segment 3
			// is hidden whenever HP is below max.
			if (m_enemy.hp < 0) {
				m_meter_1.visible = false;
			}
			if (m_enemy.hp < m_enemy.hpMax) {
				m_meter_3.visible = false;
			}

			// エネミー未表示
			if (m_enemy.isActive == false) {
				isActive = false;
			}
			// A normal enemy's gauge shows only while BatData_isZenmetsuATField returns true, and
			// never for an enemy flagged in m_isNoAtackEnemy.
			if (m_eType == EnemyType.Enemy) {
				if (GameDocument.Doc.BatData_isZenmetsuATField() == false) {
					isActive = false;
				}
				else {
					// 攻撃しないエネミーは非表示にする
					if (m_isNoAtackEnemy == true) {
						isActive = false;
					}
				}
			}

			if (isActive == false) {
				m_gauge.visible = 	false;
				m_meter_1.visible = false;
				m_meter_2.visible = false;
				m_meter_3.visible = false;
				m_numAto.visible = false;
				m_ato.visible = false;
			}

			// 階層に未登録
			if (m_lytParent != null && isActive == false) {
				m_gauge.OnUpdate();
				m_meter_1.OnUpdate();
				m_meter_2.OnUpdate();
				m_meter_3.OnUpdate();
				m_numAto.lyt.OnUpdate();
				m_ato.OnUpdate();

				m_lytParent.RemoveObject(m_gauge);
				m_lytParent.RemoveObject(m_meter_1);
				m_lytParent.RemoveObject(m_meter_2);
				m_lytParent.RemoveObject(m_meter_3);
				m_lytParent.RemoveObject(m_numAto.lyt);
				m_lytParent.RemoveObject(m_ato);

				m_gauge.setActive(false);
				m_meter_1.setActive(false);
				m_meter_2.setActive(false);
				m_meter_3.setActive(false);
				m_numAto.setActive(false);
				m_ato.setActive(false);


				m_lytParent = null;
			}
			
			// 非表示ではない
			if (m_lytParent == null && isActive == true) {
				m_lytParent	= GameScene.SceneBattle.getSceneLayout();
				m_lytParent.AddObject(m_gauge);
				m_lytParent.AddObject(m_meter_1);
				m_lytParent.AddObject(m_meter_2);
				m_lytParent.AddObject(m_meter_3);
				m_lytParent.AddObject(m_numAto.lyt);
				m_lytParent.AddObject(m_ato);

				m_gauge.setActive(true);
				m_meter_1.setActive(true);
				m_meter_2.setActive(true);
				m_meter_3.setActive(true);
				m_numAto.setActive(true);
				m_ato.setActive(true);
			}
			
			// 状態変更
			m_hpNext = m_enemy.hp;

			float hpmax = m_enemy.hpMax;
			float gw = 269.0f;
			if (m_eType == EnemyType.ATField) {
				gw = 133.0f;
			}
			// The target HP is clamped to 0..hpmax, so the bar never overflows or goes negative.
			if (m_hpNext >= hpmax) {
				m_hpNext = hpmax;
			}
			if (m_hpNext < 0) {
				m_hpNext = 0;
			}

			_numupdate();


			
			bool first = false;
			if (m_state != m_stateNext) {
				m_state = m_stateNext;
				first = true;
			}
			
			switch (m_state) {
				// 変更確定中
				case 0: {
					if (m_hp != m_hpNext) {
						m_stateNext = 1;
					}
					
				} break;
				
				// 入れ替え中
				case 1: {
					
					
					if (first) {
						// Tweens from the drawn HP to the target with a 0 to 10 range in
						// DeltaFrame mode. A change that arrives mid-tween waits until this tween
						// ends and state 0 sees the difference.
						m_hpMot.init(0, 10, m_hp, m_hpNext, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.DeltaFrame);
						m_hpMot.start();
					}
					m_hp = (float)m_hpMot.value;
					
					bool v = m_hpMot.update();
					if (v == true) {
						m_stateNext = 0;
					}
				} break;
			}

			// Example: an Enemy at 50 of 100 HP gives rate 0.5 * 269 = 134.5, so segment 2 is
			// 126.5 wide; an ATField at the same ratio gives 66.5 - 7 = 59.5.
			float rate = (m_hp / hpmax) * gw;
			if (m_eType == EnemyType.Enemy) {
				m_meter_2.sizeWidth = rate - 8;
			}
			else {
				m_meter_2.sizeWidth = rate - 7;
			}


			if (m_eType == EnemyType.Enemy) {
				
				m_gauge.posX = m_enemy.posX - m_enemy.sizeWidth/8;
				m_gauge.posY = m_enemy.posY + m_enemy.sizeHeight/11;
	
				m_meter_1.posX = m_gauge.posX + 1;
				m_meter_1.posY = m_gauge.posY + 1;
				// Each segment starts one unit before the previous one's right edge, so segment 3
				// follows the variable-width segment 2.
				m_meter_2.posX = m_meter_1.posX + (m_meter_1.sizeWidth - 1.0f);
				m_meter_2.posY = m_gauge.posY + 1;
				m_meter_3.posX = m_meter_2.posX + (m_meter_2.sizeWidth - 1);
				m_meter_3.posY = m_gauge.posY + 1;
			}
			if (m_eType == EnemyType.ATField) {
				m_gauge.posX = m_enemy.posX - m_enemy.sizeWidth/8;
				m_gauge.posY = m_enemy.posY + m_enemy.sizeHeight/11;
				// An ATField gauge sits a further 30 to the left, and its first segment starts at
				// the frame's left edge rather than one unit in.
				m_gauge.posX -= 30;

				m_meter_1.posX = m_gauge.posX;
				m_meter_1.posY = m_gauge.posY + 1;
				m_meter_2.posX = m_meter_1.posX + (m_meter_1.sizeWidth - 1.0f);
				m_meter_2.posY = m_gauge.posY + 1;
				m_meter_3.posX = m_meter_2.posX + (m_meter_2.sizeWidth - 1);
				m_meter_3.posY = m_gauge.posY + 1;
			}

			m_ato.posX = m_gauge.posX;
			m_ato.posY = m_gauge.posY - 30;
			m_numAto.posX = m_ato.posX + 45;
			m_numAto.posY = m_ato.posY + 10;
			
			
			
			m_numAto.OnUpdate();


			m_interAtoAlpha.update();
		}
		
		/// <summary>
		/// Sets the counter to the enemy's remaining turns. At 2, 1 or 0 turns it blinks the label
		/// and number by alternating fade-in and fade-out tweens of spd seconds each, so the blink
		/// quickens as the count drops. Any other count, negatives included, just copies the
		/// enemy's alpha.
		/// </summary>
		private void _numupdate() {
			
			int cnt = (int)GameDocument.Doc.BatData_getEnemyTurn(m_enemy.serial);
			
			m_numAto.setValue(cnt);
			
			
			
			// ０になったらアニメーション形態に変わる
			// 0.1秒首表示したら、アニメーションが消える
			
			float spd = 0;
			
			
			// 一秒間隔で点滅させたい
			switch (cnt) {
			case 2:	spd = 0.5f;	break;
			case 1:	spd = 0.3f;	break;
			case 0:	spd = 0.1f;break;
				
			default:
				m_ato.alpha = m_enemy.alpha;
				m_numAto.setAlpha(m_enemy.alpha);
				return;
			}
			
			m_numfirst = false;
			if (m_numstate != m_numstatenext) {
				m_numstate = m_numstatenext;
				m_numfirst = true;
			}
			
			switch (m_numstate) {
				
			// Fade-in from 0 to 1; once it ends, the next call switches to the fade-out.
			case 0:
				if (m_numfirst) {
					m_interAtoAlpha.init(0, spd,  0, 1.0f, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.DeltaTime);
					m_interAtoAlpha.start();
				}
				
				if (m_interAtoAlpha.isEnd()) {
					m_numstatenext = 1;
				}
				m_ato.alpha = (float)m_interAtoAlpha.value;
				m_numAto.setAlpha((float)m_interAtoAlpha.value);
				break;
				
			case 1:
				if (m_numfirst) {
					m_interAtoAlpha.init(0, spd,  1.0f,0, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.DeltaTime);
					m_interAtoAlpha.start();
				}
				
				if (m_interAtoAlpha.isEnd()) {
					m_numstatenext = 0;
				}
				
				m_ato.alpha = (float)m_interAtoAlpha.value;
				m_numAto.setAlpha((float)m_interAtoAlpha.value);
				break;
				
			}
			
		}
		
		/// <summary>
		/// 終了処理
		/// </summary>
		public override void finalize(){
			
			// エネミーがいない
			if (m_enemy == null) {
				return;
			}
			
			// If update detached the parts, they are added back so the layout can release them.
			if (m_lytParent == null) {
				m_lytParent	= GameScene.SceneBattle.getSceneLayout();
				m_lytParent.AddObject(m_gauge);
				m_lytParent.AddObject(m_meter_1);
				m_lytParent.AddObject(m_meter_2);
				m_lytParent.AddObject(m_meter_3);
				m_lytParent.AddObject(m_numAto.lyt);
				m_lytParent.AddObject(m_ato);
			}
			
			// エネミー非表示
			m_lytParent.ReleaseObject(m_gauge);
			m_lytParent.ReleaseObject(m_meter_1);
			m_lytParent.ReleaseObject(m_meter_2);
			m_lytParent.ReleaseObject(m_meter_3);
			m_lytParent.ReleaseObject(m_numAto.lyt);
			m_lytParent.ReleaseObject(m_ato);
		}
	}
}
