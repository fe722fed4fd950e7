/*
 * Builds the summary strip for one deck. It loads a child layout into the caller's layout and
 * fills six card icons: the leader, four members, and the friend card of the support user
 * currently selected. It also writes the leader and friend skill texts. All data is read from
 * GameDocument once in the constructor. Afterwards, OnUpdate pushes the lv_ values to the icons
 * and updates them each frame, and finalize ends the icons. When the layout is null or fails to
 * load, only deckid is set, and the icon fields stay null.
 */
using UnityEngine;
using GameScene;
using WelteNix;
using Common;

#region デッキアイコンクラス
namespace DeckLayout
{
	/// <summary>
	/// デッキ表示アイコンの管理クラス
	/// </summary>
	public class LayoutDeckSelect
	{
		/// <summary>
		/// Child layout that holds the icons and skill texts; null when the caller's layout was
		/// null or loading failed.
		/// </summary>
		private GmObjLayout m_lyt;
		/// <summary>
		/// The icons for the leader, the friend and members 1 to 4 are created only after the child
		/// layout loads.
		/// </summary>
		private LayoutCardIcon m_chara_leader;
		private LayoutCardIcon m_chara_friend;
		private LayoutCardIcon m_chara_1;
		private LayoutCardIcon m_chara_2;
		private LayoutCardIcon m_chara_3;
		private LayoutCardIcon m_chara_4;
		//========================================================================//
		//					    変　数　・　定　数						    　									  //
		//========================================================================//
		#region 変　数　・　定　数
		public LayoutDeckSelect(GmObjLayout layout, int deckindex)
		{
			// デッキ情報を持つ
			deckid = GameDocument.Doc.PlayerDeck_getDeckID(deckindex);

			// deckid is read before this check, so it holds the deck's ID even when no layout is
			// built.
			if (layout == null)
			{
				Debug.LogWarning("[LayoutDeckSelect] layout is null");
				return;
			}
			// The card box layout is loaded as a child of the given layout and takes its layer; if
			// it fails to load, the constructor stops early and the icons are never created.
			GmXMLLoader loader = new GmXMLLayout();
			m_lyt = loader.LoadFile("Layout/Deck/LayoutDeckSelect", this, 0) as GmObjLayout;
			if (m_lyt == null)
			{
				Debug.LogWarning("[LayoutDeckSelect] LoadFile Failure");
				return;
			}
			m_lyt.SetLayerChildAll(layout.layer);
			layout.AddObject(m_lyt);

            //スキル初期化
            string leaderSkillName = "リーダースキル";
            string leaderSkillDet = "リーダースキル説明";
            string friendSkillName = "フレンドスキル";
            string friendSkillDet = "フレンドスキル説明";

            // Slot 0 of a deck is the leader and slots 1 to 4 are the other members; the friend
            // card comes from the selected support user.
            int serial_L = GameDocument.Doc.PlayerDeck_getCardID_serial(deckindex, 0);
            int serial_1 = GameDocument.Doc.PlayerDeck_getCardID_serial(deckindex, 1);
            int serial_2 = GameDocument.Doc.PlayerDeck_getCardID_serial(deckindex, 2);
            int serial_3 = GameDocument.Doc.PlayerDeck_getCardID_serial(deckindex, 3);
            int serial_4 = GameDocument.Doc.PlayerDeck_getCardID_serial(deckindex, 4);

            // All friend values come from the support user currently selected in GameDocument,
            // which is looked up again for each field, so they reflect whichever user is selected
            // when this constructor runs.
            int serial_f = GameDocument.Doc.SupUser_getCardID_serial(GameDocument.Doc.SupUser_getSelectUserID());

            // Each slot gets both a serial and a card ID; both go to the icon, and the getters
            // below return them separately.
            int id_L = GameDocument.Doc.PlayerDeck_getCardID(deckindex, 0);
            int id_1 = GameDocument.Doc.PlayerDeck_getCardID(deckindex, 1);
            int id_2 = GameDocument.Doc.PlayerDeck_getCardID(deckindex, 2);
            int id_3 = GameDocument.Doc.PlayerDeck_getCardID(deckindex, 3);
            int id_4 = GameDocument.Doc.PlayerDeck_getCardID(deckindex, 4);
            int id_f = GameDocument.Doc.SupUser_getCardID(GameDocument.Doc.SupUser_getSelectUserID());

            // Attributes are read per deck slot in the same way and go to setCardAttr on each
            // icon.
            int attr_L = GameDocument.Doc.PlayerDeck_getCardAttr(deckindex, 0);
            int attr_1 = GameDocument.Doc.PlayerDeck_getCardAttr(deckindex, 1);
            int attr_2 = GameDocument.Doc.PlayerDeck_getCardAttr(deckindex, 2);
            int attr_3 = GameDocument.Doc.PlayerDeck_getCardAttr(deckindex, 3);
            int attr_4 = GameDocument.Doc.PlayerDeck_getCardAttr(deckindex, 4);
            int attr_f = GameDocument.Doc.SupUser_getCardAttr(GameDocument.Doc.SupUser_getSelectUserID());


            //リーダースキル
            leaderSkillName = GameDocument.Doc.MyCard_getCard_lskillName(serial_L);
            // The leader skill text is looked up by the leader card's serial, not by its card ID.
            leaderSkillDet = GameDocument.Doc.MyCard_getCard_lskillDet(serial_L);

            //フレンドスキル
            friendSkillName = GameDocument.Doc.SupUser_getCardLSkillName(GameDocument.Doc.SupUser_getSelectUserID());
            friendSkillDet = GameDocument.Doc.SupUser_getCardLSkillDet(GameDocument.Doc.SupUser_getSelectUserID());

            // Levels are kept in the public lv_ properties rather than passed to the icons here;
            // OnUpdate copies them to the icons every frame, so setting lv_1 later changes the
            // second member's shown level on the next update.
            lv_L = GameDocument.Doc.PlayerDeck_getCardLevel(deckindex, 0);
            lv_1 = GameDocument.Doc.PlayerDeck_getCardLevel(deckindex, 1);
            lv_2 = GameDocument.Doc.PlayerDeck_getCardLevel(deckindex, 2);
            lv_3 = GameDocument.Doc.PlayerDeck_getCardLevel(deckindex, 3);
            lv_4 = GameDocument.Doc.PlayerDeck_getCardLevel(deckindex, 4);
            lv_F = GameDocument.Doc.SupUser_getCardLv(GameDocument.Doc.SupUser_getSelectUserID());

            // All six icons share the child layout as their parent.
            m_chara_leader = new LayoutCardIcon(m_lyt);
            m_chara_friend = new LayoutCardIcon(m_lyt);
            m_chara_1 = new LayoutCardIcon(m_lyt);
            m_chara_2 = new LayoutCardIcon(m_lyt);
            m_chara_3 = new LayoutCardIcon(m_lyt);
            m_chara_4 = new LayoutCardIcon(m_lyt);

            //デッキのキャラ
            m_chara_leader.setCardSerial(serial_L);
            // Serial, card ID and attribute are all given to each icon before buildLyt runs.
            m_chara_friend.setCardSerial(serial_f);
            m_chara_1.setCardSerial(serial_1);
            m_chara_2.setCardSerial(serial_2);
            m_chara_3.setCardSerial(serial_3);
            m_chara_4.setCardSerial(serial_4);

            //デッキのキャラ
            m_chara_leader.setCardID(id_L);
            m_chara_friend.setCardID(id_f);
            m_chara_1.setCardID(id_1);
            m_chara_2.setCardID(id_2);
            m_chara_3.setCardID(id_3);
            m_chara_4.setCardID(id_4);

            //属性表示
            m_chara_leader.setCardAttr(attr_L);
            m_chara_friend.setCardAttr(attr_f);
            m_chara_1.setCardAttr(attr_1);
            m_chara_2.setCardAttr(attr_2);
            m_chara_3.setCardAttr(attr_3);
            m_chara_4.setCardAttr(attr_4);




            // The level display type has to be set before buildLyt, which builds the icon from
            // these settings.
            m_chara_leader.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
            m_chara_friend.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
            m_chara_1.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
            m_chara_2.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
            m_chara_3.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
            m_chara_4.setUserLyt(LayoutCardIcon.UseLyt.NumLv);

            // buildLyt runs on every icon after all of its settings; position, priority and level
            // visibility are applied only after building.
            m_chara_leader.buildLyt();
            m_chara_friend.buildLyt();
            m_chara_1.buildLyt();
            m_chara_2.buildLyt();
            m_chara_3.buildLyt();
            m_chara_4.buildLyt();



            //リーダー
            m_chara_leader.posX = 20f;
            // The six icons sit in one row at Y 285, from left to right: leader, members 1 to 4,
            // then friend, about 100 apart (20, 124, 223, 322, 421, 526).
            m_chara_leader.posY = 285f;
            m_chara_leader.setVisibleLv(true);
            // Every icon uses priority 20 and shows its level.
            m_chara_leader.setPri(20);

            m_chara_1.posX = 124f;
            m_chara_1.posY = 285f;
            m_chara_1.setVisibleLv(true);
            m_chara_1.setPri(20);

            m_chara_2.posX = 223f;
            m_chara_2.posY = 285f;
            m_chara_2.setVisibleLv(true);
            m_chara_2.setPri(20);

            m_chara_3.posX = 322f;
            m_chara_3.posY = 285f;
            m_chara_3.setVisibleLv(true);
            m_chara_3.setPri(20);

            m_chara_4.posX = 421f;
            m_chara_4.posY = 285f;
            m_chara_4.setVisibleLv(true);
            m_chara_4.setPri(20);

            //フレンド
            m_chara_friend.posX = 526f;
            m_chara_friend.posY = 285f;
            m_chara_friend.setVisibleLv(true);
            m_chara_friend.setPri(20);

            //スキル表示

            GmObjText skillName_L = m_lyt.FindObject("Lskill") as GmObjText;
            GmObjText skillDet_L = m_lyt.FindObject("LS_info") as GmObjText;

            GmObjText skillName_F = m_lyt.FindObject("Fskill") as GmObjText;
            GmObjText skillDet_F = m_lyt.FindObject("FS_info") as GmObjText;
            // The text objects may not exist in the layout file, so each one is set only if it is
            // found.
            if (skillName_L != null)
            {
                // The skill texts are written once here; nothing in this class updates them again.
                skillName_L.SetText(leaderSkillName);
            }
            if (skillDet_L != null)
            {
                skillDet_L.SetText(leaderSkillDet);
            }
            if (skillName_F != null)
            {
                skillName_F.SetText(friendSkillName);
            }
            if (skillDet_F != null)
            {
                skillDet_F.SetText(friendSkillDet);
            }
		}

