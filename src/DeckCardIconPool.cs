/*
 * A single shared instance owns 36 DeckCardIcon objects and a per-card-ID cache of CardTexInfo.
 * Load starts additively loading the eva_puzzle_card_icon scene, LoadSync reports when it is done,
 * and bindPrefab then creates the icons, each binding its own CardIcon_NN layout. getTexInfo
 * returns cached, newly started or placeholder texture info, using the shared hatena and unei
 * entries, and getIcon hands out a free or indexed icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckCardIconPool {
	
	/// <summary>
	/// Indices 0 to 35, which bind CardIcon_00 to CardIcon_35.
	/// </summary>
	private const int PREFAB_COUNT = 36;

    private AsyncOperation loadSync;
	private DeckCardIcon[] cardicon;
    /// <summary>
    /// Filled only by getTexInfo, at most one entry per card ID; hatena and unei are kept outside
    /// it, so TextureReset does not drop them.
    /// </summary>
    private List<CardTexInfo> cardTexInfo;

    private CardTexInfo hatena;
    private CardTexInfo unei;

    //コンストラクタ
    public DeckCardIconPool() {
        cardicon = null;
        loadSync = null;

        cardTexInfo = new List<CardTexInfo>();

        // Both fixed entries start loading when Instance is first read.
        hatena = new CardTexInfo();
        hatena.cardid = -1;
        hatena.Load();

        unei = new CardTexInfo();
        unei.cardid = -2;
        unei.Load();
    }

    private static DeckCardIconPool instance = null;
    public static DeckCardIconPool Instance {
        get {
            if (instance == null)
            {
                instance = new DeckCardIconPool();
            }
            return instance;
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////
    //        外部関係
    //////////////////////////////////////////////////////////////////////////////////////
    //テクスチャインフォリセット
    public void TextureReset()
    {
        // Cleared entries are rebuilt and loaded again on the next getTexInfo for their IDs.
        cardTexInfo.Clear();
    }
    //ロード完了チェック
    public bool LoadSync
    {
        get {
            if (loadSync == null) {
                return false;
            }
            // False before Load has run and while the scene's progress is below 1.0.
            if (loadSync.progress < 1.0f) {
                return false;
            }
            return true;
        }
    }

    //ロード開始
    public void Load() {
        loadSync = Application.LoadLevelAdditiveAsync("eva_puzzle_card_icon");
    }

    //プレファブバインド
    public void bindPrefab()
    {
        // Repeat calls keep the first set of icons.
        if (cardicon != null)
        {
            return;
        }

        cardicon = new DeckCardIcon[PREFAB_COUNT];
        for (int i = 0; i < cardicon.Length; ++i)
        {
            cardicon[i] = new DeckCardIcon(i);
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////
    //        テクスチャ関係
    //////////////////////////////////////////////////////////////////////////////////////
    //テクスチャ情報存在チェック
    public bool isTexExist(int CardID)
    {
        foreach (CardTexInfo info in cardTexInfo)
        {
            if (info.cardid == CardID)
            {
                return true;	//あります
            }
        }
        return false;		// ないです
    }
    //テクスチャ情報取り出し
    public CardTexInfo getTexInfo(int cardid)
    {
		//運営の情報を返却
        if (cardid == -2)
        {
            return unei;
        }
		
		//テクスチャ情報に登録されているか検索
        foreach (CardTexInfo info in cardTexInfo)
        {
            if (info.cardid == cardid)
            {
				//ロード済みなら情報を返却
                if(!info.isLoaded){
					info.Load();
					return hatena;
				}
                return info;
            }
        }

        //ドキュメントにカード情報が無い場合はハテナ情報を返却
        if (!GameDocument.Doc.Card_isExist(cardid))
        {
            return hatena;
        }

        //新規情報生成
	    int attribute = GameDocument.Doc.Card_getAttribute(cardid);

        CardTexInfo newinfo = new CardTexInfo();
        newinfo.cardid = cardid;
        newinfo.cardattr = attribute;
        newinfo.Load();
        cardTexInfo.Add(newinfo);

        return newinfo; //新規情報を返却
    }
    //テクスチャ情報がハテナかチェック(ハテナはtrue)
    public bool TextureIsUnknown(CardTexInfo info)
    {
        // Compares references, so only the shared hatena instance counts as unknown.
        if (info == hatena)
        {
            return true;
        }

        return false;
    }

    //インスタンスにハテナを全て適用
    public void CardInit()
    {
        // cardicon stays null until bindPrefab runs; hatena's current icon texture and material
        // are applied, which are null until its callback has run.
        for (int i = 0; i < cardicon.Length; ++i)
        {
            cardicon[i].setIconTexture(hatena.icon_texture,hatena.icon_material);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////
    //カードアイコン関係
    ////////////////////////////////////////////////////////////////////////////////////////
    //未使用のカードアイコンを返却
    public DeckCardIcon getIcon(int index = -1)
    {
		//指定したインデックスのカードアイコンを外部に送る
		//指定なしは未使用が送られます
        if (index < 0)
        {
            for (int i = 0; i < cardicon.Length; ++i)
            {
                if (!cardicon[i].isUsePrefab)
                {
                    return cardicon[i];
                }
            }
        }
        if (index >= 0 && index < cardicon.Length)
        {
            return cardicon[index];
        }
        return cardicon[35];
    }
}
