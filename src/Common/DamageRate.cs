/*
 * Draws a card's damage multiplier as five sprite digits on their own layout and cycles their tint
 * through seven target colors. The owner calls setValue, setPos and setVisible, then update once
 * per frame. update shows or hides the layout, advances the color fade and rewrites three digit
 * glyphs from the stored value. effectInit restores sprite size and alpha, and effectDestroy
 * starts a coroutine that grows and fades the digits over about fifteen frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelteNix;

namespace Common
{
	public class DamageRate
	{
		private GmObjLayout m_lytParent;		// 親レイアウトオブジェクト
		private GmObjLayout m_lyt;				// 自身のレイアウトオブジェクト
		private GmObjSprite[] m_damageRateNum;	// ダメージ倍率表示

		/// <summary>
		/// Multiplier times 100, truncated toward zero; only its last three decimal digits are
		/// drawn.
		/// </summary>
		private int		m_damageRateValue;		// ダメージ倍率の値

		/// <summary>
		/// Current tint. update applies it to the sprites before interpolating, so each frame shows
		/// the color computed on the previous frame.
		/// </summary>
		private float m_r;
		private float m_g = 0;
		private float m_b = 0;
		
		private float m_toR;
		private float m_toG;
		private float m_toB;
		
		private float m_fromR;
		private float m_fromG;
		private float m_fromB;
		
		/// <summary>
		/// Index 0-6 of the color target. m_colorStateNext differs from it for one update whenever
		/// a new leg of the fade must start.
		/// </summary>
		private int m_colorState = 0;
		private int m_colorStateNext;
		/// <summary>
		/// Frames into the current fade leg. The leg reaches its target at 5 and the next leg
		/// starts on the following update, so each color takes six updates.
		/// </summary>
		private float m_frametime = 0;

		private bool m_visible;

		public DamageRate(GmObjLayout lytParent)
		{
			// With a null parent every field keeps its default and no layout or sprites are
			// created.
			if (lytParent == null) return;
			
			m_lytParent = lytParent;	// 親レイアウトセット
			
			m_lyt = new GmObjLayout("DamageRate",lytParent.layer,0,0,GmDefine.SCR_W,GmDefine.SCR_H);

			// ダメージ倍率表示の準備
			m_damageRateNum = new GmObjSprite[]{
				new GmObjSprite("damageRate_10000", "Graphic/Prefab/font/num_018", null, 0, GmObjDraw.LAYER.USER_02, 10, 0, 0, 0, 0, GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.6f),
				new GmObjSprite("damageRate_01000", "Graphic/Prefab/font/num_018", null, 0, GmObjDraw.LAYER.USER_02, 10, 0, 0, 0, 0, GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.6f),	// [2] 表示100の位
				new GmObjSprite("damageRate_00100", "Graphic/Prefab/font/num_018", null, 0, GmObjDraw.LAYER.USER_02, 10, 0, 0, 0, 0, GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.6f),
				new GmObjSprite("damageRate_00010", "Graphic/Prefab/font/num_018", null, 0, GmObjDraw.LAYER.USER_02, 10, 0, 0, 0, 0, GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.6f),	// [4] 表示10の位
				new GmObjSprite("damageRate_00001", "Graphic/Prefab/font/num_018", null, 0, GmObjDraw.LAYER.USER_02, 10, 0, 0, 0, 0, GmObjDraw.ANCHOR.TEXTURE_OFFSET, 0.6f),	// [5] 表示1の位
			};
			
			for (int i = 0; i < m_damageRateNum.Length; i++) {
				m_damageRateNum[i].posX = 0 + i * 15;
				m_damageRateNum[i].pri = 50;
				m_lyt.AddObject(m_damageRateNum[i]);
			}
			
			// Slots 0 and 2 keep the fixed glyphs 10 and 11; only slots 1, 3 and 4 change, in
			// _setTexNo.
			m_damageRateNum[0].texAnimNo = 10;
			m_damageRateNum[1].texAnimNo = 0;
			m_damageRateNum[2].texAnimNo = 11;
			m_damageRateNum[3].texAnimNo = 0;
			m_damageRateNum[4].texAnimNo = 0;
			
			m_lytParent.AddObject(m_lyt);
			
			// アニメーションの初期化
			m_colorState = 0;
			// Next differs from current, so the first update starts a fade from full red (1,0,0)
			// toward the state-1 color.
			m_colorStateNext = 1;
			m_r = 1;
			m_g = 0;
			m_b = 0;
			m_toR = 0;
			m_toG = 0;
			m_toB = 0;
			m_fromR = 0;
			m_fromG = 0;
			m_fromB = 0;
			m_frametime = 0;
			m_visible = true;

			// Called after all sprites are added so that they are included.
			m_lyt.SetLayerChildAll(m_lytParent.layer);
		}

		public void setVisible(bool visible)
		{
			m_visible = visible;
		}

		/**
		 * ダメージ倍率をセットする
		 */
		public void setValue(float damageRate)
		{
			// Example: 1.5 becomes 150 and displays 1, 5, 0; 12.5 becomes 1250, the thousands
			// digit is dropped and 2, 5, 0 is shown.
			m_damageRateValue = (int)(damageRate * 100);
		}

		/**
		 * ダメージ倍率表示のオフセットを設定する(Anchor中央固定)
		 */
		public void setPos(float x, float y)
		{
			m_lyt.posX = x;
			m_lyt.posY = y;
		}

		/**
		 * ダメージ倍率表示の更新
		 */
		public void update()
		{
			//画面に表示する
			m_lyt.visible = true;
			// The caller's flag is checked first and returns early, so the color cycle pauses
			// while hidden this way.
			if (!m_visible){
				m_lyt.visible = false;
				return;
			}
			//ダメージ倍率が無い
			if(m_damageRateValue <= 0){
				// There is no return here, so colors and digits keep updating while the layout is
				// hidden.
				m_lyt.visible = false;
			}
			
			bool isChange = false;
			if(m_colorState != m_colorStateNext){
				m_colorState = m_colorStateNext;
				isChange = true;
			}
			
			for(int i=0; i<m_damageRateNum.Length; i++){
				m_damageRateNum[i].SetColor(m_r,m_g,m_b);
			}
			
			if(isChange){
				m_frametime = 0;
				m_fromR = m_r;
				m_fromG = m_g;
				m_fromB = m_b;
				
				switch(m_colorState){
				case 0:_setToColor(255.0f,0.0f,0.0f);break;
				case 1:_setToColor(255.0f,128.0f,90.0f);break;
				case 2:_setToColor(255.0f,255.0f,0.0f);break;
				case 3:_setToColor(0.0f,255.0f,0.0f);break;
				case 4:_setToColor(0.0f,255.0f,255.0f);break;
				case 5:_setToColor(0.0f,255.0f,0.0f);break;
				case 6:_setToColor(255.0f,0.0f,255.0f);break;
				}
			}
			
			// Linear step of one fifth of the distance per frame. Example, leg to state 1 from
			// red: r goes 1.0, 0.9, 0.8 ... 0.5 as frametime runs 0 to 5.
			m_r = m_fromR + (m_toR - m_fromR)/5.0f * m_frametime;
			m_g = m_fromG + (m_toG - m_fromG)/5.0f * m_frametime;
			m_b = m_fromB + (m_toB - m_fromB)/5.0f * m_frametime;
			
			// Queues the next state; it takes effect on the next update, wrapping from 6 back to
			// 0.
			if(m_frametime >= 5){
				m_colorStateNext ++;
				if(m_colorStateNext >= 7){
					m_colorStateNext = 0;
				}
			}
			
			m_frametime ++;
			
			_setTexNo(m_damageRateValue);
		}
		
		/**
		 * 登場エフェクトの初期化
		 */
		public void effectInit()
		{
			// Undoes the growth and fade applied by destroy, restoring original size and full
			// opacity.
			foreach( GmObjSprite spr in m_damageRateNum ){
				spr.sizeWidth = spr.sizeOrgWidth;
				spr.sizeHeight = spr.sizeOrgHeight;
				spr.alpha = 1.0f;
			}
		}
		/**
		 * 退場エフェクトの初期化
		 */
		public void effectDestroy()
		{
			// The coroutine is hosted by GmMain.gGmMain and this call returns at once; the fade
			// runs over later frames.
			GmMain.gGmMain.StartCoroutine(destroy());
		}
		/**
		 * 退場:アニメーション
		 */
		private IEnumerator destroy()
		{
			bool isActive = true; 
			float m_sizeRate = 1.0f;
			float m_alpha = 1.0f;
			
			while (isActive){
				foreach( GmObjSprite spr in m_damageRateNum ){
					// The factor starts at 1.0 and grows by 0.01 each frame and is multiplied in
					// every time, so after three frames the size is 1.00 x 1.01 x 1.02 of its
					// start.
					spr.sizeWidth *= m_sizeRate;
					spr.sizeHeight *= m_sizeRate;
					
					spr.alpha = m_alpha;
				}
				
				// Alpha is tested after it is applied, so the loop runs 15 times: 1.0, 0.925 ...
				// down to about -0.05 on the last pass.
				if(m_alpha < 0.0f){
					isActive = false;
				}
				
				m_sizeRate += 0.01f;
				m_alpha -= 0.075f;
				
				yield return 0;
			}

		}


		private void _setTexNo(int value)
		{
			// Hundreds, tens and ones of the scaled value; for example 125 gives 1, 2, 5.
			m_damageRateNum[1].texAnimNo =  value/100%10;
			m_damageRateNum[3].texAnimNo = value/10%10;
			m_damageRateNum[4].texAnimNo = value%10;
		}



		private void _setToColor(float r,float g, float b)
		{
			// Maps 0-255 to 0-0.5, so even a full channel reaches only half intensity; 128 becomes
			// about 0.25.
			m_toR = r/255.0f/2.0f;
			m_toG = g/255.0f/2.0f;
			m_toB = b/255.0f/2.0f;
		}
		
	}
}
