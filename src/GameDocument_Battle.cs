using System;

using UnityEngine;

using BattleSystem;

/// <summary>
/// Battle part of the document: enemies (addressed by serial), waves, drops, backgrounds, turns,
/// skills, chain, touch time and stop timer, all kept in m_batData.
/// A wave is the set of loaded enemies whose battleCount equals advBattle.
/// </summary>
public partial class GameDocument
{
	// 今回の消し判定の作業値 (BattleMapObjTask): 消えるパネルの属性 (0=回復) と個数
	public int chain_panel_attr { get; set; }
	public int chain_panel_count { get; set; }

	// このローテーションで敵が攻撃した
	public bool isEnemyAttacked { get; set; }
	// 攻撃系スキルが発動した (このローテーションは敵の行動なし)
	public bool isExecAtkSupSkill { get; set; }

	// このローテーションでプレイヤーのターンを進めた
	private bool m_isPlayerTurnProgressed;

	#region 敵情報

	public void BatData_setEnemyID_serial(int index, int serial) {
		if(index < 0 || index >= this.m_batData.enemy.Length){ return; }
		this.m_batData.enemy[index].enemyID_serial = serial;
	}

	public int BatData_getEnemyID_serial(int index) {
		if(index < 0 || index >= this.m_batData.enemy.Length){ return 0; }
		return this.m_batData.enemy[index].enemyID_serial;
	}

	/// <summary>
	/// The enemy slot holding this serial, or null.
	/// </summary>
	private BattleEnemyInfo _findEnemy(int serial) {
		for(int i = 0; i < this.m_batData.enemy.Length; ++i) {
			if(this.m_batData.enemy[i].enemyID_serial == serial) {
				return this.m_batData.enemy[i];
			}
		}
		return null;
	}

	// 読み込まれた敵スロットの数
	private int _getEnemySlotNum() {
		return Math.Min(this.m_batData.enemyCount, this.m_batData.enemy.Length);
	}

	// 現在の戦闘(advBattle)の敵か
	private bool _isNowBattleEnemy(BattleEnemyInfo enemy) {
		return enemy.battleCount == this.m_batData.advBattle;
	}

