/*
 * Holds the game client's process-wide settings and helpers as mutable statics that live for the
 * whole run and that any code can read or overwrite. These cover server domains, user ids, version
 * numbers, save-key names, screen sizing, sound volumes, HTTP settings, request numbers and popup
 * texts. CalcScreenFrame turns the design size SCR_W × SCR_H and the SCR_ASPECT ratio into a
 * normalized viewport rect fitted to the current screen. EncryptObject and DecryptObject transform
 * strings and longs, and debug_CryptDisable reduces strings to plain Base64; the RSA helpers wrap
 * RSACryptoServiceProvider around a named key container. Assigning BGM_VOLUME also pushes the new
 * value to the scene manager's current BGM.
 */
using UnityEngine;
using System;
// ADDING_PRESENT_CLIENT_CODE START #
// ADDING_PRESENT_CLIENT_CODE END #
// CRYPT_CODE START #
using System.Security.Cryptography;
using System.Text;
// CRYPT_CODE END #

namespace WelteNix
{
    public class GmDefine
    {
        public enum PRATFORM
        {
            WINDOWS,
            IOS,
            ANDROID,
        }

        /// <summary>
        /// Read by CLIENT_APP_VERSION_UPDATE_MSG to choose the store text; the default WINDOWS gets
        /// the same text as ANDROID.
        /// </summary>
        public static PRATFORM TARGET_PRATFORM = PRATFORM.WINDOWS;

        public enum HttpEntryPoint
        {
            Debug,
            Staging,
            Release,
        }

        /// <summary>
        /// Maps each entry point to a base URL ending in a slash, so request paths can be appended
        /// directly.
        /// </summary>
        public static string GetDomain(HttpEntryPoint entrypoint)
        {
            switch(entrypoint)
            {
                case HttpEntryPoint.Debug:
                    return "http://dev.game-server.example/";
                case HttpEntryPoint.Staging:
                    return "http://stage.game-server.example/";
                case HttpEntryPoint.Release:
                    return "http://game-server.example/";
                // Only reached by a value outside the enum, such as (HttpEntryPoint)5, which falls
                // back to the Debug domain.
                default :
                    return "http://dev.game-server.example/";
            }
        }

        // USER_ID REACHED (2^31)-1
        public static int USER_ID = 0;
        public static string USER_SECRET_ID = "0";
        // USER_CUSTOM_ID REACHED (2^31)-1
        public static int USER_CUSTOM_ID = 0;
        // GMCONSOLE CUSTOMIZED CODE START #
        // DOWNLOD_CODE START #
        // 現在使用中サーバーアプリバージョン
        public static int CURRENT_SERVER_APP_VERSION = 0;
        // 現在使用中クライアントアプリバージョン
        public static int CURRENT_CLIENT_APP_VERSION = 0;
        // GET_HOME_INFO REACHED (0-255)
        // サーバー問い合わせ後強制アップデート確認用サーバーアプリバージョン
        public static int RESULT_SERVER_APP_VERSION = 0;
        // GET_HOME_INFO REACHED (0-255)
        // サーバー問い合わせ後クライアントアプリバージョン
        public static int RESULT_CLIENT_APP_VERSION = 0;
        // USER_LOGIN REACHED (0-1)
        // サーバー問い合わせ後ゲーム利用フラグ
        public static int RESULT_LOGIN_FLAG = 0;
        // Values the client puts in RESULT_LOGIN_FLAG (the server sends 0 or 1); above 0 logs in
        public enum ELoginState
        {
            updateData = 2,
        }
        // アセットバージョン
        public static int ASSET_VERSION = 0;
        // DOWNLOD_CODE END #
        // GMCONSOLE CUSTOMIZED CODE END #

        // USERDATA_FILE_NAME
        public static string USERDATABASE_PATH = "dbuser";
        // MASTER_FILE_NAME
        public static string MASTERDATABASE_PATH = "dbmaster";
        // REVIEW_USER_FILE_NAME
        public static string EXDATABASE_PATH = "dbex";

        /// <summary>
        /// Design resolution used by CalcScreenFrame as the divisor for width and height, so
        /// neither may be zero.
        /// </summary>
        public static float SCR_W = 480.0f;
        public static float SCR_H = 800.0f;
        /// <summary>
        /// The target aspect is SCR_ASPECT_X / SCR_ASPECT_Y; with both at 1.0 CalcScreenFrame fits
        /// a square area.
        /// </summary>
        public static float SCR_ASPECT_X = 1.0f;
        public static float SCR_ASPECT_Y = 1.0f;
        public static float SCR_RATE_X = 1.0f;
        public static float SCR_RATE_Y = 1.0f;

