/*
 * Bridges the local SQLite tables and the in-memory game state that the GameDocument base class
 * holds. It fills that state for battles, cards, decks, friends, mail, gacha, quests, buffs, shop
 * items, the user, support users and weapons, and writes a suspended battle back. Each *_Update
 * method reads rows through a table singleton's GetDataAll or FindFromPrimaryKey and pushes values
 * through base-class setters. BatData_Update runs a fixed chain of battle steps after beginUpdate
 * caches the skill and card info tables and resets the validity flag that BatData_isValid reports.
 * PlayerDeck_Update caches the master card and skill lists that the Card_ getters, the GetMst
 * finders, mail and SupUser_Update search, so those return empty results until it has run. The
 * gacha image downloads run as chained coroutines on GmMain and report through one shared result
 * field.
 */
using WelteNix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using User.SQLiteModule;
using User.SQLiteModule.BtlDB;
using User.SQLiteModule.MstDB;
using User.SQLiteModule.UserDB;
using User.Utillity;


/// <summary>
/// Concrete document over the SQLite tables. The array fields are caches that the update methods
/// refill, and several of them stay null until their loader has run.
/// </summary>
class GameDocument_sv : GameDocument
{

    /// <summary>
    /// Battle-time caches filled by beginUpdate. The _find helpers loop over these arrays directly,
    /// so beginUpdate has to load them before any helper is called.
    /// </summary>
    btl_tbl_angel_info_data[] angelInfo;
    btl_tbl_card_info_data[] cardInfo;
    mst_leader_skill_data[] leaderSkill;
    mst_support_skill_data[] skill;
    mst_leader_skill_effect_data[] leaderSkillEff;
    mst_suport_skill_effect_data[] skillEff;

    /// <summary>
    /// Outcome of the last BatData_Update. A bool field starts false, so the flag reads invalid
    /// until beginUpdate has run at least once.
    /// </summary>
    bool isValidData;
    /// <summary>
    /// Master and user lists cached by PlayerDeck_Update. The Card_ getters, GetMstCard,
    /// GetMstLeaderSkill, GetMstSupSkill and the _mst finders scan them linearly, first match wins.
    /// </summary>
    mst_card_data[] CardDataList;
    user_card_collection_data[] CardCollection;
    mst_leader_skill_data[] LSkillDt;
    mst_support_skill_data[] SupSkillDt;
    user_card_new_result_data[] NewResultDTAll;
    /// <summary>
    /// Shop price tables that live only during ShopItem_Update. They are set back to null at its
    /// end, so the __GetShopItem lookups find nothing outside that call.
    /// </summary>
    mst_shopitem_android_data[] ShopAndroidDt;
    mst_shopitem_ios_data[] ShopIOSDt;
    mst_shopitem_data[] ShopDt;


    public GameDocument_sv() : base()
    {

    }


    /// <summary>
    /// Overrides the base hook with an empty body, so calling it on this document removes nothing.
    /// </summary>
    public override void UserDataDelete()
    {
    }


    #region バトルデータ更新

    /// <summary>
    /// Logs which table failed and clears the validity flag. The remaining update steps still run.
    /// </summary>
    void notifyInvalid_BattleData(string tableName)
    {
        Debug.LogError("一時中断バトルデータに不整合がありました [table " + tableName + "]");
        this.isValidData = false;
    }

    /// <summary>
    /// Called only from beginUpdate. Resetting here means each BatData_Update judges validity
    /// afresh instead of keeping a failure from an earlier run.
    /// </summary>
    void beginValidation_BattleData()
    {
        this.isValidData = true;
    }

    /// <summary>
    /// Reports the flag that the last BatData_Update left. Before any update it returns false.
    /// </summary>
    public override bool BatData_isValid()
    {
        return this.isValidData;
    }


    /// <summary>
    /// First step of BatData_Update. It resets validity, loads six tables into the cache fields and
    /// flags only the angel and card info tables when they are null or empty.
    /// </summary>
    void beginUpdate()
    {

        // Marks the start of each restore in the log, before any table is read.
        Debug.LogWarning("BatData_Update START");



        // Validity is reset to true here, and any later check in this update can only turn it
        // false. Callers read the final state through BatData_isValid.
        beginValidation_BattleData();

        // These arrays back the _find helpers. This step must run before any update that uses
        // them.
        angelInfo = btl_tbl_angel_info_table.Instance().GetDataAll();
        // The leader and support skill arrays loaded here back _findLskillData and _findSkillData
        // in battleCardField_Update.
        cardInfo = btl_tbl_card_info_table.Instance().GetDataAll();
        leaderSkill = mst_leader_skill_table.Instance().GetDataAll();
        skill = mst_support_skill_table.Instance().GetDataAll();
        leaderSkillEff = mst_leader_skill_effect_table.Instance().GetDataAll();
        skillEff = mst_suport_skill_effect_table.Instance().GetDataAll();

        // Null and empty are tested separately, and both report the same table name. The four
        // skill arrays get no such check here.
        if (angelInfo == null){
            notifyInvalid_BattleData("btl_tbl_angel_info_data");
        }

        if (cardInfo == null){
            notifyInvalid_BattleData("btl_tbl_card_info_data");
        }

        if (angelInfo != null && angelInfo.Length <= 0){
            notifyInvalid_BattleData("btl_tbl_angel_info_data");
        }

        if (cardInfo != null && cardInfo.Length <= 0){
            notifyInvalid_BattleData("btl_tbl_card_info_data");
        }
    }


    /// <summary>
    /// Returns the first cached angel row with this serial, or null. It reads angelInfo.Length
    /// directly, so angelInfo must already be loaded.
    /// </summary>
    btl_tbl_angel_info_data _findAngelInfoData(int AngelIDSerial)
    {
        for (int i = 0; i < angelInfo.Length; i++){
            if (angelInfo[i].AngelIDSerial != AngelIDSerial){
                continue;
            }
            return angelInfo[i];
        }
        return null;
    }


    /// <summary>
    /// Returns the first cached leader skill row with this id, or null. battleCardField_Update uses
    /// it to resolve a card's leader skill.
    /// </summary>
    mst_leader_skill_data _findLskillData(int leaderSkillID)
    {
        for (int i = 0; i < leaderSkill.Length; i++)
        {
            if (leaderSkill[i].LeaderSkillID != leaderSkillID)
            {
                continue;
            }
            return leaderSkill[i];
        }

        return null; 
    }

    /// <summary>
    /// Returns the first cached leader skill effect row with this effect id, or null.
    /// </summary>
    mst_leader_skill_effect_data _findLskillEffData(int leaderSkillEffID)
    {
        for (int i = 0; i < leaderSkillEff.Length; i++)
        {
            if (leaderSkillEff[i].LeaderSkillEffectID != leaderSkillEffID)
            {
                continue;
            }
            return leaderSkillEff[i];
        }

        return null;
    }

    /// <summary>
    /// Returns the first cached support skill row with this id, or null. It is matched on
    /// SuportSkillID, spelled as the table spells it.
    /// </summary>
    mst_support_skill_data _findSkillData(int skillID)
    {
        for (int i = 0; i < skill.Length; i++)
        {
            if (skill[i].SuportSkillID != skillID)
            {
                continue;
            }
            return skill[i];
        }

        return null;
    }

    /// <summary>
    /// Returns the first cached support skill effect row with this effect id, or null.
    /// </summary>
    mst_suport_skill_effect_data _findSkillEffData(int skillEffID)
    {
        for (int i = 0; i < skillEff.Length; i++)
        {
            if (skillEff[i].SuportSkillEffectID != skillEffID)
            {
                continue;
            }
            return skillEff[i];
        }

        return null;
    }    

    /// <summary>
    /// Returns the first cached card info row whose CardSerial matches, or null.
    /// </summary>
    btl_tbl_card_info_data _findCardInfo(int serial)
    {
        for (int i = 0; i < cardInfo.Length; i++)
        {
            if (cardInfo[i].CardSerial != serial)
            {
                continue;
            }
            return cardInfo[i];
        }
        return null;
    }



    /// <summary>
    /// Restores player totals, ten drop-card slots, HP, battle progress and continue count from the
    /// single battle row with key 1. BatData_Save writes to that same row.
    /// </summary>
    void battleData_Update()
    {
        // Key 1 is the only battle row read. It is the same key BatData_Save updates.
        btl_battle_data battleData = btl_battle_table.Instance().FindFromPrimaryKey(1);

        // A missing battle row only marks the data invalid. No battle values are restored from it.
        if (battleData == null) {
            notifyInvalid_BattleData("btl_battle_data");
        }

        if (battleData != null){

            int hp = battleData.playerHP;

            //コア数が復帰後MAX_HP付与なのでバトル前HPを現在MAX HPとして扱う。
            if (battleData.CoreCnt > getCore()) {
                // CoreCnt here is the core count saved with the battle, and getCore is the count
                // now held. For example, saved 3 against current 2 restores playerHPMax instead of
                // the saved playerHP.
                hp = battleData.playerHPMax;
                Debug.Log("battleData.CoreCnt = " + battleData.CoreCnt + " , CoreSv = " + getCore());
            }


            // Coin, exp and turn count are copied as saved, with no range checks.
            BatData_setCoinNum(battleData.getCoinNum);
            BatData_setExp(battleData.getExp);
            BatData_setTurnCount(battleData.turnCount);

            // Drop slots are numbered 1 to 10 on both sides, matching BatData_getDropCard(1) to
            // BatData_getDropCard(10) in BatData_Save.
            BatData_setDropCard(1, battleData.getCard_1);
            BatData_setDropCard(2, battleData.getCard_2);
            BatData_setDropCard(3, battleData.getCard_3);
            BatData_setDropCard(4, battleData.getCard_4);
            BatData_setDropCard(5, battleData.getCard_5);
            BatData_setDropCard(6, battleData.getCard_6);
            BatData_setDropCard(7, battleData.getCard_7);
            BatData_setDropCard(8, battleData.getCard_8);
            BatData_setDropCard(9, battleData.getCard_9);
            BatData_setDropCard(10, battleData.getCard_10);

            // The maximum is set before the current HP, and hp may already equal the maximum
            // because of the core check above.
            BatData_setPlayerHPMax(battleData.playerHPMax);
            BatData_setPlayerHP(hp);
            BatData_setAdvBattle(battleData.progBtlCnt);
            BatData_setPlayerContinue(battleData.playerContinue);


            // The flag is a fixed true, so every restore logs the raw row, including the saved
            // playerHP even when full HP was restored.
            bool btlDataDump = true;

            if (btlDataDump) {

                Debug.LogWarning("--dump");
                Debug.LogWarning("CoinNum=" + battleData.getCoinNum);
                Debug.LogWarning("Exp=" + battleData.getExp);
                Debug.LogWarning("Turn=" + battleData.turnCount);
                Debug.LogWarning("Card 1=" + battleData.getCard_1);
                Debug.LogWarning("Card 2=" + battleData.getCard_2);
                Debug.LogWarning("Card 3=" + battleData.getCard_3);
                Debug.LogWarning("Card 4=" + battleData.getCard_4);
                Debug.LogWarning("Card 5=" + battleData.getCard_5);
                Debug.LogWarning("Card 6=" + battleData.getCard_6);
                Debug.LogWarning("Card 7=" + battleData.getCard_7);
                Debug.LogWarning("Card 8=" + battleData.getCard_8);
                Debug.LogWarning("Card 9=" + battleData.getCard_9);
                Debug.LogWarning("Card10=" + battleData.getCard_10);
                Debug.LogWarning("HPMax=" + battleData.playerHPMax);
                Debug.LogWarning("HP=" + battleData.playerHP);
                Debug.LogWarning("progBtlCnt=" + battleData.progBtlCnt);
                Debug.LogWarning("playerContinue=" + battleData.playerContinue);
            }
        }
    }

    /// <summary>
    /// Adds one BattleMissionInfo per mission row and sets the current quest, child quest and quest
    /// type from those rows.
    /// </summary>
    void battleMissionInfo_Update()
    {
        // The mission rows are read straight from the table rather than from a cache filled by
        // beginUpdate.
        btl_mission_info_data[] missionInfo = btl_mission_info_table.Instance().GetDataAll();

        // A null mission table returns early. An empty one is flagged but still falls through to
        // an empty loop.
        if (missionInfo == null){
            notifyInvalid_BattleData("btl_mission_info_data");
            return;
        }

        if (missionInfo.Length <= 0){
            notifyInvalid_BattleData("btl_mission_info_data");
        }

        for (int i = 0; i < missionInfo.Length; i++){

            // A new info object is made per row, so each added mission is independent of the next
            // iteration.
            BattleMissionInfo info = new BattleMissionInfo();

            info.titleID = missionInfo[i].questID;
            info.titleName = missionInfo[i].questName;
            info.missionType = missionInfo[i].missionType;
            info.missionNo = missionInfo[i].missionID;
            info.missionName = missionInfo[i].missionName;
            info.friendCard = missionInfo[i].friendCard;
            info.expRate = missionInfo[i].expRate;
            info.coinRate = missionInfo[i].coinRate;
            info.battleCount = missionInfo[i].battleCount;

            // Missions are added in table order, and nothing here clears earlier entries first.
            BatData_addMission(info);


            // The quest, child quest and quest type are set on every row, so with several rows the
            // last row's values remain.
            BatData_setQuestID(info.titleID);
            BatData_setChildQuestID(info.missionNo);
            // missionType is cast straight to QuestType, so the stored integers have to match the
            // enum's values.
            BatData_setQuestType((QuestType)info.missionType);
        }
    }