		/// <summary>
		/// Deck ID for the deck index given to the constructor; it is set before the layout check,
		/// and writing it later does not change the icons.
		/// </summary>
		public int deckid
		{
			get;
			set;
		}
		/// <summary>
		/// X座標
		/// </summary>
		public float posX
		{
			// Before the layout loads, or if it fails, position reads return 0 and writes are
			// ignored.
			get
			{
				if (m_lyt == null)
				{
					return 0f;
				}
				return m_lyt.posX;
			}
			set
			{
				if (m_lyt == null)
				{
					return;
				}
				m_lyt.posX = value;
			}
		}
		/// <summary>
		/// Y座標
		/// </summary>
		public float posY
		{
			get
			{
				if (m_lyt == null)
				{
					return 0f;
				}
				return m_lyt.posY;
			}
			set
			{
				if (m_lyt == null)
				{
					return;
				}
				m_lyt.posY = value;
			}
		}
        /// <summary>
        /// レベルのセット
        /// </summary>
        public int lv_L { get; set; }
        /// <summary>
        /// OnUpdate reads each lv_ property every frame; lv_F comes from the support user's card,
        /// and the others come from deck slots.
        /// </summary>
        public int lv_1 { get; set; }
        public int lv_2 { get; set; }
        public int lv_3 { get; set; }
        public int lv_4 { get; set; }
        public int lv_F { get; set; }
		#endregion

