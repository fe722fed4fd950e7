/*
 * Plays a card attack effect. init picks a pair of particle prefabs for attribute 1–5 and places
 * them stopped at posX/posY. It then launches a tinted ball sprite that interpolates toward
 * enemyX/enemyY while its scale shrinks from 2.0 to 0.3. update drives the three interpolations
 * each frame. When both position tweens have ended, it hides the ball, moves both particle systems
 * to where the ball stopped, plays them, and enqueues one TO_ENEMY_ATTACK request. The effect
 * deactivates once neither particle system is playing. Set attribute, enemyX/enemyY, the serials
 * and damage before init.
 */
using System;
using WelteNix;
using GameScene;

namespace BattleSystem
{
	// 攻撃.
	public class BattleEffect_10 : BattleEffectBase
	{
		private GmObjPref							m_attackPref_1;
		private GmObjPref							m_attackPref_2;
		private UnityEngine.ParticleSystem			m_ps_1;
		private UnityEngine.ParticleSystem			m_ps_2;
		private GmObjSprite							m_attackBall;
		
		private Interpolation						m_motX;
		private Interpolation						m_motY;
		private Interpolation						m_motScale;
		
		private bool m_isEnterAttackEffect;
		
	    // 属性.
	    public int     attribute   { get; set; }
	    // 敵位置.
	    public float enemyX { get; set; }
	    public float enemyY { get; set; }
	    // アタックカードシリアル.
	    public int		AtkCardSerial { get; set; }
	    // アタック対象の敵シリアル.
	    public int		TargEnemySerial { get; set; }
	    // ダメージ値.
	    public int		damage { get; set; }
	    
