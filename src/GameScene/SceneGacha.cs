/*
 * Shows one of three gacha screens (normal, limited or event), checks the player's currency when a
 * draw button is tapped and posts the draw request, then moves to an effect scene when the server
 * answers. OnInit picks a layout from gGachaType and loads it. It builds the number widgets
 * through the matching *Fonts_Init method, then fills the live point or core balance and the card
 * count through an update method. The price and GachaID set during init are read later by
 * OnTapGachaStart. OnWWWSuccess maps the request number to the next scene and records card counts
 * before and after the user data refresh. For event gachas a per-gacha draw count is kept in
 * PlayerPrefs and sent with each draw request.
 */
namespace GameScene
{
  using WelteNix;
  using User;
  using System;
  using System.Linq;
  using User.SQLiteModule.MstDB;
  using User.SQLiteModule.UserDB;
  using Tutorial;

  class SceneGacha : Scene
  {
    //----------------------------------------------------------------
    // Public
    //----------------------------------------------------------------
    public const int GACHA_ID_NORMAL_1  = 1;
    /// <summary>
    /// These ids double as request numbers: OnTapGachaStart passes them to WWWStart and
    /// OnWWWSuccess switches on the same values, so 7 leads to the limited ten-draw effect scene.
    /// </summary>
    public const int GACHA_ID_LIMITED   = 2;
    public const int GACHA_ID_NORMAL_11 = 3;
    public const int GACHA_ID_EVENT     = 4;
    //0718追加 --- ハードコーディング override ---
    public const int GACHA_ID_EVENT_11  = 5;
    public const int GACHA_ID_LIMITED_11= 7;
    /// <summary>
    /// Event gacha id taken from nextParam[1] in OnInit. It is only set for the Event type, where
    /// it selects the master price, the description texts, the banner image and the stored draw
    /// count.
    /// </summary>
    private int GachaID;
    public SceneGacha(string name, int groupID) : base(name, groupID)
    {
    }

    //----------------------------------------------------------------
    // Getter
    //----------------------------------------------------------------

    public static GachaType gachaType
    {
      // Reads the static field, so the value is the type chosen by the most recent OnInit of any
      // instance.
      get
      {
        return gGachaType;
      }
    }

