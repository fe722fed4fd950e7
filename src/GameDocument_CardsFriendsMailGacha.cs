/*
 * Holds the player's cards, the cards ticked for sale, the synchro base card and material slots,
 * the friend list, received mail, gacha data and the quest title and mission tables as shared
 * GameDocument state, and answers lookups against them. Most getters scan a list from the start
 * for the first entry with a matching serial or ID, and fall back to zero or a fixed placeholder
 * string when nothing matches. Callers therefore usually fetch an ID by index and then query
 * details by that ID. The virtual card, evolution and update members return neutral defaults and
 * can be overridden. Event gacha assets are files named by gacha ID under
 * Application.persistentDataPath: Gacha_setEventGachaCount deletes every gacha_* file, and images
 * and comma-separated text are later read back through LoadBinary and LoadText, with failures
 * logged and returned as null.
 */
using UnityEngine;
using System.Collections.Generic;
using User.SQLiteModule.MstDB;
using System;
using System.IO;
using System.Text;

public partial class GameDocument
{
    /// <summary>
    /// A card whose skillID is 0 yields a fixed placeholder instead of its skillDet text. A serial
    /// not found in MyCards yields a different placeholder, so the two cases give different text.
    /// </summary>
    public string MyCard_getCard_skillDet(int serial)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                if (card.skillID == 0)
                {
                    return "なし";
                }

