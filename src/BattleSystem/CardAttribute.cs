/*
 * Draws two attack-bar sprites under one player card. It picks their texture frames from the
 * card's attribute and places them by the card's column. The constructor chooses the frames, looks
 * up the card's battle-data index and adds both sprites to the battle scene. The owning card then
 * calls update every frame; update switches the upper sprite to its standby frame while the card
 * has pending attack damage, then re-applies the column position.
 */
using UnityEngine;

namespace BattleSystem
{
    public class CardAttribute
    {
        PlayerCard m_card;
        
        WelteNix.GmObjSprite m_atk_bar;
        WelteNix.GmObjSprite m_bar;
        //テクスチャインデックス
        int m_barTexIndex;
        /// <summary>
        /// Frame that m_atk_bar shows normally; m_standbyAtkIndex replaces it while the card's
        /// damage is positive.
        /// </summary>
        int m_texIndex;
        int m_standbyAtkIndex;

        /// <summary>
        /// Looked up once in the constructor from the card's serial, and reused by every update
        /// afterwards.
        /// </summary>
        int m_cardIndex;

        public CardAttribute(PlayerCard card){
            if(card == null){
                return;
            }
            m_card = card;
            
            WelteNix.GmObjDraw.LAYER layer = GameScene.SceneBattle.getSceneLayout().layer;
            
            m_atk_bar = new WelteNix.GmObjSprite("atk_bar","Graphic/Prefab/battle_ui/ui_atk_bar",null,0,layer,14,0,0,0,0,WelteNix.GmObjDraw.ANCHOR.TOP_LEFT,1.0f,true,0,0,false,false);
            m_bar = new WelteNix.GmObjSprite("atk_bar","Graphic/Prefab/battle_ui/ui_atk_bar",null,0,layer,14,0,0,0,0,WelteNix.GmObjDraw.ANCHOR.TOP_LEFT,1.0f,true,0,0,false,false);
            // Defaults used when the attribute is outside 1 to 5. Each case pairs a normal frame
            // with the next frame as its standby one: attribute 3 shows frame 4, or frame 5 with
            // damage pending, over lower-bar frame 12.
            m_texIndex = 0;
            m_standbyAtkIndex = 1;
            m_barTexIndex = 10;
            switch(m_card.attribute){
                case 1:
                    m_texIndex = 0;
                    m_standbyAtkIndex = 1;
                    m_barTexIndex = 11;
                    break;
                case 2:
                    m_texIndex = 2;
                    m_standbyAtkIndex = 3;
                    m_barTexIndex = 10;
                    break;
                case 3:
                    m_texIndex = 4;
                    m_standbyAtkIndex = 5;
                    m_barTexIndex = 12;
                    break;
                case 4:
                    m_texIndex = 6;
                    m_standbyAtkIndex = 7;
                    m_barTexIndex = 13;
                    break;
                case 5:
                    m_texIndex = 8;
                    m_standbyAtkIndex = 9;
                    m_barTexIndex = 14;
                    break;
            }
            m_cardIndex = GameDocument.Doc.BatData_findCardIndex_by_serial(m_card.cardid_serial);
            GameScene.SceneBattle.AddObject(m_atk_bar);
            GameScene.SceneBattle.AddObject(m_bar);
            // These posY values stay fixed, because _setPos only rewrites posX; the X values set
            // here are replaced at once for columns 0 to 5.
            m_atk_bar.posX = 15;
            m_atk_bar.posY = 467;
            m_bar.posX = 38;
            m_bar.posY = 505;
            _setPos();
        }
        public void update(){
            // A serial of 0 hides both bars, but the frame and position updates below still run.
            if(m_card.cardid_serial == 0){
                m_atk_bar.visible = false;
                m_bar.visible = false;
            }
            int texIndex = m_texIndex;
            int barTexIndex = m_barTexIndex;
            int damage = GameDocument.Doc.BatData_getCardAttackDamage(m_cardIndex);
            // Any positive pending damage selects the standby frame; zero or a negative value
            // keeps the normal one.
            if(damage > 0){
                texIndex = m_standbyAtkIndex;
            }
            m_atk_bar.texAnimNo = texIndex;
            m_bar.texAnimNo = barTexIndex;
            _setPos();
        }
        
        void _setPos(){
            // Each column has its own pair of X positions, with the lower bar about 48 pixels
            // right of the upper one; a column outside 0 to 5 keeps the previous positions.
            switch(m_card.column){
                case 0:
                    m_atk_bar.posX = -10;
                    m_bar.posX = 38;
                    m_bar.sizeHeight = 22000;
                    break;
                case 1:
                    m_atk_bar.posX = 95;
                    m_bar.posX = 143;
                    m_bar.sizeHeight = 22000;
                    break;
                case 2:
                    m_atk_bar.posX = 201;
                    m_bar.posX = 248;
                    m_bar.sizeHeight = 22000;
                    break;
                case 3:
                    m_atk_bar.posX = 305;
                    m_bar.posX = 353;
                    m_bar.sizeHeight = 22000;
                    break;
                case 4:
                    m_atk_bar.posX = 408;
                    m_bar.posX = 456;
                    m_bar.sizeHeight = 22000;
                    break;
                case 5:
                    m_atk_bar.posX = 510;
                    m_bar.posX = 561;
                    m_bar.sizeHeight = 22000;
                    break;
            }
        }
    }
}