    //----------------------------------------------------------------
    // Scene
    //----------------------------------------------------------------
    public override void OnPreInit()
    {
      base.OnPreInit();
    }
    /// <summary>
    /// Builds a PlayerPrefs key from the gacha's start date string with every space, colon and
    /// hyphen removed, so "A-B C:D" becomes "ABCD". It returns the stored count, or 0 if nothing
    /// was saved under that key. Two gachas with the same start date share one key and one count.
    /// </summary>
    public static int getGachaDrawCount(int gachaID) {
      string gachaIDString = GameDocument.Doc.GetStartDate(gachaID);
      gachaIDString = gachaIDString.Replace(" ", string.Empty);
      gachaIDString = gachaIDString.Replace(":", string.Empty);
      gachaIDString = gachaIDString.Replace("-", string.Empty);
      int gachaDrawCount = UnityEngine.PlayerPrefs.GetInt(gachaIDString, 0);
      Debug.Log("getGachaDrawCount:" + gachaIDString + ":" + gachaDrawCount);
      return gachaDrawCount;
    }
    /// <summary>
    /// Writes under the same derived key that getGachaDrawCount reads, and saves at once so the
    /// count persists even if the app stops before PlayerPrefs would otherwise be flushed.
    /// </summary>
    public static void setGachaDrawCount(int gachaID, int gachaCount) {
      string gachaIDString = GameDocument.Doc.GetStartDate(gachaID);
      gachaIDString = gachaIDString.Replace(" ", string.Empty);
      gachaIDString = gachaIDString.Replace(":", string.Empty);
      gachaIDString = gachaIDString.Replace("-", string.Empty);
      Debug.Log("setGachaDrawCount:" + gachaIDString + ":" + gachaID);
      UnityEngine.PlayerPrefs.SetInt(gachaIDString, gachaCount);
      UnityEngine.PlayerPrefs.Save();
    }
    public override void OnInit()
    {
      base.OnInit();
      // Non-event types keep 1 here. Only the event case replaces it with the stored count, which
      // is 0 before the first successful draw.
      gachaDrawCount = 1;
      Main.getLytLower().touchEnable = true;
      String resPath = null;

      // If nextParam[0] is not a GachaType, the static gGachaType left by the previous visit is
      // reused.
      if (nextParam[0] is GachaType)
      {
        gGachaType = (GachaType)nextParam[0];
      }
      switch (gGachaType)
      {
      case GachaType.Normal:
        {
          resPath = "Layout/Gacha/LayoutGachaFree";
          break;
        }
      case GachaType.Limited:
        {
          //0721 チュートリアル切り替え
          if (TutorialSave.Instance.isTutorial (TUTORIAL_PHASE.LIMITED_GACHA)) {
            resPath = "Layout/Gacha/LayoutGachaPayment_Tutorial";
          } else {
            resPath = "Layout/Gacha/LayoutGachaPayment";
          }

          break;
        }
      //0718追加 --- ハードコーディング override ---
      case GachaType.Event:
        {
          resPath = "Layout/Gacha/LayoutGachaEvent";
          // The event case requires nextParam[1] to hold a boxed int, because the unboxing cast
          // throws otherwise.
          GachaID = (int)nextParam[1];
          EventBanner();
          gachaDrawCount = getGachaDrawCount(GachaID);
          break;
        }
      default:
        {
          // An unknown type returns before any layout is loaded, so none of the widgets, fade
          // listeners or the ticker below are set up.
          Debug.LogError("SceneGacha [ERROR]");
          return;
        }
      }
      Debug.Log("sceneName : " + name);
      GmXMLLayout loader = new GmXMLLayout();
      GmObjLayout gachaLayout = loader.LoadFile(resPath, this, 0) as GmObjLayout;
      layout.AddObject(gachaLayout);
      this.setVisiblePrevButton(true);

      // Each type builds its own widget set. The Event type is built by EVFonts_Init and then
      // refreshed by LGFonts_update, which only touches m_pt and m_card, both created by either
      // init method.
      if (gGachaType == GachaType.Normal)
      {
        NGFonts_Init();
      }
      if (gGachaType == GachaType.Limited)
      {
        LGFonts_Init();
      }
      if(gGachaType == GachaType.Event)
      {
        EVFonts_Init();
      }
      this.setupTicker();
      fadeInListener = new User.DefaultFadeListener();
      fadeOutListener = new User.DefaultFadeListener();
      if (gGachaType == GachaType.Normal)
      {
        NGFonts_update();
      }
      if (gGachaType == GachaType.Limited)
      {
        LGFonts_update();
      }
      if (gGachaType == GachaType.Event)
      {
        LGFonts_update();
      }

      // During the limited gacha tutorial step the back button stops taking touches, so the scene
      // can only be left through the draw.
      if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
      {
        this.setTouchEnablePrevButton(false);
      }
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
    }

    public override void OnRelease()
    {
      base.OnRelease();
    }

