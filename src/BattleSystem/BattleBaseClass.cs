/*
 * Defines the battle enemies. BattleEnemyBase loads its stats from the battle data by serial and
 * builds its sprite through the virtual _buildEnemy. A per-update state machine then fades the
 * enemy in after entry, fades it out once battle-data HP reaches zero, and finally drops it from
 * the active set. HP lives in the battle data: OnDamage writes it there and the fade-in state
 * reads it back each update. EnemyAngel adds a timed gray pulse started by effectStart, and
 * EnemyATField picks its image from enemyID and attribute and pulses without end once started;
 * both call base.update before applying their color.
 */
using UnityEngine;

using Common;
using WelteNix;
using static GameDocument;
using GameDoc;
using GameScene;


namespace BattleSystem
{
    /// <summary>
    /// Shared enemy logic: it reads its stats from the battle data by serial and runs a state
    /// machine: -1 none, 0 idle, 1 fade-in, 2 fade-out when beaten, 3 wait before going inactive, 4
    /// set by check_Alive.
    /// </summary>
    public class BattleEnemyBase
    {
        /// <summary>
        /// These are local copies of battle-data stats taken in the constructor. m_hp and m_hpMax
        /// are re-read later; the others are not.
        /// </summary>
        int m_hp;
        int m_hpMax;
        int m_def;
        int m_turn;
        int m_attribute;

        /// <summary>
        /// serial is the key for every battle-data call, and battleCount is the wave whose entry
        /// brings this enemy in.
        /// </summary>
        public int serial { get; set; }
        public int battleCount { get; set; }
        public int dropCardID { get; set; }
        /// <summary>
        /// posX, posY and ExRate are set from outside and copied onto the sprite on every update.
        /// </summary>
        public float posX{get;set;}
        public float posY{get;set;}
        public float ExRate { get; set; }
        public int enemyID { get; set; }

        GmObjSprite m_sprite;
        GmObjLayout m_lytParent;
        float m_posID;
        /// <summary>
        /// Set by entry. It is cleared when check_Alive finds HP at zero, or 60 frames after the
        /// fade-out ends.
        /// </summary>
        bool m_isActive;//まだ表示しなくてはならぬ状態

        /// <summary>
        /// Uses the same pattern as BattleBG: when m_stateNext differs from m_state, the update is
        /// the new state's first.
        /// </summary>
        int m_state;
        int m_stateNext;
        /// <summary>
        /// Counts frames spent in the current state. It grows by GmDefine.deltaframe each update
        /// and is zeroed on a state change.
        /// </summary>
        float m_frametime;

        public BattleEnemyBase(int enemy_serial)
        {
            serial = enemy_serial;
            m_hpMax = Doc.BatData_getEnemyHPMax(serial);
            m_hp = Doc.BatData_getEnemyHP(serial);
            battleCount = Doc.BatData_getEnemyBattleCount(serial);
            enemyID = Doc.BatData_getEnemyID(serial);
            dropCardID = Doc.BatData_getEnemyDropCardID(serial);
            m_attribute = Doc.BatData_getEnemyAttr(serial);
            m_def = Doc.BatData_getEnemyDefense(serial);
            m_turn = Doc.BatData_getEnemyTurn(serial);
            // _buildEnemy is virtual and runs inside the base constructor, before the subclass
            // constructor body sets its own fields.
            m_sprite = _buildEnemy();


            // The sprite is attached to the BG layout right away, before any entry. The first
            // update detaches it again, because the enemy is still inactive.
            m_lytParent = SceneBattle.getBGLayout();
            if (m_lytParent != null)
            {
                m_lytParent.AddObject(m_sprite);
            }



            // Defaults are position 320,250 and scale 1; BattleEnemyTask.init overrides these for
            // barriers.
            posX = 320.0f;
            posY = 250;
            ExRate = 1.0f;
            m_sprite.posX = this.posX;
            m_sprite.posY = this.posY;

            m_isActive = false;

            // m_state starts different from m_stateNext so the first update counts as entering
            // state 0 and reloads HP.
            m_state = -1;
            m_stateNext = 0;


            //------------------------------
            EnemyType eType = Doc.BatData_getEnemyType(enemy_serial);
            // Each enemy registers its own EnemyHPGauge task, passing itself to it.
            Task.Manager.entryTask(new EnemyHPGauge(this));
        }
        public int attribute {get{return m_attribute;} }