        public int getCardID_Leader()
        {
            // The card ID getters read back from the icons, so they need the icons to have been
            // built.
            return m_chara_leader.cardid;
        }
        public int getCardID_Friend()
        {
            return m_chara_friend.cardid;
        }
        public int getCardID_1()
        {
            return m_chara_1.cardid;
        }
        public int getCardID_2()
        {
            return m_chara_2.cardid;
        }
        public int getCardID_3()
        {
            return m_chara_3.cardid;
        }
        public int getCardID_4()
        {
            return m_chara_4.cardid;
        }

        public int getCardID_silial_Leader()
        {
            // The serial getters return the serial each icon got from setCardSerial in the
            // constructor.
            return m_chara_leader.serial;
        }
        public int getCardID_silial_Friend()
        {
            return m_chara_friend.serial;
        }
        public int getCardID_silial_1()
        {
            return m_chara_1.serial;
        }
        public int getCardID_silial_2()
        {
            return m_chara_2.serial;
        }
        public int getCardID_silial_3()
        {
            return m_chara_3.serial;
        }
        public int getCardID_silial_4()
        {
            return m_chara_4.serial;
        }
		//========================================================================//
		//					    内　部　処　理						    　									  //
		//========================================================================//
		#region 内　部　処　理
		/// <summary>
		/// タッチの有効無効を切り替える
		/// </summary>
		/// <param name="isTouch"></param>
		public void setTouchEnable(bool isTouch)
		{
			// Unlike posX and posY, this has no null check and needs a layout that loaded.
			m_lyt.touchEnable = isTouch;
		}

		/// <summary>
		/// The icons are created only when the layout loads, so OnUpdate and finalize need that
		/// too.
		/// </summary>
		public void OnUpdate()
		{
            // Levels are set before each icon's OnUpdate, so every icon updates with the current
            // lv_ value.
            m_chara_leader.setLv(lv_L);
            m_chara_1.setLv(lv_1);
            m_chara_2.setLv(lv_2);
            m_chara_3.setLv(lv_3);
            m_chara_4.setLv(lv_4);
            m_chara_friend.setLv(lv_F);

            m_chara_leader.OnUpdate();
            m_chara_1.OnUpdate();
            m_chara_2.OnUpdate();
            m_chara_3.OnUpdate();
            m_chara_4.OnUpdate();
            m_chara_friend.OnUpdate();
		}

		public void finalize()
		{
			// Ends the six icons; the child layout itself is not removed from the caller's layout
			// here.
			m_chara_leader.Finish();
			m_chara_1.Finish();
			m_chara_2.Finish();
			m_chara_3.Finish();
			m_chara_4.Finish();
            m_chara_friend.Finish();
		}
		#endregion

	}

}

#endregion
