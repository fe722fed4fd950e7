/*
 * Runs the card-enhancement result screen. It reads the base card's previous stats and experience
 * from nextParam and the game document, then over many frames pours the absorbed experience into
 * an experience bar, levelling the card up each time the bar fills. A phase field sequences the
 * work: phase 5 absorbs experience, phase 0 waits on a level-up banner for a tap, phases 1 to 4
 * slide the stat numbers out, swap in the new values and slide them back, and phase 6 shows a
 * skill-level banner. Each frame OnUpdate drives num_move, updatevalue, the bar, the LvUpAnim and
 * the number displays, and OnTap either advances from phase 0 or leaves once everything is
 * absorbed.
 */
using UnityEngine;
using System;

using gs = WelteNix;
using User.SQLiteModule;
using User;
using Common;
using DeckLayout;


namespace GameScene
{
    public class SceneDeckSynchroLvUp : User.Scene, gs.GmInputManager.TouchListener
    {
        private LvUpAnim m_lvup;                //レベルアップ演出     
        /// <summary>
        /// Frame counter shared by the phase 2 pause, the 60-frame wait before a skill banner and
        /// the 100-frame skill display; it is reset to 0 at each use.
        /// </summary>
        private float m_frame;                  //フレーム数
        private bool isLvup;                    //レベルアップ判定
        private int phase;                      /*ゲージ、バーの動きの状態
                                                 *    0：待機
                                                 *    1：数字が離れる
                                                 *    2：待機
                                                 *    3：数字が戻る
                                                 *    4：初期座標に戻る
                                                 *    5：経験値の吸収
                                                 *    6：スキルレベルアップ
                                                 */

        private int cost
        {
            get;
            set;
        }                                               //コスト
        private int lv
        {
            get;
            set;
        }                                               //レベル
        private float hp
        {
            get;
            set;
        }                                               //HPの基礎パラメータ
        private float atk
        {
            get;
            set;
        }                                               //攻撃力の基礎パラメータ
        private float heal
        {
            get;
            set;
        }                                               //回復力の基礎パラメータ
        private int maxLv
        {
            get;
            set;
        }                                               //最大レベル
        /// <summary>
        /// Remaining experience to pour in. Each absorbing frame drains it by ExpAddRate, and
        /// reaching the maximum level forces it to 0.
        /// </summary>
        private int getExp
        {
            get;
            set;
        }                                               //吸収するべき経験値
        /// <summary>
        /// Progress within the current level. The bar and the remaining-experience number are both
        /// derived from next_exp and now_exp.
        /// </summary>
        private float now_exp
        {
            get;
            set;
        }                                               //現在の経験値
        private float next_exp
        {
            get;
            set;
        }                                               //次のレベルまでに必要な経験

        private int afterlv
        {
            get;
            set;
        }                                               //レベルアップ後のレベル
        private int afterhp
        {
            get;
            set;
        }                                               //レベルアップ後のHP
        private int afteratk
        {
            get;
            set;
        }                                               //レベルアップ後の攻撃力
        private int afterheal
        {
            get;
            set;
        }                                               //レベルアップ後の回復力
        private float firsthp
        {
            get;
            set;
        }                                               //初期HP
        private float firstatk
        {
            get;
            set;
        }                                               //初期攻撃力
        private float firstheal
        {
            get;
            set;
        }                                               //初期回復力
        private float maxhp
        {
            get;
            set;
        }                                               //最大HP
        private float maxatk
        {
            get;
            set;
        }                                               //最大攻撃力
        private float maxheal
        {
            get;
            set;
        }                                               //最大回復力
        private bool skillLvup
        {
            get;
            set;
        }                                               //スキルレベルアップ判定

        private Common.LayoutNumber m_card_co;          //コスト
        private Common.LayoutNumber m_card_lv;          //カードのレベル
        private Common.LayoutNumber m_card_hp;          //カードのHP
        private Common.LayoutNumber m_card_atk;         //カードの攻撃力
        private Common.LayoutNumber m_card_heal;        //カードの回復力
        private Common.LayoutNumber m_now_lv;           //レベルアップ時の「カレント」のレベル表記
        private Common.LayoutNumber m_next_lv;          //次のレベルまでに必要な経験値
        private Common.LayoutNumber m_max_lv;           //最大レベル

