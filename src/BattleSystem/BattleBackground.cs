/*
 * Runs the enemy side of a battle and the background that changes with each wave.
 * BattleEnemyTask.init builds one enemy object for each Angel or ATField entry in the battle data.
 * It places the barrier enemies at positions chosen from the Angel's barrier count, then asks
 * BattleBG to fade in the first wave's image. Each update ticks every enemy and the background,
 * then calls entry on a wave's enemies when the battle data's current wave number changes. Static
 * helpers reach the live task through gSelf, which init sets and finalize clears, and they return
 * defaults when it is null. receiveRequest turns attack requests into damage that is written back
 * to the battle data.
 */
using UnityEngine;
using System.Collections.Generic;

using Common;
using WelteNix;
using static GameDocument;
using GameDoc;
using GameScene;


namespace BattleSystem
{
    /// <summary>
    /// Background for each wave: fades out, swaps to the next wave's image, then fades back in.
    /// </summary>
    public class BattleBG
    {
        /// <summary>
        /// These are the fade states. At the start of each update m_state is moved to m_stateNext,
        /// so a request from changeBattle or battleStart takes effect on the next update.
        /// </summary>
        public const int STATE_IDLE = 0;
        public const int STATE_BG_FO = 1;
        public const int STATE_BG_FI = 2;

        /// <summary>
        /// Holds the background sprite now shown. It stays null until the first fade-in builds it.
        /// </summary>
        GmObjSprite m_bg;
        /// <summary>
        /// Holds the wave number whose BG ID is looked up when the fade-in begins.
        /// </summary>
        int m_battleCount;

        /// <summary>
        /// m_state is the state being run and m_stateNext is the one requested. When the two
        /// differ, update treats the call as the first update of the new state.
        /// </summary>
        int m_state;
        int m_stateNext;

        /// <summary>
        /// Alpha is written to the sprite on every update; it starts fully opaque.
        /// </summary>
        float m_alpha;

        public BattleBG()
        {
            m_bg = null;
            m_battleCount = 0;

            m_state = STATE_IDLE;
            m_stateNext = STATE_IDLE;

            m_alpha = 1.0f;
        }


        /// <summary>
        /// Requests a fade-out. The wave number is stored now, but the new image is only loaded
        /// once the fade-out ends and fade-in begins. Calling this while already fading out does
        /// not reset alpha, because no state change is seen.
        /// </summary>
        public void changeBattle(int battlecount)
        {
            m_battleCount = battlecount;
            m_stateNext = STATE_BG_FO;

        }
        /// <summary>
        /// Skips the fade-out and goes straight to fade-in, so the image for battlecount is built
        /// on the next update.
        /// </summary>
        public void battleStart(int battlecount)
        {
            m_battleCount = battlecount;
            m_stateNext = STATE_BG_FI;

        }


