/*
 * Draws a vertical gauge for the remaining touch time, or for the stop timer while that timer
 * runs. update runs a small state machine: state 0 follows the battle data's touch time, and
 * notifyTouchRel moves to state 1, which holds the value for a short delay. State 2 then eases the
 * value to zero and returns to state 0, and state 3 shows the stop timer until it ends. The fill
 * is set through the sprite's scaleY.
 */
using UnityEngine;
using WelteNix;

namespace BattleSystem
{
/// <summary>
/// プレイヤータイムゲージ
/// </summary>
public class PlayerTimeGauge : Task.BattleTask
{
	public PlayerTimeGauge() : base() {
	}
	
	// 自分の時間を減らすゲージ
	GmObjSprite		m_timeGauge = null;
	
	float			m_time;
	float			m_timeMax;
	
	Interpolation	m_inter = null;
	int				m_state = 0;
	int				m_stateNext = 0;

	float		m_frametime = 0;

	bool 		m_firstSE = false;


	/// <summary>
	/// 初期化します
	/// </summary>
	public override void init() {
		
		// オブジェクト作成
		var lyt = GameScene.SceneBattle.getSceneLayout();
		if (lyt != null) {
			
			// 時間ゲージ作成
			m_timeGauge = new GmObjSprite(
				"time_gauge",
				"Graphic/Png/battle/ui/ui_timegauge",
				null,
				0,
				lyt.layer,
				15,
				320, 480,
				0, 0,
				GmObjDraw.ANCHOR.BOTTOM_LEFT, 1, true
			);
			m_timeGauge.sizeWidth = 640;
			m_timeGauge.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
			m_timeGauge.scaleX = 1;
			m_timeGauge.scaleY = 0;
			m_timeGauge.posX = 0;
			m_timeGauge.posY = 1024;
			
			m_time = 0.0f;
			
			// オブジェクトを登録
			lyt.AddObject(m_timeGauge);
			
			// 補間
			m_inter = new Interpolation();
			
			m_state = 0;
			m_stateNext = 0;
			
			m_frametime = 0;
			m_firstSE = true;
		}
	}
	
	/// <summary>
	/// 時間経過
	/// </summary>
	public override void update() {
		
		if (m_timeGauge != null) {
			
			bool first = false;
			// A state change marks its first frame and resets the frame counter used by the
			// release delay.
			if (m_state != m_stateNext) {
				m_state = m_stateNext;
				first = true;
				
				m_frametime = 0;
			}
			
			switch (m_state) {
				case 0:
					m_time    = GameDocument.Doc.BatData_getNowTouchTime();
					m_timeMax = GameDocument.Doc.BatData_getTouchTimeMax();
					if (GameDocument.Doc.isStopTimerEnable() == true) {
						m_stateNext = 3;
					}
					break;
				
				// 放した
				case 1:
					// Waits until m_frametime, summed from GmDefine.deltaframe since the release,
					// exceeds 30.
					if (m_frametime > 30) {
						m_stateNext = 2;
					}
					break;
				
				
				case 2:
					// The first frame only starts the tween; m_time is read from it from the next
					// frame on.
					if (first) {
						m_inter.init(
							0, 30,
							m_time, 0.0f,
							Interpolation.MOVE_TYPE.SIN,
							GmObjAnimDefault.CalcType.DeltaFrame);
						m_inter.start();
					}
					else {
						// 時間設定
						m_time = (float)m_inter.value;

						// 補間完了
						bool inter = false;
						inter = m_inter.update();
						if (inter) {
							m_stateNext = 0;

							m_firstSE = true;
						}
						
						break;
					}
					break;
				
				// スモーカー
				case 3:
					if (first) {
						m_timeMax = GameDocument.Doc.GetStopTimeMax();
					}
					m_time = GameDocument.Doc.GetStopTime();
					if (GameDocument.Doc.isStopTimerEnable() == false) {
						m_stateNext = 0;
					}
					
					float smokertime = m_time;
					if (smokertime < 0) smokertime = 0;
					
					
					// Returns early, so the frame counter and the offset formula below are
					// skipped; a negative stop time shows as empty.
					m_timeGauge.scaleY = 1.0f * (smokertime / m_timeMax);
					if (m_timeGauge.scaleY <= 0) m_timeGauge.scaleY = 0;
					return;
			}
			
			// The first 2 units of time are not shown: with 5 left of 12, t is 3 and scaleY is 3 /
			// 10 = 0.3; at 2 or less the bar is empty.
			float t = m_time - 2;
			if (t < 0) {
				t = 0;
			}
			else if (m_firstSE) {
				
				m_firstSE = false;
				
			}
			
			m_timeGauge.scaleY = 1.0f * (t / (m_timeMax - 2));
			if (m_timeGauge.scaleY >= 1.0f) {
				m_timeGauge.scaleY = 1.0f;
			}
			
			m_frametime += GmDefine.deltaframe;
			
		}
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	public override void finalize(){
		if (m_timeGauge != null) {
		}
	}
	
	/// <summary>
	/// タッチを離した
	/// </summary>
	public void notifyTouchRel() {

		// Ignored while the stop timer is active, so a release cannot pull the gauge out of state
		// 3.
		if (GameDocument.Doc.isStopTimerEnable() == true) {
			return;
		}
		
		m_stateNext = 1;
	}
	
}

}