        private User.BarObject expBar;          //経験値表現バー

        /// <summary>
        /// Running total experience. It starts from nextParam[8], grows with every absorbed amount,
        /// and is used to carry overflow into the next level.
        /// </summary>
        private int alnow_exp;                  //合成の基準となる今の経験値
        /// <summary>
        /// Cumulative level-curve threshold of the current level; each level-up subtracts it from
        /// alnow_exp.
        /// </summary>
        private int alnext_exp;                  //合成の基準となる次の経験値

        private WelteNix.GmObjSound GaugeUp;
        private WelteNix.GmObjSound LevelUp;

        /// <summary>
        /// isSoundFirst lets the gauge sound start once per fill, and isExpFirst makes the
        /// per-frame rate be computed once per level segment. Both flags are set back to true at
        /// each level-up.
        /// </summary>
        private bool isSoundFirst;
        private bool isExpFirst;
        private WelteNix.GmObjSound S_LvUp;
        /// <summary>
        /// Starting x of the level, HP, attack, recovery and current-level numbers, captured in
        /// number_init so the slide can bring them back.
        /// </summary>
        private float[] firstpos = new float[5];        //最初の座標値
        
        /// <summary>
        /// Experience moved per frame in phase 5: sized so a segment fills in about 20 frames,
        /// never below 1 and never above what is left.
        /// </summary>
        private int ExpAddRate;                 // 数値のスピード
        private float ExpUpWaitTime;            //増加停止時間

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="groupID">グループID</param>
        public SceneDeckSynchroLvUp(string name, int groupID)
            : base(name, groupID)
        {
            MyDebug.UNUSED_VARIABLE(ExpUpWaitTime);
        }

        /// <summary>
        /// バーの横幅最大値
        /// </summary>
        private int exp_width_max = 585;