    /// <summary>
    /// Restores enemy count, battle count and each enemy's stats. Per-enemy values are keyed by
    /// enemy serial, and the stats come from the angel info row with that serial.
    /// </summary>
    void battleEnemy_Update()
    {

        // Enemy rows are read from the table on every restore. battleBG_Update and BatData_Save
        // read the same table again.
        btl_mission_enemy_info_data[] enemies = btl_mission_enemy_info_table.Instance().GetDataAll();

        if (enemies == null) {
            notifyInvalid_BattleData("btl_mission_enemy_info_data");            
        }


        if (enemies != null)
        {

            if (enemies.Length <= 0) {
                notifyInvalid_BattleData("btl_mission_enemy_info_data");
            }


            // The count is set even when it is zero. An empty table has also been flagged invalid
            // above.
            int enemyCount = enemies.Length;

            // The enemy count is set from the row count before any per-enemy value is stored.
            BatData_setEnemyCount(enemyCount);

            if (enemies.Length > 0) {

                // The battle count comes from the last enemy row.
                int i = enemies.Length - 1;
                btl_mission_enemy_info_data tai = enemies[i];
                BatData_setBattleCount(tai.BattleCount);
            }


            // Index i is the row position, but only the serial is stored by index. Every other
            // per-enemy value is keyed by the serial itself.
            for (int i = 0; i < enemyCount; i++){
                
                btl_mission_enemy_info_data row = enemies[i];

                int enemyID_serial = row.EnemyIDSerial;
                int enemyid = row.EnemyID;
                int battlecnt = row.BattleCount;
                int dropCardID = row.EnemyDropCardID;
                int enemyNo = row.EnemyNo;
                int enemyDropCoin = row.EnemyDropCoin;
                // The type starts as Angel and changes only when an angel row with AngelFlag 0 is
                // found.
                EnemyType enemyType = EnemyType.Angel;

                //これはアクセスしないので先にセットしておく
                BatData_setEnemyID_serial(i, enemyID_serial);
                // These are stored before the angel lookup, so every enemy row keeps its id,
                // battle count and drops even without angel info.
                BatData_setEnemyID(enemyID_serial, enemyid);
                BatData_setEnemyBattleCount(enemyID_serial, battlecnt);
                BatData_setEnemyDropCardID(enemyID_serial, dropCardID);
                BatData_setEnemyDropCoin(enemyID_serial, enemyDropCoin);


                // Rows whose serial has no angel info keep only the id, battle count and drop
                // values. They also keep EnemyType.Angel for the dump below.
                btl_tbl_angel_info_data angel = btl_tbl_angel_info_table.Instance().FindFromPrimaryKey(enemyID_serial);

                if (angel != null){

                    //順序依存のデータ制限
                    //アンチエンゼルのエネミーNoが0で、普通のエンゼルが1なのでひっかからない
                    BatData_setEnemyNo(enemyID_serial, enemyNo);

					// Attribute and defense are copied for both angel and field types.
					BatData_setEnemyAttr(enemyID_serial, angel.Attr);

                    BatData_setEnemyDefense(enemyID_serial, angel.DefensePoint);

                    //フィールドか、エンゼルか？
                    if (angel.AngelFlag == 0) {
                        // AngelFlag 0 selects ATField and 1 selects Angel. Any other value leaves
                        // the Angel default, so such rows take the angel branch.
                        enemyType = EnemyType.ATField;                        
                    }
                    if (angel.AngelFlag == 1) {
                        enemyType = EnemyType.Angel;        
                    }

                    // The two branches share HP, attack, image and type. They differ in how the
                    // current turn is chosen and in whether a MaxTurn of 0 is accepted.
                    switch (enemyType) {

                        case EnemyType.Angel:

                            // Angels restore their saved current turn unchanged, and the turn
                            // default is MaxTurn.
                            BatData_setEnemyHPMax(enemyID_serial, angel.MaxHp);
                            BatData_setEnemyHP(enemyID_serial, angel.Hp);
                            BatData_setEnemyAtk(enemyID_serial, angel.AttackPoint);
                            BatData_setEnemyTurn(enemyID_serial, angel.Turn);
                            BatData_setEnemyTurnDefault(enemyID_serial, angel.MaxTurn);
                            BatData_setEnemyImageID(enemyID_serial, angel.ImageID);
                            BatData_setEnemyType(enemyID_serial, enemyType);

                            if (angel.MaxHp <= 0) {
                                notifyInvalid_BattleData("MaxHPおかしい");
                            }

                            // For angels, a MaxTurn of 0 is accepted. For fields below, it is
                            // flagged invalid.
                            if (angel.MaxTurn < 0) {
                                notifyInvalid_BattleData("MaxTurnおかしい");
                            }

                            break;

                        case EnemyType.ATField:

                            // Fields restore HP and attack the same way as angels. Their current
                            // turn is rerolled below rather than taken from the save when MaxTurn
                            // exceeds 1.
                            BatData_setEnemyHPMax(enemyID_serial, angel.MaxHp);
                            BatData_setEnemyHP(enemyID_serial, angel.Hp);
                            BatData_setEnemyAtk(enemyID_serial, angel.AttackPoint);

                            //AEの場合はターン記録にランダムを足していれる。
                            int erand = 1;
                            if (angel.MaxTurn > 1) {
                                // The integer overload of Random.Range excludes its upper bound,
                                // so the result runs from 1 to MaxTurn inclusive. For example,
                                // MaxTurn 4 gives a turn from 1 to 4. A MaxTurn of 1 or less keeps
                                // the saved turn.
                                erand = UnityEngine.Random.Range(1, angel.MaxTurn + 1);
                                BatData_setEnemyTurn(enemyID_serial, erand);
                            } else {             
                                BatData_setEnemyTurn(enemyID_serial, angel.Turn);
                            }

                            // Logged as an error on every field restore, showing the saved turn,
                            // MaxTurn and the rolled value. erand stays 1 when no roll happened.
                            Debug.LogError("BatData_setEnemyTurn: " + angel.Turn + " max: " + angel.MaxTurn + ":" + erand);

                            // The turn default keeps MaxTurn even when the current turn was
                            // rolled. For example, with MaxTurn 4 and a roll of 2, the turn is 2
                            // and the default is 4.
                            BatData_setEnemyTurnDefault(enemyID_serial, angel.MaxTurn);
                            BatData_setEnemyImageID(enemyID_serial, angel.ImageID);
                            BatData_setEnemyType(enemyID_serial, enemyType);

                            if (angel.MaxHp <= 0) {
                                notifyInvalid_BattleData("MaxHPおかしい");
                            }

                            if (angel.MaxTurn <= 0) {
                                notifyInvalid_BattleData("MaxTurnおかしい");
                            }

                            break;
                    }
                }


                // A fixed true flag, so every enemy row is dumped after its values are stored.
                bool dumpEnemyInfo = true;

                if (dumpEnemyInfo) {

                    string str = string.Empty;
                    str += "----\n";

                    str += "[serial " + enemyID_serial + "]\n";
                    str += "[AngelID " + enemyid + "]\n";
                    str += "[battlecnt " + battlecnt + "]\n";
                    str += "[dropCardID " + dropCardID + "]\n";
                    str += "[E_Type  " + enemyType + "]\n";
                    // Shows 0 when no angel row exists. E_Type then shows the Angel default.
                    str += "[AngelFlag  " + (angel != null ? angel.AngelFlag : 0) + "]\n";

                    // These values are read back through the base-class getters, so the dump shows
                    // what was actually stored for this serial.
                    str += "[HPMax " + BatData_getEnemyHPMax(enemyID_serial) + "]\n";
                    str += "[HP " + BatData_getEnemyHP(enemyID_serial) + "]\n";
                    str += "[Atk " + BatData_getEnemyAtk(enemyID_serial) + "]\n";
                    str += "[Turn " + BatData_getEnemyTurn(enemyID_serial) + "]\n";
                    str += "[TurnDefault " + BatData_getEnemyTurn(enemyID_serial) + "]\n";
                    str += "[Defense " + BatData_getEnemyDefense(enemyID_serial) + "]\n";
                    str += "----\n";

                    Debug.LogWarning(str);
                }
            }
        }



    }

    /// <summary>
    /// Restores the six card slots from the card field table. When that table is missing, empty or
    /// holds at most one complete row, it rebuilds the table from card info first, then reads skill
    /// and stat data for each slot.
    /// </summary>
    void battleCardField_Update()
    {
        // The field table may be rewritten below, so cardfields is reassigned after each repair.
        btl_card_field_data[] cardfields = btl_card_field_table.Instance().GetDataAll();

        //配置が取得失敗したらTBLカードより修復
        if (cardfields == null) {
            Debug.LogWarning("battle_card_field == null  修復します");
            // After repair, the field table is read again because RestoreTblCard writes new rows
            // into it.
            RestoreTblCard();
            cardfields = btl_card_field_table.Instance().GetDataAll();
        }

        // An empty table gets the same repair as a null one. A failed repair can leave it null,
        // which the loops below tolerate.
        if (cardfields != null) {
            if (cardfields.Length <= 0) {
                Debug.LogWarning("battle_card_field.Length <= 0  修復します");
                RestoreTblCard();
                cardfields = btl_card_field_table.Instance().GetDataAll();
            }
        }

        //ヌルがなければ終了
        //どこも復帰させていないので、カードIDもシリアルもどちらかが 0のものを カウントする。
        int validCardCount = 0;
        // This counts rows whose card id and serial are both nonzero. Rows with either value at 0
        // are skipped.
        for (int i = 0; cardfields != null && i < cardfields.Length; i++) {

            if (cardfields[i].cardid == 0) {
                continue;
            }
            if (cardfields[i].cardid_serial == 0) {
                continue;
            }

            validCardCount++;
        }

        //Nullが存在していたら場修復する
        if (validCardCount <= 1) {
            // Repair also runs when at most one row has both ids set. For example, one valid card
            // among six rows gives a count of 1 and triggers it.
            Debug.LogWarning("ValidCardCount = " + validCardCount + "修復します");
            RestoreTblCard();
            cardfields = btl_card_field_table.Instance().GetDataAll();
        }

        // The slot index is the row position in the possibly rebuilt table, not the column value
        // stored in the row.
        for (int i = 0; cardfields != null && i < cardfields.Length; i++) {

            //カードのIDとシリアル
            int cardid = cardfields[i].cardid;
            int cardid_serial = cardfields[i].cardid_serial;

            // Id and serial are stored for every slot before the card info lookup, including zero
            // rows.
            BatData_setCardID(i, cardid);
            BatData_setCardID_serial(i, cardid_serial);

            // Card info is looked up by serial. Slots without a row keep only their id and serial.
            btl_tbl_card_info_data cardInfo = btl_tbl_card_info_table.Instance().FindFromPrimaryKey(cardid_serial);

            if (cardInfo != null) {


                //リーダースキル
                //サポートスキル
                mst_leader_skill_data mstLDataLskill = _findLskillData(cardInfo.LeaderSkillID);
                mst_support_skill_data mstSDataLskill = _findSkillData(cardInfo.SupportSkillID);

                // Both SkillInfo objects are stored even when their master rows are missing. They
                // then carry only their default values.
                SkillInfo LskillInfo = new SkillInfo();
                SkillInfo SskillInfo = new SkillInfo();

                // A missing leader skill leaves LskillInfo empty, but it is still stored for card
                // types 1 and 2.
                if (mstLDataLskill != null){

                    LskillInfo.skillid = mstLDataLskill.LeaderSkillID;
                    // Only effect slot 1 of each skill is used. The effect row is then read by
                    // primary key from the table rather than from the cached effect array.
                    LskillInfo.skilleffectid = mstLDataLskill.LeaderSkillEffectID1;

                    mst_leader_skill_effect_data eff = mst_leader_skill_effect_table.Instance().FindFromPrimaryKey(LskillInfo.skilleffectid);

                    if (eff != null){

                        LskillInfo.effecttype = eff.EffectType;
                        LskillInfo.param1 = eff.Param1;
                        LskillInfo.param2 = eff.Param2;
                        LskillInfo.param3 = eff.Param3;
                        LskillInfo.param4 = eff.Param4;
                        LskillInfo.param5 = eff.Param5;                        
                    }
                }

                // The support skill default turn is set only when the master support skill row
                // exists.
                if (mstSDataLskill != null){

                    SskillInfo.skillid = mstSDataLskill.SuportSkillID;
                    SskillInfo.skilleffectid = mstSDataLskill.SuportSkillEffectID1;

                    mst_suport_skill_effect_data eff = mst_suport_skill_effect_table.Instance().FindFromPrimaryKey(SskillInfo.skilleffectid);

                    if (eff != null){

                        SskillInfo.effecttype = eff.EffectType;
                        SskillInfo.param1 = eff.Param1;
                        SskillInfo.param2 = eff.Param2;
                        SskillInfo.param3 = eff.Param3;
                        SskillInfo.param4 = eff.Param4;
                        SskillInfo.param5 = eff.Param5;                        
                    }

                    // The default skill turn shortens by one for each skill level above 1. For
                    // example, SuportSkillTurn 10 at SkillLv 3 gives 10 - (3 - 1) = 8.
                    BatData_setSkillDefaultTurn(i, mstSDataLskill.SuportSkillTurn - (cardInfo.SkillLv - 1));
                }

                //スキルをセットする
                if (cardInfo.CardType == 1){
                    // Types 1 and 2 both take the leader skill. Any other type skips
                    // BatData_setLSkillInfo.
                    BatData_setLSkillInfo(i, LskillInfo);
                }
                if (cardInfo.CardType == 2){
                    BatData_setLSkillInfo(i, LskillInfo);
                }

                // Support skill info is stored for every card type that has a card info row.
                BatData_setSkillInfo(i, SskillInfo);

                BatData_setCardType(i, cardInfo.CardType);
                // The remaining skill turn comes from the card info row, which BatData_Save
                // updates from memory before saving.
                BatData_setSkillTurn(i, cardInfo.turn);
                BatData_setCardAtk(i, cardInfo.Attackpoint);
                BatData_setCardRecover(i, cardInfo.Recovery);
            }
        }

    }


    /// <summary>
    /// Builds the background list from enemy rows in table order. A null table returns without
    /// marking the data invalid, unlike battleEnemy_Update.
    /// </summary>
    void battleBG_Update()
    {
        btl_mission_enemy_info_data[] eninfo = btl_mission_enemy_info_table.Instance().GetDataAll();
        if (eninfo == null) {
            return;
        }

        int bg_id_index = 0;

        // Each row's serial is looked up in the angel table by primary key, not in the angelInfo
        // cache.
        foreach (btl_mission_enemy_info_data row in eninfo) 
        {
            int battlecntvalue = row.BattleCount;
            int AngelID_serial = row.EnemyIDSerial;
            btl_tbl_angel_info_data angel = btl_tbl_angel_info_table.Instance().FindFromPrimaryKey(AngelID_serial);

            // For example, three enemies where only the first and third have angel rows fill
            // background slots 0 and 1.
            if (angel != null) 
            {
                // The background index only advances when an angel row is found, so background
                // slots stay contiguous even when some enemies lack angel info.
                BatData_setBGBattleCount(bg_id_index, battlecntvalue);
                BatData_setBGID(bg_id_index, angel.BackgroundID);
                bg_id_index++;
            }
        }
    }



