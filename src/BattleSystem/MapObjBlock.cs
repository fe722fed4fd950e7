/*
 * Drives one puzzle block, or a card panel tied to a battle card, through Idle, Chain and Break
 * states each frame. Callers mark blocks with notifyChain and setChainType; OnUpdate then moves an
 * Idle block to Chain, where it deactivates, plays erase effects and fades, and after 0.55 seconds
 * enters Break. Static cmd functions applied to GmObjects move inactive blocks to a regen cell,
 * drop blocks into empty cells with a 0.35-second slide, and reactivate them; a block reactivated
 * in Break is reset and takes a new kind. Board moves are staged in m_nextMap and applied as short
 * slides by the MotionPlayer.
 */
using UnityEngine;
using Tutorial;

namespace BattleSystem{
////////////////////////////////////////////////////////////////
/*
 * ブロックを扱うクラス.
 */

public class MapObjBlock: MapObjBase
{
	// 連鎖模様の名前.
	public enum ChainType
	{
		NoChain = 0,
		Width,
		Height,
	};

	// メインステート.
	public enum State
	{
		Idle = 0,
		Chain,
		Break,
	};

	// 描画位置の次目標. 演出用.
	private BattlePuzzleMap	m_nextMap;
	// 演出用フレームカウンター.
	private MapObjBase.MotionPlayer	m_motPlayer;

	// パネルの種類(属性).
	private int	m_blockKind;
	// パネルの連鎖状態.
	// 横か縦に連鎖する.
	private ChainType m_chainType;
	// ブロックが消滅する(true)、通常状態(false)、同時に弾けた(連鎖が２つ)(cross).
	private bool m_isCross;

	/// <summary>
	/// As in the menu task, m_stateNext takes effect at the start of the next OnUpdate, which marks
	/// that frame as stateChanged.
	/// </summary>
	private State	m_state;
	private State	m_stateNext;

	// ブロックが有効な場合(true)、すでに演出などで使われている場合(false)）.
	private bool	m_isActive;
	// ブロックが繋がっていればtrue.
	private bool	m_isChain;

	// カジノカードパネル.
	private bool	m_isCard;
	/// <summary>
	/// A serial of 0 forces blockKind to -1 on every OnUpdate of a card panel.
	/// </summary>
	private int		m_cardid_serial;
	private PlayerCard	m_card;
	private int		m_cardIndex;

	// 弾ける演出の経過時間.
	private float	m_breaktime;
	// 連鎖して弾けた時にtrue.
	private bool	m_isBreak;
	public bool isBreak {
		get {
			return m_isBreak;
		}
	}

	// チェック済みフラグ.
	public bool checkFlag {
		get;
		set;
	}
	public bool isCross {
		get {
			return m_isCross;
		}
	}
	public bool isCard {
		get {
			return m_isCard;
		}
	}

	public int blockKind {
		get {
			return m_blockKind;
		}
		set {
			m_blockKind = value;
			// Keeps the texture frame in step with the kind; direct writes to m_blockKind
			// elsewhere skip this.
			texAnimNo = m_blockKind;
		}
	}
	public ChainType chainType {
		get {
			return m_chainType;
		}
	}
	public bool isMotionEnd()
	{
		return !m_motPlayer.isActive;
	}
	public State state {
		get {
			return m_state;
		}
	}
	/// <summary>
	/// Clears chain markings only; m_state and m_isBreak are left alone.
	/// </summary>
	public void resetChain()
	{
		m_chainType = ChainType.NoChain;
		m_isActive = true;
		m_isChain = false;
		m_isCross = false;
		checkFlag = false;
	}
	public bool isChain {
		get {
			return m_isChain;
		}
	}
	public bool isActive {
		get {
			return m_isActive;
		}
	}

	// 連鎖状態を通知する.
	public void notifyChain(bool flag)
	{
		m_isChain = flag;
	}

