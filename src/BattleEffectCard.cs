/// <summary>
/// Shows one card as a cut-in. The constructor resolves the card's textures, builds a layout
/// holding the card sprite, its frame and a white frame overlay, places them at one of six slots
/// chosen by the static m_number, and adds the layout to the battle scene. After a delay of m_delay
/// * 3 update calls, update grows the sprites' vertical scale from 0 to 0.7 while the white overlay
/// fades out. It then holds for 40 calls, shrinks the card back and sets m_animEnd. releas removes
/// the layout and frees the sprites.
/// </summary>
public class BattleEffectCard
{
    public enum ANIM_CHANGE{
        ANIM_START,
        ANIM_STOP,
        ANIM_END,
    }

    /// <summary>
    /// Read by the constructor as slot index, draw offset and start delay. It is static, so its
    /// value at construction time decides all three for that card; nothing in this class changes
    /// it.
    /// </summary>
    public static int m_number = 0;
    private int m_cardId;
    private WelteNix.GmObjSprite m_dstCard;
    private WelteNix.GmObjSprite m_dstCardF;
    private WelteNix.GmObjSprite m_dstCardFW;
    private float scaleY = 0.0f;
    private float endAnimFrame = 0.0f;
    private ANIM_CHANGE animFlag = ANIM_CHANGE.ANIM_START;

    private float m_delay = 0.0f;
    /// <summary>
    /// Update calls counted so far; it is clamped at m_delay * 3 once reached, so it stops growing.
    /// </summary>
    private float m_count = 0;
    /// <summary>
    /// Alpha of the white frame overlay only. It runs opposite to the scale: 1 while the card is
    /// flat, 0 when it is fully open.
    /// </summary>
    private float m_alpha = 1.0f;
    public bool m_animEnd { get; set; }
    /// <summary>
    /// Makes the cut-in sound play once, on the first call that animates.
    /// </summary>
    private bool m_sePlay = false;

    private WelteNix.GmObjLayout m_lyt = null;
    private WelteNix.GmObjDraw.LAYER m_layer = WelteNix.GmObjDraw.LAYER.SYS_FRONT;

    public BattleEffectCard(int cardId)
    {
        m_cardId = cardId;
        m_sePlay = false;
        m_animEnd = false;
        scaleY = 0.0f;
        endAnimFrame = 0;
        animFlag = ANIM_CHANGE.ANIM_START;
        // Copies m_number, so a card built with m_number 2 waits 6 update calls before animating.
        m_delay = m_number;
        m_count = 0;
        m_alpha = 1.0f;
        string path = string.Empty;
        string subStrTex = string.Empty;
        string subStrTexF = string.Empty;
        DeckLayout.LayoutDeckCard.getCardAssetPath(m_cardId, out path, out subStrTex, out subStrTexF);
        m_lyt = new WelteNix.GmObjLayout("battle_card", m_layer, 0, 0,
                                                                WelteNix.GmDefine.SCR_W, WelteNix.GmDefine.SCR_H);
        // The last argument rises by one per sprite (card, frame, white frame) and is offset by
        // m_number, keeping each card's three sprites in a fixed order.
        m_dstCard = new WelteNix.GmObjSprite("dstCard", path, subStrTex, 0, m_layer, 10+m_number);
        m_dstCardF = new WelteNix.GmObjSprite("dstCardF", subStrTexF, (string)null, 0, m_layer, 11+m_number);
		m_dstCardFW = new WelteNix.GmObjSprite("dstCardFW", "Graphic/Png/card/frame_w100", (string)null, 0, m_layer, 12+m_number);
        m_lyt.AddObject(m_dstCard);
        m_lyt.AddObject(m_dstCardF);
		m_lyt.AddObject(m_dstCardFW);
        m_dstCard.scaleType = WelteNix.GmObjSprite.SCALE_TYPE.FIT_XY;
        m_dstCardF.scaleType = WelteNix.GmObjSprite.SCALE_TYPE.FIT_XY;
		m_dstCardFW.scaleType = WelteNix.GmObjSprite.SCALE_TYPE.FIT_XY;
        m_dstCard.scaleX = 0.7f;
        // Vertical scale starts at 0, so the card is not seen until update opens it.
        m_dstCard.scaleY =  0.0f;
        m_dstCardF.scaleX = 0.7f;
        m_dstCardF.scaleY = 0.0f;
        m_dstCardFW.scaleX = 0.7f;
        m_dstCardFW.scaleY = 0.0f;
        m_dstCardFW.alpha = m_alpha;

        // Slots 0 to 5 sit in two columns (x 150/170 and 465/485) at y 600, 745 and 890. Any other
        // m_number leaves the positions unset here.
        switch (m_number)
        {
            case 0:
                m_dstCard.posX = 170;
                m_dstCard.posY = 600;

                m_dstCardF.posX = 170;
                m_dstCardF.posY = 600;

                m_dstCardFW.posX = 170;
                m_dstCardFW.posY = 600;
                break;
            case 1:
                m_dstCard.posX = 465;
                m_dstCard.posY = 745;

                m_dstCardF.posX = 465;
                m_dstCardF.posY = 745;

                m_dstCardFW.posX = 465;
                m_dstCardFW.posY = 745;
                break;
            case 2:
                m_dstCard.posX = 170;
                m_dstCard.posY = 890;

                m_dstCardF.posX = 170;
                m_dstCardF.posY = 890;

                m_dstCardFW.posX = 170;
                m_dstCardFW.posY = 890;
                break;
            case 3:
                m_dstCard.posX = 485;
                m_dstCard.posY = 600;

                m_dstCardF.posX = 485;
                m_dstCardF.posY = 600;

                m_dstCardFW.posX = 485;
                m_dstCardFW.posY = 600;
                break;
            case 4:
                m_dstCard.posX = 150;
                m_dstCard.posY = 745;

                m_dstCardF.posX = 150;
                m_dstCardF.posY = 745;

                m_dstCardFW.posX = 150;
                m_dstCardFW.posY = 745;
                break;
            case 5:
                m_dstCard.posX = 485;
                m_dstCard.posY = 890;

                m_dstCardF.posX = 485;
                m_dstCardF.posY = 890;

                m_dstCardFW.posX = 485;
                m_dstCardFW.posY = 890;
                break;
        }
        
        m_dstCard.visible = true;
        m_dstCard.setActive(true);
        m_dstCardF.visible = true;
        m_dstCardF.setActive(true);
        m_dstCardFW.visible = true;
        m_dstCardFW.setActive(true);
        GameScene.SceneBattle.AddObject(m_lyt);
    }

