/*
 * Shows the player's HP as a tinted bar and a current/max number, easing both toward the HP in the
 * battle data. init loads the layout, tints the bar, and builds the number display and a
 * RecoverCounter. Each update reads the target HP from GameDocument and draws the tweened value.
 * It starts a new tween only when none is running, playing a sound and sparkle when HP rises.
 */
using UnityEngine;
using WelteNix;
using Common;
using static GameDocument;

namespace BattleSystem
{
public class PlayerHPGauge : Task.BattleTask
{

	public PlayerHPGauge() : base() {
	}

	public int	gaugeWidth { get; set; }		// ゲージの幅
	/// <summary>
	/// Returns 0 until init has found the gauge sprite.
	/// </summary>
	public int	imgHeight {						// ゲージ画像の高さ
		get {
			if (m_gauge == null)  return 0;
			return (int)m_gauge.sizeHeight;
		}
	}

	public float GaugePosX() {
		return m_gauge.posX;
	}

	public float GaugePosY() {
		return m_gauge.posY;
	}


	// ゲージが動いているか
	public bool isGaugeMotion() {
		return m_isHPGaugeMotion;
	}


	/// <summary>
	/// Tint applied to the bar in init; setGaugeColor can replace it.
	/// </summary>
	public const	float R = 1.0f * 0.5f;
	public const	float G = 21.0f / 255.0f;
	public const	float B = 0.20196079f;
	
		//ゲージを染色する
		public void setGaugeColor(float r, float g, float b)
		{
			m_gauge.SetColor(r,g,b);
		}



	LayoutNumber_PerMax	m_fontHP = null;				// HP表示フォント
	RecoverCounter		m_counter = null;

	GmObjLayout			m_lyt = null;
	GmObjSprite 		m_gauge = null;					// HPバー

	public const int	GaugeSize = 605;		// ゲージのサイズ（max値）

	int		m_HP = 0;
	int		m_HPNext = 0;
	bool	m_isHPGaugeMotion = false;		// HPゲージアニメ中か
	Interpolation	m_hpIntrpt = null;

	/// <summary>
	/// The first HP tween of the battle never plays the sound, whether HP rose or fell.
	/// </summary>
	bool	m_HPGaugeUp_NoSE = true;	// 最初の回復ではＳＥをならさない

	// 初期化
	public override void init() {
		var lytXML = new GmXMLLayout();
		m_lyt = lytXML.LoadFile("Layout/Battle/LayoutBattlePlayerHP", this, 0) as GmObjLayout;
		if (m_lyt == null) {
			Debug.LogError("PlayerHPGauge レイアウトの読み込み失敗");
			this.isActive = false;
			return;
		}

		// ゲージオブジェクト取得
		m_gauge = m_lyt.FindObject("HPGauge") as GmObjSprite;
		m_gauge.SetColor(R, G, B);

		// ゲージを設定
		m_gauge.pri = 30;					// プライオリティ
		if (m_gauge == null) {
			Debug.LogError("PlayerHPGauge レイアウトの読み込み失敗");
			this.isActive = false;
			return;
		}


		m_fontHP = new LayoutNumber_PerMax();
		m_fontHP.type = LayoutNumberBase.NumberType.font_num_003;
		m_fontHP.buildLyt(GameScene.SceneBattle.getSceneLayout(),11);
		m_fontHP.setSizeRate(6,1.5f);
		m_fontHP.setSizeRate(7,1.5f);
		m_fontHP.setSizeRate(8,1.5f);
		m_fontHP.setSizeRate(9,1.5f);
		m_fontHP.setSizeRate(10,1.5f);
		m_fontHP.setPos(600,350);
		m_fontHP.setPri(100);

		m_counter = new RecoverCounter(this);

		var parentLyt = GameScene.SceneBattle.getSceneLayout();
		m_lyt.SetLayerChildAll(parentLyt.layer);
		GameScene.SceneBattle.AddObject(m_lyt);

		this.gaugeWidth = 0;

		m_isHPGaugeMotion = false;
		m_hpIntrpt = new Interpolation();
		m_HPGaugeUp_NoSE = true;
	}
	
	public	bool	isRecoverMotionEnd() {
		return m_counter.isMotionEnd();
	}

	/// <summary>
	/// 更新します
	/// </summary>
	public override void update() {
		
		// The displayed HP is the tween's value, so the bar and number lag the real HP until the
		// tween ends.
		m_HP = (int)m_hpIntrpt.value;
		m_HPNext		= GameDocument.Doc.BatData_getPlayerHP();									// プレイヤーのHP
		float playerHPMax	= GameDocument.Doc.BatData_getPlayerHPMax();							// プレイヤーのHP-

		m_fontHP.setValue(m_HP, (int)playerHPMax);
		m_fontHP.OnUpdate();
		
		// Example: 300 of 1200 HP gives 0.25 * 605 = 151.25, truncated to 151; the width is then
		// clamped to 0..605.
		float rate = (float)m_HP / playerHPMax * 605.0f;
		m_gauge.sizeWidth = (int)rate;
		if (m_gauge.sizeWidth >= 605.0f) m_gauge.sizeWidth = 605.0f;
		if (m_gauge.sizeWidth <= 0) m_gauge.sizeWidth = 0;
		this.gaugeWidth = (int)m_gauge.sizeWidth;
		
		
		// HPが変化している
		if (m_HP != m_HPNext && m_isHPGaugeMotion == false) {
			
			m_isHPGaugeMotion = true;
			
			// 表示開始
			m_hpIntrpt.init(
				0, 30,
				m_HP, m_HPNext,
				Interpolation.MOVE_TYPE.SIN,
				GmObjAnimDefault.CalcType.DeltaFrame);
			m_hpIntrpt.start();

			// 増えていたらＳＥ
			if (m_HPGaugeUp_NoSE == false) {
				if (m_HP < m_HPNext) {
					BattleEffectTask.PlaySE(BattleEffectTask.SEID.hp);
					BattleEffectTask.HPKirakira(this);
				}
			}
			else {
				// 初回回復の場合は効果音を鳴らさない
				m_HPGaugeUp_NoSE = false;
			}
			
		}

		bool v = m_hpIntrpt.update();
		if (v == true) {
			// 表示終了
			m_isHPGaugeMotion = false;
		}

		// Updated every frame after the gauge; isRecoverMotionEnd reports its motion state.
		m_counter.update();
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	public override void finalize(){

		if(m_lyt != null){
			m_lyt.ReleaseObjectAll();
		}
		
		m_counter.finalize();
	}
	
	/// <summary>
	/// リクエストされた
	/// </summary>
	/// <param name="req">Req.</param>
	public override void receiveRequest(RequestParam req){
	}

}

}
