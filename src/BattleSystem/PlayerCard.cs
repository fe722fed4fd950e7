/*
 * Represents one player card on the battle board as a task. init reads the card's serial, id,
 * attribute, type and support skill from the battle document by column. It then builds the icon,
 * the attribute bars, the two damage counters and the bonus-effect sprite. Each update refreshes
 * the damage rate, pulses the icon frame while the skill is ready, attaches or detaches the bonus
 * effect, spawns and releases a card effect, and animates a pending column change before updating
 * the child objects. A column requested through setColumnNext takes effect on the next update.
 */
using UnityEngine;

namespace BattleSystem
{
    public class PlayerCard : Task.BattleTask
    {
        Common.LayoutBatCardIcon m_icon;
        
        int m_cardid;
        int m_attribute;
        
        /// <summary>
        /// Column currently shown; m_column_next holds a requested column until update commits it.
        /// </summary>
        int m_column;
        int m_column_next;

        MapObjBase.MotionPlayer m_mot;
        
        public bool isLeader{get;set;}
        public bool isSupport{get;set;}
        public bool isSelected{get;set;}
        CardAttribute m_cardAttr;

        //カードダメージ
        CounterNumber m_cardAtk;
        PlayerAttackDamage m_atkDamage;
        
        //スキルボーナス発生エフェクト
        WelteNix.GmObjSprite m_bonusEffect;
        
        WelteNix.GmObjLayout m_lytParent;
        WelteNix.GmObjLayout m_effectLytParent;
        
        /// <summary>
        /// Set false in init when the card has no support skill id, which disables OnTap and the
        /// ready pulse.
        /// </summary>
        bool m_supskillExist;
        
        /// <summary>
        /// 0 while the bonus effect is detached, 1 while it is shown.
        /// </summary>
        int m_bonusState;
        
        //操作可能になったカードのエフェクトカラーイベント
        public int m_colorstate;
        /// <summary>
        /// Brightness used for all three frame channels. m_colorstate picks the rule: 0 idle at
        /// 0.5, 1 brightening, 2 dimming, 3 fading after cardShine.
        /// </summary>
        public float m_color;
        private BattleEffectCard cardEffect;
        /// <summary>
        /// Set while cardEffect is live, so a finished icon animation creates only one effect.
        /// </summary>
        private bool m_effectFlag;
        
        /// <summary>
        /// One static fader shared by every card. Its update advances it one step per call, and
        /// every card reads the same alpha.
        /// </summary>
        public class BonusEffectAlpha{
            private BonusEffectAlpha(){
                m_isfirst = false;
                m_proc = null;
                m_procNext = null;
                m_alpha = 0.0f;
            }
            
            private static BonusEffectAlpha instance = null;
            
            private bool m_isfirst;
            private System.Action m_proc;
            private System.Action m_procNext;
            private float m_alpha;
            
            /// <summary>
            /// m_isfirst is true only on the call where the step method changes, which lets the new
            /// step reset alpha. A change requested by a step takes effect on the following call.
            /// </summary>
            public void process(){
                m_isfirst = false;
                if(m_procNext == null){
                    m_procNext = _proc_00;
                }
                if(m_proc != m_procNext){
                    m_proc = m_procNext;
                    m_isfirst = true;
                }
                if(m_proc != null){
                    m_proc();
                }
            }
            
            void _proc_00(){
                if(m_isfirst){
                    m_alpha = 0.0f;
                }
                // Rises 0.2 per call, about five calls from 0 to 1. The falling step then restarts
                // at 1 and first drops to 0.8, so a full rise and fall takes about ten calls.
                m_alpha += 0.2f;
                if(m_alpha >= 1.0f){
                    m_procNext = _proc_01;
                }
            }
            
            void _proc_01(){
                if(m_isfirst){
                    m_alpha = 1.0f;
                }
                m_alpha -= 0.2f;
                if(m_alpha <= 0.0f){
                    m_procNext = _proc_00;
                }
            }
            
            private static BonusEffectAlpha Instance{
                get{
                    if(instance == null){instance = new BonusEffectAlpha();}return instance;
                }
            }
            
