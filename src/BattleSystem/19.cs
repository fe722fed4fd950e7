/*
 * Plays a ball, coloured by attribute, that flies from the effect's position to the player's
 * position. On arrival it bursts two particle prefabs there and adds the result of the
 * leader-skill enemy damage call to a running total, which can optionally count up on a number
 * display. init picks assets and colours by attribute (1 to 5) and builds the prefabs, ball and
 * interpolators. update then drives the flight, the burst and the counter until both particle
 * systems stop and at least 85 updates have passed, and finalize releases whatever init created.
 * BattleEffect_20 is a one-shot that queues the stored weapon damage as an enemy attack request.
 */
using System;
using UnityEngine;
using WelteNix;

namespace BattleSystem {
	public class BattleEffect_19 : BattleEffectBase {
		public int	attribute {get;set;}
		public float playerX {
			get;
			set;
		}

		public float playerY {
			get;
			set;
		}

		public int  damage {
			get;
			set;
		}

		public int serial {
            get;
            set;
        }

        public bool showDamage { get; set; }
		
		GmObjPref					m_attackPref_1;
		GmObjPref					m_attackPref_2;
		ParticleSystem				m_ps_1;
		ParticleSystem				m_ps_2;
		GmObjSprite					m_attackBall;
		Interpolation				m_motX;
		Interpolation 				m_motY;
		bool 						m_isEnterAttackEffect;

        private Common.LayoutNumberSigned m_damageByEnemy;
        private int m_damageDelta;
        private int m_currentValue;
        private int m_frameCount;
        private int m_resultDamage;
        /// <summary>
        /// One value shared by every instance, and each burst adds its damage here. init zeroes it
        /// when showDamage is set, so an instance initialised later with showDamage on drops totals
        /// gathered by earlier ones.
        /// </summary>
        private static int s_totalDamage;

        /// <summary>
        /// Calls GmRand.Init with the millisecond part of the current time, a value from 0 to 999.
        /// </summary>
        public BattleEffect_19() : base() {
			effectID	= EffectID.Effect_19;
			GmRand.Init( System.DateTime.Now.Millisecond );
		}
		