        public override void OnInit()
        {
            base.OnInit();

            setVisibleTitle(true);
            
            // The back button is shown only outside the tutorial.
            if (Tutorial.TutorialSave.Instance.isTutorialEnable() == false)
            {
                setVisiblePrevButton(true);
            }

            //タッチリスナー
            layout.touchListener = this;

            //フローターチェック
            GmMain.GetBaseLayout().touchEnable = true;

            layout.touchEnable = true;
            // The scene starts in the absorbing phase.
            phase = 5;

            //カード情報の指定（ベースカードとサブカード）
            int pSerial = GameDocument.Doc.Synchro_getBaseCard_serial();
            int cardid = GameDocument.Doc.MyCard_getCardID(pSerial);
            int attr = GameDocument.Doc.MyCard_getAttribute(pSerial);
            cost = GameDocument.Doc.MyCard_getCardCost(pSerial);
            // nextParam holds the pre-enhancement values: 0 level, 1 HP, 2 attack, 3 recovery, 4
            // experience to absorb, 5 and 6 the level's required and current experience, 7 old
            // skill level, 8 total experience. The values read from the document for the same card
            // are the post-enhancement ones.
            lv = (int)nextParam[0];
            hp = (float)nextParam[1];
            atk = (float)nextParam[2];
            heal = (float)nextParam[3];
            maxLv = GameDocument.Doc.MyCard_getCardMaxLv(pSerial);

            //吸収経験地の追加
            getExp = (int)nextParam[4];

            //合成アップの成功度合いの取得
            // 合成成功の補正倍率取得
            User.SQLiteModule.UserDB.user_enhance_success_data[] dataList = User.SQLiteModule.UserDB.user_enhance_success_table.Instance().GetDataAll();
            // Only the first row of the success table is used. Result 2 multiplies the absorbed
            // experience by 1.5 and result 3 by 2, truncating, so 101 becomes 151 or 202; any
            // other result leaves it unchanged.
            if (dataList != null && dataList.Length > 0)
            {
                if (dataList[0].succesResult == 2)
                {
                    getExp = (int)(getExp * 1.5);
                }
                if (dataList[0].succesResult == 3)
                {
                    getExp = (int)(getExp * 2.0);
                }
            }

            now_exp = (float)nextParam[6];
            next_exp = (float)nextParam[5];

            alnow_exp = (int)nextParam[8];
            alnext_exp = 0;

            {
                // Level curve: cumulative experience for level lv is 20 * (lv*100/98)^2.57 *
                // 100000 / 100^2.57, rounded to the nearest integer by the *10, +5, /10 steps. Lv
                // 1 gives 15.26, then 152, 157 and finally 15; lv 2 gives 90.61, which rounds to
                // 91.
                double temp_next_exp = 20.0 * Math.Pow(((double)lv * 100.0 / 98.0), 2.57) * 100000.0 / Math.Pow(100.0, 2.57);
                int temp_value = (int)(temp_next_exp * 10.0);
                temp_value += 5;
                temp_value /= 10;

                alnext_exp = temp_value;
            }

            //レベルアップ後の値を持つ
            afterlv = GameDocument.Doc.MyCard_getCardLevel(pSerial);
            afterhp = GameDocument.Doc.MyCard_getCardHP(pSerial);
            afteratk = GameDocument.Doc.MyCard_getCardAtk(pSerial);
            afterheal = GameDocument.Doc.MyCard_getCardHeal(pSerial);

            //現在のの値を所持
            firsthp = GameDocument.Doc.Card_getHP(cardid);
            firstatk = GameDocument.Doc.Card_getAttack(cardid);
            firstheal = GameDocument.Doc.Card_getRecover(cardid);

            //最大の値を持つ
            maxhp = GameDocument.Doc.Card_getMaxHP(cardid);
            maxatk = GameDocument.Doc.Card_getMaxAttackpoint(cardid);
            maxheal = GameDocument.Doc.Card_getMaxRecovery(cardid);

            //値の初期化
            number_init();

            //カードの描画
            LayoutDeckCard cardobj = new LayoutDeckCard(layout);
            cardobj.buildLyt(cardid, attr, LayoutDeckCard.CardSize.L);
            cardobj.setPos(-40f, 45f);


            //スキル関係
            skillLvup = false;
            {
                m_lvup = new LvUpAnim();

                // Skill levels are assigned before the build calls because buildlyt_Skill reads
                // them.
                m_lvup.skillLv_before = (int)nextParam[7];
                m_lvup.skillLv_after = GameDocument.Doc.MyCard_getCard_skillLv(pSerial);
                
                //通常時レイアウト
                m_lvup.buildlyt_Normal(layout);

                Debug.Log("skillLv   before:" + m_lvup.skillLv_before + "   after:" + m_lvup.skillLv_after);

                //スキルレベル変化時のみ
                if (m_lvup.skillLv_before != m_lvup.skillLv_after)
                {
                    // Arms phase 6, which starts once absorption finishes.
                    skillLvup = true;
                    m_lvup.buildlyt_Skill(layout);
                }
            }


            //経験値バー方式
            expBar = new BarObject();
            expBar.barbuild(layout, "now_exp_head", "now_exp_main", "now_exp_foot");
            expBar.bar_resize(next_exp, now_exp, exp_width_max);

            isLvup = false;

            //サウンド関係
            GaugeUp = new WelteNix.GmObjSound("A5_03096", "Audio/se_menu/A5_03096", null, false, WelteNix.GmObjSound.SOUND_TYPE.SE, false);
            layout.AddObject(GaugeUp);
            LevelUp = new WelteNix.GmObjSound("B9_15261", "Audio/jingle_menu/B9_15261", null, false, WelteNix.GmObjSound.SOUND_TYPE.SE, false);
            layout.AddObject(LevelUp);
            S_LvUp = new WelteNix.GmObjSound("B9_15261", "Audio/jingle_menu/B9_15261", null, false, WelteNix.GmObjSound.SOUND_TYPE.SE, false);
            layout.AddObject(S_LvUp);

            isSoundFirst = true;
            isExpFirst = true;

            ExpAddRate = 0;
            ExpUpWaitTime = 0f;

        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            //移動中、もしくはまってる時
            if (phase < 5)
            {
                // num_move runs only during the level-up phases 0 to 4.
                num_move();
            }

            // Skipped in phase 3 because num_move already called updatevalue on the frame it
            // entered phase 3; a second call in phase 3 would raise lv again.
            if (phase != 3)
            {
                updatevalue();
            }

            expBar.bar_resize(next_exp, now_exp, exp_width_max);
            m_lvup.update();
            numberUpdate();

            // Lower menu touch is enabled once nothing is left to absorb, or at any time outside
            // the tutorial.
            if(getExp <= 0 || Tutorial.TutorialSave.Instance.isTutorialEnable() == false )
            {
                User.Main.getLytLower().touchEnable = true;
            }
        }

