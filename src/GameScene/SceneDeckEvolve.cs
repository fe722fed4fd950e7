/*
 * Shows the evolve screen for one owned card: the base card, its evolved form, up to five material
 * cards, before-and-after stats and the gold cost. The base card serial must be set through the
 * static setter before OnInit runs. OnInit reads the serial, fills the icons and numbers from
 * GameDocument and the master table, and disables the OK button if any material is missing. A tap
 * runs the checks in OnTapEvolveCheck, which can end at a YES_NO popup whose answer goes through
 * OnPopupEnded. EvolveStart then sends the request, and OnWWWSuccess picks the next scene from the
 * result number.
 */
using UnityEngine;
using System.Collections.Generic;

using User;
using User.SQLiteModule;

namespace GameScene
{
  internal class SceneDeckEvolve : User.Scene
  {
    /// <summary>
    /// Static, so the value set before the scene opens outlives any one instance. Every lookup in
    /// OnInit, the deck cost check and EvolveStart is keyed by this serial.
    /// </summary>
    private static int BaseCardID_serial { get; set; }  // シリアル
    /// <summary>
    /// The setter value is overwritten in OnInit by the master table's NextCardID, and it is set to
    /// 0 when evolution is not possible.
    /// </summary>
    private static int EvolCardID { get; set; }  // カードID
    /// <summary>
    /// Read once in OnInit. The tap handler compares the current level with the max level and
    /// refuses evolution until they are equal.
    /// </summary>
    private int base_nowlv;
    private int base_maxlv;

    public static void setBaseCardID(int cardid) { BaseCardID_serial = cardid; }
    public static void setEvolCardID(int evolid) { EvolCardID = evolid; }

    /// <summary>
    /// Stays 0 unless both the user card and its master row are found. While it is 0 or less,
    /// OnUpdate leaves the scene every frame.
    /// </summary>
    private int nextCardId = 0;

    /// <summary>
    /// be_ fields hold the base card's current values and af_ fields hold the evolved card's
    /// values. They are compared in OnInit to colour the after numbers.
    /// </summary>
    public int be_co { get; set; }
    public int be_lv { get; set; }
    public int be_hp { get; set; }
    public int be_attack { get; set; }
    public int be_recovery { get; set; }
    public int af_co { get; set; }
    public int af_lv { get; set; }
    public int af_hp { get; set; }
    public int af_attack { get; set; }
    public int af_recovery { get; set; }
    /// <summary>
    /// Gold needed to evolve. It is computed once in OnInit and checked against the player's gold
    /// on tap.
    /// </summary>
    public int coin { get; set; }
    /// <summary>
    /// Number of material slots, out of five, that have a card ID above 0.
    /// </summary>
    private int materialCount;  // 素材枚数
    /// <summary>
    /// Serials of the owned cards to be used as materials. The tap handler checks this list's count
    /// and each entry's deck and favourite use.
    /// </summary>
    private List<int> MaterialSerial;  // 表示するための素材のシリアル

    public SceneDeckEvolve(string name, int groupID)
      : base(name, groupID)
    {
    }

    Common.LayoutCardIcon m_base;
    Common.LayoutCardIcon m_evol;
    /// <summary>
    /// Five material icons. An empty slot still gets a hidden icon, so numbersUpdate and
    /// OnPostFadeOut can loop over all five without null checks.
    /// </summary>
    Common.LayoutCardIcon[] m_icon;

    Common.LayoutNumber m_be_co;
    Common.LayoutNumber m_be_lv;
    Common.LayoutNumber m_be_hp;
    Common.LayoutNumber m_be_attack;
    Common.LayoutNumber m_be_recovery;

    Common.LayoutNumber m_af_co;
    Common.LayoutNumber m_af_lv;
    Common.LayoutNumber m_af_hp;
    Common.LayoutNumber m_af_attack;
    Common.LayoutNumber m_af_recovery;

    Common.LayoutNumber m_coin;

