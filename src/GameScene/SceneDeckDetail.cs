/*
 * Shows a card's status screen: stats, level, experience bar, skills and card number. The data
 * comes from one of three sources: the player's own card by serial, a support user, or a friend.
 * The source is chosen through static values that setCardInfo sets before the scene starts. OnInit
 * reads the data, turns total experience into progress within the current level using a fixed
 * level curve, and builds the number displays; OnUpdate redraws the bar and numbers each frame.
 * Tapping the card opens SCENE_DECK_CARDVIEW for that card. When the screen was reached from a
 * gacha effect scene, a tap instead walks back through the gacha scene chain, and the limited
 * gacha flow can also open a tutorial window.
 */
using UnityEngine;

using WelteNix;
using User;
using Tutorial;

namespace GameScene {
/// <summary>
/// 編成画面（カードのステータス表示
/// </summary>
class SceneDeckDetail : Scene , GmInputManager.TouchListener
{

    /// <summary>
    /// Selects which GameDocument getters OnInit uses; MyCard is keyed by the serial, the other two
    /// by the user id.
    /// </summary>
    public enum CardType {
        SupUser = 0,     //  サポートキャラ
        MyCard = 1,			//	マイキャラ
        Friend = 2,             //  フレンドキャラ
    };

    /// <summary>
    /// Full width of the experience bar in layout units; the bar width is also clamped with the
    /// literal 585 in OnInit and OnUpdate.
    /// </summary>
    public const		int ExpBarSize = 585;

    /// <summary>
    /// Static so setCardInfo can fill them before the scene instance exists; they keep their values
    /// until the next setCardInfo call.
    /// </summary>
    private static		CardType g_cardType;
    private static      int g_cardid_serial;
    private static      int g_userid;

    GmObjLayout				m_lyt;

	DeckLayout.LayoutDeckCard		m_card;		//	カード
    Common.LayoutNumber m_card_id;
    Common.LayoutNumber m_card_co;
    Common.LayoutNumber m_card_lv;
    Common.LayoutNumber m_card_hp;
    Common.LayoutNumber m_card_atk;
    Common.LayoutNumber m_card_heal;

    Common.LayoutNumber m_now_lv;
    Common.LayoutNumber m_next_lv;
    Common.LayoutNumber m_max_lv;
    Common.LayoutNumber m_skill_trun;
    Common.LayoutNumber m_skill_lv;

    string m_CardFileName;
    string m_CardFrameFileName;
    string m_AssetBundleURL;

    /// <summary>
    /// Horizontal offset of the card number from the Number sprite, chosen in OnInit by how many
    /// digits cardid has.
    /// </summary>
    int m_num_pos = 0;
    
    //==============================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name">シーン名</param>
    /// <param name="groupID">シーングループID</param>
    public SceneDeckDetail(string name, int groupID) :
        base(name, groupID)
    {

    }

    //===================================================
    //==============================================
    //	パラメータをセットする
    public static void setCardInfo(int serial, int userid = -1, CardType type = CardType.MyCard) {
        // Must be called before the scene's OnInit runs. For MyCard only serial is read, and for
        // the other types only userid.
        g_cardid_serial = serial;
        g_cardType = type;
        g_userid = userid;
    }


    // カード設定
    public int cost { get; set; }
    public int lv { get; set; }
    public int hp { get; set; }
    public int atk { get; set; }
    public int heal { get; set; }
    /// <summary>
    /// First loaded from the source, then replaced in OnInit by the experience still needed to
    /// reach the next level.
    /// </summary>
    public int nextLv { get; set; }
    public int maxLv { get; set; }

    // スキル設定
    public int skill_trun{ get; set; }
    public int skill_lv { get; set; }

    // 経験値設定
    public float exp { get; set; }
    /// <summary>
    /// After OnInit, exp holds progress within the current level and next_exp the experience span
    /// of that level; both are 0 at max level.
    /// </summary>
    public float next_exp { get; set; }

    // ユーザー情報設定
    public int rarity { get; set; }
    public int userid { get; set; }

	public string		cardName{ get; set; }
	public int			cardid{ get; set; }
	public int			cardid_serial{ get; set; }
	public int			card_attr { get; set; }

