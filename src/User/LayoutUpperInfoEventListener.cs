/*
 * Drives the upper status header. OnInit looks up sprites in the upper layout, then builds,
 * positions and colours the number widgets and two bars. OnUpdate reads values from GameDocument
 * each frame and pushes them into those widgets. It computes current stamina from a
 * server-adjusted clock in 600-second recovery steps, and rebuilds the leader card icon when the
 * active deck's leader serial or card ID changes or when check_DataReload is set. The static time
 * helpers share GmDeltaTime and OrgStamina, so initializeSvTime must run before the stamina
 * figures mean anything. BarObject sizes a three-sprite gauge.
 */
using System;
using WelteNix;
using UnityEngine;

namespace User
{
    public class LayoutUpperInfoEventListener : GmObject.EventListener
    {

        /// <summary>
        /// This sprite is created by changeLeader and released on the next swap, so at most one
        /// leader icon sits in the layout.
        /// </summary>
        GmObjSprite m_leaderCardIcon;
        GmObjSprite m_leaderAttribute;
        /// <summary>
        /// The card ID last shown. OnUpdate compares it with the ID under the current serial to
        /// catch a card change that keeps the same serial.
        /// </summary>
        int m_leaderCardID = 0;

        // 各ナンバー
        Common.LayoutNumber_PerMax m_numCards;
        Common.LayoutNumber_PerMax m_numEne;
        Common.LayoutNumber_PerMax m_numExp;

        Common.LayoutNumber_Digit m_numCoin;
        Common.LayoutNumber m_numCore;
        Common.LayoutNumber m_numLevel;
        Common.LayoutNumber_Timer m_hpTimer;

        // 各バー
        BarObject m_barExp;
        BarObject m_barEne;

        // 現状の情報は毎回取り直すと重そうなので
        // キャッシュしておいて使い回し
        GameDocument m_doc;

        // キャッシュしておく文字情報類
        GmObjText m_userName;
        GmObjSprite m_headerLv;

        /// <summary>
        /// The serial is reset to 0 in OnInit, so the first frame whose deck leader has a different
        /// serial triggers changeLeader.
        /// </summary>
        int m_leaderSerial = 0;
        int m_leaderSerial_next = 0;
        /// <summary>
        /// The login time is seeded in OnInit, so the first update does not report a change.
        /// </summary>
        DateTime m_loginTime;

        // リロードチェック用
        static public bool check_DataReload { get; set; }

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="thisObj"></param>
        public void OnInit(GmObject thisObj)
        {
            // cashe
            m_doc = GameDocument.Doc;
            // All widgets are created before any buildLyt call, because the build, position and
            // colour steps below use them.
            m_hpTimer = new Common.LayoutNumber_Timer();
            m_numCards = new Common.LayoutNumber_PerMax();
            m_numEne = new Common.LayoutNumber_PerMax();
            m_numExp = new Common.LayoutNumber_PerMax();
            m_numCoin = new Common.LayoutNumber_Digit();
            m_numCore = new Common.LayoutNumber();
            m_numLevel = new Common.LayoutNumber();
            m_barExp = new BarObject();
            m_barEne = new BarObject();

            GmObjLayout upLyt = Main.getLytUpper();
            // The bars and number widgets are all built inside this child layout. The name and
            // level sprites come from the upper layout itself.
            GmObjLayout lyt = upLyt.FindObject("システム上部情報レイアウト") as GmObjLayout;

            m_userName = upLyt.FindObject("PlayerName") as GmObjText;
            m_headerLv = upLyt.FindObject("headerLv") as GmObjSprite;
            // Each bar needs its head, main and foot sprites by name. barbuild also records the
            // foot's starting x.
            m_barExp.barbuild(lyt, "exp_head", "exp_main", "exp_foot");
            m_barEne.barbuild(lyt, "ene_head", "ene_main", "ene_foot");

            // calcSpeed
            m_hpTimer.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;

            // font
            m_hpTimer.type = Common.LayoutNumberBase.NumberType.font_num_001;
            m_numCoin.type = Common.LayoutNumberBase.NumberType.font_num_013;
            m_numLevel.type = Common.LayoutNumberBase.NumberType.font_num_028;
            m_numExp.type = Common.LayoutNumberBase.NumberType.font_num_028;
            m_numEne.type = Common.LayoutNumberBase.NumberType.font_num_029;

            // build 
            m_hpTimer.buildLyt(lyt, 10);
            m_hpTimer.setScaleXY(0.83f);
            m_numCards.buildLyt(lyt, 11);
            m_numCards.numberLimitFlag = false; // 総計値
            m_numCoin.buildLyt(lyt, 11);
            m_numCore.buildLyt(lyt, 3);
            m_numEne.buildLyt(lyt, 11);
            m_numExp.buildLyt(lyt, 11);
            m_numLevel.buildLyt(lyt, 3);            
            // pos 
            m_hpTimer.setPos(219f, 110f); // 現在
            m_numCards.setPos(614f, 110f);
            m_numCoin.setPos(611f, 22f);
            m_numCore.setPos(614f, 66f);
            m_numLevel.setPos(280f, 68f);
            m_numEne.setPos(483f, 120f);
            m_numExp.setPos(483f, 76f);
            // color
            m_numCards.setcolor(0.4f, 1f, 0.3f);
            m_numCore.setcolor(1f, 0.4f, 0.3f);
            m_numCoin.setcolor(0.2f, 0.45f, 1f);

            // leaderCard
            m_leaderCardIcon = null;
            Debug.Log("UpperInfo Init");

            // Both serials start at 0 so that OnUpdate's comparison decides when the first icon is
            // built.
            m_leaderSerial = 0;
            m_leaderSerial_next = 0;
            m_leaderAttribute = lyt.FindObject("LCardAttribute") as GmObjSprite;
            // The attribute sprite starts tinted to half-brightness grey. changeLeader changes
            // only its texture frame.
            m_leaderAttribute.colorR = 0.5f;
            m_leaderAttribute.colorG = 0.5f;
            m_leaderAttribute.colorB = 0.5f;

            m_loginTime = GameDocument.Doc.getLogin();
        }