    /// <summary>
    /// Loads the drop-card candidate lists, five card ids per row, each tagged with its battle
    /// count.
    /// </summary>
    void battleDropCard_Update()
    {

        btl_mission_card_info_data[] dropInfo = btl_mission_card_info_table.Instance().GetDataAll();

        // A null table marks the data invalid and returns. An empty table also marks it invalid,
        // but the loop then simply does nothing.
        if (dropInfo == null){
            notifyInvalid_BattleData("btl_mission_card_info_data");
            return;
        }

        if (dropInfo.Length <= 0){
            notifyInvalid_BattleData("btl_mission_card_info_data");
        }

        for (int i = 0; i < dropInfo.Length; i++){

            BattleGetCardList info = new BattleGetCardList();

            info.battlecount = dropInfo[i].BattleCount;
            info.cardid_1 = dropInfo[i].CardID1;
            info.cardid_2 = dropInfo[i].CardID2;
            info.cardid_3 = dropInfo[i].CardID3;
            info.cardid_4 = dropInfo[i].CardID4;
            info.cardid_5 = dropInfo[i].CardID5;

            // Lists are stored by row index. BatData_Save reloads them from the same table the
            // same way.
            BatData_setEnemyDropCardList(i, info);
        }
    }


    /// <summary>
    /// Places every saved block on the puzzle grid. A null table logs, calls Debug.Break, which
    /// pauses play in the editor, and returns without marking the data invalid.
    /// </summary>
    void battlePuzzleField_Update()
    {
        btl_puzzle_field_data[] block = btl_puzzle_field_table.Instance().GetDataAll();

        if (block == null) {
            Debug.LogWarning("btl_puzzle_field_data is Null");
            Debug.Break();
            return;
        }

        // An empty table places nothing and is not flagged.
        for (int i = 0; i < block.Length; i++) {

            int col = block[i].column;
            int row = block[i].row;
            int kind = block[i].blockKind;

            // Blocks are placed by column and row. Rows may arrive in any order.
            BatData_setBlock(col, row, kind);
        }
    }

    public override void RestorePuzzleField()
    {
        // Reuses the battle step, so only the block grid is rebuilt. The other battle state is
        // untouched.
        battlePuzzleField_Update();
    }

    /// <summary>
    /// Restores the equipped weapon and its skill. It uses the weapon id already held in memory,
    /// which UserData_Update sets from the user row.
    /// </summary>
    void battleWeapon_Update()
    {
        //武器情報の取得
        int weaponID = getWeaponID();
        mst_weapon_data dt = mst_weapon_table.Instance().FindFromPrimaryKey(weaponID);
        // With no master row for the weapon id, no weapon state is set at all.
        if (dt != null)
        {
            // The skill info's skillid is given the weapon id, and skilleffectid the weapon skill
            // id.
            int id = dt.WeaponID;
            int weaponSkillID = 0;
            int weaponSkillEffectType = 0;
            int weaponSkillEffectParam1 = 0;
            int weaponSkillEffectParam2 = 0;
            int weaponSkillEffectParam3 = 0;
            int weaponSkillEffectParam4 = 0;
            int weaponSkillEffectParam5 = 0;

            // The weapon skill row is found by the weapon's skill id, and the effect row by the
            // skill id. A missing row leaves zeros in the skill info.
            mst_weapon_skill_data wdat = mst_weapon_skill_table.Instance().FindFromPrimaryKey(dt.WeaponSkillID);
            if (wdat != null)
            {
                weaponSkillID = wdat.WeaponSkillID;
                mst_weapon_skill_effect_data epack = mst_weapon_skill_effect_table.Instance().FindFromPrimaryKey(weaponSkillID);
                if (epack != null)
                {
                    weaponSkillEffectType = epack.EffectType;
                    weaponSkillEffectParam1 = epack.Param1;
                    weaponSkillEffectParam2 = epack.Param2;
                    weaponSkillEffectParam3 = epack.Param3;
                    weaponSkillEffectParam4 = epack.Param4;
                    weaponSkillEffectParam5 = epack.Param5;
                }
            }

            // All five params stay 0 when either the skill row or its effect row is missing.
            GameDocument.SkillInfo wpnSInfo = new GameDocument.SkillInfo();
            wpnSInfo.skillid = id;
            wpnSInfo.skilleffectid = weaponSkillID;
            wpnSInfo.effecttype = weaponSkillEffectType;
            wpnSInfo.param1 = weaponSkillEffectParam1;
            wpnSInfo.param2 = weaponSkillEffectParam2;
            wpnSInfo.param3 = weaponSkillEffectParam3;
            wpnSInfo.param4 = weaponSkillEffectParam4;
            wpnSInfo.param5 = weaponSkillEffectParam5;

            // The weapon id and skill info are set only inside this branch, so an unknown weapon
            // id leaves the previous weapon state in place.
            BatData_setWeaponID(weaponID);
            BatData_setWeaponSkillInfo(wpnSInfo);

            //加算しない初期値
            BatData_setWeaponAtkDamage(0);
        }
    }



    public override void BatData_Update()
    {
        // beginUpdate loads the skill tables and resets validity, so it must run first. The card
        // field step rebuilds from the card info table, and the weapon step uses the weapon id
        // already held in memory.
        beginUpdate();

        // The steps run in a fixed order. battleCardField_Update may call RestoreTblCard, which
        // overwrites card slots and inserts field rows before the slots are rebuilt from the
        // table.
        this.battleData_Update();
        this.battleMissionInfo_Update();
        this.battleEnemy_Update();
        this.battleCardField_Update();
        this.battleBG_Update();
        this.battleDropCard_Update();
        // The puzzle grid is restored last but one, from the rows BatData_Save wrote.
        this.battlePuzzleField_Update();
        this.battleWeapon_Update();
    }

    /// <summary>
    /// Copies card info rows into the in-memory card slots, then inserts card field rows from those
    /// slots through CreateCardField.
    /// </summary>
    public void RestoreTblCard()
    {
        // Reads the table afresh and shadows the cardInfo field that beginUpdate cached.
        btl_tbl_card_info_data[] cardInfo = btl_tbl_card_info_table.Instance().GetDataAll();

        // A null table logs a count of 0.
        Debug.LogWarning("carddata = " + (cardInfo != null ? cardInfo.Length : 0));


        if (cardInfo == null) {
            return;
        }

        //データが少なければなにもしない。
        if (cardInfo.Length < 2) {
            // Fewer than two rows change neither memory nor the table. The caller then rereads
            // whatever the field table holds.
            return;
        }

        // Card info rows fill slots by their position in the table. createCardField then reads the
        // first six slots back by type.
        for (int i = 0; i < cardInfo.Length; i++) {

            // Slot i takes row i, so every card info row fills a slot, including rows past the
            // sixth.
            BatData_setCardID_serial(i, cardInfo[i].CardSerial);
            BatData_setCardID(i, cardInfo[i].CardID);
            BatData_setCardRecover(i, cardInfo[i].Recovery);
            BatData_setSkillTurn(i, cardInfo[i].turn);
            BatData_setCardAtk(i, cardInfo[i].Attackpoint);
            BatData_setCardType(i, cardInfo[i].CardType);
        }

        // CreateCardField opens the exclusive database itself, so this call must not sit inside
        // another Open/Close pair on it.
        CreateCardField();
    }

    /// <summary>
    /// Inserts one field row for each of the first six slots whose type matches, numbering ids
    /// upward from card_field_id. For example, type 0 in slots 1 and 3 with a start of 2 gives ids
    /// 2 and 3 at columns 1 and 3.
    /// </summary>
    void createCardField(int cardtype, int card_field_id)
    {
        // Only the first six card slots are scanned. A slot lands in at most one call, the one
        // whose type it matches.
        for (int i = 0; i < 6; i++) {
            // The type is read back from the slots that RestoreTblCard has just set.
            int type = BatData_getCardType(i);
            if (cardtype == type) {
                btl_card_field_data cardRow = new btl_card_field_data();
                // Post-increment, so the first match takes card_field_id itself and later matches
                // take the next ids.
                cardRow.id = card_field_id++;
                // The column records the slot index. BatData_Save writes columns the same way.
                cardRow.column = i;
                cardRow.cardid = BatData_getCardID(i);
                cardRow.cardid_serial = BatData_getCardID_serial(i);
                btl_card_field_table.Instance().TableDataInsert(cardRow);
            }
        }
    }

    public override void CreateCardField()
    {
        // Rows are inserted between Open and Close. The exclusive database has to stay open for
        // all three passes.
        GmMain.GetExDatabase().Open(true);

        //召喚カードを先に復帰させる
        //順序が保障されないので、型で並べ替えて放り込む
        createCardField(1, 1);
        // With one type-1 card, four type-0 cards and one type-2 card, the ids run 1, then 2 to 5,
        // then 6, giving six distinct ids.
        createCardField(0, 2);
        createCardField(2, 6);

        // Closes the connection opened above. The three passes must finish before this.
        GmMain.GetExDatabase().Close();
    }


    /// <summary>
    /// Writes the suspended battle back. It saves the battle row with the core count, the puzzle
    /// blocks, the card columns, the card skill turns and each enemy's HP and turn, all inside one
    /// exclusive database Open/Close.
    /// </summary>
    public override void BatData_Save()
    {
        Debug.LogWarning("バトル一時データの保存開始");

        // Everything up to the matching Close runs with the exclusive database open, including the
        // reads.
        GmMain.GetExDatabase().Open(true);

        // The battle row with key 1 is the one slot that holds the suspended battle.
        btl_battle_data battleData = btl_battle_table.Instance().FindFromPrimaryKey(1);
        // The row read here is updated field by field. Core count is added below, and the row is
        // written only near the end.
        battleData.getCoinNum = BatData_getCoinNum();
        battleData.getExp = BatData_getExp();
        battleData.getCard_1 = BatData_getDropCard(1);
        battleData.getCard_2 = BatData_getDropCard(2);
        battleData.getCard_3 = BatData_getDropCard(3);
        battleData.getCard_4 = BatData_getDropCard(4);
        battleData.getCard_5 = BatData_getDropCard(5);
        battleData.getCard_6 = BatData_getDropCard(6);
        battleData.getCard_7 = BatData_getDropCard(7);
        battleData.getCard_8 = BatData_getDropCard(8);
        battleData.getCard_9 = BatData_getDropCard(9);
        battleData.getCard_10 = BatData_getDropCard(10);
        battleData.playerHP = BatData_getPlayerHP();
        battleData.playerHPMax = BatData_getPlayerHPMax();
        battleData.progBtlCnt = BatData_getAdvBattle();
        battleData.turnCount = BatData_getTurnCount();
        // These are the same fields battleData_Update reads back, so the two methods must stay in
        // step.
        battleData.playerContinue = BatData_getPlayerContinue();

        //サーバから知りえているコア数を保存
        battleData.CoreCnt = getCore();


        //フィールド復帰用のブロック配置バックアップを作る。
        //盤面情報はメモリコピーアクセスも可能なので、＋１してIDもセットする
        int id = 1;
        // The board is scanned over 4 rows and 6 columns. Ids rise only for found blocks, so a
        // missing cell is logged and left out without a gap in the ids.
        List<btl_puzzle_field_data> block = new List<btl_puzzle_field_data>();
        for (int r = 0; r < 4; r++) {
            for (int c = 0; c < 6; c++) {

                // The block is read from the live battle scene, so this method needs that scene
                // loaded.
                BattleSystem.MapObjBlock mapobj = GameScene.SceneBattle.FindMapObj(c, r);

                if (mapobj != null) {

                    btl_puzzle_field_data row = new btl_puzzle_field_data();

                    // Post-increment, so the first stored block gets id 1.
                    row.id= id++;
                    row.column = c;
                    row.row = r;
                    row.blockKind = mapobj.blockKind;

                    block.Add(row);
                }
                else {
                    Debug.LogError("指定の位置からパネルが見つかりませんでした[column " + c + "][row " + r + "]");
                }
            }
        }

        //新配置
        id = 1;
        // The card list restarts ids at 1 and has one candidate row per column 0 to 5.
        List<btl_card_field_data> cards = new List<btl_card_field_data>();
        for (int c = 0; c < 6; c++) {

            btl_card_field_data row = new btl_card_field_data();
            // The id is taken before the card lookup. A missing card therefore leaves a gap in the
            // ids, and the column value still identifies the slot.
            row.id = id++;
            row.column = c;

            // Cards are found by column in the battle UI, so an empty column adds no row.
            BattleSystem.PlayerCard card = BattleSystem.BattleUITask.FindCard_by_column(c);

            if (card != null) {

                row.cardid = card.cardid;
                row.cardid_serial = card.cardid_serial;
                cards.Add(row);
            }
            else {
                Debug.LogError("バトルカードが見つかりませんでした[column " + c + "]");
            }
        }

        //ターン数の保管
        btl_tbl_card_info_data[] cardRow = btl_tbl_card_info_table.Instance().GetDataAll();
        // Each card info row gets the skill turn held in memory for its serial and is written
        // back.
        for (int i = 0; i < cardRow.Length; i++) {

            //ローカルでスキル回していても、カードテーブルははねられないので ローカルの値をセットして保存
            int skillTurn = BatData_getSkillTurn_by_serial(cardRow[i].CardSerial);
            // The in-memory turn is matched by card serial, not by array position.
            cardRow[i].turn = skillTurn;
            // The row is handed back to TableDataInsert with its updated turn value.
            btl_tbl_card_info_table.Instance().TableDataInsert(cardRow[i]);
        }

        //敵データ(DBのみ?)
        btl_mission_enemy_info_data[] eninfo = btl_mission_enemy_info_table.Instance().GetDataAll();
        // A null enemy table skips the enemy write-back, and the rest of the save continues.
        if (eninfo != null) {

            for (int i = 0; i < eninfo.Length; i++) {

                // Enemy serials are read back by row index, matching the order battleEnemy_Update
                // stored them in.
                int AngelID_serial = BatData_getEnemyID_serial(i);
                // Serials are stored per row index by battleEnemy_Update, so the enemy row count
                // here is expected to match.
                btl_tbl_angel_info_data angelInfo = btl_tbl_angel_info_table.Instance().FindFromPrimaryKey(AngelID_serial);

                //敵のエンジェルの現在HPとTurnを記録します。
                if (angelInfo != null) {

                    // Only current HP and turn are written back. The other angel fields keep their
                    // loaded values.
                    angelInfo.Hp = BatData_getEnemyHP(AngelID_serial);
                    angelInfo.Turn = BatData_getEnemyTurn(AngelID_serial);

                    btl_tbl_angel_info_table.Instance().TableDataInsert(angelInfo);
                }
            }
        }

        //ドロップカードの保管
        //ドロップカードなので、既存使い回し
        btl_mission_card_info_data[] dropCardRow = btl_mission_card_info_table.Instance().GetDataAll();
        // Only reloads memory. A null table just skips the reload.
        if (dropCardRow != null)
        {
            for (int i = 0; i < dropCardRow.Length; i++)
            {
                BattleGetCardList card = new BattleGetCardList();

                card.battlecount=dropCardRow[i].BattleCount;
                card.cardid_1=dropCardRow[i].CardID1;
                card.cardid_2=dropCardRow[i].CardID2;
                card.cardid_3=dropCardRow[i].CardID3;
                card.cardid_4=dropCardRow[i].CardID4;
                card.cardid_5=dropCardRow[i].CardID5;
                // This reloads the in-memory drop lists from the database rows. It writes nothing
                // back.
                BatData_setEnemyDropCardList(i, card);

                Debug.LogWarning("[" + i + "]cardid[" +
                          card.cardid_1 + "," +
                          card.cardid_2 + "," +
                          card.cardid_3 + "," +
                          card.cardid_4 + "," +
                          card.cardid_5);

            }
        }
        
        // The battle row and both field tables are written last, after the card and enemy rows,
        // all within one Open/Close pair.
        btl_battle_table.Instance().TableDataInsert(battleData);


        // Each stored row is passed to TableDataInsert, the same call used for the card info rows
        // above.
        for (int i = 0; i < block.Count; i++) {
            // Blocks go in the scanned row and column order.
            btl_puzzle_field_table.Instance().TableDataInsert(block[i]);
        }

        // Only columns whose card was found are written.
        for (int i = 0; i < cards.Count; i++) {
            btl_card_field_table.Instance().TableDataInsert(cards[i]);
        }

        // Closes the exclusive database opened at the start of the save. No return sits between
        // Open and Close.
        GmMain.GetExDatabase().Close();

        Debug.LogWarning("バトル一時データの保存終了");
    }