    //==============================================
    /// <summary>
    /// シーン初期化
    /// </summary>
    public override void OnInit()
    {
        Debug.Log("SceneName : " + name);
        base.OnInit();

        // ヘッダー
        User.Main.getLytTitle().touchEnable = true;	//	＜

        setVisiblePrevButton(true);
        // These placeholder texts remain if no branch below matches g_cardType.
        string skill = "通常スキル";
        string skillE = "通常スキル説明";
        string lskill = "リーダースキル";
        string lskillE = "リーダースキル説明";
        userid = g_userid;
        cardid_serial = g_cardid_serial;
        // Stays 0 if g_cardType matched none of the branches.
        cardid = 0;
        card_attr = 0;

        // カード情報セット
        if (g_cardType == CardType.MyCard) {
            cardName    = GameDocument.Doc.MyCard_getCardName(cardid_serial);
            cardid = GameDocument.Doc.MyCard_getCardID(cardid_serial);
            card_attr = GameDocument.Doc.MyCard_getAttribute(cardid_serial);
            cost = GameDocument.Doc.MyCard_getCardCost(cardid_serial);
            lv = GameDocument.Doc.MyCard_getCardLevel(cardid_serial);
            hp = GameDocument.Doc.MyCard_getCardHP(cardid_serial);
            atk = GameDocument.Doc.MyCard_getCardAtk(cardid_serial);
            heal = GameDocument.Doc.MyCard_getCardHeal(cardid_serial);
            nextLv = GameDocument.Doc.MyCard_getCardNeedExp(cardid_serial);
            maxLv = GameDocument.Doc.MyCard_getCardMaxLv(cardid_serial);
            exp = GameDocument.Doc.MyCard_getCardExp(cardid_serial);
            rarity = GameDocument.Doc.Card_getRarity(cardid);
            // スキル
            skill = GameDocument.Doc.MyCard_getCard_skillName(cardid_serial);
            skillE = GameDocument.Doc.MyCard_getCard_skillDet(cardid_serial);
            lskill = GameDocument.Doc.MyCard_getCard_lskillName(cardid_serial);
            lskillE = GameDocument.Doc.MyCard_getCard_lskillDet(cardid_serial);
            // Skill level stays 0 when the card has no skill id, and a 0 later keeps the skill
            // turn and level numbers from being built.
            skill_lv = 0;
            if (GameDocument.Doc.MyCard_getCard_skillID(cardid_serial) != 0) {  
                skill_trun = GameDocument.Doc.MyCard_getCard_skillTurnCnt(cardid_serial);
                skill_lv = GameDocument.Doc.MyCard_getCard_skillLv(cardid_serial);
            }
        }
        
        if (g_cardType == CardType.SupUser) {
            cardName = GameDocument.Doc.SupUser_getCardName(userid);
            cardid = GameDocument.Doc.SupUser_getCardID(userid);
            card_attr = GameDocument.Doc.SupUser_getCardAttr(userid);
            cost = GameDocument.Doc.SupUser_getCardCost(userid);
            lv = GameDocument.Doc.SupUser_getCardLv(userid);
            hp = GameDocument.Doc.SupUser_getCardHP(userid);
            atk = GameDocument.Doc.SupUser_getCardAtk(userid);
            heal = GameDocument.Doc.SupUser_getCardHeal(userid);
            nextLv = GameDocument.Doc.SupUser_getCardNeedExp(userid);
            maxLv = GameDocument.Doc.SupUser_getCardLvMax(userid);
            exp = GameDocument.Doc.SupUser_getCardExp(userid);
            rarity = GameDocument.Doc.Card_getRarity(cardid);
            // スキル
            skill = GameDocument.Doc.SupUser_getCardFLSkillName(userid);
            skillE = GameDocument.Doc.SupUser_getCardFLSkillDet(userid);
            lskill = GameDocument.Doc.SupUser_getCardLSkillName(userid);
            lskillE = GameDocument.Doc.SupUser_getCardLSkillDet(userid);
        }

        // 友達のカード情報をセットする
        if (g_cardType == CardType.Friend) {
            cardName = GameDocument.Doc.Friend_GetCardName(userid);
            cardid = GameDocument.Doc.Friend_GetCardID(userid);
            card_attr = GameDocument.Doc.Friend_GetCardAttr(userid);
            cost = GameDocument.Doc.Friend_GetCardCost(userid);
            lv = GameDocument.Doc.Friend_GetCardLv(userid);
            hp = GameDocument.Doc.Friend_GetCardHP(userid);
            atk = GameDocument.Doc.Friend_GetCardAtk(userid);
            heal = GameDocument.Doc.Friend_GetCardHeal(userid);
            nextLv = GameDocument.Doc.Friend_GetCardNeedExp(userid);
            maxLv = GameDocument.Doc.Friend_GetCardLvMax(userid);
            exp = GameDocument.Doc.Friend_GetCardExp(userid);
            rarity = GameDocument.Doc.Card_getRarity(cardid);
            // スキル
            skill = GameDocument.Doc.Friend_GetCardFLSkillName(userid);
            skillE = GameDocument.Doc.Friend_GetCardFLSkillDet(userid);
            lskill = GameDocument.Doc.Friend_GetCardLSkillName(userid);
            lskillE = GameDocument.Doc.Friend_GetCardLSkillDet(userid);
        }

        int nextexp = 0;
        int currentexp = 0;
        // Total experience needed to reach level lv+1, computed as 20 * (lv*100/98)^2.57 * 100000
        // / 100^2.57. For lv 1 this is about 15.26, and for lv 2 about 90.6.
        double nextlvcurrenexp = 20 * System.Math.Pow((lv * 100.0 / 98.0), 2.57) * 100000 / System.Math.Pow(100, 2.57);
        // Scaling by 10, adding 5 and integer-dividing by 10 rounds to the nearest integer, e.g.
        // 90.6 gives 906, then 911, then 91.
        nextexp = (int)(nextlvcurrenexp * 10);
        nextexp += 5;
        nextexp /= 10;

        // The same curve at lv-1 gives the total needed to reach the current level; for lv 2 that
        // is 15, so next_exp becomes 91 - 15 = 76.
        double currentlvcurrenexp = 20 * System.Math.Pow((((lv - 1) * 100.0) / 98.0), 2.57) * 100000 / System.Math.Pow(100, 2.57);
        currentexp = (int)(currentlvcurrenexp * 10);
        currentexp += 5;
        currentexp /= 10;
        // Level 1 starts from 0 experience.
        if (lv == 1) {
            currentexp = 0;
        }
        // Converts total experience into progress inside the current level.
        exp -= currentexp;
        next_exp = nextexp - currentexp; 

        // If the stored total is below where the curve says this level starts, the raw total from
        // the source is restored and used as the progress.
        if (exp < 0) {
            if (g_cardType == CardType.MyCard) {
                exp = GameDocument.Doc.MyCard_getCardExp(cardid_serial);
            }
            if (g_cardType == CardType.SupUser) {
                exp = GameDocument.Doc.SupUser_getCardExp(userid);
            }
            if (g_cardType == CardType.Friend) {
                exp = GameDocument.Doc.Friend_GetCardExp(userid);
            }
        }
        // At max level both values are zeroed, so the bar is hidden and the remaining amount shows
        // 0.
        if (lv == maxLv) {
            exp = 0;
            next_exp = 0;
        }
        // Experience still needed for the next level, shown by m_next_lv; e.g. 76 - 30 = 46.
        nextLv = (int)(next_exp - exp);

        // These objects are looked up by name and used directly, so the layout must contain every
        // one of these names.
        GmObjText skillname_text = layout.FindObject("Sskill") as GmObjText;
        GmObjText skillexp_text = layout.FindObject("Sskill_info") as GmObjText;
        GmObjText lskillname_text = layout.FindObject("Lskill") as GmObjText;
        GmObjText lskillexp_text = layout.FindObject("Lskill_info") as GmObjText;
        skillname_text.SetText(skill);
        skillexp_text.SetText(skillE);
        lskillname_text.SetText(lskill);
        lskillexp_text.SetText(lskillE);

        GmObjSprite object_sattr = layout.FindObject("Type") as GmObjSprite;
        GmObjSprite object_tattr = layout.FindObject("CardType") as GmObjSprite;
        GmObjSprite object_Num = layout.FindObject("Number") as GmObjSprite;

        GmObjSprite object_exp_head = layout.FindObject("exp_head") as GmObjSprite;
        GmObjSprite object_exp_main = layout.FindObject("exp_main") as GmObjSprite;
        GmObjSprite object_exp_foot = layout.FindObject("exp_foot") as GmObjSprite;

        // Header icon and number positions for the normal case; the gacha branch at the end of
        // OnInit moves each of them left.
        object_sattr.posX = 225;

        object_tattr.posX = 365;

        object_Num.posX = 141;
        object_Num.posY = -27;
        // The type sprite's animation frame is the card's type value.
        object_tattr.texAnimNo = GameDocument.Doc.Card_getType(cardid);

        // 経験値バー
        if (exp == 0) {
            object_exp_head.visible = false;
            object_exp_main.visible = false;
            object_exp_foot.visible = false;
        } else {
            object_exp_head.visible = true;
            object_exp_main.visible = true;
            object_exp_foot.visible = true;
        }
        // 経験値バーの長さ
        object_exp_main.sizeWidth = ExpBarSize / next_exp * exp;

        // 長すぎて、ずれを調整
        if (object_exp_main.sizeWidth >= 585) {
            object_exp_main.sizeWidth = 585;
        }
        // 足の場所をrr
        object_exp_foot.posX = 30 + object_exp_main.sizeWidth - 6;

        // Longer ids need a larger offset: 1 digit gives 40, 2 digits 50, and 3 or more 65.
        // Negative ids fall under the first case.
        if (cardid < 10) {
            m_num_pos = 40;
        }
        if ((cardid >= 10) && (cardid < 100)) {
            m_num_pos = 50;
        }
        if (cardid >= 100) {
            m_num_pos = 65;
        }
        // カードＩＤの枚数情報
        m_card_id = new Common.LayoutNumber();
        m_card_id.type = Common.LayoutNumberBase.NumberType.font_num_011;
        m_card_id.buildLyt(layout, 3);
        // The position is the Number sprite's x plus the digit offset; it is reapplied in the
        // gacha branch after that sprite moves.
        m_card_id.setPos(object_Num.posX + m_num_pos, -19);
        m_card_id.setPri(30);
        m_card_id.setValue(cardid);
        m_card_id.OnUpdate();

        m_card_co = new Common.LayoutNumber();
        m_card_co.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_card_co.buildLyt(layout, 2);
        // The five stat numbers share x 615 and step down 50 units per row, starting from y 71.
        m_card_co.setPos(255+360, 305-234);
        m_card_co.setPri(30);
        m_card_co.setValue(cost);
        m_card_co.OnUpdate();

        m_card_lv = new Common.LayoutNumber();
        m_card_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_card_lv.buildLyt(layout, 2);
        m_card_lv.setPos(255+360, 355-234);
        m_card_lv.setPri(30);
        m_card_lv.setValue(lv);
        m_card_lv.OnUpdate();

        m_card_hp = new Common.LayoutNumber();
        m_card_hp.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_card_hp.buildLyt(layout, 4);
        m_card_hp.setPos(255+360, 405-234);
        m_card_hp.setPri(30);
        m_card_hp.setValue(hp);
        m_card_hp.OnUpdate();

        m_card_atk = new Common.LayoutNumber();
        m_card_atk.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_card_atk.buildLyt(layout, 4);
        m_card_atk.setPos(255+360, 455-234);
        m_card_atk.setPri(30);
        m_card_atk.setValue(atk);
        m_card_atk.OnUpdate();

        m_card_heal = new Common.LayoutNumber();
        m_card_heal.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_card_heal.buildLyt(layout, 4);
        m_card_heal.setPos(255+360, 505-234);
        m_card_heal.setPri(30);
        m_card_heal.setValue(heal);
        m_card_heal.OnUpdate();

        m_now_lv = new Common.LayoutNumber();
        m_now_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_now_lv.buildLyt(layout, 2);
        m_now_lv.setPos(82, 328);
        m_now_lv.setPri(30);
        m_now_lv.setValue(lv);
        m_now_lv.OnUpdate();

        m_next_lv = new Common.LayoutNumber();
        m_next_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_next_lv.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
        m_next_lv.buildLyt(layout, 7);
        m_next_lv.setPos(207, 328);
        m_next_lv.setPri(30);
        m_next_lv.setValue(nextLv);
        m_next_lv.OnUpdate();

        m_max_lv = new Common.LayoutNumber();
        m_max_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
        m_max_lv.buildLyt(layout,2);
        m_max_lv.setPos(607, 328);
        m_max_lv.setPri(30);
        m_max_lv.setValue(maxLv);
        m_max_lv.OnUpdate();

        m_card = new DeckLayout.LayoutDeckCard(layout);
        // Card shown at size L; OnTap hit-tests this object.
        m_card.buildLyt(cardid, card_attr, DeckLayout.LayoutDeckCard.CardSize.L);
        m_card.setPos(-40f, 45f);

        // マイキャラのスキルがあれば
        if (g_cardType == CardType.MyCard && skill_lv != 0) {
            (layout.FindObject("skill_detail") as GmObjSprite).visible = true;
            // Created only under this condition, so OnUpdate must check the same condition before
            // using these fields.
            m_skill_trun = new Common.LayoutNumber();
            m_skill_trun.type = Common.LayoutNumberBase.NumberType.font_num_010;
            m_skill_trun.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
            m_skill_trun.buildLyt(layout, 2);
            m_skill_trun.setPos(495, 435);
            m_skill_trun.setPri(30);
            m_skill_trun.setcolor(1f, 0.3529412f ,0);
            m_skill_trun.setValue(skill_trun);
            m_skill_trun.OnUpdate();

            m_skill_lv = new Common.LayoutNumber();
            m_skill_lv.type = Common.LayoutNumberBase.NumberType.font_num_010;
            m_skill_lv.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
            m_skill_lv.buildLyt(layout, 2);
            m_skill_lv.setPos(580, 435);
            m_skill_lv.setPri(30);
            m_skill_lv.setcolor(1f, 0.3529412f, 0);
            m_skill_lv.setValue(skill_lv);
            m_skill_lv.OnUpdate();
        }

        setTitleText(cardName);
        setTitleTextpos(140, 45);
        setTitleSize(18);

        //	タッチリスナー設定
        layout.touchListener = this;

        Debug.Log("SceneDeckDetail OnInit prevScene:" + GmMain.GetSceneManager().prevSceneName);
        // Arriving from any of these gacha effect scenes hides the back button and shifts the
        // header items left by 100 and the card number by 101.
        if ((GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_1") ||
            (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_2") ||
            (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_LIMITED_11") ||
            (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_LIMITED_11_SECOND") ||
            (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_NORMAL_11")
          ){
            // ヘッダのところを任意に
            setVisiblePrevButton(false);
            setTitleTextpos(38, 45);

            object_sattr.posX = 125;

            object_tattr.posX = 265;

            object_Num.posX = 40;
            // The card number follows the moved Number sprite and is refreshed at once.
            m_card_id.setPos(object_Num.posX + m_num_pos, -19);
            m_card_id.OnUpdate();

            // チュートリアル
            TutorialWindow tutorialWindow = TutorialWindow.Instance;
            float posX = tutorialWindow.centerPosX;
            float posY = tutorialWindow.centerPosY;
            // The tutorial window opens only during the limited gacha tutorial phase; its OK
            // button runs TutorialOnTap_42.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA)) {
                TutorialWindow.Instance.Open("TEXT_ID_42", posX, posY + 170.0f);
                TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_42;
            }
        }
    }


    //==============================================
    //==============================================
    /// <summary>
    /// シーン更新
    /// </summary>
    public override void OnUpdate() {

        base.OnUpdate();

        // 経験値バー
        GmObjSprite object_exp_head = layout.FindObject("exp_head") as GmObjSprite;
        GmObjSprite object_exp_main = layout.FindObject("exp_main") as GmObjSprite;
        GmObjSprite object_exp_foot = layout.FindObject("exp_foot") as GmObjSprite;
        if (exp == 0) {
            object_exp_head.visible = false;
            object_exp_main.visible = false;
            object_exp_foot.visible = false;
        } else {
            object_exp_head.visible = true;
            object_exp_main.visible = true;
            object_exp_foot.visible = true;
        }
        // 次のレベルに足りる経験値が負の値にならないように。
        if (nextLv <= 0) {
            // Keeps the nextLv property at 1 or more.
            nextLv = 1;
        }
        // 経験値バーの長さ
        object_exp_main.sizeWidth = ExpBarSize / next_exp * exp;

        // 長すぎて、ずれを調整
        if (object_exp_main.sizeWidth >= 585) {
            object_exp_main.sizeWidth = 585;
        }
        // 足の場所ｒｒ
        object_exp_foot.posX = 30 + object_exp_main.sizeWidth - 6;

        m_card_id.OnUpdate();
        m_card_co.OnUpdate();
        m_card_lv.OnUpdate();
        m_card_hp.OnUpdate();
        m_card_atk.OnUpdate();
        m_card_heal.OnUpdate();

        m_now_lv.OnUpdate();
        m_next_lv.OnUpdate();
        m_max_lv.OnUpdate();

        // マイキャラのスキルがあれば
        if (g_cardType == CardType.MyCard && skill_lv != 0) {
            // Guarded by the same condition under which OnInit created these numbers.
            m_skill_trun.OnUpdate();
            m_skill_lv.OnUpdate();
        }
    }

    /// <summary>
    /// Runs from the tutorial window's OK button, closing the window and moving to the quest scene.
    /// </summary>
    public void TutorialOnTap_42(string textid) {
        TutorialWindow.Instance.Close();
        nextScene = "SCENE_N_QUEST";
    }

    //==============================================
    /// <summary>
    /// タッチ開始
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
    {
    }

    /// <summary>
    /// タッチ移動
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTouchMoved(float x, float y, GmObjDraw touchObj) {
    }

    /// <summary>
    /// タッチ終了
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTouchEnded(float x, float y, GmObjDraw touchObj) {
    }

    /// <summary>
    /// タップ
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTap(float x, float y, GmObjDraw touchObj) {

        // カードをタッチした場合
        if (m_card.isHit(x, y)) {
            //////////////////////////////////////////
            // ガチャ演出画面ではカード情報をタップしても効果を適応させない（とりあえず） //
            bool isGachaPerformance = true;
            // isGachaPerformance stays true unless the previous scene is one of the five gacha
            // effect scenes; only then does a card tap open the enlarged view.
            Debug.Log("SceneDeckDetail onTap prevScene:" + GmMain.GetSceneManager().prevSceneName);
            if (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_1") {
                isGachaPerformance = false;
            }
            if (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_2") {
                isGachaPerformance = false;
            }
            if (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_NORMAL_11") {
                isGachaPerformance = false;
            }
            if (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_LIMITED_11_SECOND") {
                isGachaPerformance = false;
            }
            if (GmMain.GetSceneManager().prevSceneName == "TEST_GACHA_EFFECT_LIMITED_11") {
                isGachaPerformance = false;
            }
            if (isGachaPerformance) {
                nextScene = "SCENE_DECK_CARDVIEW";
                // SceneDeckCardView.OnInit reads this slot as the card id.
                nextParam[0] = cardid;
                return;
            }
        }
        // Reached when the tap missed the card or came from a gacha scene; from any other previous
        // scene nothing happens here.
        switch (GmMain.GetSceneManager().prevSceneName) {
            case "TEST_GACHA_EFFECT_1":
            case "TEST_GACHA_EFFECT_2":
                // Advances the shown card number before returning through the gacha scenes.
                GameDocument.Doc.setCardNum(GameDocument.Doc.getNextCardNum());

                // Steps back two scenes, and two more when the gacha type is Present.
                prevSceneChange();
                prevSceneChange();
                User.Main.getLytLower().touchEnable = true;
                if (TEST_GachaEffect_2.getGachaType() == LGachaType.Present) {
                    prevSceneChange();
                    prevSceneChange();
                }
                break;
            case "TEST_GACHA_EFFECT_NORMAL_11":
                prevSceneChange();
                prevSceneChange();
                break;
            case "TEST_GACHA_EFFECT_LIMITED_11":
            case "TEST_GACHA_EFFECT_LIMITED_11_SECOND":
                Debug.Log("Prev scene is TEST_GACHA_EFFECT_LIMITED_11");
                // カウント数をあげる
                GameDocument.Doc.incrementCurrentIndexForGachaEffect();
                // Limited gacha: the index has moved to the next card. While cards remain, going
                // back one scene shows the next one; otherwise the flow returns to SCENE_GACHA.
                if (GameDocument.Doc.isRemainCardForGacheEffect()) {
                    Debug.Log("isRemainCardForGacheEffect is true:" + GameDocument.Doc.getCurrentIndexForGachaEffect() + " max:" + GameDocument.Doc.getMaxCountForGachaEffect());
                    // まだ見せるカードがあれば、直前のシーンを表示する
                    prevSceneChange();
                } else {
                    prevSceneChange("SCENE_GACHA");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ロングタッチ
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnLongTouch(float x, float y, GmObjDraw touchObj) {
    }


}
}