    public override void OnInit()
    {
      base.OnInit();

      setVisiblePrevButton(true);

      // Both levels are cached here because the tap handler needs them and does not look them up
      // again.
      base_nowlv = GameDocument.Doc.MyCard_getCardLevel(BaseCardID_serial);
      base_maxlv = GameDocument.Doc.MyCard_getCardMaxLv(BaseCardID_serial);


      m_base = new Common.LayoutCardIcon((WelteNix.GmObjLayout)layout);
      int baseCardID = GameDocument.Doc.MyCard_getCardID(BaseCardID_serial);
      int baseCardAttr = GameDocument.Doc.MyCard_getAttribute(BaseCardID_serial);
      int baseCardRarity = GameDocument.Doc.Card_getRarity(baseCardID);
      m_base.setCardID(baseCardID);
      m_base.setCardAttr(baseCardAttr);
      m_base.buildLyt();
      m_base.posX = 40;
      m_base.posY = 53;
      m_base.setTouchEnable(false);


      // Chain of lookups: the user card row gives the card ID, the master row gives the next card
      // ID. If either is missing, nextCardId stays 0 and the scene leaves on its first update.
      User.SQLiteModule.UserDB.user_card_data wk_card = User.SQLiteModule.UserDB.user_card_table.Instance().FindFromPrimaryKey(BaseCardID_serial);
      User.SQLiteModule.MstDB.mst_card_data wk_m_card = null;
      if (wk_card != null)
      {
        TEST_EvolveEffect.SetBaseCardID(wk_card.CardID);
        wk_m_card = User.SQLiteModule.MstDB.mst_card_table.Instance().FindFromPrimaryKey(wk_card.CardID);
        if (wk_m_card != null)
        {
          EvolCardID = wk_m_card.NextCardID;
          nextCardId = wk_m_card.NextCardID;
          TEST_EvolveEffect.SetNextCardID(wk_m_card.NextCardID);

          // 進化の先にもう一段階ある時
          if (nextCardId > 0)
          {
            wk_m_card = null;
            // Looks one step past the evolved card. If that card's next card costs 0, its ID goes
            // into nextParam[0], otherwise 0 is stored.
            wk_m_card = User.SQLiteModule.MstDB.mst_card_table.Instance().FindFromPrimaryKey(nextCardId);
            //「次に進化するカード」のコストが０の時はもう一段階、進化する
            if (wk_m_card != null && GameDocument.Doc.Card_getCardCost(wk_m_card.NextCardID) == 0)
            {
              nextParam[0] = wk_m_card.NextCardID;
            }
            else
            {
              nextParam[0] = 0;
            }
          }
        }
      }

      // Cleared by a material that is not in the collection but exists as a card, or by a material
      // with no spare copy. Once false, it hides the evolved card and disables OK.
      bool enabled = true;

      m_icon = new Common.LayoutCardIcon[5];
      int[] cardid = new int[5];
      cardid[0] = GameDocument.Doc.Evolve_getMaterialCardID(baseCardID, 1);
      cardid[1] = GameDocument.Doc.Evolve_getMaterialCardID(baseCardID, 2);
      cardid[2] = GameDocument.Doc.Evolve_getMaterialCardID(baseCardID, 3);
      cardid[3] = GameDocument.Doc.Evolve_getMaterialCardID(baseCardID, 4);
      cardid[4] = GameDocument.Doc.Evolve_getMaterialCardID(baseCardID, 5);
      MaterialSerial = GameDocument.Doc.Evolve_getMaterialCardSerial(baseCardID);
      materialCount = 0;
      // Icons sit at posX 32, 152, 272, 392 and 512 in one row at posY 430.
      for (int i = 0; i < m_icon.Length; i++)
      {
        m_icon[i] = new Common.LayoutCardIcon((WelteNix.GmObjLayout)layout);
        int matcardID = cardid[i];
        int attr = GameDocument.Doc.Card_getAttribute(cardid[i]);

        TEST_EvolveEffect.SetMaterialCardID(i, matcardID);  // 引数は 0～4

        // A material ID of 0 or less means an empty slot. It is not counted in materialCount.
        if (matcardID <= 0)
        {
          m_icon[i].setCardID(0);
          m_icon[i].setCardAttr(0);
          m_icon[i].buildLyt();
          m_icon[i].posX = 32 + 120 * i;  // カードの間隔～
          m_icon[i].posY = 430;
          m_icon[i].setPri(20);
          m_icon[i].setVisible(false);
        }
        else
        {
          materialCount++;  // 素材が１枚でもあればカウントする

          // あまりにも昔にもらったカードもあるかもしれない！？
          if (!GameDocument.Doc.Card_isExistCollection(matcardID))
          {
            // A card missing from the collection is shown as ID 0 with attribute 0. It blocks
            // evolution only if Card_isExist reports the card as real.
            if (GameDocument.Doc.Card_isExist(matcardID))
            {
              enabled = false;
            }
            // 図鑑に無いカードは「？」アイコンにする
            matcardID = 0;
            attr = 0;
          }
          int haveMax = GameDocument.Doc.MyCard_getCardHaveNum(matcardID);
          // The base card is not a spare copy of itself. For example, holding 2 copies when one of
          // them is the base leaves 1 usable.
          if (baseCardID == matcardID)
          {
            haveMax--;
          }

          m_icon[i].setCardID(matcardID);
          m_icon[i].setCardAttr(attr);
          m_icon[i].setUserLyt(Common.LayoutCardIcon.UseLyt.NumHeld);
          m_icon[i].buildLyt();
          m_icon[i].setVisibleHeld(true);
          m_icon[i].setHeld(haveMax);
          m_icon[i].posX = 32 + 120 * i;  // カードの間隔～
          m_icon[i].posY = 430;
          m_icon[i].setTouchEnable(false);
          m_icon[i].setPri(20);
          // No usable copy dims the icon to half alpha and blocks evolution, but the icon is still
          // shown.
          if (haveMax <= 0)
          {
            enabled = false;
            m_icon[i].setAlpha(0.5f);
          }
        }
      }

      // ベースカードのパラメータ
      be_co = GameDocument.Doc.MyCard_getCardCost(BaseCardID_serial);
      be_lv = GameDocument.Doc.MyCard_getCardLevel(BaseCardID_serial);
      be_hp = GameDocument.Doc.MyCard_getCardHP(BaseCardID_serial);
      be_attack = GameDocument.Doc.MyCard_getCardAtk(BaseCardID_serial);
      be_recovery = GameDocument.Doc.MyCard_getCardHeal(BaseCardID_serial);

      // 進化後カードのパラメータ
      af_co = GameDocument.Doc.Card_getCardCost(EvolCardID);
      // Level after evolution is always 1, so the level number turns red whenever the base level
      // is above 1.
      af_lv = 1;
      af_hp = GameDocument.Doc.Card_getHP(EvolCardID);
      af_attack = GameDocument.Doc.Card_getAttack(EvolCardID);
      af_recovery = GameDocument.Doc.Card_getRecover(EvolCardID);
      m_evol = new Common.LayoutCardIcon((WelteNix.GmObjLayout)layout);
      int evolAttr = GameDocument.Doc.Card_getAttribute(EvolCardID);
      // The after stats were already read with the real evolved ID, so they still show. Only the
      // evolved icon loses its identity.
      if (!enabled)
      {
        EvolCardID = 0;
        evolAttr = 0;
      }
      m_evol.setCardID(EvolCardID);
      m_evol.setCardAttr(evolAttr);
      m_evol.buildLyt();
      m_evol.posX = 510;
      m_evol.posY = 53;
      m_evol.setTouchEnable(false);

      if (!enabled)
      {
        // Darkens and disables the OK button, so the tap checks can't start while a material is
        // blocking.
        var btn = layout.FindObject("ok") as WelteNix.GmObjUIButton;
        btn.touchEnable = false;
        btn.colorR = btn.colorG = btn.colorB = 0.2f;
      }

      // レベル補正
      int thisLevelCorrection = GameDocument.Doc.Card_getLevelCorrection(baseCardID);
      // 進化消費ゴールド計算 ： (レア度+1) × レベル補正 × 10 × ((レア度+1) × レベル補正 × 10)
      coin = (baseCardRarity + 1) * thisLevelCorrection * 10 * ((baseCardRarity + 1) * thisLevelCorrection * 10);

      // Coin example: with rarity 2 and level correction 3, each factor is 3×3×10 = 90, so coin =
      // 90×90 = 8100.
      m_be_co = new Common.LayoutNumber();
      m_be_co.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_be_co.buildLyt(layout, 2);
      m_be_co.setPos(220, 175);
      m_be_co.setPri(10);
      m_be_co.setValue(be_co);
      m_be_lv = new Common.LayoutNumber();
      m_be_lv.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_be_lv.buildLyt(layout, 2);
      m_be_lv.setPos(220, 225);
      m_be_lv.setPri(10);
      m_be_lv.setValue(be_lv);
      m_be_hp = new Common.LayoutNumber();
      m_be_hp.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_be_hp.buildLyt(layout, 4);
      m_be_hp.setPos(220, 275);
      m_be_hp.setPri(10);
      m_be_hp.setValue(be_hp);
      m_be_attack = new Common.LayoutNumber();
      m_be_attack.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_be_attack.buildLyt(layout, 4);
      m_be_attack.setPos(220, 325);
      m_be_attack.setPri(10);
      m_be_attack.setValue(be_attack);
      m_be_recovery = new Common.LayoutNumber();
      m_be_recovery.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_be_recovery.buildLyt(layout, 4);
      m_be_recovery.setPos(220, 375);
      m_be_recovery.setPri(10);
      m_be_recovery.setValue(be_recovery);

      m_af_co = new Common.LayoutNumber();
      m_af_co.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_af_co.buildLyt(layout, 2);
      m_af_co.setPos(580, 175);
      // After numbers start white and are recoloured below by comparing each one with the base
      // value.
      m_af_co.setcolor(1, 1, 1);
      m_af_co.setPri(10);
      m_af_co.setValue(af_co);
      m_af_lv = new Common.LayoutNumber();
      m_af_lv.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_af_lv.buildLyt(layout, 2);
      m_af_lv.setPos(580, 225);
      m_af_lv.setcolor(1, 1, 1);
      m_af_lv.setPri(10);
      m_af_lv.setValue(af_lv);
      m_af_hp = new Common.LayoutNumber();
      m_af_hp.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_af_hp.buildLyt(layout, 4);
      m_af_hp.setPos(580, 275);
      m_af_hp.setcolor(1, 1, 1);
      m_af_hp.setPri(10);
      m_af_hp.setValue(af_hp);
      m_af_attack = new Common.LayoutNumber();
      m_af_attack.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_af_attack.buildLyt(layout, 4);
      m_af_attack.setPos(580, 325);
      m_af_attack.setcolor(1, 1, 1);
      m_af_attack.setPri(10);
      m_af_attack.setValue(af_attack);
      m_af_recovery = new Common.LayoutNumber();
      m_af_recovery.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_af_recovery.buildLyt(layout, 4);
      m_af_recovery.setPos(580, 375);
      m_af_recovery.setcolor(1, 1, 1);
      m_af_recovery.setPri(10);
      m_af_recovery.setValue(af_recovery);

      m_coin = new Common.LayoutNumber();
      m_coin.type = Common.LayoutNumberBase.NumberType.font_num_013;
      m_coin.buildLyt(layout, 8);
      // The offset moves the number to the right as the digit count grows. For example, 8100 has
      // four digits, so the offset is 21 and the X position is 343.
      m_coin.setPos(322 + _AnchorCenter(coin), 295);
      m_coin.setPri(10);
      m_coin.setValue(coin);


      // Red marks a worse result: higher cost, lower level or lower stats. HP, attack and recovery
      // turn green when they rise, and cost and level never turn green.
      if (af_co > be_co) m_af_co.setcolor(1, 0, 0);
      if (af_lv < be_lv) m_af_lv.setcolor(1, 0, 0);
      if (af_hp < be_hp) m_af_hp.setcolor(1, 0, 0);
      else if (af_hp > be_hp) m_af_hp.setcolor(0, 1, 0);
      if (af_attack < be_attack) m_af_attack.setcolor(1, 0, 0);
      else if (af_attack > be_attack) m_af_attack.setcolor(0, 1, 0);
      if (af_recovery < be_recovery) m_af_recovery.setcolor(1, 0, 0);
      else if (af_recovery > be_recovery) m_af_recovery.setcolor(0, 1, 0);

      // Runs once here so the numbers and icons are set before the first OnUpdate.
      numbersUpdate();
    }