        public const int SYS_LAYOUT_GROUP = 123456;

        public static string STRATSCENE_NAME = "__SYS_START_SCENE__";
        public static string STRATSCENE_PARAM_SERVER_APP_UPDATE = "server_app_update";

        public const string SAVEKEY_USER_ID = "user_id";
        public const string SAVEKEY_USER_CUSTOM_ID = "custom_id";
        public const string SAVEKEY_USER_SECRET_ID = "secret_id";

        // ADDING_PRESENT_CLIENT_CODE START #
        public const string SAVEKEY_PRESENT_USER_ID = "present_user_id";
        public const string SAVEKEY_PRESENT_TOKEN_ID = "present_token_id";
        // ADDING_PRESENT_CLIENT_CODE END #

        public const string SAVEKEY_UPDATE_CARD_LEVEL_KEY = "SAVEKEY_UPDATE_CARD_LEVEL_KEY";

        // VALIDATION_VERSION START #
        public const string SAVEKEY_SE_ENABLE = "se_enable";
        public const string SAVEKEY_BGM_ENABLE = "bgm_enable";
        // VALIDATION_VERSION END #

        // DOWNLOAE CODE START #        
        // クライアントアプリバージョンSAVEKEY名
        public const string CLIENT_APP_VERSION_NAME = "client_app_version";
        // サーバーアプリバージョンSAVEKEY名
        public const string SERVER_APP_VERSION_NAME = "server_app_version";
        public const string ASSET_VERSION_NAME = "asset_version";
        // ゲーム開始フラグSAVEKEY名
        public const string LOGIN_FLAG_NAME = "login";
        // DOWNLOAE CODE END #

        public const string UNITY_FOUR_NAME = "unity_four_first";
        
        // SOUND_CODE START #
        public const float DEFAULT_FPS = 60.0f;
        public static float FPS = 60.0f;

        //　システムサウンド用パス
        public static string SYSTEM_SOUND_NAME = string.Empty;
        //　決定ボタン用SE名称
        public static string SYSTEM_SOUND_BUTTONONTAPDEFAULT = string.Empty;
        //　長押し決定ボタン用SE名称
        public static string SYSTEM_SOUND_BUTTONONLONGTOUCHDEFAULT = string.Empty;

        //BGM...SE
        public static float SOUNDBASE_VOLUME = 0.5f;

        //BGM:
        public static float SOUND_VOLUME = 1.0f;
        //BGM:
        public static float BGMBASE_VOLUME = 1.0f;
        /// <summary>
        /// Backing store for BGM_VOLUME; a subclass writing this field directly skips the
        /// UpdateVolume call made by the setter.
        /// </summary>
        protected static float __BGM_VOLUME = 1.0f;
        public static float BGM_VOLUME
        {
            get
            {
                return __BGM_VOLUME;
            }
            set
            {
                __BGM_VOLUME = value;
                // With no current BGM the value is only stored and nothing else is updated.
                if (null != GmMain.GetSceneManager().currentBgm)
                {
                    GmMain.GetSceneManager().currentBgm.UpdateVolume();
                }
            }
        }
        //SE:
        public static float SEBASE_VOLUME = 1.0f;
        //SE:
        public static float SE_VOLUME = 1.0f;

        public static float VOICE_BASEVOLUME = 1.0f;
        //フレーム更新時音声ボリューム
        public static float VOICE_VOLUME = 1.0f;

        //BGM:
        public static bool BGM_ONOFF = true;
        //SE:
        public static bool SE_ONOFF = true;
        public static bool VOICE_ONOFF = true;

        //BGM:
        public static float SOUND_DEFAULT_FADE_TIME = 1.0f;
        // SOUND_CODE END #

        // HTTPENTRYPOINT_CODE START #
        public static float HTTP_DEFAULT_TIMEMIN = 0f;
        // HTTPENTRYPOINT_CODE END #

        public static string HTTP_ENTRYPOINT = string.Empty;
        // HTTP_RETRY_CODE START #
        public static int HTTP_RETRY_NUM = 5;

        public static bool DEBUG_HTTP_FORCE_ERROR = false;

        public static bool INIT_WWW_COMPLETE = false;

