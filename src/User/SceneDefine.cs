/*
 * Holds scene identifiers as string constants, each value spelled exactly like its constant name.
 * They are grouped by area: startup, debug, deck, gacha, shop, friend, other menus, battle and
 * quest, viewers, and test scenes. Because they are const, their values are compiled into every
 * place that uses them, so code referring to them must be rebuilt after any value changes.
 */
using UnityEngine;

namespace User
{
    /// <summary>
    /// シーン名定義用クラス
    /// </summary>
    public class SceneDefine
    {
        // start
        public const string SCENE_LOGO = "SCENE_LOGO";                       // ロゴ
        public const string SCENE_LOGO2 = "SCENE_LOGO2";                     // ロゴ
        public const string SCENE_TITLE = "SCENE_TITLE";                     // タイトル
        public const string SCENE_NOTICE = "SCENE_NOTICE";                   // おしらせ
        public const string SCENE_ENTRY_CHARA = "SCENE_ENTRY_CHARA";         // エントリー（キャラ選択）
        public const string SCENE_ENTRY_NAME = "SCENE_ENTRY_NAME";           // エントリー（名前入力）
        public const string SCENE_MYPAGE = "SCENE_MYPAGE";                   // マイページ
        // debug
        public const string SCENE_DEBUG_MENU = "SCENE_DEBUG_MENU";           // デバッグ
        // deck
        public const string SCENE_DECK = "SCENE_DECK";                             // デッキ
        public const string SCENE_DECK_HENSYU = "SCENE_DECK_HENSYU";               // デッキ編集
        public const string SCENE_DECK_CARD_BOX = "SCENE_DECK_CARD_BOX";           // ボックス
        /// <summary>
        /// Carries the same trailing comment as SCENE_DECK_CARD_BOX but is a different string, so a
        /// lookup by value treats the two as separate scenes.
        /// </summary>
        public const string SCENE_DECK_CARD_BOX_DEBUG = "SCENE_DECK_CARD_BOX_DEBUG";           // ボックス
        public const string SCENE_DECK_DETAIL = "SCENE_DECK_DETAIL";               // デッキ詳細
        public const string SCENE_DECK_EVOLVE = "SCENE_DECK_EVOLVE";               // 進化
        public const string SCENE_DECK_FORMATION = "SCENE_DECK_FORMATION";         // 陣形
        public const string SCENE_DECK_SYNCHRO = "SCENE_DECK_SYNCHRO";             // 属性錬金
        public const string SCENE_DECK_SYNCHRO_LVUP = "SCENE_DECK_SYNCHRO_LVUP"; // レベルアップ属性錬金
        public const string SCENE_DECK_WEPON = "SCENE_DECK_WEPON";                 // 武器選択
        public const string SCENE_DECK_WEPON_CHECK = "SCENE_DECK_WEPON_CHECK";     // 武器内容確認
        public const string SCENE_DECK_CARDVIEW = "SCENE_DECK_CARDVIEW";           // カード表示
        // gacha
        public const string SCENE_GACHA = "SCENE_GACHA";                                    // ガチャ
        public const string SCENE_GACHA_TOP = "SCENE_GACHA_TOP";                            // ガチャトップ
        // shop
        public const string SCENE_SHOP = "SCENE_SHOP";                                       // ショップ
        public const string SCENE_SHOP_CHECKAGE = "SCENE_SHOP_CHECKAGE";                     // 作成日時チェック
        public const string SCENE_GETCORE = "SCENE_GETCORE";                                 // コア取得
        public const string SCENE_SHOP_RECOVER = "SCENE_SHOP_RECOVER";                       // 回復
        public const string SCENE_SHOP_EXCARD = "SCENE_SHOP_EXCARD";                         // 所持カード拡張
        public const string SCENE_SHOP_EXFRIEND = "SCENE_SHOP_EXFRIEND";                     // フレンド拡張
        public const string SCENE_RECOVER_COMPLETE = "SCENE_RECOVER_COMPLETE";               // 回復完了
        public const string SCENE_RECOVER_FAILED = "SCENE_RECOVER_FAILED";                   // 回復失敗
        public const string SCENE_EXCARD_COMPLETE = "SCENE_EXCARD_COMPLETE";                 // カード拡張完了
        public const string SCENE_EXCARD_FAILED = "SCENE_EXCARD_FAILED";                     // カード拡張失敗
        public const string SCENE_EXFRIEND_COMPLETE = "SCENE_EXFRIEND_COMPLETE";             // フレンド枠拡張完了
        public const string SCENE_EXFRIEND_FAILED = "SCENE_EXFRIEND_FAILED";                 // フレンド枠拡張失敗
        public const string SCENE_SHOP_WEAPON = "SCENE_SHOP_WEAPON";                         // 武器強化
        // freind
        public const string SCENE_FRIEND = "SCENE_FRIEND";                                   // フレンド
        public const string SCENE_FRIEND_IDSEARCH = "SCENE_FRIEND_IDSEARCH";                 // ID検索
        public const string SCENE_FRIEND_INBOX = "SCENE_FRIEND_INBOX";                       // 受信箱
        public const string SCENE_FRIEND_LIST = "SCENE_FRIEND_LIST";                         // フレンドリスト
        public const string SCENE_FRIEND_SENDMAIL = "SCENE_FRIEND_SENDMAIL";                 // 送信箱
        public const string SCENE_FRIEND_READMAIL = "SCENE_FRIEND_READMAIL";                 // メールを読む
        public const string SCENE_FRIEND_PRESENT = "SCENE_FRIEND_PRESENT";                   // 受け取る
        public const string SCENE_FRIEND_SEARCH_RESULT = "SCENE_FRIEND_SEARCH_RESULT";       // 検索結果
        public const string SCENE_FRIEND_MAKE_MAIL = "SCENE_FRIEND_MAKE_MAIL";               // メール作成
        // etc
        public const string SCENE_ETC_TOP = "SCENE_ETC_TOP";                                 // その他トップ
        public const string SCENE_ETC_SETTING = "SCENE_ETC_SETTING";                         // 設定
        public const string SCENE_ETC_COLLECTION_CARD = "SCENE_ETC_COLLECTION_CARD";             // カードコレクション
        public const string SCENE_ETC_COLLECTION_CARD_DETAIL = "SCENE_ETC_COLLECTION_CARD_DETAIL";             // カードコレクションの詳細
        public const string SCENE_ETC_COLLECTION_WEAPON = "SCENE_ETC_COLLECTION_WEAPON";             // 武器コレクション
        public const string SCENE_ETC_COLLECTION_WEAPON_DETAIL = "SCENE_ETC_COLLECTION_WEAPON_DETAIL";             // 武器コレクションの詳細
        public const string SCENE_ETC_HELP = "SCENE_ETC_HELP";                               // ヘルプ
        /// <summary>
        /// Distinct from SCENE_NOTICE even though both carry the same trailing comment.
        /// </summary>
        public const string SCENE_ETC_NOTICE = "SCENE_ETC_NOTICE";                           // おしらせ
        public const string SCENE_ETC_PROFILE = "SCENE_ETC_PROFILE";                         // プロフィール
        public const string SCENE_ETC_SUPPORT = "SCENE_ETC_SUPPORT";                         // サポート
        public const string SCENE_ETC_SYOUHOU = "SCENE_ETC_SYOUHOU";                         // 記録
        public const string SCENE_ETC_TERMSOFUSE = "SCENE_ETC_TERMSOFUSE";                   // 利用規約
        public const string SCENE_ETC_UPDATE = "SCENE_ETC_UPDATE";                           // アップデートノート
        public const string SCENE_ETC_COPYRIGHT = "SCENE_ETC_COPYRIGHT";                     // 著作業
        public const string SCENE_ETC_HELP_TOPICS = "SCENE_ETC_HELP_TOPICS";                 // ヘルプトピックス
        public const string SCENE_ETC_HELP_MESSAGE = "SCENE_ETC_HELP_MESSAGE";               // メッセージ
        public const string SCENE_ETC_SUPPORT_SECRET = "SCENE_ETC_SUPPORT_SECRET";                               // 合言葉の設定
        public const string SCENE_ETC_SUPPORT_CHANGE_DEVICE_NUMBER = "SCENE_ETC_SUPPORT_CHANGE_DEVICE_NUMBER";   // 端末変更認証番号
        public const string SCENE_ETC_SUPPORT_CHANGE_DEVICE_INPUT = "SCENE_ETC_SUPPORT_CHANGE_DEVICE_INPUT";     // 認証番号入力
        public const string SCENE_ETC_SUPPORT_CHANGE_DEVICE = "SCENE_ETC_SUPPORT_CHANGE_DEVICE";                 // 端末変更