		public override void init() {
			//---------------------------
			// エフェクト生成
			//---------------------------
			string effectObjPath1   = null;
			string effectObjPath2   = null;
			m_attackPref_1	= null;
			m_attackPref_2	= null;
			// Attribute values outside 1 to 5 leave both paths null, which turns the effect off
			// before anything is created.
			switch (attribute) {
				case 1:
					effectObjPath1	= "Effect/attack/atk_002";
					effectObjPath2  = "Effect/block/EffectEnemy_sp_002";
					break;
				case 2:
					effectObjPath1	= "Effect/attack/atk_001";
					effectObjPath2  = "Effect/block/EffectEnemy_sp_001";
					break;
				case 3:
					effectObjPath1	= "Effect/attack/atk_003";
					effectObjPath2  = "Effect/block/EffectEnemy_sp_003";
					break;
				case 4:
					effectObjPath1	= "Effect/attack/atk_005";
					effectObjPath2  = "Effect/block/EffectEnemy_sp_005";
					break;
				case 5:
					effectObjPath1	= "Effect/attack/atk_004";
					effectObjPath2  = "Effect/block/EffectEnemy_sp_004";
					break;
			}

            if (effectObjPath1 == null || effectObjPath2 == null) {
                active = false;
                return;
            }
			
			m_attackPref_1		= new GmObjPref(effectObjPath1);
			m_attackPref_2		= new GmObjPref(effectObjPath2);
			
			m_attackPref_1.posX = posX;
			m_attackPref_1.posY = posY;
			m_attackPref_2.posX = posX;
			m_attackPref_2.posY = posY;
			
			// Both particle systems are stopped right after loading, so they only play once update
			// sees the ball arrive.
			m_ps_1	= m_attackPref_1.prefab.GetComponent<ParticleSystem>();
			m_ps_2	= m_attackPref_2.prefab.GetComponent<ParticleSystem>();
			m_ps_1.Stop();
			m_ps_2.Stop();
			GameScene.SceneBattle.AddObject(m_attackPref_1);
			GameScene.SceneBattle.AddObject(m_attackPref_2);
			
			GmObjLayout	lyt	= GameScene.SceneBattle.getSceneLayout();
			// If this returns, the two prefabs are already in the scene; finalize still releases
			// them because they are non-null.
			if (lyt == null) {
				active	= false;
				return;
			}


            //============================
            // 属性ごとに色を変えたボール
            //============================
            
            //ボール生成
            m_motX 			= new Interpolation();
            m_motY 			= new Interpolation();
            m_attackBall 	= new GmObjSprite( "ball", 
                                "Graphic/Png/battle/effect/block_attack_ball", 
                                null,
                                0,
                                lyt.layer, 
                                80, 
                                posX, 
                                posY );


            //補間
            m_motX.init(0, 15, posX, playerX, Interpolation.MOVE_TYPE.SQRT, GmObjAnimDefault.CalcType.DeltaFrame);
			// Both axes use the same timing and curve, from the effect position to the player
			// position, so they end on the same update.
			m_motY.init(0, 15, posY, playerY, Interpolation.MOVE_TYPE.SQRT, GmObjAnimDefault.CalcType.DeltaFrame);
			m_motX.start(); m_motY.start();
			

            GameScene.SceneBattle.AddObject(m_attackBall);

            // 色変更
            Func<float, float> calcColor = (float col) => col / 255.0f;
            // calcColor turns a 0 to 255 channel into the 0 to 1 range passed to SetColor; for
            // example 178 becomes about 0.698.
            switch (attribute) {
                case 1:
                    m_attackBall.SetColor(calcColor(255.0f), calcColor(178.0f), calcColor(107.0f));
                    break;
                case 2:
                    m_attackBall.SetColor(calcColor(178.0f), calcColor(243.0f), calcColor(249.0f));
                    break;
                case 3:
                    m_attackBall.SetColor(calcColor(177.0f), calcColor(253.0f), calcColor(175.0f));
                    break;
                case 4:
                    m_attackBall.SetColor(calcColor(255.0f), calcColor(240.0f), calcColor(182.0f));
                    break;
                case 5:
                    m_attackBall.SetColor(calcColor(158.0f), calcColor(126.0f), calcColor(246.0f));
                    break;
            }

            m_isEnterAttackEffect = false;

            // The counter starts hidden at 0 and becomes visible only when the ball arrives. An
            // m_damageDelta of 0 marks that the step size has not been chosen yet.
            if (this.showDamage) {
                this.m_damageByEnemy = new Common.LayoutNumberSigned();
                this.m_damageByEnemy.type = Common.LayoutNumberBase.NumberType.font_num_029;
                this.m_damageByEnemy.buildLyt(GameScene.SceneBattle.getSceneLayout(), 11);
                this.m_damageByEnemy.setSizeRate(0, 1.2f);
                this.m_damageByEnemy.setSizeRate(1, 1.2f);
                this.m_damageByEnemy.setSizeRate(2, 1.2f);
                this.m_damageByEnemy.setSizeRate(3, 1.2f);
                this.m_damageByEnemy.setSizeRate(4, 1.2f);
                this.m_damageByEnemy.setSizeRate(5, 1.2f);
                this.m_damageByEnemy.setSizeRate(6, 1.2f);
                this.m_damageByEnemy.setPos(320.0f, 345.0f);
				this.m_damageByEnemy.setPri(100);
                this.m_damageByEnemy.visible = false;
				this.m_damageByEnemy.fontAnchor = Common.LayoutNumberBase.FontAnchor.Center;

                this.m_currentValue = 0;
				this.m_damageByEnemy.setValue(this.m_currentValue);

                this.m_frameCount = 0;
                this.m_damageDelta = 0;

                s_totalDamage = 0;
            }
		}
		
