/*
 * Saves and loads ints and floats in Unity PlayerPrefs under keys built from a prefix plus the
 * enum's integer value. For example, SE_ONOFF maps to "LocalParam_int_2" and SE_VOLUME to
 * "LocalParam_float_1". The int and float prefixes differ, so equal enum numbers in the two enums
 * do not collide.
 */
using UnityEngine;

namespace User
{
    public class LocalParamSaveLoad
    {
        public enum INT_DATA
        {
            BTL_RESULT = 0, // 戦闘時の結果保存.
            BGM_ONOFF,      // BGMオンオフ
            SE_ONOFF,       // SEオンオフ
            VOICE_ONOFF,    // VOICEオンオフ
            CARD_SORT,      // カードのソート状態
            /// <summary>
            /// KIND equals the count of the members before it (0 to 4). It is a count, not one of
            /// the saved settings.
            /// </summary>
            KIND = 5,
        };

        public enum FLOAT_DATA
        {
            BGM_VOLUME = 0, // 音楽ボリューム.
            SE_VOLUME,      // SEボリューム
            VOICE_VOLUME,   // ボイスボリューム
            /// <summary>
            /// KIND equals the count of the three volume members before it.
            /// </summary>
            KIND = 3,
        };

        public LocalParamSaveLoad()
        {

        }

        public static int LoadInt(INT_DATA type,int _default)
        {
            string name = "LocalParam_int_" + (int)type;
            // The caller's default is returned when the key has never been saved.
            return PlayerPrefs.GetInt(name, _default);
        }

        public static void SaveInt(INT_DATA type, int src)
        {
            string name = "LocalParam_int_" + (int)type;
            PlayerPrefs.SetInt(name, src);
        }

        public static float LoadFloat(FLOAT_DATA type,float _default)
        {
            string name = "LocalParam_float_" + (int)type;
            return PlayerPrefs.GetFloat(name, _default);
        }

        public static void SaveFloat(FLOAT_DATA type, float src)
        {
            string name = "LocalParam_float_" + (int)type;
            PlayerPrefs.SetFloat(name, src);
        }

    }
}
