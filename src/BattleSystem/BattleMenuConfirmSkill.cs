/*
 * Shows a yes/no prompt for using a battle card's support skill. A caller stores the card index
 * with setCardIndex before the menu opens. init reads that index to build the prompt and the skill
 * detail, and OnYes runs the skill for the same index, so the index must not change while the menu
 * is up. Both buttons close the menu through BattleMenuTask.
 */
using System;

namespace BattleSystem
{
    public class BattleMenuConfirmSkill : MenuSceneBase
    {
        /// <summary>
        /// Static so it can be set before any instance exists; it is shared by every instance.
        /// </summary>
        private static int gCardIndex;
        public BattleMenuConfirmSkill()
        {
        }

        public static void setCardIndex(int cardindex)
        {
            gCardIndex = cardindex;
        }

        public override void init()
        {
            base.init();

            // レイアウトの読み込み
            WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
            layout = (loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuConfirmSkill", this, 0) as WelteNix.GmObjLayout);


            GameScene.SceneBattle.AddObject(layout);
            WelteNix.GmObjText objText = layout.FindObject("text") as WelteNix.GmObjText;
            WelteNix.GmObjText objSkillText = layout.FindObject("text2") as WelteNix.GmObjText;
            WelteNix.GmObjText objSkillDetailText = layout.FindObject("Stext") as WelteNix.GmObjText;
            
            String skillname = GameDocument.Doc.BatData_getCardSkillName( gCardIndex );
            int cardid = GameDocument.Doc.BatData_getCardID( gCardIndex );
            // The card in the battle slot gives its card id, which gives the support skill id that
            // keys the master table lookup below.
            int suppskillid = GameDocument.Doc.Card_getSSkillID( cardid );
            User.SQLiteModule.MstDB.mst_support_skill_data m_data = User.SQLiteModule.MstDB.mst_support_skill_table.Instance().FindFromPrimaryKey( suppskillid );
            
            // Puts the skill name in front of whatever text the layout already holds in this
            // object.
            objText.SetText( skillname + objText.GetText() );
            // With no matching row, the detail text keeps its layout defaults for text, color and
            // position.
            if ( m_data != null )
            {
                // R=1, G=1, B=0 gives yellow on both text objects.
                objSkillText.colorR = 1;
                objSkillDetailText.colorR = 1;
                objSkillText.colorG = 1;
                objSkillDetailText.colorG = 1;
                objSkillText.colorB = 0;
                objSkillDetailText.colorB = 0;
                objSkillText.SetText(m_data.SuportSkillDetail );
                objSkillText.posY += 25;
            }

        }
        public override void finalize()
        {
            base.finalize();

            GameScene.SceneBattle.ReleaseObject(layout);
        }

        public void OnYes(WelteNix.GmObjUIButton touchObj)
        {
            // The skill runs before the menu closes, and the tutorial hook is notified last.
            GameDocument.Doc.ExecSupSkill(gCardIndex);
            BattleMenuTask.CloseMenu();

            Tutorial.TutorialBattle_4.OnExecSkillEvent();
        }

        public void OnNo(WelteNix.GmObjUIButton touchObj)
        {
            BattleMenuTask.CloseMenu();
        }
    }
}
