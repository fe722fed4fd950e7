/*
 * Fetches an account ID and name through UserDataBackup's Android calls and reports the outcome to
 * an Event listener. exec starts the execute coroutine on the owning MonoBehaviour. The coroutine
 * polls Android_SyncAccount once per frame for up to 15 seconds. It then calls OnFailure on
 * timeout or error, and otherwise OnSuccess with a filled Context.
 */
using System.Collections;
using UnityEngine;

public class GoogleAccount
{
	public abstract class Event
	{
		public struct Context
		{
			public string ID;

			public string Name;
		}

		public abstract void OnSuccess(Context context);

		public abstract void OnFailure();
	}

	private Event m_listener;

	private MonoBehaviour m_owner;

	public GoogleAccount(Event listener, MonoBehaviour owner)
	{
		m_listener = listener;
		m_owner = owner;
	}

	public void exec()
	{
		// Both owner and listener are required; if either is missing, a warning is logged and
		// nothing starts.
		if (m_owner == null)
		{
			Debug.LogWarning("オブジェクト管理者を設定しないと起動できません");
		}
		else if (m_listener == null)
		{
			Debug.LogWarning("イベントリスナが設定されていません。設定してください");
		}
		else
		{
			Debug.Log("GoogleAccount.exec");
			m_owner.StartCoroutine(execute());
		}
	}

	private IEnumerator execute()
	{
		UserDataBackup.Android_Execute();
		bool sync = false;
		global::System.DateTime process_start_time = global::System.DateTime.Now;
		while (!sync)
		{
			global::System.TimeSpan progress = global::System.DateTime.Now - process_start_time;
			if (progress.TotalSeconds > 15.0)
			{
				Debug.Log("googleアカウントタイムアウトした");
				m_listener.OnFailure();
				yield break;
			}
			Debug.Log("googleアカウント取得同期...");
			sync = UserDataBackup.Android_SyncAccount();
			yield return 0;
		}
		Debug.Log("googleアカウント同期終了");
		bool isError = UserDataBackup.Android_IsError();
		if (isError)
		{
			m_listener.OnFailure();
			yield break;
		}
		Event.Context context = default(Event.Context);
		context.ID = UserDataBackup.Android_GetID();
		context.Name = UserDataBackup.Android_GetName();
		m_listener.OnSuccess(context);
	}
}