        public float sizeHeight { get { return this.m_sprite.sizeHeight; } }
        public float sizeWidth { get { return this.m_sprite.sizeWidth; } }

        public int hp { get { return m_hp; } }
        public int hpMax { get { return m_hpMax; } }

        public bool isActive { get { return m_isActive; } }

        public int def { get { return m_def; } }

        public int turnCount { get { return m_turn; } }

        public float alpha {
            get{
                return m_sprite.alpha;
            }
        }

        public bool visible {
            get
            {
                return m_sprite.visible;
            }
        }

        /// <summary>
        /// The base returns null. The constructor and update use the sprite directly, so each
        /// subclass overrides this.
        /// </summary>
        virtual protected GmObjSprite _buildEnemy() { return null; }

        protected void _setSize(float w, float h)
        {
            m_sprite.sizeWidth = w;
            m_sprite.sizeHeight = h;
        }

        /// <summary>
        /// An enemy already at zero HP is hidden at once and marked inactive in the battle data.
        /// </summary>
        void check_Alive()
        {
            if (m_hp <= 0)
            {
                m_sprite.alpha = 0;
                Doc.BatData_setEnemyActive(serial, false);

                // State 4 matches no case in update, so the enemy simply stays hidden and
                // inactive.
                m_stateNext = 4;
                m_sprite.visible = false;
                m_isActive = false;
            }

        }

        protected void setEnemyColor(float r, float g, float b)
        {
            if (m_sprite == null) { return; }
            m_sprite.colorR = r;
            m_sprite.colorG = g;
            m_sprite.colorB = b;
        }

