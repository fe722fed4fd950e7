/*
 * Plays a one-shot finishing-attack cut-in for one card. The constructor builds a full-screen
 * layout holding a background, two streak sprites and the card art with its overlay, then
 * registers it with the battle scene. Each update call advances a five-phase state machine: the
 * band opens vertically, the card slides in, creeps, and slides off right, then the band closes
 * and m_animEnd turns true. The caller polls m_animEnd and then calls releas; update must not run
 * after that, because it writes to the released sprites.
 */
using UnityEngine;
using GameScene;
using WelteNix;
using BattleSystem;

public class BattleFinalAttack
{
	private GmObjSprite m_leaderCard;
	private GmObjSprite m_leaderCardF;
	private GmObjSprite m_leaderCardBg;
	private GmObjSprite m_leaderLight1;
	private GmObjSprite m_leaderLight2;

	private int m_cardId;
	/// <summary>
	/// Shared x of the card and its overlay; every phase from CARD_IN on moves both together.
	/// </summary>
	private float m_posX;
	/// <summary>
	/// Scroll positions of the two streaks, starting 640 apart and wrapped independently in update.
	/// </summary>
	private float m_lightPosX1;
	private float m_lightPosX2;

	private ANIM_CHANGE animFlag;

	/// <summary>
	/// Vertical scale shared by the background and both streaks; 0 keeps the band collapsed and 1
	/// opens it fully.
	/// </summary>
	private float m_scaleY;

	/// <summary>
	/// Distance past x 640 that the card travels in CARD_OUT, so the exit phase ends at 1040.
	/// </summary>
	private float width;

	private bool m_sePlay;

	private GmObjLayout m_lyt;

	private GmObjDraw.LAYER m_layer = GmObjDraw.LAYER.USER_07;

	public enum ANIM_CHANGE{
		ANIM_START,
		ANIM_CARD_IN,
		ANIM_STOP,
		ANIM_CARD_OUT,
		ANIM_END
	}

	public bool m_animEnd {
		get;
		set;
	}

	public BattleFinalAttack(int cardId)
	{
		m_cardId = cardId;
		animFlag = ANIM_CHANGE.ANIM_START;
		m_animEnd = false;
		width = 400.0f;

		m_sePlay = false;

		string path;
		string customizeFilePath;
		string assetBundlePath;

		// Fills the base art path and its asset bundle for the card sprite, and the customized
		// overlay path for the overlay sprite.
		DeckLayout.LayoutDeckCard.getCardAssetPath(m_cardId,out path, out assetBundlePath, out customizeFilePath);

		m_lyt = new GmObjLayout( "battle_final", m_layer, 0f, 0f, GmDefine.SCR_W, GmDefine.SCR_H );

		m_leaderCardBg = new GmObjSprite ("leaderCardBg", "Graphic/Png/battle/effect/final_attack_bg", null, 0, m_layer, 10, 0.0f, 0.0f, 0.0f, 0.0f, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1.0f, true, 0.0f, 0.0f, false, false);
		m_leaderLight1 = new GmObjSprite ("m_leaderLight1", "Graphic/Png/battle/effect/spdsen", null, 0, m_layer, 11, 0.0f, 0.0f, 0.0f, 0.0f, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1.0f, true, 0.0f, 0.0f, false, false);
		m_leaderLight2 = new GmObjSprite ("m_leaderLight2", "Graphic/Png/battle/effect/spdsen", null, 0, m_layer, 12, 0.0f, 0.0f, 0.0f, 0.0f, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1.0f, true, 0.0f, 0.0f, false, false);
		m_leaderCard = new GmObjSprite ("leaderCard", path, assetBundlePath, 0, m_layer, 13, 0.0f, 0.0f, 0.0f, 0.0f, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1.0f, true, 0.0f, 0.0f, false, false);
		m_leaderCardF = new GmObjSprite ("leaderCardF",customizeFilePath , null, 0, m_layer, 14, 0.0f, 0.0f, 0.0f, 0.0f, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1.0f, true, 0.0f, 0.0f, false, false);

		m_lyt.AddObject( m_leaderCardBg );
		m_lyt.AddObject( m_leaderLight1 );
		m_lyt.AddObject( m_leaderLight2 );
		m_lyt.AddObject( m_leaderCard );
		m_lyt.AddObject( m_leaderCardF );

		m_leaderCardBg.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
		m_leaderLight1.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
		m_leaderLight2.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
		m_leaderCard.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
		m_leaderCardF.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;

		m_scaleY = 0;

		m_leaderCardBg.scaleX = 1.0f ;
		m_leaderCardBg.scaleY = m_scaleY;

		m_leaderLight1.scaleX = 1.0f ;
		m_leaderLight1.scaleY = m_scaleY;

		m_leaderLight2.scaleX = 1.0f ;
		m_leaderLight2.scaleY = m_scaleY;

		m_posX = -100;
		m_lightPosX1 = 320;
		m_lightPosX2 = - 320;

		m_leaderCardBg.posX = 320;
		m_leaderCardBg.posY = 200;
		m_leaderLight1.posX = m_lightPosX1;
		m_leaderLight1.posY = 200;
		m_leaderLight2.posX = m_lightPosX2;
		m_leaderLight2.posY = 200;
		m_leaderCard.posX = m_posX;
		m_leaderCard.posY = 200;
		m_leaderCardF.posX = m_posX;
		m_leaderCardF.posY = 200;

		m_leaderCardBg.visible = true;
		m_leaderCardBg.setActive(true);
		m_leaderLight1.visible = true;
		m_leaderLight1.setActive(true);
		m_leaderLight2.visible = true;
		m_leaderLight2.setActive(true);
		m_leaderCard.visible = true;
		m_leaderCardF.setActive(true);
		m_leaderCard.visible = true;
		m_leaderCardF.setActive(true);

		SceneBattle.AddObject( m_lyt );

	}

