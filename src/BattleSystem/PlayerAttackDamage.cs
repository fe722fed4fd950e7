/*
 * Shows the attack damage a player card is about to deal as a counting number above its column,
 * building on CounterNumber. The owning card passes in a target value, an original value and a
 * flag through the three setters. When the shown value differs from the target, _update starts
 * countAnim_02, which counts up, holds, then clears every value and sets m_stateNext to 1. With
 * the flag set, the count instead stops at an intermediate value and hands over to countAnim_03.
 * That coroutine counts on to the final value while enlarging the digits one after another.
 */
using UnityEngine;
using System.Collections;

namespace BattleSystem
{
    public class PlayerAttackDamage : CounterNumber
    {
        PlayerCard m_card;
        int m_orgValue;
        /// <summary>
        /// Holds the value passed to setValue while the flag path first shows the original value
        /// minus the target's defense.
        /// </summary>
        int m_resultValue;
        bool m_isJakuten;
        public PlayerAttackDamage(PlayerCard card){
            m_card = card;
            m_resultValue = 0;
            m_orgValue = 0;
            m_isJakuten = false;
        }
        
        public void setValue(int value){
            m_ValueNext = value;
        }
        
        public void setOrgValue(int damageOrg){
            m_orgValue = damageOrg;
        }
        
        public void setJakutenFlag(bool isJakuten){
            m_isJakuten = isJakuten;
        }
        
        /// <summary>
        /// Hides the base method rather than overriding it, so only calls made from this class,
        /// such as the one in _update, reach this version.
        /// </summary>
        new protected IEnumerator countAnim_02(){
            m_frametime = 0.0f;
            m_ValuePrev = m_Value;
            m_num.setScaleXY(1.0f);
            if(m_isJakuten){
                // With the flag set, the first count stops at the original value minus the
                // targeted enemy's defense. Example: original 300, defense 100 and value 450 count
                // from 0 to 200 here, then from 200 to 450 in countAnim_03.
                int m_target = GameDocument.Doc.BatData_getAttackTargetEnemySerial(m_card.cardid_serial,true);
                int defense = GameDocument.Doc.BatData_getEnemyDefense(m_target);
                m_resultValue = m_ValueNext;
                m_ValueNext = m_orgValue-defense;
            }
            
            while(true){
                float t = m_frametime;
                // From 30 units on, the target is held. The flag path leaves here at once; the
                // normal path keeps showing the target until 60, then resets.
                if(m_frametime >= 30.0f){
                    m_Value = m_ValueNext;
                    if(m_isJakuten == true){
                    	break;
                    }
                    if(m_frametime >= 60.0f){
                        m_stateNext = 1;
                        m_Value = 0;
                        m_ValueNext = 0;
                        m_orgValue = 0;
                        m_resultValue = 0;
                        m_isJakuten = false;
                        break;
                    }
                    m_frametime += WelteNix.GmDefine.deltaframe;
                    
                    yield return 0;
                    continue;
                }
                // The step uses integer division, so any remainder is dropped. From 0 to 250 the
                // step is 25 per unit, giving 100 at t = 4 and the target by t = 10. The cap
                // applies only when counting up.
                float value = m_ValuePrev + ((m_ValueNext - m_ValuePrev) / 10) * t;
                if(value >= m_ValueNext){
                    value = m_ValueNext;
                }
                m_Value = (int)value;
                m_frametime += WelteNix.GmDefine.deltaframe;
                yield return 0;
            }
            // Cleared so _update can start a new count once the value and target differ again.
            m_animCoroutine = null;
            if(m_isJakuten == true){
	            m_animCoroutine = countAnim_03();
	            Run(m_animCoroutine);
            }
        }
        
        protected IEnumerator countAnim_03(){
            m_frametime = 0.0f;
            m_ValuePrev = m_Value;
            m_isJakuten = false;
            m_ValueNext = m_resultValue;
            // cnt counts loop passes. Every fifth pass enlarges the next digit slot to 1.5, so the
            // digits grow one by one and stay enlarged until the reset at 60.
            int cnt = 0;
            int numIndex = 0;
            while(true){
                float t = m_frametime;
                if(cnt % 5 == 0){
                    m_num.setScaleXY(numIndex++,1.5f);
                }
                // This count reaches its target after 10 units instead of 30 before it holds.
                if(m_frametime >= 10.0f){
                    m_Value = m_ValueNext;
                    if(m_frametime >= 60.0f){
                        m_stateNext = 1;
                        m_Value = 0;
                        m_ValueNext = 0;
                        m_orgValue = 0;
                        m_resultValue = 0;
                        m_isJakuten = false;
                        m_num.setScaleXY(1.0f);
                        break;
                    }
                    cnt++;
                    m_frametime += WelteNix.GmDefine.deltaframe;
                    yield return 0;
                    continue;
                }
                float value = m_ValuePrev + ((m_ValueNext - m_ValuePrev) / 10) * t;
                if(value >= m_ValueNext){
                    value = m_ValueNext;
                }
                m_Value = (int)value;
                m_frametime += WelteNix.GmDefine.deltaframe;
                cnt++;
                yield return 0;
            }
            m_animCoroutine = null;
        }
        protected override void _update(){
            base._update();
            // Each column has its own anchor for the number; any other column keeps the last
            // anchor.
            switch(m_card.column){
                case 0:
                    m_homeX = 260.0f;
                    m_homeY = 80.0f;
                    break;
                case 1:
                    m_homeX = 380.0f;
                    m_homeY = 120.0f;
                    break;
                case 2:
                    m_homeX = 290.0f;
                    m_homeY = 160.0f;
                    break;
                case 3:
                    m_homeX = 350.0f;
                    m_homeY = 200.0f;
                    break;
                case 4:
                    m_homeX = 305.0f;
                    m_homeY = 240.0f;
                    break;
                case 5:
                    m_homeX = 400.0f;
                    m_homeY = 260.0f;
                    break;
            }
            m_num.setPos(m_homeX,m_homeY);
            
            // The null check keeps a running animation from being restarted every frame.
            if(m_Value != m_ValueNext && m_animCoroutine == null){
                m_animCoroutine = countAnim_02();
                Run(m_animCoroutine);
            }
        }
        protected override void _init(){
            base._init();
            // The colour follows attributes 1 to 5; other attributes get no colour here.
            switch(m_card.attribute){
                case 1:
                    m_num.setcolor(0.48039215686274509803921568627451f,0.23137254901960784313725490196078f,0.23137254901960784313725490196078f);
                    break;
                case 2:
                    m_num.setcolor(0.19803921568627450980392156862745f,0.33725490196078431372549019607843f,0.46666666666666666666666666666667f);
                    break;
                case 3:
                    m_num.setcolor(0.20784313725490196078431372549020f,0.48235294117647058823529411764706f,0.26666666666666666666666666666667f);
                    break;
                case 4:
                    m_num.setcolor(0.49607843137254901960784313725490f,0.43137254901960784313725490196078f,0.20588235294117647058823529411765f);
                    break;
                case 5:
                    m_num.setcolor(0.44509803921568627450980392156863f,0.25686274509803921568627450980392f,0.50000000000000000000000000000000f);
                    break;
            }
            m_num.setScaleXY(1.0f);
            m_num.setPri(150);
            m_num.setLayer(WelteNix.GmObjDraw.LAYER.USER_02);
        }
    }
}