	public void BatData_setEnemyID(int serial, int enemyID) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.enemyID = enemyID;
	}

	public void BatData_setEnemyBattleCount(int serial, int battleCount) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.battleCount = battleCount;
	}

	public void BatData_setEnemyDropCardID(int serial, int cardid) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.dropCardID = cardid;
	}

	public void BatData_setEnemyDropCoin(int serial, int coin) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.dropCoin = coin;
	}

	public void BatData_setEnemyNo(int serial, int enemyNo) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.enemyNo = enemyNo;
	}

	public void BatData_setEnemyAttr(int serial, int attr) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.attr = attr;
	}

	public void BatData_setEnemyDefense(int serial, int defense) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.defense = defense;
	}

	public void BatData_setEnemyHPMax(int serial, int hpmax) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.HPMax = hpmax;
	}

	public void BatData_setEnemyHP(int serial, int hp) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.HP = hp;
	}

	public void BatData_setEnemyAtk(int serial, int atk) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.Attack = atk;
	}

	public void BatData_setEnemyTurn(int serial, int turn) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.turn = turn;
	}

	public void BatData_setEnemyTurnDefault(int serial, int turn) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.turnDefault = turn;
	}

	public void BatData_setEnemyImageID(int serial, int imageID) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.imageID = imageID;
	}

	public void BatData_setEnemyType(int serial, EnemyType type) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.E_Type = type;
	}

	public void BatData_setEnemyActive(int serial, bool isActive) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return; }
		enemy.isActive = isActive;
	}

	public int BatData_getEnemyID(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.enemyID;
	}

	public int BatData_getEnemyBattleCount(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.battleCount;
	}

	public int BatData_getEnemyAttr(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.attr;
	}

	public int BatData_getEnemyDefense(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.defense;
	}

	// 防御力の一時的な補正 (DOWN_DEFENSE スキル、ターン終了で0に戻る)
	public int BatData_getEnemyDefenseCorrection(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.defense_corr;
	}

	public int BatData_getEnemyHPMax(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.HPMax;
	}

	public int BatData_getEnemyHP(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.HP;
	}

	public int BatData_getEnemyAtk(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.Attack;
	}

	public int BatData_getEnemyTurn(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.turn;
	}

	public int BatData_getEnemyTurnDefault(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.turnDefault;
	}

	public int BatData_getEnemyImageID(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.imageID;
	}

	public int BatData_getEnemyNo(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return 0; }
		return enemy.enemyNo;
	}

	public EnemyType BatData_getEnemyType(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return EnemyType.Angel; }
		return enemy.E_Type;
	}

	public bool BatData_isEnemyActive(int serial) {
		BattleEnemyInfo enemy = _findEnemy(serial);
		if(enemy == null){ return false; }
		return enemy.isActive;
	}

	/// <summary>
	/// Number of AT fields in the given battle.
	/// </summary>
	public int BatData_getATFieldCount(int battleNo) {
		int ret = 0;
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(enemy.battleCount == battleNo && enemy.E_Type == EnemyType.ATField) {
				ret++;
			}
		}
		return ret;
	}

	#endregion

	#region ドロップ・背景

	/// <summary>
	/// The current battle's enemy with this EnemyNo (1 = angel, 2-5 = AT fields) if it was beaten
	/// since the last saved enemy status (turn end or rotation start), otherwise null.
	/// </summary>
	private BattleEnemyInfo _findDefeatedEnemy(int enemyNo) {
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(!_isNowBattleEnemy(enemy) || enemy.enemyNo != enemyNo) { continue; }
			if(this.m_batData.prevEnemy[i].HP > 0 && enemy.HP <= 0) {
				return enemy;
			}
		}
		return null;
	}

	// 直前に倒された EnemyNo 番の敵のドロップコイン (倒されていなければ0)
	public int BatData_getEnemyDropCoin(int enemyNo) {
		BattleEnemyInfo enemy = _findDefeatedEnemy(enemyNo);
		if(enemy == null){ return 0; }
		return enemy.dropCoin;
	}

	// 直前に倒された EnemyNo 番の敵のドロップカード (倒されていなければ0)
	public int BatData_getEnemyDropCardID(int enemyNo) {
		BattleEnemyInfo enemy = _findDefeatedEnemy(enemyNo);
		if(enemy == null){ return 0; }
		return enemy.dropCardID;
	}

	/// <summary>
	/// Sum of the drop coins of every enemy in the current battle (paid once it is wiped out).
	/// </summary>
	public int BatData_getAllEnemyDropCoin() {
		int coin = 0;
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(_isNowBattleEnemy(enemy)) {
				coin += enemy.dropCoin;
			}
		}
		return coin;
	}

	public void BatData_setEnemyDropCardList(int index, BattleGetCardList list) {
		if(list == null){ return; }
		if(index < 0 || index >= this.m_batData.getCardList.Length){ return; }
		BattleGetCardList dst = this.m_batData.getCardList[index];
		dst.battlecount	= list.battlecount;
		dst.cardid_1	= list.cardid_1;
		dst.cardid_2	= list.cardid_2;
		dst.cardid_3	= list.cardid_3;
		dst.cardid_4	= list.cardid_4;
		dst.cardid_5	= list.cardid_5;
	}

	// 指定戦闘のドロップカード候補 (無ければ null)
	private BattleGetCardList _findDropCardList(int battleCount) {
		for(int i = 0; i < this.m_batData.getCardList.Length; ++i) {
			if(this.m_batData.getCardList[i].battlecount == battleCount) {
				return this.m_batData.getCardList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Card no (1-5) of the given battle's drop list; 0 for any other no or battle.
	/// </summary>
	public int BatData_getEnemyDropCardList(int battleCount, int no) {
		BattleGetCardList list = _findDropCardList(battleCount);
		if(list == null){ return 0; }
		switch(no) {
		case 1: return list.cardid_1;
		case 2: return list.cardid_2;
		case 3: return list.cardid_3;
		case 4: return list.cardid_4;
		case 5: return list.cardid_5;
		}
		return 0;
	}

	// 指定戦闘のドロップカード候補の枚数 (IDが正のもの)
	public int BatData_getEnemyDropCardCount(int battleCount) {
		BattleGetCardList list = _findDropCardList(battleCount);
		if(list == null){ return 0; }
		int ret = 0;
		if(list.cardid_1 > 0) { ret++; }
		if(list.cardid_2 > 0) { ret++; }
		if(list.cardid_3 > 0) { ret++; }
		if(list.cardid_4 > 0) { ret++; }
		if(list.cardid_5 > 0) { ret++; }
		return ret;
	}

	public void BatData_setBGBattleCount(int index, int battleCount) {
		if(index < 0 || index >= this.m_batData.bginfo.Length){ return; }
		this.m_batData.bginfo[index].battleCount = battleCount;
	}

	public void BatData_setBGID(int index, int bgid) {
		if(index < 0 || index >= this.m_batData.bginfo.Length){ return; }
		this.m_batData.bginfo[index].bgid = bgid;
	}

	// 指定戦闘の背景ID (無ければ0)
	public int BatData_getBGID(int battleCount) {
		for(int i = 0; i < this.m_batData.bginfo.Length; ++i) {
			if(this.m_batData.bginfo[i].battleCount == battleCount) {
				return this.m_batData.bginfo[i].bgid;
			}
		}
		return 0;
	}

	#endregion

	#region 戦闘状態

	/// <summary>
	/// An enemy the player can hit: shown (active), alive and in the current battle. The angel is
	/// shielded while its AT fields stand.
	/// </summary>
	private bool _isTargetEnemy(BattleEnemyInfo enemy) {
		if(!enemy.isActive || enemy.HP <= 0) { return false; }
		if(!_isNowBattleEnemy(enemy)) { return false; }
		if(enemy.E_Type == EnemyType.Angel && !BatData_isZenmetsuATField()) { return false; }
		return true;
	}

	// ターンを数えて攻撃してくる敵 (攻撃対象になり、既定ターンが1以上)
	private bool _isTurnEnemy(BattleEnemyInfo enemy) {
		return _isTargetEnemy(enemy) && enemy.turnDefault > 0;
	}

	/// <summary>
	/// Target of an attack: the enemy the player tapped if useTarget and it can still be hit,
	/// otherwise the first enemy that can be hit (AT fields before the angel). 0 when none is
	/// left. cardSerial is the attacking card (0 for the weapon); it does not change the choice.
	/// </summary>
	public int BatData_getAttackTargetEnemySerial(int cardSerial, bool useTarget) {
		if(useTarget) {
			int target = getTargetEnemySerial();
			BattleEnemyInfo enemy = _findEnemy(target);
			if(target != 0 && enemy != null && _isTargetEnemy(enemy)) {
				return target;
			}
		}
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			if(_isTargetEnemy(this.m_batData.enemy[i])) {
				return this.m_batData.enemy[i].enemyID_serial;
			}
		}
		return 0;
	}

	/// <summary>
	/// Whether the enemy in slot index attacks this enemy turn: it can be hit, it attacks at all
	/// (default turn 1 or more) and its turn count has reached 0.
	/// </summary>
	public bool BatData_isAttackableEnemy(int index) {
		if(index < 0 || index >= this.m_batData.enemy.Length){ return false; }
		BattleEnemyInfo enemy = this.m_batData.enemy[index];
		return _isTurnEnemy(enemy) && enemy.turn <= 0;
	}

	/// <summary>
	/// True when no enemy of the current battle has HP left (also before the first battle).
	/// </summary>
	public bool BatData_isZenmetsu() {
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(_isNowBattleEnemy(enemy) && enemy.HP > 0) {
				return false;
			}
		}
		return true;
	}

	// 現在の戦闘のATフィールドが全滅しているか (無ければ true)
	public bool BatData_isZenmetsuATField() {
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(_isNowBattleEnemy(enemy) && enemy.E_Type == EnemyType.ATField && enemy.HP > 0) {
				return false;
			}
		}
		return true;
	}

	// 追撃できる敵が残っているか
	public bool BatData_isExistActiveEnemyForTsuigeki() {
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			if(_isTargetEnemy(this.m_batData.enemy[i])) {
				return true;
			}
		}
		return false;
	}

	// 攻撃待ちのカードがあるか (攻撃ダメージが設定されている)
	public bool BatData_isExistAttackPlayer() {
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			if(this.m_batData.deckcard[i].damage > 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finishing blow: in the last battle, the pending card and weapon damage is at least the HP
	/// left on its enemies.
	/// </summary>
	public bool BatData_isFinalAttack() {
		if(!BatData_isLastBattle(this.m_batData.advBattle)) { return false; }
		int hp = 0;
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(_isNowBattleEnemy(enemy) && enemy.HP > 0) {
				hp += enemy.HP;
			}
		}
		if(hp <= 0) { return false; }
		int damage = this.m_batData.weapon.atkDamage;
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			if(this.m_batData.deckcard[i].damage > 0) {
				damage += this.m_batData.deckcard[i].damage;
			}
		}
		return damage >= hp;
	}

	/// <summary>
	/// An angel that never attacks (default turn 0, its gauge is never shown) falls with its AT
	/// fields: once they are all down, its HP is set to 0.
	/// </summary>
	public void BatData_KillAngelIfNeed() {
		if(!BatData_isZenmetsuATField()) { return; }
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(_isNowBattleEnemy(enemy) && enemy.E_Type == EnemyType.Angel
			   && enemy.turnDefault <= 0 && enemy.HP > 0) {
				enemy.HP = 0;
			}
		}
	}

	// 処理前の敵情報を保存する (撃破の判定に使う)
	private void _saveEnemyStatus() {
		for(int i = 0; i < this.m_batData.enemy.Length; ++i) {
			this.m_batData.prevEnemy[i].clone(this.m_batData.enemy[i]);
		}
	}

	/// <summary>
	/// End of a turn: enemies that attacked (turn 0) start again from their default turn, the
	/// one-turn defense correction ends, and the enemy status is saved.
	/// </summary>
	public void BatData_JudgeEnemyStatus() {
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(enemy.turnDefault > 0 && enemy.turn <= 0) {
				enemy.turn = enemy.turnDefault;
			}
			enemy.defense_corr = 0;
		}
		_saveEnemyStatus();
	}

	/// <summary>
	/// Enemy turn: the weapon's enemy-turn count goes up; each enemy that counts turns loses one
	/// turn (down to 0), or instead one turn of poison while poisoned. isEnemyAttacked is set
	/// when an enemy's turn has reached 0.
	/// </summary>
	public void BatData_ProgressTurn() {
		this.m_batData.weapon.weaponSkillTurn++;
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			BattleEnemyInfo enemy = this.m_batData.enemy[i];
			if(!_isTurnEnemy(enemy)) { continue; }
			if(enemy.stopTurn > 0) {
				enemy.stopTurn--;
				continue;
			}
			if(enemy.turn > 0) {
				enemy.turn--;
			}
		}
		for(int i = 0; i < _getEnemySlotNum(); ++i) {
			if(BatData_isAttackableEnemy(i)) {
				isEnemyAttacked = true;
			}
		}
	}

	/// <summary>
	/// End of the player's turn, once per rotation: the turn count goes up, each card's skill
	/// turn goes down and the skill is ready at 0, and the cards' timed effects advance.
	/// </summary>
	public void BatData_ProgressTurnPlayer() {
		if(m_isPlayerTurnProgressed) { return; }
		m_isPlayerTurnProgressed = true;

		this.m_batData.turnCount++;
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			BattleDeckInfo card = this.m_batData.deckcard[i];
			if(card.turn > 0) {
				card.turn--;
			}
			if(card.turn <= 0) {
				card.execSkill = true;
			}
			card.TurnUpdate();
		}
	}

	/// <summary>
	/// Start of a rotation (the player may move blocks): clears the chain, the touch time and its
	/// limit, the erased attributes, the follow-up counts and the per-rotation flags, and saves the
	/// enemy status.
	/// </summary>
	public void BatData_InitRotation() {
		this.m_batData.chainCount		= 0;
		this.m_batData.chainAttribute	= 0;
		this.m_batData.chainPanelCount	= 0;
		this.m_batData.touchTime		= 0;
		this.m_batData.touchTimeMax		= BattleData.TOUCH_TIME_DEFAULT;
		if(this.isEraseAttribute != null) {
			for(int i = 0; i < this.isEraseAttribute.Length; ++i) {
				this.isEraseAttribute[i] = false;
			}
		}
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			this.m_batData.deckcard[i].tsuigekiCnt = 0;
		}
		isEnemyAttacked				= false;
		isExecAtkSupSkill			= false;
		m_isPlayerTurnProgressed	= false;
		_saveEnemyStatus();
	}

	// 毒: 指定ターンの間、敵のターンが進まない
	public void BatData_ExecPoison(int enemySerial, int turns) {
		BattleEnemyInfo enemy = _findEnemy(enemySerial);
		if(enemy == null){ return; }
		enemy.stopTurn = turns;
	}

	#endregion

	#region スキル

	// スキルを既定ターンに戻し未発動にする
	public void BatData_ResetSkill(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].resetSkill();
	}

	public void BatData_setSkillDefaultTurn(int index, int turn) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].defturn = turn;
	}

	// スキル発動までの残りターン
	public int BatData_getSkillTurn(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].turn;
	}

	public int BatData_getSkillTurn_by_serial(int serial) {
		return BatData_getSkillTurn(BatData_findCardIndex_by_serial(serial));
	}

	// スキルが使える状態か
	public bool BatData_isExecSkill(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return false; }
		return this.m_batData.deckcard[index].execSkill;
	}

	// サポートスキル名 (無ければ空文字)
	public string BatData_getCardSkillName(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return string.Empty; }
		int skillID = this.m_batData.deckcard[index].supskill.skillid;
		User.SQLiteModule.MstDB.mst_support_skill_data data = User.SQLiteModule.MstDB.mst_support_skill_table.Instance().FindFromPrimaryKey(skillID);
		if(data == null){ return string.Empty; }
		return data.SuportSkillName;
	}

	// リーダーカードのカードID (無ければ0)
	public int BatData_getLeaderCardID() {
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			if(this.m_batData.deckcard[i].cardtype == (int)BattleCardType.LEADER) {
				return this.m_batData.deckcard[i].cardid;
			}
		}
		return 0;
	}

	#endregion

	#region 連鎖

	// このローテーションの連鎖(コンボ)数
	public int BatData_getChainCount() {
		return this.m_batData.chainCount;
	}

	public void BatData_pushChain() {
		this.m_batData.chainCount++;
	}

	public void BatData_setChainAttribute(int attr) {
		this.m_batData.chainAttribute = attr;
	}

	public void BatData_setChainPanelCount(int count) {
		this.m_batData.chainPanelCount = count;
	}

	// 消えた属性を記録する (RECOM_ONECARD 用、0=回復)
	public void notifyEraseAttribute(int attr) {
		if(this.isEraseAttribute == null){ return; }
		if(attr < 0 || attr >= this.isEraseAttribute.Length){ return; }
		this.isEraseAttribute[attr] = true;
	}

	/// <summary>
	/// Combo damage rate in hundredths: each chain after the first adds 0.25 of the original
	/// damage (BattleMapObjTask JudgeCombo), so chain n gives 100 + 25 * (n - 1), e.g. 125 = x1.25.
	/// 0 while there is no chain.
	/// </summary>
	public void CheckChainMagnification() {
		int chain = this.m_batData.chainCount;
		if(chain <= 0) {
			this.m_batData.damageMagnification = 0;
			return;
		}
		this.m_batData.damageMagnification = 100 + 25 * (chain - 1);
	}

	public int getDamageMagnification() {
		return this.m_batData.damageMagnification;
	}

	#endregion

	#region タッチ時間・時止め

	// パネルを掴んでからの経過秒
	public float BatData_getNowTouchTime() {
		return this.m_batData.touchTime;
	}

	public void BatData_setNowTouchTime(float time) {
		this.m_batData.touchTime = time;
	}

	public float BatData_getTouchTimeMax() {
		return this.m_batData.touchTimeMax;
	}

	public bool BatData_isTouchTimeOver() {
		return this.m_batData.touchTime >= this.m_batData.touchTimeMax;
	}

	// タッチ時間の上限を延ばす (秒、ローテーション開始で既定値に戻る)
	public void BatData_AddTouchLimitTime(int time) {
		this.m_batData.touchTimeMax += time;
	}

	// 時止め開始 (秒)
	public void SetStopTime(float time) {
		this.m_batData.timerStopTime	= time;
		this.m_batData.timerStopTimeMax	= time;
	}

	// 時止めの残り秒
	public float GetStopTime() {
		return this.m_batData.timerStopTime;
	}

	public float GetStopTimeMax() {
		return this.m_batData.timerStopTimeMax;
	}

	// 時止めの残り時間を減らす (毎フレーム)
	public void StopTimerUpdate() {
		if(this.m_batData.timerStopTime > 0) {
			this.m_batData.timerStopTime -= Time.deltaTime;
		}
	}

	public bool isStopTimerEnable() {
		return this.m_batData.timerStopTime > 0;
	}

	#endregion
}