        public const string DATA_RELOAD_ERROR_MSG = "データ取得に失敗しました\n「ＯＫ」ボタンを押すと通信を\n再度行いますので\n電波状態の良い場所で\nリトライしてください";
        public const string SERVER_UPDATE_ERROR_MSG = "データ更新に失敗しました\n「ＯＫ」ボタンを押すと通信を\n再度行いますので\n電波状態の良い場所で\nリトライしてください";

        // HTTP_RETRY_CODE END #

        public static int MAINTENANCE_FLAG = 0;
        public static string MAINTENANCE_SERVER_MESSAGE = string.Empty;

        // DOWNLOD_CODE START #
        public static bool MASTER_UPDATE_FALG = false;
        // DOWNLOD_CODE END #

        // HTTPDATE CODE START #
        // APP_VERSION=1.0.0&DATA_VERSIONE=101
        public const int START_WWW_NO = 0x10000000;
        // USER_LOGIN
        public const int LOGIN_WWW_NO = 0x10000001;
        // USER_LOGIN
        public const int LOGIN_NEW_MAIL_WWW_NO = 0x10000002;
        // ポップアップ表示
        public const int LOGIN_UPDATE_POPUP = 0x10000003;
        public const int LOGIN_NOTICE_POPUP = 0x10000004;
        // CHECK_LOGIN_BONUS,GET_LOGIN_BONUS
        public const int LOGIN_BONUS_POPUP = 0x10000005;
        public const int LOGIN_NEW_PRESENT_POPUP = 0x10000006;
        public const int LOGIN_NEW_MAIL_POPUP = 0x10000007;

        /// <summary>
        /// Request numbers run consecutively from START_WWW_NO (0x10000000) to DATA_RELOAD_WWW_NO
        /// (0x1000000b) without repeats, so the next free value is 0x1000000c.
        /// </summary>
        public const int LOGIN_NOTIFY_LOGIN_BONUS = 0x10000008;
        public const int LOGIN_NOTIFY_EVENT_LOGIN_BONUS = 0x10000009;
        public const int LOGIN_NOTIFY_ASSIST_COUNT = 0x1000000a;



        // ASSET_VERSISON=101
        public const int DATA_RELOAD_WWW_NO = 0x1000000b;
        // HTTPDATE CODE END #

        // DOWNLOAD_CODE START #
        // クライアントアプリアップデート時ポップアップタイトル
        public const string CLIENT_APP_VERSION_UPDATE_TITLE = "$red$アプリのバージョンアップデート";

        /// <summary>
        /// Recomputed on every read from TARGET_PRATFORM, so changing the platform at runtime
        /// changes the text immediately.
        /// </summary>
        public static string CLIENT_APP_VERSION_UPDATE_MSG
        {
            get
            {
                switch (TARGET_PRATFORM)
                {
                case PRATFORM.WINDOWS:
                case PRATFORM.ANDROID:
                    return "アプリのバージョンが更新されました。\n「ＯＫ」ボタンを押すと\nPlayストアにアクセスします。";
                case PRATFORM.IOS:
                    return "アプリのバージョンが更新されました。\n「ＯＫ」ボタンを押すと\nAppストアにアクセスします。";
                default:
                    return "アプリのバージョンが更新されました。\n「ＯＫ」ボタンを押すと\nPlayストアにアクセスします。";
                }
            }
        }

        // メンテナンス開始時ポップアップタイトル
        public const string MAINTENANCE_TITLE = "現在メンテナンス中です";

        // メンテナンス開始時ポップアップメッセージ
        public const string MAINTENANCE_MSG = "ゲームが一時的に遊べなくなります\n「ＯＫ」ボタンを押すと\nタイトルに戻ります";

        // DOWNLOAD_CODE END #

        public static string DATE_FORMAT = string.Empty;




        /// <summary>
        /// Uses the whole design area, so the result is the centered letterboxed or pillarboxed
        /// viewport for the full screen.
        /// </summary>
        public static Rect CalcScreenFrame()
        {
            return CalcScreenFrame(0f, 0f, SCR_W, SCR_H);
        }

