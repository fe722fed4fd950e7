/*
 * Builds the deck formation panel for one deck. It holds five card icons for the deck's slots, the
 * leader-skill name and description taken from the slot-0 card, and eight number widgets. The
 * constructor reads each slot from GameDocument, tallies per-attribute power and total HP, and
 * places the icons, but it leaves the layout hidden and unattached. link attaches the layout to a
 * parent after detaching it from any previous one, unlink detaches it, and finalize finishes the
 * icons and releases the layout through the last linked parent. OnUpdate is the per-frame step: it
 * refreshes every widget and records which icon, if any, is selected.
 */
using UnityEngine;
using WelteNix;
using Common;

namespace DeckLayout
{
    /// <summary>
    /// デッキ編成画面レイアウト.
    /// </summary>
    public class LayoutDeckFormation
    {
	    private GmObjLayout m_lyt;
        private GmObjLayout m_lytParent;
        
        LayoutCardIcon m_chara_leader;
        LayoutCardIcon m_chara_1;
        LayoutCardIcon m_chara_2;
        LayoutCardIcon m_chara_3;
        LayoutCardIcon m_chara_4;

        LayoutCardIcon[] m_icon;

        LayoutNumber_PerMax m_Co;
        LayoutNumber m_Hp;
        LayoutNumber m_heal;
        LayoutNumber m_orange;
        LayoutNumber m_blue;
        LayoutNumber m_green;
        LayoutNumber m_white;
        LayoutNumber m_violet;

        /// <summary>
        /// m_isSelect and m_selectCardIndex are recomputed from the icons on every OnUpdate and
        /// hold until the next one.
        /// </summary>
        bool m_isSelect;
        int m_selectCardIndex;
        int total_cost;
        int total_hp;
        /// <summary>
        /// Six totals indexed by card attribute; slot 0 also collects every card's heal value.
        /// </summary>
        int[] m_power;

        public int deckindex { get; set; }
        public bool isSelect { get { return m_isSelect; } }
        public int selectCardIndex { get { return m_selectCardIndex; } }

