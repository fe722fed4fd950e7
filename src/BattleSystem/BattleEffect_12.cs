/*
 * Shows a combo counter: two digit sprites, a combo label and five sprites that display the damage
 * magnification. All of them are tinted with a colour that cycles through seven targets. For an
 * index below 32, load (run by the constructor) prebuilds the sprites from Effect_12/combo_NN and
 * finds the matching scene object; otherwise init builds them from shared prefabs. init skips
 * combo 1, places the sprites, sets their frames and resets the colour and fade state. update
 * cycles the colour, and after notifyDestroy clears m_isActive it grows and fades everything until
 * hidden, then deactivates.
 */
using WelteNix;
using GameScene;

namespace BattleSystem
{
	public class BattleEffect_12 : BattleEffectBase
	{
	    public int silial { get; set; }
		// コンボ数
	    public int combo { get; set; }
	    // ダメージ倍率整数値
	    public int magnification { get; set; }
	    private	GmObjSprite[]			m_num;
	    private GmObjSprite[]			m_damageRateNum;
	    private GmObjSprite				m_combo;
	    
	    /// <summary>
	    /// Fade-out state: m_sizeRate is multiplied onto sprite sizes each fading update, and
	    /// m_alpha is the alpha applied.
	    /// </summary>
	    private float m_sizeRate,m_alpha;
	    /// <summary>
	    /// Current tint, applied to every sprite at the start of update.
	    /// </summary>
	    private float m_r,m_g,m_b;
	    /// <summary>
	    /// Target and start colours of the current blend; m_r/m_g/m_b move linearly from the from
	    /// values toward the to values.
	    /// </summary>
	    private float m_toR,m_toG,m_toB;
	    private float m_fromR,m_fromG,m_fromB;
	    /// <summary>
	    /// A difference between m_colorState and m_colorStateNext tells update to begin a new blend
	    /// toward the colour for m_colorStateNext.
	    /// </summary>
	    private int m_colorState,m_colorStateNext;
	    /// <summary>
	    /// Elapsed time in the current blend, in GmDefine.deltaframe units; the blend completes at
	    /// 7.
	    /// </summary>
	    private float m_frametime;
	    
	   	/// <summary>
	   	/// Scene object looked up by the resource path. init activates it and finalize deactivates
	   	/// it; it stays null on the prefab path.
	   	/// </summary>
	   	private UnityEngine.GameObject	m_pref;
	   	
	   	/// <summary>
	   	/// True from init until notifyDestroy; false switches update into the grow-and-fade exit.
	   	/// </summary>
	   	private bool m_isActive;
	   	
	   	private int		m_effectIndex;

	   	public int index {
	   		get {
	   			return m_effectIndex;
	   		}
	   	}
	   	
	   	
		/// <summary>
		/// load runs here, so sprites for a low index exist before init.
		/// </summary>
		public BattleEffect_12(int effectIndex)
		{
			effectID			= EffectID.Effect_12;
			m_combo				= null;
			m_num				= null;
			m_effectIndex		= effectIndex;
			load();
		}
		
