/*
 * Shows how many cards have dropped in the battle so far. init loads a layout and sets up a number
 * display in it. update reads the drop count from the battle document every frame and passes it to
 * the display.
 */
using UnityEngine;

namespace BattleSystem
{
    public class PlayerGetCardNum : Task.BattleTask
    {
        Common.LayoutNumber m_num;
        WelteNix.GmObjLayout m_lyt;
        int m_cardNum;
        
        public PlayerGetCardNum(){
        }
        public override void init(){
            m_num = new Common.LayoutNumber();
            WelteNix.GmObjLayout lyt = GameScene.SceneBattle.getSceneLayout();
            // The layout and number are set up only when the scene layout exists.
            if(lyt != null){
                WelteNix.GmXMLLayout xml = new WelteNix.GmXMLLayout();
                m_lyt = xml.LoadFile("Layout/Battle/LayoutPlayerGetCardNum",this,0) as WelteNix.GmObjLayout;

                m_num.type = Common.LayoutNumberBase.NumberType.font_num_004;
                m_num.buildLyt(m_lyt,2);
                m_num.setPri(8);
                m_num.setPos(535,268);
                m_num.fontAnchor = Common.LayoutNumberBase.FontAnchor.Left;
                m_num.zeroVisible = true;
                m_num.marginRate = 1.3f;
                lyt.AddObject(m_lyt);
                m_cardNum = 0;
            }
        }
        public override void update(){
            m_cardNum = GameDocument.Doc.BatData_getDropCardCount();
            
            int value = m_cardNum;
            m_num.setValue(value);
            m_num.OnUpdate();
        }
        public override void finalize(){
        }
        public override void receiveRequest(RequestParam req){}
    }
}
