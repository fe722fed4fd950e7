/*
 * Singleton that converts between server date strings and DateTime, and tracks the offset between
 * device time and the last server time. SvTimeUpdate reads ServerTime from the user's master
 * record and stores it with the device-minus-server lag in seconds. It also derives the next 04:00
 * boundary. The remaining-time, range and weekday methods use that lag to estimate the current
 * server time. Strings that are null, empty or start with "0000" count as no date.
 */
using System;
using User.SQLiteModule.UserDB;
using UnityEngine;

namespace User.Utillity
{
	public class DateConverter
	{
		private const string __TIME_IS_NOTHING = "0000";

		private global::System.DateTime mSvTime;

		private global::System.DateTime mSvTimeOneDay;

		private global::System.DateTime mLoginTime;

		private double mTimeLag;

		private global::System.DateTime mPrevSvTime = new global::System.DateTime(0L);

		private static DateConverter mInstance = null;

		private DateConverter()
		{
		}

		~DateConverter()
		{
		}

		public static DateConverter Instance()
		{
			if (mInstance == null)
			{
				mInstance = new DateConverter();
			}
			return mInstance;
		}

		public static float SecondUpdateUnityDeltaTime(float sec)
		{
			// Counts a timer down by this frame's delta time, clamped at 0.
			float num = sec - Time.deltaTime;
			return (num > 0f) ? num : 0f;
		}

		public static bool isValid(string dt)
		{
			if (string.IsNullOrEmpty(dt))
			{
				return false;
			}
			if (dt.StartsWith("0000"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Null, empty or "0000"-prefixed strings return device time instead of throwing; any other
		/// string must match GmDefine.DATE_FORMAT, or ParseExact throws.
		/// </summary>
		public static global::System.DateTime DateWithString(string svDate)
		{
			global::System.DateTime now = global::System.DateTime.Now;
			if (string.IsNullOrEmpty(svDate))
			{
				return now;
			}
			if (svDate.StartsWith("0000"))
			{
				return now;
			}
			return global::System.DateTime.ParseExact(svDate, WelteNix.GmDefine.DATE_FORMAT, null);
		}

		public static string StringWithDate(global::System.DateTime svDate)
		{
			return svDate.ToString(WelteNix.GmDefine.DATE_FORMAT);
		}

		public static bool IsOverOneDaySvTime()
		{
			global::System.DateTime svTime = Instance().mSvTime;
			global::System.DateTime svTimeOneDay = Instance().mSvTimeOneDay;
			global::System.DateTime nowTime = LayoutUpperInfoEventListener.getNowTime();
			global::System.TimeSpan timeSpan = nowTime - svTime;
			Debug.LogWarning("経過時間 " + timeSpan.ToString() + ",現在時刻=" + nowTime.ToString() + ",一日後=" + svTimeOneDay.ToString() + ",最終取得サーバー時間=" + svTime.ToString());
			if (nowTime >= svTimeOneDay)
			{
				return true;
			}
			return false;
		}

		public void SvTimeUpdate()
		{
			user_master_data user_master_data = user_master_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
			if (user_master_data == null)
			{
				return;
			}
			global::System.DateTime dateTime = DateWithString(user_master_data.ServerTime);
			Debug.LogWarning("SvTimeUpdate サーバー時間=" + dateTime.ToString());
			// Only a changed server time resets the lag and the boundary, so repeated calls with
			// the same record keep the lag first measured.
			if (dateTime.CompareTo(mPrevSvTime) != 0)
			{
				mSvTime = dateTime;
				global::System.TimeSpan timeSpan = global::System.DateTime.Now.Subtract(mSvTime);
				mTimeLag = timeSpan.TotalSeconds;
				mPrevSvTime = mSvTime;
				// Gives 04:00 on the day after the server time: 15:30:20 plus one day, minus 15h
				// 30m 20s, lands at the next day's 00:00:00, and adding 4 hours gives 04:00.
				mSvTimeOneDay = mSvTime.AddDays(1.0);
				mSvTimeOneDay = mSvTimeOneDay.AddHours(-mSvTime.Hour);
				mSvTimeOneDay = mSvTimeOneDay.AddMinutes(-mSvTime.Minute);
				mSvTimeOneDay = mSvTimeOneDay.AddSeconds(-mSvTime.Second);
				mSvTimeOneDay = mSvTimeOneDay.AddHours(4.0);
				Debug.LogWarning("SvTimeUpdate mSvTime=" + mSvTime.ToString() + ",mSvTimeOnDay=" + mSvTimeOneDay.ToString());
			}
		}

		public string GetNowDateString()
		{
			// Device time minus the lag estimates server time; for example, a device 30 s ahead
			// has a lag of 30, which is subtracted here.
			global::System.DateTime dt = global::System.DateTime.Now.AddSeconds(0.0 - mTimeLag);
			return StringWithDate(dt);
		}

		public int RemainingTimeSvToEndSvDateString(string endSvDate)
		{
			if (endSvDate == null)
			{
				return 0;
			}
			global::System.DateTime dateTime = DateWithString(endSvDate);
			// Seconds to the end date are measured from the stored server time, not from now, and
			// are negative once that date is past.
			return (int)dateTime.Subtract(mSvTime).TotalSeconds;
		}

		public int RemainingTimeNowToEndSvDateString(string endSvDate)
		{
			if (endSvDate == null)
			{
				return 0;
			}
			// An empty or "0000" end string parses as device time, so the result is then about the
			// lag rather than 0; only null returns 0.
			global::System.DateTime dateTime = DateWithString(endSvDate);
			global::System.DateTime value = global::System.DateTime.Now.AddSeconds(0.0 - mTimeLag);
			global::System.TimeSpan timeSpan = dateTime.Subtract(value);
			return (int)timeSpan.TotalSeconds;
		}

		public bool CheckDateTimeForRange(string startSvDate, string endSvDate)
		{
			bool result = false;
			int num = Instance().RemainingTimeNowToEndSvDateString(startSvDate);
			int num2 = Instance().RemainingTimeNowToEndSvDateString(endSvDate);
			// True only when the start is already past and the end is still ahead; a null start
			// gives 0, so the check fails.
			if (num < 0 && num2 > 0)
			{
				result = true;
			}
			return result;
		}

		public int GetNowDateTimeWeekly()
		{
			global::System.DateTime dt = global::System.DateTime.Now.AddSeconds(0.0 - mTimeLag);
			// Weekday of the estimated server time, cast from DayOfWeek, so Sunday is 0.
			return (int)dt.DayOfWeek;
		}

		public string DateStringHyphenToSlash(string dateString)
		{
			if (string.IsNullOrEmpty(dateString))
			{
				return string.Empty;
			}
			return dateString.Replace("-", "/");
		}
	}
}
