/** @file
@brief 開発支援ツール(Android APIのラップ)
@note
Android Apiのラップクラスです.
JavaScriptの手触りを参考にwrapしています.
*/

namespace AndroidAPI {

	/// <summary>
	/// Android Uri
	/// </summary>
	public class Uri {
		/// <summary>
		/// Wraps two Android calls for Unity scripts through its Java bridge. Uri keeps a handle to
		/// the Java android.net.Uri class behind a shared instance so that its static parse can be
		/// called. Intent builds a SENDTO mail intent with a preset subject and a blank support
		/// form as the body, then starts it from the current Unity activity.
		/// </summary>
		UnityEngine.AndroidJavaClass	m_uri;
		
		public Uri() {
			m_uri = new UnityEngine.AndroidJavaClass("android.net.Uri");
		}

		/// <summary>
		/// Built on the first read of Instance and reused after that, so the Java class lookup
		/// happens once.
		/// </summary>
		private static Uri instance;
		public static Uri Instance {
			get {
				if(instance == null) {
					instance = new Uri();
				}
				return instance;
			}
		}

		public static UnityEngine.AndroidJavaObject parse(string uriString) {
			return Instance.m_uri.CallStatic<UnityEngine.AndroidJavaObject>("parse", uriString);
		}
	}
	


	/// <summary>
	/// Android Intent
	/// </summary>
	public class Intent {
		public Intent() {
		}

		public static void SendMail() {
			string subject = "パズルバスターサポート";
			string body = "・ユーザー名：\n・お使いの端末：\n・お使いのOSバージョン：\n・症状：\n";
			// UnityプレーヤーのActivityを取得.
			UnityEngine.AndroidJavaObject activity = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
			// Intentインスタンスの作成.
			UnityEngine.AndroidJavaObject intent = new UnityEngine.AndroidJavaObject("android.content.Intent");
			// SendMail looks up its own handle to the Uri class rather than going through
			// Uri.Instance, so it does not depend on the shared instance.
			UnityEngine.AndroidJavaClass uriClass = new UnityEngine.AndroidJavaClass("android.net.Uri");
			// ACTION.SENDTOを設定
			intent.Call<UnityEngine.AndroidJavaObject>("setAction", "android.intent.action.SENDTO");
			// mailto：を設定
			intent.Call<UnityEngine.AndroidJavaObject>("setData", uriClass.CallStatic<UnityEngine.AndroidJavaObject>("parse", "mailto:support-android@puzzle-support.example"));
			// EXTRA_SUBJECTを設定
			intent.Call<UnityEngine.AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", subject);
			// EXTRA_TEXTを設定
			intent.Call<UnityEngine.AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", body);
			// Intentを開始(メーラー起動)
			activity.Call("startActivity", intent);
		}

	}
}