        /// <summary>
        /// リーダーカードを交換
        /// </summary>
        public void changeLeader()
        {
            // If either layout cannot be found, nothing changes, including m_leaderCardID.
            GmObjLayout upLyt = Main.getLytUpper();

            if (upLyt != null)
            {
                GmObjLayout lyt = upLyt.FindObject("システム上部情報レイアウト") as GmObjLayout;
                if (lyt != null)
                {

                    // 生成されている 
                    if (m_leaderCardIcon != null)
                    {
                        // The previous icon is released before a new one is made, so repeated
                        // calls do not stack sprites.
                        lyt.ReleaseObject(m_leaderCardIcon);
                        m_leaderCardIcon = null;
                    }


                    int serial = GameDocument.Doc.getActiveDeckLeaderCardSerial();     // シリアルナンバー

                    int cardID = GameDocument.Doc.MyCard_getCardID(serial); // カードID

					int evaNo = GameDocument.Doc.getEvaNo();
					// The value is remapped to a texture frame: 0 becomes 4, 1 stays 1, 2 becomes
					// 0, and any other value passes through unchanged.
					switch (GameDocument.Doc.getEvaNo()) {
						case 0:
							evaNo = 4;
							break;
						case 1:
							evaNo = 1;
							break;
						case 2:
							evaNo = 0;
							break;
						}

                    int imgID = GameDocument.Doc.Card_getImageID(cardID); // イメージID

                    // The image ID is zero-padded to four digits. For example, 37 gives
                    // "card_icon_0037" and "card/card_0037".
                    string name = string.Format("card_icon_{0:D4}", imgID);
                    string path = string.Format("card/card_{0:D4}", imgID); // 画像パス.

                    m_leaderCardIcon = new GmObjSprite("leader_card", name, path, 0,
                        lyt.layer, 2, 0, 0, 0, 0, GmObjSprite.ANCHOR.TOP_LEFT);

                    m_leaderCardIcon.posX = 5;
                    m_leaderCardIcon.posY = 2;

                    lyt.AddObject(m_leaderCardIcon);


					// The attribute frame is set only after the new icon is added.
					m_leaderAttribute.texAnimNo = evaNo;

                    // Recording the ID here stops OnUpdate's card ID check from calling
                    // changeLeader again next frame.
                    m_leaderCardID = cardID;
                    Debug.LogWarning("リーダーカード変更 : " + cardID);
                }
            }
        }



        #region 時間 関連

        /// <summary>
        /// These statics are shared by the time helpers: the server-minus-local clock offset, the
        /// last computed clock reading, the stamina baseline, and the stamina shown last frame.
        /// </summary>
        static TimeSpan GmDeltaTime;
        static DateTime GmTimeNow;
        static int OrgStamina;
        public static int _currentStamina;


        public static void initializeSvTime()
        {
            Debug.LogWarning("initializeSvTime");
            // For example, a server time of 12:00:30 read at a local 12:00:00 gives +30 seconds,
            // which getNowTime then adds to every local reading.
            GmDeltaTime = GameDocument.Doc.getSvTime() - DateTime.Now;

            // The baseline is taken right after the offset is set, because GetOrgStamina depends
            // on getNowTime.
            OrgStamina = GetOrgStamina();
        }

