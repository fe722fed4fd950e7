/*
 * Forwards calls from managed code to native iOS functions through static wrappers, each of which
 * checks Application.platform on every call rather than caching it. The private externs are
 * resolved from symbols linked into the player executable, so each EntryPoint string must match a
 * native export exactly. No state is kept on the managed side and no call order is enforced. Off
 * iOS the void wrappers do nothing and the value wrappers return fixed results (1, false or -1)
 * instead of asking the device.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Static wrappers over native iOS functions linked into the app binary. Every wrapper makes the
/// native call only when running as an iOS player and skips it everywhere else.
/// </summary>
public class BindAddTool
{
	/// <summary>
	/// The "__Internal" library name binds to functions compiled into the app binary rather than to
	/// a separately loaded library.
	/// </summary>
	[DllImport ("__Internal", EntryPoint="_RegisterAppIdForOtherApp")]
	private static extern void _RegisterAppIdForOtherApp(string myAppId);

	[DllImport ("__Internal", EntryPoint="_IsOtherAppId")]
	private static extern int _IsOtherAppId(string installedAppId);

	[DllImport ("__Internal", EntryPoint="_ShowWebActivity")]
	private static extern void _ShowWebActivity(string urlString);

	/// <summary>
	/// Default bool marshalling reads the native return as a 4-byte value in which zero means
	/// false.
	/// </summary>
	[DllImport ("__Internal", EntryPoint="_IsShowWebActivity")]
	private static extern bool _IsShowWebActivity();

	[DllImport ("__Internal", EntryPoint="_IsShowCoraboBanner")]
	private static extern int _IsShowCoraboBanner();

	[DllImport ("__Internal", EntryPoint="_HideCoraboBanner")]
	private static extern void _HideCoraboBanner();

	[DllImport ("__Internal", EntryPoint="_ShowCoraboBanner")]
	private static extern void _ShowCoraboBanner(string customId);

	/// <summary>
	/// coraboKind and customId reach the native side unchanged, with no range or null check here.
	/// </summary>
	[DllImport ("__Internal", EntryPoint="_JumpToCoraboSite")]
	private static extern void _JumpToCoraboSite(int coraboKind, string customId);

	[DllImport ("__Internal", EntryPoint="_StartBanner")]
	private static extern void _StartBanner();

	[DllImport ("__Internal", EntryPoint="_StopBanner")]
	private static extern void _StopBanner();

	[DllImport ("__Internal", EntryPoint="_ResumeBanner")]
	private static extern void _ResumeBanner();

	[DllImport ("__Internal", EntryPoint="_PauseBanner")]
	private static extern void _PauseBanner();

	[DllImport ("__Internal", EntryPoint="_CopyText")]
	private static extern void _CopyText(string text);

	[DllImport ("__Internal", EntryPoint="_InitializePrivateBanner")]
	private static extern void _InitializePrivateBanner();

	[DllImport ("__Internal", EntryPoint="_StartPrivateBanner")]
	private static extern void _StartPrivateBanner(int bottomOffset,string customId);

	[DllImport ("__Internal", EntryPoint="_StopPrivateBanner")]
	private static extern void _StopPrivateBanner();

	[DllImport ("__Internal", EntryPoint="_SendMail")]
	private static extern void _SendMail();

	[DllImport ("__Internal", EntryPoint="_PausePrivateBanner")]
	private static extern void _PausePrivateBanner();

	[DllImport ("__Internal", EntryPoint="_ResumePrivateBanner")]
	private static extern void _ResumePrivateBanner();

	public static void RegisterAppIdForOtherApp(string myAppId)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_RegisterAppIdForOtherApp(myAppId);
		}
	}

	public static int IsOtherAppId(string installedAppId,string appList,string bundleIdList)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
		return _IsOtherAppId(installedAppId);
		}else{
		// Off iOS this reports 1 for any input, not a value obtained from the device.
		return 1;
		}
	}

	public static void  ShowWebActivity(string urlString)
	{
		// The log line runs on every call and every platform, before the platform check, so it
		// appears in the editor even though nothing else happens there.
		Debug.Log("ShowWebActivityShowWebActivityShowWebActivityShowWebActivityShowWebActivityShowWebActivity");
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ShowWebActivity(urlString);
		}
	}

	public static bool IsShowWebActivity()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return _IsShowWebActivity();
		} else {
			return false;
		}
	}

	public static int IsShowCoraboBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return _IsShowCoraboBanner();
		} else {
			// -1 is the off-iOS result, distinct from whatever the native side returns on
			// device.
			return -1;
		}
	}

	/// <summary>
	/// The empty else makes this a silent no-op off iOS, so callers get no signal that the banner
	/// was not hidden.
	/// </summary>
	public static void HideCoraboBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_HideCoraboBanner();
		}else{
		}
	}

	public static void ShowCoraboBanner(string customId)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ShowCoraboBanner(customId);
		}else{
		}
	}

	public static void JumpToCoraboSite(int coraboKind,string customId)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_JumpToCoraboSite(coraboKind,customId);
		}else{
		}
	}

	/// <summary>
	/// Start, stop, pause and resume each forward independently. Nothing here tracks which banner
	/// state is current, so calls made out of order are passed straight through.
	/// </summary>
	public static void StartBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StartBanner();
		}else{
		}
	}

	public static void StopBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StopBanner();
		}else{
		}
	}

	public static void ResumeBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ResumeBanner();
		}else{
		}
	}

	public static void PauseBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_PauseBanner();
		}else{
		}
	}

	/// <summary>
	/// Off iOS nothing is copied, so testing copy features in the editor shows no clipboard change.
	/// </summary>
	public static void CopyText(string text)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_CopyText(text);
		}else{
		}
	}

	public static void InitializePrivateBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_InitializePrivateBanner();
		}else{
		}
	}

	/// <summary>
	/// bottomOffset is forwarded as a plain int, with no unit conversion or clamping.
	/// </summary>
	public static void StartPrivateBanner(int bottomOffset,string customId)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StartPrivateBanner(bottomOffset,customId);
		}else{
		}
	}

	public static void StopPrivateBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StopPrivateBanner();
		}else{
		}
	}

	/// <summary>
	/// No arguments cross the boundary, so every detail of the mail is settled by the native
	/// function.
	/// </summary>
	public static void SendMail()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendMail();
		}else{
		}
	}

	public static void PausePrivateBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_PausePrivateBanner();
		}else{
		}
	}

	public static void ResumePrivateBanner()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ResumePrivateBanner();
		}else{
		}
	}
}
