/*
 * Shows a battle coin counter that counts up toward the battle's coin total. init loads a layout,
 * sets up a left-aligned number display on it and adds it to the scene layout. Each update call
 * then raises the count and pushes it to the display; finalize and requests do nothing.
 */
using UnityEngine;
using Common;
using WelteNix;
using GameScene;

namespace BattleSystem
{
    public class PlayerGetCoin : Task.BattleTask
    {
        LayoutNumber  m_num;
        GmObjLayout   m_lyt;
        int m_coinNum;
        
        public PlayerGetCoin()
        {

        }

        public override void init()
        {
            m_num = new LayoutNumber();


            GmObjLayout lyt = SceneBattle.getSceneLayout();
            // The layout is loaded and attached only when a scene layout exists.
            if( lyt != null )
            {
                GmXMLLayout loader = new GmXMLLayout();
                m_lyt = loader.LoadFile("Layout/Battle/LayoutPlayerGetCoin",this,0) as GmObjLayout;

                // 数字
                m_num.type = LayoutNumberBase.NumberType.font_num_004;
                m_num.buildLyt(m_lyt,7);
                m_num.setPri( 8 ); 
                m_num.setPos(65.0f,268.0f); 

                m_num.fontAnchor = LayoutNumberBase.FontAnchor.Left;
                m_num.zeroVisible = true;
                m_num.marginRate = 0.8f;
                lyt.AddObject( m_lyt );

                m_coinNum = 0;
            }
        }


        public override void update()
        {
            // Steps 50 per update and clamps to the total, so a total of 120 shows 50, 100, then
            // 120 and stays there.
            m_coinNum += 50;
            if( m_coinNum >= GameDocument.Doc.BatData_getCoinNum()){
                m_coinNum = GameDocument.Doc.BatData_getCoinNum();
            }
            int coinnum = m_coinNum;
            m_num.setValue( coinnum );
            m_num.OnUpdate();
            
            return;
        }


        public override void finalize()
        {
            return;
        }

        public override void receiveRequest( RequestParam req )
        {
            return;
        }
    }
}
