/*
 * Holds the player's in-memory game state for quests, timed boosts, shop items, helper users,
 * owned and master weapons, and the current battle's weapon skill, and answers UI and battle
 * queries from it. Most lookups take an ID, scan the matching list and return the first or last
 * hit, or a fixed fallback (0, a placeholder string, or the current time) when nothing matches, so
 * a caller cannot tell a miss from a real zero. The lists are filled through protected Insert
 * methods and emptied through Clear or Delete methods, while the virtual Update methods are empty
 * here and serve as hooks for refilling. Battle code sets the chosen weapon and its SkillInfo
 * first, then calls ExecWeaponSkill with the effect type of the current phase, which acts only
 * when that type matches the skill's own; type 5 is read through ExecWeaponSkill_HPMaxPlas
 * instead.
 */
using UnityEngine;
using System;
using Ionic.Zip;
using System.Collections.Generic;


/// <summary>
/// ユーザーのドキュメントデータ
/// </summary>
public partial class GameDocument
{
    #region クエストタイトル情報
    /// <summary>
    /// タイトルデータ[ノーマル]
    /// </summary>
    private List<TitleTable> NormalTitleList { set; get; }

    /// <summary>
    /// タイトルデータ[SP]
    /// </summary>
    private List<TitleTable> SPTitleList { set; get; }

    /// <summary>
    /// タイトルデータ[チュートリアル]
    /// </summary>
    private List<TitleTable> TutorialTitleList { set; get; }
    #endregion

    #region クエスト
    /// <summary>
    /// クエストデータ[ノーマル]
    /// </summary>
    private List<MissionTable> NormalMissionList { set; get; }

    /// <summary>
    /// クエストデータ[SP]
    /// </summary>
    private List<MissionTable> SPMissionList { set; get; }

    /// <summary>
    /// クエストデータ[チュートリアル]
    /// </summary>
    private List<MissionTable> TutorialMissionList { set; get; }
    #endregion

    //*******************************************************
    /// <summary>
    /// 指定したIDのタイトルが初見かどうかを返す
    /// </summary>
    /// <returns>The new.</returns>
    /// <param name="TitleID">Title I.</param>
    public bool Title_isNew(QuestType type, int TitleID)
    {
        // result keeps false unless _findTitle runs the callback for a title of this type and ID,
        // so an unknown ID reads as "not new".
        bool result = false;
        _findTitle(type, TitleID, (TitleTable obj) =>
        {
            result = obj.newFlag;
        });
        return result;
    }

    /// <summary>
    /// 指定したIDのタイトルが全て完了しているかどうかを返す
    /// </summary>
    /// <returns>The clear.</returns>
    /// <param name="TitleID">Title I.</param>
    public bool Title_isClear(QuestType type, int TitleID)
    {
        // The lambda writes into the captured local, which is why result is declared before the
        // call; an unknown title reads as not cleared.
        bool result = false;
        _findTitle(type, TitleID, (TitleTable obj) =>
        {
            result = obj.clearFlag;
        });
        return result;
    }

    /// <summary>
    /// 指定したIDのタイトルがイベントかどうかを返す
    /// </summary>
    /// <returns>The change.</returns>
    /// <param name="TitleID">Title I.</param>
    public int Title_isEvent(QuestType type, int TitleID)
    {
        // eventFlag is an int rather than a bool: 0 means no event, and 0 is also what an unknown
        // title returns, so callers test it with != 0 as Title_isEventOpen does.
        int result = 0;
        _findTitle(type, TitleID, (TitleTable obj) =>
        {
            result = obj.eventFlag;
        });
        return result;
    }