        /// <summary>
        /// Steps the state machine once and writes alpha to the sprite. The pending state is taken
        /// before the switch, so a newly requested state runs its first-update block in the same
        /// call.
        /// </summary>
        public void update()
        {
            bool isFirst = false;
            if(m_state != m_stateNext)
            {
                m_state = m_stateNext;
                isFirst = true;
            }

            switch(m_state)
            {
                case STATE_IDLE:
                    if(isFirst)
                    {
                        // Entering idle pins alpha at exactly 1. This removes the overshoot from
                        // fade-in, where 14 steps of 0.075 reach about 1.05.
                        m_alpha = 1.0f;
                    }
                    
                    break;
                case STATE_BG_FO:
                    {

                        if (isFirst)
                        {
                            // Fade-out always starts from full opacity, even when it cuts into a
                            // fade-in partway through.
                            m_alpha = 1.0f;
                        }


                        // 0.075 per update takes about 14 updates to fade fully.
                        m_alpha -= 0.075f;
                        // After 14 steps alpha is about -0.05. That value is still written to the
                        // sprite this update, and the next update's fade-in resets it to 0.
                        if (m_alpha <= 0)
                        {
                            // Fade-out always leads into fade-in, which is where the image is
                            // replaced.
                            m_stateNext = STATE_BG_FI;
                        }
                    }
                    break;

                case STATE_BG_FI:
                    {
                        if (isFirst)
                        {
                            // Fade-in starts fully transparent, so the new sprite never appears at
                            // full strength.
                            m_alpha = 0;

                            // The old image is released before the new one is made, so only one is
                            // ever kept.
                            if (m_bg != null)
                            {
                                SceneBattle.ReleaseObject(m_bg);
                                m_bg = null;
                            }

                            // The BG ID is read for the wave number stored by changeBattle or
                            // battleStart.
                            int bgID = Doc.BatData_getBGID(m_battleCount);
                            // A BG ID of zero or less falls back to image 1.
                            if (bgID <= 0)
                            {
                                bgID = 1;
                            }

                            //背景生成
                            //stage_bg_0001
                            //bg/bg_0001
                            string fileID = string.Format("stage_bg_{0:D4}", bgID);
                            // Both names are zero-padded to four digits, so BG ID 3 gives
                            // "stage_bg_0003" and "bg/bg_0003".
                            string fileName = string.Format("bg/bg_{0:D4}", bgID);
                            Debug.LogWarning(fileID + "," + fileName);
                            // The sprite takes the scene layout's layer and is then attached to
                            // the BG layout. If no BG layout exists, it is created but not
                            // attached here.
                            m_bg = new GmObjSprite(
                                       "__bg__",
                                       fileID,
                                       fileName,
                                       0,
                                       SceneBattle.getSceneLayout().layer,
                                       0, 320, 170, 0, 0,					//任意の値でサイズ初期化必要
                                       GmObjDraw.ANCHOR.TEXTURE_OFFSET,
                                       1.0f, true);

                            GmObjLayout lytParent = SceneBattle.getBGLayout();
                            if (lytParent != null)
                            {
                                lytParent.AddObject(m_bg);
                            }
                        }
                        // Alpha rises by the same 0.075 per update. The first step, from 0 to
                        // 0.075, happens in the same call that built the sprite.
                        m_alpha += 0.075f;
                        if (m_alpha >= 1.0f)
                        {
                            m_stateNext = STATE_IDLE;
                        }

                    }
                    break;


            }

            // Alpha is written every update, so it can pass slightly below 0 or above 1 on the
            // last step.
            if(m_bg != null)
            {
                m_bg.alpha = m_alpha;
            }
        }



    }

    /// <summary>
    /// Owns every enemy and the background for the battle; static helpers reach the single live
    /// instance through gSelf.
    /// </summary>
    public class BattleEnemyTask : Task.BattleTask
    {
        /// <summary>
        /// Points to the live task; init sets it and finalize clears it. Every static helper reads
        /// it and does nothing, or returns a default, while it is null.
        /// </summary>
        static BattleEnemyTask gSelf;

        BattleBG m_background;


        /// <summary>
        /// Holds every enemy built in init, in battle-data order. Enemies for all waves are created
        /// up front and only entered later.
        /// </summary>
        List<BattleEnemyBase> m_enemy;
        /// <summary>
        /// m_prevBattleCount is 0 after init. If the starting wave number is nonzero, its enemies
        /// are therefore entered on the first update.
        /// </summary>
        int m_prevBattleCount;
        int m_nextBattleCount;
        /// <summary>
        /// This is static and holds the barrier count of the last Angel processed in init.
        /// findTapEnemy reads it to choose the hit-area rate.
        /// </summary>
        static int m_battleFieldCount;

        public BattleEnemyTask()
        {
        }