	// 連鎖の向きを設定する. 縦横両方の場合はcrossになる.
	public void setChainType(ChainType chainType)
	{
		// Cross is raised only when the direction switches between Height and Width, e.g. Height
		// then Width gives cross with type Width; repeating one direction leaves it unchanged, and
		// only resets clear it.
		if ((m_chainType == ChainType.Height) && (chainType == ChainType.Width)) {
			m_isCross = true;
		}
		if ((m_chainType == ChainType.Width) && (chainType == ChainType.Height)) {
			m_isCross = true;
		}
		m_chainType = chainType;
	}

	// 次の目標位置を設定する.
	public void setNext(int next_column, int next_row)
	{
		m_nextMap.setPos(next_column, next_row);
	}

	// 位置を即座に設定し直す.
	public void resetMap(int column, int row)
	{
		m_motPlayer.initialize();
		m_nextMap.setPos(column, row);
		m_map.setPos(column, row);
		posX = m_map.posX;
		posY = m_map.posY;
	}

	// 指定列に同じ属性でm_isChainがtrueのモノが下に居るかどうか.
	// 居ればその情報を返す.
	private static MapObjBlock findChainTop(int column, int blockKind)
	{
		// Scans rows -1 through 3 in increasing order and returns the first chained block of the
		// given kind in that column; rows 4 and above are not examined.
		for (int k=-1; k<4; ++k) {
			MapObjBlock	mgr = GameScene.SceneBattle.FindMapObj(column, k);
			if (mgr != null) {
				if (mgr.isChain && (mgr.blockKind == blockKind)) {
					return mgr;
				}
			}
		}
		return null;
	}

	// 指定行に同じ属性でm_isChainがtrueのモノが左に居るかどうか.
	// 居ればその情報を返す.
	private static MapObjBlock findChainLeft(int row, int blockKind)
	{
		// Scans columns 0 through 5 of the row and returns the first chained block of the given
		// kind.
		for (int k=0; k<6; ++k) {
			MapObjBlock	mgr = GameScene.SceneBattle.FindMapObj(k, row);
			if (mgr != null) {
				if (mgr.isChain && (mgr.blockKind == blockKind)) {
					return mgr;
				}
			}
		}
		return null;
	}

	/*
	 * 管理対象オブジェクトのボードの位置に座標を合わせる内容(プリセット関数).
	 */
	public static void cmdSetRegenPos(WelteNix.GmObject obj)
	{
		// The kind is written straight to the field as -1, so the texture frame is not changed
		// here.
		MapObjBlock mapObjPanel2 = obj as MapObjBlock;
		if (mapObjPanel2 == null) {
			return;
		}
		// ブロックが消えた後しか検索をかけない.
		if (mapObjPanel2.isActive) {
			return;
		}
		// Cardは除外する.
		if (mapObjPanel2.isCard) {
			return;
		}
		// フィールド内のダミーパネル該当を検索して、あった場合は描画位置を更新する.
		BattlePuzzleMap map = BattlePuzzleMap.findRegenPos(mapObjPanel2.map.column, mapObjPanel2.map.row);
		if (map != null) {
			mapObjPanel2.m_map.setPos(map.column, map.row);
			mapObjPanel2.m_nextMap.setPos(map.column, map.row);
			mapObjPanel2.posX = mapObjPanel2.map.posX;
			mapObjPanel2.posY = mapObjPanel2.map.posY;
			mapObjPanel2.m_blockKind = -1;
		}
	}

