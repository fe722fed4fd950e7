/*
 * Shows a spinning target marker over the enemy chosen by tapping. update hides the marker when no
 * target serial is set; otherwise it moves the marker to that enemy and turns its two rings in
 * opposite directions. receiveRequest changes the target on each tap that carries float
 * coordinates.
 */
using UnityEngine;
using WelteNix;
using Task;

namespace BattleSystem
{
	public class EnemyTarget : BattleTask
	{
		GmObjLayout		m_lyt = null;
		GmObjSprite		m_target_01 = null;
		GmObjSprite		m_target_02 = null;

		public EnemyTarget() : base() {
		}

		public override void init() {
			var lytXML = new GmXMLLayout();
			m_lyt = lytXML.LoadFile("Layout/Battle/LayoutBattleEnemyTarget", this, 0) as GmObjLayout;

			m_target_01	= m_lyt.FindObject("target_01") as GmObjSprite;
			m_target_02 = m_lyt.FindObject("target_02") as GmObjSprite;

			GameScene.SceneBattle.AddObject(m_lyt);
		}

		public override void update() {


			int serial = GameDocument.Doc.getTargetEnemySerial();
			if (serial <= 0) {
				m_lyt.visible = false;
				return;
			}
			m_lyt.visible = true;
			
			float posTargetX, posTargetY;
			BattleEnemyTask.Enemy_getPos(serial, out posTargetX, out posTargetY );
			m_lyt.posX = posTargetX;
			m_lyt.posY = posTargetY;
			
			// Rotation is a fixed step per update call, not scaled by frame time.
			m_target_01.rot_z -= 2;
			m_target_02.rot_z += 1;
			
		}

		public override void finalize() {
			
		}
		
		/// <summary>
		/// リクエストを受け取る
		/// </summary>
		public override void receiveRequest(RequestParam req) {
			switch (req.reqid) {
			case ReqID.Touch_Tap:

				// 値に問題あり
				if (req.param[0] is float == false) {
					return;
				}
				if (req.param[1] is float == false) {
					return;
				}

				// タッチしたら、タッチしたエネミーをターゲットにする
				float tx = (float)req.param[0];
				float ty = (float)req.param[1];
				
				// エネミーを探す
				int tapSerial = BattleEnemyTask.findTapEnemy(tx, ty);
				
				// A tap that hits no enemy keeps the current target. Tapping the current target
				// again clears it to -1, which update treats as no target.
				if (tapSerial != -1) {
					if (tapSerial == GameDocument.Doc.getTargetEnemySerial()) {
						tapSerial = -1;
					}
					
					GameDocument.Doc.setTargetEnemySerial(tapSerial);
				}

				break;
			}
		}
		

	}
}