    /// <summary>
    /// When there is no next card the scene leaves at once. Otherwise it refreshes the layouts
    /// every frame.
    /// </summary>
    public override void OnUpdate()
    {
      base.OnUpdate();

      // 進化不可なら１つ前のシーンに戻る
      if (nextCardId <= 0)
      {
        prevSceneChange();
      }
      else
      {
        numbersUpdate();
      }
    }

    /// <summary>
    /// Updates the ten stat numbers, the coin number, the evolved icon and all five material icons.
    /// The base icon is not updated here.
    /// </summary>
    private void numbersUpdate()
    {
      m_be_co.OnUpdate();
      m_be_lv.OnUpdate();
      m_be_hp.OnUpdate();
      m_be_attack.OnUpdate();
      m_be_recovery.OnUpdate();
      m_af_co.OnUpdate();
      m_af_lv.OnUpdate();
      m_af_hp.OnUpdate();
      m_af_attack.OnUpdate();
      m_af_recovery.OnUpdate();

      m_coin.OnUpdate();

      m_evol.OnUpdate();

      for (int i = 0; i < m_icon.Length; i++)
      {
        m_icon[i].OnUpdate();
      }
    }

    /// <summary>
    /// Returns 7 pixels for each digit past the first, capped at 28 for values of five digits or
    /// more. Values from 0 to 9 give 0.
    /// </summary>
    private int _AnchorCenter(int param_value)
    {
      if (param_value / 10000 != 0) return 28;
      if (param_value / 1000 != 0) return 21;
      if (param_value / 100 != 0) return 14;
      if (param_value / 10 != 0) return 7;
      return 0;
    }

