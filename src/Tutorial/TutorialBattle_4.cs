/*
 * Drives a scripted battle tutorial by polling the battle state each update and acting only on the
 * first update a new state is seen. Each entry into MoveBlock counts a turn. On turn 1, a chain of
 * windows points an arrow at the card in column 0, disables touch on panel rows 0 to 3 and calls
 * BatData_SkillOpen(0), and touch comes back only when the skill-execution event arrives. On turn
 * 2, a last window is shown and the arrows are removed. A static self-reference lets the static
 * event entry point reach the running instance between init and finalize.
 */
using System;
using UnityEngine;
using BattleSystem;

namespace Tutorial
{

	public class TutorialBattle_4 : Task.BattleTask
	{
		private GameScene.BatState m_state;
		private GameScene.BatState m_stateNext;
		private bool m_isfirst;
		private string TextID;
		private int m_turnCount;
		private static TutorialBattle_4 gself;
		private PlayerCard m_card_0;
		
		public TutorialBattle_4()
		{
		}
		
		public override void init()
		{
			gself = this;
			m_state = GameScene.BatState.Unknown;
			m_stateNext = m_state;
			m_isfirst = false;
			TextID = "TEXT_ID_36";
			m_turnCount = 0;
			MyDebug.UNUSED_VARIABLE(gself);
		}
		
		public override void update()
		{
			// m_isfirst is true only on the update where the polled state differs from the
			// previous one, so the window code below runs once per entry into a state.
			m_isfirst = false;
			m_stateNext = GameScene.SceneBattle.getBatState();
			if(m_state != m_stateNext)
			{
				m_state = m_stateNext;
				m_isfirst = true;
			}
			switch(m_state)
			{
			case GameScene.BatState.MoveBlock:
				if(m_isfirst)
				{
					m_turnCount++;
					if(m_turnCount == 1)
					{
						TutorialWindow window = TutorialWindow.Instance;
						float x = window.centerPosX;
						float y = window.centerPosY;
						TextID = "TEXT_ID_36";
						TutorialWindow.Instance.Open(TextID, x, y + 250f);
						TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(TutorialOnTap_36);
						m_card_0 = BattleUITask.FindCard_by_column(0);
						BattleUITask.SetCardMoveEnable(false);
					}
					// Turn 2 is the second entry into MoveBlock, and any later entry only
					// increments the counter.
					if(m_turnCount == 2)
					{
						TutorialWindow window = TutorialWindow.Instance;
						float x = window.centerPosX;
						float y = window.centerPosY;
						TextID = "TEXT_ID_38";
						TutorialWindow.Instance.Open(TextID, x, y + 250f);
						TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(TutorialOnTap_38);
						TutorialArrow.DeleteAll();
					}
				}
				break;
			default:
				break;
			}
		}
		
		public void TutorialOnTap_36(string textid)
		{
			TutorialWindow window = TutorialWindow.Instance;
			float x = window.centerPosX;
			float y = window.centerPosY;
			TextID = "TEXT_ID_37";
			TutorialWindow.Instance.Open(TextID, x, y + 250f);
			TutorialWindow.Instance.TapOKButtonCallback = new Action<string>(TutorialOnTap_37);
			// Without a card in column 0 the arrow and touch lock are skipped, so onExecSkillEvent
			// mainly re-enables the card movement turned off on turn 1.
			if(m_card_0 != null)
			{
				float cardX = m_card_0.posX;
				float cardY = m_card_0.posY;
				TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 30f, 30f, cardX + 10f, cardY - 120f);
				GameScene.SceneBattle.setTouchDisablePanelRow(0);
				GameScene.SceneBattle.setTouchDisablePanelRow(1);
				GameScene.SceneBattle.setTouchDisablePanelRow(2);
				GameScene.SceneBattle.setTouchDisablePanelRow(3);
				GameScene.SceneBattle.setRect(0f, 0f, 0f, 0f);
			}
		}
		
		public void TutorialOnTap_37(string textid)
		{
			GameDocument.Doc.BatData_SkillOpen(0);
			TutorialWindow.Instance.Close();
		}
		
		public void onExecSkillEvent()
		{
			BattleUITask.SetCardMoveEnable(true);
			GameScene.SceneBattle.setTouchEnablePanelRow(0);
			GameScene.SceneBattle.setTouchEnablePanelRow(1);
			GameScene.SceneBattle.setTouchEnablePanelRow(2);
			GameScene.SceneBattle.setTouchEnablePanelRow(3);
			GameScene.SceneBattle.resetRect();
		}
		
		public void TutorialOnTap_38(string textid)
		{
			TutorialWindow.Instance.Close();
		}
		
		public override void finalize()
		{
			gself = null;
		}
		
		public static void OnExecSkillEvent()
		{
			// Calls outside the span from init to finalize are ignored, because gself is null
			// then.
			if(gself == null)
			{
				return;
			}
			gself.onExecSkillEvent();
		}
	}

}
