/*
 * Builds a fixed offline player profile on top of GameDocument. The constructor sets status
 * values, inserts twenty owned cards with random levels and per-instance serials, and registers
 * drop cards. It then fills six decks of five entries from MyCard_getCardID results for indices 0
 * to 9 and hands the static quest, mission and helper-user tables to the base setters. Card
 * attribute, rarity and name lookups are overridden to read the TESTCardData table. UserDataDelete
 * is overridden to do nothing.
 */
using System;

using GameDoc;


/// <summary>
/// テスト用プレイヤーデータ群
/// Test player data groups.
/// </summary>

internal class GameDocument_localtest : GameDocument
{
    /// <summary>
    /// Counter behind the upper part of each card serial. MyCard_Insert pre-increments it, so the
    /// first inserted card gets 1 and the twentieth gets 20.
    /// </summary>
    int TEST_silial;   //serial
    /// <summary>
    /// Instance field initializers run before the constructor body, so this generator already
    /// exists when the constructor calls MyCard_Insert. It is created without a seed, so card
    /// levels differ from run to run.
    /// </summary>
    Random TEST_rnd = new Random();


    protected internal GameDocument_localtest()
    {
        setUserName("プレイヤー名");    // プレイヤー名
        setCoin(5000);
        setLv(99);
        setEnergy(99);
        setEnergyMax(99);
        setExp(99);
        setNeedExp(100);
        setCore(99);                    // コアカード
        setCardNum(99);
        setCardMax(99);


        /* ---------------   MyCards　所持カード ------------ */
        MyCard_Insert(1);
        // Twenty inserts in all, card ids 1 to 5 four times each. Each insert gets its own serial,
        // so copies of one id stay distinguishable.
        MyCard_Insert(2);
        MyCard_Insert(3);
        MyCard_Insert(4);
        MyCard_Insert(5);
        MyCard_Insert(3);
        MyCard_Insert(2);
        MyCard_Insert(1);
        MyCard_Insert(4);
        MyCard_Insert(5);
        MyCard_Insert(1);
        MyCard_Insert(1);
        MyCard_Insert(2);
        MyCard_Insert(2);
        MyCard_Insert(3);
        MyCard_Insert(3);
        MyCard_Insert(4);
        MyCard_Insert(4);
        MyCard_Insert(5);
        MyCard_Insert(5);
        /* ---------------   戦闘ドロップカード ------------ */
        BatData_setDropCard(1, 1);
        BatData_setDropCard(2, 2);
        BatData_setDropCard(3, 3);
        BatData_setDropCard(4, 4);

        /* ------------------------ デッキ ---------------- */
        PlayerDeck_setCard(0, 0, MyCard_getCardID(0));
        // Each group of calls fills second-argument positions 0 to 4 for one first-argument value,
        // from 0 to 5.
        PlayerDeck_setCard(0, 1, MyCard_getCardID(1));
        PlayerDeck_setCard(0, 2, MyCard_getCardID(2));
        PlayerDeck_setCard(0, 3, MyCard_getCardID(3));
        PlayerDeck_setCard(0, 4, MyCard_getCardID(4));  // リーダー設定
 
        // Indices passed to MyCard_getCardID can repeat, here 2 at both positions 2 and 3, so the
        // same owned entry can sit in two positions.
        PlayerDeck_setCard(1, 0, MyCard_getCardID(1));
        PlayerDeck_setCard(1, 1, MyCard_getCardID(0));
        PlayerDeck_setCard(1, 2, MyCard_getCardID(2));
        PlayerDeck_setCard(1, 3, MyCard_getCardID(2));
        PlayerDeck_setCard(1, 4, MyCard_getCardID(3));  // リーダー設定

        // This group reads indices 5 to 9, the highest used anywhere. It relies on at least ten
        // cards having been inserted above.
        PlayerDeck_setCard(2, 0, MyCard_getCardID(5));
        PlayerDeck_setCard(2, 1, MyCard_getCardID(6));
        PlayerDeck_setCard(2, 2, MyCard_getCardID(7));
        PlayerDeck_setCard(2, 3, MyCard_getCardID(8));
        PlayerDeck_setCard(2, 4, MyCard_getCardID(9));
        
        PlayerDeck_setCard(3, 0, MyCard_getCardID(0));
        PlayerDeck_setCard(3, 1, MyCard_getCardID(3));
        PlayerDeck_setCard(3, 2, MyCard_getCardID(2));
        PlayerDeck_setCard(3, 3, MyCard_getCardID(4));
        PlayerDeck_setCard(3, 4, MyCard_getCardID(6));
        
        PlayerDeck_setCard(4, 0, MyCard_getCardID(0));
        PlayerDeck_setCard(4, 1, MyCard_getCardID(3));
        PlayerDeck_setCard(4, 2, MyCard_getCardID(2));
        PlayerDeck_setCard(4, 3, MyCard_getCardID(4));
        PlayerDeck_setCard(4, 4, MyCard_getCardID(8));

        // Indices 0 and 1 each appear twice in this group.
        PlayerDeck_setCard(5, 0, MyCard_getCardID(0));
        PlayerDeck_setCard(5, 1, MyCard_getCardID(0));
        PlayerDeck_setCard(5, 2, MyCard_getCardID(1));
        PlayerDeck_setCard(5, 3, MyCard_getCardID(1));
        PlayerDeck_setCard(5, 4, MyCard_getCardID(2));



        /* ---------------------------------------------------
            クエストリストと特殊リストの設定
           ---------------------------------------------------- */

        setTitleList(gQuestTable);
        // Static field initializers finish before any instance constructor runs, so these tables
        // are already built when they are passed here.
        setSPTitleList(gSPQuestTable);

        setMissionList(gChildQuestTable);
        setSPMissionList(gChildSPQuestTable);

        // 助っ人ユーザーのテストデータ
        setSupUsers(gSupUsers);
    }