        /// <summary>
        /// Returns a rect in 0..1 viewport units; _x and _y are divided by the screen's pixel size,
        /// while width and height are taken as fractions of SCR_W and SCR_H.
        /// </summary>
        public static Rect CalcScreenFrame(float _x, float _y, float width, float height)
        {
            float aspect = SCR_ASPECT_X / SCR_ASPECT_Y;

            float screen_aspect = (float)Screen.width / Screen.height;

            // Below 1 the screen is relatively taller than the target aspect, and above 1 it is
            // wider; Screen.height must be nonzero.
            float sys_aspect = (float)screen_aspect / aspect;

            float rateX = width / SCR_W;
            float rateY = height / SCR_H;

            float adjustFrameX = _x / Screen.width;
            float adjustFrameY = _y / Screen.height;

            Rect r = new Rect(0, 0, 1, 1);
            // Example with default settings on a 480×800 screen: sys_aspect is 0.6, so y = 0.2,
            // height = 0.6 and width = 1, a 480×480 square centered vertically.
            if (1.0f > sys_aspect)
            {
                r.x = adjustFrameX;
                r.y = adjustFrameY + (1.0f - sys_aspect) / 2.0f;
                r.width = 1.0f * rateX;
                r.height = sys_aspect * rateY;
                return r;
            }
            else
            {
                // Example with default settings on 1920×1080: sys_aspect is about 1.778, x_aspect
                // is 0.5625, so x = 0.21875 and width = 0.5625, centered horizontally.
                float x_aspect = 1.0f / sys_aspect;
                r.x = adjustFrameX + (1.0f - x_aspect) / 2.0f;
                r.y = adjustFrameY;
                r.width = x_aspect * rateX;
                r.height = 1.0f * rateY;
                return r;
            }
        }

        // 画面表示用に改行文字の置換を行う
        public static string TextReplace(string src)
        {
            // Null and empty input are returned unchanged; otherwise each literal backslash
            // followed by n becomes a real line break, so "A\\nB" is shown on two lines.
            if (null != src && 0 < src.Length)
            {
                src = src.Replace("\\n", "\n");
            }

            return src;
        }


        // CRYPT_CODE START #
        public static object EncryptObject(object obj)
        {
            // With debug_CryptDisable set, a string becomes only its UTF-8 Base64 ("ab" gives
            // "YWI="), and any other object, long included, is returned as is.
            if (debug_CryptDisable)
            {
                if (obj is string)
                {
                    string query = (string)obj;
                    byte[] bindata = Encoding.UTF8.GetBytes(query);
                    return Convert.ToBase64String(bindata);
                }
                else
                {
                    return obj;
                }
            }

            // UTF-8 bytes are Base64-encoded first; the characters are then swapped and XORed with
            // 0x1F and 0x8F, and any XOR result equal to ',' is not written, so the unmasked
            // character is used instead.
            if (obj is string)
            {
                string query = (string)obj;
                byte[] bindata = Encoding.UTF8.GetBytes(query);
                query = Convert.ToBase64String(bindata);
                char[] array = query.ToCharArray();

                int loop = 0;
                int end = array.Length - 1;
                for (loop = 0; loop < end; loop += 2)
                {
                    char char1 = array[0];
                    char char2 = (char)0;
                    char2 = (char)(array[1] ^ 0x1F);
                    if (char2 != ',')
                    {
                        array[0] = char2;
                    }
                    else
                    {
                        array[0] = array[1];
                    }

                    char2 = (char)(char1 ^ 0x8F);
                    if (char2 != ',')
                    {
                        array[1] = char2;
                    }
                    else
                    {
                        array[1] = char1;
                    }
                }
                // Base64 output always has a length that is a multiple of four, so on this path
                // the array is even and this last-character step does not run.
                if (array.Length % 2 == 1)
                {
                    char l_char = (char)0;
                    l_char = (char)(array[end] ^ 0x86);
                    if (l_char != ',')
                    {
                        array[end] = l_char;
                    }
                }
                string temp_query = new string(array);
                // Each single quote is doubled, so "a'b" becomes "a''b"; DecryptObject does not
                // undo this step.
                temp_query = temp_query.Replace("'", "''");
                obj = temp_query;
            }
            else if (obj is long)
            {
                // Bitwise complement is its own inverse: 5 becomes -6 and DecryptObject turns -6
                // back into 5. A boxed int is not a long and passes through unchanged.
                long value = ~((long)obj);
                obj = value;
            }
            return obj;
        }

        /// <summary>
        /// Objects that are neither string nor long are returned unchanged; a null string throws at
        /// ToCharArray.
        /// </summary>
        public static object DecryptObject(object obj)
        {
            // Undoes the debug branch of EncryptObject, so both sides must run with the same
            // debug_CryptDisable value to get the original text back.
            if (debug_CryptDisable)
            {
                if (obj is string)
                {
                    string query = (string)obj;
                    char[] array = query.ToCharArray();
                    // Input that is not valid Base64 throws a FormatException here.
                    byte[] pureData = Convert.FromBase64CharArray(array, 0, array.Length);
                    query = Encoding.UTF8.GetString(pureData);
                    return query;
                }
                else
                {
                    return obj;
                }
            }

