/*
 * Holds plain record classes that GameDocument keeps for mailbox, gacha, quest titles and
 * missions, buffs, shop items, support users and weapons, plus a mission counter and an enemy-type
 * enum. The record classes only carry values: constructors with arguments copy them in and start
 * every value they are not given at zero or DateTime.MinValue, while the rest stay at defaults
 * until assigned. CheckPersonalTitle reads the title and mission lists of the enclosing
 * GameDocument, so the list pair for the requested type must be non-null when it is called.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
public partial class GameDocument { 
     #region MailBoxInfoクラス
    /// <summary>
    /// MailBoxInfo
    /// </summary>
    public partial class MailBoxInfo
    {
        public int bookMark { get; set; }
    }
    #endregion
    #region GachaInfoクラス
    /// <summary>
    /// GachaInfo
    /// </summary>
    public partial class GachaInfo
    {
        /// <summary>
        /// An empty public constructor lets reflection-based creators, such as XmlSerializer from
        /// the imported namespace, build instances before filling properties.
        /// </summary>
        public GachaInfo() { }

        public int GachaID { get; set; }
    }
    #endregion
    #region TitleTableクラス
    /// <summary>
    /// TitleTable
    /// </summary>
    public partial class TitleTable
    {
        public TitleTable(int _id, string _title, bool _newFlag, bool _clearFlag)
        {
            id = _id;
            title = _title;
            newFlag = _newFlag;
            clearFlag = _clearFlag;
            // eventFlag is not a constructor argument, so every new title starts at 0 and any
            // other value has to be assigned afterwards.
            eventFlag = 0;
        }
        public int id { get; set; }
        public string title { get; set; }
        public bool newFlag { get; set; }
        public bool clearFlag { get; set; }
        public int eventFlag { get; set; }
    }
    #endregion
    #region MissionTableクラス
    /// <summary>
    /// MissionTable
    /// </summary>
    public partial class MissionTable
    {
        public MissionTable(int _index, int _TitleID, int _MissionNo, string _title, bool _newFlag, bool _clearFlag)
        {
            index = _index;
            TitleID = _TitleID;
            MissionNo = _MissionNo;
            title = _title;
            newFlag = _newFlag;
            clearFlag = _clearFlag;
            // energy and battleCount are not passed in, so both start at 0 until set through their
            // properties.
            energy = 0;
            battleCount = 0;
        }
        public int index { get; set; }
        public int TitleID { get; set; }
        public int MissionNo { get; set; }
        public string title { get; set; }
        public bool newFlag { get; set; }
        public bool clearFlag { get; set; }
        public int energy { get; set; }
        public int battleCount { get; set; }
    }
    #endregion
    #region BuffInfoクラス
    /// <summary>
    /// BuffInfo
    /// </summary>
    public partial class BuffInfo
    {
        public BuffInfo() { }
        public int QuestID { get; set; }
        public int MissionID { get; set; }
        public int CardID { get; set; }
        public int Magnification { get; set; }
    }
    #endregion
    #region ShopItemInfoクラス
    /// <summary>
    /// ShopItemInfo
    /// </summary>
    public partial class ShopItemInfo
    {
        public ShopItemInfo() { }
        public int ItemID { get; set; }

        /// <summary>
        /// リリース時も sandbox か production かをアプリ側で指定するために必要。
        /// 現状では開発時の sandbox モードで利用可能な製品 ID は次のように構成されています。
        /// com.{ユーザー Apple ID}.OSX.{ネイティブアプリ名}.IAP-D.{product ID}|
        /// </summary>
        public string productID { get; set; }
        public int Quantity { get; set; }
        public int Price { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public int Payment { get; set; }
        public int Value { get; set; }
    }
    #endregion
    #region SupUserクラス　サポートユーザー
    /// <summary>
    /// SupUser
    /// </summary>
    public partial class SupUser
    {
        public SupUser(
                       int _userid,
                       string _username,
                       int _level,
                       int _user_state,
                       int _cardid,
                       int _cardAttr,
                       int _cardLv,
                       int _cardHP,
                       int _cardCost
                       )
        {
            userid = _userid;
            username = _username;
            level = _level;
            user_state = _user_state;

            cardid = _cardid;
            cardAttr = _cardAttr;
            cardLv = _cardLv;
            cardHP = _cardHP;
            cardCost = _cardCost;
            // new DateTime() equals DateTime.MinValue, so the three timestamps stay at that value
            // until assigned. LimitHour likewise starts at 0.
            loginDt = new DateTime();
            activeDt = new DateTime();
            SetDt = new DateTime();
            LimitHour = 0;

        }
        public int userid { get; set; }
        public string username { get; set; }
        public int level { get; set; }
        public int user_state { get; set; }


        public int cardid { get; set; }
        //カードインスタンスID
        public int cardid_serial { get; set; }
        public int cardAttr { get; set; }
        public int cardLv { get; set; }
        public int cardHP { get; set; }
        /// <summary>
        /// cardName and every later card and skill property are not set by the constructor, so they
        /// stay null for strings and 0 for ints until filled separately.
        /// </summary>
        public string cardName { get; set; }

        public int cardCost { get; set; }
        public int cardAtk{ get; set; }
        public int cardHeal { get; set; }
        public int cardExp { get; set; }
        public int cardNeedExp { get; set; }
        public int cardMaxLv { get; set; }
        public string lskillName { get; set; }

        public string lskillDet { get; set; }
        public string flskillName { get; set; }
        public string flskillDet { get; set; }

        public DateTime loginDt { get; set; }
        public DateTime activeDt { get; set; }

        public DateTime SetDt { get; set; }
        public int  LimitHour { get; set; }

    }
    #endregion
    #region HaveWeaponInfoクラス
    /// <summary>
    /// HaveWeaponInfo
    /// </summary>
    public partial class HaveWeaponInfo
    {
        public HaveWeaponInfo() { }
        public int WeaponID { get; set; }
    }
    #endregion
    #region WeaponInfoクラス
    /// <summary>
    /// WeaponInfo
    /// </summary>
    public partial class WeaponInfo
    {
        public WeaponInfo() { }
        public int WeaponID { get; set; }
        public string WeaponName { get; set; }
        public int WeaponType { get; set; }
        public int WeaponSkillID { get; set; }
        public string WeaponSkillName { get; set; }
        public string WeaponSkillDetail { get; set; }
        public int WeaponImgID { get; set; }
    }
    #endregion
    #region ShopWeaponInfoクラス
    /// <summary>
    /// ShopWeaponInfo
    /// </summary>
    public partial class ShopWeaponInfo
    {
        public ShopWeaponInfo() { }
        public int ProductID { get; set; }
        public int WeaponID { get; set; }
        public int Price { get; set; }
    }
    #endregion

        /// <summary>
        /// Counts matches between one category's missions and titles: type 1 uses the normal lists,
        /// 2 the SP lists and 3 the tutorial lists. Each mission is checked against each title, and
        /// every pair whose TitleID equals the title's id adds one.
        /// </summary>
        public int CheckPersonalTitle(int type)//通常、シンクロ、異常、福音、遭遇、使途
        {
            // Any type other than 1, 2 or 3 skips every branch and returns 0.
            int result = 0;
            if (type == 1)
            {
                for (int i = 0; i < NormalMissionList.Count; i++)
                {
                    // Because the title scan does not stop at the first match, a mission counts
                    // once per title sharing its id. For example, mission TitleIDs 1, 1, 2, 5
                    // against title ids 1, 2, 3 give 3, and two titles with id 1 would raise that
                    // to 5.
                    NormalTitleList.ForEach(obj =>
                    {
                        if (NormalMissionList[i].TitleID == obj.id)
                        {
                            result++;
                        }
                    }
                        );
                }
            }
            else if (type == 2)
            {
                // Same pairwise counting as type 1, over the SP mission and title lists.
                for (int i = 0; i < SPMissionList.Count; i++)
                {
                    SPTitleList.ForEach(obj =>
                    {
                        if (SPMissionList[i].TitleID == obj.id)
                        {
                            result++;
                        }
                    }
                        );
                }
            }
            else if (type == 3)
            {
                // Same pairwise counting, over the tutorial mission and title lists.
                for (int i = 0; i < TutorialMissionList.Count; i++)
                {
                    TutorialTitleList.ForEach(obj =>
                    {
                        if (TutorialMissionList[i].TitleID == obj.id)
                        {
                            result++;
                        }
                    }
                        );
                }
            }
            
            return result;
        }

        public enum EnemyType
        {
            Angel = 0,
            /// <summary>
            /// Angel and Enemy share the value 0, so they are interchangeable in comparisons, and
            /// converting 0 back to a name may give either one.
            /// </summary>
            Enemy = 0,  // 使徒(Angel)の別名：HPゲージ側の呼び名
            ATField = 1
        }

}