	public static void cmdUpdatePos(WelteNix.GmObject obj)
	{
		MapObjBlock mapObjPanel2 = obj as MapObjBlock;
		if (mapObjPanel2 == null) {
			return;
		}
		// 下に埋まっていないか判定する.
		BattlePuzzleMap pos2 = BattlePuzzleMap.findEmptyField(mapObjPanel2.map.column, mapObjPanel2.map.row);
		if (pos2 != null) {
			// 描画位置をアップデートするために目標の値を計算.
			mapObjPanel2.setNext(pos2.column, pos2.row);
			int	pC = mapObjPanel2.m_map.column;
			int	pR = mapObjPanel2.m_map.row;
			int	nC = mapObjPanel2.m_nextMap.column;
			int	nR = mapObjPanel2.m_nextMap.row;
			bool	dirty = false;
			if ((pC != nC)) {
				dirty = true;
			}
			if ((pR != nR)) {
				dirty = true;
			}
			
			if (dirty) {
				// Both m_map and m_nextMap now match, so the Idle state sees no difference and
				// starts no second slide.
				mapObjPanel2.m_map.setPos(nC, nR);
				// 描画位置は演出で下に落とす.
				float	fromx = mapObjPanel2.posX;
				float	fromy = mapObjPanel2.posY;
				float	tox = mapObjPanel2.m_map.posX;
				float	toy = mapObjPanel2.m_map.posY;
				mapObjPanel2.m_motPlayer.play(mapObjPanel2, 0.35f, fromx, fromy, tox, toy);
			}
		}
	}

	// フィールドへ再投入する.
	public static void cmdRegen(WelteNix.GmObject obj)
	{
		MapObjBlock mapObjPanel2 = obj as MapObjBlock;
		if (mapObjPanel2 == null) {
			return;
		}
		// Only the flag is set; a block waiting in Break resets itself on its next OnUpdate.
		mapObjPanel2.m_isActive = true;
	}

	/*
	 * コンストラクタ
	 * _blockKind: ブロックの種類.
	 * row/column: オブジェクトが縦横何行目にあるか.
	 * prefabName: モデルデータの名称.
	 */
	public MapObjBlock(int _blockKind, int column, int row, string prefabName) : base(prefabName)
	{
		// 位置情報の生成.
		m_map = new BattlePuzzleMap(column, row);
		m_nextMap = new BattlePuzzleMap(column, row);

		// 演出クラス生成.
		m_motPlayer = new MotionPlayer();

		m_blockKind = _blockKind;

		// 座標情報を格納する.
		posX = m_map.posX;
		posY = m_map.posY;

		// テクスチャのアニメ指定.
		texAnimNo = m_blockKind;
		m_chainType = ChainType.NoChain;

		// メインステート初期化.
		m_state = State.Idle;
		m_stateNext = State.Idle;

		m_isActive = true;
		m_isChain = false;
		m_isCard = false;
		m_isCross = false;
		m_cardid_serial = 0;
		checkFlag = false;
		m_cardIndex = 0;

		// カジノカード.
		if (row == -1) {
			int	cardid = GameDocument.Doc.BatData_getCardID(column);
			int attrib = GameDocument.Doc.Card_getAttribute(cardid);
			m_cardid_serial = GameDocument.Doc.BatData_getCardID_serial(column);
			m_cardIndex = column;
			m_blockKind = attrib;
			texAnimNo = m_blockKind;
			visible = false;
			m_isCard = true;
			layer = WelteNix.GmObjDraw.LAYER.SYS_FRONT;
			// Attributes of 0 or less become -1.
			if (m_blockKind <= 0) {
				m_blockKind = -1;
			}
			Debug.LogWarning("cardid_serial="+m_cardid_serial+",column="+column);
		}
		scaleType = WelteNix.GmObjSprite.SCALE_TYPE.FIT_XY;
	}