        private bool m_sync;
        public bool loadSync { get { return m_sync; } }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="deckindex">デッキ番号</param>
        public LayoutDeckFormation(int deckindex)
        {
            this.deckindex = deckindex;
            m_sync = false;

            GmXMLLayout xml = new GmXMLLayout();
            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckFormation", this) as GmObjLayout;
            // If the load fails, the constructor stops here and m_icon, m_power and the number
            // widgets stay null.
            if (m_lyt == null)
            {
                Debug.LogWarning("[LayoutDeckSelect] LoadFile Failure");
                return;
            }
            // Starts hidden on the USER_01 layer; setVisible shows it.
            m_lyt.visible = false;
            m_lyt.SetLayerChildAll( GmObjDraw.LAYER.USER_01 ); 
            //カード属性別戦闘力初期化
            m_power = new int[6];
            m_power[0] = 0;        //赤
            m_power[1] = 0;        //緑
            m_power[2] = 0;        //青
            m_power[3] = 0;        //白
            m_power[4] = 0;        //紫
            m_power[5] = 0;        //非表示

            m_chara_leader = new LayoutCardIcon(m_lyt);
            m_chara_1 = new LayoutCardIcon(m_lyt);
            m_chara_2 = new LayoutCardIcon(m_lyt);
            m_chara_3 = new LayoutCardIcon(m_lyt);
            m_chara_4 = new LayoutCardIcon(m_lyt);
            // Deck slot i maps to entry i here, and slot 0 is the leader.
            LayoutCardIcon[] pointer = { m_chara_leader, m_chara_1, m_chara_2, m_chara_3, m_chara_4 };
            for (int i = 0; i < pointer.Length; ++i)
            {
                LayoutCardIcon chara = pointer[i];
                chara.setUserLyt(LayoutCardIcon.UseLyt.e_DECK);
                // HP, attack and heal come from the owned-card record found by serial. ID,
                // attribute, level and cost come from the deck slot.
                int serial		= GameDocument.Doc.PlayerDeck_getCardID_serial(deckindex, i);	//カードシリアル
                int cardid		= GameDocument.Doc.PlayerDeck_getCardID(deckindex, i);			//カードID
                int cardattr	= GameDocument.Doc.PlayerDeck_getCardAttr(deckindex, i);		//カード属性
                int cardhp		= GameDocument.Doc.MyCard_getCardHP(serial);					//カードHP
                int cardatk		= GameDocument.Doc.MyCard_getCardAtk(serial);					//カード攻撃力
                int cardheal	= GameDocument.Doc.MyCard_getCardHeal(serial);					//カード回復力
                int cardlevel	= GameDocument.Doc.PlayerDeck_getCardLevel(deckindex, i);		//カードレベル
                int cardcost	= GameDocument.Doc.PlayerDeck_getCardCost(deckindex, i);		//カードコスト
                // Only the leader slot fills the skill texts. The literal strings are replaced
                // before use, and a missing text object is skipped.
                if (i == 0)
                {
                    //リーダースキル
                    string strLskillName = "リーダースキル";
                    string strLskill = "リーダースキル説明";

                    strLskillName = GameDocument.Doc.MyCard_getCard_lskillName(serial);
                    strLskill = GameDocument.Doc.MyCard_getCard_lskillDet(serial);
                    GmObjText objLskillName   = m_lyt.FindObject("Lskill") as GmObjText;
                    GmObjText objLskill   = m_lyt.FindObject("LS_info") as GmObjText;
                    if (objLskillName != null)
                    {
                        objLskillName.SetText(strLskillName);
                    }
                    if (objLskill != null)
                    {
                        objLskill.SetText(strLskill);
                    }

                }

                //基礎戦闘力計算、各属性の戦闘力を算出。
                //cardheal->無属性
                //cardatk->カードの属性
                m_power[0] += cardheal;
                // cardattr is used as an array index, so it must be from 0 to 5. Example: a card
                // with attribute 2, attack 500 and heal 100 adds 100 to m_power[0] and 500 to
                // m_power[2]. A card with attribute 0 adds both its heal and its attack to slot 0.
                m_power[cardattr] += cardatk;

                // total_hp starts at the field default of zero and sums the HP of all five slots.
                total_hp += cardhp;

                chara.setCardID(cardid);
                chara.setCardAttr(cardattr);
                chara.setCardSerial(serial);

                // The card identity is set before buildLyt, and level, cost and priority after it.
                chara.buildLyt();
                chara.setLv(cardlevel);
                chara.setCost(cardcost);
                chara.setPri(10);

                // All icons share y 85. The leader sits at x 52 and the others at 212, 312, 412
                // and 512, 100 apart, which leaves a wider gap after the leader.
                switch (i)
				{
                    case 0:
                        chara.posX = 52f;
                        chara.posY = 85f;
                        break;
                    case 1:
                        chara.posX = 212f;
                        chara.posY = 85f;
                        break;
                    case 2:
                        chara.posX = 312f;
                        chara.posY = 85f;
                        break;
                    case 3:
                        chara.posX = 412f;
                        chara.posY = 85f;
                        break;
                    case 4:
                        chara.posX = 512f;
                        chara.posY = 85f;
                        break;
                }
            }
            // m_icon holds the same five objects, for OnUpdate's loop.
            m_icon = new LayoutCardIcon[] { m_chara_leader, m_chara_1, m_chara_2, m_chara_3, m_chara_4 };

            m_Co = new LayoutNumber_PerMax();
            m_Hp = new LayoutNumber();
            m_heal = new LayoutNumber();
            m_orange = new LayoutNumber();
            m_green = new LayoutNumber();
            m_blue = new LayoutNumber();
            m_white = new LayoutNumber();
            m_violet = new LayoutNumber();

            // Cost is the only per-max widget, with its limit flag off. Cost and HP use font 013;
            // heal and the five color totals use font 014.
            m_Co.numberLimitFlag = false;
            m_Co.type = LayoutNumberBase.NumberType.font_num_013;
            m_Hp.type = LayoutNumberBase.NumberType.font_num_013;
            m_heal.type = LayoutNumberBase.NumberType.font_num_014;
            m_orange.type = LayoutNumberBase.NumberType.font_num_014;
            m_green.type = LayoutNumberBase.NumberType.font_num_014;
            m_blue.type = LayoutNumberBase.NumberType.font_num_014;
            m_white.type = LayoutNumberBase.NumberType.font_num_014;
            m_violet.type = LayoutNumberBase.NumberType.font_num_014;

            m_isSelect = false;
            m_selectCardIndex = 0;

            // Each number widget is built on m_lyt with 5 as its second argument; no values are
            // set here.
            m_Co.buildLyt(m_lyt, 5);
            m_Hp.buildLyt(m_lyt, 5);
            m_heal.buildLyt(m_lyt, 5);
            m_orange.buildLyt(m_lyt, 5);
            m_green.buildLyt(m_lyt, 5);
            m_blue.buildLyt(m_lyt, 5);
            m_white.buildLyt(m_lyt, 5);
            m_violet.buildLyt(m_lyt, 5);
        }