        /// <summary>
        /// 値の初期化
        /// </summary>
        private void number_init()
        {
            // Builds the stat numbers on the scene layout. Cost and maximum level are set only
            // here; the other numbers get their values through numberValue_set.
            m_card_co = new Common.LayoutNumber();
            m_card_co.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_card_co.buildLyt(layout, 2);
            m_card_co.setPos(615, 61);
            m_card_co.setPri(30);
            m_card_co.setValue(cost);

            m_card_lv = new Common.LayoutNumber();
            m_card_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_card_lv.buildLyt(layout, 2);
            m_card_lv.setPos(615, 111);
            m_card_lv.setPri(30);
         
            m_card_hp = new Common.LayoutNumber();
            m_card_hp.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_card_hp.buildLyt(layout, 4);
            m_card_hp.setPos(615, 161);
            m_card_hp.setPri(30);

            m_card_atk = new Common.LayoutNumber();
            m_card_atk.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_card_atk.buildLyt(layout, 4);
            m_card_atk.setPos(615, 211);
            m_card_atk.setPri(30);

            m_card_heal = new Common.LayoutNumber();
            m_card_heal.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_card_heal.buildLyt(layout, 4);
            m_card_heal.setPos(615, 261);
            m_card_heal.setPri(30);

            m_now_lv = new Common.LayoutNumber();
            m_now_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_now_lv.buildLyt(layout, 2);
            m_now_lv.setPos(82, 318);
            m_now_lv.setPri(30);

            m_next_lv = new Common.LayoutNumber();
            m_next_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_next_lv.fontAnchor = Common.LayoutNumber.FontAnchor.Left;
            m_next_lv.buildLyt(layout, 7);
            m_next_lv.setPos(207, 318);
            m_next_lv.setPri(30);

            m_max_lv = new Common.LayoutNumber();
            m_max_lv.type = Common.LayoutNumberBase.NumberType.font_num_009;
            m_max_lv.buildLyt(layout, 2);
            m_max_lv.setPos(607, 318);
            m_max_lv.setPri(30);
            m_max_lv.setValue(maxLv);

            //フェーズごとの座標値の挿入
            firstpos[0] = m_card_lv.posX;
            firstpos[1] = m_card_hp.posX;
            firstpos[2] = m_card_atk.posX;
            firstpos[3] = m_card_heal.posX;
            firstpos[4] = m_now_lv.posX;

            m_max_lv.OnUpdate();
            m_card_co.OnUpdate();
            numberValue_set();
            numberUpdate();
        }

        /// <summary>
        /// 値のセット
        /// </summary>
        private void numberValue_set()
        {
            // Stats are shown truncated to int; the current-level number mirrors lv.
            m_card_lv.setValue(lv);
            m_card_hp.setValue((int)hp);
            m_card_atk.setValue((int)atk);
            m_card_heal.setValue((int)heal);
            m_now_lv.setValue(lv);
        }

        /// <summary>
        /// 値の更新
        /// </summary>
        private void numberUpdate()
        {
            // The remaining-experience number is recomputed every frame from next_exp minus
            // now_exp, truncated to int; at maximum level both are 0, so it shows 0.
            m_next_lv.setValue((int)(next_exp - now_exp));
            m_card_lv.OnUpdate();
            m_card_hp.OnUpdate();
            m_card_atk.OnUpdate();
            m_card_heal.OnUpdate();
            m_now_lv.OnUpdate();
            m_next_lv.OnUpdate();
        }

