/*
 * Extends the card icon with battle flags and a DamageRate display attached to the same parent
 * layout. Each OnUpdate runs the base update, then feeds the stored multiplier, position and
 * visibility into the DamageRate and advances its animation. Leader and support icons swap in a
 * separately loaded frame texture once its load callback has filled the cached material and
 * texture.
 */
using UnityEngine;
using WelteNix;

namespace Common
{
	public class LayoutBatCardIcon: LayoutCardIcon
	{
		public LayoutBatCardIcon(GmObjLayout lyt)
			:base(lyt)
		{
			this.column = 0;
			this.isLeader = false;
			this.isSupport = false;
			m_isLoadFirst = true;
			m_material = null;
			m_tex = null;
			
			// Built on the parent layout, not the icon's own, so setPos places it from this icon's
			// coordinates on every update.
			m_damageRate = new DamageRate(lyt);
			m_damageRateValue = 0;
			m_animEnd = false;
		}


		public int column
		{
			get;
			set;
		}
		
		public bool isLeader
		{
			get;
			set;
		}
		
		public bool isSupport
		{
			get;
			set;
		}

		public void setDamageRate(float damageRate)
		{
			m_damageRateValue = damageRate;
		}

		private void OnLoadEnded(Material material, Texture2D texture)
		{
			m_tex = texture;
			m_material = material;
		}
		
		protected override void _textureUpdate()
		{
			CardTexInfo info = DeckCardIconPool.Instance.getTexInfo(m_cardid);
			
			if(isLeader){
				Material frmMaterial = m_material;
				Texture2D frmTexture = m_tex;
				// Only the first leader or support update requests the frame, for example
				// ..._003_l for attribute 3. The flag is shared, so a later switch between the two
				// roles keeps the frame first requested.
				if(m_isLoadFirst)
				{
					
					string path = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:000}_l", attribute);
					GmObjSprite.LoadTexture(path, null, new System.Action<Material, Texture2D>(OnLoadEnded));
					m_isLoadFirst = false;
				}
				// Until OnLoadEnded has run, the pool's frame for the card is shown instead.
				if(frmTexture == null){
					frmTexture = info.frame_texture;
				}
				if(frmMaterial == null){
					frmMaterial = info.frame_material;
				}
				setIconTexture(info.icon_texture, info.icon_material);
				
				setFrameTexture(frmTexture, frmMaterial);
				
			}
			else if(isSupport){
				Material frmMaterial = m_material;
				Texture2D frmTexture = m_tex;
				
				if(m_isLoadFirst)
				{
					
					string path = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:000}_f", attribute);
					GmObjSprite.LoadTexture(path, null, new System.Action<Material, Texture2D>(OnLoadEnded));
					m_isLoadFirst = false;
				}
				if(frmTexture == null){
					frmTexture = info.frame_texture;
				}
				if(frmMaterial == null){
					frmMaterial = info.frame_material;
				}
				
				setIconTexture(info.icon_texture, info.icon_material);
				
				setFrameTexture(frmTexture, frmMaterial);
			}
			else{
				setIconTexture(info.icon_texture, info.icon_material);
				
				setFrameTexture(info.frame_texture, info.frame_material);
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			
			bool isVisible = true;
			// Card ids of zero or below hide the multiplier.
			if(this.cardid <= 0){
				isVisible = false;
			}

			m_damageRate.setVisible(isVisible);
			// Pushed every frame, so a value from setDamageRate shows on the next update.
			m_damageRate.setValue(m_damageRateValue);
			m_damageRate.setPos(posX + 17, posY + 110);	// ｱｲｺﾝの左下に表示させる
			m_damageRate.update();
		}

		public bool GetAnimEnd()
		{
			return m_animEnd;
		}

		public void ResetAnimEnd()
		{
			m_animEnd = false;
		}

		public void DamageRateEffectInit()
		{
			m_damageRate.effectInit();
		}

		public void DamageRateEffectDestroy()
		{
			m_damageRate.effectDestroy();
			// Set as soon as the fade starts, not when it finishes.
			m_animEnd = true;
		}



		private bool m_isLoadFirst;
		private Material m_material;
		private Texture2D m_tex;
		
		private DamageRate m_damageRate;			// ダメージ倍率のアイコン
		private float m_damageRateValue;

		private bool m_animEnd;						// 消滅アニメーション終了
		
	}
}