    /// <summary>
    /// クエストリスト 通常時の値 
    /// </summary>
    public static TitleTable[] gQuestTable = new TitleTable[]
    {
        new TitleTable(1, "クエストテスト１", false, true),
        new TitleTable(2, "クエストテスト２", false, true),
        new TitleTable(3, "クエストテスト３", false, true),
        new TitleTable(4, "クエストテスト４", false, true),
        new TitleTable(5, "クエストテスト５", false, true),
        new TitleTable(6, "クエストテスト６", false, true),
        new TitleTable(7, "クエストテスト７", false, true),
        new TitleTable(8, "クエストテスト８", false, true),
        new TitleTable(9, "クエストテスト９", true, false),

    };


    /// <summary>
    /// クエストリスト 特殊時の値 
    /// </summary>
    public static TitleTable[] gSPQuestTable = new TitleTable[]
    {
        new TitleTable(1, "特殊クエストテスト１", true, false),
        new TitleTable(2, "特殊クエストテスト２", true, false),
        new TitleTable(3, "特殊クエストテスト３", false, true),
    };

    

    /// <summary>
    /// クエストミッションリスト 通常時の値
    /// </summary>
    public static MissionTable[] gChildQuestTable = new MissionTable[]
    {
        new MissionTable(0, 1, 1, "【１】のクエスト１", true, false),
        new MissionTable(1, 1, 2, "【１】のクエスト２", true, false),
        new MissionTable(2, 1, 3, "【１】のクエスト３", true, false),
        new MissionTable(0, 2, 1, "【２】のクエスト１", true, false),
        new MissionTable(1, 2, 2, "【２】のクエスト２", true, false),
        new MissionTable(2, 2, 3, "【２】のクエスト３", true, false),
        new MissionTable(0, 3, 1, "【３】のクエスト１", true, false),
        new MissionTable(1, 3, 2, "【３】のクエスト２", true, false),
        new MissionTable(2, 3, 3, "【３】のクエスト３", true, false),


    };
    // 特殊時の値
    public static MissionTable[] gChildSPQuestTable = new MissionTable[]
    {
        new MissionTable(0, 1, 1, "【１】の特殊クエスト１", true, false),
        new MissionTable(0, 2, 1, "【２】の特殊クエスト１", true, false),
        new MissionTable(1, 2, 2, "【２】の特殊クエスト２", true, false),
        new MissionTable(0, 3, 1, "【３】の特殊クエスト１", true, false),
        new MissionTable(1, 3, 2, "【３】の特殊クエスト２", true, false),
        new MissionTable(2, 3, 3, "【３】の特殊クエスト３", true, false),

    };
        

    
    /// <summary>
    /// 助っ人ユーザーテストデータ
    /// </summary>
    public static SupUser[] gSupUsers = new SupUser[]
    {
        new SupUser(0, "ユーザー００", 10, 0,  4, 1, 10, 250, 10),
        new SupUser(1, "シンジくん", 10, 0, 1, 1, 10, 350, 10),
        new SupUser(2, "れい", 20, 1, 2, 2, 15, 450, 10),
        new SupUser(3, "しきなみ", 30, 1, 3, 3, 20, 550, 10),
        new SupUser(4, "shikinami", 40, 0, 4, 4, 25, 650, 10),
        new SupUser(5, "助っ人その５", 99, 1, 5, 5, 30, 750, 10),
    };



    /// <summary>
    /// Creates a GameDocument.CardInfo for the given card id and appends it to the base MyCards
    /// collection, which the deck setup above reads from.
    /// </summary>
    private void MyCard_Insert(int cardid)
    {
        // GameDocumentで定義しているデータ構造で　MyCardsに値をいれる。

        GameDocument.CardInfo cardInfo = new GameDocument.CardInfo();

        // カード情報をパラメータに格納
        cardInfo.cardid = cardid;
        // Random.Next(99) returns 0 to 98, so a level of 99 is never produced here.
        cardInfo.level = TEST_rnd.Next(99);
        // Puts the counter above bit 16 and the card id in the low 16 bits. For example, the third
        // insert with card 3 gives (3 << 16) | 3 = 196611. A card id above 65535 would spill into
        // the counter bits.
        cardInfo.serial = ((++TEST_silial) << 16) | cardid;

        MyCards.Add(cardInfo);
    }



    // カード属性.

    public override int Card_getAttribute( int charaid )
    {
        // Ids missing from the TESTCardData table give 0.
        return TESTCardData.getAttribute( charaid );
    }



    // カードレアリティ.

    public override int Card_getRarity( int charaid )
    {
        // Ids missing from the table give 0.
        return TESTCardData.getRarity( charaid );
    }



    // カード名.

    public override string Card_getName( int charaid )
    {
        // Ids missing from the table give "NoName".
        return TESTCardData.getName( charaid );
    }


    /// <summary>
    /// フォルダ削除試験用
    /// </summary>


    public override void UserDataDelete()
    {
        // 試験の為ここでセーブデータを削除しない
    }
}