        /// <summary>
        /// A hit needs the enemy active in the battle data, a visible sprite, and Clipping
        /// returning false.
        /// </summary>
        public bool isHit(float x , float y)
        {
            //非表示の場合は判定なし
            if (!Doc.BatData_isEnemyActive(serial))
            {
                return false;
            }
            //透明なら判定なし
            if(m_sprite.visible == false)
            {
                return false;
            }

            // Clipping returning true is treated as a miss, so it means the point falls outside
            // the sprite.
            if (m_sprite.Clipping(x, y))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a second test with the rate to isHit. Both Clipping and ClippingWithRate must
        /// return false, so the point must pass the full-size test and the scaled one.
        /// </summary>
        public bool isHitWithRate(float x, float y, float rate)
        {
            //非表示の場合は判定なし
            if (!Doc.BatData_isEnemyActive(serial))
            {
                return false;
            }

            //透明なら判定なし
            if (m_sprite.visible == false)
            {
                return false;
            }

            if (m_sprite.Clipping(x, y))
            {
                return false;
            }
            if (m_sprite.ClippingWithRate(x, y,rate))
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Only the first entry starts the fade-in; later calls just recheck HP.
        /// </summary>
        public void entry()
        {
            if(!m_isActive)
            {
                m_stateNext = 1;
                m_isActive = true;
                Debug.LogWarning("エネミー登録[" + battleCount + "]");
                Doc.BatData_setEnemyActive(this.serial, true);
            }
            // check_Alive runs on every call. An enemy entered with HP already at zero is hidden
            // and moved to state 4 at once, which overrides the fade-in request.
            check_Alive();
        }


        /// <summary>
        /// Syncs position, scale and layout attachment before the state step. m_frametime is added
        /// only at the end, so it reads 0 on each state's first update.
        /// </summary>
        public virtual void update()
        {
            bool isStateFirst = false;
            m_sprite.posX = this.posX;
            m_sprite.posY = this.posY;

            m_sprite.scaleX = ExRate;
            m_sprite.scaleY = ExRate;

            // The frame timer resets on every state change, so each state's waits are counted from
            // its own start.
            if (m_state != m_stateNext)
            {
                m_state = m_stateNext;
                m_frametime = 0;
                isStateFirst = true;
            }

            // An enemy that has not been entered yet, or is finished, is hidden here whatever its
            // state.
            m_sprite.visible = true;
            if(m_isActive == false)
            {
                m_sprite.visible = false;
            }


            // A hidden sprite is detached from the layout, and it is attached again when it
            // becomes visible.
            if (m_lytParent != null && m_sprite.visible == false)
            {
                m_sprite.OnUpdate();
                m_lytParent.RemoveObject(m_sprite);
                m_lytParent = null;
            }



            if (m_lytParent == null && m_sprite.visible == true)
            {
                m_lytParent = SceneBattle.getBGLayout();
                m_lytParent.AddObject(m_sprite);
            }

            switch (m_state)
            {
                // Idle lasts one update. It then requests state -1, which matches no case, until
                // entry requests state 1.
                case 0://IDLE
                    if (isStateFirst)
                    {
                        m_hpMax = Doc.BatData_getEnemyHPMax(serial);
                        m_hp = Doc.BatData_getEnemyHP(serial);
                    }
                    {
                        //IDLE
                        m_stateNext = -1;
                    }
                    break;


                case 1:
                    {
                        if(isStateFirst)
                        {
                            m_sprite.alpha = 0;
                        }


                        // Fade-in waits 30 frames, then adds 0.1 alpha per update, about 10
                        // updates to full, and checks HP from then on.
                        if (m_frametime >= 30)
                        {
                            m_sprite.alpha += 0.1f;
                            if (m_sprite.alpha >= 1.0f)
                            {
                                m_sprite.alpha = 1.0f;
                            }

                            // HP comes from the battle data, so damage written by OnDamage shows
                            // up here. A kill during the 30-frame wait is only noticed after the
                            // wait ends.
                            m_hp = Doc.BatData_getEnemyHP(serial);
                            if (m_hp <= 0)
                            {
                                Doc.BatData_setEnemyActive(serial, false);
                                m_stateNext = 2;
                            }
                        }
                    }
                    break;
                case 2://消滅
                    {
                        if (isStateFirst)
                        {
                            m_sprite.alpha = 1.0f;
                            // OnDamage plays the same sound on every hit.
                            BattleEffectTask.PlaySE(BattleEffectTask.SEID.shito_bakuha);
                        }

                        // Fade-out takes 0.08 alpha per update, about 13 updates from 1.0 down
                        // below zero.
                        m_sprite.alpha -= 0.08f;
                        if (m_sprite.alpha < 0)
                        {
                            m_sprite.visible = false;
                            m_stateNext = 3;

                        }

                    }
                    break;

                case 3:
                    {
                        // Stays active for 60 frames after vanishing before it counts as gone.
                        if (m_frametime > 60)
                        {//Jobbからフェードアウトさせる
                            if (m_isActive)
                            {
                                m_isActive = false;
                            }
                        }
                    }
                    break;


                default:
                    break;
            }

            m_frametime += GmDefine.deltaframe;
        }

        /// <summary>
        /// Releases the sprite through the scene; BattleEnemyTask.finalize calls this for each
        /// enemy.
        /// </summary>
        public virtual void finalize()
        {
            SceneBattle.ReleaseObject(m_sprite);
        }




        /// <summary>
        /// Only writes the new HP to the battle data; the enemy picks it up in the fade-in state.
        /// </summary>
        public void OnDamage(int attack)
        {
            // Reads HP from the battle data, not m_hp, so two hits in one update both count: 50 HP
            // hit by 20 and then 15 leaves 15. Nothing here stops HP going below zero.
            int hp = Doc.BatData_getEnemyHP(serial);

            hp -= attack;
            BattleEffectTask.PlaySE(BattleEffectTask.SEID.shito_bakuha);

            //Profileに反映させる
            Doc.BatData_setEnemyHP(serial, hp);
        }

    }



	/// <summary>
	/// Angel enemy: its image comes from the battle data's image ID, and it adds a gray-pulse
	/// attack effect.
	/// </summary>
	public class EnemyAngel : BattleEnemyBase
	{
        /// <summary>
        /// m_isAtkEffActive gates the effect, and isEffectEnd returns its inverse.
        /// </summary>
        bool m_isAtkEffActive;
        Interpolation m_effColor;
        int m_effState;
        int m_effStateNext;
        float m_effectFrame;
        float m_frametime;
        bool m_isfirst;




        /// <summary>
        /// The base constructor runs first and calls _buildEnemy. That method reads only battle
        /// data and inherited values, so it does not depend on the fields set here.
        /// </summary>
        public EnemyAngel(int serial)
            :base(serial)
		{
            m_isAtkEffActive = false;
            m_effColor = new Interpolation();
            m_effState = 0;
            m_effStateNext = 0;
            m_effectFrame = 0;
            m_frametime = 0;
            m_isfirst = false;
        }

        /// <summary>
        /// Image and file names are zero-padded to 4 digits; image ID 7 gives "enemy_0007".
        /// </summary>
        override protected GmObjSprite _buildEnemy()
        {
            int imageID = Doc.BatData_getEnemyImageID(serial);
            string fileID = string.Format("enemy_{0:D4}",imageID);
            string fileName = string.Format("enemy/enemy_{0:D4}",imageID);
            Debug.LogWarning(fileID + "," + fileName + 
                ",[HP"+hp+"][HPMax"+ hpMax +"][image "+ imageID+"]");
            return new GmObjSprite(
                "__ENEMY__",
                fileID,
                fileName,
                0,
                SceneBattle.getSceneLayout().layer,
                1,0,0,
                1024,512,					//任意の値でサイズ初期化必要
                GmObjDraw.ANCHOR.TEXTURE_OFFSET,
                1.0f, true);
        }


        /// <summary>
        /// Starts the effect from the rising leg. If the effect is already in the rising leg, no
        /// state change is seen, so that leg continues instead of restarting.
        /// </summary>
        public void effectStart(float effectFrame)
        {
            m_isAtkEffActive = true;
            m_effectFrame = effectFrame;
            m_frametime = 0;
            m_effStateNext = 1;

        }
        public bool isEffectEnd()
        {

            if (m_isAtkEffActive)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Attack effect: the gray level goes from 0.5 to 1 and back over 0.2 s each way, until
        /// effectFrame seconds have passed at the end of a cycle, then it stays at 0.5 gray.
        /// </summary>
        public override void update()
        {
            // base.update runs first, so position, scale and visibility are set before the color
            // is applied.
            base.update();

            if (m_isAtkEffActive == false)
            {
                return;
            }

            m_isfirst = false;
            if (m_effState != m_effStateNext)
            {
                m_effState = m_effStateNext;
                m_isfirst = true;

            }


            float value = 0; 
            switch (m_effState)
            {
                case 1:
                    if (m_isfirst)
                    {
                        m_effColor.init(
                            0,
                            0.2f,
                            0.5f,1,
                            Interpolation.MOVE_TYPE.LINER,
                            GmObjAnimDefault.CalcType.DeltaTime
                            );
                        m_effColor.start();

                    }

                    if (m_effColor.isEnd())
                    {
                        m_effStateNext = 2;
                    }
                    break;
                case 2:
                    if (m_isfirst)
                    {
                        m_effColor.init(
                            0,
                            0.2f,
                            1,0.5f,
                            Interpolation.MOVE_TYPE.LINER,
                            GmObjAnimDefault.CalcType.DeltaTime
                            );
                        m_effColor.start();

                    }

                    if (m_effColor.isEnd())
                    {
                        // The length is checked only at the end of a falling leg. With
                        // effectStart(1f), cycles of 0.4 s end at about 0.4, 0.8 and 1.2 s, and
                        // the effect stops at the third.
                        if (m_frametime >= m_effectFrame)
                        {
                            setEnemyColor(0.5f, 0.5f, 0.5f);
                            m_isAtkEffActive = false;
                            return;
                        }
                        m_effStateNext = 1;
                    }
                    break;


            }
            // value is read before update advances the interpolation, so each update shows the
            // value from the previous step.
            value = (float)m_effColor.value;
            setEnemyColor(value, value, value);
            m_effColor.update();

            // This m_frametime is separate from the base class one and counts seconds, not frames.
            m_frametime += Time.deltaTime;
        }

        
	}



    /// <summary>
    /// Barrier enemy whose image is chosen from enemyID and attribute. It starts an endless gray
    /// pulse once effectStart is called.
    /// </summary>
    public class EnemyATField : BattleEnemyBase
    {
        Interpolation m_effColor;
        int m_effState;
        int m_effStateNext;
        float m_effectFrame;
        float m_frametime;
        bool m_isfirst;
        bool m_isEffActive;

        public EnemyATField(int serial)
            :base(serial)
        {
            m_effColor = new Interpolation();
            m_effState = 0;
            m_effStateNext = 0;
            m_effectFrame = 0;
            m_frametime = 0;
            m_isfirst = false;
            m_isEffActive = false;

        }


        /// <summary>
        /// Arms the pulse from the rising leg. update reads only the state and the flag, not
        /// effectFrame, so the pulse has no end.
        /// </summary>
        public void effectStart(float effectFrame)
        {
            m_isEffActive = true;
            m_effectFrame = effectFrame;
            m_frametime = 0;
            m_effStateNext = 1;

        }




        override protected GmObjSprite _buildEnemy()
        {

            int no = 0;
            // enemyID 1..4 map to image groups 1,2,0,3 and then repeat; enemyID 0 or lower gives a
            // negative index, matches no case and stays group 0.
            int index = (enemyID - 1) % 4;
            switch (index)
            {
                case 0: no = 1; break;
                case 1: no = 2; break;
                case 2: no = 0; break;
                case 3: no = 3; break;
            }


            // For example group 2 with attribute 3 gives imageID 203, which makes "atf_203".
            int imageID = no * 100 + attribute;

            string fileName = string.Format("Graphic/Png/battle/at_field/atf_{0:D3}", imageID);
            Debug.Log("FileName=" + fileName);
            Debug.Log(fileName + ":attribute" + attribute
                + ",[HP" + hp + "][HPMax" + hpMax + "]");
            // Unlike EnemyAngel, the full path goes in the second argument and the third is null.
            return new GmObjSprite(
                 "__ATF__",
                 fileName,
                 null,
                 0,
                 SceneBattle.getSceneLayout().layer,
                 2, 0, 0, 0, 0,          //任意の値でサイズ初期化必要
                 GmObjDraw.ANCHOR.TEXTURE_OFFSET,
                 1.0f, true);
        }

        /// <summary>
        /// The barrier keeps pulsing 0.5 to 1 on a 1.5 s sine per leg, with no end condition.
        /// </summary>
        public override void update()
        {
            base.update();
            if (m_isEffActive == false)
            {
                return;
            }
            m_isfirst = false;
            if (m_effState != m_effStateNext)
            {
                m_effState = m_effStateNext;
                m_isfirst = true;

            }
            float value = 0;
            switch (m_effState)
            {
                case 1:
                    if (m_isfirst)
                    {
                        m_effColor.init(
                            0,
                            1.5f,
                            0.5f, 1,
                            Interpolation.MOVE_TYPE.SIN,
                            GmObjAnimDefault.CalcType.DeltaTime
                            );
                        m_effColor.start();

                    }

                    if (m_effColor.isEnd())
                    {
                        m_effStateNext = 2;
                    }
                    break;
                case 2:
                    if (m_isfirst)
                    {
                        m_effColor.init(
                            0,
                            1.5f,
                            1, 0.5f,
                            Interpolation.MOVE_TYPE.SIN,
                            GmObjAnimDefault.CalcType.DeltaTime
                            );
                        m_effColor.start();

                    }

                    if (m_effColor.isEnd())
                    {

                        m_effStateNext = 1;
                    }
                    break;

            }




            value = (float)m_effColor.value;


            // Every listed attribute sets the same gray. For attributes outside 1..5 the color is
            // left alone, while the interpolation still advances.
            switch (attribute)
            {
                case 1: //-赤
                    setEnemyColor(value, value, value);
                    break;

                case 2: //-青
                    setEnemyColor(value, value, value);
                    break;

                case 3: //-水
                    setEnemyColor(value, value, value);
                    break;

                case 4: //-木
                    setEnemyColor(value, value, value);
                    break;

                case 5://-時空クレイン
                    setEnemyColor(value, value, value);
                    break;
            }



            m_effColor.update();

            m_frametime += Time.deltaTime;
        }
    }





}