    public void update(){
        this.m_count++;
        if (this.m_count >= m_delay * 3)
        {
            this.m_count = m_delay * 3;
            // Per-call steps are 0.7 / 60 * 20 ≈ 0.233 of scale and 1 / 60 * 20 ≈ 0.333 of alpha,
            // so opening takes about three calls (0.233, 0.467, 0.7); the clamp below absorbs
            // float rounding.
            float plus_paramater = 0.7f / 60.0f * 20;
            float plus_paramaterA = 1.0f / 60.0f * 20;
            if (animFlag == ANIM_CHANGE.ANIM_START)
            {
                if (!m_sePlay)
                {
					BattleSystem.BattleEffectTask.PlaySE(BattleSystem.BattleEffectTask.SEID.CUTIN_SE);
                    m_sePlay = true;
                }
                scaleY += plus_paramater;
                m_alpha -= plus_paramaterA;
                if (scaleY >= 0.7f)
                {
                    scaleY = 0.7f;
                    m_alpha = 0.0f;
                    animFlag = ANIM_CHANGE.ANIM_STOP;
                }
                m_dstCard.scaleY = scaleY;
                m_dstCardF.scaleY = scaleY;
                m_dstCardFW.scaleY = scaleY;
                m_dstCardFW.alpha = m_alpha;
            }
            else if (animFlag == ANIM_CHANGE.ANIM_STOP)
            {
                // Hold phase: 40 calls at full size before closing starts.
                endAnimFrame++;
                if (endAnimFrame >= 40)
                {
                    endAnimFrame = 40;
                    animFlag = ANIM_CHANGE.ANIM_END;

                }
            }
            else
            {
                // ANIM_END phase shrinks by the same step. At 0 it resets alpha to 1 and raises
                // m_animEnd for callers to poll; later calls keep re-clamping to 0.
                scaleY -= plus_paramater;
                m_alpha += plus_paramaterA;
                if (scaleY <= 0.0f)
                {
                    scaleY = 0.0f;
                    m_alpha = 1.0f;
                    m_animEnd = true;
                }
                m_dstCard.scaleY = scaleY;
                m_dstCardF.scaleY = scaleY;
                m_dstCardFW.scaleY = scaleY;
                m_dstCardFW.alpha = m_alpha;
            }
        }
    }

    /// <summary>
    /// Releases the layout from the scene, then the sprites. The sprite fields become null, so
    /// update must not be called afterwards.
    /// </summary>
    public void releas(){
        GameScene.SceneBattle.ReleaseObject(m_lyt);
        m_dstCard.OnRelease();
        m_dstCardF.OnRelease();
        m_dstCardFW.OnRelease();
        m_dstCard = null;
        m_dstCardF = null;
        m_dstCardFW = null;
    }
};