                return card.skillDet;
            }
        }

        return "？？？？";
    }

    /// <summary>
    /// Returns 0 for an unknown serial, which is the same value a card stored with skillLv 0 would
    /// give.
    /// </summary>
    public int MyCard_getCard_skillLv(int serial)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                return card.skillLv;
            }
        }

        return 0;
    }

    /// <summary>
    /// Each skill level above 1 takes one turn off skillTurn. For example, skillTurn 10 at skillLv
    /// 3 gives 10 - (3 - 1) = 8, and skillLv 1 gives the full 10. The result is not clamped, so it
    /// reaches zero or below once skillLv exceeds skillTurn.
    /// </summary>
    public int MyCard_getCard_skillTurnCnt(int serial)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                int turnmax = card.skillTurn;
                int skilllv = card.skillLv;

                int turncnt = turnmax - (skilllv - 1);

                return turncnt;
            }
        }

        return 0;
    }

    /// <summary>
    /// A return of 0 means either that the card has no leader skill or that the serial is not in
    /// MyCards.
    /// </summary>
    public int MyCard_getCard_lskillID(int serial)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                return card.lskillID;
            }
        }

        return 0;
    }

    /// <summary>
    /// Matches MyCard_getCard_lskillDet: lskillID 0 gives the same placeholder as there, but an
    /// unknown serial gives a different placeholder from the one the detail getter uses.
    /// </summary>
    public string MyCard_getCard_lskillName(int serial)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                if (card.lskillID == 0)
                {
                    return "なし";
                }

                return card.lskillName;
            }
        }

        return "不明なスキル";
    }

    public string MyCard_getCard_lskillDet(int serial)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                if (card.lskillID == 0)
                {
                    return "なし";
                }

                return card.lskillDet;
            }
        }

        return "？？？？";
    }

    /// <summary>
    /// Backing list for every MyCard_ lookup in this file. It must hold a list before any of those
    /// methods run, because each one iterates it directly.
    /// </summary>
    protected List<CardInfo> MyCards { get; set; }

    /// <summary>
    /// Material experience is multiplied by 1.25 when the material's attribute equals baseCardAttr,
    /// then truncated toward zero. For example, materialExp 300 of the same attribute gives 375,
    /// 301 gives 376.25, which becomes 376, and a different attribute keeps 300.
    /// </summary>
    public int MyCard_getMaterialExp(int serial, int baseCardAttr)
    {
        foreach (CardInfo card in MyCards)
        {
            if (card.serial == serial)
            {
                float exp = 0;

                float scale = 1.0f;
                if (baseCardAttr == card.attribute)
                {
                    scale = 1.25f;
                }

                exp = card.materialExp * scale;

                return (int)exp;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns false both for an unknown serial and for a card whose isNew flag is false.
    /// </summary>
    public bool MyCard_isNew(int serial)
    {
        for (int i = 0; i < MyCards.Count; i++)
        {
            if (MyCards[i].serial == serial)
            {
                return MyCards[i].isNew;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false both for an unknown serial and for a card that is not marked as a favourite.
    /// </summary>
    public bool MyCard_isFav(int serial)
    {
        for (int i = 0; i < MyCards.Count; i++)
        {
            if (MyCards[i].serial == serial)
            {
                return MyCards[i].fav;
            }
        }

        return false;
    }

    #region 売却関係

    /// <summary>
    /// m_saleCardSerial holds the serials ticked for sale in the order they were added. An index
    /// outside the list returns 0 instead of throwing.
    /// </summary>
    public int SaleCard_getCardSerial(int index)
    {
        if (index < 0 || index >= m_saleCardSerial.Count)
        {
            return 0;
        }

        return m_saleCardSerial[index];
    }
    /// <summary>
    /// The loop only confirms that the serial is present; List.Remove then deletes its first
    /// occurrence. A serial that is not in the list is ignored.
    /// </summary>
    public void SaleCard_removeCardSerial(int cardSerial)
    {
        for (int i = 0; i < m_saleCardSerial.Count; i++)
        {
            if (m_saleCardSerial[i] == cardSerial)
            {
                m_saleCardSerial.Remove(cardSerial);
                return;
            }
        }
    }
    /// <summary>
    /// Adds without a duplicate check. Adding a serial twice makes SaleCard_getCheckCount count it
    /// twice, and it then needs two removes to clear.
    /// </summary>
    public void SaleCard_addCardSerial(int cardSerial)
    {
        m_saleCardSerial.Add(cardSerial);
    }
    /// <summary>
    /// On a miss, index is still set to 0, which is also a valid hit position, so callers must test
    /// the return value before using index.
    /// </summary>
    public bool SaleCard_isExist(int cardSerial, out int index)
    {
        index = 0;
        for (int i = 0; i < m_saleCardSerial.Count; i++)
        {
            if (m_saleCardSerial[i] == cardSerial)
            {
                index = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// チェックされているカードの数
    /// </summary>
    /// <returns></returns>
    public int SaleCard_getCheckCount()
    {
        return m_saleCardSerial.Count;
    }

    /// <summary>
    /// Unticks every card at once. Later SaleCard_getCardSerial calls return 0 for any index until
    /// serials are added again.
    /// </summary>
    public void SaleCard_allClear()
    {
        m_saleCardSerial.Clear();
    }

    #endregion 売却関係

    #region シンクロ関係
    /// <summary>
    /// The base card is held apart from the material slots; 0 means no base card has been chosen.
    /// </summary>
    public int Synchro_getBaseCard_serial()
    {
        return m_synchro_basecard_serial;
    }
    /// <summary>
    /// m_synchro_cards_serial is a fixed-length slot array in which 0 marks an empty slot. An
    /// out-of-range index reads as empty.
    /// </summary>
    public int Synchro_getCard_serial(int index)
    {
        if (index < 0 || index >= m_synchro_cards_serial.Length)
        {
            return 0;
        }
        return m_synchro_cards_serial[index];
    }
    /// <summary>
    /// Out-of-range writes are dropped silently. Writing 0 empties a slot.
    /// </summary>
    public void Synchro_setCard_serial(int index, int serial)
    {
        if (index < 0 || index >= m_synchro_cards_serial.Length)
        {
            return;
        }
        m_synchro_cards_serial[index] = serial;
    }

    /// <summary>
    /// Clears the base card, every material slot and the selected slot index together. The array
    /// keeps its length.
    /// </summary>
    public void Synchro_reset()
    {
        m_synchro_select_index = 0;
        m_synchro_basecard_serial = 0;
        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            m_synchro_cards_serial[i] = 0;
        }
    }

    /// <summary>
    /// Adds a material to the first empty slot, but only if that serial is not already in a slot.
    /// When every slot is full, the serial is dropped without a log entry.
    /// </summary>
    public void Synchro_pushMaterialCard(int serial)
    {
        // 重複していないかチェック
        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            // Because empty slots hold 0, pushing serial 0 while any slot is empty hits this
            // duplicate branch and returns.
            if (m_synchro_cards_serial[i] == serial)
            {
                Debug.LogWarning("重複しているシンクロ素材 " + serial + " , " + i + "番");
                return;
            }
        }

        // 空を探す
        int index = -1;
        // The scan finds the lowest empty slot, so gaps left by Synchro_removeMaterial are
        // refilled before later slots.
        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            if (m_synchro_cards_serial[i] == 0)
            {
                index = i;
                break;
            }
        }

        if (index != -1)
        {
            m_synchro_cards_serial[index] = serial;
            Debug.LogWarning("プッシュ : " + serial + " , " + index + "番");
        }
    }

    public void Synchro_setBaseCard_serial(int serial)
    {
        m_synchro_basecard_serial = serial;
    }

    /// <summary>
    /// Writes straight into the selected slot and overwrites whatever is there. Unlike
    /// Synchro_pushMaterialCard, it does not check whether the serial is already in another slot.
    /// </summary>
    public void Synchro_setSelectCard_serial(int serial)
    {
        if (m_synchro_select_index < 0 || m_synchro_select_index >= m_synchro_cards_serial.Length)
        {
            return;
        }
        m_synchro_cards_serial[m_synchro_select_index] = serial;
    }

    public int Synchro_getSelectCard_serial()
    {
        if (m_synchro_select_index < 0 || m_synchro_select_index >= m_synchro_cards_serial.Length)
        {
            return 0;
        }
        return m_synchro_cards_serial[m_synchro_select_index];
    }

    /// <summary>
    /// True only when the selected slot's serial passes MyCard_isExist. An out-of-range select
    /// index gives false.
    /// </summary>
    public bool Synchro_isSettingCardInSlot()
    {
        if (m_synchro_select_index < 0 || m_synchro_select_index >= m_synchro_cards_serial.Length)
        {
            return false;
        }
        int serial = m_synchro_cards_serial[m_synchro_select_index];
        if (MyCard_isExist(serial))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The index is stored without a range check. An out-of-range value makes
    /// Synchro_setSelectCard_serial do nothing, Synchro_getSelectCard_serial return 0 and
    /// Synchro_isSettingCardInSlot return false.
    /// </summary>
    public void Synchro_setSelectIndex(int index)
    {
        m_synchro_select_index = index;
    }

    /// <summary>
    /// Clears only the first slot holding the serial and leaves a gap; later slots are not shifted
    /// down.
    /// </summary>
    public void Synchro_removeMaterial(int serial)
    {
        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            if (m_synchro_cards_serial[i] == serial)
            {
                m_synchro_cards_serial[i] = 0;
                Debug.LogWarning(serial + "番を解除 インデックス" + i + "番");
                return;
            }
        }
    }

    /// <summary>
    /// Checks the base card first, then every material slot. Serial 0 reports true whenever no base
    /// card is set or any slot is empty.
    /// </summary>
    public bool Synchro_isSelect(int serial)
    {
        if (m_synchro_basecard_serial == serial)
        {
            return true;
        }

        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            if (m_synchro_cards_serial[i] == serial)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Returns -1 both when the serial is the base card and when it is not selected at all. Use
    /// Synchro_isSelect to tell those cases apart.
    /// </summary>
    public int Synchro_getSelectIndex(int serial)
    {
        if (m_synchro_basecard_serial == serial)
        {
            return -1;
        }

        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            if (m_synchro_cards_serial[i] == serial)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Counts only slots holding a positive serial, so 0 and any negative value count as empty.
    /// </summary>
    public int Synchro_getSelectMaterialCount()
    {
        int count = 0;
        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            if (m_synchro_cards_serial[i] > 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Ready only when a positive base serial is set and at least one material slot holds a
    /// positive serial. The loop keeps scanning after the first hit, which does not change the
    /// result.
    /// </summary>
    public bool Synchro_isSynchroOK()
    {
        if (m_synchro_basecard_serial <= 0)
        {
            return false;
        }

        bool valid = false;

        for (int i = 0; i < m_synchro_cards_serial.Length; i++)
        {
            if (m_synchro_cards_serial[i] > 0)
            {
                valid = true;
            }
        }

        return valid;
    }

    #endregion シンクロ関係

    #region 進化関係
    /// <summary>
    /// These evolution lookups return 0 or an empty list in this class. Being virtual, they can be
    /// overridden to supply real values.
    /// </summary>
    public virtual int Evolve_getMaterialCardID(int basecardid, int materialNo)
    {
        return 0;
    }
    public virtual List<int> Evolve_getMaterialCardSerial(int basecardid)
    {
        return new List<int>();
    }
    public virtual int Evolve_getMaterialCardSerial(int basecardid, int materialNo)
    {
        return 0;
    }
    public virtual int MyCard_getHeldNum()
    {
        return 0;
    }

    public virtual int Evolve_getAttribute(int basecardid,int materialNo)
    {
        return 0;
    }
    
    /// <summary>
    /// Returns the m_evolve_evocard_serial field as it stands; this class has no setter for it.
    /// </summary>
    public virtual int Evolve_getEvoCard()
    {
        return m_evolve_evocard_serial;
    }
    #endregion 進化関係

    /// <summary>
    /// カードレベルに必要な経験値を計算する。
    /// </summary>
    /// <param name="cardLevel">cardLevel</param>
    /// <returns></returns>
    public int getCardNeedExp(int cardLevel)
    {

        // The level is scaled so that level 98 maps to 100 before the 2.57 power, and the division
        // by 100^2.57 normalises that point. Level 98 gives 20 × 1 × 100000 = 2000000, which
        // rounds to 2000000. Level 1 gives about 15.26, so (int)152.6 = 152, then 157 / 10 = 15.
        // Levels around 600 and above push formulaExp × 10 past the int range.
        int Exp = 0;

        // サーバでの計算式に近づけるバージョン
        double formulaExp = 20 * System.Math.Pow(cardLevel * 100.0 / 98.0, 2.57) * 100000 / System.Math.Pow(100, 2.57);
        // Multiplying by 10, adding 5 and then dividing by 10 with integer division rounds to the
        // nearest whole unit.
        Exp = (int)(formulaExp * 10);
        Exp += 5;
        Exp /= 10;
        
        return Exp;
    }

    /// <summary>
    /// Card master lookups by card ID. In this class they return 0, false or a fixed name, and as
    /// virtual members they can be overridden.
    /// </summary>
    public virtual int Card_getCount()
    {
        return 0;
    }

    public virtual int Card_getCardID(int index)
    {
        return 0;
    }

    public virtual int Card_getImageID(int cardid)
    {
        return 0;
    }
    public virtual int Card_getAttribute(int cardid)
    {
        return 0;
    }

    public virtual int Card_getLSkillID(int cardid)
    {
        return 0;
    }
    public virtual int Card_getSSkillID(int cardid)
    {
        return 0;
    }
    public virtual int Card_getRarity(int cardid)
    {
        return 0;
    }
    public virtual string Card_getName(int cardid)
    {
        return "NoName";
    }
    public virtual int Card_getType(int cardid)
    {
        return 0;
    }

    public virtual int Card_getMaxAttackpoint(int cardid)
    {
        return 0;
    }

    public virtual int Card_getMaxRecovery(int cardid)
    {
        return 0;
    }

    public virtual int Card_getMaxHP(int cardid)
    {
        return 0;
    }

    public virtual bool Card_isExist(int cardid)
    {
        return false; 
    }

    public virtual bool Card_isExistCollection(int cardid)
    {
        return false;
    }

    public virtual int Card_getCardType(int cardid)
    {
        return 0;
    }

    public virtual int Card_getCardCost(int cardid)
    {
        return 0;
    }

    public virtual int Card_getProductNo(int cardid)
    {
        return 0;
    }

    public virtual int Card_getHP(int cardid)
    {
        return 0;
    }

    public virtual int Card_getAttack(int cardid)
    {
        return 0;
    }

    public virtual int Card_getLevelCorrection(int cardid)
    {
        return 0;
    }

    public virtual int Card_getRecover(int cardid)
    {
        return 0;
    }

    public virtual int Card_getSalePrice(int cardid)
    {
        return 0;
    }

    /// <summary>
    /// FriendList is read and cleared directly, so it must be assigned before these calls.
    /// </summary>
    public int Friend_GetFriendCount() { return FriendList.Count; } //!< 所持フレンドの数
    public void Friend_DeleteAll() { FriendList.Clear(); } //!< 全削除

    /// <summary>
    /// An index outside FriendList returns user ID 0, which is also the value that Friend_ lookups
    /// by ID treat as not found.
    /// </summary>
    public int Friend_GetUserID(int index)
    {
        // 範囲外エラーチェック
        if (index < 0 || index >= FriendList.Count) { return 0; }
        return FriendList[index].FriendUserID;
    }
    /// <summary>
    /// Each Friend_ getter below scans FriendList for the first entry with a matching FriendUserID.
    /// Numeric fields fall back to 0 and text fields to fixed placeholders when no entry matches.
    /// </summary>
    public int Friend_GetLv(int userid) 
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.Lv;
            }
        }

        return 0;
    } 
    /// <summary>
    /// An unknown user ID gives a placeholder name instead of null, so the result can be shown
    /// without a null check.
    /// </summary>
    public string Friend_GetUserName(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.UserName;
            }
        }

        return "不明なユーザー";
    } //!< フレンドの名前。
    public int Friend_GetCard_serial(int userid) 
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardSerial;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードのシリアル
    public int Friend_GetCardID(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardID;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードのID
    public int Friend_GetCardAttr(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardAttr;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードの属性
    public string Friend_GetCardName(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardName;
            }
        }

        return "不明なカード";
    } //!< フレンドのリーダーカードの名前
    public int Friend_GetCardCost(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardCost;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードのコスト
    public int Friend_GetCardLv(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardLv;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードのレベル
    public int Friend_GetCardHP(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardHP;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードのHP(10倍したもの。)
    public int Friend_GetCardAtk(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardAtk;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードの攻撃力(10倍したもの。)
    public int Friend_GetCardHeal(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardHeal;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードの回復力(10倍したもの。)
    public int Friend_GetCardNeedExp(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardNeedExp;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードの必要経験値
    public int Friend_GetCardLvMax(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardLvMax;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードの最大レベル
    public int Friend_GetCardExp(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LeaderCardExp;
            }
        }

        return 0;
    } //!< フレンドのリーダーカードの経験値
    public string Friend_GetCardLSkillName(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LSkillName;
            }
        }

        return "不明なスキル";
    } //!< フレンドのリーダーカードのリーダースキル名
    public string Friend_GetCardLSkillDet(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.LSkillDet;
            }
        }

        return "？？？？";
    } //!< フレンドのリーダーカードのリーダースキル詳細
    public string Friend_GetCardFLSkillName(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.FLSkillName;
            }
        }

        return "不明なスキル";
    } //!< フレンドのリーダーカードのフレンドリーダースキル名
    public string Friend_GetCardFLSkillDet(int userid)
    {
        foreach (MyFriendInfo info in FriendList)
        {
            if (info.FriendUserID == userid)
            {
                return info.FLSkillDet;
            }
        }

        return "？？？？";
    } //!< フレンドのリーダーカードのフレンドリーダースキル詳細
    /// <summary>
    /// No-op in this class; as a virtual member it can be overridden to refresh FriendList.
    /// </summary>
    public virtual void Friend_Update() { }

    /// <summary>
    /// Appends without a duplicate check. If a user ID is inserted twice, every lookup returns the
    /// earlier entry.
    /// </summary>
    protected void Friend_Insert(MyFriendInfo friend)
    {
        FriendList.Add(friend);
    }

    #region Mail
    /// <summary>
    /// Empties the received-mail list; later lookups by serial return their fallback values.
    /// </summary>
    public void Mail_DeleteAll()
    {
        m_RecvMailBox.Clear();
    }

    /// <summary>
    /// Appends without checking serialID. With duplicate serials, the by-serial getters return the
    /// first one inserted.
    /// </summary>
    public void Mail_InsertRecvBox(MailBoxInfo mail)
    {
        m_RecvMailBox.Add(mail);
    }

    public int Mail_getRecvMailCount()
    {
        return m_RecvMailBox.Count;
    }

    /// <summary>
    /// Checks both bounds separately and returns serial 0 for any index outside the received list.
    /// </summary>
    public int Mail_getSerial(int index)
    {
        if (index < 0)
        {
            return 0;
        }

        if (index >= m_RecvMailBox.Count)
        {
            return 0;
        }

        return m_RecvMailBox[index].serialID;
    }

    /// <summary>
    /// Each Mail_ getter below scans m_RecvMailBox for the first mail with a matching serialID and
    /// returns a fallback value when none matches.
    /// </summary>
    public int Mail_getSendUserCardID(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.cardID;
            }
        }

        return 0;
    }

    public int Mail_getSendUserCardAttr(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.cardAttr;
            }
        }

        return 0;
    }

    /// <summary>
    /// Only a readFlag of exactly 1 counts as read; any other value, and an unknown serial, give
    /// false.
    /// </summary>
    public bool Mail_isRead(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                bool ret = false;
                if (mail.readFlag == 1) ret = true;
                return ret;
            }
        }

        return false;
    }

    /// <summary>
    /// Only a bookMark value of exactly 1 counts as bookmarked; any other value gives false.
    /// </summary>
    public bool Mail_isBookMark(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                bool ret = false;
                if (mail.bookMark == 1) ret = true;
                return ret;
            }
        }

        return false;
    }

    public int Mail_getSendUserLevel(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.level;
            }
        }

        return 0;
    }

    public int Mail_getSendUserCardLv(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.cardLv;
            }
        }

        return 0;
    }

    public string Mail_getSendUserName(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.userName;
            }
        }

        return "謎のユーザー";
    }

    public int Mail_getSendUserID(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.sendUserID;
            }
        }

        return 0;
    }

    /// <summary>
    /// An unknown serial gives MsgType.Unknown instead of the default enum value.
    /// </summary>
    public MsgType Mail_getMsgType(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.msgType;
            }
        }

        return MsgType.Unknown;
    }

    public string Mail_getMessage(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.msg;
            }
        }

        return "？？？？";
    }

    /// <summary>
    /// An unknown serial gives a fixed placeholder title.
    /// </summary>
    public string Mail_getHead(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.msgHead;
            }
        }

        return "タイトルなし";
    }

    public int Mail_getItemType(int mailSerial)
    {
        foreach (MailBoxInfo mail in m_RecvMailBox)
        {
            if (mail.serialID == mailSerial)
            {
                return mail.itemType;
            }
        }

        return 0;
    }

    /// <summary>
    /// No-op in this class; as a virtual member it can be overridden to refresh the mailbox.
    /// </summary>
    public virtual void Mail_Update() { }

    #endregion Mail

  #region ガチャ系

    /// <summary>
    /// BannerImage読み込み.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public UnityEngine.Texture2D GetEventGachaBannerImage(int eventGachaId)
    {
        // Reads the banner file that GetGachaBannerImageFilename names for this gacha ID.
        string file = GetGachaBannerImageFilename(eventGachaId);

        Debug.LogError("GetEventGachaBannerImage: " + file);
        byte[] data = LoadBinary(file);
        // LoadBinary returns null on any read error. Files shorter than 100 bytes are also
        // rejected, so a missing or truncated file gives null here.
        if (data == null || data.Length < 100)
        {
            Debug.LogError("GetEventGachaBannerImage: data == null: " + file);
            return null;
        }
        try
        {
            // Unity's LoadImage resizes the texture to match the decoded image, so the 1024×256
            // size is only a starting size.
            Texture2D texture = new Texture2D(1024, 256, TextureFormat.ARGB32, false);
            texture.LoadImage(data);
            Debug.LogError("GetEventGachaBannerImage: LoadImage: " + file);
            return texture;
        }
        catch (Exception e)
        {
            Debug.LogError("GetEventGachaBannerImage: exception: " + e.ToString());
            return null;
        }
    }

    /// <summary>
    /// EgachaImage読み込み.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public UnityEngine.Texture2D GetEventGachaEgachaImage(int eventGachaId)
    {
        // Same flow as the banner loader, but with a 1024×128 starting texture and the Egacha
        // filename.
        string file = GetGachaEgachaImageFilename(eventGachaId);
        byte[] data = LoadBinary(file);

        Debug.LogError("GetEventGachaEgachaImage: " + file);
        if (data == null || data.Length < 100)
        {
            Debug.LogError("GetEventGachaEgachaImage: data == null: " + file);
            return null;
        }
        try
        {
            Texture2D texture = new Texture2D(1024, 128, TextureFormat.ARGB32, false);
            texture.LoadImage(data);
            Debug.LogError("GetEventGachaEgachaImage: LoadImage: " + file);
            return texture;
        }
        catch (Exception e)
        {
            Debug.LogError("GetEventGachaEgachaImage: exception: " + e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Text読み込み.
    /// </summary>
    /// <returns>The event gacha text list.</returns>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public string[] GetEventGachaTextList(int eventGachaId)
    {
        // LoadText returns null on failure and an empty string for an empty file, and both count
        // as no data here.
        string file = GetGachaTextFilename(eventGachaId);
        string str = LoadText(file);
        Debug.LogError("GetEventGachaTextList: " + file);
        if (str == null || str.Length < 1)
        {
            Debug.LogError("GetEventGachaTextList: data == null: " + file);
            return null;
        }
        Debug.LogError("GetEventGachaTextList: Split: " + file);
        // Fields are split on commas without trimming. Text written by SaveText ends with a line
        // break, which stays on the last element.
        return str.Split(',');
    }

    /// <summary>
    /// BtnImage読み込み(1ちけん).
    /// </summary>
    /// <returns>The event gacha event button image.</returns>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public UnityEngine.Texture2D GetEventGachaEventBtnImage(int eventGachaId)
    {
        // Same checks as the other image loaders, but it logs nothing and returns null on any
        // failure.
        string file = GetGachaBtnImageFilename(eventGachaId);
        byte[] data = LoadBinary(file);
        if (data == null || data.Length < 100)
        {
            return null;
        }
        try
        {
            Texture2D texture = new Texture2D(512, 256, TextureFormat.ARGB32, false);
            texture.LoadImage(data);
            return texture;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// BtnImage読み込み(10れんぞく).
    /// </summary>
    /// <returns>The event gacha event button10 image.</returns>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public UnityEngine.Texture2D GetEventGachaEventBtn10Image(int eventGachaId)
    {
        string file = GetGachaBtn10ImageFilename(eventGachaId);
        byte[] data = LoadBinary(file);
        if (data == null || data.Length < 100)
        {
            return null;
        }
        try
        {
            // This constructor keeps the default format and mipmap settings, unlike the explicit
            // ARGB32 without mipmaps used by the other gacha image loaders.
            Texture2D texture = new Texture2D(512, 128);
            texture.LoadImage(data);
            return texture;
        }
        catch (Exception)
        {
            return null;
        }
    }

    //
    // UTF-8でテキストファイルをロード
    // (!) Shift-JISでのロードをする場合は、Encodingを{Default}に変更。
    //
    public string LoadText(string path)
    {
        // value starts empty, so a readable but empty file returns an empty string while a read
        // failure returns null.
        string value = string.Empty;
        FileInfo fileInfo = new FileInfo(path);

        try
        {
            // The file is decoded as UTF-8, and the using block closes the reader even when
            // reading throws.
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileInfo.OpenRead(), Encoding.UTF8))
            {
                value = streamReader.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("LoadText: " + e.ToString());
            return null;
        }
        Debug.LogError("LoadText: " + value);
        return value;
    }

    /// <summary>
    /// UTF-8でテキストファイルに追記
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="text">Text.</param>
    public void SaveText(string path, string text)
    {
        // Opens the file for appending, creating it if needed, and writes text plus a line break.
        // Repeated calls therefore build up one line per call until the file is deleted.
        try
        {
            Debug.LogError("LoadText1: " + path);
            System.IO.FileInfo file = new System.IO.FileInfo(path);

            using (System.IO.StreamWriter writer = file.AppendText())
            {
                writer.WriteLine(text);
            }
            Debug.LogError("LoadText2: " + path);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveText: " + e.ToString());
            return;
        }
    }

    //
    // バイナリファイルをロード
    //   戻り値 : ReadBytes(バイナリデータ)
    //
    public byte[] LoadBinary(string path)
    {
        // FileMode.Open throws when the file does not exist; the catch turns that into a logged
        // null result.
        try
        {
            // BinaryReader作成
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
            // The whole stream length is read in one call, cast to int.
            System.IO.BinaryReader br = new System.IO.BinaryReader(fs);

            // BinaryReader読み込み
            byte[] value = br.ReadBytes((int)br.BaseStream.Length);


            // BinaryReader閉じる
            br.Close();
            Debug.LogError("LoadBinary: " + path);
            return value;
        }
        catch (Exception e)
        {
            Debug.LogError("LoadBinary: " + e.ToString());
            return null;
        }
    }

    /// <summary>
    /// バイナリファイルを保存
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="bin">Bin.</param>
    public void SaveBinary(string path, byte[] bin)
    {
        // FileMode.Create truncates an existing file, so each call replaces the previous contents
        // rather than appending.
        try
        {
            // BinaryWriter作成
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);

            // BinaryWriter書き込み
            bw.Write(bin);

            // BinaryWriter閉じる
            bw.Close();
            Debug.LogError("SaveBinary: " + path);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveBinary: " + e.ToString());
            return;
        }
    }

    /// <summary>
    /// テキスト保存場所.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public string GetGachaTextFilename(int eventGachaId)
    {
        // Every gacha asset path starts with gacha_ under persistentDataPath, which is what
        // RemoveAllEventGachaFiles matches.
        return Application.persistentDataPath + "/gacha_" + eventGachaId + ".txt";
    }

    /// <summary>
    /// BannerImage保存場所.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public string GetGachaBannerImageFilename(int eventGachaId)
    {
        return Application.persistentDataPath + "/gacha_banner_" + eventGachaId + ".png";
    }

    /// <summary>
    /// EgachaImage保存場所.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public string GetGachaEgachaImageFilename(int eventGachaId)
    {
        return Application.persistentDataPath + "/gacha_Egacha_" + eventGachaId + ".png";
    }

    /// <summary>
    /// 1ちけんBtnImage保存場所.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public string GetGachaBtnImageFilename(int eventGachaId)
    {
        return Application.persistentDataPath + "/gacha_btn_" + eventGachaId + ".png";
    }

    /// <summary>
    /// 10れんぞくBtnImage保存場所.
    /// </summary>
    /// <param name="eventGachaId">Event gacha identifier.</param>
    public string GetGachaBtn10ImageFilename(int eventGachaId)
    {
        // Differs from GetGachaBtnImageFilename only by the _10 suffix, so both button images for
        // one gacha ID can sit side by side.
        return Application.persistentDataPath + "/gacha_btn_" + eventGachaId + "_10.png";
    }

    /// <summary>
    /// 開催予定のガチャイメージファイルをすべて削除
    /// </summary>
    public void RemoveAllEventGachaFiles()
    {
        try { 
            // The gacha_* pattern matches every file named by the filename helpers above, for all
            // gacha IDs.
            string[] files = Directory.GetFiles(UnityEngine.Application.persistentDataPath, "gacha_*");
            foreach(string file in files){
                try
                {
                    // Attributes are reset to Normal before deleting. A failure on one file is
                    // swallowed so the remaining files are still tried.
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                    Debug.LogError("RemoveAllEventGachaFiles:" + file);
                }
                catch
                {
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Clears GachaData only; downloaded gacha files on disk are left in place.
    /// </summary>
    public void Gacha_Delete() { GachaData.Clear(); }

    /// <summary>
    /// Appends without a duplicate check. GetStartDate and Gacha_isPublication use the first entry
    /// with a matching ID.
    /// </summary>
    protected void Gacha_Insert(GachaInfo gacha)
    {
        GachaData.Add(gacha);
    }

    /// <summary>
    /// 実装予定のイベントガチャの数を設定
    /// </summary>
    /// <param name="count">Count.</param>
    public void Gacha_setEventGachaCount(int count)
    {
        // Setting a new count first deletes every gacha_* file on disk, so stale images and text
        // from earlier event gachas cannot be loaded afterwards.
        RemoveAllEventGachaFiles();
        Debug.LogError("Gacha_setEventGachaCount:" + count);
        EventGachaAlls = count;
    }

    public int Gacha_getEventGachaCount()
    {
        return EventGachaAlls;
    }

    /// <summary>
    /// 実装予定のイベントガチャから、現在公開中のガチャのidを返す(一件しかない前提)
    /// </summary>
    /// <returns>The event gacha identifier.</returns>
    public int Gacha_GetEventGachaId()
    {
        Debug.LogError("Gacha_GetEventGachaId:" + Gacha_getEventGachaCount());
        // With no event gachas counted, 0 is returned without scanning the master table.
        if (Gacha_getEventGachaCount() <= 0)
        {
            return 0;
        }
        // Scans the master gacha table, not GachaData, in the order GetDataAll gives, and returns
        // the first row that passes isDateTimeEnable.
        foreach (mst_gacha_data gacha in mst_gacha_table.Instance().GetDataAll())
        {
            //無視する評価日時がある場合(サーバ側の対応が必要だと思われます)・・・チープソート
            string end = gacha.Publication_end;
            // Rows whose Publication_end equals this exact string are skipped, even when they are
            // within their publication period.
            if (end.Equals("2099-08-01 00:00:00"))
            {
                continue;
            }

            if(mst_gacha_table.Instance().isDateTimeEnable(gacha)){
                int Id = gacha.GachaID;
                Debug.LogError("Found GachaID:" + Id);
                return Id;
            }
        }
        return 0;
    }

    public string GetStartDate(int gachaID)
    {
        // The gacha ID must be present in GachaData. The start date itself is read from the master
        // table row with that primary key.
        foreach (GachaInfo gacha in GachaData)
        {
            if (gacha.GachaID == gachaID)
            {
                mst_gacha_data data = mst_gacha_table.Instance().FindFromPrimaryKey(gacha.GachaID);
                return data.Publication_start;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// ガチャが公開日時であるか否か
    /// </summary>
    /// <returns><c>true</c>, if publication was ised, <c>false</c> otherwise.</returns>
    /// <param name="gachaID">Gacha I.</param>
    public bool Gacha_isPublication(int gachaID)
    {
        // The gacha ID must be in GachaData; its master row decides the result through
        // isDateTimeEnable. An ID not in GachaData gives false.
        foreach (GachaInfo gacha in GachaData)
        {
            if (gacha.GachaID == gachaID)
            {
                mst_gacha_data data = mst_gacha_table.Instance().FindFromPrimaryKey(gacha.GachaID);
                return mst_gacha_table.Instance().isDateTimeEnable(data);
            }
        }
        return false;
    }

    /// <summary>
    /// Out-of-range indexes return gacha ID 0 instead of throwing.
    /// </summary>
    public int Gacha_getGachaID(int index)
    {
        if (index < 0 || index >= GachaData.Count)
        {
            return 0;
        }
        return GachaData[index].GachaID;
    }

    /// <summary>
    /// No-op in this class; as a virtual member it can be overridden to refresh GachaData.
    /// </summary>
    public virtual void Gacha_Update() { }

    /// <summary>
    /// ガチャイメージをダウンロード
    /// </summary>
    /// <returns>The gacha image.</returns>
    public virtual int Gacha_DownloadEventGachaImage()
    {
        // Returns 0 in this class; as a virtual member it can be overridden to perform the
        // download.
        return 0;
    }

    /// <summary>
    /// EventGachaイメージのダウンロード結果を取得
    /// </summary>
    /// <returns>The result for download gacha image.</returns>
    public int Gacha_GetResultForDownloadGachaImage()
    {
        // Returns _resultForDownloadGachaImage as last stored; this class does not assign it.
        return _resultForDownloadGachaImage;
    }
#endregion ガチャ系

    /// <summary>
    /// A null array leaves the previous list in place. Otherwise the array's elements are copied
    /// into a new list, so later changes to the array do not affect NormalTitleList.
    /// </summary>
    public void setTitleList(TitleTable[] titleTbl)
    {
        if (titleTbl == null)
        {
            return;
        }

        NormalTitleList = new List<TitleTable>(titleTbl);
    }
    public void setSPTitleList(TitleTable[] titleTbl)
    {
        if (titleTbl == null)
        {
            return;
        }

        SPTitleList = new List<TitleTable>(titleTbl);
    }
    public void setTutorialTitleList(TitleTable[] titleTbl)
    {
        // Same null handling and copying as setTitleList, for the tutorial title list.
        if (titleTbl == null) return;
        TutorialTitleList = new List<TitleTable>(titleTbl);
    }

    public void setMissionList(MissionTable[] missionTbl)
    {
        if (missionTbl == null)
        {
            return;
        }

        NormalMissionList = new List<MissionTable>(missionTbl);
    }
    public void setSPMissionList(MissionTable[] missionTbl)
    {
        if (missionTbl == null)
        {
            return;
        }

        SPMissionList = new List<MissionTable>(missionTbl);
    }
    public void setTutorialMissionList(MissionTable[] missionTbl)
    {
        if (missionTbl == null) return;

        TutorialMissionList = new List<MissionTable>(missionTbl);
    }


    /// <summary>
    /// Stores the quest number as given, without any range check.
    /// </summary>
    public void setSPEventQuestNum(int questNum)
    {
        eventquestNum = questNum;
    }
    /// <summary>
    /// Invokes the callback for every title in the chosen list whose id matches, not just the
    /// first. An unhandled QuestType invokes it for none.
    /// </summary>
    private void _findTitle(QuestType type,int TitleID, Action<TitleTable> callback)
    {
        switch (type)
        {
            case QuestType.Normal:

                for (int i = 0; i < NormalTitleList.Count; i++)
                {
                    if (NormalTitleList[i].id == TitleID)
                    {
                        callback(NormalTitleList[i]); 
                    }
                }
                break;

            case QuestType.Special:

                for (int i = 0; i < SPTitleList.Count; i++)
                {
                    if (SPTitleList[i].id == TitleID)
                    {
                        callback(SPTitleList[i]);
                    }
                }
                break;

            case QuestType.Tutorial:
                for (int i = 0; i < TutorialTitleList.Count; i++)
                {
                    if (TutorialTitleList[i].id == TitleID)
                    {
                        callback(TutorialTitleList[i]);
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Unlike _findTitle, this stops after the first mission whose TitleID and MissionNo both
    /// match, so the callback runs at most once.
    /// </summary>
    private void _findMission(QuestType type, int titleID,int MissionNo, Action<MissionTable> callback)
    {
        switch (type)
        {
            case QuestType.Normal:

                for (int i = 0; i < NormalMissionList.Count; i++)
                {
                    if (NormalMissionList[i].TitleID == titleID && NormalMissionList[i].MissionNo == MissionNo)
                    {
                        callback(NormalMissionList[i]);
                        return;
                    }
                }
                break;
            case QuestType.Special:
                for (int i = 0; i < SPMissionList.Count; i++)
                {
                    if (SPMissionList[i].TitleID == titleID && SPMissionList[i].MissionNo == MissionNo)
                    {
                        callback(SPMissionList[i]);
                        return;
                    }
                }
                break;
            case QuestType.Tutorial:
                for (int i = 0; i < TutorialMissionList.Count; i++)
                {
                    if (TutorialMissionList[i].TitleID == titleID && TutorialMissionList[i].MissionNo == MissionNo)
                    {
                        callback(TutorialMissionList[i]);
                        return;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Any QuestType other than Normal, Special or Tutorial reports 0 titles.
    /// </summary>
    public int Title_getTitleNum(QuestType type)
    {
        switch (type)
        {
            case QuestType.Normal:
                return NormalTitleList.Count;

            case QuestType.Special:
                return SPTitleList.Count;
             
            case QuestType.Tutorial:
                return TutorialTitleList.Count;

        }

        return 0;
    }

    /// <summary>
    /// An index outside the chosen list, or an unhandled QuestType, gives title ID 0.
    /// </summary>
    public int Title_getTitleID(QuestType type, int index)
    {
        switch (type)
        {
            case QuestType.Normal:
                if (index < 0 || index >= NormalTitleList.Count) { return 0; }
                return NormalTitleList[index].id;

            case QuestType.Special:
                if (index < 0 || index >= SPTitleList.Count) { return 0; }
                return SPTitleList[index].id;

            case QuestType.Tutorial:
                if (index < 0 || index >= TutorialTitleList.Count) { return 0; }
                return TutorialTitleList[index].id;
        }

        return 0;
    }
    public string Title_getTitleName(QuestType type, int TitleID)
    {
        string result = "NoTitle";

        // The callback overwrites result on each match, so with duplicate title IDs the last
        // matching title's name is returned.
        _findTitle(type, TitleID, (TitleTable obj) =>
        {
            result = obj.title;
        });

        // Returns "NoTitle" when no title in the chosen list has this ID.
        return result;
    }
}