    #endregion


    #region カード情報

    /// <summary>
    /// Linear scan of the cached master card list.
    /// </summary>
    public mst_card_data GetMstCard(int cardid){

        // Returns null when the list is not loaded or has no such card. Later lookups use the same
        // cached list.
        if (CardDataList == null) {
            return null;
        }
        
        for (int i = 0; i < CardDataList.Length; i++){

            if (cardid != CardDataList[i].CardID) {
                continue;
            }
            return CardDataList[i];
        }
        return null;
    }

    /// <summary>
    /// Linear scan of LSkillDt, which PlayerDeck_Update fills. It returns null before then or when
    /// the id is absent.
    /// </summary>
    public mst_leader_skill_data GetMstLeaderSkill(int leaderSkillID){

        if (LSkillDt == null) {
            return null;
        }

        for (int i = 0; i < LSkillDt.Length; i++){

            if (leaderSkillID != LSkillDt[i].LeaderSkillID){
                continue;
            }
            return LSkillDt[i];
        }
        return null;
    }

    /// <summary>
    /// Linear scan of SupSkillDt, matched on SuportSkillID. It returns null before
    /// PlayerDeck_Update or when the id is absent.
    /// </summary>
    public mst_support_skill_data GetMstSupSkill(int supSkillID){

        if (SupSkillDt == null) { 
            return null;
        }

        for (int i = 0; i < SupSkillDt .Length; i++)
        {

            if (supSkillID != SupSkillDt[i].SuportSkillID)
            {
                continue;
            }
            return SupSkillDt[i];
        }
        return null;
    }


    /// <summary>
    /// Length of the master card list cached by PlayerDeck_Update.
    /// </summary>
    public override int Card_getCount()
    {
        return CardDataList.Length;
    }

    public override int Card_getCardID(int index)
    {
        // Out-of-range indexes return 0 instead of throwing.
        if (index < 0 || index >= CardDataList.Length) {
            return 0;
        }
        return CardDataList[index].CardID;
    }