        /// <summary>
        /// Returns a horizontal offset of 9 for each digit beyond the first, up to five digits: 7
        /// gives 0, 250 gives 18, and 12345 or more gives 36. Integer division tests each digit
        /// place from the highest down.
        /// </summary>
        private int _AnchorCenter(int param_value)
        {
            if ((param_value / 10000) != 0)
            {
                return 36 * 4 / 4;
            }
            else if ((param_value / 1000) != 0)
            {
                return 36 * 3 / 4;
            }
            else if ((param_value / 100) != 0)
            {
                return 36 * 2 / 4;
            }
            else if ((param_value / 10) != 0)
            {
                return 36 * 1 / 4;
            }
            else
            {
                return 36 * 0 / 4;
            }
        }


        /// <summary>
		/// レイアウトリンク.
		/// </summary>
		/// <param name="lytParent">親となるレイアウト</param>
        public void link(GmObjLayout lytParent)
        {
            //リンクが外れてなかったら解除
            if (m_lyt != null && m_lyt.parent != null)
            {
                // Detaching first keeps the layout from sitting under two parents when link is
                // called again.
                m_lyt.parent.RemoveObject(m_lyt);
                m_lyt.parent = null;
            }
            //親レイアウトを割り当て
            m_lytParent = lytParent;

            //親レイアウトにリンク
            if (m_lytParent != null)
            {
                m_lytParent.AddObject(m_lyt);
            }
        }
        /// <summary>
        /// レイアウトリンク解除.
        /// </summary>
        public void unlink()
        {
            //リンクが外れてなかったら解除
            if (m_lyt != null && m_lyt.parent != null)
            {
                // m_lytParent is kept, so a later finalize still releases through the last parent
                // passed to link.
                m_lyt.parent.RemoveObject(m_lyt);
                m_lyt.parent = null;
            }
        }
        /// <summary>
		/// 表示・非表示を設定します.
		/// </summary>
		/// <param name="visible">表示するならtrue</param>
        public void setVisible(bool visible)
        {
            if (m_lyt != null)
            {
                m_lyt.visible = visible;
            }
        }
        /// <summary>
		/// 表示・非表示を取得.
		/// </summary>
		/// <returns><c>true</c>, 表示されてるならtrue<c>false</c>,表示されてないならfalse.</returns>
        public bool visible()
        {
            if (m_lyt == null)
            {
                return false;
            }
            return m_lyt.visible;
        }

        /// <summary>
        /// While no layout is loaded, reads return 0 and writes are ignored.
        /// </summary>
        public float posX
        {
            set 
            {
                if (m_lyt == null) { return; }
                m_lyt.posX = value; 
            }
            get 
            {
                if (m_lyt == null) { return 0.0f; }
                return m_lyt.posX; 
            }
        }
        public float posY
        {
            set 
            {
                if (m_lyt == null) { return; }
                m_lyt.posY = value; 
            }
            get 
            {
                if (m_lyt == null) { return 0.0f; }
                return m_lyt.posY; 
            }
        }
  
        /// <summary>
        /// 破棄処理.
        /// </summary>
        public void finalize()
        {
            //親レイアウトにリンクしてない物は破棄しない
            if (m_lytParent == null) { return; }
            if (m_lyt == null) { return; }
            // Icons are finished before the parent releases the layout that contains them.
            m_chara_leader.Finish();
            m_chara_1.Finish();
            m_chara_2.Finish();
            m_chara_3.Finish();
            m_chara_4.Finish();
            //解放
            m_lytParent.ReleaseObject(m_lyt);
        }

        /// <summary>
        /// ↓で流す.
        /// </summary>
        public void OnUpdate()
        {
            // Selection is cleared and then rebuilt from the icons. If several icons report
            // selected, the highest index wins.
            m_isSelect = false;
            m_selectCardIndex = 0;
            if( m_icon != null ){
                for (int i = 0; i < m_icon.Length; i++)
                {
                    if (m_icon[i] == null) { continue; }
                    // Priority 10 is applied to every icon again on each frame.
                    m_icon[i].setPri(10);
                    if (m_icon[i].isSelected)
                    {
                        m_isSelect = true;
                        m_selectCardIndex = i;
                    }
                    m_icon[i].OnUpdate();
                }
            }
            m_Co.OnUpdate();
            m_Hp.OnUpdate();
            m_heal.OnUpdate();
            m_orange.OnUpdate();
            m_blue.OnUpdate();
            m_green.OnUpdate();
            m_white.OnUpdate();
            m_violet.OnUpdate();
        }
    }

}