	public void update()
	{
		// Opening: scaleY goes 0, 0.5, 1.0, so the band opens over two calls, and the sound effect
		// plays once, on the first call.
		if (animFlag == ANIM_CHANGE.ANIM_START)
		{
			if (!m_sePlay) 
			{
				BattleEffectTask.PlaySE(BattleEffectTask.SEID.TODOME);
				m_sePlay = true;
			}

			m_scaleY += 0.5f;
			if (m_scaleY >= 1.0f) 
			{
				m_scaleY = 1.0f;
				animFlag = ANIM_CHANGE.ANIM_CARD_IN;
			}

			m_leaderCardBg.scaleY = m_scaleY;
			m_leaderLight1.scaleY = m_scaleY;
			m_leaderLight2.scaleY = m_scaleY;

		}
		else if (animFlag == ANIM_CHANGE.ANIM_CARD_IN)
		{
			// Fast slide-in: x goes -100, 100, 300 and is clamped at 300, taking two calls.
			m_posX += 200;

			if (m_posX >= 300) 
			{
				m_posX = 300;
				animFlag = ANIM_CHANGE.ANIM_STOP;
			}

			m_leaderCard.posX = m_posX;
			m_leaderCardF.posX = m_posX;
		}
		else if (animFlag == ANIM_CHANGE.ANIM_STOP)
		{
			// Slow creep of one unit per call, from 300 to 320, taking about 20 calls.
			m_posX ++;

			if (m_posX >= 320) 
			{
				m_posX = 320;
				animFlag = ANIM_CHANGE.ANIM_CARD_OUT;
			}

			m_leaderCard.posX = m_posX;
			m_leaderCardF.posX = m_posX;
		}
		else if (animFlag == ANIM_CHANGE.ANIM_CARD_OUT)
		{
			// Exit: x goes 520, 720, 920, then 1120 is clamped to 1040, taking four calls.
			m_posX += 200;

			if (m_posX >= 640 + width) 
			{
				m_posX = 640 + width;
				animFlag = ANIM_CHANGE.ANIM_END;
			}

			m_leaderCard.posX = m_posX;
			m_leaderCardF.posX = m_posX;
		}
		else
		{
			// Closing: scaleY goes 1, 0.5, 0, then m_animEnd is set. Later calls stay in this
			// branch with scaleY clamped at 0, so m_animEnd remains true.
			m_scaleY -= 0.5f;
			if (m_scaleY <= 0.0f) 
			{
				m_scaleY = 0.0f;
				m_animEnd = true;
			}

			m_leaderCardBg.scaleY = m_scaleY;
			m_leaderLight1.scaleY = m_scaleY;
			m_leaderLight2.scaleY = m_scaleY;
		}

		// Streaks move 100 per call in every phase and jump back to -320 on reaching 960. For
		// example, light1 goes 320 … 920, then 1020 wraps to -320.
		m_lightPosX1 += 100;
		m_lightPosX2 += 100;

		if (m_lightPosX1 >= 960) {
			m_lightPosX1 = -320;
		}
		if (m_lightPosX2 >= 960) {
			m_lightPosX2 = -320;
		}

		m_leaderLight1.posX = m_lightPosX1;
		m_leaderLight2.posX = m_lightPosX2;
	}

	public void releas()
	{
		// The layout leaves the scene before its sprites are released. The fields are nulled
		// afterwards, so a later update or a second releas dereferences null.
		SceneBattle.ReleaseObject( m_lyt );

		m_leaderCard.OnRelease();
		m_leaderCardF.OnRelease();
		m_leaderCardBg.OnRelease();
		m_leaderLight1.OnRelease();
		m_leaderLight2.OnRelease();

		m_leaderCard = null;
		m_leaderCardF = null;
		m_leaderCardBg = null;
		m_leaderLight1 = null;
		m_leaderLight2 = null;
	}
}