    /// <summary>
    /// The checks run in a fixed order and the first failure opens its popup and returns. The order
    /// is level at max, enough gold, enough material serials, no material in a deck or favourites,
    /// then deck cost.
    /// </summary>
    private void OnTapEvolveCheck(WelteNix.GmObjUIButton touchObj)
    {
      // コンプリートしてないとダメだよ
      if (base_nowlv < base_maxlv)
      {
        // Blocks evolution until the base card has reached its max level.
        PopUpOpen(WelteNix.GmScene.POPUP_TYPE.OK, 2, 220,
        "", "ベースカードのレベルが\n\n最大になっていません", "");
        return;
      }

      // coinがゴールドよりも足りない時は進化できないよ
      if (GameDocument.Doc.getCoin() < coin)
      {
        // The popup message includes the required coin value.
        PopUpOpen(WelteNix.GmScene.POPUP_TYPE.OK, 2, 220,
        "", "ゴールドが不足しています。\n\n" + coin + "ゴールドが必要です", "");
        return;
      }

      // 素材カードが足りてないと進化できないよ
      if (MaterialSerial.Count < materialCount)
      {
        // Passes only when there are at least as many owned serials as non-empty material slots.
        PopUpOpen(WelteNix.GmScene.POPUP_TYPE.OK, 2, 320,
        "", "進化素材カードが\n必要枚数に達していません", "");
        return;
      }

      // 進化素材カードが「デッキ」「お気に入り」に登録されていたら進化できないよ
      for (int i = 0; i < MaterialSerial.Count; i++)
      {
        // A single material that is a favourite or used in a deck stops the whole evolution.
        if (GameDocument.Doc.MyCard_isFav(MaterialSerial[i]) ||
            GameDocument.Doc.PlayerDeck_isUse(MaterialSerial[i]))
        {
          PopUpOpen(WelteNix.GmScene.POPUP_TYPE.OK, 2, 320,
          "", "進化素材カードが\n「デッキ」又は「お気に入り」に\n登録されているためカードを\n進化させることができません\n\n登録を一度解除して再度\n覚醒進化を行ってください", "");
          return;
        }
      }

      // ★先にコストチェック
      if (GameDocument.Doc.PlayerDeck_isUse(BaseCardID_serial))
      {
        // Checks six decks of five slots each. Only decks that contain the base serial are costed.
        for (int i = 0; i < 6; i++)
        {
          bool bDeckUsed = false;
          if (BaseCardID_serial == GameDocument.Doc.PlayerDeck_getCardID_serial(i, 0)) { bDeckUsed = true; }
          if (BaseCardID_serial == GameDocument.Doc.PlayerDeck_getCardID_serial(i, 1)) { bDeckUsed = true; }
          if (BaseCardID_serial == GameDocument.Doc.PlayerDeck_getCardID_serial(i, 2)) { bDeckUsed = true; }
          if (BaseCardID_serial == GameDocument.Doc.PlayerDeck_getCardID_serial(i, 3)) { bDeckUsed = true; }
          if (BaseCardID_serial == GameDocument.Doc.PlayerDeck_getCardID_serial(i, 4)) { bDeckUsed = true; }

          if (bDeckUsed)
          {
            int wk_allcost = 0;
            wk_allcost += GameDocument.Doc.PlayerDeck_getCardCost(i, 0);
            wk_allcost += GameDocument.Doc.PlayerDeck_getCardCost(i, 1);
            wk_allcost += GameDocument.Doc.PlayerDeck_getCardCost(i, 2);
            wk_allcost += GameDocument.Doc.PlayerDeck_getCardCost(i, 3);
            wk_allcost += GameDocument.Doc.PlayerDeck_getCardCost(i, 4);
            // The base card's cost is replaced by the evolved card's cost. For example, slots of
            // 10+8+6+5+4 = 33 with base 8 and evolved 12 give 37, which is over a cost of 35.
            wk_allcost -= GameDocument.Doc.MyCard_getCardCost(BaseCardID_serial);  // ベースカードのコストを引いたら
            wk_allcost += GameDocument.Doc.Card_getCardCost(EvolCardID);

            int cost = GameDocument.Doc.getCost();  // 現在のコスト

            // 必要なコストに達していない
            if (cost < wk_allcost)
            {
              // The first over-cost deck found opens YES_NO popup number 1 and stops the check.
              // The confirmed path continues in OnPopupEnded.
              PopUpOpen(WelteNix.GmScene.POPUP_TYPE.YES_NO, 1, 340,
              "", "コストオーバーする\n\nデッキがあります。\n\n", "このまま進化させますか？");
              return;
            }
          }
        }
      }

      // Reached only when every check passed and no deck goes over cost.
      EvolveStart();
    }