            // Base64-decodes first, then swaps pairs with the masks exchanged (0x8F on the first
            // character, 0x1F on the second) and skips any result equal to ','.
            if (obj is string)
            {
                string query = (string)obj;
                char[] array = query.ToCharArray();
                byte[] pureData = Convert.FromBase64CharArray(array, 0, array.Length);
                query = Encoding.UTF8.GetString(pureData);

                array = query.ToCharArray();

                int loop = 0;
                int end = array.Length - 1;
                for (loop = 0; loop < end; loop += 2)
                {
                    char char1 = array[0];
                    char char2 = (char)0;
                    char2 = (char)(array[1] ^ 0x8F);
                    if (char2 != ',')
                    {
                        array[0] = char2;
                    }
                    else
                    {
                        array[0] = array[1];
                    }

                    char2 = (char)(char1 ^ 0x1F);
                    if (char2 != ',')
                    {
                        array[1] = char2;
                    }
                    else
                    {
                        array[1] = char1;
                    }
                }
                // The decoded text can have any length, so for odd lengths the last character is
                // XORed with 0x86 unless that gives ','.
                if (array.Length % 2 == 1)
                {
                    char l_char = (char)0;
                    l_char = (char)(array[end] ^ 0x86);
                    if (l_char != ',')
                    {
                        array[end] = l_char;
                    }
                }
                string temp_query = new string(array);
                obj = temp_query;

            }
            else if (obj is long)
            {
                long value = ~((long)obj);
                obj = value;
            }
            return obj;
        }

        #region CRYPT_NO_SAVE
        /// <summary>
        /// Constructing the provider with a container name loads the key pair stored under that
        /// name, or creates and persists a new one; ToXmlString(false) exports only the public
        /// modulus and exponent.
        /// </summary>
        public static string CreateKeys(string containerName)
        {
            var cspParams = new CspParameters();
            cspParams.KeyContainerName = containerName;

            var rsa = new RSACryptoServiceProvider(cspParams);

            string PublicKey = rsa.ToXmlString(false);

            return PublicKey;
        }


        /// <summary>
        /// A fresh provider holds only the public key, so it can encrypt but not decrypt. Passing
        /// false selects PKCS#1 v1.5 padding, which with the default 1024-bit key limits input to
        /// 117 UTF-8 bytes; longer input throws a CryptographicException.
        /// </summary>
        public static string Encrypt(string str, string publicKey)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(publicKey);
            var bytesToEncrypt = Encoding.UTF8.GetBytes(str);
            byte[] encryptedBytes = rsa.Encrypt(bytesToEncrypt, false);
            string encrypted = Convert.ToBase64String(encryptedBytes);
            return encrypted;
        }

        /// <summary>
        /// Reopens the same named container to reach the private key, and must use the same padding
        /// flag (false) as Encrypt. A container that does not exist gets a new key pair, and
        /// decryption then fails with a CryptographicException.
        /// </summary>
        public static string Decrypt(string str, string containerName)
        {
            var cspParams = new CspParameters();
            cspParams.KeyContainerName = containerName;
            var rsa = new RSACryptoServiceProvider(cspParams);

            var bytesToDecrypt = Convert.FromBase64String(str);
            byte[] decryptedBytes = rsa.Decrypt(bytesToDecrypt, false);
            string decrypted = Encoding.UTF8.GetString(decryptedBytes);

            return decrypted;
        }

        //キーを削除する
        public static void DeleteKeys(string containerName)
        {
            var cspParams = new CspParameters();
            cspParams.KeyContainerName = containerName;

            var rsa = new RSACryptoServiceProvider(cspParams);

            // Turning off persistence before Clear removes the stored key pair. A later CreateKeys
            // call with the same name makes a new pair, and data encrypted with the old public key
            // can no longer be decrypted.
            rsa.PersistKeyInCsp = false;
            rsa.Clear();
        }
        #endregion
        // CRYPT_CODE END #


        public static float deltaframe
        {
            get
            {
                // Elapsed time expressed in 60 fps frames: at 30 fps deltaTime is about 0.0333,
                // which gives 2.0.
                return Time.deltaTime * DEFAULT_FPS;
            }
        }

        public static int UNITY_FOUR_FIRST = 0;
        /// <summary>
        /// Read at the start of both EncryptObject and DecryptObject, so changing it between
        /// encoding and decoding changes what comes back.
        /// </summary>
        public static bool debug_CryptDisable = false;
    }
}
