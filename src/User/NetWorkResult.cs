namespace User
{
	/// <summary>
	/// Request and popup numbers of the login sequence in User.Scene.
	/// </summary>
	public class NetWorkResult
	{
		/// <summary>
		/// The values are GmDefine's login numbers (LOGIN_WWW_NO, DATA_RELOAD_WWW_NO, ...). They lie
		/// above 0x10000000, the scenes' own range, so the replies to Login and Update go to
		/// OnSystemWWWSuccess and OnSystemWWWFailure.
		/// </summary>
		public enum ID
		{
			Login					= 0x10000001,	// GmDefine.LOGIN_WWW_NO
			UpdateInfo				= 0x10000003,	// GmDefine.LOGIN_UPDATE_POPUP
			Notice					= 0x10000004,	// GmDefine.LOGIN_NOTICE_POPUP
			NoticePresent			= 0x10000006,	// GmDefine.LOGIN_NEW_PRESENT_POPUP
			NoticeMail				= 0x10000007,	// GmDefine.LOGIN_NEW_MAIL_POPUP
			NoticeLoginBonus		= 0x10000008,	// GmDefine.LOGIN_NOTIFY_LOGIN_BONUS
			NoticeEventLoginBonus	= 0x10000009,	// GmDefine.LOGIN_NOTIFY_EVENT_LOGIN_BONUS
			NoticeAssistCount		= 0x1000000a,	// GmDefine.LOGIN_NOTIFY_ASSIST_COUNT
			Update					= 0x1000000b,	// GmDefine.DATA_RELOAD_WWW_NO
		}
	}
}