    /// <summary>
    /// イベントが存在するかどうかを返す
    /// </summary>
    /// <returns><c>true</c>, if change was ised, <c>false</c> otherwise.</returns>
    public bool Title_isEventOpen(QuestType type)
    {
        bool result = false;
        // The loop bound is the mission count of this type, and each index is turned into a title
        // ID before testing. Example: with three normal missions whose titles have eventFlag 0, 0
        // and 2, the third pass returns true.
        int titleCount = Title_getMissionNum(type);
        for (int i = 0; i < titleCount; i++)
        {
            int titleID = Title_getTitleID(type, i);
            if (Title_isEvent(type, titleID) != 0)
            {
                result = true;
                // One event title is enough to answer the question, so the scan stops at the first
                // hit.
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 時限ブースト(SP)が存在するかどうかを返す
    /// </summary>
    public int Title_isEventQuestNum()
    {
        // eventquestNum is returned as stored; nothing here computes it.
        return eventquestNum;
    }

    /// <summary>
    /// 指定したタイプのクエスト数を返す
    /// </summary>
    /// <returns>The mission number.</returns>
    /// <param name="type">Type.</param>
    public int Title_getMissionNum(QuestType type)
    {
        // The three mission lists must be assigned before this is called; any other QuestType
        // gives 0, so loops bounded by this run zero times.
        switch (type)
        {
            case QuestType.Normal:
                return NormalMissionList.Count;
            case QuestType.Special:
                return SPMissionList.Count;
            case QuestType.Tutorial:
                return TutorialMissionList.Count;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 指定したタイトルIDを返す
    /// </summary>
    /// <returns>The mission title I.</returns>
    /// <param name="index">Index.</param>
    /// <param name="type">Type.</param>
    public int Mission_getTitleID(int index, QuestType type)
    {
        switch (type)
        {
            case QuestType.Normal:
                // An out-of-range index returns 0, so 0 acts as the "no mission" result and is
                // indistinguishable from a real title ID of 0.
                if (index < 0 || index >= NormalMissionList.Count) return 0;
                return NormalMissionList[index].TitleID;
            case QuestType.Special:
                if (index < 0 || index >= SPMissionList.Count) return 0;
                return SPMissionList[index].TitleID;
            case QuestType.Tutorial:
                if (index < 0 || index >= TutorialMissionList.Count) return 0;
                return TutorialMissionList[index].TitleID;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 指定したミッションリストからミッションNoを取得する
    /// </summary>
    /// <returns>The mission number.</returns>
    /// <param name="index">Index.</param>
    /// <param name="type">Type.</param>
    public int Mission_getMissionNo(int index, QuestType type)
    {
        switch (type)
        {
            case QuestType.Normal:
                // Same bounds rule as Mission_getTitleID: a bad index or unknown type gives
                // MissionNo 0.
                if (index < 0 || index >= NormalMissionList.Count) return 0;
                return NormalMissionList[index].MissionNo;
            case QuestType.Special:
                if (index < 0 || index >= SPMissionList.Count) return 0;
                return SPMissionList[index].MissionNo;
            case QuestType.Tutorial:
                if (index < 0 || index >= TutorialMissionList.Count) return 0;
                return TutorialMissionList[index].MissionNo;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 指定したミッションのタイトルを返す
    /// </summary>
    /// <returns>The title.</returns>
    /// <param name="type">Type.</param>
    /// <param name="titleID">Title I.</param>
    /// <param name="MissionNo">Mission no.</param>
    public string Mission_getTitle(QuestType type, int titleID, int MissionNo)
    {
        // "NoTitle" is shown when the title ID and mission number pair has no entry in the list
        // for this type.
        string result = "NoTitle";
        _findMission(type, titleID, MissionNo, (MissionTable obj) =>
           {
               result = obj.title;
           });
        return result;
    }

    /// <summary>
    /// 指定したミッションが初見かどうかを返す
    /// </summary>
    /// <returns>The new.</returns>
    /// <param name="type">Type.</param>
    /// <param name="titleID">Title I.</param>
    /// <param name="MissionNo">Mission no.</param>
    public bool Mission_isNew(QuestType type, int titleID, int MissionNo)
    {
        // Unknown missions read as not new.
        bool result = false;
        _findMission(type, titleID, MissionNo, (MissionTable obj) =>
           {
               result = obj.newFlag;
           });
        return result;
    }

    /// <summary>
    /// 指定したミッションが達成済みかどうかを返す
    /// </summary>
    /// <returns>The clear.</returns>
    /// <param name="type">Type.</param>
    /// <param name="titleID">Title I.</param>
    /// <param name="MissionNo">Mission no.</param>
    public bool Mission_isClear(QuestType type, int titleID, int MissionNo)
    {
        // Unknown missions read as not cleared.
        bool result = false;
        _findMission(type, titleID, MissionNo, (MissionTable obj) =>
        {
            result = obj.clearFlag;
        });
        return result;
    }

    /// <summary>
    /// 指定したミッションのスタミナ消費量を返す
    /// </summary>
    /// <returns>The energy.</returns>
    /// <param name="type">Type.</param>
    /// <param name="titleID">Title I.</param>
    /// <param name="MissionNo">Mission no.</param>
    public int Mission_getEnergy(QuestType type, int titleID, int MissionNo)
    {
        // A miss returns 0, so an unknown mission reads as costing no stamina.
        int result = 0;
        _findMission(type, titleID, MissionNo, (MissionTable obj) =>
        {
            result = obj.energy;
        });
        return result;
    }

    /// <summary>
    /// 指定したミッションのバトル数を返す
    /// </summary>
    /// <returns>The battle count.</returns>
    /// <param name="type">Type.</param>
    /// <param name="titleID">Title I.</param>
    /// <param name="MissionNo">Mission no.</param>
    public int Mission_getBattleCount(QuestType type, int titleID, int MissionNo)
    {
        // A miss returns 0 battles.
        int result = 0;
        _findMission(type, titleID, MissionNo, (MissionTable obj) =>
        {
            result = obj.battleCount;
        });
        return result;
    }

    /// <summary>
    /// クエストの情報を再取得する
    /// </summary>
    public virtual void Quest_Update()
    {

    }
    //*******************************************************


    //*******************************************************
    /// <summary>
    /// 時限ブーストを削除
    /// </summary>
    public void Buff_Delete()
    {
        // Clears boosts for every quest at once; afterwards Buff_isMagnification returns 0 because
        // Buff_isExistCheck finds nothing.
        BuffData.Clear();
    }
    /// <summary>
    /// Appends without checking for duplicates; with two entries for the same card,
    /// Buff_isMagnification returns the earlier one.
    /// </summary>
    protected void buff_Insert(BuffInfo buff)
    {
        BuffData.Add(buff);
    }
    /// <summary>
    /// 新規選択クエストID
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="questID">Quest I.</param>
    public void Buff_setSelectQuestID(QuestType type, int questID)
    {
        // The reset comes first so that choosing a Normal or Tutorial quest clears an earlier
        // Special selection, which stops boosts from applying.
        SelectSpecialQuestID = 0;

        if (type != QuestType.Special)
        {
            return;
        }
        SelectSpecialQuestID = questID;
    }

    /// <summary>
    /// 新規選択ミッションID
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="missionID">Quest I.</param>
    public void Buff_setSelectMissionID(QuestType type, int missionID)
    {
        // Same reset rule as the quest ID; note that Buff_isExistCheck compares only the quest ID,
        // never this mission ID.
        SelectSpecialMissionID = 0;

        if (type != QuestType.Special)
        {
            return;
        }
        SelectSpecialMissionID = missionID;
    }
    /// <summary>
    /// 時限ブーストが存在するかどうかを返す
    /// </summary>
    /// <returns><c>true</c>, if change was isederived, exist. <c>false</c> otherwise.</returns>
    public bool Buff_isExistCheck()
    {
        // Looks for any boost whose QuestID equals the selected special quest. With no selection
        // the ID is 0, so this is true only if some boost has QuestID 0.
        foreach (BuffInfo b in BuffData)
        {
            if (b.QuestID == SelectSpecialQuestID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したキャラの倍率を返す
    /// 0なら倍率なし
    /// </summary>
    /// <returns>The change.</returns>
    /// <param name="cardID">Card I.</param>
    public int Buff_isMagnification(int cardID)
    {
        //クエスト選択されていない&時限ブースト(SP)が存在しない
        if (Buff_isExistCheck() == false)
        {
            return 0;
        }
        // After the gate, the card search runs over all of BuffData and the first CardID match
        // wins, whatever that entry's QuestID is. Example: quest 7 selected and holding a boost,
        // card 12 boosted under quest 9 with magnification 3, gives 3.
        foreach (BuffInfo b in BuffData)
        {
            if (b.CardID == cardID)
            {
                return b.Magnification;
            }
        }
        return 0;
    }

    /// <summary>
    /// 時限ブースト(SP)の情報を再取得する
    /// </summary>
    public virtual void Buff_Update()
    {
    }
    //*******************************************************

    //*******************************************************
    /// <summary>
    /// ショップアイテムリストの数を返す
    /// </summary>
    /// <returns>The item.</returns>
    public int ShopItem_GetCount()
    {
        // ShopItem must have been assigned before this is called; the count is taken straight from
        // the list.
        return ShopItem.Count;
    }

    /// <summary>
    /// 指定したリストのアイテムIDを返す
    /// </summary>
    /// <returns>The item identifier.</returns>
    /// <param name="index">Index.</param>
    public int ShopItem_GetItemID(int index)
    {
        // An out-of-range index returns ItemID 0.
        if (index < 0 || index >= ShopItem.Count) return 0;
        return ShopItem[index].ItemID;
    }

    /// <summary>
    /// 指定したアイテムIDのProductIDを返す
    /// </summary>
    /// <returns>The product I.</returns>
    /// <param name="ItemID">Item I.</param>
    public string ShopItem_GetProductID(int ItemID)
    {
        // First entry with the ItemID wins. On a miss the fallback text embeds the requested ID,
        // e.g. ItemID 5 gives "Unknown Product ID[ItemID 5]".
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                return w.productID;
            }
        }
        return "Unknown Product ID[ItemID " + ItemID + "]";
    }

    /// <summary>
    /// 指定したアイテムIDの個数を返す
    /// </summary>
    /// <returns>The quantity.</returns>
    /// <param name="ItemID">Item I.</param>
    public int ShopItem_GetQuantity(int ItemID)
    {
        // A miss returns a quantity of 0.
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                return w.Quantity;
            }
        }
        return 0;
    }

    /// <summary>
    /// 指定したアイテムの値段を返す
    /// </summary>
    /// <returns>The price.</returns>
    /// <param name="ItemID">Item I.</param>
    public int ShopItem_GetPrice(int ItemID)
    {
        // A miss returns a price of 0.
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                return w.Price;
            }
        }
        return 0;
    }

    /// <summary>
    /// 指定したアイテムの名前を返す
    /// </summary>
    /// <returns>The name.</returns>
    /// <param name="ItemID">Item I.</param>
    public string ShopItem_GetName(int ItemID)
    {
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                return w.Name;
            }
        }
        // Placeholder name shown for an ItemID with no entry.
        return "謎のアイテム";
    }

    /// <summary>
    /// 指定したアイテムの種類を返す
    /// </summary>
    /// <returns>The type.</returns>
    /// <param name="ItemID">Item I.</param>
    public int ShopItem_GetType(int ItemID)
    {
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                // A miss returns type 0, the same value a real type 0 would give.
                return w.Type;
            }
        }
        return 0;
    }

    /// <summary>
    /// 指定したアイテムのペイメント決済タイプを返す
    /// </summary>
    /// <returns>The payment.</returns>
    /// <param name="ItemID">Item I.</param>
    public int ShopItem_GetPayment(int ItemID)
    {
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                // A miss returns payment type 0.
                return w.Payment;
            }
        }
        return 0;
    }