        public static void updateSvStamina()
        {
            // The baseline is recomputed so that stamina changes on the server show from the next
            // frame.
            OrgStamina = GetOrgStamina();
        }

        /// <summary>
        /// 現在時刻を取得
        /// </summary>
        /// <returns></returns>
        public static DateTime getNowTime()
        {
            // Local time shifted by the stored offset stands in for server time.
            GmTimeNow = System.DateTime.Now.Add(GmDeltaTime);
            return GmTimeNow;
        }

        //テストAPIのサーバーで計算した経過時間を求める
        private int getNowTimeSeconds()
        {
            // While getSvTime still returns the value read at initializeSvTime, this equals the
            // local seconds elapsed since then.
            return (int)(getNowTime() - GameDocument.Doc.getSvTime()).TotalSeconds;
        }

        static int GetRecoverEndTotalTimeSec()
        {
            // Total recovery time is the missing points times 600 seconds. With max 50 and
            // baseline 47, that is 3 * 600 = 1800. A baseline above max gives a negative total.
            int MaxStamina = GameDocument.Doc.getEnergyMax();	// スタミナ 最大値を取得
            int orgStamina = OrgStamina;		                // サーバースタミナ

            int stamina = MaxStamina - orgStamina;				// あと何回復すべき？

            int recoverSpan = 10 * 60;							// 10 分（解消数)
            int recoverSpan_Sec = stamina * recoverSpan;		// あと何秒で回復する

            // 回復終了までのトータル時間.
            return recoverSpan_Sec;
        }

        /// <summary>
        /// 回復完了時刻を取得 秒
        /// </summary>
        /// <returns></returns>
        static int GetRecoverEndTime()
        {
            // This adds the total to the stamina timestamp and subtracts the current
            // server-adjusted time, so the result goes negative once full recovery time has
            // passed.
            int sec = GetRecoverEndTotalTimeSec();
            DateTime wday = GameDocument.Doc.getStaminaTime();
            DateTime wdayAdd = wday.AddSeconds(sec);
            return (int)(wdayAdd - getNowTime()).TotalSeconds;
        }

        /// <summary>
        /// スタミナ補正値を取得 秒
        /// </summary>
        /// <returns></returns>
        static int GetStaminaCorrection()
        {
            // Counts whole 600-second steps since the stamina timestamp. A timestamp in the future
            // counts as 0. For example, 1250 seconds gives 2.
            TimeSpan ts = getNowTime() - GameDocument.Doc.getStaminaTime();
            int sec = (int)ts.TotalSeconds;
            if (sec <= 0)
            {
                sec = 0;
            }
            // 10 分ベース ( 10 * 60 = 600 )
            int retVal = sec / 600;
            return retVal;
        }

        /// <summary>
        /// 次の数値までの再生時極序実数
        /// </summary>
        /// <returns></returns>
        static int GetStaminaTimeSecond()
        {
            // The remainder is the seconds to the next point. For example, 1000 seconds remaining
            // gives 400. A negative total gives a zero or negative remainder, which OnUpdate
            // clamps to 0.
            int sec = GetRecoverEndTime() % 600;
            return sec;
        }

        /// <summary>
        /// スタミナ補正済みの初期値を求める
        /// </summary>
        /// <returns></returns>
        static int GetOrgStamina()
        {
            // The steps already elapsed are subtracted, so that adding the current step count back
            // in OnUpdate counts only steps gained since the baseline. For example, energy 40 with
            // 2 steps at baseline and 5 steps later gives 38 + 5 = 43.
            int org = GameDocument.Doc.getEnergy();
            return org - GetStaminaCorrection();
        }

        #endregion

