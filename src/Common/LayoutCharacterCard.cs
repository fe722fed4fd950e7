/*
 * Builds the layout for one character card from a card id and an attribute. The constructor first
 * derives the card texture, asset bundle and frame image paths from the card's image id and
 * attribute. It then loads the layout file with this instance as its owner and attaches the result
 * under the given parent layout. The posX and posY properties forward to the loaded layout, so
 * callers can place the card without checking whether loading worked.
 */
using UnityEngine;
using WelteNix;

namespace Common
{
    /// <summary>
    /// キャラクターカードを持たないカードを作成.
    /// </summary>
    public class LayoutCharacterCard
    {
    //-----------public変数----------------------------------

    //---------------------------------------------------
    //---------protected---------protected---------carddata---------


        protected GmObjLayout m_lyt;
        protected string m_FilePath_Card;	//カードを持っていないキャラカードの画像
        protected string m_FilePath_Frame;//カードの属性枠の画像
        protected string m_AssetBundleURL;
        protected int m_cardid;
        protected int m_attribute;

        /// <summary>
        /// カードを持っていないキャラカードの作成.
        /// </summary>
        /// <param name="cardid">Cardid.</param>
        /// <param name="lyt">親レイアウト.(デフォルトで子レイアウトにしている)</param>
        public LayoutCharacterCard( int cardid, int attribute, GmObjLayout lyt = null)
        {
            m_cardid = cardid;
            m_attribute = attribute;

            
            // The texture and bundle names below are keyed by the image id returned here, not by
            // m_cardid itself.
            int CodeID = GameDocument.Doc.Card_getImageID(m_cardid);					// 親画像IDを取得して画像を振り分ける
            // D4 zero-pads to at least four digits, so an image id of 7 gives l_card_0007 here and
            // card/card_0007 on the next line.
            m_FilePath_Card	= string.Format("l_card_{0:D4}", CodeID);	// キャラカードの抜き出しに使う　テクスチャパス
            m_AssetBundleURL = string.Format("card/card_{0:D4}", CodeID);
            // D3 pads the attribute to three digits, so attribute 3 gives
            // Graphic/Png/card/frame_003.
            m_FilePath_Frame = string.Format("Graphic/Png/card/frame_{0:D3}", m_attribute);


            GmXMLLayout loader = new GmXMLLayout();
            // The loader receives this instance as its second argument. The as-cast leaves m_lyt
            // null if loading fails or returns something other than a GmObjLayout.
            m_lyt   = loader.LoadFile("Layout/Common/LayoutCharacterCard", ((object)this)) as GmObjLayout;

            // Without a parent the layout is still loaded but never attached to one, and the
            // warning is the only signal.
            if(lyt == null){
                Debug.LogWarning("パラメータ[lyt]が指定されていませんでした");
                return;
            }
            if(m_lyt == null)
            {
                Debug.LogWarning("メンバ変数[m_lyt]が不正です。ロードを失敗した可能性があります");
                return;
            }
            lyt.AddObject(m_lyt);
        }
        //---------------------------------------------------
        //---------public---------public---------

        public GmObjLayout lyt{get{ return m_lyt; }}
        /// <summary>
        /// Reads 0 and ignores writes while m_lyt is null, so positioning a card whose layout
        /// failed to load does nothing.
        /// </summary>
        public float posX{
            get{
                if(m_lyt == null){ return 0; }
                return m_lyt.posX;
            }
            set{
                if(m_lyt == null){
                    return;
                }
                m_lyt.posX = value;
            }
        }

        /// <summary>
        /// Same null fallback as posX, applied to the vertical position.
        /// </summary>
        public float posY{
            get{
                if(m_lyt == null){ return 0; }
                return m_lyt.posY;
            }
            set{
                if(m_lyt == null){
                    return;
                }
                m_lyt.posY = value;
            }

        }

        public void OnTapCardButton(GmObjButton touchObj)
        {
            Debug.Log("touch!! ");
        }

    }

}