    //----------------------------------------------------------------
    // Button
    //----------------------------------------------------------------
    public void OnTapGachaStart(GmObjUIButton touchObj)
    {
      Debug.LogError("Gacha Tapped");
      switch (gGachaType)
      {
      case GachaType.Normal:
        {
          // For the normal gacha, button 1 needs at least 200 friend points and button 2 at least
          // 2000. These thresholds are literals, separate from the master prices shown by
          // NGFonts_Init. Button 3 sends the single draw with no point check, and each request
          // sends the gacha id followed by 1.
          switch (touchObj.no)
          {
          case 1:
            {
              if (GameDocument.Doc.getFriendPoint() < 200)
              {
                this.PopUpOpen(POPUP_TYPE.OK, 1, 340, string.Empty, "フレンドポイントが足りません", string.Empty);
              }
              else
              {
                wwwParamList.Add(GACHA_ID_NORMAL_1);
                wwwParamList.Add(1);
                this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_NORMAL_1);
              }
              break;
            }
          case 2:
            {
              if (GameDocument.Doc.getFriendPoint() < 2000)
              {
                this.PopUpOpen(POPUP_TYPE.OK, 1, 340, string.Empty, "フレンドポイントが足りません", string.Empty);
              }
              else
              {
                wwwParamList.Add(GACHA_ID_NORMAL_11);
                wwwParamList.Add(1);
                this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_NORMAL_11);
              }
              break;
            }
          case 3:
            {
              wwwParamList.Add(GACHA_ID_NORMAL_1);
              wwwParamList.Add(1);
              this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_NORMAL_1);
              break;
            }
          }
          break;
        }
      case GachaType.Limited:
        {
          Debug.Log("price:" + price);
          Debug.Log("GameDocument.Doc.getCore() : " + GameDocument.Doc.getCore());
          // Any tutorial arrow is removed on every limited tap, whichever branch follows.
          TutorialArrow.DeleteAll();
          // Button 1 is the single draw costing price cores. Any other button number is treated as
          // the ten-draw, costing price * 10, so a price of 5 needs 50 cores.
          if (touchObj.no == 1)
          {
            if (GameDocument.Doc.getCore() < price)
            {
              this.PopUpOpen
              (
                POPUP_TYPE.YES_NO,
                0x2,
                340,
                string.Empty,
                "コアが足りません。\n\nコアを購入しますか？",
                string.Empty
              );
            }
            else
            {
              // In the tutorial the draw is replaced by a tutorial-advance request with no
              // parameters. It still uses request number GACHA_ID_LIMITED, so OnWWWSuccess routes
              // it to the limited effect scene.
              if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
              {
                this.WWWStart("WWW/Tutorial/WWW_NextTutorialUser", GACHA_ID_LIMITED);
              }
              else
              {
                wwwParamList.Add(GACHA_ID_LIMITED);
                wwwParamList.Add(1);
                this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_LIMITED);
              }

            }
          }
          else
          {
            if (GameDocument.Doc.getCore() < (price * 10))
            {
              this.PopUpOpen
              (
                POPUP_TYPE.YES_NO,
                0x2,
                340,
                string.Empty,
                "コアが足りません。\n\nコアを購入しますか？",
                string.Empty
              );
            }
            else
            {
              wwwParamList.Add(GACHA_ID_LIMITED_11);
              wwwParamList.Add(1);
              this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_LIMITED_11);
            }
          }
          break;
        }
      //0718追加 --- ハードコーディング override ---
      case GachaType.Event:
        {
          if (touchObj.no == 1)
          {
            // The core check applies only once a draw has been recorded. With gachaDrawCount at 0
            // the request goes out whatever the balance, for any event gacha.
            if (gachaDrawCount > 0 && GameDocument.Doc.getCore() < price)
            {
              this.PopUpOpen
              (
                POPUP_TYPE.YES_NO,
                0x2,
                340,
                string.Empty,
                "コアが足りません。\n\nコアを購入しますか？",
                string.Empty
              );
            }else{
              // Sends GachaID with the stored draw count. Request number 4 makes OnWWWSuccess
              // increment that count and save it.
              int drawNumber = gachaDrawCount;
              wwwParamList.Add(GachaID);
              wwwParamList.Add(drawNumber);
              Debug.LogError("Event Gacha: " + GachaID + " : " + drawNumber);
              this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_EVENT);
            }
          }
          else
          {
            if (GameDocument.Doc.getCore() < (price * 10))
            {
              this.PopUpOpen
              (
                POPUP_TYPE.YES_NO,
                0x2,
                340,
                string.Empty,
                "コアが足りません。\n\nコアを購入しますか？",
                string.Empty
              );
            }
            else
            {
              int drawNumber = gachaDrawCount;
              // The ten-draw id is the event id offset by 1000, so GachaID 21 is sent as 1021.
              // Request number 5 leaves the stored draw count unchanged.
              wwwParamList.Add(1000 + GachaID);
              Debug.LogError("Event Gacha 10 : " + (1000 + GachaID) + " : " + drawNumber);
              wwwParamList.Add(drawNumber);
              this.WWWStart("WWW/Gatya/WWW_GatyaDrow", GACHA_ID_EVENT_11);
            }
          }

          break;
        }
      }
    }

    //----------------------------------------------------------------
    // HTTP
    //----------------------------------------------------------------
    public override void OnWWWSuccess(int wwwNo)
    {
      base.OnWWWSuccess(wwwNo);

      // The cases match the request numbers given to WWWStart in OnTapGachaStart. Numbers 2 and 4
      // share one effect scene, and 5 and 7 share another; both of those also reset the effect
      // index to 0 with a maximum of 10.
      switch (wwwNo)
      {
      case 1:
        {
          this.nextScene = "TEST_GACHA_EFFECT_1";
          break;
        }
      case 3:
        {
          this.nextScene = "TEST_GACHA_EFFECT_NORMAL_11";
          break;
        }
      case 7:
        {
          this.nextScene = "TEST_GACHA_EFFECT_LIMITED_11";
          GameDocument.Doc.setCurrentIndexForGachaEffect(0);
          GameDocument.Doc.setMaxCountForGachaEffect(10);
          break;
        }

      case 2:
        {
          this.nextScene = "TEST_GACHA_EFFECT_2";
          TEST_GachaEffect_2.notifyGachaType(LGachaType.Payment);
          break;
        }

      case 4: //普通
        {
          this.nextScene = "TEST_GACHA_EFFECT_2";
          TEST_GachaEffect_2.notifyGachaType(LGachaType.Payment);
          // The count is advanced and saved only here, after a confirmed single event draw. A
          // request that never reaches this handler leaves the next draw's number unchanged.
          gachaDrawCount = gachaDrawCount + 1;
          setGachaDrawCount(GachaID, gachaDrawCount);
          break;
        }

      case 5://10連
        {
          this.nextScene = "TEST_GACHA_EFFECT_LIMITED_11";
          GameDocument.Doc.setCurrentIndexForGachaEffect(0);
          GameDocument.Doc.setMaxCountForGachaEffect(10);
          break;
        }

        default:
        {
          break;
        }
      }
      // The card count is read before the refresh and restored afterwards, and the refreshed value
      // is stored as the next count so later code can compare the two. For example, 40 before and
      // 50 after sets the card count to 40 and the next count to 50.
      int nowCardNum = GameDocument.Doc.getCardNum();

      GameDocument.Doc.UserData_Update();
      GameDocument.Doc.PlayerDeck_Update();

      int nextCardNum = GameDocument.Doc.getCardNum();
      GameDocument.Doc.setCardNum(nowCardNum);
      GameDocument.Doc.setNextCardNum(nextCardNum);

      Debug.Log("prevCardNum:" + nowCardNum + " nextCardNum:" + nextCardNum);
    }

    public override Boolean OnPopupEnded(int popupNo, WelteNix.GmObjUIButton btn)
    {
      Boolean ret = base.OnPopupEnded(popupNo, btn);

      // Popup 0x2 is the not-enough-cores prompt opened by OnTapGachaStart. Button 0x10000 moves
      // to SCENE_GETCORE, and any other button leaves the next scene unchanged.
      if( 0x2 == popupNo ){
        if(btn.no == 0x10000){
        Debug.Log("YESが押された");
        this.nextScene = "SCENE_GETCORE";
        }
      }

      return ret;
    }
    //----------------------------------------------------------------
    // 内部メソッド
    //----------------------------------------------------------------
    Common.LayoutNumber m_pt;
    /// <summary>
    /// Number widgets built by the *Fonts_Init methods. m_pt and m_card are refreshed by the update
    /// methods, and the rest are given fixed values once at init.
    /// </summary>
    Common.LayoutNumber one_num;
    Common.LayoutNumber one_paypt;
    Common.LayoutNumber serial_num;
    Common.LayoutNumber serial_paypt;
    Common.LayoutNumber serial_num2;
    Common.LayoutNumber serial_paypt2;
    Common.LayoutNumber_PerMax m_card;

    string m_buttonPath;
    string m_buttonPath11;
    string m_bannerPath;
    /// <summary>
    /// Master price of the limited or event gacha, set to 0 when the table has no row. The Normal
    /// type never sets it and checks literal thresholds instead.
    /// </summary>
    int price;
    int gachaDrawCount;

    /// <summary>
    /// Static, so the chosen type outlives the scene instance and is reused when the next OnInit
    /// gets no GachaType.
    /// </summary>
    private static GachaType gGachaType;

    private void NGFonts_Init()
    {
      // These defaults apply when the master table lacks a row. The single-draw hint text is set
      // only when the single-draw row exists.
      int once_price = 200;
      int burst_price = 2000;
      mst_gacha_data data1 = mst_gacha_table.Instance().FindFromPrimaryKey(GACHA_ID_NORMAL_1);
      mst_gacha_data data2 = mst_gacha_table.Instance().FindFromPrimaryKey(GACHA_ID_NORMAL_11);
      user_data_data u_data = user_data_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
      if (data2 != null)
      {
        burst_price = data2.Price;
      }
      if (data1 != null)
      {
        GmObjText m_PriceText = layout.FindObject("PriceText") as GmObjText;
        once_price = data1.Price;
        if (m_PriceText != null)
        {
          m_PriceText.SetText("フレンドポイント" + once_price + "ptでも引けるよ。");
        }
      }
      // Each widget is built into the layout, given priority 20 and positioned. Those with fixed
      // values (the counts 1 and 10 and the two prices) are drawn once here, while m_pt and m_card
      // wait for NGFonts_update.
      m_pt = new Common.LayoutNumber();
      m_pt.type = Common.LayoutNumberBase.NumberType.font_num_015;
      m_pt.buildLyt(layout, 4);
      m_pt.setPri(20);
      m_pt.setPos(465, 340);

      m_card = new Common.LayoutNumber_PerMax();
      m_card.type = Common.LayoutNumberBase.NumberType.font_num_015;
      m_card.buildLyt(layout, 11);
      m_card.setPri(20);
      m_card.setPos(440, 390);

      one_num = new Common.LayoutNumber();
      one_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
      one_num.buildLyt(layout, 3);
      one_num.setPri(20);
      one_num.setPos(335, 497);
      one_num.setcolor(0, 0, 0);
      one_num.setValue(1);
      one_num.OnUpdate();

      one_paypt = new Common.LayoutNumber();
      one_paypt.type = Common.LayoutNumberBase.NumberType.font_num_015;
      one_paypt.buildLyt(layout, 5);
      one_paypt.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
      one_paypt.setPri(20);
      one_paypt.setPos(484, 497);
      one_paypt.setcolor(0, 0, 0);
      one_paypt.setValue(once_price);
      one_paypt.OnUpdate();

      serial_num = new Common.LayoutNumber();
      serial_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
      serial_num.buildLyt(layout, 3);
      serial_num.setPri(20);
      serial_num.setPos(315, 577);
      serial_num.setcolor(0, 0, 0);
      serial_num.setValue(10);
      serial_num.OnUpdate();

      serial_paypt = new Common.LayoutNumber();
      serial_paypt.type = Common.LayoutNumberBase.NumberType.font_num_015;
      serial_paypt.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
      serial_paypt.buildLyt(layout, 5);
      serial_paypt.setPri(20);
      serial_paypt.setPos(465, 577);
      serial_paypt.setcolor(0, 0, 0);
      serial_paypt.setValue(burst_price);
      serial_paypt.OnUpdate();

      // Buttons are looked up by number. Button 1 shows by default, and button 3 replaces it when
      // the user's FreeGacha flag is 1, which also hides the single-draw count and price. u_data
      // is used without a check, so the user row must exist.
      GmObjUIButton one = layout.FindObject<GmObjUIButton>(1);
      GmObjUIButton all = layout.FindObject<GmObjUIButton>(3);

      one.visible = true;
      all.visible = false;
      if (u_data.FreeGacha == 1)
      {
        one.visible = false;
        all.visible = true;
        one_paypt.visible = false;
        one_num.visible = false;
      }
    }

    private void NGFonts_update()
    {
      // Refreshes the friend points and the card count against its maximum. It must run after
      // NGFonts_Init has created both widgets.
      m_pt.setValue(GameDocument.Doc.getFriendPoint());
      m_card.setValue(GameDocument.Doc.getCardNum(), GameDocument.Doc.getCardMax());
      m_pt.OnUpdate();
      m_card.OnUpdate();
    }

    private void LGFonts_Init()
    {
      // price is reset first, so a missing master row leaves it at 0, and then every core
      // comparison against it passes.
      price = 0;
      int gatyaID = GACHA_ID_LIMITED;
      //0718追加 --- ハードコーディング ---
      if(gGachaType == GachaType.Event){
          gatyaID = GachaID;
          EventGachaSet();
      }
      mst_gacha_data data = mst_gacha_table.Instance().FindFromPrimaryKey(gatyaID);
      if (data != null)
      {
        price = data.Price;
      }

      Debug.Log("PRIIIIIIIIIIIIIIIIICE:" + price);

      //0714 チュートリアルガチャ
      if (gGachaType == GachaType.Limited)
      {
        // Builds the price, core-balance and card widgets at fixed positions. Only the price is
        // drawn here, and the other two wait for LGFonts_update.
        one_num = new Common.LayoutNumber();
        one_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
        one_num.buildLyt(layout, 3);
        one_num.setPri(20);
        one_num.setPos(420, 320);
        one_num.setValue(price);
        one_num.OnUpdate();

        m_pt = new Common.LayoutNumber();
        m_pt.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_pt.buildLyt(layout, 3);
        m_pt.setPri(20);
        m_pt.setPos(420, 350);

        m_card = new Common.LayoutNumber_PerMax();
        m_card.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_card.buildLyt(layout, 11);
        m_card.setPri(20);
        m_card.setPos(420, 400);

      }
      else
      {
        one_num = new Common.LayoutNumber();
        one_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
        one_num.buildLyt(layout, 3);
        one_num.setPri(20);
        one_num.setPos(420, 355);
        one_num.setValue(price);
        one_num.OnUpdate();

        m_pt = new Common.LayoutNumber();
        m_pt.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_pt.buildLyt(layout, 3);
        m_pt.setPri(20);
        m_pt.setPos(420, 385);

        m_card = new Common.LayoutNumber_PerMax();
        m_card.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_card.buildLyt(layout, 11);
        m_card.setPri(20);
        m_card.setPos(420, 420);

      }

      // Outside the tutorial, the single and ten-draw rows show fixed counts 1 and 10 with fixed
      // costs 5 and 50 rather than values derived from price.
      if (!TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
      {
        serial_num2 = new Common.LayoutNumber();
        serial_num2.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_num2.buildLyt(layout, 3);
        serial_num2.setPri(20);
        serial_num2.setPos(310, 517);
        serial_num2.setcolor(0, 0, 0);
        serial_num2.setValue(1);
        serial_num2.OnUpdate();
        serial_paypt2 = new Common.LayoutNumber();
        serial_paypt2.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_paypt2.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
        serial_paypt2.buildLyt(layout, 5);
        serial_paypt2.setPri(20);
        serial_paypt2.setPos(480, 517);
        serial_paypt2.setcolor(0, 0, 0);
        serial_paypt2.setValue(5);
        serial_paypt2.OnUpdate();
        serial_num = new Common.LayoutNumber();
        serial_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_num.buildLyt(layout, 3);
        serial_num.setPri(20);
        serial_num.setPos(310, 593);
        serial_num.setcolor(0, 0, 0);
        serial_num.setValue(10);
        serial_num.OnUpdate();
        serial_paypt = new Common.LayoutNumber();
        serial_paypt.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_paypt.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
        serial_paypt.buildLyt(layout, 5);
        serial_paypt.setPri(20);
        serial_paypt.setPos(480, 593);
        serial_paypt.setcolor(0, 0, 0);
        serial_paypt.setValue(50);
        serial_paypt.OnUpdate();
      }



      // In the tutorial the title layout stops taking touches and an idle arrow is shown at fixed
      // coordinates. TutorialArrow.DeleteAll in OnTapGachaStart removes it again.
      if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
      {
        Main.getLytTitle().touchEnable = false;
        TutorialArrow.Show
        (
          TutorialArrow.ARROW_DIR.BOTTOM,
          TutorialArrow.ARROW_TYPE.IDLE,
          25,50,
          280,580
        );
      }
    }
    //0718追加 --- ハードコーディング override ---
    private Boolean IsFirstTimeFree(int gachaID)
    {
        // Returns true only for gacha ids 21, 22 and 23, which EVFonts_Init shows at zero
        // single-draw cost while their stored count is 0.
        if(gachaID == 21 || gachaID == 22  || gachaID == 23)
            return true;
        return false;
    }
    private void EVFonts_Init()
    {
      // Follows the same steps as LGFonts_Init for the event layout. The price comes from the
      // event gacha's master row, and EventGachaSet fills the description texts and the banner
      // before the widgets are built.
      price = 0;
      int gatyaID = GACHA_ID_LIMITED;
      //0718追加 --- ハードコーディング ---
      if(gGachaType == GachaType.Event){
          gatyaID = GachaID;
          EventGachaSet();
      }
      mst_gacha_data data = mst_gacha_table.Instance().FindFromPrimaryKey(gatyaID);
      if (data != null)
      {
        price = data.Price;
      }

      Debug.Log("PRIIIIIIIIIIIIIIIIICE:" + price);

      //0714 チュートリアルガチャ
      if (gGachaType == GachaType.Limited)
      {
        one_num = new Common.LayoutNumber();
        one_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
        one_num.buildLyt(layout, 3);
        one_num.setPri(20);
        one_num.setPos(420, 320);
        one_num.setValue(price);
        one_num.OnUpdate();

        m_pt = new Common.LayoutNumber();
        m_pt.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_pt.buildLyt(layout, 3);
        m_pt.setPri(20);
        m_pt.setPos(420, 350);

        m_card = new Common.LayoutNumber_PerMax();
        m_card.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_card.buildLyt(layout, 11);
        m_card.setPri(20);
        m_card.setPos(420, 400);

      }
      else
      {
        one_num = new Common.LayoutNumber();
        one_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
        one_num.buildLyt(layout, 3);
        one_num.setPri(20);
        one_num.setPos(420, 355);
        one_num.setValue(price);
        one_num.OnUpdate();

        m_pt = new Common.LayoutNumber();
        m_pt.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_pt.buildLyt(layout, 3);
        m_pt.setPri(20);
        m_pt.setPos(420, 385);

        m_card = new Common.LayoutNumber_PerMax();
        m_card.type = Common.LayoutNumberBase.NumberType.font_num_015;
        m_card.buildLyt(layout, 11);
        m_card.setPri(20);
        m_card.setPos(420, 420);

      }

      if (!TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
      {
        serial_num2 = new Common.LayoutNumber();
        serial_num2.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_num2.buildLyt(layout, 3);
        serial_num2.setPri(20);
        serial_num2.setPos(310, 517);
        serial_num2.setcolor(0, 0, 0);
        serial_num2.setValue(1);
        serial_num2.OnUpdate();
        serial_paypt2 = new Common.LayoutNumber();
        serial_paypt2.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_paypt2.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
        serial_paypt2.buildLyt(layout, 5);
        serial_paypt2.setPri(20);
        serial_paypt2.setPos(480, 517);
        serial_paypt2.setcolor(0, 0, 0);
        //0718追加 --- ハードコーディング override ---
        if (IsFirstTimeFree(GachaID)) {
          // For ids 21 to 23, the single-draw cost shows 0 until a draw has been recorded and 5
          // afterwards. All other event ids always show 5.
          int drawCount = getGachaDrawCount(GachaID);
          if (drawCount == 0) {
            serial_paypt2.setValue (0);
          } else {
            serial_paypt2.setValue (5);
          }
        } else {
          serial_paypt2.setValue(5);
        }
        serial_paypt2.OnUpdate();
        serial_num = new Common.LayoutNumber();
        serial_num.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_num.buildLyt(layout, 3);
        serial_num.setPri(20);
        serial_num.setPos(310, 593);
        serial_num.setcolor(0, 0, 0);
        serial_num.setValue(10);
        serial_num.OnUpdate();
        serial_paypt = new Common.LayoutNumber();
        serial_paypt.type = Common.LayoutNumberBase.NumberType.font_num_015;
        serial_paypt.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
        serial_paypt.buildLyt(layout, 5);
        serial_paypt.setPri(20);
        serial_paypt.setPos(480, 593);
        serial_paypt.setcolor(0, 0, 0);
        serial_paypt.setValue(50);
        serial_paypt.OnUpdate();
      }

      if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.LIMITED_GACHA))
      {
        Main.getLytTitle().touchEnable = false;
        TutorialArrow.Show
        (
          TutorialArrow.ARROW_DIR.BOTTOM,
          TutorialArrow.ARROW_TYPE.IDLE,
          25,50,
          280,580
        );
      }
    }
    private void LGFonts_update()
    {
      // Shows the core balance and the card count against its maximum. It is used for both Limited
      // and Event, so it relies on m_pt and m_card having been built by LGFonts_Init or
      // EVFonts_Init.
      m_pt.setValue(GameDocument.Doc.getCore());
      m_card.setValue(GameDocument.Doc.getCardNum(), GameDocument.Doc.getCardMax());
      m_pt.OnUpdate();
      m_card.OnUpdate();
    }

    private void EventBanner()
    {
    }

    //ボタンによるイベントガチャ切り分け
    private void EventBannerForButton()
    {
      GmObjUIButton button21 = layout.FindObject("button21") as GmObjUIButton;
      GmObjUIButton button22 = layout.FindObject("button22") as GmObjUIButton;
      GmObjUIButton button23 = layout.FindObject("button23") as GmObjUIButton;
      GmObjUIButton button26 = layout.FindObject("button26") as GmObjUIButton;
      GmObjUIButton button27 = layout.FindObject("button27") as GmObjUIButton;
      GmObjUIButton button28 = layout.FindObject("button28") as GmObjUIButton;
      // Only the button pair for GachaID 21, 22 or 23 is made visible, and any other id changes
      // nothing. Only the pair for the matching id is dereferenced, so those two must exist in the
      // layout.
      if (GachaID == 21)
      {
        button21.visible = true;
        button26.visible = true;
      }else if(GachaID == 22)
      {
        button22.visible = true;
        button27.visible = true;
      }
      else if (GachaID == 23)
      {
        button23.visible = true;
        button28.visible = true;
      }
    }

    //説明文表示
    private void EventGachaSet()
    {
      GmObjText text1 = layout.FindObject("text1") as GmObjText;
      GmObjText text2 = layout.FindObject("text2") as GmObjText;
      GmObjText text3 = layout.FindObject("text3") as GmObjText;
      GmObjText text4 = layout.FindObject("text4") as GmObjText;
      // GachaID must already be set, which OnInit does before either fonts init calls this.
      String[] gachaTexts = GameDocument.Doc.GetEventGachaTextList(GachaID);       //イベントIDから文字列を取る

      // Up to four description lines are filled in order. Strings beyond the fourth are ignored,
      // and text objects past the array length keep whatever the layout gave them.
      if (gachaTexts.Count() > 0)
      {
        text1.SetText(gachaTexts[0]);
      }
      if (gachaTexts.Count() > 1)
      {
        text2.SetText(gachaTexts[1]);
      }
      if (gachaTexts.Count() > 2)
      {
        text3.SetText(gachaTexts[2]);
      }
      if (gachaTexts.Count() > 3)
      {
        text4.SetText(gachaTexts[3]);
      }
      //イベントIDから画像を取り出し、貼り付け
      GmObjSprite banModel = layout.FindObject("banner") as GmObjSprite;
      UnityEngine.Texture2D bnTx = GameDocument.Doc.GetEventGachaBannerImage(GachaID);

      // The banner texture is applied only when both the image and the sprite exist; otherwise an
      // error is logged and the layout's own banner stays.
      if (bnTx != null && banModel != null)
      {
        banModel.SetTexture(bnTx, "bannerImage" + GachaID);
      }
      else
      {
        Debug.LogError("GetEventGachaEgachaImageGetEventGachaEgachaImage error");
      }

    }
  }
}
