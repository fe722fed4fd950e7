/*
 * Holds the icon and frame textures and materials for one card ID, requests both through
 * GmObjSprite.LoadTexture, and records when each completion callback has run. Load chooses the
 * paths from cardid: -1 and -2 map to fixed images, and any other ID takes its image ID, attribute
 * and rarity from GameDocument. isLoaded turns true only after both callbacks have stored their
 * results, and each instance issues its requests at most once.
 */
using UnityEngine;
using WelteNix;

//カード情報管理クラス
public class CardTexInfo
{
	private bool m_isLoadedIcon;			//アイコンテクスチャ読み込み完了フラグ
	private bool m_isLoadedFrame;			//フレームテクスチャ読み込み完了フラグ
	/// <summary>
	/// Set on the first Load call and never cleared, so every later Load returns at once, even
	/// while a request is still pending.
	/// </summary>
	private bool m_loadCallFlag;			//ロードコール済みフラグ
    //コンストラクタ
    public CardTexInfo() {
		m_isLoadedIcon = false;
		m_isLoadedFrame = false;
		m_loadCallFlag = false;
	}
    //カードID
    public int cardid
    {
        set;
        get;
    }
    //カードの属性（レアリティやタイプの違いなど）
    public int cardattr
    {
        set;
        get;
    }
    //カードアイコン用テクスチャ
    public Texture2D icon_texture
    {
        set;
        get;
    }
    //カードアイコン用マテリアル
    public Material icon_material
    {
        set;
        get;
    }
    //カードフレーム用テクスチャ
    public Texture2D frame_texture
    {
        set;
        get;
    }
    //カードフレーム用マテリアル
    public Material frame_material
    {
        set;
        get;
    }
    //////////////////////////////////////////////////////////////////////////////////////////////
    //cardidからフレーム情報の取り出し
    private static string getFramePath(int cardid)
    {
        int attribute = GameDocument.Doc.Card_getAttribute(cardid);
        int rarity = GameDocument.Doc.Card_getRarity(cardid);
        // The attribute is zero-padded to three digits and the rarity picks the suffix, e.g.
        // attribute 7 with rarity 3 gives common_icon_frm_007_rare01. Rarities 1 and 2 share the
        // plain name, and any other rarity ignores the attribute and uses frame 001.
        switch (rarity)
        {
            case 1:  return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}",	    attribute);
            case 2:	 return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}",	    attribute);
		    case 3:  return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare01", attribute);
	        case 4:  return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare02", attribute);
		    case 5:  return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare03", attribute);
			default: return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_001");
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////////////
    //全データロード完了チェック
    public bool  isLoaded {
        // Both callbacks must have run; the order in which they finish does not matter.
        get{
            if(!m_isLoadedFrame){
                return false;
            }
            if(!m_isLoadedIcon){
                return false;
            }
            return true;
        }
    }
   	//////////////////////////////////////////////////////////////////////////////////////////////
    //テクスチャロード
    public void Load()
    {
      	//ロードコールフラグONの場合は、処理終了
		if(m_loadCallFlag){
			return;
		}
		//ロードコールフラグをON
		m_loadCallFlag = true;
		
        // cardid must be set before Load, since it alone selects the paths.
        if (cardid == -1)
        {
            //カードIDが-1の場合は、ハテナカード
            GmObjSprite.LoadTexture("Graphic/Png/menu_ui/deck/deck_hatena93_93",				                    null, OnLoadSuccessEvent);
            GmObjSprite.LoadTexture("Graphic/Texture/common_icon_frm/common_icon_frm_null",		                    null, OnFrameLoadSuccessEvent);
        }
        else if (cardid == -2)
        {
            //カードIDが-2の場合は、運営カード
            GmObjSprite.LoadTexture("Graphic/Png/menu_ui/friend/recv_box/friend_icon_unei_93_93",	                null, OnLoadSuccessEvent);
            GmObjSprite.LoadTexture("Graphic/Texture/common_icon_frm/common_icon_frm_null",		                    null, OnFrameLoadSuccessEvent);
        }
        else {
			// For example, image ID 12 gives card_icon_0012 and card/card_0012; only this branch
			// passes a second path, and the fixed images pass null.
			int imgid	= GameDocument.Doc.Card_getImageID(cardid);
            string iconPath = string.Format("card_icon_{0:D4}",imgid);
			string imgPath  = string.Format("card/card_{0:D4}",imgid);
            string frmPath  = getFramePath(cardid);

            GmObjSprite.LoadTexture(iconPath,				imgPath, OnLoadSuccessEvent);
			GmObjSprite.LoadTexture(frmPath,				null, OnFrameLoadSuccessEvent);
        }
    }	
	//カードアイコンのロード完了コールバック
    private void OnLoadSuccessEvent(Material material,Texture2D texture) {
        icon_texture = texture;
        icon_material = material;
		m_isLoadedIcon = true;
	}
	//フレームアイコンのロード完了コールバック
	private void OnFrameLoadSuccessEvent(Material material, Texture2D texture) {
		frame_texture = texture;
		frame_material = material;
		m_isLoadedFrame = true;
	}
}