		public override void load()
		{
			bool tex = false;
			if (m_effectIndex < 32)
			{
				tex = true;
			}
			if (tex)
			{
				// Index 3, for example, gives "Effect_12/combo_03" as the prefix for every sprite
				// and for the scene object lookup.
				string res		= "Effect_12/combo_"+m_effectIndex.ToString("00");
				m_combo			= new GmObjSprite(res+"/effect_12_combo",
													null, null, 
													0, GmObjDraw.LAYER.USER_02, 10,
													posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
													1.0f,true,0f,0f,false,true);
				m_num			= new GmObjSprite[]{	new GmObjSprite(res+"/num_1",
																		null, null, 
																		0, GmObjDraw.LAYER.USER_02, 10,
																		posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																		1,true,0f,0f,false,true),
														new GmObjSprite(res+"/num_2",
																		null, null, 
																		0, GmObjDraw.LAYER.USER_02, 10,
																		posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																		1,true,0f,0f,false,true)};
				m_damageRateNum			= new GmObjSprite[]{
																new GmObjSprite(res+"/damageRate_10000",
																		null, null,
																		0, GmObjDraw.LAYER.USER_02, 10,
																		posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																		1,true,0f,0f,false,true),
																new GmObjSprite(res+"/damageRate_01000",
																		null, null,
																		0, GmObjDraw.LAYER.USER_02, 10,
																		posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																		1,true,0f,0f,false,true),
																new GmObjSprite(res+"/damageRate_00100",
																			null, null,
																			0, GmObjDraw.LAYER.USER_02, 10,
																			posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																			1,true,0f,0f,false,true),
																new GmObjSprite(res+"/damageRate_00010",
																			null, null,
																			0, GmObjDraw.LAYER.USER_02, 10,
																			posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																			1,true,0f,0f,false,true),
																new GmObjSprite(res+"/damageRate_00001",
																			null, null,
																			0, GmObjDraw.LAYER.USER_02, 10,
																			posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																			1,true,0f,0f,false,true),
															};
				// The scene object is found by the same path string and disabled until init.
				m_pref			= UnityEngine.GameObject.Find(res);
				m_pref.SetActiveRecursively(false);
				// Each sprite is hidden and then updated once, so it starts invisible.
				m_num[0].visible				= false;
				m_num[1].visible				= false;
				m_combo.visible					= false;
				m_num[0].OnUpdate();
				m_num[1].OnUpdate();
				for (int i=0; i<m_damageRateNum.Length; i++)
				{
					m_damageRateNum[i].visible		= false;
					m_damageRateNum[i].OnUpdate();
				}
				m_combo.OnUpdate();
			}
		}
		// 初期化.
		public override void init()
		{
			// コンボ１は表示しない
			if (combo == 1) {
				active = false;
				return;
			}
			
			bool tex = false;
			if (m_effectIndex < 32)
			{
				tex = true;
			}
			
			// Prefab path: each sprite is built only if it is still null, so a repeated init
			// reuses them. m_damageRateNum is created only together with m_num.
			if (!tex)
			{
				UnityEngine.Debug.LogWarning("コンボエフェクトロード : " + m_effectIndex);
				m_pref = null;
				if (m_combo == null)
				{
					m_combo			= new GmObjSprite("Combo",
														"Graphic/Prefab/battle/effect_12_combo", null, 
														0, GmObjDraw.LAYER.USER_02, 10,
														posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
														1.0f,true,0f,0f,false,false);
				}
				if (m_num == null)
				{
					m_num			= new GmObjSprite[]{
												new GmObjSprite(	"combo_num",
																	"Graphic/Prefab/font/num_018", null, 
																	0, GmObjDraw.LAYER.USER_02, 10,
																	posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																	1.0f,true,0f,0f,false,false),
												new GmObjSprite(	"combo_num",
																	"Graphic/Prefab/font/num_018", null, 
																	0, GmObjDraw.LAYER.USER_02, 10,
																	posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																	1.0f,true,0f,0f,false,false)
															};
					m_damageRateNum	= new GmObjSprite[]{
												new GmObjSprite(	"damageRate_10000",
																"Graphic/Prefab/font/num_018", null,
																0, GmObjDraw.LAYER.USER_02, 10,
																posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																1.0f,true,0f,0f,false,false),
												new GmObjSprite(	"damageRate_01000",
																"Graphic/Prefab/font/num_018", null,
																0, GmObjDraw.LAYER.USER_02, 10,
																posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																1.0f,true,0f,0f,false,false),
												new GmObjSprite(	"damageRate_00100",
																	"Graphic/Prefab/font/num_018", null,
																	0, GmObjDraw.LAYER.USER_02, 10,
																	posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																	1.0f,true,0f,0f,false,false),
												new GmObjSprite(	"damageRate_00010",
																	"Graphic/Prefab/font/num_018", null,
																	0, GmObjDraw.LAYER.USER_02, 10,
																	posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																	1.0f,true,0f,0f,false,false),
												new GmObjSprite(	"damageRate_00001",
																	"Graphic/Prefab/font/num_018", null,
																	0, GmObjDraw.LAYER.USER_02, 10,
																	posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
																	1.0f,true,0f,0f,false,false),
																};
					for (int i=0; i<m_damageRateNum.Length; i++)
					{
						m_damageRateNum[i].visible		= false;
						m_damageRateNum[i].OnUpdate();
					}
					m_num[0].visible				= false;
					m_num[1].visible				= false;
					m_combo.visible					= false;
					m_num[0].OnUpdate();
					m_num[1].OnUpdate();
					m_combo.OnUpdate();
				}
				
				
			}
			
			// Activates the scene object found in load; skipped on the prefab path, where m_pref
			// was just set to null.
			if (m_pref!=null){
				m_pref.SetActiveRecursively(true);
			}
			
			
			
			
			
			SceneBattle.AddObject(m_combo);
			SceneBattle.AddObject(m_num[0]);
			SceneBattle.AddObject(m_num[1]);
			
			// The ones digit sits at posX and the tens digit 20 units to its left.
			m_num[0].posX                   = posX;
			m_num[0].posY                   = posY;
			m_num[0].sizeWidth				= m_num[0].sizeOrgWidth;
			m_num[0].sizeHeight				= m_num[0].sizeOrgHeight;
			m_num[0].visible 				= true;
			
			m_num[1].posX                   = posX - 20;
			m_num[1].posY                   = posY;
			m_num[1].sizeWidth				= m_num[1].sizeOrgWidth;
			m_num[1].sizeHeight				= m_num[1].sizeOrgHeight;
			m_num[1].visible 				= true;
			
			// For combo 27, m_num[0] shows frame 7 and m_num[1] shows frame 2. A combo below 10
			// hides the tens sprite, and a combo above 99 shows only its last two digits.
			m_num[0].texAnimNo              = (combo/1)%10;
			m_num[1].texAnimNo              = (combo/10)%10;
			m_num[0].alpha                  = 1.0f;
			m_num[1].alpha                  = 1.0f;
			
			if (combo < 10)
			{
				m_num[1].visible			= false;
			}
			
			// The five rate sprites sit 20 units apart, starting at posX and 30 units below it.
			// All are hidden when magnification is 0 or less.
			for (int i=0; i<m_damageRateNum.Length; i++)
			{
				m_damageRateNum[i].posX			= posX + 20*i;
				m_damageRateNum[i].posY			= posY + 30;
				m_damageRateNum[i].visible 		= true;
				m_damageRateNum[i].sizeWidth	= m_damageRateNum[i].sizeOrgWidth;
				m_damageRateNum[i].sizeHeight	= m_damageRateNum[i].sizeOrgHeight;
				m_damageRateNum[i].alpha		= 1.0f;
				m_damageRateNum[i].texAnimNo	= 0;
				SceneBattle.AddObject(m_damageRateNum[i]);
				if (magnification <= 0.0f)
				{
					m_damageRateNum[i].visible	= false;
				}
			}
			// These frames are overwritten straight away by _setMagnification.
			m_damageRateNum[0].texAnimNo	= 10;
			m_damageRateNum[1].texAnimNo	= 1;
			m_damageRateNum[2].texAnimNo	= 11;
			m_damageRateNum[3].texAnimNo	= 2;
			m_damageRateNum[4].texAnimNo	= 5;
			
			_setMagnification();
			
			// The label is placed 50 right of the ones digit; during the fade it is moved to
			// follow that digit's width.
			m_combo.posX					= posX + 50;
			m_combo.posY					= posY;
			m_combo.sizeWidth				= m_combo.sizeOrgWidth;
			m_combo.sizeHeight				= m_combo.sizeOrgHeight;
			m_combo.visible					= true;
			m_combo.alpha					= 1.0f;
			
			m_isActive						= true;
			
			// The colour cycle starts at full red with state 0 and next state 1, so the first
			// update starts a blend toward state 1's colour.
			m_sizeRate						= 1.0f;
			m_alpha 						= 1.0f;	
			m_colorState					= 0;
			m_colorStateNext				= 1;
			m_r = 1.0f;
			m_g = 0.0f;
			m_b = 0.0f;
			m_toR							= 0.0f;
			m_toG							= 0.0f;
			m_toB							= 0.0f;
			m_fromR							= 0.0f;
			m_fromG							= 0.0f;
			m_fromB							= 0.0f;
			m_frametime						= 0.0f;	
		}
		