            public static void update(){
                Instance.process();
            }
            public static float alpha{
                get{
                    return Instance.m_alpha;
                }
            }
        }
        /// <summary>
        /// Only records the column; card data and display objects are built in init.
        /// </summary>
        public PlayerCard(int column){
            m_column = column;
            m_column_next = column;
            isLeader = false;
            isSupport = false;
            m_mot = new MapObjBase.MotionPlayer();
            isSelected = false;
            m_supskillExist = true;
        }
        
        public int cardid{
            get{
                return m_cardid;
            }
        }
        
        public int attribute{
            get{
                return m_attribute;
            }
        }
        
        public int column{
            get{
                return m_column;
            }
        }
        
        public float posX{
            get{
                if(m_icon == null){
                    return 0;
                }
                return m_icon.posX;
            }
            set{
                if(m_icon == null){
                    return;
                }
                m_icon.posX = value;
            }
        }
        public float posY{
            get{
                if(m_icon == null){
                    return 0;
                }
                return m_icon.posY;
            }
            set{
                if(m_icon == null){
                    return;
                }
                m_icon.posY = value;
            }
        }
        /// <summary>
        /// A serial of 0 marks an empty slot: update hides the icon, and CardAttribute hides the
        /// bars.
        /// </summary>
        public int cardid_serial{get;set;}
        public int docIndex{get;set;}
        
        /// <summary>
        /// Reports the motion as ended when the counter does not exist yet, before init.
        /// </summary>
        public bool DamageCounter_isMotionEnd(){
            if(m_cardAtk == null){
                return true;
            }
            return m_cardAtk.isMotionEnd();
        }
        public bool AtkDamage_isMotionEnd(){
            if(m_atkDamage == null){
                return true;
            }
            return m_atkDamage.isMotionEnd();
        }
        
        /// <summary>
        /// Needs init to have run, since m_atkDamage is built there; the counter picks up the
        /// values on its next update.
        /// </summary>
        public void setAtkDamage(int atkDamage,int damageOrg,bool isJakuten){
            m_atkDamage.setValue(atkDamage);
            m_atkDamage.setOrgValue(damageOrg);
            m_atkDamage.setJakutenFlag(isJakuten);
        }
        
        /// <summary>
        /// A selected icon is raised to the SYS_FRONT layer, and goes back to the scene layout's
        /// layer when released.
        /// </summary>
        public void notifySelect(bool flag){
            isSelected = flag;
            if(isSelected){
                m_icon.setLayer(WelteNix.GmObjDraw.LAYER.SYS_FRONT);
            }else{
                m_icon.setLayer(m_lytParent.layer);
            }
        }
        public override void init(){
            m_lytParent = GameScene.SceneBattle.getSceneLayout();
            m_effectLytParent = GameScene.SceneBattle.getSceneLayout();
            
            // The document index is the starting column, and later column moves do not change it.
            docIndex = m_column;
            cardid_serial = GameDocument.Doc.BatData_getCardID_serial(m_column);
            m_cardid = GameDocument.Doc.BatData_getCardID(m_column);
            m_attribute = GameDocument.Doc.Card_getAttribute(m_cardid);
            int type = GameDocument.Doc.BatData_getCardType(m_column);
            isLeader = false;
            isSupport = false;
            m_effectFlag = false;
            switch(type){
                case (int)BattleCardType.NONE:break;
                case (int)BattleCardType.LEADER:isLeader = true; break;
                case (int)BattleCardType.AID:isSupport = true; break;
            }
            
            int ssid = GameDocument.Doc.Card_getSSkillID(m_cardid);
            // A support skill id of zero or less means the card has none.
            if(ssid <= 0){
                m_supskillExist = false;
            }
            
            bool isBuff = GameDocument.Doc.Buff_isExistCheck();
            // Built after the serial, attribute and column are set, because CardAttribute reads
            // them in its constructor.
            m_cardAttr = new CardAttribute(this);
            
            m_cardAtk = new DamageCounter(this);
            m_atkDamage = new PlayerAttackDamage(this);
            m_icon = new Common.LayoutBatCardIcon(m_lytParent);
            
            // Created at alpha 0. The position given here is replaced on every update by one 20
            // pixels up and left of the icon.
            m_bonusEffect = new WelteNix.GmObjSprite(
                "BonusEffect[" + docIndex + "]"
                ,"Graphic/Png/battle/ui/ui_cardicon_effect"
                ,null
                ,0
                ,GameScene.SceneBattle.getSceneLayout().layer
                ,100 //pri
                ,posX
                ,posY
                ,0
                ,0
                ,WelteNix.GmObjDraw.ANCHOR.TOP_LEFT
                ,0.0f
                ,true
                ,0,0,false,false);
            
            m_icon.setCardSerial(cardid_serial);
            m_icon.setCardID(m_cardid);
            m_icon.setCardAttr(m_attribute);
            
            if(isBuff){
                m_icon.setUserLyt(Common.LayoutCardIcon.UseLyt.Buff);
            }
            m_icon.buildLyt();
            
            switch(type){
                case (int)BattleCardType.NONE:break;
                case (int)BattleCardType.LEADER:m_icon.isLeader = true; break;
                case (int)BattleCardType.AID:m_icon.isSupport = true; break;
            }
            
            m_icon.column = m_column;
            m_icon.setPri(15);
            if(isBuff){
                m_icon.setPowerUP(GameDocument.Doc.Buff_isMagnification(m_cardid));
            }
            //初期位置
            float x = 0.0f;
            float y = 0.0f;
            // Places the icon at its column's map position directly, with no motion.
            BattleCardMap.findMapPos(m_column,out x,out y);
            m_icon.posX = x;
            m_icon.posY = y;
            
            m_colorstate = 0;
        m_color = 0.5f;
            m_bonusState = 0;
            
            m_effectLytParent.AddObject(m_bonusEffect);
            // Starts attached but inactive; the first update in bonus state 0 detaches it.
            m_bonusEffect.setActive(false);
        }
        