        /// <summary>
        /// Static, so the 0.5 set by one init carries over to later tasks in the same run; init
        /// only ever assigns 0.5.
        /// </summary>
        static float _atFieldSizeRate = 1.0f;
        /// <summary>
        /// Builds all enemies first, then places the barriers, then sets up the background.
        /// Placement needs the enemies to exist already, and Enemy_setPos finds them through gSelf,
        /// so gSelf is assigned first.
        /// </summary>
        public override void init()
        {
            gSelf = this;
            m_prevBattleCount = 0;
            m_enemy = new List<BattleEnemyBase>();

            int gameVersion = 18;


            // Barriers are drawn at half size unless the server app version is above 18.
            if (GmDefine.CURRENT_SERVER_APP_VERSION > gameVersion)
            {
                Debug.LogError("oooooo BattleEnemyTask:"+GmDefine.CURRENT_SERVER_APP_VERSION );
            }
            else
            {

                Debug.LogError("xxxxxx BattleEnemyTask:" + GmDefine.CURRENT_SERVER_APP_VERSION);
                _atFieldSizeRate = 0.5f;
            }



     
            //ID一覧取得
            for(int i =0; i < Doc.BatData_getEnemyCount();i++)
            {
                // Every later battle-data call identifies the enemy by this serial, not by the
                // loop index.
                int sno = Doc.BatData_getEnemyID_serial(i);
                EnemyType type = Doc.BatData_getEnemyType(sno);
                BattleEnemyBase enemy = null;
                // Only Angel and ATField types are built; any other type leaves enemy null and is
                // skipped.
                switch(type)
                {
                    case EnemyType.Angel:
                        enemy = new EnemyAngel(sno);
                        break;
                    case EnemyType.ATField:
                        enemy = new EnemyATField(sno);
                        break;
                }
                if(enemy != null)
                {
                    m_enemy.Add(enemy);
                    Debug.LogWarning("Enemy Set Serial = " + sno);
                }
            }


            // The slot arrays and scaleRate persist across loop iterations. A barrier takes the
            // positions set by the latest Angel earlier in the list, so a wave's Angel must come
            // before its barriers. Before any Angel, all slots are 0 and scaleRate is 0, and a
            // barrier count outside 1..4 keeps the previous values.
            int atfCount=0;
            float[] x = new float[4];
            float[] y = new float[4];
            float scaleRate = 0;
            //生成されたエネミーに対して
            for (int i = 0; i < Doc.BatData_getEnemyCount(); i++)
            {
                int sno = Doc.BatData_getEnemyID_serial(i);
                int battleNo = Doc.BatData_getEnemyBattleCount(sno);
                int EnemyNo = Doc.BatData_getEnemyNo(sno);
                EnemyType type = Doc.BatData_getEnemyType(sno);

                if (type == EnemyType.Angel)
                {
                    atfCount = Doc.BatData_getATFieldCount(battleNo);
                    m_battleFieldCount = atfCount;

                    //ATフィールドがエネミー１体の場合
                    //それはATフィールドによる座標決定を行う。
                    switch (atfCount)
                    {
                        // Slots are screen positions: one barrier sits at 320,170, two lie on a
                        // diagonal, three form a triangle, and four form a diamond around 320,170.
                        case 1://ATフィールド１体
                            //エネミーの表示アドレス決定
                            x[0] = 320;
                            y[0] = 170;

                            x[1] = 0;
                            y[1] = 0;
                            x[2] = 0;
                            y[2] = 0;
                            x[3] = 0;
                            y[3] = 0;
                            // Every count uses the same scale, 1.0 times _atFieldSizeRate, which
                            // is either 1.0 or 0.5.
                            scaleRate = 1.0f * _atFieldSizeRate;
                            break;
                        case 2://ATフィールド2体
                            x[0] = 400;
                            y[0] = 220;
                            x[1] = 220;
                            y[1] = 120;

                            x[2] = 0;
                            y[2] = 0;
                            x[3] = 0;
                            y[3] = 0;
                            scaleRate = 1.0f * _atFieldSizeRate;
                            break;
                        case 3://ATフィールド３体
                            x[0] = 220;
                            y[0] = 250;

                            x[1] = 420;
                            y[1] = 250;

                            x[2] = 320;
                            y[2] = 90;

                            x[3] = 0;
                            y[3] = 0;
                            scaleRate = 1.0f * _atFieldSizeRate;
                            break;
                        case 4://ATフィールド４体
                            x[0] = 320;
                            y[0] = 70;

                            x[1] = 320;
                            y[1] = 270;

                            x[2] = 420;
                            y[2] = 170;

                            x[3] = 220;
                            y[3] = 170;
                            scaleRate = 1.0f * _atFieldSizeRate;
                            break;
                    }
                    Debug.LogWarning("ATField Count = " + atfCount);

                }

                if (type == EnemyType.ATField)
                {//ATフィールドの場合

                    // posX and posY stay 0 for EnemyNo 1 and for any value outside 2..5; those
                    // cases only log an error.
                    float posX = 0;
                    float posY = 0;
                    // EnemyNo 2..5 maps to slots 0..3; number 1 belongs to the Angel.
                    switch (EnemyNo)
                    {
                        case 1:
                            Debug.LogError("EnemyNo 1番は使徒が入る仕様です");
                            break;
                        case 2:
                            posX = x[0]; posY = y[0];
                            break;
                        case 3:
                            posX = x[1]; posY = y[1];
                            break;
                        case 4:
                            posX = x[2]; posY = y[2];
                            break;
                        case 5:
                            posX = x[3]; posY = y[3];
                            break;
                        default:
                            Debug.LogError("EnemyNoがおかしい [serial " + sno + "][enemyNo" + EnemyNo + "]");
                            break;
                    }



                    Debug.LogWarning("ATフィールド　セット" 
                        + "[serial "+sno 
                        + "][x " + posX + "][y" + posY + "]");


                    //そして座標を登録する
                    BattleEnemyTask.Enemy_setPos(sno, posX, posY);
                    // BattleEnemyBase.update copies ExRate to the sprite's scaleX and scaleY on
                    // every update, so this scale takes effect there.
                    BattleEnemyTask.Enemy_setExRate(sno, scaleRate);
                }
            }



            //背景初期化
            m_background = new BattleBG();
            // The first background fades in straight away without a fade-out.
            m_background.battleStart( Doc.BatData_getAdvBattle());
            // update reads the wave number again before comparing, so this assignment only gives
            // the field a starting value.
            m_nextBattleCount = Doc.BatData_getAdvBattle();
        }