		/// <summary>
		/// 倍率のアニメ設定
		/// </summary>
		private void _setMagnification()
		{
			// Frames 10 and 11 are fixed glyphs placed among the digits. For rate 250 the frames
			// are 10, 2, 11, 5, 0. From 1000 up, glyph 11 moves one slot right and the ones digit
			// is dropped: 1234 gives 10, 1, 2, 11, 3. Above 9999 only the thousands digit is kept,
			// because of the %10.
			int		rate = magnification;
			m_damageRateNum[0].texAnimNo	= 10;
			m_damageRateNum[1].texAnimNo	= (rate/100)%10;
			m_damageRateNum[2].texAnimNo	= 11;
			m_damageRateNum[3].texAnimNo	= (rate/10)%10;
			m_damageRateNum[4].texAnimNo	= (rate/1)%10;
			if (rate >= 1000)	// 1000以上は表示を変える
			{
				m_damageRateNum[0].texAnimNo	= 10;
				m_damageRateNum[1].texAnimNo	= (rate/1000)%10;
				m_damageRateNum[2].texAnimNo	= (rate/100)%10;
				m_damageRateNum[3].texAnimNo	= 11;
				m_damageRateNum[4].texAnimNo	= (rate/10)%10;
			}
		}
		/// <summary>
		/// Halves brightness: a channel of 255 becomes 0.5, so every target is at most 0.5, while
		/// the starting colour is full red.
		/// </summary>
		private void _setToColor(float r, float g, float b)
		{
			// 色を暗く設定
			m_toR = r / 255.0f / 2.0f;
			m_toG = g / 255.0f / 2.0f;
			m_toB = b / 255.0f / 2.0f;
		}
		