        /// <summary>
        /// State 3 fades from 1.0 by 0.01 per update, reaching 0.5 after about 50 updates and then
        /// returning to idle.
        /// </summary>
        public void cardShine(){
            m_color = 1.0f;
            m_colorstate = 3;
        }

        /// <summary>
        /// Does nothing while a menu is open or while the document says the skill can't run.
        /// </summary>
        void _openSkillDialog(){
            if(BattleMenuTask.isMenuMode() == true){
                return;
            }
            if(GameDocument.Doc.BatData_isExecSkill(docIndex)==false){
                return;
            }
            //スキルダイアログ開く
            BattleMenuTask.OpenConfirmSkill(docIndex);
        }
        
        /// <summary>
        /// Taps act only when the card has a support skill and the battle is in MoveBlock.
        /// </summary>
        public void OnTap(){
            if(m_supskillExist == false){
                return;
            }
            switch(GameScene.SceneBattle.getBatState()){
                case GameScene.BatState.MoveBlock:
                    _openSkillDialog();
                    break;
            }
            return;

        }
        void _updateDamageRate(){
            float rate = GameDocument.Doc.BatData_getDamageRate(docIndex);
            m_icon.setDamageRate(rate);
        }
        
        public void damageRateEffectDestroy(){
            m_icon.DamageRateEffectDestroy();
        }
        public void damageRateEffectInit(){
            m_icon.DamageRateEffectInit();
        }
        