	/*
	 * 次パネルの種類を決定する.
	 */
	private void tutorialPanel()
	{
		// チュートリアル用ブロック.
		if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1)) {
			m_blockKind = GameScene.SceneBattle.getNextTutorial01Block();
		} else
		if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_2)) {
			int	count = TutorialBattle_2.panelCount;
			// The first three panels in this tutorial get fixed kinds 3, 0 and 2; later panels
			// keep the kind already chosen, while the counter always increments.
			if (count < 3) {
				switch (count) {
				case 0:
					m_blockKind = 3;
					break;
				case 1:
					m_blockKind = 0;
					break;
				case 2:
					m_blockKind = 2;
					break;
				}
			}
			TutorialBattle_2.panelCount += 1;
		}
	}

	/*
	 * 毎フレーム処理
	 */
	public override void OnUpdate()
	{
		base.OnUpdate();

		// A card panel follows its card, drawn 50 units right and down of it, and copies the
		// card's attribute every frame.
		if (isCard) {
			if (m_card == null) {
				m_card = BattleUITask.FindCard_by_column(m_cardIndex);
			}
			if (m_card != null) {
				// カードパネルの場合はボード位置ではなくカード位置に.
				posX = m_card.posX + 50.0f;
				posY = m_card.posY + 50.0f;
				m_blockKind = m_card.attribute;
				texAnimNo = m_blockKind;
				// パズルフィールド上の位置を更新し続ける.
				setNext(m_card.column, map.row);
			}
			if (m_cardid_serial == 0) {
				m_blockKind = -1;
			}
			// During the MoveBlock battle state, card panels are forced visible and active.
			if (GameScene.SceneBattle.getBatState() == GameScene.BatState.MoveBlock) {
				alpha = 1.0f;
				m_isActive = true;
			}
		}

		bool	stateChanged = false;

		// ステート遷移.
		if (m_state != m_stateNext) {
			m_state = m_stateNext;
			stateChanged = true;
		}

		// アニメーションが止まった場合、コールバックを無効にする.
		if (animState == WelteNix.GmObjDraw.ANIM_STATE.STOP ||
			animState == WelteNix.GmObjDraw.ANIM_STATE.PAUSE) {
			// Drops the animation callback once the animation has stopped or paused.
			animListener = null;
		}
		// Draw priority rises by 5 per row, from 15 on row 0 to 50 on row 7; other rows, such as
		// the card row -1, keep their previous priority.
		switch (m_map.row) {
		case 0:	pri = 15; break;
		case 1:	pri = 20; break;
		case 2:	pri = 25; break;
		case 3:	pri = 30; break;
		case 4:	pri = 35; break;
		case 5:	pri = 40; break;
		case 6:	pri = 45; break;
		case 7: pri = 50; break;
		}

		switch (m_state) {

		case State.Idle:
			// 待機状態.
			int	pC = m_map.column;
			int	pR = m_map.row;
			int	nC = m_nextMap.column;
			int	nR = m_nextMap.row;
			bool	dirty = false;
			if ((pC != nC)) {
				dirty = true;
			}
			if ((pR != nR)) {
				dirty = true;
			}
			if (dirty) {
				// 座標更新.
				m_map.setPos(nC, nR);
				// 移動演出用 始点・終点クラス生成.
				float	fromx = posX;
				float	fromy = posY;
				float	tox = m_map.posX;
				float	toy = m_map.posY;
				// Idle moves use a 0.10-second slide, shorter than the 0.35-second fall from
				// cmdUpdatePos.
				m_motPlayer.play(this, 0.10f, fromx, fromy, tox, toy);
			}
			// 同じ色でm_isChainがtrueのフィールドに埋まっている場合、Chain状態に遷移する.
			if (m_isChain) {
				m_stateNext = State.Chain;
			}
			break;

		case State.Chain:
			// Card panels never break: a chain mark is cleared and the panel returns to Idle with
			// colour and alpha reset.
			if (isCard) {	// CardPanelフラグあり.
				m_chainType = ChainType.NoChain;
				m_isChain = false;
				m_isCross = false;
				m_isBreak = false;
				m_stateNext = State.Idle;
				alpha = 1.0f;
				colorR = 0.5f;
				colorG = 0.5f;
				colorB = 0.5f;
				m_breaktime = 0.0f;
			} else {
				// 非アクティブ状態にして他のパネルが降りてこれるようにする.
				m_isActive = false;
				// The effects below fire only on the first Chain frame; later frames run the fade.
				if (stateChanged) {
					m_isBreak = true;
					// もし縦横、タイプが決まっていない場合、
					if(m_isCross)
					 	m_chainType = ChainType.Width;
					// 自分が横の場合、同色無し判定用の縦チェックを行う(放射杯判定のため).
					switch(m_chainType) {
					case ChainType.Width:
						// Kind 0 plays Effect_00 in either direction; positive kinds get the erase
						// effect only for Width, and negative kinds get no effect here.
						if (blockKind == 0) {
							BattleEffectTask.entryEffect(EffectID.Effect_00, posX, posY, 10.0f);	// 被ダメ.
						}
						if (blockKind > 0) {
							BattleEffectTask.Block_EraseEffect(posX, posY, blockKind);
						}
						break;
					case ChainType.Height:
						if (blockKind == 0) {
							BattleEffectTask.entryEffect(EffectID.Effect_00, posX, posY, 10.0f);	// 被ダメ.
						}
						break;
					}
					if ((m_chainType == ChainType.Height) || (m_isCross)) {
						// 放射状に光るエフェクトを出す.
						if (blockKind > 0) {
							// The chained block found first acts as the gathering point: it spawns
							// the height effect if it is this block, and each block of the chain,
							// this one included, slides there over 0.25 seconds.
							MapObjBlock	mgr = findChainTop(map.column, blockKind);
							if (mgr != null) {
								if ((map.column == mgr.map.column) && (map.row == mgr.map.row)) {
									// Effect 4 : 消えるパネルが出現.
									BattleEffectTask.Block_ChainEffectHeight(m_blockKind, mgr.posX, mgr.posY, map.column);
								}
								m_motPlayer.play(this, 0.25f, posX, posY, mgr.posX, mgr.posY);
							}
						}
					}
				} else
				if (m_isBreak) {
					// 弾ける演出.
					switch(m_chainType) {
					case ChainType.Height:
						if (blockKind > 0) {
								colorR += 0.08f;
								colorG += 0.08f;
								colorB += 0.08f;
							if (m_breaktime >= 0.25f) {
								alpha -= 0.25f;
							}
						}
						if (blockKind == 0) {
							scaleX -= 0.1f;
							scaleY -= 0.1f;
							alpha -= 0.05f;
						}
						break;
					case ChainType.Width:
						scaleX -= 0.1f;
						scaleY -= 0.1f;
						alpha -= 0.05f;
						break;
					}
					m_breaktime += Time.deltaTime;
					// After 0.55 seconds in total the block moves to Break; a NoChain block simply
					// waits out the time.
					if (m_breaktime >= 0.55f) {
						m_stateNext = State.Break;
					}
				}
			}
			break;

		case State.Break:
			// Break waits until the block is active again, set by cmdRegen or the card MoveBlock
			// path, before resetting.
			if (m_isActive) {
				// ！？ここに入るのは変.
				m_stateNext = State.Idle;
				m_chainType = ChainType.NoChain;
				m_state = State.Idle;
				m_stateNext = State.Idle;
				m_isActive = true;
				m_isChain = false;
				m_isCross = false;
				alpha = 1.0f;
				colorR = 0.5f;
				colorG = 0.5f;
				colorB = 0.5f;
				m_breaktime = 0.0f;
				m_isBreak = false;
				// 各カードパネルには入るな.
				if (!isCard) {
					// get new block.
					m_blockKind = GameScene.SceneBattle.getNextBlock();
					if (TutorialSave.Instance.isTutorialEnable()) {
						tutorialPanel();
					}
					// テクスチャのアニメ指定.
					texAnimNo = m_blockKind;
				}
				scaleX = 1.0f;
				scaleY = 1.0f;
			}
			break;
		}

		// モーションプレイヤーのアップデート.
		m_motPlayer.update();
	}
} // end of class

////////////////////////////////////////////////////////////////
} // end of namespace
