/*
 * Holds project-wide constants: the scene name list, matching integer scene IDs, an FPS display
 * flag, test values and a plain card data record.
 */
using UnityEngine;
using WelteNix;
using GameScene;

namespace User
{
	/// <summary>
	/// 定数を定義したクラスです。
	/// </summary>
    public class Define
    {
        /// <summary>
        /// The array order matches the ID constants below. Index 0 is SCENE_MYPAGE (0) and index 1
        /// is SCENE_TANADEBUG (1), so a name can be found by its ID.
        /// </summary>
        public static string[] SCENE_NAME =   {
        //デバッグシーン---------
        // マイページ
        "SCENE_MYPAGE",
        // 開発用デバッグシーン
        "SCENE_TANADEBUG"
        };
        
        /// <summary>
        /// This is a compile-time constant, so code branching on it is fixed at build time.
        /// </summary>
        public const bool FPS_DRAW = true;

        public static string DATAXML_STRING_TEST = "";
        public static int DATAXML_INT_TEST = 0;
        public static int[] DATAXML_INTARRAY_TEST = { 0, 0, 0, 0, 0 };
        public static string[] DATAXML_STRINGARRAY_TEST = { "", "", "", "", "" };
        
        // シーンID
        public const int SCENE_MYPAGE = 0;                                      // マイページ
        public const int SCENE_TANADEBUG = 1;                                   // 開発用デバッグシーン 

        /// <summary>
        /// カードデータ
        /// </summary>
        public class Data_Card
        {
            /// <summary>
            /// The card record holds fields only: an identifying number, a name, a sprite path and
            /// three combat stats.
            /// </summary>
            public int no;
            public string name;
            public string cardSpriteFilePath;
            public int hp;
            public int attack;
            public int defense;
        }


    }//class
}//namespace
