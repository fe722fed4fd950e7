/*
 * Holds the form field names used in web requests as public static strings rather than constants,
 * so they are read at run time and can be reassigned. The names ending in [] follow the common
 * form convention for a field that carries several values.
 */
using UnityEngine;

namespace User
{
    /// <summary>
    /// WWWアクセス用の定義クラス
    /// </summary>
    public class WWWDefine
    {
        public static string QUEST_START_DIFFICULTY = "diffficulty";
        /// <summary>
        /// Ten numbered keys, serial1 to serial10, one per serial value sent in a sale request.
        /// </summary>
        public static string SALE_SERIAL1 = "serial1";
        public static string SALE_SERIAL2 = "serial2";
        public static string SALE_SERIAL3 = "serial3";
        public static string SALE_SERIAL4 = "serial4";
        public static string SALE_SERIAL5 = "serial5";
        public static string SALE_SERIAL6 = "serial6";
        public static string SALE_SERIAL7 = "serial7";
        public static string SALE_SERIAL8 = "serial8";
        public static string SALE_SERIAL9 = "serial9";
        public static string SALE_SERIAL10 = "serial10";
        // 増強
        public static string ENHANCE_BASE = "base[]";
        public static string ENHANCE_MATERIAL1 = "material1[]";
        public static string ENHANCE_MATERIAL2 = "material2[]";
        public static string ENHANCE_MATERIAL3 = "material3[]";
        public static string ENHANCE_MATERIAL4 = "material4[]";
        public static string ENHANCE_MATERIAL5 = "material5[]";
        // 進化
        public static string EVOLUTION_BASE = "my_base[]";
        public static string EVOLUTION_MATERIAL1 = "material1[]";
        public static string EVOLUTION_MATERIAL2 = "material2[]";
        public static string EVOLUTION_MATERIAL3 = "material3[]";
        public static string EVOLUTION_MATERIAL4 = "material4[]";
        public static string EVOLUTION_MATERIAL5 = "material5[]";
        public static string EVOLUTION_MATERIAL6 = "material6[]";
        // フレンド
        public static string FRIEND_REQUEST_ID = "friend_id";
        public static string FRIEND_SEND_ID = "to_id";
        public static string FRIEND_SEND_MSG = "message";
    }
}