        /// <summary>
        /// Calls entry on every enemy whose wave matches. entry starts a fade-in only the first
        /// time, so a repeat call for the same wave just rechecks HP.
        /// </summary>
        public void entryEnemy(int battleCount)
        {
            //battleCount をもつエネミーを抽出して、entryする
            for (int i = 0; i < m_enemy.Count; i++)
            {
                if (m_enemy[i].battleCount == battleCount)
                {
                    m_enemy[i].entry();
                }
            }
        }






        /// <summary>
        /// Enemies and the background are ticked before the wave check. Enemies entered here
        /// therefore start their fade-in on the next update.
        /// </summary>
        public override void update()
        {
            for(int i =0; i < m_enemy.Count;i++)
            {
                m_enemy[i].update();
            }
            m_background.update();


            //バトルカウントの監視
            m_nextBattleCount = Doc.BatData_getAdvBattle();
            // Enemies are entered only on the update where the wave number changes.
            if(m_prevBattleCount != m_nextBattleCount)
            {
                entryEnemy(m_nextBattleCount);
            }

            m_prevBattleCount = m_nextBattleCount;





        }

        /// <summary>
        /// Clearing gSelf first turns every static helper into a no-op from here on. Each enemy
        /// then releases its own sprite before the list is emptied.
        /// </summary>
        public override void finalize()
        {
            gSelf = null;

            for(int i =0;i < m_enemy.Count;i++)
            {
                m_enemy[i].finalize();
            }
            m_enemy.Clear();
        }