        // battle
        public const string SCENE_BATTLE = "SCENE_BATTLE";                   // クエスト
        // quest
        public const string SCENE_N_QUEST = "SCENE_N_QUEST";                                 // N サブクエスト
        public const string SCENE_S_QUEST = "SCENE_S_QUEST";                                 // HARD サブクエスト
        public const string SCENE_CN_QUEST = "SCENE_CN_QUEST";                               // N チャプタークエスト
        public const string SCENE_CS_QUEST = "SCENE_CS_QUEST";                               // S チャプタークエスト
        public const string SCENE_SELECT_SUPPORT = "SCENE_SELECT_SUPPORT";                   // サポートの選択
        public const string SCENE_SELECT_DECK = "SCENE_SELECT_DECK";                         // デッキ選択
        public const string SCENE_QUEST_RESULT = "SCENE_QUEST_RESULT";                       // クエスト結果
        public const string SCENE_GET_FRIEND_POINT = "SCENE_GET_FRIEND_POINT";               // フレンドポイント獲得
        public const string SCENE_FRIEND_REQUEST = "SCENE_FRIEND_REQUEST";                   // フレンド申請
        public const string SCENE_EVENTQUEST_CHECK = "SCENE_EVENTQUEST_CHECK";               // 期間限定クエストチェック