    /// <summary>
    /// Only popup 1 ended with button number 65536 starts evolution. Every other popup result just
    /// returns the base result.
    /// </summary>
    public override bool OnPopupEnded(int popupNo, WelteNix.GmObjUIButton btn)
    {
      bool ret = base.OnPopupEnded(popupNo, btn);

      if (popupNo == 1 && btn.no == 65536)
      {
        Debug.Log("YESが押された");
        EvolveStart();
      }

      return ret;
    }

    /// <summary>
    /// The deck data is updated after any successful request, before the branch on its number.
    /// </summary>
    public override void OnWWWSuccess(int wwwNo)
    {
      base.OnWWWSuccess(wwwNo);

      // Refreshes the deck data, because the evolution can change a card that is used in a deck.
      GameDocument.Doc.PlayerDeck_Update();

      if (wwwNo == 100)
      {
        prevSceneChange();
      }
      else if (wwwNo == 101)
      {
      }
      else if (wwwNo == 102)
      {
      }
      else if (wwwNo == 103)
      {
      }
      else
      {
        // Any result number outside 100 to 103 moves to the evolve effect scene.
        nextScene = "TEST_EVOLVE_EFFECT";
      }
    }

    /// <summary>
    /// Builds seven parameters in this order: the base serial, five material serials and the
    /// evolved card ID. Then it starts the request.
    /// </summary>
    public void EvolveStart()
    {
      // ベースカードなどを送る部分
      Debug.LogWarning("OnTap");

      int baseCardID = GameDocument.Doc.MyCard_getCardID(BaseCardID_serial);
      // The material serials are fetched again here instead of reusing MaterialSerial.
      List<int> serial_cardID = GameDocument.Doc.Evolve_getMaterialCardSerial(baseCardID);
      int param_evolID = EvolCardID;

      wwwParamList.Add(BaseCardID_serial);  // ベースカードのserial
      Debug.LogWarning("baseCard " + baseCardID);
      // Always sends exactly five material entries. Missing ones are sent as 0, and serials after
      // the fifth are not sent.
      for (int i = 0; i < 5; i++)  // 素材とするカードのserial
      {
        int wk = 0;
        if (i >= 0 && i < serial_cardID.Count)
        {
          wk = serial_cardID[i];
        }
        wwwParamList.Add(wk);
        Debug.LogWarning("MaterialCard=" + wk);
      }
      // If OnInit zeroed EvolCardID because evolution was blocked, 0 is sent here.
      wwwParamList.Add(param_evolID);  // 進化先カード
      Debug.LogWarning("evolCard " + param_evolID);

      // 送信先を登録する
      WWWStart("WWW/Deck/WWW_CharaEvolution", 0, false);
    }

    /// <summary>
    /// Finishes the base, evolved and five material icons after the fade-out.
    /// </summary>
    public override void OnPostFadeOut()
    {
      base.OnPostFadeOut();

      m_base.Finish();
      m_evol.Finish();

      for (int i = 0; i < m_icon.Length; i++)
      {
        m_icon[i].Finish();
      }
    }

    public override void OnRelease()
    {
      base.OnRelease();
    }

  }
}