        public void OnUpdate(GmObject thisObj)
        {
            // Every widget is refreshed each frame from the cached document, with no change
            // detection.
            m_userName.SetText(m_doc.getUserName());
            m_numCards.setValue(m_doc.getCardNum(), m_doc.getCardMax());
            m_numCoin.setValue(m_doc.getCoin());
            m_numCore.setValue(m_doc.getCore());
            m_numLevel.setValue(m_doc.getLv());
            m_numExp.setValue(m_doc.getExp(), m_doc.getNeedExp());
            int tLv = m_doc.getLv();
            // The level number shifts right as digits are added: 1 to 9 sits at 275, 10 to 99 at
            // 290, and 100 or more at 305.
            if (tLv >= 10 && tLv < 100)
            {
                m_numLevel.posX = 290.0f;
            }
            else if (tLv >= 100)
            {
                m_numLevel.posX = 305.0f;
            }
            else
            {
                m_numLevel.posX = 275.0f;
            }

            m_headerLv.posX = 210.0f;

            m_numCards.OnUpdate();
            m_numCoin.OnUpdate();
            m_numCore.OnUpdate();
            m_numLevel.OnUpdate();
            m_numExp.OnUpdate();

            // A changed login time is only recorded and logged. No widget depends on it.
            DateTime tlogintime = GameDocument.Doc.getLogin();
            if (m_loginTime != tlogintime)
            {
                m_loginTime = tlogintime;

                Debug.LogWarning("ユーザー情報の更新が行われました");
                Debug.LogWarning("ログイン時間 :" + m_loginTime);
            }


            int maxStamina = GameDocument.Doc.getEnergyMax();
            int stCor = GetStaminaCorrection();
            int expNumber = m_doc.getExp();
            // Stamina is not capped at the maximum here. The bar caps its own width, and the timer
            // hides at or above the maximum.
            int reStamina = OrgStamina + stCor;
            _currentStamina = reStamina;

            // Hpによる表示制御
            m_hpTimer.visible = true;
            if (reStamina >= maxStamina)
            {
                m_hpTimer.visible = false;
            }


            // Remaining seconds are split into minutes and seconds. For example, 400 gives m = 6
            // and s = 40.
            int time = GetStaminaTimeSecond();
            if (time <= 0)
            {
                time = 0;
            }
            int s = time % 60;
            int m = time / 60;


            m_hpTimer.setValue(0, m, s);
            m_hpTimer.OnUpdate();


            // Both gauges are drawn on a 275-unit track. The energy gauge uses the uncapped
            // computed stamina.
            m_barExp.bar_resize(m_doc.getNeedExp(), expNumber, 275);
            m_barEne.bar_resize(m_doc.getEnergyMax(), reStamina, 275);


            m_numEne.setValue(reStamina, m_doc.getEnergyMax());
            m_numEne.OnUpdate();


            m_leaderSerial_next = m_doc.getActiveDeckLeaderCardSerial();
            // Both checks can run in the same frame. After a serial change the serials are equal,
            // and because changeLeader records the card ID, the second check usually finds no
            // difference.
            if (m_leaderSerial != m_leaderSerial_next)
            {
                m_leaderSerial = m_leaderSerial_next;
                changeLeader();
            }
            if (m_leaderSerial == m_leaderSerial_next)
            {
                int cardID = m_doc.MyCard_getCardID(m_leaderSerial_next);
                if (m_leaderCardID != cardID)
                {
                    m_leaderCardID = cardID;
                    changeLeader();
                }
            }

            // Other code sets this flag to force one rebuild. It is cleared afterwards, so the
            // rebuild happens once per set.
            if (check_DataReload)
            {
                changeLeader();
                check_DataReload = false;
            }
        }

        public void OnRelease(GmObject thisObj)
        {
        }
    }

    // -----------------------------------------

    public class BarObject
    {

        // [0]:頭 [1]:本体 [2]:終
        GmObjSprite[] b_num;

        /// <summary>
        /// The foot sprite's original x, recorded by barbuild. The foot is repositioned from it on
        /// every resize.
        /// </summary>
        private float firstpos
        {
            get;
            set;
        }


        /// <summary>
        /// Visibility is applied to the head, body and foot together, so the bar shows or hides as
        /// one piece.
        /// </summary>
        private bool visible
        {
            set
            {
                for (int i = 0; i < 3; i++)
                {
                    b_num[i].visible = value;
                }
            }
        }

        public BarObject()
        {
            b_num = new GmObjSprite[3];
        }

        /// <summary>
        /// This must run before bar_resize, which reads all three sprites and firstpos.
        /// </summary>
        public void barbuild(GmObjLayout lyt, string head, string main, string foot)
        {
            b_num[0] = lyt.FindObject(head) as GmObjSprite;
            b_num[1] = lyt.FindObject(main) as GmObjSprite;
            b_num[2] = lyt.FindObject(foot) as GmObjSprite;
            firstpos = b_num[2].posX;
        }

        /// <summary>
        /// The body width is barsize / max * now, capped at barsize. For example, 275 / 50 * 20 =
        /// 110. The foot is then moved to firstpos + width - 7, so it overlaps the body's end by 7
        /// units.
        /// </summary>
        public void bar_resize(float max, float now, int barsize)
        {
            // バーサイズ変更
            b_num[1].sizeWidth = barsize / max * now;
            if (b_num[1].sizeWidth >= barsize)
            {
                b_num[1].sizeWidth = barsize;
            }

            // 終端のサイズを再度初期値に戻す
            b_num[2].posX = firstpos + b_num[1].sizeWidth - 7f;

            // The whole bar hides when the width is not positive or now is at most 0. For example,
            // a max of 0 with now at 0 gives a NaN width, but the now check still hides the bar.
            if (b_num[1].sizeWidth <= 0 || now <= 0)
            {
                visible = false;
            }
            else
            {
                visible = true;
            }

        }
    }
}