        /// <summary>
        /// Handles only TO_ENEMY_ATTACK. param holds slot, card number, target serial, attack and
        /// attribute, in that order. If any of these five is not an int, the whole request is
        /// dropped.
        /// </summary>
        public override void receiveRequest(RequestParam req)
        {
            ReqID reqID = req.reqid;

            switch (reqID)
            {
                case ReqID.TO_ENEMY_ATTACK:
                    {

                        //引数チェック
                        if (!(req.param[0] is int)) { return; }
                        if (!(req.param[1] is int)) { return; }
                        if (!(req.param[2] is int)) { return; }
                        if (!(req.param[3] is int)) { return; }
                        if (!(req.param[4] is int)) { return; }

                        // Every enemy with the matching serial that is active takes the hit; an
                        // inactive target is ignored.
                        foreach (BattleEnemyBase enemy in m_enemy)
                        {
                            int cardSlot = (int)req.param[0];
                            int cardNo = (int)req.param[1];
                            int serial = (int)req.param[2];
                            int attack = (int)req.param[3];
                            // power keeps the raw attack for the UI, before the attribute and
                            // defense steps change attack.
                            int power = attack;
                            bool _isAttributeOK = false;
                            int attribute = (int)req.param[4];

                            if (enemy.serial == serial)
                            {
                                if (enemy.isActive)
                                {
                                    int defCorrection = Doc.BatData_getEnemyDefenseCorrection(enemy.serial);

                                    //属性判定は、単体への攻撃にのみ影響を与える
                                    if (attribute < 6)
                                    {

                                        //クリー攻撃にだけ属性処理入れれば良くなったのでアップデートしました
                                        //それ以外は属性処理なしで処理してください
                                        attack = WeaknessList.CalcDamage(attack, attribute , enemy.attribute, out _isAttributeOK);

                                    }


                                    int def = enemy.def;
                                    // Defense correction lowers defense, and defense never goes
                                    // below zero.
                                    def = def - defCorrection;
                                    if (def <= 0) { def = 0; }
                                    // For example, def 20 with a correction of 5 leaves 15, and an
                                    // attack of 30 then does 15 damage.
                                    attack = attack - def;
                                    // Every hit does at least 1 damage; attack 10 against defense
                                    // 15 gives 1.
                                    if (attack <= 0) { attack = 1; }


                                    Debug.Log("Atk:" + attack );
                                    // OnDamage only writes the lowered HP to the battle data; the
                                    // enemy picks up the change in its own update.
                                    enemy.OnDamage(attack);
                                    // Damage is shown only for slot 0.
                                    switch (cardSlot)
                                    {
                                        case 0://攻撃
                                            BattleUITask.setAtkDamageValue(cardNo, attack, power, _isAttributeOK);
                                            break;
                                        case 1://超攻撃
                                            break;
                                    }
                                }
                            }

                        }
                    }
                    break;


            }
        }



		/// <summary>
		/// Outputs 0,0 when there is no live task or no enemy has that serial.
		/// </summary>
		static public void Enemy_getPos(int serial, out float posX, out float posY)
		{
			posX = 0;
			posY = 0;
			if (gSelf == null) { return; }

			// If serials repeat, the last match wins.
			for (int i =0; i < gSelf.m_enemy.Count;i++)
			{
				if (gSelf.m_enemy[i].serial == serial)
				{
					posX = gSelf.m_enemy[i].posX;
					posY = gSelf.m_enemy[i].posY;
				}
			}
        }

        /// <summary>
        /// Sets the position on every enemy with that serial. The sprite moves on that enemy's next
        /// update.
        /// </summary>
        static public void Enemy_setPos(int serial, float posX, float posY)
        {
            if (gSelf == null) { return; }

            for (int i = 0; i < gSelf.m_enemy.Count; i++)
            {
                if (gSelf.m_enemy[i].serial == serial)
                {
                    gSelf.m_enemy[i].posX = posX;
                    gSelf.m_enemy[i].posY = posY;
                }
            }
        }

        static public void Enemy_setExRate(int serial, float ExRate)
        {
            if (gSelf == null) { return; }

            for (int i = 0; i < gSelf.m_enemy.Count; i++)
            {
                if (gSelf.m_enemy[i].serial == serial)
                {
                    gSelf.m_enemy[i].ExRate = ExRate;
                }
            }
        }