        /// <summary>
        /// 値の更新
        /// </summary>
        private void updatevalue()
        {
            // Runs once per level-up, on the frame num_move moves from phase 2 to phase 3: it
            // raises lv, steps the stats and rebases experience onto the new level.
            if (isLvup && phase == 3)
            {
                //値を更新
                lv++;
                cardparam_count();
                numberValue_set();

                int temp_next_exp = 0;
                int next_next_exp = 0;

                //次の経験値計算
                double temp_now_exp1 = 20.0 * Math.Pow(((double)lv * 100.0 / 98.0), 2.57) * 100000.0 / Math.Pow(100.0, 2.57);
                double temp_now_exp2 = 20.0 * Math.Pow(((double)(lv - 1) * 100.0 / 98.0), 2.57) * 100000.0 / Math.Pow(100.0, 2.57);
                int now_value1 = (int)(temp_now_exp1 * 10.0);
                int now_value2 = (int)(temp_now_exp2 * 10.0);
                now_value1 += 5;
                now_value2 += 5;
                now_value1 /= 10;
                now_value2 /= 10;

                temp_next_exp = now_value1;
                next_next_exp = now_value2;

                if (lv >= maxLv)
                {
                    temp_next_exp = 0;
                }

                // Carry-over: total experience minus the previous level's cumulative threshold, so
                // an overshoot on the last absorbing frame is kept.
                now_exp = alnow_exp - alnext_exp;
                next_exp = now_value1 - next_next_exp;

                alnext_exp = temp_next_exp;

                // At maximum level absorption stops: remaining experience is discarded and the bar
                // is emptied.
                if (lv >= maxLv)
                {
                    getExp = 0;
                    next_exp = 0f;
                    now_exp = 0f;
                }

                // Resets the shared frame counter for the next wait.
                m_frame = 0f;

                Debug.Log("!!!  isExpFirst : " + isExpFirst);
            }

            else if (!isLvup && phase == 5)
            {
                // Absorbs only while experience remains and the card is below maxLv.
                if (getExp > 0 && lv != maxLv)
                {
                    if (isExpFirst == true)
                    {
                        isExpFirst = false;

                        // On the first frame of each segment the rate is the remaining need over
                        // 20, or getExp over 20 if that rate exceeds the pool or the pool cannot
                        // fill the level, with a floor of 1. A need of 76 with a pool of 300 gives
                        // 3 per frame; a pool of 40 gives 2.
                        ExpAddRate = (int)((next_exp - now_exp) / 20);

                                if (ExpAddRate > getExp || getExp < next_exp - now_exp)
                                {
                                    ExpAddRate = getExp / 20;

                                }

                                //もし毎フレ値が1未満ならば
                                if (ExpAddRate < 1)
                                {
                                    ExpAddRate = 1;

                                }

                    }

                    // Clamping lets the last step take exactly what is left, leaving getExp at 0.
                    if (ExpAddRate > getExp)
                    {
                        ExpAddRate = getExp;
                    }


                    if (isSoundFirst)
                    {
                        isSoundFirst = false;

                        GaugeUp.Play(true);
                    }
                    
                    //毎フレーム値を増やす
                    getExp -= ExpAddRate;
                    now_exp += ExpAddRate;
                    alnow_exp += ExpAddRate;


                    //既定値値を満たしたらLvUp
                    if (((next_exp - now_exp) <= 0))
                    {
                        isLvup = true;
                        phase = 0;

                        m_lvup.CardLvupAnim_Lv = lv;
                        m_lvup.open();
                        Debug.Log("Lv up!!");

                        isSoundFirst = true;
                        isExpFirst = true;
                        LevelUp.Play(true);
                    }


                    if (getExp < 0)
                    {
                        m_frame = 0f;
                    }
                }
                //吸収するべきEXPを消費しきった状態
                else                    
                {
                    // Nothing left to absorb, or maximum level reached: count frames, and after 60
                    // open the skill banner if the skill level changed.
                    m_frame += WelteNix.GmDefine.deltaframe;
                    //スキルLvアップ判定があったら
                    if (skillLvup && m_frame >= 60)
                    {
                        m_frame = 0f;
                        phase = 6;
                        // The banner is switched to skill mode before it opens, so update drives
                        // the skill sprites.
                        m_lvup.LvupType = true;
                        m_lvup.Sopen();
                        S_LvUp.Play(true);
                    }

                }
            }
            else if (phase == 6 && getExp <= 0)
            {
                // The skill banner stays for 100 frames, then closes and the scene returns to
                // phase 5. With skillLvup now false, the scene idles there until the exit tap.
                m_frame += WelteNix.GmDefine.deltaframe;
                if (m_frame >= 100)
                {
                    m_lvup.Sclose();
                    skillLvup = false;
                    phase = 5;
                }
            }
        }