		public override void update() {
			if(!active) return;
			
            //ダメージ表示更新
            this.m_frameCount++;
            // On the first visible update the step is fixed from the total at that moment. A total
            // of 250 gives a step of 25 and reaches 250 in ten updates, while a total of 7 gives a
            // step of 1 and takes seven. The step is never 0 afterwards, so this instance ignores
            // later additions to the total.
            if (this.showDamage && this.m_damageByEnemy.visible == true) {
				if (this.m_damageDelta == 0) {
					this.m_resultDamage	= s_totalDamage;
					if(s_totalDamage < 10)	this.m_damageDelta	= 1;
					else					this.m_damageDelta	= this.m_resultDamage / 10;
				}
				this.m_currentValue += this.m_damageDelta;
				if (this.m_currentValue > this.m_resultDamage) {
					this.m_currentValue = this.m_resultDamage;
				}
				// Shown negated, so a damage of 250 reads as -250.
				this.m_damageByEnemy.setValue(-this.m_currentValue);
				this.m_damageByEnemy.OnUpdate();
			}
			
			// The arrival branch runs once, guarded by m_isEnterAttackEffect. The particles are
			// placed at the ball's last position, and the damage is added exactly once per
			// instance.
			if(m_motX.isEnd() && m_motY.isEnd()) {
				if(!m_isEnterAttackEffect){
					m_attackBall.visible	= false;
					m_isEnterAttackEffect	= true;
					m_ps_1.Play();
					m_ps_2.Play();
					m_attackPref_1.posX = m_attackBall.posX;
					m_attackPref_1.posY = m_attackBall.posY;
					m_attackPref_2.posX = m_attackBall.posX;
					m_attackPref_2.posY = m_attackBall.posY;

					s_totalDamage += GameDocument.Doc.ExecLeaderSkill_EnemyDamage(serial, attribute, damage);

					BattleEffectTask.PlaySE(BattleEffectTask.SEID.shito_bakuha);

                    if (this.showDamage) {
                        this.m_damageByEnemy.visible = true;
                    }
                }
				
				// Ending needs both particle systems finished and at least 85 updates counted
				// since init, which leaves the counter time to finish.
				if(m_isEnterAttackEffect && !m_ps_1.isPlaying && !m_ps_2.isPlaying && this.m_frameCount >= 85){
					active = false;
				}
				
				}
		
			// The ball fades by 0.01 per update. Its position is copied before the interpolators
			// advance, so it draws the previous update's value.
			m_attackBall.alpha	-= 0.01f;
			m_attackBall.posX = (float)m_motX.value;
			m_attackBall.posY = (float)m_motY.value;
			
			m_motX.update();	m_motY.update();
		}
		
		public override void finalize() {
			// Each release is null-checked because init can return early with only some objects
			// created.
			if( m_attackPref_1 != null ) {
				GameScene.SceneBattle.ReleaseObject(m_attackPref_1);
			}
			if( m_attackPref_2 != null ) {
				GameScene.SceneBattle.ReleaseObject(m_attackPref_2);
			}

			if (m_attackBall != null) {
				GameScene.SceneBattle.ReleaseObject(m_attackBall);
			}

            if (this.showDamage && this.m_damageByEnemy != null) {
                this.m_damageByEnemy.finalizeLyt();
            }
        }
	}

    /// <summary>
    /// Deals the stored weapon damage to the current attack target within init and deactivates at
    /// once, so update never does work for it.
    /// </summary>
    public class BattleEffect_20 : BattleEffectBase
    {
        public BattleEffect_20() : base() {
            effectID = EffectID.Effect_20;
        }

        public override void init()
        {
            int atkDamage = GameDocument.Doc.BatData_getWeaponAtkDamage();

            int targetSerial = GameDocument.Doc.BatData_getAttackTargetEnemySerial(0, false);
            // ダメージ
            RequestParam request = RequestParam.pop();
            request.reqid = ReqID.TO_ENEMY_ATTACK;
            request.param[0] = 1;
            request.param[1] = 0;
            request.param[2] = targetSerial;
            request.param[3] = atkDamage;
            request.param[4] = 0; //execLeaderSkill
            request.enqueueRequest();
            Debug.Log("weaponDamage!!!:" + atkDamage);
            // Clearing the stored damage keeps a later instance from sending the same weapon
            // damage again.
            GameDocument.Doc.BatData_setWeaponAtkDamage(0);

            this.active = false;
        }
    }
}