    /// <summary>
    /// 指定したアイテムの価値を返す
    /// </summary>
    /// <returns>The shop item value.</returns>
    /// <param name="ItemID">Item I.</param>
    public int ShopItem_GetValue(int ItemID)
    {
        foreach (ShopItemInfo w in ShopItem)
        {
            if (w.ItemID == ItemID)
            {
                // A miss returns value 0.
                return w.Value;
            }
        }
        return 0;
    }

    /// <summary>
    /// ショップアイテム情報リスト
    /// </summary>
    private List<ShopItemInfo> ShopItem { set; get; }


    /// <summary>
    /// ショップアイテム情報リストに追加
    /// </summary>
    /// <param name="item">Item.</param>
    protected void ShopItem_Insert(ShopItemInfo item)
    {
        // Appends without deduplication; for a repeated ItemID the getters above keep returning
        // the earliest entry.
        ShopItem.Add(item);
    }

    /// <summary>
    /// ショップリストをクリアします
    /// </summary>
    protected void ShopItem_Clear()
    {
        // Because ShopItem_Insert only appends, a refill without this clear would leave stale
        // entries ahead of the new ones, and the first-match getters would keep returning the
        // stale data.
        ShopItem.Clear();
    }

    /// <summary>
    /// ショップ情報を再取得する
    /// </summary>
    public virtual void ShopItem_Update()
    {

    }

    // Set.
    protected void setUserID(int userid)
    {
        // Protected, so only this class and derived classes can change the user's identity.
        this.m_userID = userid;
    }

    public void setUserName(string userName)
    {
        this.m_userName = userName;
    }

    public void setEvaNo(int evaNo)
    {
        this.m_evaNo = evaNo;
    }

    /// <summary>
    /// Capped at 99999999: 123456789 is stored as 99999999. There is no lower bound, so negative
    /// values are kept.
    /// </summary>
    protected void setCoin(int coin)
    {
        this.m_coin = coin;
        if (this.m_coin >= 99999999)
        {
            this.m_coin = 99999999;
        }
    }

    public void setLv(int lv)
    {
        this.m_Lv = lv;
        // Level is capped at 999, the same cap used for energy and max energy.
        if (this.m_Lv >= 999)
        {
            this.m_Lv = 999;
        }
    }

    public void setEnergy(int energy)
    {
        this.m_energy = energy;
        // Energy is capped at 999 but can still go above the stored max energy when that is
        // lower.
        if (this.m_energy >= 999)
        {
            this.m_energy = 999;
        }
    }

    /// <summary>
    /// Capped at 999 on its own; setEnergy and this setter never consult each other.
    /// </summary>
    protected void setEnergyMax(int energyMax)
    {
        this.m_energyMax = energyMax;
        if (this.m_energyMax >= 999)
        {
            this.m_energyMax = 999;
        }
    }

    /// <summary>
    /// Stored as given; nothing compares it with the needed experience.
    /// </summary>
    public void setExp(int exp)
    {
        this.m_exp = exp;
    }

    public void setNeedExp(int needExp)
    {
        this.m_needExp = needExp;
    }

    protected void setCore(int core)
    {
        this.m_core = core;
    }

    public void setCardNum(int cardNum)
    {
        this.m_cardNum = cardNum;
    }

    protected void setCardMax(int cardMax)
    {
        this.m_cardMax = cardMax;
    }

    protected void setCost(int cost)
    {
        this.m_cost = cost;
    }

    protected void setFriendPoint(int fp)
    {
        this.m_FP = fp;
    }

    protected void setEventPoint(int eventPoint)
    {
        m_eventPoint = eventPoint;
    }

    /// <summary>
    /// Stored as given with no time zone conversion.
    /// </summary>
    protected void setLogin(System.DateTime login)
    {
        this.m_login = login;
    }

    public void setWeaponID(int weaponID)
    {
        m_weaponID = weaponID;
    }