        /// <summary>
        /// 値の移動
        /// </summary>
        private void num_move()
        {
            // Moves the stat numbers through the level-up animation one step per frame.
            switch (phase)
            {
                //待機
                case 0: break;

                //数値を移動
                case 1:
                    m_card_lv.posX -= 20f;
                    m_card_hp.posX -= 20f;
                    m_card_atk.posX -= 20f;
                    m_card_heal.posX -= 20f;
                    m_now_lv.posX -= 4f;


                    // Level, HP, attack and recovery numbers move 20 per frame, so after three
                    // frames they sit 60 left of their start and this phase ends; the
                    // current-level number moves 4 per frame.
                    if (firstpos[0] - 60f == m_card_lv.posX)
                    {
                        phase = 2;
                    }
                    break;

                //ちょっと待機
                case 2:
                    m_card_lv.visible = false;
                    m_card_hp.visible = false;
                    m_card_atk.visible = false;
                    m_card_heal.visible = false;
                    m_now_lv.visible = false;

                    // Numbers stay hidden for 20 frames. Then phase 3 is entered and updatevalue
                    // is called directly, so the new level is applied before the numbers reappear.
                    m_frame += WelteNix.GmDefine.deltaframe;
                    if (m_frame >= 20f)
                    {
                        phase = 3;
                        updatevalue();
                    }
                    break;

                //少し中心に寄る
                case 3:
                    m_card_lv.visible = true;
                    m_card_hp.visible = true;
                    m_card_atk.visible = true;
                    m_card_heal.visible = true;
                    m_now_lv.visible = true;

                    // They reappear 10 right of their start (4 for the current level), so the next
                    // step lands them back exactly in place.
                    m_card_lv.posX = firstpos[0] + 10f;
                    m_card_hp.posX = firstpos[1] + 10f;
                    m_card_atk.posX = firstpos[2] + 10f;
                    m_card_heal.posX = firstpos[3] + 10f;
                    m_now_lv.posX = firstpos[4] + 4f;
                    phase = 4;
                    break;

                //初期座標に戻る
                case 4:
                    m_card_lv.posX -= 10f;
                    m_card_hp.posX -= 10f;
                    m_card_atk.posX -= 10f;
                    m_card_heal.posX -= 10f;
                    m_now_lv.posX -= 4f;


                    // Closing the banner and clearing isLvup returns the scene to absorbing on the
                    // next frame.
                    m_lvup.close();
                    isLvup = false;

                    phase = 5;
                    break;
            }
        }

        /// <summary>
        /// 現在のパラメータの計算
        /// </summary>
        private void cardparam_count()
        {

            // Linear growth per level of (max - base) / (maxLv - 1): base HP 100, max 1000 and
            // maxLv 10 add 100 per level. At afterlv the exact document values replace the running
            // float sums.
            hp = hp + (maxhp - firsthp) / (float)(maxLv - 1);
            atk = atk + (maxatk - firstatk) / (float)(maxLv - 1);
            heal = heal + (maxheal - firstheal) / (float)(maxLv - 1);

            if (lv == afterlv)
            {
                hp = afterhp;
                atk = afteratk;
                heal = afterheal;
            }

        }



        public void OnTouchBegan(float x, float y, WelteNix.GmObjDraw touchObj)
        {

        }

        public void OnTouchMoved(float x, float y, WelteNix.GmObjDraw touchObj)
        {

        }

        public void OnTouchEnded(float x, float y, WelteNix.GmObjDraw touchObj)
        {

        }

        public void OnTap(float x, float y, WelteNix.GmObjDraw touchObj)
        {
            // Taps are ignored while the banner is moving. In phase 0 a tap starts the number
            // slide. Once all experience is absorbed and no skill banner is pending, a tap calls
            // prevSceneChange twice.
            if (phase == 0 && m_lvup.dir == 0)
            {
                phase = 1;
            }
            else if (getExp <= 0 && skillLvup == false && m_lvup.dir == 0)
            {
                prevSceneChange();
                prevSceneChange();
            }
        }

        public void OnLongTouch(float x, float y, gs.GmObjDraw touchObj)
        {

        }
    }
}