		public BattleEffect_10()
			:base()
		{
			effectID	= EffectID.Effect_10;
		}
		// 初期化.
		public override void init()
		{
			// Any attribute outside 1–5 leaves both ids null, so init deactivates before creating
			// anything; finalize's null checks allow for that.
			string id1 = null, id2 = null;
			m_attackPref_1 = null;
			m_attackPref_2 = null;
			switch(attribute)
			{
			case 1:
				id1 = "Effect/attack/atk_002"; 
				id2 = "Effect/block/Effect_sp_002";
				break;
			case 2:
				id1 = "Effect/attack/atk_001"; 
				id2 = "Effect/block/Effect_sp_001";
				break;
			case 3:
				id1 = "Effect/attack/atk_003"; 
				id2 = "Effect/block/Effect_sp_003";
				break;
			case 4:
				id1 = "Effect/attack/atk_005"; 
				id2 = "Effect/block/Effect_sp_005";
				break;
			case 5:
				id1 = "Effect/attack/atk_004"; 
				id2 = "Effect/block/Effect_sp_004";
				break;
			}
			if (id1==null || id2==null)
			{
				active = false;
				return;
			}
			m_attackPref_1 = new GmObjPref(id1);
			m_attackPref_2 = new GmObjPref(id2);
			m_attackPref_1.layer = GmObjDraw.LAYER.USER_01;
			m_attackPref_2.layer = GmObjDraw.LAYER.USER_01;
			UnityEngine.Debug.Log("m_attackPref_1.pri:" + m_attackPref_1.pri + "   m_attackPref_2.pri"+ m_attackPref_2.pri);
			m_attackPref_1.posX = posX;
			m_attackPref_1.posY = posY;
			m_attackPref_2.posX = posX;
			m_attackPref_2.posY = posY;
			
			// Both particle systems are stopped straight after lookup so they stay idle until the
			// ball arrives in update.
			m_ps_1	= m_attackPref_1.prefab.GetComponent<UnityEngine.ParticleSystem>();
			m_ps_2	= m_attackPref_2.prefab.GetComponent<UnityEngine.ParticleSystem>();
			m_ps_1.Stop();
			m_ps_2.Stop();
			SceneBattle.AddObject(m_attackPref_1);
			SceneBattle.AddObject(m_attackPref_2);
			
			// If there is no layout, the effect deactivates with the two prefabs already added;
			// finalize still releases them, and update returns early because active is false.
			GmObjLayout		layout = SceneBattle.getSceneLayout();
			if (layout==null)
			{
				active = false;
				return;
			}
			
			m_motX					= new Interpolation();
			m_motY					= new Interpolation();
			m_motScale				= new Interpolation();
			m_attackBall			= new GmObjSprite(	"ball",
														"Graphic/Png/battle/effect/block_attack_ball", null, 
														0, GmObjDraw.LAYER.USER_01, 80,
														posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
														1.0f,true,0f,0f,false,false);
			
			// All three tweens share the 0–30 span, SIN movement and delta-frame timing, so
			// position and scale finish together.
			m_motX.init(0.0f, 30.0f, posX, enemyX, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.DeltaFrame);
			m_motY.init(0.0f, 30.0f, posY, enemyY, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.DeltaFrame);
			m_motScale.init(0.0f, 30.0f, 2.0f, 0.3f, Interpolation.MOVE_TYPE.SIN, GmObjAnimDefault.CalcType.DeltaFrame);
			m_attackBall.scaleType = GmObjSprite.SCALE_TYPE.FIT_X;
			m_attackBall.scaleX		= 2.0f;
			m_attackBall.alpha		= 0.5f;
			
			m_motX.start();
			m_motY.start();
			m_motScale.start();
			
			SceneBattle.AddObject(m_attackBall);
			// Maps a 0–255 channel to 0–0.5, so the ball is tinted at half brightness; for example
			// 178 gives 178/255/2 ≈ 0.349.
			var funcCol = (Func<float,float>)((col)=>{return col/255.0f/2.0f;});
			switch(attribute)
			{
			case 1:m_attackBall.SetColor(funcCol(255),funcCol(178),funcCol(107));break;
			case 2:m_attackBall.SetColor(funcCol(178),funcCol(243),funcCol(249));break;
			case 3:m_attackBall.SetColor(funcCol(177),funcCol(253),funcCol(175));break;
			case 4:m_attackBall.SetColor(funcCol(255),funcCol(240),funcCol(182));break;
			case 5:m_attackBall.SetColor(funcCol(158),funcCol(126),funcCol(246));break;
			}
			
			
			// Cleared here so the arrival branch in update fires once per init.
			m_isEnterAttackEffect = false;
			
			
			BattleEffectTask.PlaySE(BattleEffectTask.SEID.electronic_8);
		}
		// 更新.
		public override void update()
		{
			if (!active) {return;}
			if (m_motX.isEnd() && m_motY.isEnd())
			{
				// One-shot arrival step: the particles take over from the ball at its last
				// position, and the damage request carries the card serial, target serial, damage
				// and attribute in param[1]–param[4].
				if (!m_isEnterAttackEffect)
				{
					m_attackBall.visible = false;
					m_isEnterAttackEffect = true;
					m_ps_1.Play();
					m_ps_2.Play();
					m_attackPref_1.posX	= m_attackBall.posX;
					m_attackPref_1.posY	= m_attackBall.posY;
					m_attackPref_2.posX	= m_attackBall.posX;
					m_attackPref_2.posY	= m_attackBall.posY;
					
					var	reqp = RequestParam.pop();
					reqp.reqid		= ReqID.TO_ENEMY_ATTACK;
					reqp.param[0]	= 0;
					reqp.param[1]	= AtkCardSerial;
					reqp.param[2]	= TargEnemySerial;
					reqp.param[3]	= damage;
					reqp.param[4]	= attribute;
					reqp.enqueueRequest();
				}
				// Deactivation waits for both particle systems to finish, so this check can run
				// for many frames after arrival.
				if (m_isEnterAttackEffect && !m_ps_1.isPlaying && !m_ps_2.isPlaying)
				{
					active = false;
				}
			}
			
			// Alpha starts at 0.5 and drops 0.01 per update, reaching zero after 50 updates. The
			// sprite is set from the current tween values before the tweens advance, so it trails
			// them by one step.
			m_attackBall.alpha -= 0.01f;
			m_attackBall.posX	= (float)m_motX.value;
			m_attackBall.posY	= (float)m_motY.value;
			m_attackBall.scaleX	= (float)m_motScale.value;
			m_motX.update();
			m_motY.update();
			m_motScale.update();
			
		}
		// 終了処理.
		public override void finalize()
		{
			// Each object may be null if init returned early, so every release is guarded.
			if (m_attackPref_1!=null){
				SceneBattle.ReleaseObject(m_attackPref_1);
			}
			if (m_attackPref_2!=null){
				SceneBattle.ReleaseObject(m_attackPref_2);
			}
			if (m_attackBall != null){
				SceneBattle.ReleaseObject(m_attackBall);
			}
		}
		
	}
}
