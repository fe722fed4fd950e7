/*
 * Shows a card detail window while a battle card is long-pressed and hides it again on release.
 * init loads the window layout and caches its text and sprite parts, but does not add the layout
 * to the scene. receiveRequest fills those parts from GameDocument and attaches the layout on
 * ReqID.LongTouch_BatCard, then detaches it on ReqID.BatCard_Released. Whether the layout has a
 * parent is the only show/hide state, so a long press can only refill the window after a release
 * has detached it.
 */
using UnityEngine;
using WelteNix;
using GameScene;
using static GameDocument;

namespace BattleSystem {
	// UIに、カードタッチ時にカード能力を出す
	public class CardSkillDetail : Task.BattleTask {
		
		GmObjLayout	m_lyt = null;
		GmObjText	m_cardName = null;			// カード名テキスト
		GmObjSprite	m_imgAttribute = null;		// 属性画像
		GmObjText	m_cardType = null;
		GmObjText	m_typename = null;			// タイプ名
		GmObjText	m_ato = null;				// あと○○
		GmObjText	m_turnNum = null;			// スキル
		GmObjText	m_turn = null;				// ターン
		GmObjText	m_skillName = null;			// スキル名
		
		
		public CardSkillDetail() : base() {
		}
		
		public override void init() {
			var lytXML = new GmXMLLayout();
			m_lyt = lytXML.LoadFile("Layout/Battle/Window/LayoutBattleCardWindow", this, 0) as GmObjLayout;
			
			m_cardName     = m_lyt.FindObject("card_name") as GmObjText;
			m_imgAttribute = m_lyt.FindObject("imgAttribute" ) as GmObjSprite;
			m_typename     = m_lyt.FindObject("typename"    ) as GmObjText;
			m_ato          = m_lyt.FindObject("ato"         ) as GmObjText;
			m_turnNum      = m_lyt.FindObject("turnNum"     ) as GmObjText;
			m_turn         = m_lyt.FindObject("turn"        ) as GmObjText;
			m_skillName    = m_lyt.FindObject("skillName"   ) as GmObjText;
			
			m_cardType  = m_lyt.FindObject("cardtype") as GmObjText;
		}
		
		public override void update() {
		}
		
		public override void finalize(){
			SceneBattle.ReleaseObject(m_lyt);
		}
		
		public override void receiveRequest(RequestParam req) {
			base.receiveRequest(req);
			
			switch (req.reqid) {
				
			case ReqID.LongTouch_BatCard:
				
				// Long presses are ignored while the board is judging, dropping or erasing blocks
				// or judging combos, so the window never opens during those states.
				if (SceneBattle.getBatState() == BatState.JudgeEraseBlock)		return;
				if (SceneBattle.getBatState() == BatState.FallBlock)			return;
				if (SceneBattle.getBatState() == BatState.EraseEffect)			return;
				if (SceneBattle.getBatState() == BatState.JudgeCombo)			return;
				
				// Only an unattached window is filled, so repeated long-touch requests while it is
				// showing change nothing.
				if (m_lyt.parent == null) {
					int column = (int)req.param[0];
					// If no card sits in that column, the old contents stay and the window is
					// still shown below.
					PlayerCard card = BattleUITask.FindCard_by_column(column);
					if (card != null) {
						int cardIndex = card.cardid_serial;
						
						// The card serial is turned into a battle-data index for the BatData_
						// lookups, and that index gives the card id used for the Card_ lookups.
						int serial = GameDocument.Doc.BatData_findCardIndex_by_serial(cardIndex);
						int id     = GameDocument.Doc.BatData_getCardID(serial);
						
						string	name         = GameDocument.Doc.Card_getName(id);
						int		attribute    = GameDocument.Doc.Card_getAttribute(id);
						int		type         = GameDocument.Doc.Card_getCardType(id);
						int		intervalTurn = GameDocument.Doc.BatData_getSkillTurn(serial);
						int		detailid     = GameDocument.Doc.Card_getSSkillID(id);
						string	skillname    = GameDocument.Doc.BatData_getCardSkillName(serial);
						
						// Negative remaining turns are shown as 0.
						if (intervalTurn <= 0) intervalTurn = 0;
						
						m_cardName.SetText(name);
						m_imgAttribute.texAnimNo = attribute;
						m_skillName.SetText("スキル：" + skillname);
						
						// スキルがあったら入れる
						m_ato      .visible = true;
						m_turnNum  .visible = true;
						m_turn     .visible = true;
						// With a skill id of 0 or less the remaining-turn texts are hidden; the
						// skill name line is set either way.
						if (detailid <= 0) {
							m_ato      .visible = false;
							m_turnNum  .visible = false;
							m_turn     .visible = false;
						}
						
						// Types outside 0 to 7 leave the previous type name in place.
						switch (type) {
						case  0:	m_typename.SetText("攻撃");	break;	//	= 攻撃
						case  1:	m_typename.SetText("シンクロ");break;	//	= シンクロ
						case  2:	m_typename.SetText("回復");	break;	//	= 回復
						case  3:	m_typename.SetText("体力");	break;	//	= 体力
						case  4:	m_typename.SetText("覚醒");	break;	//	= 覚醒
						case  5:	m_typename.SetText("進化");	break;	//	= 進化
						case  6:	m_typename.SetText("素材");	break;	//	= 素材
						case  7:	m_typename.SetText("ゴールド");		break;	//	= ゴールド
						}
						m_turnNum.SetText(intervalTurn.ToString());
						
						// 攻撃の時は位置をずらさない
						if (type == 0) {
							m_typename.posX = -5;
							m_cardType.posX = -5;
						}
						else {
							m_typename.posX = 10;
							m_cardType.posX = 5;
						}
					}
					
					m_lyt.visible = true;
					m_lyt.OnUpdate();
					SceneBattle.AddObject(m_lyt);
				}
				break;
				
			case ReqID.BatCard_Released:
				
				if (m_lyt.parent != null) {
					m_lyt.visible = false;
					m_lyt.OnUpdate();
					SceneBattle.RemoveObject(m_lyt);
					
					// Cleared explicitly so the parent == null check in the long-touch case lets
					// the next press show the window again.
					m_lyt.parent = null;
				}
				break;
				
				
			}
			
			
		}
		
	}

}