		// 更新.
		public override void update()
		{
			base.update();
			if (m_num != null)
			{
				// The tint from the previous update is applied before the new colour is computed,
				// so sprites lag the blend by one update.
				m_num[0].SetColor(m_r,m_g,m_b);
				m_num[1].SetColor(m_r,m_g,m_b);
				for (int i=0; i<m_damageRateNum.Length; i++)
				{
					m_damageRateNum[i].SetColor(m_r,m_g,m_b);
				}
				if (m_combo != null)
				{
					m_combo.SetColor(m_r,m_g,m_b);
				}
				
				bool change = false;
				if (m_colorState != m_colorStateNext)
				{
					m_colorState = m_colorStateNext;
					change = true;
				}
				if (change)
				{
					m_frametime = 0.0f;
					m_fromR	= m_r;
					m_fromG	= m_g;
					m_fromB	= m_b;
					// The cycle has seven targets, and states 3 and 5 share the same colour.
					switch(m_colorState)
					{
					case 0: 
						_setToColor(255,0,0);
						break;
					case 1: 
						_setToColor(255,128,90);
						break;
					case 2: 
						_setToColor(255,255,0);
						break;
					case 3: 
						_setToColor(0,255,0);
						break;
					case 4: 
						_setToColor(0,255,255);
						break;
					case 5: 
						_setToColor(0,255,0);
						break;
					case 6: 
						_setToColor(255,0,255);
						break;
					}
				}
				
				// Linear blend that reaches the target when m_frametime reaches 7. With deltaframe
				// 1, frames 0 through 7 span eight updates, and the next state is queued on the
				// update where the blend completes.
				m_r = m_fromR + (m_toR - m_fromR) / 7.0f * m_frametime;
				m_g = m_fromG + (m_toG - m_fromG) / 7.0f * m_frametime;
				m_b = m_fromB + (m_toB - m_fromB) / 7.0f * m_frametime;
				if (m_frametime >= 7.0f)
				{
					m_colorStateNext++;
					if (m_colorStateNext > 6)
					{
						m_colorStateNext = 0;
					}
				}
				m_frametime += GmDefine.deltaframe;
				
				
				// Deactivation checks only the two digits and the label; the rate sprites are
				// hidden in the same step below, so they always go together.
				if (!m_num[0].visible
					&& !m_num[1].visible
					&& !m_combo.visible)
				{
					active			= false;
				}
				// Sizes are multiplied by a rate that rises 0.01 per update, so growth compounds.
				// Alpha falls 0.075 from 1.0: after 13 fading updates it is 0.025, and the 14th
				// takes it to -0.05, which hides everything. The next update then clears active.
				if (!m_isActive)
				{
					foreach (var n in m_num)
					{
						n.sizeWidth		*= m_sizeRate;
						n.sizeHeight	*= m_sizeRate;
						n.alpha			=  m_alpha;
					}
					foreach (var n in m_damageRateNum)
					{
						n.sizeWidth		*= m_sizeRate;
						n.sizeHeight	*= m_sizeRate;
						n.alpha			=  m_alpha;
					}
					m_combo.alpha		=  m_alpha;
					m_combo.sizeWidth	*= m_sizeRate;
					m_combo.sizeHeight	*= m_sizeRate;
					// The label tracks the ones digit's growing width plus a gap of 30.
					m_combo.posX		= m_num[0].posX + m_num[0].sizeWidth+30;
					
					m_sizeRate			+= 0.01f;
					m_alpha 			-= 0.075f;
					if (m_alpha < 0.0f)	// 一定まで透明値がいったら非表示
					{
						m_num[0].visible		= false;
						m_num[1].visible		= false;
						m_combo.visible			= false;
						foreach (var n in m_damageRateNum)
						{
							n.visible		= false;
						}
					}
				}
			}
		}
		// 終了処理.
		public override void finalize()
		{
			// Sprites are removed from the scene but kept, and the scene object is deactivated;
			// release frees the sprites.
			base.finalize();
			if (m_num!=null){
				SceneBattle.RemoveObject(m_num[0]);
				SceneBattle.RemoveObject(m_num[1]);
			}
			if (m_damageRateNum!=null){
				for (int i=0; i<m_damageRateNum.Length; i++)
				{
					SceneBattle.RemoveObject(m_damageRateNum[i]);
				}
			}
			if (m_combo!=null){
				SceneBattle.RemoveObject(m_combo);
			}
			if (m_pref!=null){
				m_pref.SetActiveRecursively(false);
			}
		}
		public override void release()
		{
			base.release();
			if (m_num!=null)
			{
				m_num[0].Release();
				m_num[1].Release();
			}
			if (m_damageRateNum!=null)
			{
				for (int i=0; i<m_damageRateNum.Length; i++)
				{
					m_damageRateNum[i].Release();
				}
			}
			if (m_combo!=null)
			{
				m_combo.Release();
			}
		}
		// カードが消えた際に通達される
		public void notifyDestroy()
		{
			m_isActive		= false;
			UnityEngine.Debug.Log("combo:" + combo);
			switch(combo)
			{
			case 0: BattleEffectTask.PlaySE(BattleEffectTask.SEID.num_rollup);	break;
			case 1: BattleEffectTask.PlaySE(BattleEffectTask.SEID.num_rollup);	break;
			case 2: BattleEffectTask.PlaySE(BattleEffectTask.SEID.num_rollup);	break;
			case 3: BattleEffectTask.PlaySE(BattleEffectTask.SEID.num_rollup);	break;
			default: 
				BattleEffectTask.PlaySE(BattleEffectTask.SEID.num_rollup);	
				break;
			}
		}
	}
}