    protected void setActiveDeckID(int activeDeckID)
    {
        m_activeDeckID = activeDeckID;
    }

    protected void setFriendCntMax(int friendcntmax)
    {
        m_FriendCntMax = friendcntmax;
    }

    public void setNextCardNum(int nextCardNum)
    {
        m_nextCardNum = nextCardNum;
    }

    /// <summary>
    /// The time values below are stored unchanged; no adjustment by m_timeLag happens in these
    /// setters.
    /// </summary>
    public void setEnergyUpdateTime(DateTime updateTime)
    {
        m_energyUpdateTime = updateTime;
    }

    public void setStaminaTime(DateTime staminaTime)
    {
        m_staminaTime = staminaTime;
    }

    public void setSvTime(DateTime svTime)
    {
        m_svTime = svTime;
    }

    /// <summary>
    /// Stored as given; the getters return it unchanged.
    /// </summary>
    public void setTimeLag(int timeLag)
    {
        m_timeLag = timeLag;
    }

    // Get.
    public int getUserID()
    {
        return m_userID;
    }

    public string getUserName()
    {
        return m_userName;
    }

    public int getEvaNo()
    {
        return m_evaNo;
    }

    public int getCoin()
    {
        return m_coin;
    }
    
    public int getLv()
    {
        return m_Lv;
    }

    public int getEnergy()
    {
        return m_energy;
    }

    public int getEnergyMax()
    {
        return m_energyMax;
    }

    public int getExp()
    {
        return m_exp;
    }

    public int getNeedExp()
    {
        return m_needExp;
    }

    public int getCore()
    {
        return m_core;
    }

    public int getCardNum()
    {
        return m_cardNum;
    }

    public int getCardMax()
    {
        return m_cardMax;
    }

    public int getCost()
    {
        return m_cost;
    }

    public int getWeaponID()
    {
        return m_weaponID;
    }

    public DateTime getLogin()
    {
        return m_login;
    }

    public int getFriendPoint()
    {
        return m_FP;
    }

    public int getEventPoint()
    {
        return m_eventPoint;
    }

    public int getFriendCntMax()
    {
        return m_FriendCntMax;
    }

    /// <summary>
    /// 次のレベルでの所持上限カード数取得
    /// </summary>
    /// <returns>次のレベルでの所持上限カード数を返す</returns>
    public int getNextCardNum()
    {
        return m_nextCardNum;
    }

    public int getActiveDeckID()
    {
        return m_activeDeckID;
    }

    public DateTime getEnergyUpdateTime()
    {
        return m_energyUpdateTime;
    }

    public DateTime getStaminaTime()
    {
        return m_staminaTime;
    }

    public DateTime getSvTime()
    {
        return m_svTime;
    }

    public int getTimeLag()
    {
        return m_timeLag;
    }

    /// <summary>
    /// ガチャ演出のトータルインデックスを設定
    /// </summary>
    /// <param name="index">設定するインデックス値</param>
    public void setCurrentIndexForGachaEffect(int index)
    {
        // Setting the index back, e.g. to 0, restarts the gacha effect sequence.
        m_currentIndexForGachaEffect = index;
    }

    /// <summary>
    /// ガチャ演出のトータルインデックスを取得
    /// </summary>
    /// <returns>取得したインデックス値</returns>
    public int getCurrentIndexForGachaEffect()
    {
        return m_currentIndexForGachaEffect;
    }

    /// <summary>
    /// ガチャ演出のトータルインデックスをインクリメント
    /// </summary>
    public void incrementCurrentIndexForGachaEffect()
    {
        // No upper bound here; once the index reaches the maximum, isRemainCardForGacheEffect
        // returns false.
        m_currentIndexForGachaEffect++;
    }