        /// <summary>
        /// Unlike the setters, this returns at the first matching serial.
        /// </summary>
        static public bool Enemy_isActive(int serial)
        {
            if (gSelf == null) { return false; }

            for (int i = 0; i < gSelf.m_enemy.Count; i++)
            {
                if (gSelf.m_enemy[i].serial == serial)
                {
                    return gSelf.m_enemy[i].isActive;

                }
            }
            return false;
        }



        /// <summary>
        /// Only starts the background fade-out. The new wave's enemies are entered separately, when
        /// the battle data's wave number changes.
        /// </summary>
        static public void NextStage(int nextBattleCount)
        {
            if (gSelf == null) { return; }

            gSelf.m_background.changeBattle(nextBattleCount);
        }


        /// <summary>
        /// Returns the serial of the first barrier hit, or -1; Angels can't be tapped, and the hit
        /// area shrinks to 0.4 for 2 barriers and 0.3 for 3 or 4.
        /// </summary>
        static public int findTapEnemy(float tapX, float tapY)
        {
            if (gSelf == null) { return -1; }
            float attackRate = 1;

            // The rate stays 1 for one barrier and for any count other than 2, 3 or 4.
            int count = m_battleFieldCount;
            if (count == 2)
            {
                attackRate = 0.4f;
            }
            else if(count == 3)
            {
                attackRate = 0.3f;

            }
            else if(count == 4)
            {
                attackRate = 0.3f;
            }

            Debug.Log("COUNt:" + count + " rate:" + attackRate);
            // Enemies are tested in list order, so where barriers overlap, the one built earlier
            // wins.
            for (int i = 0; i < gSelf.m_enemy.Count; i++)
            {
                EnemyType eType = Doc.BatData_getEnemyType(gSelf.m_enemy[i].serial);
                if (eType == EnemyType.Angel) { continue; }
                if(gSelf.m_enemy[i].isHitWithRate(tapX,tapY,attackRate))
                {
                    Debug.Log("findfindfind:" + i);
                    return gSelf.m_enemy[i].serial;

                }
            }

            return -1;
        }






        /// <summary>
        /// Returns true while any barrier is still active. A barrier stays active through its
        /// fade-out and the 60-frame wait that follows.
        /// </summary>
        bool isATFieldExist()
        {
            for (int i = 0; i < m_enemy.Count; i++)
            {
                if (m_enemy[i].isActive && m_enemy[i] is EnemyATField)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Starts the attack effect on every active Angel, with a length of 1 second.
        /// </summary>
        void angelEffectStart()
        {
            for (int i = 0; i < m_enemy.Count; i++)
            {
                if (m_enemy[i].isActive)
                {
                    EnemyAngel angel = m_enemy[i] as EnemyAngel;
                    if (angel != null)
                    {
                        angel.effectStart(1f);
                    }
                }
            }

        }


        /// <summary>
        /// Returns true when no active Angel is still running its effect, and so also when there
        /// are no active Angels.
        /// </summary>
        bool isAngelEffectEnd()
        {
            for (int i = 0; i < m_enemy.Count; i++)
            {
                if (m_enemy[i].isActive)
                {
                    EnemyAngel angel = m_enemy[i] as EnemyAngel;
                    if (angel != null)
                    {
                        if (!angel.isEffectEnd())
                        {
                            return false;
                        }
                    }
                }

            }
            return true;
        }

        static public bool IsATFieldExist()
        {
            if(gSelf == null) { return false; }
            return gSelf.isATFieldExist();
        }
        static public void AngelEffectStart()
        {
            if(gSelf == null) { return; }
            gSelf.angelEffectStart();
        }

        static public bool IsAngelEffectEnd()
        {
            // Returns false with no live task, so callers waiting for the end will keep waiting.
            if(gSelf == null) { return false; }
            return gSelf.isAngelEffectEnd();
        }

    }


}
