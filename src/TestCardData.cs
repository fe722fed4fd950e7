/// <summary>
/// test card data.
/// カードデータ（テストデータのコピー）
/// </summary>

internal class TESTCardData
{
    /// <summary>
    /// /// カードデータ本体のクラス /// 
    /// </summary>
    public TESTCardData( int charaid, int attribute, int rarity, string name )
    {
        // Stores the four values as given; nothing is validated.
        this.charaid = charaid;
        this.attribute = attribute;
        this.rarity = rarity;
        this.name = name;
    }

    /// <summary>
    /// Five entries with charaid 1 to 5, attribute equal to the id and rarity 1. Every lookup below
    /// scans this array in order, and the first match wins.
    /// </summary>
    static readonly TESTCardData[] gCardTbl = new TESTCardData[]
    {
        new TESTCardData( 1, 1, 1, "カード１" ),
        new TESTCardData( 2, 2, 1, "カード２" ),
        new TESTCardData( 3, 3, 1, "カード３" ),
        new TESTCardData( 4, 4, 1, "カード４" ),
        new TESTCardData( 5, 5, 1, "カード５" ),
    };

    public int charaid { set; get; }
    public int attribute { set; get; }
    public int rarity { set; get; }
    public string name { set; get; }

    // 指定したキャラIDに対応する属性データを返す.

    public static int getAttribute( int charaid )
    {
        foreach ( TESTCardData data in gCardTbl ) {
            if ( data.charaid == charaid ) return data.attribute;
        }
        // An id not in the table gives 0.
        return 0;
    }



    // 指定したキャラIDに対応するレアリティデータを返す.

    public static int getRarity( int charaid )
    {
        foreach ( TESTCardData data in gCardTbl ) {
            if ( data.charaid == charaid ) return data.rarity;
        }
        // An id not in the table gives 0.
        return 0;
    }


    // 指定したキャラIDに対応する名前データを返す.

    public static string getName( int charaid )
    {
        foreach ( TESTCardData data in gCardTbl ) {
            if ( data.charaid == charaid ) return data.name;
        }
        // An id not in the table gives this fixed name, never null.
        return "NoName";
    }

}