    /// <summary>
    /// ガチャ演出で残りのカード演出があるかどうかを調べる
    /// </summary>
    /// <returns>true-残っている false-残ってない</returns>
    public bool isRemainCardForGacheEffect()
    {
        // True while index < max. Example: max 3 gives true at indexes 0, 1 and 2 and false after
        // the third increment; a max of 0 gives false at once.
        if (m_currentIndexForGachaEffect >= m_maxCardIndexForGachaEffect)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// ガチャ演出で更新回数を設定
    /// </summary>
    /// <param name="count">設定回数</param>
    public void setMaxCountForGachaEffect(int count)
    {
        // Stored as a count but used as the exclusive bound on the current index.
        m_maxCardIndexForGachaEffect = count;
    }

    /// <summary>
    /// ガチャ演出で更新回数を取得
    /// </summary>
    /// <returns>取得回数</returns>
    public int getMaxCountForGachaEffect()
    {
        return m_maxCardIndexForGachaEffect;
    }

    /// <summary>
    /// アクティブになっているデッキのリーダーカードを取り出す
    /// </summary>
    /// <returns>リーダーカードのIDを返します(シリアルで返します)</returns>
    public int getActiveDeckLeaderCardSerial()
    {
        // m_playerDeck must be a non-null array; decks are matched by deckid against the active
        // deck ID, not by array position.
        for (int i = 0; i < m_playerDeck.Length; i++)
        {
            if (m_playerDeck[i].deckid == m_activeDeckID)
            {
                // Slot 0 of the matching deck is taken as the leader, and its serial ID is
                // returned rather than the plain card ID.
                return m_playerDeck[i].getCardID_silial(0);
            }
        }

        // 0 when no deck carries the active deck ID.
        return 0;
    }

    /// <summary>
    /// 指定したユーザーIDの助っ人情報が存在するかどうか確認し、あれば指定したコールバックを実行する
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="callback"></param>
    void SupUser_find(int userid, Action<SupUser> callback)
    {
        // There is no break, so the callback runs for every matching entry; in the getters that
        // assign a captured local, the last duplicate wins.
        for (int i = 0; i < m_supUsers.Count; i++)
        {
            if (m_supUsers[i].userid == userid)
            {
                callback(m_supUsers[i]);
            }
        }
    }

    /// <summary>
    /// 助っ人情報を参照する
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public SupUser SupUser_get(int userid)
    {
        // Returns the first match, unlike the callback-based getters, which end on the last match
        // when user IDs repeat.
        for (int i = 0; i < m_supUsers.Count; i++)
        {
            if (m_supUsers[i].userid == userid)
            {
                return m_supUsers[i];
            }
        }
        // On a miss the supuser_null field is returned.
        return this.supuser_null;
    }

    /// <summary>
    /// 助っ人ユーザー情報を設定する
    /// </summary>
    /// <param name="users"></param>
    public void setSupUsers(SupUser[] users)
    {
        // A null array leaves the previous helper list in place.
        if (users == null)
        {
            //Nullが渡された場合には、
            //助っ人情報がサーバーに存在していない可能性がある為これを無視する
            return;
        }
        // The list is rebuilt from the array, so later assignments into the array's slots do not
        // change it.
        m_supUsers = new List<SupUser>(users);
    }

    /// <summary>
    /// 助っ人の人数を返す
    /// </summary>
    /// <returns></returns>
    public int SupUser_getCount()
    {
        // m_supUsers must already exist; setSupUsers(null) does not create it.
        return m_supUsers.Count;
    }

    /// <summary>
    /// 指定したインデックスのユーザーIDを返す
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int SupUser_getUserID(int index)
    {
        // An out-of-range index returns user ID 0.
        if (index < 0 || index >= m_supUsers.Count) return 0;
        return m_supUsers[index].userid;
    }

    /// <summary>
    ///	指定したuseridの名前を取得する
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public string SupUser_getUserName(int userid)
    {
        // "NoName" is shown when the user ID has no entry.
        string result = "NoName";
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.username;
            });
        return result;
    }

    /// <summary>
    /// 指定したuseridのレベルを返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getLevel(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.level;
            });
        return result;
    }

    /// <summary>
    /// 指定したuseridの状態を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getState(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
        {
            result = obj.user_state;
        });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカード名を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public string SupUser_getCardName(int userid)
    {
        // The fallback here is lower-case "noname", which differs from the user-name fallback.
        string result = "noname";
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardName;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードのコストを返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardCost(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
        {
            result = obj.cardCost;
        });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードのシンプルIDを返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardID(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardid;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードのHPはを返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardHP(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardHP;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードの攻撃力を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardAtk(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardAtk;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードの回復量を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardHeal(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardHeal;
            });
        return result;
    }
    /// <summary>
    /// 指定したユーザーのカードのシリアルIDを返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardID_serial(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardid_serial;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードの属性を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardAttr(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardAttr;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードのレベルを返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardLv(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardLv;
            });
        return result;
    }
    /// <summary>
    ///  指定したuseridのカードの経験値を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardExp(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardExp;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードの次のレベルまで必要な経験値を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardNeedExp(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardNeedExp;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridのカードの最大LV
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getCardLvMax(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.cardMaxLv;
            });
        return result;
    }
    /// <summary>
    /// 指定したユーザーの助っ人のルールスキルの名前を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public string SupUser_getCardLSkillName(int userid)
    {
        // This fallback survives only on a miss. A found user with a null or empty skill name is
        // turned into "なし" below.
        string result = "不明なスキル";
        SupUser_find(userid, (SupUser obj) =>
        {
            result = obj.lskillName;
        });
        // Example: unknown user gives "不明なスキル", known user with empty name gives "なし", known user
        // with a name gives that name.
        if (String.IsNullOrEmpty(result))
        {
            result = "なし";
        }
        return result;
    }
    /// <summary>
    /// 指定したユーザーの助っ人のルールスキルの説明を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public string SupUser_getCardLSkillDet(int userid)
    {
        // Same two-level fallback: "？？？？" on a miss, "なし" for an empty description.
        string result = "？？？？";
        SupUser_find(userid, (SupUser obj) =>
        {
            result = obj.lskillDet;
        });
        if (String.IsNullOrEmpty(result))
        {
            result = "なし";
        }
        return result;
    }
    /// <summary>
    /// 指定したユーザーの助っ人のフィールドスキルの名前を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public string SupUser_getCardFLSkillName(int userid)
    {
        string result = "不明なスキル";
        SupUser_find(userid, (SupUser obj) =>
        {
            result = obj.flskillName;
        });
        if (String.IsNullOrEmpty(result))
        {
            result = "なし";
        }
        return result;
    }
    /// <summary>
    /// 指定したユーザーの助っ人のフィールドスキルの説明を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public string SupUser_getCardFLSkillDet(int userid)
    {
        string result = "？？？？";
        SupUser_find(userid, (SupUser obj) =>
        {
            result = obj.flskillDet;
        });
        if (String.IsNullOrEmpty(result))
        {
            result = "なし";
        }
        return result;
    }
    /// <summary>
    /// 指定したuseridの最終ログイン日時を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public System.DateTime SupUser_getLoginDt(int userid)
    {
        // On a miss the result is the current time at the moment of the call, so two calls for an
        // unknown user return different values.
        System.DateTime result = System.DateTime.Now;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.loginDt;
            });
        return result;
    }
    /// <summary>
    /// 指定したuserの最後の操作した日付を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public System.DateTime SupUser_getActiveDt(int userid)
    {
        System.DateTime result = System.DateTime.Now;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.activeDt;
            });
        return result;
    }
    /// <summary>
    /// 指定したuserの自プレイヤーの助っ人に設定した日付を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public DateTime SupUser_getSetDt(int userid)
    {
        System.DateTime result = System.DateTime.Now;
        SupUser_find(userid, (SupUser obj) =>
            {
                result = obj.SetDt;
            });
        return result;
    }
    /// <summary>
    /// 指定したuseridの制限時間を返す
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public int SupUser_getLimitHour(int userid)
    {
        int result = 0;
        SupUser_find(userid, (SupUser obj) =>
             {
                 result = obj.LimitHour;
             });
        
        // Logs every call, including misses where the limit is 0.
        Debug.Log("userID:" + userid + "  Limit:" + result);
        
        return result;
    }
    /// <summary>
    /// 指定したユーザーをシーン間で受け渡す為に選択した際に教える
    /// </summary>
    /// <param name="selectUserID"></param>
    public void notifySupUserSelect(int selectUserID)
    {
        // Keeps the chosen helper's ID so a later scene can read it through
        // SupUser_getSelectUserID; it stays until the next call.
        m_selectSupUserID = selectUserID;
    }
    /// <summary>
    /// 指定したユーザーを選択済みかを返す
    /// </summary>
    /// <returns></returns>
    public int SupUser_getSelectUserID()
    {

        // Returns whatever ID was last passed to notifySupUserSelect.
        return m_selectSupUserID;
    }

    /// <summary>
    /// 助っ人情報を再取得する
    /// </summary>
    public virtual void SupUser_Update()
    {

    }

    /// <summary>
    /// ユーザー情報（Easyログイン時のために）を再取得する
    /// </summary>
    public virtual void UserData_Update()
    {

    }

    /// <summary>
    /// 武器所持情報リストをクリア
    /// </summary>
    public void Weapon_Delete()
    {
        // Clears only the owned-weapon list; the master list in WeaponMstData is untouched.
        WeaponData.Clear();
    }

    /// <summary>
    /// 武器所持情報リストに追加
    /// </summary>
    /// <param name="weapon">Weapon.</param>
    protected void Weapon_Insert(HaveWeaponInfo weapon)
    {
        // Appends with no duplicate check, so the owned count rises on every call.
        WeaponData.Add(weapon);
    }

    /// <summary>
    /// 武器所持情報リストの中に武器があるかどうかを返す
    /// </summary>
    /// <returns><c>true</c>, if change was isderived, exist. <c>false</c> otherwise.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public bool Weapon_isExist(int weaponID)
    {
        // Tests ownership against the owned list, not the master list.
        foreach (HaveWeaponInfo w in WeaponData)
        {
            if (w.WeaponID == weaponID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定した武器所持情報リストから武器IDを返す
    /// </summary>
    /// <param name="index">インデックス</param>
    public int Weapon_GetHaveWeaponID(int index)
    {
        // Indexes the owned list; the matching count is Weapon_GetWeaponCount. An out-of-range
        // index gives 0.
        if (index < 0 || index >= WeaponData.Count) return 0;
        return WeaponData[index].WeaponID;
    }

    /// <summary>
    /// 武器情報リストをクリア
    /// </summary>
    public void WeaponMst_Delete()
    {
        // Clears only the master list; WeaponAlls keeps its value.
        WeaponMstData.Clear();
    }

    /// <summary>
    /// 武器情報リストに追加
    /// </summary>
    /// <param name="weapon">Weapon.</param>
    protected void WeaponMst_Insert(WeaponInfo weapon)
    {
        WeaponMstData.Add(weapon);
    }

    /// <summary>
    /// 全武器の数を設定
    /// </summary>
    /// <param name="weaponCounts">武器の数</param>
    public void Weapon_SetAllWeaponCount(int weaponCounts)
    {
        // Stored separately and not updated by WeaponMst_Insert, so it can differ from the master
        // list's size.
        WeaponAlls = weaponCounts;
    }

    /// <summary>
    /// 全武器の数を返す
    /// </summary>
    /// <returns>全武器の数</returns>
    public int Weapon_GetAllWeaponCount()
    {
        return WeaponAlls;
    }

    /// <summary>
    /// 指定したIDの武器効果タイプを返す(見つからなかったら既定のランダムを返す)
    /// </summary>
    /// <param name="weaponID"></param>
    /// <returns></returns>
    public int Weapon_isType(int weaponID)
    {
        // First master entry with the ID wins.
        foreach (WeaponInfo w in WeaponMstData)
        {
            if (w.WeaponID == weaponID)
            {
                return w.WeaponType;
            }
        }
        //見つからなかったら既定のランダム
        return 2;
    }

    /// <summary>
    /// 所持武器の数を返す
    /// </summary>
    /// <returns>所持武器の数</returns>
    public int Weapon_GetWeaponCount()
    {
        // This is the size of the owned list; Weapon_GetHaveWeaponID indexes that list, while
        // Weapon_GetWeaponID indexes the master list.
        return WeaponData.Count;
    }

    /// <summary>
    /// 指定した武器IDを返す
    /// </summary>
    /// <returns>武器ID.</returns>
    /// <param name="index">インデックス</param>
    public int Weapon_GetWeaponID(int index)
    {
        // Indexes the master list; an out-of-range index gives 0.
        if (index < 0 || index >= WeaponMstData.Count) return 0;
        return WeaponMstData[index].WeaponID;
    }

    /// <summary>
    /// 指定した武器IDの武器名を返す
    /// </summary>
    /// <returns>The name.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public string Weapon_GetWeaponName(int weaponID)
    {
        foreach (WeaponInfo w in WeaponMstData)
        {
            if (w.WeaponID == weaponID)
            {
                return w.WeaponName;
            }
        }
        // Placeholder name for an ID missing from the master list.
        return "謎の武器";
    }

    /// <summary>
    /// 指定した武器IDのレア度を返す
    /// </summary>
    /// <returns>The rarity.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public int Weapon_GetRarity(int weaponID)
    {
        // Returns 0 for every ID; the master list is not consulted.
        return 0;
    }

    /// <summary>
    /// 指定した武器IDの武器スキルIDを返す
    /// </summary>
    /// <returns>The weapon skill ID.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public int Weapon_GetWeaponSkillID(int weaponID)
    {
        foreach (WeaponInfo w in WeaponMstData)
        {
            if (w.WeaponID == weaponID)
            {
                // A miss returns skill ID 0.
                return w.WeaponSkillID;
            }
        }
        return 0;
    }

    /// <summary>
    /// 指定した武器IDの武器スキル名を返す
    /// </summary>
    /// <returns>The weapon skill name.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public string Weapon_GetWeaponSkillName(int weaponID)
    {
        foreach (WeaponInfo w in WeaponMstData)
        {
            if (w.WeaponID == weaponID)
            {
                // "？？？？" is shown for an ID missing from the master list.
                return w.WeaponSkillName;
            }
        }
        return "？？？？";
    }

    /// <summary>
    /// 指定した武器IDの武器スキルの詳細を返す
    /// </summary>
    /// <returns>The weapon skill detail.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public string Weapon_GetWeaponSkillDetail(int weaponID)
    {
        foreach (WeaponInfo w in WeaponMstData)
        {
            if (w.WeaponID == weaponID)
            {
                // Same "？？？？" fallback for the skill description.
                return w.WeaponSkillDetail;
            }
        }
        return "？？？？";
    }

    /// <summary>
    /// 指定した武器IDの武器画像を返す
    /// </summary>
    /// <returns>The weapon image I.</returns>
    /// <param name="weaponID">Weapon I.</param>
    public int Weapon_GetWeaponImgID(int weaponID)
    {
        foreach (WeaponInfo w in WeaponMstData)
        {
            if (w.WeaponID == weaponID)
            {
                // A miss returns image ID 0.
                return w.WeaponImgID;
            }
        }
        return 0;
    }
    /// <summary>
    /// ショップ武器情報リストをクリア
    /// </summary>
    public void ShopWeapon_Delete()
    {
        // Clears the shop-weapon list only; ShopWeaponAlls keeps its value.
        ShopWeaponData.Clear();
    }

    /// <summary>
    /// ショップ武器情報リストに追加
    /// </summary>
    /// <param name="weapon">Weapon.</param>
    protected void ShopWeapon_Insert(ShopWeaponInfo weapon)
    {
        // Appends with no duplicate check; the product lookups below return the earliest entry.
        ShopWeaponData.Add(weapon);
    }

    /// <summary>
    /// 指定した武器ショップ情報リストからプロダクトIDを返す
    /// </summary>
    /// <param name="index">インデックス</param>
    public int Weapon_GetWeaponProductID(int index)
    {
        // Maps a shop position to a product ID, which the two lookups below turn into a weapon ID
        // and a price. An out-of-range index gives 0.
        if (index < 0 || index >= ShopWeaponData.Count) return 0;
        return ShopWeaponData[index].ProductID;
    }

    /// <summary>
    /// 指定したプロダクトIDの武器を返す
    /// </summary>
    /// <returns>武器ID.</returns>
    /// <param name="ProductID">Product ID.</param>
    public int Weapon_GetShopWeaponID(int ProductID)
    {
        // First entry with the product ID wins; a miss gives weapon ID 0.
        foreach (ShopWeaponInfo w in ShopWeaponData)
        {
            if (w.ProductID == ProductID)
            {
                return w.WeaponID;
            }
        }
        return 0;
    }
    /// <summary>
    /// 指定したプロダクトIDの武器の価格を返す
    /// </summary>
    /// <returns>価格.</returns>
    /// <param name="ProductID">Product ID.</param>
    public int Weapon_GetWeaponPrice(int ProductID)
    {
        // A miss gives a price of 0.
        foreach (ShopWeaponInfo w in ShopWeaponData)
        {
            if (w.ProductID == ProductID)
            {
                return w.Price;
            }
        }
        return 0;
    }

    /// <summary>
    /// ショップ武器の表示数を返す
    /// </summary>
    /// <returns>ショップ武器の全数</returns>
    public int Weapon_GetWeaponShopAllCount()
    {
        // Returns the stored display count, which is set independently of the shop list's size.
        return ShopWeaponAlls;
    }

    /// <summary>
    /// ショップ武器の表示数を設定
    /// </summary>
    /// <param name="count">ショップ武器の全数</param>
    public void Weapon_SetWeaponShopAllCount(int count)
    {
        ShopWeaponAlls = count;
    }


    /// <summary>
	/// 武器ブーストの攻撃力に加算するデータを設定します。
	/// </summary>
    /// <param name="attack">Attack.</param>
    public void BatData_setWeaponAtkDamage(int attack)
    {
        // Written by weapon skill types 2 and 3 and read through BatData_getWeaponAtkDamage; the
        // value stays until it is overwritten.
        m_batData.weapon.atkDamage = attack;
    }

    /// <summary>
	/// バトル中の武器効果で加算される攻撃力を取得します
	/// </summary>
    /// <returns>バトル中の武器効果で加算される攻撃力.</returns>
    public int BatData_getWeaponAtkDamage()
    {
        return m_batData.weapon.atkDamage;
    }

    /// <summary>
    /// 今回選択した武器IDを設定します。
    /// </summary>
    /// <param name="weaponID">今回選択した武器ID.</param>
    public void BatData_setWeaponID(int weaponID)
    {
        // Stored in the per-battle weapon data, separate from the user's equipped m_weaponID.
        m_batData.weapon.weaponID = weaponID;
    }

    /// <summary>
    /// 今回選択された武器IDを参照します。
    /// </summary>
    /// <returns>今回選択された武器ID.</returns>
    public int BatData_getWeaponID()
    {
        return m_batData.weapon.weaponID;
    }

    /// <summary>
    /// 今回選択された武器の選択されている武器スキルの情報を設定します。
    /// </summary>
    public void BatData_setWeaponSkillInfo(SkillInfo weaponSkill)
    {
        // Must be set before ExecWeaponSkill or the skill getters run, because they read its
        // fields directly.
        m_batData.weapon.weaponSkill = weaponSkill;
    }

    /// <summary>
    /// 今回選択された武器の武器スキルのIDを参照します
    /// </summary>
    /// <returns>武器スキルのID</returns>
    public int BatData_getWeaponSkillID()
    {
        // Returns the skill effect ID of the SkillInfo last stored by BatData_setWeaponSkillInfo.
        return m_batData.weapon.weaponSkill.skilleffectid;
    }

    /// <summary>
    /// 武器スキルを実行します
    /// </summary>
    /// <param name="exectype">実行したい武器スキル効果のタイプ(引数はスキルの効果から選択してください</param>
    public void ExecWeaponSkill(int exectype)
    {
        //武器のスキル効果のタイプを参照する
        int weaponEffectType = m_batData.weapon.weaponSkill.effecttype;

        //パラメータ参照
        int param1 = m_batData.weapon.weaponSkill.param1;
        // All five parameters are read up front; each effect case below uses only some of them.
        int param2 = m_batData.weapon.weaponSkill.param2;
        int param3 = m_batData.weapon.weaponSkill.param3;
        int param4 = m_batData.weapon.weaponSkill.param4;
        int param5 = m_batData.weapon.weaponSkill.param5;

        //----------------------------------------------------------

        MyDebug.UNUSED_VARIABLE(param1);
        MyDebug.UNUSED_VARIABLE(param2);
        MyDebug.UNUSED_VARIABLE(param3);
        MyDebug.UNUSED_VARIABLE(param4);
        MyDebug.UNUSED_VARIABLE(param5);

        // Example: calling ExecWeaponSkill(2) while the skill's type is 4 returns here with no
        // effect.
        if (weaponEffectType != exectype)
        {
            //設定されている武器スキルのタイプと違う場合は実行しない
            return;
        }



        // Types 5 and 6 fall through with no action; type 5's effect comes from
        // ExecWeaponSkill_HPMaxPlas.
        switch (weaponEffectType)
        {
            case 1: //type 1 次のバトルの間プレイヤー全員の攻撃力を増加させる。効果：param1 属性（0:無効）　param2 属性（0:無効）　param3   増加量％の指定（0%〜）
                Debug.LogWarning("武器スキル [type 1] 評価   属性１[" + param1 + "]  属性２[" + param2 + "]");

                //一人ずつ攻撃力を増加
                for (int i = 0; i < m_batData.deckcard.Length; i++)
                {
                    // Works on the card's current damage value, so it must run after damage has
                    // been computed for this attack.
                    float dam = m_batData.deckcard[i].damage;
                    //チェックしたい属性
                    int chkAttr1 = param1;
                    int chkAttr2 = param2;

                    // param3 is a percentage used as a multiplier, not an increment: 150 makes
                    // damage 1.5 times, 50 halves it.
                    float num = param3;

                    // Example: damage 500 with param3 150 gives 750; the cast later truncates, so
                    // 333 with 150 gives 499.
                    dam = dam * (num / 100.0f);


                    int attr = Card_getAttribute(m_batData.deckcard[i].cardid);

                    // An attribute of 0 in param1 matches every card, whatever its attribute.
                    if (chkAttr1 == attr || chkAttr1 == 0)
                    {
                        Debug.Log("属性強化  damage[" + m_batData.deckcard[i].damage + "]  newDamage[" + (int)dam + "]");

                        m_batData.deckcard[i].damage = (int)dam;
                    }
                    // dam is computed once from the original damage, so a card matching both
                    // attribute checks is still scaled only once.
                    if (chkAttr2 == attr)
                    {
                        Debug.Log("属性強化  damage[" + m_batData.deckcard[i].damage + "]  newDamage[" + (int)dam + "]");

                        m_batData.deckcard[i].damage = (int)dam;
                    }
                }
                //メソッドで各効果音を入れる
                BattleSystem.BattleEffectTask.ExecSkillEffect();

                break;


            // Reads the enemy-turn counter kept for the weapon skill, not the battle's general
            // turn count.
            case 2: //param1ターンごとにプレイヤー全員の攻撃力をアップ（助っ人武器スキルと共用）
                float weaponAtk = 0.0f;
                //敵ターン数
                int turn = m_batData.weapon.weaponSkillTurn;

                Debug.LogWarning("武器スキル [type 2] 評価 : [turn " + turn + "][param1 " + param1 + "]");


                // Fires on every param1-th turn after turn 0. param1 must be non-zero, since with
                // a positive turn the modulo throws DivideByZeroException.
                if (turn > 0 && turn % param1 == 0)
                {
                    //カード数分回す
                    for (int i = 0; i < m_batData.deckcard.Length; i++)
                    {
                        // Sums the cards' base atk values, not their damage values.
                        weaponAtk += m_batData.deckcard[i].atk;
                    }

                    // Example: atk values 100, 200 and 300 sum to 600; param2 50 gives 300 extra
                    // attack.
                    weaponAtk *= param2 / 100.0f;

                    // Replaces any earlier value rather than adding to it.
                    BatData_setWeaponAtkDamage((int)weaponAtk);
                    //メソッドで各効果音を入れる
                    BattleSystem.BattleEffectTask.ExecSkillEffect();

                    //攻撃力アップ実行済フラグもON
                    Doc.isExecAtkSupSkill = true;
                }
                break;

            case 3: // ターン数に応じてユーザーのHPの割合ダメージを与える。（自分を回復するは助っ人スキルとの兼ね合いでなし）（param1 何ターン毎に効果発動）（param2):割合（20%←20を入れる）(param3):固定威力

                Debug.LogWarning("武器スキル [type 3] 評価");

                // Uses the battle's turnCount, unlike type 2; a param1 of 0 with a positive turn
                // count throws DivideByZeroException.
                if (m_batData.turnCount > 0 && m_batData.turnCount % param1 == 0)
                {
                    float hp = BatData_getPlayerHP();

                    float wariai = param2 / 100.0f;

                    int power = param3;

                    // Example: player HP 1000 with param2 20 gives 200.
                    hp *= wariai;

                    // The player's HP is replaced by that fraction of itself, e.g. it goes from
                    // 1000 to 200.
                    BatData_setPlayerHP((int)hp);

                    //追加ダメージも攻撃力アップスキルの名を借りる
                    BatData_setWeaponAtkDamage(power);

                    //メソッドで各効果音を入れる
                    BattleSystem.BattleEffectTask.ExecSkillEffect();
                }
                break;

            case 4: //連鎖数に応じて属性攻撃力アップ（param1 連鎖数）(param2):％アップ
                Debug.LogWarning("武器スキル [type 4] 評価");

                // param1 is the minimum chain count; param2 is a percentage multiplier like param3
                // in type 1.
                int tmp = param1;
                float skill = param2 / 100.0f;

                int chain = Doc.BatData_getChainCount();

                // Fires when the chain is at or above the threshold; the effect call after this
                // block runs whenever the type matches, even when the chain is too short.
                if (chain >= tmp)
                {
                    for (int i = 0; i < m_batData.deckcard.Length; i++)
                    {
                        float dam = m_batData.deckcard[i].damage;

                        //計算前のダメージが０は技と思われる
                        if (dam > 0)
                        {
                            // Entries with zero damage are skipped, so they keep 0 instead of
                            // being scaled.
                            dam *= skill;

                            Debug.Log("連鎖強化  damage[" + m_batData.deckcard[i].damage + "]  newDamage[" + (int)dam + "]");

                            // Truncated to int: damage 333 with param2 150 becomes 499.
                            m_batData.deckcard[i].damage = (int)dam;
                        }
                    }
                }
                //メソッドで各効果音を入れる
                BattleSystem.BattleEffectTask.ExecSkillEffect();
                break;

            // Nothing happens here; the HP bonus is read through ExecWeaponSkill_HPMaxPlas when
            // the party's maximum HP is built.
            case 5: //パーティーの最大HPを増加させる。（ExecWeaponSkill_HPMaxPlasで処理）
                break;
            case 6:
                break;

        }


    }
    /// <summary>
    /// 武器スキル（最大HP増加）を実行します（最大HPの増加値を返します）
    /// </summary>
    /// <returns>増加値（増加値がない場合は０）</returns>
    public int ExecWeaponSkill_HPMaxPlas()
    {
        //武器のスキル効果のタイプを参照する
        int weaponEffectType = m_batData.weapon.weaponSkill.effecttype;

        //パラメータ参照
        int param1 = m_batData.weapon.weaponSkill.param1;

        // Logs before the type check, so it logs for weapons of every skill type.
        Debug.LogWarning("武器スキル [type 5] 評価  追加HP[" + param1 + "]");

        // Only a type-5 skill contributes; any other type adds 0 to maximum HP.
        if (weaponEffectType != 5)
        {
            //設定されている武器スキルのタイプと違う場合は実行しない
            return 0;
        }
        // param1 is the flat amount added to maximum HP, e.g. 500 adds 500.
        return param1;
    }
}