        public override void update(){
            _updateDamageRate();

            m_icon.OnUpdate();
            if(cardid_serial == 0){
                m_icon.setVisible(false);
            }
            // Ready pulse: from 0.5 the colour rises 0.025 per update to 1.0 in about 20 updates,
            // then falls to 0.2 in about 32, and repeats. Only the falling phase checks whether
            // the skill is still executable and returns to idle. The sound plays once, when the
            // pulse leaves idle.
            switch(m_colorstate){
                case 0:
                    m_color = 0.5f;
                    m_colorstate = 0;
                    if(m_supskillExist == false){
                        break;
                    }
                    if(GameDocument.Doc.BatData_isExecSkill(docIndex)==true){
                        m_colorstate = 1;
                        BattleEffectTask.PlaySE(BattleEffectTask.SEID.skill_ok);
                    }
                    break;
                case 1:
                    m_color+= 0.025f;
                    if(m_color >= 1.0f){
                        m_colorstate = 2;
                    }
                    break;
                case 2:
                    m_color -= 0.025f;
                    if(m_color <= 0.2f){
                        m_colorstate = 1;
                    }
                    if(GameDocument.Doc.BatData_isExecSkill(docIndex) == false){
                        m_colorstate = 0;
                    }
                    break;
                case 3:
                    m_color -= 0.01f;
                    if(m_color <= 0.5f){
                        m_color = 0.5f;
                        m_colorstate = 0;
                    }
                    break;
            }
            
            m_bonusEffect.posX = posX - 20;
            m_bonusEffect.posY = posY - 20;
            // Every card reads the same shared fader, but state 0 overrides it with 0.
            m_bonusEffect.alpha = BonusEffectAlpha.alpha;
            // A null m_effectLytParent marks the sprite as detached. State 0 removes it from the
            // layout once; state 1 adds it back while BatData_isHeightErase holds for this card.
            switch(m_bonusState){
                case 0:
                    m_bonusEffect.alpha = 0;
                    if(GameDocument.Doc.BatData_isHeightErase(docIndex)){
                        m_bonusState = 1;
                    }
                    if(m_effectLytParent != null){
                        m_bonusEffect.OnUpdate();
                        m_bonusEffect.setActive(false);
                        m_effectLytParent.RemoveObject(m_bonusEffect);
                        m_effectLytParent = null;
                    }
                    break;
                case 1:
                    if(!GameDocument.Doc.BatData_isHeightErase(docIndex)){
                        m_bonusState = 0;
                    }
                    if(m_effectLytParent == null){
                        m_bonusEffect.setActive(true);
                        m_effectLytParent = m_lytParent;
                        m_effectLytParent.AddObject(m_bonusEffect);
                    }
                    break;
            }
            	// One card effect at a time: it is created once the icon's animation has ended.
            	// When it finishes, it is released and the icon's flag is reset, so a later
            	// animation end can create another.
            	if(m_icon.GetAnimEnd() && !m_effectFlag){
					cardEffect = new BattleEffectCard(m_cardid);
	            	BattleEffectCard.m_number++;
            		m_effectFlag = true;
            	}
            if(cardEffect != null){
	            if(cardEffect.m_animEnd){
	            	cardEffect.releas();
	            	cardEffect = null;
	            	m_effectFlag = false;
	            	m_icon.ResetAnimEnd();
	            }else{
	            	cardEffect.update();
	            }
            }
            
            
            float r = m_color;
            float g = m_color;
            float b = m_color;
            
            m_icon.setFrameColor(r,g,b);
            
            // Commits a requested column. The icon slides to the new map position only when it is
            // not selected; otherwise the column changes without motion, and motStart can move the
            // icon later.
            if(m_column != m_column_next){
                m_column = m_column_next;
                m_icon.column = m_column_next;
                float newX = 0;
                float newY = 0;
                float oldX = m_icon.posX;
                float oldY = m_icon.posY;
                BattleCardMap.findMapPos(m_column_next,out newX,out newY);
                if(isSelected == false){
                    m_mot.play(m_icon.lyt,0.075f,oldX,oldY,newX,newY);
                }
            }
			// Child objects update after the column commit, so the bars and damage numbers use the
			// new column in the same frame.
			m_mot.update();
			m_cardAttr.update();
            m_cardAtk.update();
            m_atkDamage.update();
        }
        
        /// <summary>
        /// Slides the icon from wherever it is back to the map position of its current column.
        /// </summary>
        public void motStart(){
            float newX = 0;
            float newY = 0;
            float oldX = m_icon.posX;
            float oldY = m_icon.posY;
            BattleCardMap.findMapPos(m_column,out newX,out newY);
            m_mot.play(m_icon.lyt,0.075f,oldX,oldY,newX,newY);
        }
        
        public void setColumnNext(int column_next){
            m_column_next = column_next;
        }
        
        public bool isHit(float x,float y){
            if(BattleMenuTask.isMenuMode() == true){return false;}
            return m_icon.isHit(x,y);
        }
        
        /// <summary>
        /// Re-attaches the bonus sprite to the layout if state 0 had detached it, before the
        /// counters are finalized.
        /// </summary>
        public override void finalize(){
            m_icon.Finish();
            m_icon.setFrameColor(0.5f,0.5f,0.5f);
            if(m_effectLytParent == null){
                m_effectLytParent = m_lytParent;
                m_effectLytParent.AddObject(m_bonusEffect);
            }
            m_cardAtk.finalize();
            m_atkDamage.finalize();
        }
        
        public override void receiveRequest(RequestParam req){}
    }
}
