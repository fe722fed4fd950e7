/*
 * ユーザーデータバックアップ、復元 C#プラグイン群
 * AndroidのGoogleMail認証モジュールを利用するようです。
 */
using AndroidAPI;

/// <summary>
/// Reads account details through a Java helper object created with Unity's Java bridge.
/// Android_InitializeAccount must run first: it builds the helper and passes it the current
/// activity. Until then, sync, isError and execute return false or do nothing, and the name and ID
/// getters return fixed placeholder texts. Every other method forwards to the Java method with the
/// matching name.
/// </summary>
public class UserDataBackup {

	static UnityEngine.AndroidJavaObject getUserAccount = null;

	/************************************/
	/* Android														  */
	/************************************/
	/// <summary> Android初期化</summary>
	public static void Android_InitializeAccount() {
		UnityEngine.Debug.Log("Android_InitializeAccount");
		// Cleared first, so if creating the Java object throws, later calls see null and use their
		// fallbacks rather than an old helper.
		getUserAccount = null;
		UnityEngine.AndroidJavaObject activity = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
		getUserAccount = new UnityEngine.AndroidJavaObject( "com.trisys.google_account.GoogleAccount" );
		getUserAccount.Call("initialize", activity);
	}
	/// <summary>Googleアカウント情報同期</summary>
	public static bool Android_SyncAccount() {
		if (getUserAccount == null) {
			return false;
		}
		return getUserAccount.Call<bool>( "sync" );
	}
	/// <summary>GoogleアカウントエラーTrue=ERROR</summary>
	public static bool Android_IsError() {
		
		if (getUserAccount == null) {
			// With no helper this reports false, which is the same value as a check that found no
			// error.
			return false;
		}
		return getUserAccount.Call<bool>( "isError" );
	}
	/// <summary>Googleアカウント名称取得</summary>
	public static string Android_GetName() {
		if (getUserAccount == null) {
			return "NoName";
		}
		return getUserAccount.Call<string>( "getName" );
	}
	/// <summary>GoogleアカウントのID取得</summary>
	public static string Android_GetID() {
		if (getUserAccount == null) {
			return "UnknownID";
		}
		return getUserAccount.Call<string>( "getID" );
	}
	/// <summary>Googleアカウント情報取得の実行</summary>
	public static void Android_Execute() {
		
		if (getUserAccount == null) {
			return;
		}
		getUserAccount.Call( "execute" );
	}
	//end of public class UserDataBackup
}
