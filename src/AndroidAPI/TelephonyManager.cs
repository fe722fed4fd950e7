/*
 * Reads SIM and line details from Android's telephony service through Unity's Java bridge. The
 * constructor fetches the service from the current Unity activity once. Each getter then forwards
 * to the Java method of the same name. When the service handle is null, each getter returns a
 * fixed text naming itself plus Failure, and getSimState returns 0 instead. dump calls every
 * getter in turn and logs the results as one multi-line warning.
 */
namespace AndroidAPI {
	public class TelephonyManager {
		private UnityEngine.AndroidJavaObject m_telephonyManager = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TelephonyManager() {
			UnityEngine.AndroidJavaObject activity = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
			// Android maps the service name "phone" to the telephony manager. If this call yields
			// null, every getter below returns its fallback instead of calling into Java.
			m_telephonyManager = activity.Call<UnityEngine.AndroidJavaObject>("getSystemService", "phone");
		}

		/// <summary>
		/// 電話番号取得
		/// </summary>
		/// <returns></returns>
		public string getLine1Number() {
			if(m_telephonyManager == null) {
				return "getLine1Number Failure";
			}
			return m_telephonyManager.Call<string>("getLine1Number");
		}

		/// <summary>
		/// 電話機器番号取得
		/// </summary>
		/// <returns></returns>
		public string getDeviceId() {
			if(m_telephonyManager == null) {
				return "getDeviceId Failure";
			}
			return m_telephonyManager.Call<string>("getDeviceId");
		}

		public string getSimCountryIso() {
			if(m_telephonyManager == null) {
				return "getSimCountryIso Failure";
			}
			return m_telephonyManager.Call<string>("getSimCountryIso");
		}

		public string getSimOperator() {
			if(m_telephonyManager == null) {
				return "getSimOperator Failure";
			}
			return m_telephonyManager.Call<string>("getSimOperator");
		}

		public string getSimOperatorName() {
			if(m_telephonyManager == null) {
				return "getSimOperatorName Failure";
			}
			return m_telephonyManager.Call<string>("getSimOperatorName");
		}

		public string getSimSerialNumber() {
			if(m_telephonyManager == null) {
				return "getSimSerialNumber Failure";
			}
			return m_telephonyManager.Call<string>("getSimSerialNumber");
		}

		/// <summary>
		/// Since the result is an int, the fallback is 0 rather than a text, so a null service and
		/// a Java state of 0 give the same value.
		/// </summary>
		public int getSimState() {
			if(m_telephonyManager == null) {
				return 0;
			}
			return m_telephonyManager.Call<int>("getSimState");
		}

		public string getVoiceMailNumber() {
			if(m_telephonyManager == null) {
				return "getVoiceMailNumber Failure";
			}
			return m_telephonyManager.Call<string>("getVoiceMailNumber");
		}

		/// <summary>
		/// Each getter is called exactly once, in the order shown. With a null service the log
		/// simply shows the fallbacks, for example [DeviceId getDeviceId Failure] and [SimState 0].
		/// </summary>
		public void dump() {
			string str = "**[dump Telephony]\n";
			str += "[Line1Number " + getLine1Number() + "]\n";
			str += "[DeviceId " + getDeviceId() + "]\n";
			str += "[SimCountryIso " + getSimCountryIso() + "]\n";
			str += "[SimOperator " + getSimOperator() + "]\n";
			str += "[SimOperatorName " + getSimOperatorName() + "]\n";
			str += "[SimSerialNumber " + getSimSerialNumber() + "]\n";
			str += "[SimState " + getSimState() + "]\n";
			str += "[VoiceMailNumber " + getVoiceMailNumber() + "]\n";
			UnityEngine.Debug.LogWarning(str);
		}
	}
}
