/*
 * Top level of the in-battle menu. init shows the quest number, the parent quest title and the
 * mission title, colors them, and dims the battle behind them with the shared black overlay. The
 * buttons move to sound settings, the drop list or the give-up prompt. Back closes the menu and
 * hides the overlay.
 */
namespace BattleSystem
{
	public class BattleMenuHome : MenuSceneBase
	{
		public BattleMenuHome()
		{
		}

		public override void init()
		{
			base.init();
			
			UnityEngine.Debug.Log("BattleMenuHome Init");
			
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuHome", this, 0) as WelteNix.GmObjLayout;
			GameScene.SceneBattle.AddObject( layout );
    		
    		// Together, the quest id, child quest id and quest type select the two titles below.
    		int UserQuestNo = GameDocument.Doc.BatData_getQuestID();
    		int ChildQuestNo = GameDocument.Doc.BatData_getChildQuestID();
    		QuestType mType = GameDocument.Doc.BatData_getQuestType();
			
			WelteNix.GmObjText objQuestName = layout.FindObject("quest_num") as WelteNix.GmObjText;
			WelteNix.GmObjText objPreQuestName = layout.FindObject("pque_name") as WelteNix.GmObjText;
			WelteNix.GmObjText objChildQuestName = layout.FindObject("cque_name") as WelteNix.GmObjText;
			
			objQuestName.SetText("QUEST‐"+UserQuestNo);
			objPreQuestName.SetText( GameDocument.Doc.Title_getTitleName(mType, UserQuestNo) );
			objChildQuestName.SetText( GameDocument.Doc.Mission_getTitle(mType, UserQuestNo, ChildQuestNo) );
			
			//デフォルト白色→オレンジ色に
			float r = 0xF8 / 255.0f;
			float g = 0xA8 / 255.0f;
			float b = 0x07 / 255.0f;
			objQuestName.colorR = r;
			objQuestName.colorG = g;
			objQuestName.colorB = b;
			objPreQuestName.colorR = r;
			objPreQuestName.colorG = g;
			objPreQuestName.colorB = b;
			objChildQuestName.colorR = r;
			objChildQuestName.colorG = g;
			objChildQuestName.colorB = b;
			
			// The overlay stays on while moving between the sub menus; in this file only OnBack
			// hides it.
			BattleMenuTask.setVisibleBlack (true);
			BattleMenuTask.setAlphaBlack (0.7f);
		}
		
		/// <summary>
		/// Left empty, so base.update is not called while this menu is open.
		/// </summary>
		public override void update()
		{
			
		}
		
		public override void finalize()
		{
			UnityEngine.Debug.Log("BattleMenuHome Finalize");
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject( layout );
		}

		public void OnSetting(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.SoundSetting);
		}

		public void OnGetCard(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.GetItem);
		}

		public void OnGiveUp(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.Giveup);
		}

		public void OnBack(WelteNix.GmObjUIButton touchObj)
		{
			BattleMenuTask.CloseMenu();
			BattleMenuTask.setVisibleBlack (false);
		}
	}
}
