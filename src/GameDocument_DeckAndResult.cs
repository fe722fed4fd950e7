/*
 * Stores battle results, runs leader and support skills during battle, and answers deck and
 * owned-card queries for the partial GameDocument class. Result setters copy drop cards and reward
 * fields into m_batData, and getters read them back, returning 0 or false for drop indexes out of
 * range. The leader-skill methods walk m_batData.deckcard, skip empty slots, and change attack
 * damage, player HP, touch time or enemy poison, playing ExecSupSkillEffect for the card whose
 * skill fired. ExecLeaderSkill_EnemyDamage applies reductions, weapon and attribute-disable skills
 * before it writes the new player HP. _execSup uses up a card's ready flag before applying its
 * support effect, and deck and owned-card queries scan m_playerDeck and MyCards in order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using BattleSystem;
using GameScene;
using User;
using User.SQLiteModule.MstDB;




public partial class GameDocument
{
	/// <summary>
	/// Writes one drop slot field by field. An index outside resultCard is ignored without error,
	/// so the caller gets no sign that nothing was stored.
	/// </summary>
	public void BatResult_setDropCard(int index, int cardid, int dropNo, bool isNew, int cardSerial)
	{
		if(index < 0 || index >= m_batData.resultCard.Length) { return;}
		
		m_batData.resultCard[index].cardID 	= cardid;
		m_batData.resultCard[index].dropNo 	= dropNo;
		m_batData.resultCard[index].isNew  	= isNew;
		m_batData.resultCard[index].cardSerial  	= cardSerial;
	}

	/// <summary>
	/// Same as the field-wise overload, but it takes the values from a BattleResultCard. A null
	/// card or an out-of-range index leaves the slot unchanged.
	/// </summary>
	public void BatResult_setDropCard(int index, BattleResultCard card)
	{
		if (card == null)
			return;

		if(index < 0 || index >= m_batData.resultCard.Length) {return;}
		
		m_batData.resultCard[index].cardID 		= card.cardID;
		m_batData.resultCard[index].dropNo 		= card.dropNo;
		m_batData.resultCard[index].isNew  		= card.isNew;
		m_batData.resultCard[index].cardSerial  = card.cardSerial;
	}

	/// <summary>
	/// Copies the reward, mission, support-user and event fields one by one into m_batData.result,
	/// overwriting any earlier values.
	/// </summary>
	public void BatResult_setResult(BattleResultData result)
	{
		m_batData.result.coin 		= result.coin;
		m_batData.result.exp  		= result.exp;
		
		m_batData.result.missionNo	= result.missionNo;
		m_batData.result.missionType= result.missionType;
		m_batData.result.titleID	= result.titleID;

		m_batData.result.supuserID    = result.supuserID;
		m_batData.result.supcardID    = result.supcardID;
		m_batData.result.supcardLv    = result.supcardLv;
		m_batData.result.supuserStatus  = result.supuserStatus;
		
		m_batData.result.eventPoint     = result.eventPoint;
		m_batData.result.eventReward    = result.eventReward;
	}
	
	/// <summary>
	/// Out-of-range indexes return 0, the same value a slot with card ID 0 would return.
	/// </summary>
	public int BatResult_getDropCardID(int index)
	{
		if(index < 0 || index >= m_batData.resultCard.Length) { return 0;}
		return m_batData.resultCard[index].cardID;
	}
	public int BatResult_getDropCardSerial(int index)
	{
		if(index < 0 || index >= m_batData.resultCard.Length) { return 0;}
		return m_batData.resultCard[index].cardSerial;
	}
	public bool BatResult_isDropCardNew(int index)
	{
		if(index < 0 || index >= m_batData.resultCard.Length) { return false;}
		return m_batData.resultCard[index].isNew;
	}

	/// <summary>
	/// Only the stored values of Tutorial, Normal and Special are recognised; any other number
	/// comes back as Normal.
	/// </summary>
	public QuestType BatResult_getMissionType()
	{
		if(m_batData.result.missionType == (int)QuestType.Tutorial)		return QuestType.Tutorial;
		if(m_batData.result.missionType == (int)QuestType.Normal)		return QuestType.Normal;
		if(m_batData.result.missionType == (int)QuestType.Special)		return QuestType.Special;
		
		return QuestType.Normal;
	}
	public int BatResult_getTitleID()
	{
		return m_batData.result.titleID;
	}
	
	public int BatResult_getMissionNo()
	{
		return (int)(m_batData.result.missionNo);
	}
	public int  BatResult_getCoin()
	{
		return m_batData.result.coin;
	}
	public int  BatResult_getExp()
	{
		return m_batData.result.exp;
	}
	/// <summary>
	/// Lets callers replace the stored experience after the result has been set, for example after
	/// applying a bonus.
	/// </summary>
	public void BatResult_setExp(int value)
	{
		m_batData.result.exp = value;
	}
	public int BatResult_getEventPoint()
	{
		return m_batData.result.eventPoint;
	}
	public string BatResult_getEventReward()
	{
		return m_batData.result.eventReward;
	}
	
	
	public int BatResult_getSupUserID()
	{
		return m_batData.result.supuserID;
	}
	public int BatResult_getSupCardID()
	{
		return m_batData.result.supcardID;
	}
	public int BatResult_getSupCardLv()
	{
		return m_batData.result.supcardLv;
	}
	public int BatResult_SupUser_getFriendStatus()
	{
		return m_batData.result.supuserStatus;
	}
	
	/// <summary>
	/// Empty here; the method is virtual so a derived class can supply the update, save and load
	/// work.
	/// </summary>
	public virtual void BatData_Update()
	{
	}
	
	public virtual void BatData_Save()
	{
	}
	public virtual void BatData_Load()
	{
	}
	/// <summary>
	/// Applies every leader skill whose effect type equals EffType. Each non-empty deck card with a
	/// matching skill acts in turn, so two leaders of the same type stack: with two attack-up
	/// skills the second multiplies damage the first already raised.
	/// </summary>
	public void ExecLeaderSkill(int EffType)
	{
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];
			
			if(card.cardtype == (int)eCARD_TYPE.NULL)continue;
			
			bool isOpe = false;
			
			int effType = card.leaderskill.effecttype;
			int param1 = card.leaderskill.param1;
			int param2 = card.leaderskill.param2;
			int param3 = card.leaderskill.param3;
			int param4 = card.leaderskill.param4;
			int param5 = card.leaderskill.param5;
			MyDebug.UNUSED_VARIABLE(param1);
			MyDebug.UNUSED_VARIABLE(param2);
			MyDebug.UNUSED_VARIABLE(param3);
			MyDebug.UNUSED_VARIABLE(param4);
			MyDebug.UNUSED_VARIABLE(param5);
			
			// The filter runs after the parameters are read, so cards with other effect types are
			// skipped without side effects.
			if(effType != EffType) continue;
			
			switch(effType)
			{
			case (int)eLEADER_SKILL_EFFECTTYPE.UP_ATTRCARD_ATK:
			{
				// Set once any card is boosted, so the effect for this leader plays once and not
				// once per boosted card.
				bool isDamageUp = false;
				int attrOfLSKill = param1;
				int upParam = param2;

				for(int deckIndex=0; deckIndex<m_batData.deckcard.Length; deckIndex++)
				{
					isOpe = false;
					
					int cardID = Doc.BatData_getCardID(deckIndex);
					int attackDamage = Doc.BatData_getCardAttackDamage(deckIndex);
					int cardAttribute = Doc.Card_getAttribute(cardID);
					
					// An attribute of 0 matches every card; otherwise only cards of the skill's
					// attribute are raised.
					if(attrOfLSKill == 0)//全体
					{
						isOpe = true;
					}
					if(attrOfLSKill == cardAttribute)
					{
						isOpe = true;
					}
					
					// Only cards that already deal damage are scaled. Example: upParam 150 and
					// damage 200 give 200 * 1.5 = 300, truncated to int.
					if(isOpe && attackDamage > 0)
					{
						isDamageUp = true;
						
						float up = upParam;
						float atk = attackDamage;
						
						atk *= (up/100);
						attackDamage = (int)atk;
						Doc.BatData_setCardAttackDamage(deckIndex, attackDamage);
					}
				}
				if(isDamageUp)
				{
					BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
				}
				break;
			}
			
			case (int)eLEADER_SKILL_EFFECTTYPE.RECOM_ONECARD:
			{
				int attrOfLSKill = param1;
				// param2 is in thousandths of max HP, e.g. 100 restores 10 percent: 2000 max HP
				// gives 200 HP.
				double recoverRate = param2/1000.0;
				
				// Clamps the attribute into the bounds of isEraseAttribute so the lookup below
				// cannot index outside the array.
				if(attrOfLSKill < 0)
				{
					attrOfLSKill = 0;
				}
				if(attrOfLSKill >= isEraseAttribute.Length)
				{
					attrOfLSKill = isEraseAttribute.Length - 1;
				}
				
				if(isEraseAttribute[attrOfLSKill])
				{
					isOpe = true;
				}
				if(attrOfLSKill == 0)
				{
					isOpe = true;
				}
				// Once the card's counter is above zero the heal is blocked, so it fires at most
				// once while the counter stays set.
				if(card.LskillExecCnt > 0)
				{
					isOpe = false;
				}
				
				if(isOpe)
				{
					int recover = 0;
					card.LskillExecCnt++;
					
					recover = (int)(m_batData.playerHPMax * recoverRate);
					m_batData.playerHP += recover;
					
					// Caps HP at the maximum after adding the heal.
					if(m_batData.playerHP >= m_batData.playerHPMax)
					{
						m_batData.playerHP = m_batData.playerHPMax;
					}
					
					BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
				}
				break;
			}

			case (int)eLEADER_SKILL_EFFECTTYPE.CHAIN_DAMAGE: // 連撃ダメージ倍
			{
				// param1 is a percentage of the card's own atk, e.g. 250 with atk 400 gives 1000
				// damage, written only to this card's slot i.
				double attackParam = param1/100.0;

				double attackPower = card.atk;
				double damage = attackPower * attackParam;

				// tsuigekiCnt gates the extra hit so it is applied once; incrementing it also
				// blocks REC_ATTACK_CARD on the same card.
				if(card.tsuigekiCnt == 0)
				{
					isOpe = true;

					BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
					Doc.BatData_setCardAttackDamage(i, (int)damage);

					card.tsuigekiCnt++;
				}
				break;
			}

			case (int)eLEADER_SKILL_EFFECTTYPE.COUNTER_DAMAGE:
			{
				// Integer division drops the last digit, so param1 305 gives a threshold of 30 for
				// the random roll.
				int rate = param1 / 10;
				double attackParam = param2/100.0;

				int attackPower = card.atk;
				double damage = attackPower * attackParam;

				// Only acts on a turn where isEnemyAttacked is set; the hit then replaces this
				// card's damage with atk * param2 / 100.
				if(isEnemyAttacked)
				{
					int rnd = WelteNix.GmRand.Next(100);
					Debug.LogWarning("rnd="+rnd+",prob="+rate);
					if (rnd <= rate)
					{
						isOpe = true;
						BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
						Doc.BatData_setCardAttackDamage(i, (int)damage);
					}
				}
				MyDebug.UNUSED_VARIABLE(rate);
				break;
			}

			case (int)eLEADER_SKILL_EFFECTTYPE.UP_TOUCHTIME: // たっちタイムを何秒間か延長させる
			{
				isOpe = true;

				// param1 is passed unchanged to BatData_AddTouchLimitTime; this case always fires
				// when reached.
				int up_t = param1;
				
				BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
				Doc.BatData_AddTouchLimitTime(up_t);
				break;
			}

			case (int)eLEADER_SKILL_EFFECTTYPE.REC_ATTACK_CARD:
			{
				// The roll is drawn before the damage and count checks, so the random sequence
				// advances even when the skill cannot act.
				double prob = param1 / 10.0;
				int rnd = WelteNix.GmRand.Next(100);

				// A card that dealt no damage has nothing to return, so the case ends here.
				if(card.resultDamage <= 0)
					break;

				if(card.tsuigekiCnt == 0)
				{
					Debug.LogWarning("prob="+prob+",rnd="+rnd);
					if(rnd <= prob)
					{
						// ダメージをそのまま返す
						isOpe = true;
						BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
						Doc.BatData_setCardAttackDamage(i, (int)card.resultDamage);

						card.tsuigekiCnt++;
					}
				}
				break;
			}

			case (int)eLEADER_SKILL_EFFECTTYPE.UP_ORBCARD_ATK: //コンボ数によってATK倍
			{
				int cnt = param1;
				// The multiplier is truncated to a whole number: param2 250 gives 2, so damage 300
				// becomes 600.
				int upPower = (int)(param2/100.0f);

				// The effect plays as soon as the chain count reaches param1, before any card is
				// checked for positive damage.
				int chainCount = Doc.BatData_getChainCount();

				if(chainCount >= cnt) // コンボ数が条件を超えていれば
				{
					BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);

					for(int deckIndex=0; deckIndex<m_batData.deckcard.Length; deckIndex++)
					{
						int attackDamage = Doc.BatData_getCardAttackDamage(deckIndex);

						if(attackDamage > 0)
						{
							isOpe = true;
							attackDamage *= upPower;
							Doc.BatData_setCardAttackDamage(deckIndex, attackDamage);
						}
					}
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Returns the enemy's damage after all reductions and, as a side effect, stores the resulting
	/// player HP. Order matters: reductions come first so HP is computed from the final damage, and
	/// the second pass can then rescue or poison.
	/// </summary>
	public int ExecLeaderSkill_EnemyDamage(int enemy_serial, int attribute, int damage)
	{
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];
			
			if(card.cardtype == (int)eCARD_TYPE.NULL)continue;
			
			bool isOpe = false;
			
			int effType	= card.leaderskill.effecttype;
			int param1	= card.leaderskill.param1;
			int param2	= card.leaderskill.param2;
			int param3	= card.leaderskill.param3;
			int param4	= card.leaderskill.param4;
			int param5	= card.leaderskill.param5;
			MyDebug.UNUSED_VARIABLE(param1);
			MyDebug.UNUSED_VARIABLE(param2);
			MyDebug.UNUSED_VARIABLE(param3);
			MyDebug.UNUSED_VARIABLE(param4);
			MyDebug.UNUSED_VARIABLE(param5);
			
			// Damage reduction: param2 in thousandths, matching the enemy attribute or 0 for all.
			// Example: 1000 damage with param2 200 loses 200, leaving 800. Several such leaders
			// reduce the already reduced value in turn.
			if(effType == (int)eLEADER_SKILL_EFFECTTYPE.REDUCE_DAMAGE)
			{
				int attrOfLSKill		= param1;
				double reduceRate		= param2/1000.0;
				
				if(attribute == attrOfLSKill)
				{
					isOpe = true;
				}
				
				if(attrOfLSKill == 0)
				{
					isOpe = true;
				}
				
				if(isOpe)
				{
					double fdamage; 
					fdamage = damage;
					
					double per;
					per = fdamage * reduceRate;
					damage -= (int)per;
					Debug.LogWarning("リーダースキル発動！ ダメージ軽減["+fdamage+"]" +"->["+damage+"] : 軽減率["+reduceRate+"]");
				}
			}

			if(isOpe)
			{
				BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
			}
		}

		// Weapon skills and then each card's attribute-disable support skill further reduce the
		// damage.
		damage = ExecWeaponSkill_EnemyDamage(damage, attribute);
		damage = ExecSupSkill_AttrDisable(damage, attribute);

		int nowPlayerHP = Doc.BatData_getPlayerHP();
		int maxPlayerHP = Doc.BatData_getPlayerHPMax();
		// Despite its name, pDamage holds the player's HP after the hit, and it is what gets
		// stored at the end.
		int pDamage		= nowPlayerHP - damage;

		Debug.LogWarning("ExecLeaderSkill_EnemyDamageExecLeaderSkill_EnemyDamageExecLeaderSkill_EnemyDamage");
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];
			
			if(card.cardtype == (int)eCARD_TYPE.NULL)continue;
			
			bool isOpe = false;
			
			int skillID	= card.leaderskill.skillid;
			int effType	= card.leaderskill.effecttype;
			int param1	= card.leaderskill.param1;
			int param2	= card.leaderskill.param2;
			int param3	= card.leaderskill.param3;
			int param4	= card.leaderskill.param4;
			int param5	= card.leaderskill.param5;
			MyDebug.UNUSED_VARIABLE(param1);
			MyDebug.UNUSED_VARIABLE(param2);
			MyDebug.UNUSED_VARIABLE(param3);
			MyDebug.UNUSED_VARIABLE(param4);
			MyDebug.UNUSED_VARIABLE(param5);

			switch(effType)
			{
				// On a roll at or under param1, the skill ID picks the value passed to
				// BatData_ExecPoison: the ZANGEKI IDs give 1, DAGEKI 2, MAHO 3, SHINGEKI 4, and
				// any other ID passes 0.
				case (int)eLEADER_SKILL_EFFECTTYPE.POISON_ALWAYS:
				{
					int poisonTurn = 0;
					int rate		= param1;
					
					int rnd = WelteNix.GmRand.Next(100);
					
					if(rnd <= rate)
					{
						//斬撃毒
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_ZANGEKI)
						{
							poisonTurn = 1;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_ZANGEKI2)
						{
							poisonTurn = 1;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_ZANGEKI3)
						{
							poisonTurn = 1;
						}
						
						//打撃毒
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_DAGEKI)
						{
							poisonTurn = 2;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_DAGEKI2)
						{
							poisonTurn = 2;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_DAGEKI3)
						{
							poisonTurn = 2;
						}
						
						//魔法毒
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_MAHO)
						{
							poisonTurn = 3;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_MAHO2)
						{
							poisonTurn = 3;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_MAHO3)
						{
							poisonTurn = 3;
						}
						
						//神撃毒
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_SHINGEKI)
						{
							poisonTurn = 4;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_SHINGEKI2)
						{
							poisonTurn = 4;
						}
						if(skillID == (int)eLEADER_SKILL.POISON_ALWAYS_SHINGEKI3)
						{
							poisonTurn = 4;
						}
						
						Doc.BatData_ExecPoison(enemy_serial, poisonTurn);
						isOpe = true;
					}
					break;
				}
				
				// Uses HP from before this hit: with 1000 max and 600 current, a 700 hit would
				// leave -100, so HP is kept at 1. Below half HP the hit stands.
				case (int)eLEADER_SKILL_EFFECTTYPE.GUTS:
				{
					Debug.LogWarning("ど根性="+nowPlayerHP+"-"+(maxPlayerHP/2));
					if(nowPlayerHP >= maxPlayerHP/2 && pDamage <= 0)
					{
						pDamage = 1;
						isOpe = true;
					}
					
					
					break;
				}
			}


			if(isOpe)
			{
				BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
			}
		}


		// Without GUTS the stored HP can be zero or negative here; clamping is left to
		// BatData_setPlayerHP and its callers.
		Doc.BatData_setPlayerHP(pDamage);
		
		
		return damage;
	}

	/// <summary>
	/// True if any non-empty card has a weakness-attack leader skill, so callers can skip
	/// ExecLeaderSkill_WeaknessAtk otherwise.
	/// </summary>
	public bool isWeaknessLeaderSkillExist()
	{
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];
			
			if(card.cardtype == (int)eCARD_TYPE.NULL)continue;
			
			int effType = card.leaderskill.effecttype;
			
			if(effType == (int)eLEADER_SKILL_EFFECTTYPE.UP_WEAKNESS_ATK)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Multiplies the damage by param1 / 100 for every weakness leader, compounding in double and
	/// truncating once at the end. Example: two leaders at 150 turn 1000 into 1500 and then 2250.
	/// </summary>
	public int ExecLeaderSkill_WeaknessAtk(int SrcDamage)
	{
		double newAttack = SrcDamage;
		
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];

			if(card.cardtype == (int)eCARD_TYPE.NULL)continue;

			int effType = card.leaderskill.effecttype;
			
			if(effType == (int)eLEADER_SKILL_EFFECTTYPE.UP_WEAKNESS_ATK)
			{
				double wa = card.leaderskill.param1/100.0;
				double currentAttack = newAttack;
				
				BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
				newAttack = currentAttack * wa;
			}
		}
		
		return (int)newAttack;
	}
	
	
	public virtual void CreateCardField()
	{
		return;
	}
	public virtual void RestorePuzzleField()
	{
		return;
	}
	/// <summary>
	/// Reports false here; a derived class can override it to say when battle data exists.
	/// </summary>
	public virtual bool BatData_isValid()
	{
		return false;
	}
	
	/// <summary>
	/// Runs a card's support skill if it is marked ready. The ready flag is cleared and the turn
	/// counter reset to defturn before the switch, so the skill is used up even for effect types
	/// whose case does nothing.
	/// </summary>
	private void _execSup(BattleDeckInfo card)
	{
		if(card == null) { return;}
		if(!card.execSkill) { return;}

		int skillID		= card.supskill.skillid;
		int effType		= card.supskill.effecttype;
		int param1		= card.supskill.param1;
		int param2		= card.supskill.param2;
		int param3		= card.supskill.param3;
		int param4		= card.supskill.param4;
		int param5		= card.supskill.param5;
		MyDebug.UNUSED_VARIABLE(skillID);
		MyDebug.UNUSED_VARIABLE(param1);
		MyDebug.UNUSED_VARIABLE(param2);
		MyDebug.UNUSED_VARIABLE(param3);
		MyDebug.UNUSED_VARIABLE(param4);
		MyDebug.UNUSED_VARIABLE(param5);
		
		BattleSystem.BattleEffectTask.ExecSupSkillEffect(card.serial);
		
		card.execSkill = false;
		card.turn		= card.defturn;
		
		switch(effType)
		{
		// Scans the 6 by 4 grid through FindMapObj(x, y). Each block of kind param1 plays its
		// erase effect and becomes param2, except that one skill ID always turns it to fire.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.CHANGE_BLOCK:
			// 対象変換
			for(int tateIndex=0; tateIndex<4; tateIndex++)
			{
				for(int yokoIndex=0; yokoIndex<6; yokoIndex++)
				{
					MapObjBlock mapBlock = GameScene.SceneBattle.FindMapObj(yokoIndex, tateIndex);
					
					if(null != mapBlock && mapBlock.blockKind == param1)
					{
						BattleSystem.BattleEffectTask.Block_EraseEffect(mapBlock.posX, mapBlock.posY, mapBlock.blockKind);
						mapBlock.blockKind = param2;
						if(skillID == (int)eSUPPORT_SKILL.MOERU_WA_KII_NI_KOGASHITE)
						{
							mapBlock.blockKind = (int)eATTR.FIRE;
						}
					}
				}
			}
			
			break;
			
		// Sets defense_corr and leaves defense as it is: defense 500 with param1 300 gives 500 *
		// 0.3 = 150 for every enemy.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.DOWN_DEFENSE:
			for(int i=0; i<m_batData.enemy.Length; i++)
			{
				float def = m_batData.enemy[i].defense;
				float pp = param1;

				float perPow = pp/1000;
				float d = def * perPow;
				
				m_batData.enemy[i].defense_corr = (int)d;
			}
			break;
			
		// Finds this card's deck slot by serial and sets its damage to atk times the truncated
		// param1 / 10, e.g. 25 gives 2. It then moves the battle to PlayerActStandby and marks the
		// attack support skill as run.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.US_CHANGE_ATK:
			for(int deckIndex=0; deckIndex<m_batData.deckcard.Length; deckIndex++)
			{
				if(m_batData.deckcard[deckIndex].serial == card.serial)
				{
					m_batData.deckcard[deckIndex].damage = m_batData.deckcard[deckIndex].atk * (int)(param1/10.0f);
					
					Debug.Log("Damage:"+m_batData.deckcard[deckIndex].damage+" atack:"+m_batData.deckcard[deckIndex].atk+" PARAM:"+param1);
					
					SceneBattle.notifyBatStateNext(BatState.PlayerActStandby);
					isExecAtkSupSkill = true;
					
					// Leaves only the slot search; the switch's own break follows.
					break;
				}
			}
			
			break;
			
		// Only records the disabled attribute and param2 on the card; the damage change happens
		// later when ExecSupSkill_AttrDisable asks each card.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.US_ATTR_ATK_DISABLE:
			// 特定属性攻撃不可
			int attr	= param1;
			int des		= param2;
			
			card.ExecAttrAtkDisable(attr, des);
			
			break;
			
		case (int)eSUPPORT_SKILL_EFFECTTYPE.US_MONEY:
			break;
			
		// Every block on the grid plays its erase effect and becomes kind param1.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.EXEC_MISSION:
		{
			for(int tateIndex=0; tateIndex<4; tateIndex++)
			{
				for(int yokoIndex=0; yokoIndex<6; yokoIndex++)
				{
					MapObjBlock mapBlock = GameScene.SceneBattle.FindMapObj(yokoIndex, tateIndex);
					
					if(null != mapBlock)
					{
						BattleSystem.BattleEffectTask.Block_EraseEffect(mapBlock.posX, mapBlock.posY, mapBlock.blockKind);
						mapBlock.blockKind = param1;
					}
				}
			}
			break;
		}
		
		// One roll per cell, even for empty cells: 0 to 39 gives param1, 40 to 69 param2, 70 to 99
		// param3, and any other value keeps the old kind after the erase effect.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.PLUS_RANDOM_ORB:
		{
			for(int tateIndex=0; tateIndex<4; tateIndex++)
			{
				for(int yokoIndex=0; yokoIndex<6; yokoIndex++)
				{
					MapObjBlock mapBlock = GameScene.SceneBattle.FindMapObj(yokoIndex, tateIndex);
					
					int rand = WelteNix.GmRand.Next(100);
					
					if(null != mapBlock)
					{
						BattleSystem.BattleEffectTask.Block_EraseEffect(mapBlock.posX, mapBlock.posY, mapBlock.blockKind);
						
						if(rand >= 0 && rand < 40)
						{
							mapBlock.blockKind = param1;
						}
						
						if(rand >= 40 && rand < 70)
						{
							mapBlock.blockKind = param2;
						}
						
						if(rand >= 70 && rand < 100)
						{
							mapBlock.blockKind = param3;
						}
					}
				}
			}
			break;
		}
		
		case (int)eSUPPORT_SKILL_EFFECTTYPE.PLAYER_RECOVER:
			break;
			
		case (int)eSUPPORT_SKILL_EFFECTTYPE.HIT_MAGNIFICATION:
		{
			break;
		}
			
		// Integer percent: param1 250 gives 2, so a card recover of 300 adds 600 HP, capped at the
		// maximum.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.COMBO_RECOVER:
		{
			int percent	= param1/100;
			int recover = card.recover * percent;
			
			m_batData.playerHP += recover;
			
			if(m_batData.playerHP >= m_batData.playerHPMax)
			{
				m_batData.playerHP = m_batData.playerHPMax;
			}

			break;
		}
			
		case (int)eSUPPORT_SKILL_EFFECTTYPE.RECOVER_UP:
			break;
			
		// param1 is passed as the stop time for SetStopTime.
		case (int)eSUPPORT_SKILL_EFFECTTYPE.DOWN_ENEMY_TURN:
			double	turn_pp		= param1;
			
			Doc.SetStopTime((float)turn_pp);
			break;
			
		case (int)eSUPPORT_SKILL_EFFECTTYPE.CHARGE_TURN:
		{
			// heal is four times the card's recover value, e.g. 50 gives 200, passed with
			// attribute param1 and a count of 1 to ExecSkillRegen.
			double heal		= card.recover * 10 * 0.4;
			int attrib		= param1;
			
			card.ExecSkillRegen(attrib, heal, 1);
			
			break;
		}
		}
	}

	/// <summary>
	/// Feeds the damage through every deck card in order, each card's GetEnemyDamageAttrAtkDisable
	/// taking the previous card's result; empty slots are not skipped here.
	/// </summary>
	public int ExecSupSkill_AttrDisable(int damage, int attribute)
	{
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];

			damage = card.GetEnemyDamageAttrAtkDisable(damage, attribute);
		}
		
		return damage;
	}
	
	/// <summary>
	/// Bounds-checks the deck index before handing the card to _execSup; an invalid index does
	/// nothing.
	/// </summary>
	public void ExecSupSkill(int index)
	{
		if(index < 0 || index >= m_batData.deckcard.Length)
		{
			return;
		}
		
		_execSup(m_batData.deckcard[index]);
	}
	/// <summary>
	/// Gives the same leader skill to every MOB card. The skill and effect IDs are written even
	/// when no effect row is found; type and parameters are copied only when it is.
	/// </summary>
	public void TESTFUNC_setLSkill(int leaderSkillID)
	{
		for(int i=0; i<m_batData.deckcard.Length; i++)
		{
			BattleDeckInfo card = m_batData.deckcard[i];
			
			if(card.cardtype != (int)eCARD_TYPE.MOB) continue;
			
			mst_leader_skill_data leaderSkillData = mst_leader_skill_table.Instance().FindFromPrimaryKey(leaderSkillID);
			
			card.leaderskill.skillid	= leaderSkillID;
			
			card.leaderskill.skilleffectid		= leaderSkillData.LeaderSkillEffectID1;
			
			mst_leader_skill_effect_data effectData = mst_leader_skill_effect_table.Instance().FindFromPrimaryKey(card.leaderskill.skilleffectid);
			
			if(null != effectData)
			{
				card.leaderskill.effecttype		= effectData.EffectType;
				card.leaderskill.param1			= effectData.Param1;
				card.leaderskill.param2			= effectData.Param2;
				card.leaderskill.param3			= effectData.Param3;
				card.leaderskill.param4			= effectData.Param4;
				card.leaderskill.param5			= effectData.Param5;
				
				Debug.LogWarning(String.Format("TEST setLSkill Name={0},Param={1},{2},{3},{4},{5}", leaderSkillData.LeaderSkillName, effectData.Param1, effectData.Param2, effectData.Param3, effectData.Param4, effectData.Param5));
			}
		}
	}
	/// <summary>
	/// Replaces one card's support skill from the master tables, then sets turn 0 and execSkill
	/// true so the next ExecSupSkill call runs it at once.
	/// </summary>
	public void TESTFUNC_setSkill(int cardindex, int skillID)
	{
		if(cardindex < 0 || cardindex >= m_batData.deckcard.Length)
		{
			return;
		}
		BattleDeckInfo card = m_batData.deckcard[cardindex];
		
		User.SQLiteModule.MstDB.mst_support_skill_data skillData = User.SQLiteModule.MstDB.mst_support_skill_table.Instance().FindFromPrimaryKey(skillID);

		card.supskill.skillid			= skillID;
		card.supskill.skilleffectid		= skillData.SuportSkillEffectID1;
		
		mst_suport_skill_effect_data effectData = mst_suport_skill_effect_table.Instance().FindFromPrimaryKey(card.supskill.skilleffectid);
		
		if(null != effectData)
		{
			card.supskill.effecttype		= effectData.EffectType;
			card.supskill.param1			= effectData.Param1;
			card.supskill.param2			= effectData.Param2;
			card.supskill.param3			= effectData.Param3;
			card.supskill.param4			= effectData.Param4;
			card.supskill.param5			= effectData.Param5;
			
			Debug.LogWarning(String.Format("TEST setSkill Name={0},Param={1},{2},{3},{4},{5}", skillData.SuportSkillName, effectData.Param1, effectData.Param2, effectData.Param3, effectData.Param4, effectData.Param5));
		}
		
		card.turn		= 0;
		card.execSkill	= true;
		
	}
	
	
	protected void MyCard_clear()
	{
		MyCards.Clear();
	}
		
	/// <summary>
	/// Each overload builds a new list of owned cards that pass its filter and returns it empty
	/// when none match; MyCards itself is not changed.
	/// </summary>
	public List<CardInfo> getMyCardList(int costLimit, int attribute)
	{
		List<CardInfo> list = new List<CardInfo>();
		
		foreach(CardInfo info in MyCards)
		{
			if(info.cost <= costLimit && info.attribute == attribute)
			{
				list.Add(info);
			}
		}
		return list;
	}
	
	public List<CardInfo> getMyCardList(string word)
	{
		List<CardInfo> list = new List<CardInfo>();
		
		foreach(CardInfo info in MyCards)
		{
			// Substring match on the card name from Doc.Card_getName; an empty word matches every
			// card, because IndexOf of an empty string returns 0.
			if(Doc.Card_getName(info.cardid).IndexOf(word) >= 0)
			{
				list.Add(info);
			}
		}
		return list;
	}
	
	public List<CardInfo> getMyCardList(int costLimit)
	{
		List<CardInfo> list = new List<CardInfo>();
		
		foreach(CardInfo info in MyCards)
		{
			if(info.cost <= costLimit)
			{
				list.Add(info);
			}
		}
		return list;
	}

	/// <summary>
	/// The deck getters check both the deck index and the slot index against card_serial_ids and
	/// return 0 when either is out of range, the same as a real 0 value.
	/// </summary>
	public int PlayerDeck_getCardHP(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCardHP(cardIndex);
	}
	public int PlayerDeck_getCardID(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCardID(cardIndex);
	}
	public int PlayerDeck_getCardID_serial(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCardID_silial(cardIndex);
	}
	public int PlayerDeck_getCardLevel(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCardLevel(cardIndex);
	}
	public int PlayerDeck_getCardCost(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCardCost(cardIndex);
	}
	
	public int PlayerDeck_getCardAttr(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCardAttr(cardIndex);
	}
	public int PlayerDeck_getCard_skillID(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCard_skillID(cardIndex);
	}
	public int PlayerDeck_getCard_lskillID(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCard_lskillID(cardIndex);
	}
	
	public int PlayerDeck_getCard_skillLv(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCard_skillLv(cardIndex);
	}
	public int PlayerDeck_getCard_skillTurnCnt(int deckindex, int cardIndex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return 0;}
		
		return m_playerDeck[deckindex].getCard_skillTurnCnt(cardIndex);
	}
	
	public int PlayerDeck_getDeckID(int deckindex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return 0;}
		return m_playerDeck[deckindex].deckid;
	}
	/// <summary>
	/// Stores a card serial in a deck slot; invalid indexes are ignored without error.
	/// </summary>
	public void PlayerDeck_setCard(int deckindex, int cardIndex, int cardid_silial)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return ;}
		if(cardIndex < 0 || cardIndex >= m_playerDeck[deckindex].card_serial_ids.Length) { return ;}
		
		m_playerDeck[deckindex].card_serial_ids[cardIndex] = cardid_silial;
	}
	public void PlayerDeck_setDeckID(int deckindex, int deckid)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return ;}
		m_playerDeck[deckindex].deckid = deckid;
	}
	
	/// <summary>
	/// True if the serial sits in any slot of any deck, e.g. so a card in use can be kept from
	/// other actions.
	/// </summary>
	public bool PlayerDeck_isUse(int serial)
	{
		for(int i=0; i<m_playerDeck.Length; i++)
		{
			for(int j=0; j<m_playerDeck[i].card_serial_ids.Length; j++)
			{
				if(m_playerDeck[i].card_serial_ids[j] == serial)
				{
					return true;
				}
			}
		}
		return false; // ないよ
	}
	
	public bool PlayerDeck_isUse(int deckindex, int silial)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return false;}

		for(int i=0; i<m_playerDeck[deckindex].card_serial_ids.Length; i++)
		{
			if(m_playerDeck[deckindex].card_serial_ids[i] == silial)
			{
				return true;
			}
		}
		
		return false; // ないよ
	}
	
	public void PlayerDeck_AutoEdit(int deckindex)
	{
		if(deckindex < 0 || deckindex >= m_playerDeck.Length) { return ;}
		m_playerDeck[deckindex].autoEditDeck();
	}
	
	/// <summary>
	/// Returns the first deck with a matching ID; an unknown ID also returns 0, which is the same
	/// as the first deck.
	/// </summary>
	public int PlayerDeck_getDeckIndex(int deckID)
	{
		for(int i=0; i<m_playerDeck.Length; i++)
		{
			if(m_playerDeck[i].deckid == deckID)
			{
				return i;
			}
		}
		
		// どのデッキにもないよ
		return 0;
	}
	
	public virtual void PlayerDeck_Update()
	{
		return;
	}

	public int	MyCard_getCount()
	{
		return MyCards.Count;	
	}
	/// <summary>
	/// Counts owned copies by card ID, which can be several, while the lookups below match one copy
	/// by serial.
	/// </summary>
	public int	MyCard_getCardHaveNum(int cardid)
	{
		int cnt = 0;

		foreach (CardInfo card in MyCards) {
			if(card.cardid == cardid)
			{
				cnt++;
			}
		}
		
		return cnt;
	}

	public int	MyCard_getCardID_serial(int index)
	{
		if(index < 0 || index >= MyCards.Count) { return 0;}
		
		return MyCards[index].serial;
	}
	
	public bool MyCard_isExist(int cardid_serial)
	{
		// ＩＤがあるかどうか
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool MyCard_isExistCardID (int cardid)
	{
		// カードをもってるかどうか
		foreach (CardInfo card in MyCards)
		{
			if(card.cardid == cardid)
			{
				return true;
			}
		}
		
		return false;
	}
	
	
	
	/// <summary>
	/// The serial lookups scan MyCards in order and return the first match, falling back to
	/// "noname" here and to 0 in the numeric ones.
	/// </summary>
	public string MyCard_getCardName(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.name;
			}
		}
		
		return "noname";
	}

	public int	MyCard_getCardHP(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.hp;
			}
		}

		return 0;
	}
	
	public int	MyCard_getCardAtk(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.attack;
			}
		}

		return 0;
	}
	
	public int	MyCard_getCardHeal(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.heal;
			}
		}

		return 0;
	}
	
	public int	MyCard_getCardID(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.cardid;
			}
		}

		return 0;
	}
	
	public int	MyCard_getImageID(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.imgid;
			}
		}
		
		return 0;
	}
	public int	MyCard_getAttribute(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.attribute;
			}
		}

		return 0;
	}
	public int	MyCard_getCardLevel(int serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == serial)
			{
				return card.level;
			}
		}

		return 0;
	}

	public int MyCard_getCardExp(int serial)
	{
		foreach(CardInfo card in MyCards)
		{
			if(card.serial == serial)
			{
				return card.exp;
			}
		}
		
		return 0;
	}

	public int MyCard_getCardNeedExp(int serial)
	{
		foreach(CardInfo card in MyCards)
		{
			if(card.serial == serial)
			{
				return card.needExp;
			}
		}
		
		return 0;
	}
	
	public int MyCard_getCardMaxLv(int serial)
	{
		foreach(CardInfo card in MyCards)
		{
			if(card.serial == serial)
			{
				return card.levelMax;
			}
		}

		return 0;
	}

	
	public int	MyCard_getCardCost(int cardid_serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == cardid_serial)
			{
				return card.cost;
			}
		}

		return 0;
	}

	public int	MyCard_getCard_skillID(int serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == serial)
			{
				return card.skillID;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// A card with skill ID 0 returns the no-skill text; a serial that is not owned returns the
	/// unknown-skill text.
	/// </summary>
	public String MyCard_getCard_skillName(int serial)
	{
		foreach (CardInfo card in MyCards)
		{
			if(card.serial == serial)
			{
				if(card.skillID == 0)
				{
					return "なし";
				}
				
				return card.skillName;
			}
		}
		
		return "不明なスキル";
	}
}