        // 閲覧禁止
        public const string UTIL_SCENE_LAYOUT_VIEWER_LIST = "UTIL_SCENE_LAYOUT_VIEWER_LIST";      // layoutビューワ リストシーン
        public const string UTIL_SCENE_LAYOUT_VIEWER      = "UTIL_SCENE_LAYOUT_VIEWER";           // layoutビューワ 表示シーン
        public const string UTIL_SCENE_EFFECT_VIEWER      = "UTIL_SCENE_EFFECT_VIEWER";           // effectビューワ 表示シーン

        // test scene
        public const string TEST_GACHA_EFFECT_1 = "TEST_GACHA_EFFECT_1";
        public const string TEST_GACHA_EFFECT_NORMAL_11 = "TEST_GACHA_EFFECT_NORMAL_11";
        public const string TEST_GACHA_EFFECT_2 = "TEST_GACHA_EFFECT_2";
        public const string TEST_GACHA_EFFECT_LIMITED_11 = "TEST_GACHA_EFFECT_LIMITED_11";
        public const string TEST_GACHA_EFFECT_LIMITED_11_SECOND = "TEST_GACHA_EFFECT_LIMITED_11_SECOND";


        /* 裏メニューに存在するエフェクトテスト用シーン */
        public const string TEST_SYNCHRO_EFFECT = "TEST_SYNCHRO_EFFECT";
        public const string TEST_EVOLVE_EFFECT = "TEST_EVOLVE_EFFECT";
        public const string TEST_EFFECT = "TEST_EFFECT";
        public const string TEST_BATTLE_EFFECT_CHA = "TEST_BATTLE_EFFECT_CHA";
        public const string TEST_BATTLE_EFFECT_BOSS = "TEST_BATTLE_EFFECT_BOSS";
        public const string TEST_BATTLE_ENEMY_COME = "TEST_BATTLE_ENEMY_COME";
        public const string TEST_BATTLE_CARD_GET = "TEST_BATTLE_CARD_GET";
        /// <summary>
        /// Uses the SCENE_ prefix although it sits among the effect test scenes; its value still
        /// matches its name like every other constant here.
        /// </summary>
        public const string SCENE_NEWGET_CARD = "SCENE_NEWGET_CARD";
        /* 裏メニューに存在するエフェクトテスト用シーン */

        public const string TEST_FIRSTCLEAR_ANIM = "TEST_FIRSTCLEAR_ANIM";



        /* ゲーム検証によるダミーシーン移動クラス          */
        /* 主にキーワード記録の為に使用するシーンです。    */
        public const string SCENE_GAME_TEST = "SCENE_GAME_TEST";
        /* ゲーム検証によるダミーシーン移動クラス   end    */
    }
}
