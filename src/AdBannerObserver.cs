/*
 * Static wrappers that let Unity game code drive native Android features through Unity's Java
 * bridge: banners, a web view, a push-notification setup call, clipboard copy and app-id checks.
 * Most methods follow one pattern: create a proxy for a Java helper class, read the static
 * currentActivity field from UnityPlayer, and call a static Java method by name with that activity
 * and the C# arguments. No state is kept between calls, so every call builds fresh proxies and
 * does a fresh lookup. The calls need the Android runtime and a Java method whose name and
 * parameter types match the arguments passed.
 */
using UnityEngine;

/// <summary>
/// The class holds only static members, so callers use it without attaching it to a GameObject.
/// </summary>
public class AdBannerObserver : MonoBehaviour
{
	public static void RegisterAppIdForOtherApp (string myAppId)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// currentActivity is the Activity that hosts the Unity player; it is passed first to give
		// the Java side its Android context.
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// Unity finds the Java method by name and by a signature built from the argument types,
		// here (Activity, String). If the Java method's parameters differ, the call fails at
		// runtime.
		ahc.CallStatic ("RegisterAppIdForOtherApp", act, myAppId);
	}

	public static int IsOtherAppId (string installedAppId, string appList, string bundleIdList)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// The int returned by the Java method is passed back to the caller unchanged.
		return ahc.CallStatic<int> ("IsOtherAppId", act, installedAppId);
	}

	public static void ShowWebView (string urlString)
	{
		// This uses a different Java class from the banner methods, and the URL string is
		// forwarded as given.
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.evapuzzlebuster.a.ShowWebActivity");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		ahc.CallStatic ("showWebActivity", act, urlString);
	}
	
	public static bool IsShowWebView ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.evapuzzlebuster.a.ShowWebActivity");
		// Unlike the other Java calls, this one passes no activity, so the Java method takes no
		// arguments; the Java boolean result becomes the C# bool.
		return ahc.CallStatic<bool> ("isShowWebActivity");
	}

	public static void InitPushNotidication ()
	{
		Debug.LogError ("InitPushNotidication InitPushNotidication----------------");
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.evapuzzlebuster.a.CGMDataMan");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// Only the activity is passed, so the Java init method must take that single argument.
		ahc.CallStatic ("init", act);
	}

	public static bool hasNotification ()
	{
		return false;
	}
	
	public static void clearHasNotification ()
	{
	}

	public static int isShowCoraboBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// The int comes straight from Java. Its meaning is set by the Java method, not by this
		// wrapper.
		return ahc.CallStatic<int> ("isShowCoraboBanner", act);
	}

	public static void HideCoraboBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		ahc.CallStatic ("hideCoraboBanner", act);
	}

	public static void ShowCoraboBanner (string customerId)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		ahc.CallStatic ("showCoraboBanner", act, customerId);
	}

	public static void JumpToCoraboSite (int coraboKind, string customerId)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// Argument order matters for the signature: activity, then coraboKind as a Java int, then
		// customerId as a String.
		ahc.CallStatic ("jumpToCoraboSite", act, coraboKind, customerId);
	}

	public static void CopyText (string str)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// The string is handed to the Java copyText method unchanged; any clipboard work happens
		// on the Java side.
		ahc.CallStatic ("copyText", act, str);
	}

	// バナー表示開始
	public static void ShowBanner (int bottomOffset)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// The C# name ShowBanner maps to the Java method startBanner. bottomOffset is sent as a
		// Java int, with no range check here.
		ahc.CallStatic ("startBanner", act, bottomOffset);
	}

	public static void PauseBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// pauseBanner and resumeBanner below act on the banner begun by startBanner.
		ahc.CallStatic ("pauseBanner", act);
	}

	public static void ResumeBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		ahc.CallStatic ("resumeBanner", act);
	}

	// バナー表示を終了します。
	public static void HideBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// HideBanner maps to the Java method stopBanner, not hideBanner.
		ahc.CallStatic ("stopBanner", act);
	}

	// プライベートバナー用初期化
	public static void InitializePrivateBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// The Java method initializePrivateBanner is called with the activity only.
		ahc.CallStatic ("initializePrivateBanner", act);
	}

	// プライベートバナー表示開始
	public static void ShowPrivateBanner (int bottomOffset, string customerId)
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// The parameters are passed in the order activity, bottomOffset as int, customerId as
		// String, which must match the Java startPrivateBanner signature.
		ahc.CallStatic ("startPrivateBanner", act, bottomOffset, customerId);
	}

	// プライベートバナー表示を終了します。
	public static void HidePrivateBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// HidePrivateBanner maps to the Java method stopPrivateBanner.
		ahc.CallStatic ("stopPrivateBanner", act);
	}

	// 表示を一時停止.
	public static void PausePrivateBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// This calls the Java method pausePrivateBanner with the activity.
		ahc.CallStatic ("pausePrivateBanner", act);
	}

	// 一時停止から再開.
	public static void ResumePrivateBanner ()
	{
		AndroidJavaClass ahc = new AndroidJavaClass ("jp.co.talbelia.adhelper.AdHelper");
		AndroidJavaClass ujp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = ujp.GetStatic <AndroidJavaObject> ("currentActivity");
		// This calls the Java method resumePrivateBanner with the activity.
		ahc.CallStatic ("resumePrivateBanner", act);
	}


	public static void SendMail ()
	{
	}
}
