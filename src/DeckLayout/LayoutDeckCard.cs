/*
 * Builds and manages one card picture for the deck screens: a loaded sub-layout holding a
 * character sprite and a frame sprite, attached to the parent layout given at construction.
 * buildLyt reads the card's rarity and attribute, derives the image, asset-bundle and frame paths
 * through getCardAssetPath, loads the layout and scales both sprites to the chosen CardSize.
 * finalizeLyt releases the layout so buildLyt can run again. isHit, setPri and setPos act on the
 * objects buildLyt found, so they are meant to follow a successful build.
 */
using System;
using WelteNix;

namespace DeckLayout
{
    public class LayoutDeckCard
    {
        public enum CardSize
        {
            LL, L, M, S
        }
        protected string m_Card_FilePath;
        protected string m_Frame_FilePath;
        protected string m_AssetBundleURL;

        private GmObjLayout m_parentLyt;
        private GmObjLayout m_lyt;

        private GmObjSprite m_card;
        private GmObjSprite m_frame;

        private int m_cardid;
        private int m_rarity;
        private int m_attr;
        private CardSize m_size;

        /// <summary>
        /// Derives the three asset paths from the image ID, attribute and rarity that GameDocument
        /// holds for the card. For image ID 7, attribute 2 and rarity 3 the results are
        /// "l_card_0007", "card/card_0007" and "Graphic/Png/card/frame_002_03". Numbers wider than
        /// their padding are printed in full.
        /// </summary>
        static public void getCardAssetPath(int cardid, out string fpath, out string assetBundlePath, out string framePath )
        {
            int attr		= GameDocument.Doc.Card_getAttribute(cardid);
            int rarity	    = GameDocument.Doc.Card_getRarity(cardid);
            int imageID	    = GameDocument.Doc.Card_getImageID(cardid);

            fpath = String.Format("l_card_{0:D4}", imageID);
            assetBundlePath = String.Format("card/card_{0:D4}", imageID);
            framePath = String.Format("Graphic/Png/card/frame_{0:D3}_{1:D2}", attr, rarity);
        }

        public LayoutDeckCard(GmObjLayout layout)
        {
            m_parentLyt = layout;
            m_lyt = null;

            m_cardid = 0;
            m_rarity = 0;
            m_attr = 0;
            m_size = CardSize.L;

            // コンパイラの関係で使用しても解消されないため
            MyDebug.UNUSED_VARIABLE(m_rarity);
            MyDebug.UNUSED_VARIABLE(m_attr);
        }

        public GmObjLayout lyt { get { return m_lyt; } }

        /// <summary>
        /// Reports a hit when Clipping on the card sprite returns false for the point. m_card must
        /// already have been set by buildLyt.
        /// </summary>
        public bool isHit(float x, float y)
        {
            if (m_card.Clipping(x, y) == false)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rarity and attribute are read from GameDocument for cardid, and the asset paths are
        /// filled in before LoadFile receives this instance.
        /// </summary>
        public void buildLyt(int cardid, int attr, CardSize size)
        {
            // A layout that is already built is kept as is, so a rebuild needs finalizeLyt first.
            if (m_lyt != null) { return; }
            if (m_parentLyt == null) { return; }

            GmXMLLayout xml = new GmXMLLayout();

            m_size = size;
            m_cardid = cardid;
            m_rarity = GameDocument.Doc.Card_getRarity(m_cardid);
            m_attr = GameDocument.Doc.Card_getAttribute(m_cardid);

            getCardAssetPath(m_cardid, out m_Card_FilePath, out m_AssetBundleURL, out m_Frame_FilePath);

            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckCard", this) as GmObjLayout;
            m_parentLyt.AddObject(m_lyt);
            // Gives every child the parent's draw layer, so the card draws on the same layer as
            // the screen it sits on.
            m_lyt.SetLayerChildAll( m_parentLyt.layer );

            m_card = m_lyt.FindObject("chara_card") as GmObjSprite;
            m_frame = m_lyt.FindObject("card_frame") as GmObjSprite;
            if (m_card == null) { return; }
            if (m_frame == null) { return; }
            // Only the horizontal scale changes: LL gives 1.5, L gives 1.0, M gives 0.6 and S
            // gives 0.5. If either sprite is missing, the layout stays attached but unscaled.
            switch (m_size)
            {
                case CardSize.LL:
                    {
                        m_card.scaleX = 3.0f / 2.0f;
                        m_frame.scaleX = 3.0f / 2.0f;
                    }
                    break;
                case CardSize.L:
                    {
                        m_card.scaleX = 2.0f / 2.0f;
                        m_frame.scaleX = 2.0f / 2.0f;
                    }
                    break;
                case CardSize.M:
                    {
                        m_card.scaleX = 1.2f / 2.0f;
                        m_frame.scaleX = 1.2f / 2.0f;
                    }
                    break;
                case CardSize.S:
                    {
                        m_card.scaleX = 1.0f / 2.0f;
                        m_frame.scaleX = 1.0f / 2.0f;
                    }
                    break;
            }
        }
        public void finalizeLyt()
        {
            if (m_lyt == null) { return; }
            if (m_parentLyt == null) { return; }

            m_parentLyt.ReleaseObject(m_lyt);
            // Clearing m_lyt lets a later buildLyt call load a fresh layout.
            m_lyt = null;
        }

        public void setPos(float x, float y)
        {
            if (m_lyt == null) { return; }

            m_lyt.posX = x;
            m_lyt.posY = y;
        }

        public void setPri(int pri)
        {
            if (m_card == null) { return; }
            if (m_frame == null) { return; }

            m_card.pri = pri;
            // Keeps the frame one priority step above the card; for example, pri 20 gives the
            // frame 21.
            m_frame.pri = m_card.pri + 1;
        }
    }
}