    /// <summary>
    /// Each Card_ getter from here on scans CardDataList for the first row with the card id and
    /// returns one field. It gives 0, false or "noname" when the list is unloaded or the id is
    /// absent.
    /// </summary>
    public override int Card_getImageID(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].CardImageID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns AttrLeader, the field that mail, support users and owned cards use as the card's
    /// attribute.
    /// </summary>
    public override int Card_getAttribute(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].AttrLeader;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the master Rarity field, or 0.
    /// </summary>
    public override int Card_getRarity(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].Rarity;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the card's leader skill id, which the leader skill finders can resolve.
    /// </summary>
    public override int Card_getLSkillID(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].LeaderSkillID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the card's support skill id, which the support skill finders can resolve.
    /// </summary>
    public override int Card_getSSkillID(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].SupportSkillID;
            }
        }
        return 0;
    }

    /// <summary>
    /// MaxAttackpoint is a separate field from the Attackpoint that Card_getAttack returns.
    /// </summary>
    public override int Card_getMaxAttackpoint(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].MaxAttackpoint;
            }
        }
        return 0;
    }


    public override int Card_getMaxRecovery(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].MaxRecovery;
            }
        }
        return 0;
    }
	

    /// <summary>
    /// Returns MaxHp, while Card_getHP returns the lowercase hp field.
    /// </summary>
    public override int  Card_getMaxHP(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].MaxHp;
            }
        }
        return 0;
    }

    /// <summary>
    /// Reads the same CardType field as Card_getCardType.
    /// </summary>
    public override int Card_getType(int cardid)
    {

        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].CardType;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the master row's hp field, not an owned card's current HP.
    /// </summary>
    public override int Card_getHP(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].hp;
            }
        }
        return 0;

    }

    public override int Card_getAttack(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return CardDataList[i].Attackpoint;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns LevelCorrection from the master row.
    /// </summary>
    public override int Card_getLevelCorrection(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++){
            if (CardDataList[i].CardID == cardid){
                return CardDataList[i].LevelCorrection;
            }
        }
        return 0;
    }


    public override int Card_getRecover(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++) {
            if (CardDataList[i].CardID == cardid) {
                return CardDataList[i].Recovery;
            }
        }
        return 0;
    }


    /// <summary>
    /// Returns the master CardName.
    /// </summary>
    public override string Card_getName(int cardid)
    {
        // A missing card or an unloaded list returns "noname".
        if (CardDataList == null) return "noname";
        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return CardDataList[i].CardName;
            }
        }
        return "noname";

    }

    /// <summary>
    /// True when the master list holds the id. It is false while the list is unloaded.
    /// </summary>
    public override bool Card_isExist(int cardid)
    {
        if (CardDataList == null) return false;

        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same field and result as Card_getType.
    /// </summary>
    public override int Card_getCardType(int cardid)
    {
        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return CardDataList[i].CardType;
            }
        }
        return 0;
    }

    /// <summary>
    /// Cost is also read by SupUser_Update for each support user's card.
    /// </summary>
    public override int Card_getCardCost(int cardid){

        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return CardDataList[i].Cost;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns ProductNo from the master row.
    /// </summary>
    public override int Card_getProductNo(int cardid) 
    { 

        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return CardDataList[i].ProductNo;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns SalePrice from the master row.
    /// </summary>
    public override int Card_getSalePrice(int cardid) 
    { 

        if (CardDataList == null) return 0;

        for (int i = 0; i < CardDataList.Length; i++)
        {
            if (CardDataList[i].CardID == cardid)
            {
                return CardDataList[i].SalePrice;
            }
        }
        return 0;
    }


    /// <summary>
    /// First collection row with this card id, or null when none matches or the collection is not
    /// loaded.
    /// </summary>
    public user_card_collection_data card_collection_get(int CardID)
    {
        if (CardCollection != null)
        {
            for (int i = 0; i < CardCollection.Length; i++)
            {
                if (CardCollection[i].CardID == CardID)
                {
                    return CardCollection[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only when card_collection_get finds a row.
    /// </summary>
    public override bool Card_isExistCollection(int cardid)
    {
        user_card_collection_data data = card_collection_get(cardid);
        if(data != null)
        {
            return true;
        }

        return false;
    }

    #endregion



    #region 進化情報関連

    /// <summary>
    /// Returns the material card id for slot materialNo of the base card, from the evolution
    /// materials table.
    /// </summary>
    public override int Evolve_getMaterialCardID(int basecardid, int materialNo)
    {
        int ret = 0;
        for (int id = 1; id <= 5; id++)
        {
            // The lookup uses materialNo and does not change between passes. The loop stops at the
            // first hit, or returns 0 when there is none.
            mst_card_evolution_materials_data dt = mst_card_evolution_materials_table.Instance().FindFromPrimaryKey(basecardid, materialNo);
            if (dt != null)
            {
                ret = dt.MaterialsCardID;
                break;
            }
        }
        return ret;
    }


    /// <summary>
    /// Picks one owned card serial per material slot, preferring non-favourite, low-level copies,
    /// and never picks the same serial for two slots.
    /// </summary>
    public override List<int> Evolve_getMaterialCardSerial(int basecardid)
    {
        List<int> list = new List<int>();

        // An owned card table that is null gives an empty list.
        user_card_data[] UserCards = user_card_table.Instance().GetDataAll();

        if (UserCards == null) {
            return list;
        }

        // There are five material slots, numbered 1 to 5. A slot with no master row or no matching
        // owned card adds nothing, so the list can be shorter than 5.
        for (int No = 1; No <= 5; No++) {

            // The key is the base card id plus slot number 1 to 5.
            mst_card_evolution_materials_data materials = mst_card_evolution_materials_table.Instance().FindFromPrimaryKey(basecardid, No);

            if (materials == null) {
                continue;
            }

            // Candidates are collected afresh for each slot.
            List<user_card_data> tmpList = new List<user_card_data>();

            foreach (user_card_data userCard in UserCards) {

                //被ってたらやめ
                bool isSame = true;
                // isSame starts true and turns false when this serial was already chosen for an
                // earlier slot. Such cards are skipped.
                foreach (int serial in list) {
                    if (serial == userCard.CardSerial) {
                        isSame = false;
                    }
                }
                if (isSame == false) {
                    continue;
                }

                // Candidates are matched on card id, so every owned copy of the material card
                // qualifies.
                if (userCard.CardID == materials.MaterialsCardID) {
                    tmpList.Add(userCard);
                }
            }

            if (tmpList.Count <= 0) {
                continue;
            }


            // For example, owned copies at Lv 5 favourite, Lv 3 and Lv 8 sort to Lv 3, Lv 8, Lv 5,
            // and the Lv 3 serial is taken.
            tmpList.Sort(EvolveMaterialSort);

            // Adding the serial here makes later slots skip it.
            list.Add(tmpList[0].CardSerial);
        }

        return list;
    }


    /// <summary>
    /// Comparison for List.Sort. A negative result puts src1 first, so the favourite difference
    /// decides before level.
    /// </summary>
    int EvolveMaterialSort(user_card_data src1, user_card_data src2)
    {

        // Favourites map to 1 and others to 0, so v1 - v2 is -1, 0 or 1.
        int v1 = MyCard_isFav(src1.CardSerial) ? 1 : 0;
        int v2 = MyCard_isFav(src2.CardSerial) ? 1 : 0;

        // Non-favourite cards sort before favourites, and within each group the lower level comes
        // first. Callers take element 0, so the chosen material is the lowest-level non-favourite.
        int sa = v1 - v2;
        if (sa == 0){
            sa = src1.Lv - src2.Lv;
        }

        return sa;
    }


    /// <summary>
    /// Returns the serial of the preferred owned copy of slot materialNo's material, or 0 when the
    /// slot has no master row, there are no owned cards or no copy matches.
    /// </summary>
    public override int Evolve_getMaterialCardSerial(int basecardid, int materialNo)
    {
        user_card_data[] UserCards = user_card_table.Instance().GetDataAll();
        mst_card_evolution_materials_data materials = mst_card_evolution_materials_table.Instance().FindFromPrimaryKey(basecardid, materialNo);

        if (materials == null) {
            return 0;
        }
        if (UserCards == null) {
            return 0;
        }

        // All owned copies of the material card id are candidates.
        List<user_card_data> list = new List<user_card_data>();


        foreach (user_card_data userCard in UserCards) {

            if (userCard.CardID == materials.MaterialsCardID) {
                list.Add(userCard);
            }
        }

        if (list.Count <= 0) {
            return 0;
        }


        // Sorting picks the lowest-level non-favourite owned copy. Unlike the list version, a
        // serial is not excluded for being used in another slot.
        list.Sort(EvolveMaterialSort);
        return list[0].CardSerial;
    }


    /// <summary>
    /// Returns the master card's leader attribute for slot materialNo's material, looked up by
    /// primary key rather than in the cached list.
    /// </summary>
    public override int Evolve_getAttribute(int basecardid, int materialNo)
    {
        int ret = 0;
        for (int id = 1; id <= 5; id++)
        {
            mst_card_evolution_materials_data dt = mst_card_evolution_materials_table.Instance().FindFromPrimaryKey(basecardid, materialNo);
            if (dt != null)
            {
                // Returns the material's leader attribute, or 0 when either the material or its
                // master card is missing.
                mst_card_data card = mst_card_table.Instance().FindFromPrimaryKey(dt.MaterialsCardID);
                if (card != null)
                {
                    return card.AttrLeader;
                }
            }
        }
        return ret;
    }

    #endregion


    #region カード (配置・リスト)

    /// <summary>
    /// Appends to the base-class MyCards list with no duplicate check. PlayerDeck_Update clears the
    /// list before refilling it.
    /// </summary>
    void MyCard_Insert(CardInfo card)
    {
        MyCards.Add(card);
    }

    //ローカル利用
    mst_card_data _mstcardFind(int CardID)
    {
        // Local lookup by card id in the cached master list. It returns null while the list is
        // unloaded.
        if (CardDataList == null) return null;

        foreach (mst_card_data row in CardDataList)
        {
            if (row.CardID == CardID)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// Leader skill lookup used while building owned cards. It logs an error when LSkillDt is null.
    /// </summary>
    private mst_leader_skill_data _mstLskillFind(int skillid)
    {
        if (LSkillDt == null)
        {
            // This logs when the leader skill list is unloaded. The sibling finders return null
            // silently.
            Debug.LogError("lskillDt null");
            return null;
        }

        foreach (mst_leader_skill_data row in LSkillDt)
        {
            if (row.LeaderSkillID == skillid)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// Support skill lookup, matched on SuportSkillID. Null when the list is unloaded or the id is
    /// absent.
    /// </summary>
    private mst_support_skill_data _mstSupSkillFind(int skillid)
    {
        if (SupSkillDt == null) return null;

        foreach (mst_support_skill_data row in SupSkillDt)
        {
            if (row.SuportSkillID == skillid)
            {
                return row;
            }
        }
        return null;
    }


    //new結果一覧からカードシリアルの検索
    private user_card_new_result_data _findNewCard(int serial)
    {
        // An owned card counts as new when its serial appears among the new-result rows cached by
        // PlayerDeck_Update.
        if (NewResultDTAll == null) return null;

        foreach (user_card_new_result_data row in NewResultDTAll)
        {
            if (row.CardSerial == serial)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// Reloads the master card and skill caches and the new-result and collection rows, rebuilds up
    /// to six decks and the owned card list, and sets the card count, all inside one user database
    /// Open/Close.
    /// </summary>
    public override void PlayerDeck_Update()
    {

        //１ユーザーデータベース固定の場合
        GmMain.GetUserDatabase().Open(true);

        //データリスト取得しなおし
        //データリストはすべて検索の容易のため、使われる
        //参照時にNull取得はありうるので、常に配列NULLチェックを行うこと。
        CardDataList = mst_card_table.Instance().GetDataAll();
        LSkillDt = mst_leader_skill_table.Instance().GetDataAll();
        SupSkillDt = mst_support_skill_table.Instance().GetDataAll();

        // These two caches feed _findNewCard and card_collection_get.
        NewResultDTAll = user_card_new_result_table.Instance().GetDataAll();
        CardCollection = user_card_collection_table.Instance().GetDataAll();

        ////#####################################
        ////デッキ情報構築
        user_deck_data[] deck = user_deck_table.Instance().GetDataAll();

        // Decks and owned cards are rebuilt only when there are at least six deck rows. Otherwise
        // both stay as they were, and the card count is still set from the current list.
        if (deck != null && deck.Length >= 6)
        {

                // Decks are taken by array position, so row order decides each deck index. Rows
                // after the sixth are ignored.
                user_deck_data deck0 = deck[0];
                user_deck_data deck1 = deck[1];
                user_deck_data deck2 = deck[2];
                user_deck_data deck3 = deck[3];
                user_deck_data deck4 = deck[4];
                user_deck_data deck5 = deck[5];

                //デッキ0
                if(deck0 != null){
                    // Each deck has five card slots 0 to 4, filled from the row's Card1Num to
                    // Card5Num.
                    PlayerDeck_setCard(0, 0, deck0.Card1Num);
                    PlayerDeck_setCard(0, 1, deck0.Card2Num);
                    PlayerDeck_setCard(0, 2, deck0.Card3Num);
                    PlayerDeck_setCard(0, 3, deck0.Card4Num);
                    PlayerDeck_setCard(0, 4, deck0.Card5Num);

                    // The deck id comes from the row's DeckNum, separate from the position index
                    // used above.
                    PlayerDeck_setDeckID(0, deck0.DeckNum);
                }
                

                //デッキ1
                if (deck1 != null){
                    PlayerDeck_setCard(1, 0, deck1.Card1Num);
                    PlayerDeck_setCard(1, 1, deck1.Card2Num);
                    PlayerDeck_setCard(1, 2, deck1.Card3Num);
                    PlayerDeck_setCard(1, 3, deck1.Card4Num);
                    PlayerDeck_setCard(1, 4, deck1.Card5Num);

                    PlayerDeck_setDeckID(1, deck1.DeckNum);
                }


                //デッキ2
                if (deck2 != null){
                    PlayerDeck_setCard(2, 0, deck2.Card1Num);
                    PlayerDeck_setCard(2, 1, deck2.Card2Num);
                    PlayerDeck_setCard(2, 2, deck2.Card3Num);
                    PlayerDeck_setCard(2, 3, deck2.Card4Num);
                    PlayerDeck_setCard(2, 4, deck2.Card5Num);

                    PlayerDeck_setDeckID(2, deck2.DeckNum);
                }

                //デッキ3
                if (deck3 != null){
                    PlayerDeck_setCard(3, 0, deck3.Card1Num);
                    PlayerDeck_setCard(3, 1, deck3.Card2Num);
                    PlayerDeck_setCard(3, 2, deck3.Card3Num);
                    PlayerDeck_setCard(3, 3, deck3.Card4Num);
                    PlayerDeck_setCard(3, 4, deck3.Card5Num);

                    PlayerDeck_setDeckID(3, deck3.DeckNum);
                }


                if (deck4 != null){
                    PlayerDeck_setCard(4, 0, deck4.Card1Num);
                    PlayerDeck_setCard(4, 1, deck4.Card2Num);
                    PlayerDeck_setCard(4, 2, deck4.Card3Num);
                    PlayerDeck_setCard(4, 3, deck4.Card4Num);
                    PlayerDeck_setCard(4, 4, deck4.Card5Num);

                    PlayerDeck_setDeckID(4, deck4.DeckNum);
                }


                if (deck5 != null){
                    PlayerDeck_setCard(5, 0, deck5.Card1Num);
                    PlayerDeck_setCard(5, 1, deck5.Card2Num);
                    PlayerDeck_setCard(5, 2, deck5.Card3Num);
                    PlayerDeck_setCard(5, 3, deck5.Card4Num);
                    PlayerDeck_setCard(5, 4, deck5.Card5Num);

                    PlayerDeck_setDeckID(5, deck5.DeckNum);
                }


            //#####################################
            //カード情報構築
            MyCards.Clear();
            // The owned card list is cleared first and rebuilt from the user card table. The table
            // is not cleared when it returns null.
            user_card_table cardTbl = user_card_table.Instance();
            mst_card_table mst = mst_card_table.Instance();
            if (cardTbl != null && mst != null)
            {
                // A null user card result leaves MyCards empty after the clear above.
                user_card_data[] card = cardTbl.GetDataAll();
                if (card != null)
                {
                    for (int i = 0; i < card.Length; i++)
                    {

                        CardInfo mycard = new CardInfo();

                        // These fields come from the user table and are set even when the master
                        // row is missing.
                        mycard.serial = card[i].CardSerial;
                        mycard.cardid = card[i].CardID;
                        mycard.level = card[i].Lv;
                        mycard.hp = card[i].Hp;
                        mycard.exp = card[i].Exp;
                        mycard.skillLv = card[i].SkillLv;
                        mycard.attack = card[i].Attackpoint;
                        mycard.heal = card[i].Recovery;

                        // Every card starts as not favourite, so only the Bookmark check below can
                        // mark one.
                        mycard.fav = false;

                        // Only Bookmark 1 marks a favourite. Any other value counts as not
                        // favourite.
                        if (card[i].Bookmark == 1) {
                            mycard.fav = true;
                        }


                        //NewResult一覧検索
                        if (_findNewCard(mycard.serial) != null)
                        {
                            // isNew is set only on a match and never set false here.
                            mycard.isNew = true;
                            Debug.Log("New : " + mycard.serial);
                        }

                        //固定データからデータ引いてくる
                        mst_card_data card_mst = _mstcardFind(mycard.cardid);
                        // Master-derived fields, exp values and skill names are filled only when
                        // the master row exists.
                        if (card_mst != null)
                        {
                            mycard.attribute = card_mst.AttrLeader;
                            mycard.cost = card_mst.Cost;
                            mycard.levelMax = card_mst.MaxLevel;
                            mycard.needExp = card_mst.NeedExp;
                            mycard.name = card_mst.CardName;
                            mycard.materialExp = card_mst.MaterialExp;
                            // skillID holds the support skill id and lskillID the leader skill id.
                            mycard.skillID = card_mst.SupportSkillID;
                            mycard.lskillID = card_mst.LeaderSkillID;
                            mycard.imgid = card_mst.CardImageID;

                            //合成経験値の計算(コンソール上の計算式)
                            //最終素材経験値 = K × [A × A × MMULU ×｛1＋（Lv－1）× 0.5}

                            //カードレベル 
                            int cardLv = mycard.level;
                            //素材カードレベル
                            int materialLevelUnitExp = card_mst.MaterialLevelUnitExp;

                            // A level of 0 or below counts as level 1, so K never drops under 1.
                            if (cardLv <= 0)
                            {
                                cardLv = 1;
                            }

                            // A stays 0 for codes the switch does not list, so e is 0 unless a
                            // special code below overrides it.
                            float A = 0.0f;
                            // K grows by 0.5 per level above 1. For example, Lv 3 gives K = 2.
                            float K = 1.0f + (cardLv - 1) * 0.5f;

                            //経験値の決定コンソール上の
                            switch (materialLevelUnitExp)
                            {
                                // Codes 1 to 5 set A, and code 0 sets it to 0. For example, at
                                // level 1 (K = 1), code 3 gives 1 × 100 × 100 × 0.3 = 3000.
                                case 1://N
                                    A = 20f;
                                    break;
                                case 2://R
                                    A = 45f;
                                    break;
                                case 3://SR
                                    A = 100f;
                                    break;
                                case 4://SSR
                                    A = 224f;
                                    break;
                                case 5://UR
                                    A = 1000f;
                                    break;
                                case 0://LP
                                    A = 0f;
                                    break;
                            }

                            // Material exp is K × A × A × 0.3, truncated to int below. For
                            // example, Lv 3 (K = 2) with code 2 (A = 45) gives 2 × 45 × 45 × 0.3 =
                            // 1215.
                            float e = K * A * A * 0.3f;

                            //特殊値(6:プラント、7:エンジョイ、8:シグエン)
                            if (materialLevelUnitExp == 6)
                            {
                                // Codes 6, 7, 8 and 0 replace the computed value with fixed
                                // amounts, whatever the card's level. Code 0 arrives here with A
                                // at 0.
                                e = 3000;
                            }
                            if (materialLevelUnitExp == 7)
                            {
                                e = 30000;
                            }
                            if (materialLevelUnitExp == 8)
                            {
                                e = 300000;
                            }
                            if (materialLevelUnitExp == 0)
                            {
                                e = 2000000;
                            }

                            // The cast drops any fraction, and this overwrites the MaterialExp
                            // copied from the master row above.
                            mycard.materialExp = (int)e;


                            // needExp from the master row is replaced by the value for the card's
                            // current level.
                            mycard.needExp = getCardNeedExp(mycard.level);

                            //リーダースキル情報
                            mst_leader_skill_data RDataLskill = _mstLskillFind(mycard.lskillID);
                            // Leader skill name and detail stay unset when the id is not found.
                            if (RDataLskill != null)
                            {
                                mycard.lskillName = RDataLskill.LeaderSkillName;
                                mycard.lskillDet = RDataLskill.LeaderSkillDetail;
                            }

                            //サポートスキル情報
                            mst_support_skill_data SDataLskill = _mstSupSkillFind(mycard.skillID);
                            if (SDataLskill != null)
                            {
                                mycard.skillName = SDataLskill.SuportSkillName;
                                mycard.skillDet = SDataLskill.SuportSkillDetail;
                                mycard.skillTurn = SDataLskill.SuportSkillTurn;
                            }
                        }

                        // Cards are added even without a master row, carrying only their user
                        // table fields.
                        MyCard_Insert(mycard);
                    }
                }
            }
        }


        // The count is read after the rebuild, so it matches MyCards whether or not the deck
        // branch ran.
        setCardNum(MyCard_getCount());

        // No return sits between the Open at the start and this Close, so the two always pair.
        GmMain.GetUserDatabase().Close();//1ユーザーデータベースの場合
    }

    #endregion



    #region フレンド

    /// <summary>
    /// Rebuilds the friend list from friend rows, skipping rows with State 0 or 1, and fills leader
    /// card stats, names and skill texts for each kept friend.
    /// </summary>
    public override void Friend_Update()
    {
        //------------------------------
        //情報リストクリア
        //------------------------------
        Friend_DeleteAll();

        // A null table leaves the list empty, because it was cleared just above.
        user_friend_data[] fdt = user_friend_table.Instance().GetDataAll();

        if (fdt!=null)
        {
            Debug.Log("__dump__ Friend --" + fdt.Length + "--");

            for (int i =0;i< fdt.Length;i++)
            {
                user_friend_data frd = fdt[i];

                // The friend's leader card row is found by its leader card serial, before the
                // state check.
                user_friend_card_data fcdt = user_friend_card_table.Instance().FindFromPrimaryKey(frd.LeaderCardSerial);

                //承認待
                if (frd.State == 0) 
                { 
                    //未実装
                    continue; 
                } 
                //承認待ち送信中
                else if (frd.State == 1) 
                {
                    //未実装
                    continue; 
                }

                // Only friends whose State is neither 0 nor 1 reach this point.
                MyFriendInfo info = new MyFriendInfo();
                
                info.FriendUserID = frd.FriendUserID;
                info.Lv = frd.Lv;
                info.UserName = frd.UserName;
                info.LeaderCardSerial = frd.LeaderCardSerial;
                info.LeaderCardID = frd.LeaderCardId;

                //------------------------------
                //リーダーカードシリアルからリーダーカード情報取得
                //------------------------------
                if(fcdt!= null){
                    // Stats come from the friend card row and stay at their defaults when it is
                    // missing.
                    info.LeaderCardLv = fcdt.Lv;
                    info.LeaderCardExp = fcdt.Exp;
                    info.LeaderCardHP = fcdt.Hp;
                    info.LeaderCardAtk = fcdt.Attackpoint;
                    info.LeaderCardHeal = fcdt.Recovery;
                }

                //------------------------------
                //フレンド/リーダーカード/リーダースキル/フレンドスキル データ取得
                //------------------------------
                mst_card_data rdt = mst_card_table.Instance().FindFromPrimaryKey(info.LeaderCardID);
                // Master data is looked up by the leader card id from the friend row, by primary
                // key.
                if (rdt != null)
                {
                    info.LeaderCardName = rdt.CardName;
                    info.LeaderCardCost = rdt.Cost;
                    info.LeaderCardAttr = rdt.AttrLeader;
                    info.LeaderCardLvMax = rdt.MaxLevel;

                    int lskillid = rdt.LeaderSkillID;
                    int skillid = rdt.SupportSkillID;

                    mst_leader_skill_data LSDT = mst_leader_skill_table.Instance().FindFromPrimaryKey(lskillid);
                    if (LSDT != null)
                    {
                        info.LSkillName = LSDT.LeaderSkillName;
                        info.LSkillDet = LSDT.LeaderSkillDetail;
                    }

                    mst_support_skill_data SKDT = mst_support_skill_table.Instance().FindFromPrimaryKey(skillid);
                    if (SKDT != null)
                    {
                        info.FLSkillName = SKDT.SuportSkillName;
                        info.FLSkillDet = SKDT.SuportSkillDetail;
                    }

                    // Need exp is computed from the leader card level set above. It runs only when
                    // the master card row exists.
                    info.LeaderCardNeedExp = getCardNeedExp(info.LeaderCardLv);
                }

                //------------------------------
                //情報リストに入力
                //------------------------------
                this.Friend_Insert(info);
            }
        }
    }
    #endregion


    #region メール

    //内部処理
    public override void Mail_Update()
    {

        //------------------------------
        //リな日貫クリア
        //------------------------------
        Mail_DeleteAll();

        // Rebuilds the receive box: first every mail row, then each unread present. Senders are
        // resolved from the profile rows loaded here.
        user_mail_data[] mailrow = user_mail_table.Instance().GetDataAll();
        user_present_data[] preRow = user_present_table.Instance().GetDataAll();
        user_mail_user_profile_data[] MailUsers = user_mail_user_profile_table.Instance().GetDataAll();


        //送信者情報を 受け取った情報から写す関数
        System.Func<int, user_mail_user_profile_data> _GetMailUser = (senduserid) =>
            {
                // The first profile with a matching id is returned, or null when there is none.
                for (int i = 0; MailUsers != null && i < MailUsers.Length; i++)
                {
                    if (MailUsers[i].MailUserID == senduserid)
                    {
                        return MailUsers[i];
                    }
                }
                return null;
            };


        //------------------------------
        //いまユーザが持っているメール
        //通常メールを作る
        //------------------------------
        if (mailrow == null)
        {
            Debug.LogWarning("メールデータ NULL でした");
        }
        // Mail rows are all inserted, read or unread, in table order.
        if (mailrow != null)
        {
            //メール
            Debug.LogWarning("獲得したメール件数 : " + mailrow.Length);
            for (int i = 0; i < mailrow.Length; i++)
            {
                MailBoxInfo info = new MailBoxInfo();

                //メールの中身データ
                info.serialID = mailrow[i].MailSerial;
                info.sendUserID = mailrow[i].SendID;
                info.msgTitle = mailrow[i].Title;
                info.msg = mailrow[i].Message;
                info.msgHead = mailrow[i].Heading;
                info.readFlag = mailrow[i].MailRead;
                info.bookMark = mailrow[i].Bookmark;

                //メール送信者
                user_mail_user_profile_data muser = _GetMailUser(info.sendUserID);
                if (muser != null)
                {
                    info.userName = muser.UserName;
                    info.level = muser.Lv;
                    info.cardLv = muser.LeaderCardLv;
                    info.cardID = muser.LeaderCardId;
                    // The attribute comes from the cached master card list, so it is 0 when
                    // PlayerDeck_Update has not loaded it.
                    info.cardAttr = Card_getAttribute(info.cardID);
                }

                // Types other than 0, 1 and 2 keep the default msgType of MailBoxInfo.
                switch (mailrow[i].Type)
                {
                    case 0: info.msgType = MsgType.FriendRequest; break;
                    case 1: info.msgType = MsgType.FriendMail; break;
                    case 2: info.msgType = MsgType.Notice; break;
                }

                

                // Each mail is inserted before any present, so presents follow mail in the box.
                Mail_InsertRecvBox(info);
            }

        }


        //------------------------------
        //いまユーザが持っているプレゼント
        //------------------------------
        //@note 2013-07-07 保存方式が特殊なのでパック情報をとる
        if (preRow == null)
        {
            // A null present table returns after the mail rows are already in the box.
            return;
        }

        Debug.LogWarning("獲得したプレゼント件数 : " + preRow.Length);

        for (int i = 0; i < preRow.Length; i++)
        {
            // Presents already marked read are not listed. Mail rows are listed whatever their
            // read flag.
            if (preRow[i].MailRead == 1) {
                continue;
            }

            MailBoxInfo info = new MailBoxInfo();

            info.msgTitle = preRow[i].Title;
            info.msgHead = preRow[i].Heading;
            info.msg = preRow[i].Message;
            info.serialID = preRow[i].PresentSerial;
            // Presents always take MsgType.Present, and their serial is the present serial rather
            // than a mail serial.
            info.msgType = MsgType.Present;
            info.itemType = preRow[i].ItemType;

            //プレゼント送信者
            user_mail_user_profile_data muser = _GetMailUser(preRow[i].SendID);
            if (muser != null){
                info.userName = muser.UserName;
                info.level = muser.Lv;
                // Present senders set no cardLv, unlike mail senders.
                info.cardID = muser.LeaderCardId;
                info.cardAttr = Card_getAttribute(info.cardID);
            }

            // Each unread present goes into the same receive box as mail.
            Mail_InsertRecvBox(info);
        }
    }

    #endregion



    #region ガチャ

    /// <summary>
    /// Base address that each download coroutine puts in front of its file name.
    /// </summary>
    private string IMAGE_URL = "http://gacha-assets.example/event_gacha/";

    /// <summary>
    /// ガチャデータ更新
    /// </summary>
    public override void Gacha_Update()
    {
        // Lists the non-permanent gacha ids and sets the event gacha count to match.
        mst_gacha_data[] dt = mst_gacha_table.Instance().GetDataAll();
        if(dt == null)return;

        int cnt = 0;
        // The event count is reset before the list is cleared, so a null table returns before
        // either step. In that case the old count and list remain.
        GameDocument.Doc.Gacha_setEventGachaCount(0);

        // The previous gacha list is cleared only after the table has loaded.
        this.Gacha_Delete();

        // Rows are inserted in table order.
        for (int i = 0; i < dt.Length; i++)
        {
            // Rows whose end date string equals one fixed value are treated as permanent and
            // skipped. The match is exact string equality.
            string endDate = dt[i].Publication_end;
            
            //ガチャ表示期間が2099は常設なので除外する
            if(endDate.Equals("2099-08-01 00:00:00"))continue;

            GachaInfo gacha = new GachaInfo();
            // Only the id is copied into GachaInfo.
            gacha.GachaID = dt[i].GachaID;
            this.Gacha_Insert(gacha);
            // Only non-permanent gacha rows are counted, so the count matches the inserted list.
            cnt = cnt + 1;
        }
        Debug.LogError("Gacha_UpdateGacha_UpdateGacha_UpdateGacha_UpdateGacha_UpdateGacha_Update!!");
        // The count is set through the shared GameDocument.Doc rather than through this.
        GameDocument.Doc.Gacha_setEventGachaCount(cnt);
    }


    public override int Gacha_DownloadEventGachaImage()
    {
        Debug.LogError("Gacha_DownloadEventGachaImage 1:");
        // An id of 0 means there is no event gacha, and it ends the call before any file check or
        // download.
        int eventGachaId = Gacha_GetEventGachaId();

        Debug.LogError("Gacha_DownloadEventGachaImage 1:" + eventGachaId);

        //イベントガチャが無い場合は終了
        if (eventGachaId == 0)
        {
            return 0;
        }

        //全ての画像がダウンロード済みなら終了
        if (GetEventGachaTextList(eventGachaId) != null
            && GetEventGachaEgachaImage(eventGachaId) != null
            && GetEventGachaBannerImage(eventGachaId) != null)
        {
            // A result of 1 means all files are present, 0 means a download is running and -1
            // means a step failed.
            _resultForDownloadGachaImage = 1;
            return eventGachaId;
        }

        //全てダウンロードしていない場合はガチャのテキストファイルをダウンロード
        //テキスト→バナー→Eガチャの順でダウンロードされるのでテキストファイルがダウンロードされていない時はバナーだけでなくEガチャ画像もダウンロードされる
        _resultForDownloadGachaImage = 0;
        // This returns at once and the coroutine runs on GmMain. Callers poll the result value,
        // which is 0 until the chain ends.
        GmMain.gGmMain.StartCoroutine(WWW_GetGachaText(eventGachaId));
        
        return eventGachaId;
    }

    /// <summary>
    /// First step of the chain. It downloads the gacha text file, saves it and then starts the
    /// banner step.
    /// </summary>
    IEnumerator WWW_GetGachaText(int eventGachaId)
    {
        // The file name is built from the event gacha id, so each event has its own text file.
        WWW www = new WWW(IMAGE_URL + "gacha_" + eventGachaId + ".txt");
        yield return www;
        // An error or an empty body counts as failure and stops the chain before the banner.
        if (www.error != null || www.size == 0)
        {
            _resultForDownloadGachaImage = -1;
            yield break;
        }
        // Saving the text runs in try, so an exception while writing sets -1 and stops the chain.
        try
        {
            string fileName = GetGachaTextFilename(eventGachaId);
            SaveText(fileName, www.text);
        }
        catch
        {
            Debug.LogError("WWW_GetGachaText Error:" + eventGachaId);
            _resultForDownloadGachaImage = -1;
            yield break;
        }
        // Text, banner and the E-gacha image run in sequence. Each step starts only after the
        // previous one is saved, and only the last step sets the result to 1.
        yield return GmMain.gGmMain.StartCoroutine(WWW_GetGachaBannerImage(eventGachaId));
    }
    /// <summary>
    /// Second step. It downloads the banner PNG, saves its bytes and starts the E-gacha step.
    /// </summary>
    IEnumerator WWW_GetGachaBannerImage(int eventGachaId)
    {
        WWW www = new WWW(IMAGE_URL + "gacha_banner_" + eventGachaId + ".png");
        yield return www;
        if (www.error != null || www.size == 0)
        {
            _resultForDownloadGachaImage = -1;
            Debug.LogError("WWW_GetGachaBannerImage Error:" + eventGachaId);
            yield break;
        }
        string fileName = GetGachaBannerImageFilename(eventGachaId);
        SaveBinary(fileName, www.bytes);
        yield return GmMain.gGmMain.StartCoroutine(WWW_GetGachaEgachaImage(eventGachaId));
    }
    /// <summary>
    /// Last step of the main chain. Only success here sets the result to 1.
    /// </summary>
    IEnumerator WWW_GetGachaEgachaImage(int eventGachaId)
    {
        WWW www = new WWW(IMAGE_URL + "gacha_Egacha_" + eventGachaId + ".png");
        yield return www;
        if (www.error != null || www.size == 0)
        {
            _resultForDownloadGachaImage = -1;
            Debug.LogError("WWW_GetGachaEgachaImage Error:" + eventGachaId);
            yield break;
        }
        string fileName = GetGachaEgachaImageFilename(eventGachaId);
        SaveBinary(fileName, www.bytes);
        _resultForDownloadGachaImage = 1;
    }
    /// <summary>
    /// The button and ten-pull button images form their own chain, which also ends by setting the
    /// result to 1.
    /// </summary>
    IEnumerator WWW_GetGachaBtnImage(int eventGachaId)
    {
        // Button image chain, started separately from the text chain, named with the same id
        // pattern.
        WWW www = new WWW(IMAGE_URL + "gacha_btn_" + eventGachaId + ".png");
        yield return www;
        if (www.error != null || www.size == 0)
        {
            _resultForDownloadGachaImage = -1;
            Debug.LogError("WWW_GetGachaBtnImage Error:" + eventGachaId);
            yield break;
        }
        string fileName = GetGachaBtnImageFilename(eventGachaId);
        SaveBinary(fileName, www.bytes);
        yield return GmMain.gGmMain.StartCoroutine(WWW_GetGachaBtn10Image(eventGachaId));
    }
    IEnumerator WWW_GetGachaBtn10Image(int eventGachaId)
    {
        // The ten-pull file name adds _10 after the id.
        WWW www = new WWW(IMAGE_URL + "gacha_btn_" + eventGachaId + "_10.png");
        yield return www;
        if (www.error != null || www.size == 0)
        {
            _resultForDownloadGachaImage = -1;
            Debug.LogError("WWW_GetGachaBtn10Image Error:" + eventGachaId);
            yield break;
        }
        string fileName = GetGachaBtn10ImageFilename(eventGachaId);
        SaveBinary(fileName, www.bytes);
        _resultForDownloadGachaImage = 1;
    }

    #endregion



    #region クエスト情報
    /// <summary>
    /// Builds the special quest title list from rows that are within their date window and have
    /// user progress. All-clear titles are marked cleared, and titles with a nonzero event id are
    /// counted.
    /// </summary>
    private void _specialQuestSetting(){

        List<TitleTable> l = new List<TitleTable>();

        int eventFlagCount =0;

        // Data is enumerated directly, so the table must be loaded. Quest_Update releases it after
        // all builders have run.
        foreach (mst_special_quest_data _row in mst_special_quest_table.Instance().Data){

            int TitleID = _row.SpecialQuestID;
            string TitleName = _row.SpecialQuestName;
            bool NewMissonFlag = true;
            bool ClearMissonFlag = false;

            Debug.LogWarning("TitleID:" + TitleID + "," + TitleName);


            //開催期間外ならパス
            if (!mst_special_quest_table.Instance().isDateTimeEnable(_row)) {
                // Rows outside their date window are logged above but not listed.
                continue;
            }



            //追加済みならスルー
            if (!user_special_mission_progress_table.Instance().isExistTitle(TitleID)) {
                // Titles with no progress rows for the user are skipped.
                continue;
            }
            
            // A fully cleared title is shown as cleared and not new. Others stay new.
            if (user_special_mission_progress_table.Instance().isMissionAllClear(TitleID) == true)
            {
                NewMissonFlag = false;
                ClearMissonFlag = true;
            }

            TitleTable e = new TitleTable(TitleID, TitleName, NewMissonFlag, ClearMissonFlag);
            e.eventFlag = _row.EventID;

            // Titles with a nonzero event id are counted, and the count is set before sorting.
            if (e.eventFlag != 0) {
                eventFlagCount ++;
            }

            l.Add(e);
        }

        //Totem外観用のNEWマークが出なくなる不具合対応
        //大本の原因は状況で苦しいところ、イベントフラグのフィルター効果はひとつしか設定できないので、
        //イベントフラグで２段目に並び替えることにする。
        
        setSPEventQuestNum(eventFlagCount);
        // For example, flags 0, 2, 0 with ids 3, 5, 7 sort to (0, 7), (0, 3), (2, 5).
        l.Sort(specialQuestSort);

        setSPTitleList(l.ToArray());
    }

    /// <summary>
    /// Comparison for List.Sort. A negative result puts src1 first.
    /// </summary>
    int specialQuestSort(TitleTable src1, TitleTable src2)
    {
        int event1 = 0;
        int event2 = 0;

        //イベントフラグが0以外はＤＢに存在しないのであるものを優先してくっつける
        event1 =  src1.eventFlag;
        event2 =  src2.eventFlag;

        // Titles sort by ascending event flag and then by descending title id, so among equal
        // flags the newest id comes first.
        int sa = event1 - event2;
        if (sa == 0)
        {
            //逆順に件をま
            sa = src2.id - src1.id;
        }

        return sa;
    }


    /// <summary>
    /// Builds the normal quest title list from quest rows that have user progress, marking
    /// all-clear titles cleared and not new.
    /// </summary>
    private void _questSetting()
    {
        List<TitleTable> l = new List<TitleTable>();

        foreach (mst_quest_data _row in mst_quest_table.Instance().Data)
        {
            int TitleID = _row.QuestID;
            string TitleName = _row.QuestName;
            bool NewMissonFlag = true;
            bool ClearMissonFlag = false;


            //追加済みならスルー
            //天照大神は検索に出てはいけないので、どちらにしても該当のユーザデータが無ければ除外
            if (!user_mission_progress_table.Instance().isExistTitle(TitleID)) {
                // Titles with no progress rows for the user are left out of the list.
                continue;
            }

            if (user_mission_progress_table.Instance().isMissionAllClear(TitleID) == true)
            {
                NewMissonFlag = false;
                ClearMissonFlag = true;
            }

            TitleTable e = new TitleTable(TitleID, TitleName, NewMissonFlag, ClearMissonFlag);
            l.Add(e);
        }
        setTitleList(l.ToArray());
    }

    //連作用タイトル一覧
    private void _tutorialQuestSetting()
    {
        // Lists every tutorial title as new and not cleared, with no progress check.
        List<TitleTable> l = new List<TitleTable>();

        foreach (mst_tutorial_quest_data _row in mst_tutorial_quest_table.Instance().Data)
        {
            int TitleID = _row.TutorialQuestID;
            string TitleName = _row.TutorialQuestName;
            bool NewMissonFlag = true;
            bool ClearMissonFlag = false;

            TitleTable e = new TitleTable(TitleID, TitleName, NewMissonFlag, ClearMissonFlag);
            l.Add(e);
        }
        setTutorialTitleList(l.ToArray());
    }



    /// <summary>
    /// Builds the normal mission list from mission rows that have user progress, with new and
    /// cleared flags from the progress table.
    /// </summary>
    private void _missionSetting()
    {
        List<MissionTable> l = new List<MissionTable>();

        foreach (mst_mission_data rowdata in mst_mission_table.Instance().Data)
        {

            //追加済みならスルー
            if (!user_mission_progress_table.Instance().isExistMission(rowdata)) {
                continue;
            }


            int TitleID = rowdata.QuestID;
            int MissonNO = rowdata.MissionID;
            string MissonName = rowdata.MissionName;
            // The mission list index is zero-based while MissionID starts at 1. For example,
            // MissionID 1 gets index 0.
            int _MissonNO = MissonNO - 1;
            // A mission starts as cleared and not new. Entered-once marks it new and not cleared,
            // and a failed clear check then forces cleared off.
            bool NewMissonFlag = false;
            bool ClearMissonFlag = true;

            if (user_mission_progress_table.Instance().isEntryOnce(rowdata) == true)
            {
                NewMissonFlag = true;
                ClearMissonFlag = false;
            }

            // Never entered and cleared gives not new and cleared. Never entered and not cleared
            // gives neither flag. Entered once gives new and not cleared either way.
            if (user_mission_progress_table.Instance().isClear(rowdata) == false)
            {
                ClearMissonFlag = false;
            }

            MissionTable e = new MissionTable(_MissonNO, TitleID, MissonNO, MissonName, NewMissonFlag, ClearMissonFlag);
            e.energy = rowdata.Stamina;
            e.battleCount = rowdata.BattleCnt;

            l.Add(e);
        }

        setMissionList(l.ToArray());
    }

    /// <summary>
    /// Same flag rules as _missionSetting, but every special mission row is listed with no
    /// existence check.
    /// </summary>
    private void _specialMissionSetting()
    {
        List<MissionTable> l = new List<MissionTable>();

        foreach (mst_special_mission_data rowdata in mst_special_mission_table.Instance().Data)
        {
            int TitleID = rowdata.SpecialQuestID;
            int MissonNO = rowdata.SpecialMissionID;
            string MissonName = rowdata.SpecialMissionName;
            int _MissonNO = MissonNO - 1;
            bool NewMissonFlag = false;
            bool ClearMissonFlag = true;

            if (user_special_mission_progress_table.Instance().isEntryOnce(rowdata) == true)
            {
                NewMissonFlag = true;
                ClearMissonFlag = false;
            }

            if (user_special_mission_progress_table.Instance().isClear(rowdata) == false)
            {
                ClearMissonFlag = false;
            }

            MissionTable e = new MissionTable(_MissonNO, TitleID, MissonNO, MissonName, NewMissonFlag, ClearMissonFlag);
            e.energy = rowdata.Stamina;
            e.battleCount = rowdata.BattleCnt;

            l.Add(e);
        }

        setSPMissionList(l.ToArray());
    }

    /// <summary>
    /// Lists every tutorial mission as new and not cleared, with index MissionID minus 1.
    /// </summary>
    private void _tutorialMissionSetting()
    {
        List<MissionTable> l = new List<MissionTable>();

        foreach (mst_tutorial_mission_data rowdata in mst_tutorial_mission_table.Instance().Data)
        {
            int TitleID = rowdata.TutorialQuestID;
            int MissonNO = rowdata.TutorialMissionID;
            string MissonName = rowdata.TutorialMissionName;
            int _MissonNO = MissonNO - 1;
            bool NewMissonFlag = true;
            bool ClearMissonFlag = false;
            
            MissionTable e = new MissionTable(_MissonNO, TitleID, MissonNO, MissonName, NewMissonFlag, ClearMissonFlag);
            e.energy = rowdata.Stamina;
            e.battleCount = rowdata.BattleCnt;
            l.Add(e);
        }
        setTutorialMissionList(l.ToArray());
    }

    /// <summary>
    /// クエスト情報更新
    /// </summary>
    public override void Quest_Update()
    {
        //クエスト情報 一括登録-----------------------------------------

        this._questSetting();
        // Quest lists are built before mission lists. All six builders share the tables released
        // below.
        this._specialQuestSetting();
        this._tutorialQuestSetting();

        this._missionSetting();
        this._specialMissionSetting();
        this._tutorialMissionSetting();

        // The quest and progress tables are released only after all six list builders have read
        // them. Moving a release above a builder leaves that builder without data.
        User.SQLiteModule.MstDB.mst_quest_table.Instance().releaseDB();
        // Each table is released after all six builders, so none of them reads a released table.
        User.SQLiteModule.MstDB.mst_special_quest_table.Instance().releaseDB();
        User.SQLiteModule.MstDB.mst_tutorial_quest_table.Instance().releaseDB();
        User.SQLiteModule.MstDB.mst_mission_table.Instance().releaseDB();
        User.SQLiteModule.MstDB.mst_special_mission_table.Instance().releaseDB();
        User.SQLiteModule.MstDB.mst_tutorial_mission_table.Instance().releaseDB();
        User.SQLiteModule.UserDB.user_mission_progress_table.Instance().releaseDB();
        User.SQLiteModule.UserDB.user_special_mission_progress_table.Instance().releaseDB();

        //----------------------------------------------------------------
    }
    #endregion



    #region Buff 
    /// <summary>
    /// Powerup一覧
    /// </summary>
    public override void Buff_Update()
    {
        // A null table returns before Buff_Delete, so the previous list stays.
        mst_mission_card_powerup_data[] dt = mst_mission_card_powerup_table.Instance().GetDataAll();
        if (dt == null) return;

        this.Buff_Delete();

        for (int i = 0; i < dt.Length; i++)
        {
            BuffInfo info = new BuffInfo();

            info.QuestID = dt[i].SpecialQuestID;
            info.MissionID = dt[i].SpecialMissionID;
            info.CardID = dt[i].CardID;
            info.Magnification = dt[i].Magnification;
            // One buff per row, keyed by special quest, special mission and card, with its
            // magnification.
            this.buff_Insert(info);
        }
    }
    #endregion



    #region ショップフィールド
    /// <summary>
    /// Searches the Android price rows loaded in ShopItem_Update. It returns null outside that
    /// method, because the array is cleared at its end.
    /// </summary>
    private mst_shopitem_android_data __GetShopItemAndroid(int itemID)
    {
        if (ShopAndroidDt == null) return null;
        foreach (mst_shopitem_android_data row in ShopAndroidDt)
        {
            if (row.ItemID == itemID)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// Same as the Android lookup, over the iOS price rows.
    /// </summary>
    private mst_shopitem_ios_data __GetShopItemIOS(int itemID)
    {
        if (ShopIOSDt == null) return null;

        foreach (mst_shopitem_ios_data row in ShopIOSDt)
        {
            if (row.ItemID == itemID)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// Refreshes the weapon shop, then rebuilds the shop item list with platform-specific product
    /// id, quantity and price, and finally drops the raw tables.
    /// </summary>
    public override void ShopItem_Update()
    {
        // Without a user id, neither the shop items nor the weapon shop are refreshed.
        if (WelteNix.GmDefine.USER_ID == 0)
        {
            return;
        }

        //交換武器情報
        ShopWeapon_Update();

        // The shop tables load after the weapon shop refresh, which runs whether or not these
        // loads succeed.
        ShopAndroidDt = mst_shopitem_android_table.Instance().GetDataAll();
        ShopIOSDt = mst_shopitem_ios_table.Instance().GetDataAll();
        ShopDt = mst_shopitem_table.Instance().GetDataAll();

        // A null item table skips the rebuild, but the arrays are still cleared below.
        if (ShopDt != null)
        {
            // The item list is cleared only when the shop table loaded, so a null table keeps the
            // previous items.
            this.ShopItem_Clear();
            for (int i = 0; i < ShopDt.Length; i++)
            {
                ShopItemInfo info = new ShopItemInfo();
                info.ItemID = ShopDt[i].ItemID;
                info.Name = ShopDt[i].Name;
                info.Type = ShopDt[i].Type;
                info.Value = ShopDt[i].Value;
                info.Payment = ShopDt[i].Payment;
                // Windows uses the Android price table. Other platforms keep no product id,
                // quantity or price.
                switch (WelteNix.GmDefine.TARGET_PRATFORM)
                {
                    case WelteNix.GmDefine.PRATFORM.WINDOWS:
                    case WelteNix.GmDefine.PRATFORM.ANDROID:
                        {
                            mst_shopitem_android_data android = this.__GetShopItemAndroid(info.ItemID);
                            if (android != null)
                            {
                                info.productID = android.ProductID;
                                info.Quantity = android.Qunantity;
                                info.Price = android.Price;
                            }
                        }
                        break;

                    case WelteNix.GmDefine.PRATFORM.IOS:
                        {
                            mst_shopitem_ios_data ios = this.__GetShopItemIOS(info.ItemID);
                            if (ios != null)
                            {
                                info.productID = ios.ProductID;
                                info.Quantity = ios.Qunantity;
                                info.Price = ios.Price;
                            }
                        }
                        break;
                }
                // Items are inserted even when no platform price row matched. Their product fields
                // then stay unset.
                this.ShopItem_Insert(info);
            }
        }

        // The raw tables are dropped after copying, and GC.Collect releases them. The built
        // ShopItemInfo list is all that remains.
        ShopAndroidDt = null;
        ShopIOSDt = null;
        ShopDt = null;
        // The collect runs on every call that passes the user id check, including when the item
        // table was null.
        GC.Collect();
    }
    #endregion



    #region ユーザー情報初期更新

    //カードナンバーから新規かりか算出
    private bool _checkCardNew(int cardid,out int cardSerial)
    {
        // Reads the new-result table on each call rather than the NewResultDTAll cache.
        cardSerial = 0;
        user_card_new_result_data[] cardNew = user_card_new_result_table.Instance().GetDataAll();

        if (cardNew != null)
        {
            for (int i = 0; i < cardNew.Length; i++)
            {
                // Returns the serial of the first new result row with this card id, with true.
                // Otherwise the serial is 0 and the result false.
                if (cardNew[i].CardID == cardid)
                {
                    cardSerial = cardNew[i].CardSerial;
                    return true;
                }
            }
        }
        return false;
    }


    //バトル結果のドロップカードが被ってたらチェック
    private bool _isOverlap(int cardid)
    {
        // Ten slots, the same range that UserData_Update clears before filling.
        int Drop_MAX = 10;

        // Drop slots 0 to 9 are checked. A slot counts only when it holds this card id and is
        // marked new.
        for (int i = 0; i < Drop_MAX; i++)
        {
            if (BatResult_getDropCardID(i) == cardid && BatResult_isDropCardNew(i))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Copies the user row into base state, then server time lag, stamina and login times,
    /// next-level exp, event points, battle result drops and summary, and owned weapons.
    /// </summary>
    public override void UserData_Update()
    {
        if (WelteNix.GmDefine.USER_ID == 0)
        {
            return;
        }

        user_data_table _tbl = user_data_table.Instance();
        // A null table singleton returns before anything is set.
        if (_tbl == null) return;

        user_data_data UserData = _tbl.FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
        // The master row supplies only the server time below.
        user_master_data masterdata = user_master_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);

        if (UserData != null) {

            // The energy held before this update is compared with the new value below.
            int oldEnergy = getEnergy();
            int SvEnergy = UserData.Stamina;

            // The energy update time moves only when the stored stamina differs from the new
            // value.
            if (oldEnergy != SvEnergy) {
                setEnergyUpdateTime(DateTime.Now);
            }

            setUserName(UserData.UserName);
            setUserID(UserData.UserID);
            setEnergyMax(UserData.StaminaMax);
            setEnergy(UserData.Stamina);
            setLv(UserData.Lv);
            setCardMax(UserData.CardCntMax);
            setCore(UserData.CoreCnt);
            setExp(UserData.Exp);
            setCoin(UserData.CoinCnt);
            setCost(UserData.Cost);
            setFriendPoint(UserData.Fp);

            setActiveDeckID(UserData.ActiveDeckID);
            setFriendCntMax(UserData.FriendCntMax);
            setWeaponID(UserData.WeaponID);

            setEvaNo(UserData.InitEvaNo);

            //マスタデータのサーバー時間取得
            if (DateConverter.isValid(masterdata.ServerTime)) {
                // ParseExact is given a null format provider, so the current culture applies to
                // DATE_FORMAT.
                DateTime svTime = DateTime.ParseExact(masterdata.ServerTime, WelteNix.GmDefine.DATE_FORMAT, null);
                setSvTime(svTime);

                // The lag is local time minus server time in whole seconds. For example, a local
                // clock 90 s ahead gives 90.
                TimeSpan span = DateTime.Now.Subtract(svTime);
                setTimeLag((int)span.TotalSeconds);
            }


            //スタミナ回復時刻
            if (DateConverter.isValid(UserData.StaminaDt))
            {
                DateTime staminaTime = DateTime.ParseExact(UserData.StaminaDt, WelteNix.GmDefine.DATE_FORMAT, null);
                setStaminaTime(staminaTime);
            }

            //最終ログイン
            if (DateConverter.isValid(UserData.LoginDt))
            {
                DateTime login = DateTime.ParseExact(UserData.LoginDt, WelteNix.GmDefine.DATE_FORMAT, null);
                setLogin(login);
            }


            // Next-level exp comes from the level table row for Lv + 1.
            mst_lv_user_table mst = mst_lv_user_table.Instance();
            if (mst != null)
            {
                //更新用経験地を再査定しておく
                mst_lv_user_data lvdat = mst.FindFromPrimaryKey(UserData.Lv + 1);

                // When no row exists for the next level, need exp keeps its previous value.
                if (lvdat != null)
                {
                    setNeedExp(lvdat.Exp);
                }
            }

            //スタミナゲージ情報最新化
            User.LayoutUpperInfoEventListener.updateSvStamina();
        }
        //@note 変更予定
        user_event_point_data epoint = user_event_point_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
        // The event point is set only when the user has an event point row.
        if (epoint != null) {
            setEventPoint(epoint.EventPoint);
        }

        //#####################################
        //ユーザー戦闘結果情報取得
        //
        //#####################################
        //カード結果
        user_mission_result_card_data[] drop = user_mission_result_card_table.Instance().GetDataAll();
        if (drop != null)
        {

            //情報を作る前にクリア
            for (int i = 0; i < 10; i++)
            {
                // Slots 0 to 9 are reset to empty and not new before filling, so _isOverlap sees
                // only slots filled in this pass.
                BatResult_setDropCard(i, 0, 0, false,0);
            }

            //カードが含まれるドロップカードの中身を捕捉
            for (int i = 0; i < drop.Length; i++)
            {
                // Rows fill slots by array index, not by drop_no.
                int cardSerial = 0;

                BattleResultCard info = new BattleResultCard();
                info.dropNo = drop[i].drop_no;
                info.cardID = drop[i].cardID;
                info.isNew = this._checkCardNew(info.cardID, out cardSerial);
                info.cardSerial = cardSerial;

                //被ってたら初期化
                if (this._isOverlap(info.cardID)) {
                    // For example, drops A then A: slot 0 is new; when slot 1 is built, slot 0
                    // already holds A marked new, so slot 1 becomes not new with serial 0.
                    info.isNew = false;
                    info.cardSerial = 0;
                }
                BatResult_setDropCard(i, info);
            }
        }

        //実行結果
        user_mission_result_data[] result = user_mission_result_table.Instance().GetDataAll();
        // Each result row is passed to BatResult_setResult in order.
        if (result != null)
        {
            for (int i = 0; i < result.Length; i++)
            {
                BattleResultData info = new BattleResultData();

                info.titleID = result[i].questID;
                info.missionNo= result[i].missionID;
                info.missionType = result[i].missionType;
                info.coin = result[i].coin;
                info.exp = result[i].exp;
                //エンジョイポイント
                info.eventPoint= result[i].scoreEventPoint;

                //イベント報酬
                user_event_reward_data er = user_event_reward_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
                // The reward and support rows are read once per result row and do not depend on
                // it, so every result gets the same values.
                info.eventReward = string.Empty;

                if (er != null) {
                    info.eventReward = er.AchieveText;
                }



                user_mission_result_support_data[] SupDt = user_mission_result_support_table.Instance().GetDataAll();

                if (SupDt != null)
                {
                    // Each support row overwrites the same fields, so the last row wins.
                    for (int j = 0; j < SupDt.Length; j++)
                    {
                        info.supuserID = SupDt[j].SupportID;
                        info.supcardID = SupDt[j].CardID;
                        info.supcardLv = SupDt[j].CardLv;
                        info.supuserStatus = SupDt[j].State;
                    }
                }

                //情報最新化
                BatResult_setResult(info);
            }
        }
        #region 武器情報

        user_weapon_collection_data[] weaponData = user_weapon_collection_table.Instance().GetDataAll();

        // ユーザーが所持しているか?
        if (weaponData != null)
        {
            // 消しておく
            Weapon_Delete();

            // The owned weapon list is cleared and rebuilt only when the collection table loaded.
            for(int i = 0; i < weaponData.Length; i++)
            {
                HaveWeaponInfo info = new HaveWeaponInfo();

                info.WeaponID = weaponData[i].WeaponID;
                
                Weapon_Insert(info);
            }
        }

        #endregion
    }

    #endregion

    #region サポートユーザー

    /// <summary>
    /// Builds support users from the assist player rows, fills their card details from the assist
    /// card rows, then stores the array.
    /// </summary>
    public override void SupUser_Update()
    {
        // フレンド
        user_assist_player_data[] assistUserDT = user_assist_player_table.Instance().GetDataAll();
        if (assistUserDT == null)
        {
            Debug.LogWarning("assist_player_dataの取得失敗");
            return;
        }

        List<GameDocument.SupUser> supuser_list = new List<GameDocument.SupUser>();
        for (int i = 0; i < assistUserDT.Length; i++)
        {
            int userid = assistUserDT[i].AssistPlayerId;
            string name = assistUserDT[i].UserName;
            int lv = assistUserDT[i].Lv;
            int friend = assistUserDT[i].Friend;
            // The card id here is the one from the player row. Assist card rows may overwrite it
            // below.
            int cardid = assistUserDT[i].CardID;
            
            // Attribute and cost come from the cached master card list. They are 0 when the card
            // is not found or the list has not been loaded.
            int attr = Card_getAttribute(cardid);
            int cost = Card_getCardCost(cardid);

            // Attribute and cost are taken from the cached master list before the constructor
            // runs.
            GameDocument.SupUser suppInfo = new GameDocument.SupUser(userid, name, lv, friend, cardid, attr, 0, 0, cost);

            //支援してくれるプレイヤーさんの詳細時間を出したいので無加工でＤＢから持ってくる
            if (DateConverter.isValid(assistUserDT[i].LoginDt)) {
                suppInfo.loginDt = DateTime.ParseExact(assistUserDT[i].LoginDt, WelteNix.GmDefine.DATE_FORMAT, null);
            }
            if (DateConverter.isValid(assistUserDT[i].ActiveDt)) {            
                suppInfo.activeDt = DateTime.ParseExact(assistUserDT[i].ActiveDt, WelteNix.GmDefine.DATE_FORMAT, null);
            }


            // LimitHour is copied only together with a valid SetDt.
            if (DateConverter.isValid(assistUserDT[i].SetDt))
            {
                suppInfo.SetDt = DateTime.ParseExact(assistUserDT[i].SetDt, WelteNix.GmDefine.DATE_FORMAT, null);
                suppInfo.LimitHour = assistUserDT[i].LimitHour;
            }
            supuser_list.Add(suppInfo);
        }

        // Searches the local list by user id and calls back on every match.
        System.Action<int, System.Action<GameDocument.SupUser>> _find = (

            userid, callback) => {

                // Every support user with a matching id receives the callback, not only the first
                // one.
                for (int i = 0; i < supuser_list.Count; i++) {
                    if (supuser_list[i].userid == userid) {
                        callback(supuser_list[i]);
                    }
                }

            };


        user_assist_card_data[] assistCardDT = user_assist_card_table.Instance().GetDataAll();
        if (assistCardDT != null)
        {
            for (int i = 0; i < assistCardDT.Length; i++)
            {
                // The callback runs synchronously inside _find, so it reads the current row of
                // assistCardDT.
                _find(assistCardDT[i].AssistPlayerId, (user) => {

                    // Values from the assist card row overwrite the card id and stats, so a later
                    // card row for the same player replaces an earlier one.
                    user.cardid_serial = assistCardDT[i].CardSerial;
                    user.cardid = assistCardDT[i].CardID;
                    user.cardLv = assistCardDT[i].Lv;
                    user.cardHP = assistCardDT[i].Hp;
                    user.cardExp = assistCardDT[i].Exp;
                    user.cardHeal = assistCardDT[i].Recovery;
                    user.cardAtk = assistCardDT[i].Attackpoint;

                    // Name, level cap and skill texts come from the caches that PlayerDeck_Update
                    // fills.
                    mst_card_data mastData = GetMstCard(user.cardid);
                    if (mastData != null) {

                        user.cardNeedExp = mastData.NeedExp;
                        user.cardMaxLv = mastData.MaxLevel;
                        user.cardName = mastData.CardName;
                        user.cardAttr = mastData.AttrLeader;

                        int lskillID = mastData.LeaderSkillID;
                        int flskillID = mastData.SupportSkillID;

                        mst_leader_skill_data lskillmst = GetMstLeaderSkill(lskillID);
                        if (lskillmst != null) {
                            user.lskillName = lskillmst.LeaderSkillName;
                            user.lskillDet = lskillmst.LeaderSkillDetail;
                        }

                        mst_support_skill_data supskillmst = GetMstSupSkill(flskillID);
                        if (supskillmst != null) {
                            user.flskillName = supskillmst.SuportSkillName;
                            user.flskillDet = supskillmst.SuportSkillDetail;
                        }
                    }

                });
            }
        }

        //サポートユーザーを作った状態でコールする事が仕様上好ましいので

        setSupUsers(supuser_list.ToArray());

    }

    #endregion

    #region 武器

    /// <summary>
    /// Rebuilds the master weapon list and sets the total weapon count.
    /// </summary>
    public override void Weapon_Update()
    {
        mst_weapon_data[] weapon = mst_weapon_table.Instance().GetDataAll();
        mst_weapon_skill_data[] weaponSkill = mst_weapon_skill_table.Instance().GetDataAll();

        if (weapon == null)
        {
            return;
        }

        if (weaponSkill == null)
        {
            return;
        }

        // Both counters start at 0, and cnt_mst is the one passed to the count setter.
        int cnt = 0;
        int cnt_mst = 0;

        // The count is reset before the master list is cleared. A null weapon or skill table
        // returns before both.
        GameDocument.Doc.Weapon_SetAllWeaponCount(0);

        WeaponMst_Delete();

        for (int i = 0; i < weapon.Length; i++)
        {
            WeaponInfo info = new WeaponInfo();
            info.WeaponID = weapon[i].WeaponID;
            info.WeaponName = weapon[i].WeaponName;
            info.WeaponSkillID = weapon[i].WeaponSkillID;
            info.WeaponType = weapon[i].WeaponType;
            info.WeaponImgID = weapon[i].Image1ID;

            //サーバーから取得しているのは１つ目だけ
            if (i < weaponSkill.Length)
            {
                // Skill names are paired by array position, not by WeaponSkillID. Weapon row 2
                // gets skill row 2's name, and rows past the skill array keep none.
                info.WeaponSkillName = weaponSkill[i].WeaponSkillName;
                info.WeaponSkillDetail = weaponSkill[i].WeaponSkillDetail;
            }

            //武器マスタは全てInsert
            WeaponMst_Insert(info);

            // Every weapon row is inserted and counted, with or without a skill name.
            cnt_mst = cnt_mst + 1;
        }

        // The count covers every master weapon inserted.
        GameDocument.Doc.Weapon_SetAllWeaponCount(cnt_mst);

    }

    /// <summary>
    /// Rebuilds the weapon shop list and its count from the shop weapon table.
    /// </summary>
    public override void ShopWeapon_Update()
    {
        mst_shop_weapon_data[] dt = mst_shop_weapon_table.Instance().GetDataAll();
        if (dt == null) return;

        int cnt = 0;

        // The shop count is reset before the list is cleared. A null table returns before both,
        // keeping the old values.
        Weapon_SetWeaponShopAllCount(0);

        this.ShopWeapon_Delete();
        for (int i = 0; i < dt.Length; i++)
        {
            ShopWeaponInfo info = new ShopWeaponInfo();
            // Each entry copies only the product id, weapon id and price.
            info.ProductID = dt[i].ProductID;
            info.WeaponID = dt[i].WeaponID;
            info.Price = dt[i].Price;
            this.ShopWeapon_Insert(info);
            cnt = cnt + 1;
        }

        // The count equals the number of rows inserted, because every row is added.
        Weapon_SetWeaponShopAllCount(cnt);

    }

    #endregion
}
