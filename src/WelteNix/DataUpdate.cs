/*
 * Brings local asset files in line with a server list and records the resulting asset version.
 * DataUpdate is a state machine advanced by Update each frame: load or restore reset all run state
 * and request LOAD or RESTORE, which fetch the list in a coroutine. The listed .unity3d/.bin names
 * (all of them, or in restore only those missing locally) then pass to STATE_02, which starts
 * batches of WWWResourceDownloader coroutines, and STATE_03 polls them until they are done, one
 * fails or a timeout occurs. STATE_FINISH gathers per-file errors, saves the version when nothing
 * failed and sets isSync. Coroutines run on GmMain.gGmMain and report back only through flags read
 * in later Update calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System;

namespace WelteNix
{

	/// <summary>
	/// Fetches one file to persistent storage; DataUpdate polls loadSync and isError while the
	/// coroutine runs over several frames.
	/// </summary>
	public class WWWResourceDownloader
	{
		public enum EXTENSION : int
		{
			OTHER = 0,
			UNITY3D,
			BIN,
		}
		
		private EXTENSION m_extension;
		private string m_url;
		private int m_version;
		private bool m_loadSync;
		private bool m_isError;
		private string m_errText;
		public string url { get { return this.m_url; } }
		public int version { get { return this.m_version; } }
		public bool loadSync { get { return this.m_loadSync; } }
		public bool isError { get { return this.m_isError; } }
		public string errText { get { return this.m_errText; } }
		public WWWResourceDownloader(string url) 
		{
			this.m_url = url;
			this.m_extension = GetExtension(this.m_url);
			this.m_version = 0;
			this.m_loadSync = false;
			this.m_errText = null;
		}

		/// <summary>
		/// The patterns match anywhere in the name, so a name containing .unity3d is UNITY3D even
		/// with more text after it; .unity3d is tested before .bin.
		/// </summary>
		public static EXTENSION GetExtension(string FileName)
		{
			if( Regex.IsMatch(FileName, @"\.unity3d")) {
				return EXTENSION.UNITY3D;
			}
			
			if( Regex.IsMatch(FileName, @"\.bin")) {
				return EXTENSION.BIN;
			}
			
			return EXTENSION.OTHER;
		}

		public void Download(int version)
		{
			m_version = version;
			
			this.m_isError = false;
			this.m_loadSync = false;
			this.m_errText = null;
			
			GmMain.gGmMain.StartCoroutine( _download() );
		}

		private IEnumerator _download()
		{
			// URLの作成
			string wwwURL = null;
			switch( GmDefine.TARGET_PRATFORM ) {
			case GmDefine.PRATFORM.IOS:
				wwwURL = GmDefine.HTTP_ENTRYPOINT + "asset2/ios/" + this.m_url;
				break;
			case GmDefine.PRATFORM.ANDROID:
				wwwURL = GmDefine.HTTP_ENTRYPOINT + "asset2/android/" + this.m_url;
				break;
			case GmDefine.PRATFORM.WINDOWS:
				wwwURL = GmDefine.HTTP_ENTRYPOINT + "asset2/standalone/" + this.m_url;
				wwwURL = GmDefine.HTTP_ENTRYPOINT + "asset2/android/" + this.m_url;
				break;
			}
			
			// ローカルパスの作成
			string filename = Path.GetFileName(wwwURL);
			// Saved under persistentDataPath by file name alone, the same path _state_restore
			// checks with File.Exists.
			string localPath = Application.persistentDataPath + "/" + filename;
			
			int retry_counter = 0;
			// Up to 10 attempts; a failed attempt stores its message in m_errText and starts again
			// at once.
			while( retry_counter < 10 ) {
				WWW AssetWWW = null;
				switch( this.m_extension ) {
				case EXTENSION.BIN:
					AssetWWW = new WWW(wwwURL);
					break;
				case EXTENSION.UNITY3D:
					AssetWWW = new WWW(wwwURL);
					break;
				}
				// Only UNITY3D and BIN are fetched; any other name fails at once with loadSync
				// set, so waiters do not hang on it.
				if( AssetWWW == null ) {
					this.m_isError = true;
					this.m_loadSync = true;
					this.m_errText = "AssetWWW is Null";
					yield break;
				}
				
				Debug.Log("download filename=" + wwwURL);
				yield return AssetWWW;
				
				// エラーチェック
				bool isError = false;
				string errMsg = string.Empty;
				{
					// An incomplete transfer counts as a failure; when the request also reports an
					// error, that error text is the one kept.
					if( AssetWWW.progress < 1.0f ) {
						isError = true;
						errMsg = "progress < 1.0f";
					}
					if( AssetWWW.error != null ) {
						isError = true;
						errMsg = AssetWWW.error;
					}
				}
				if( isError ) {
					{
						Debug.LogWarning("ERROR=" + errMsg);
						this.m_errText = errMsg;
					}
				}
				else {
					// ファイル保存
					switch( this.m_extension ) {
					case EXTENSION.UNITY3D:
					case EXTENSION.BIN:
					{
						int writeSize = AssetWWW.bytes.Length;
						if( writeSize > 0 ) {
							// The write is asynchronous; the using block stays open while the
							// coroutine yields each frame until FileStreamAsyncCallback sets
							// m_loadSync.
							using(FileStream fs = new FileStream(localPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, writeSize, true)) {
								this.m_loadSync = false;
								fs.BeginWrite(AssetWWW.bytes, 0, writeSize, new System.AsyncCallback(this.FileStreamAsyncCallback), fs);
								while( this.m_loadSync == false ) {
									yield return 0;
								}
								Debug.Log("Assetbundle FileStream Save End=" + wwwURL);
							}
						}
					}
						break;
					}
					
					this.m_errText = string.Empty;
					this.m_isError = false;
					yield break;
				}
				
				retry_counter ++;
			}
			
			// After ten failures loadSync stays false, so DataUpdate's _isSync keeps waiting and
			// only _isExistError notices this file.
			this.m_isError = true;
		}

		private void FileStreamAsyncCallback(System.IAsyncResult ar)
		{
			this.m_loadSync = true;
		}
	}

	/**
	 * データ更新
	 */
	public class DataUpdate
	{
		/// <summary>
		/// Limit for one STATE_03 wait, measured by adding Time.deltaTime each frame.
		/// </summary>
		private const float TIME_OUT_SECONDS = 30.0f;

		public struct errinfoS
		{
			public string responseText { get; set; }
			public string url { get; set; }
			public int version { get; set; }
		}

		/// <summary>
		/// UNKNOWN is the starting value, so the first Update sees a change and enters INIT.
		/// </summary>
		private enum STATE : int
		{
			UNKNOWN = 0,
			INIT,
			LOAD,
			RESTORE,
			STATE_01,
			STATE_02,
			STATE_03,
			STATE_FINISH,
		};

		private bool m_isError;
		private string m_responseText;
		private STATE m_state;
		private STATE m_stateNext;
		private bool m_isfirst;
		private bool m_isSyncListDownload;
		private List<string> m_assetBundleFileList;
		private DataDownloadProgressBar m_prog;
		private int m_maxDownload;
		private int m_downloadCount;
		private List<WWWResourceDownloader> m_downloadList;
		private WWWResourceDownloader m_currentDownloader;
		private bool m_isSync;
		private List<errinfoS> m_errorStack;
		private float m_time;
		private string m_assetVersionText;

		public DataUpdate()
		{
			this._initialize();
		}

		/// <summary>
		/// True after a list, network or timeout failure, or when _state_finish has collected any
		/// per-file error.
		/// </summary>
		public bool isError()
		{
			if (this.m_isError == true) {
				return true;
			}

			if (this.m_errorStack.Count > 0) {
				return true;
			}

			return false;
		}

		public List<errinfoS> errorStack
		{
			get { return this.m_errorStack; }
		}

		/// <summary>
		/// Sets m_isSyncListDownload last, so the polling states read m_isError and m_responseText
		/// only after both are final; the text is kept whenever the request reports no error
		/// string.
		/// </summary>
		IEnumerator ListDownload(string url)
		{
			string _url = null;

			switch( GmDefine.TARGET_PRATFORM ) {
			case GmDefine.PRATFORM.IOS:
				_url = GmDefine.HTTP_ENTRYPOINT + "asset2/ios/" + url;
				break;
			case GmDefine.PRATFORM.ANDROID:
				_url = GmDefine.HTTP_ENTRYPOINT + "asset2/android/" + url;
				break;
			case GmDefine.PRATFORM.WINDOWS:
				_url = GmDefine.HTTP_ENTRYPOINT + "asset2/standalone/" + url;
				_url = GmDefine.HTTP_ENTRYPOINT + "asset2/android/" + url;
				break;
			default:
				break;
			}
			Debug.LogWarning("url=" + _url);

			WWW assetBundleWWW = new WWW(_url);
			yield return assetBundleWWW;

			this.m_isError = false;
			if( assetBundleWWW.progress < 1.0d || assetBundleWWW.error != null ) {
				Debug.LogWarning("Error=" + assetBundleWWW.error);
				this.m_isError = true;
			}
			if( assetBundleWWW.error == null ) {
				this.m_responseText = assetBundleWWW.text;
			}
			this.m_isSyncListDownload = true;
			
			Debug.LogWarning("Download End");
			Debug.LogWarning("Response=" + this.m_responseText);
			Debug.LogWarning("isError=" + this.m_isError);
		}

		private void _initialize()
		{
			this.m_state = STATE.UNKNOWN;
			this.m_stateNext = STATE.INIT;
			this.m_isfirst = false;
			this.m_isError = false;
			this.m_responseText = null;
			this.m_isSyncListDownload = false;
			this.m_assetBundleFileList = new List<string>();
			this.m_prog = new DataDownloadProgressBar();
			this.m_maxDownload = 0;
			this.m_downloadCount = 0;
			this.m_currentDownloader = null;
			this.m_downloadList = new List<WWWResourceDownloader>();
			this.m_isSync = false;
			this.m_errorStack = new List<errinfoS>();
			this.m_assetVersionText = null;
		}

		/// <summary>
		/// m_isfirst is true only on the first call in a new state, and _changeState only records
		/// the next state, so each transition takes effect on the following call. The progress bar
		/// draws nothing until buildLyt has run.
		/// </summary>
		public void Update()
		{
			this.m_isfirst = false;
			if (this.m_state != this.m_stateNext) {
				this.m_state = this.m_stateNext;
				this.m_isfirst = true;
			}

			switch (this.m_state)
			{
			case STATE.INIT:
				this._state_init();
				break;
			case STATE.LOAD:
				this._state_load();
				break;
			case STATE.RESTORE:
				this._state_restore();
				break;
			case STATE.STATE_01:
				this._state_01();
				break;
			case STATE.STATE_02:
				this._state_02();
				break;
			case STATE.STATE_03:
				this._state_03();
				break;
			case STATE.STATE_FINISH:
				this._state_finish();
				break;
			}

			this.m_prog.setCount(this.m_downloadCount);
			this.m_prog.update();
		}

		public bool isSync()
		{
			return this.m_isSync;
		}

		public void load()
		{
			this.m_isError = false;
			this.m_responseText = null;
			this.m_isSyncListDownload = false;
			this.m_assetBundleFileList = new List<string>();
			this.m_prog = new DataDownloadProgressBar();
			this.m_maxDownload = 0;
			this.m_downloadCount = 0;
			this.m_currentDownloader = null;
			this.m_downloadList = new List<WWWResourceDownloader>();
			this.m_isSync = false;
			this.m_errorStack = new List<errinfoS>();
			this.m_time = 0.0f;
			this.m_assetVersionText = null;
			this._changeState(STATE.LOAD);
		}

		/// <summary>
		/// Same reset as load, but the list is requested with v=0 and only files absent on disk are
		/// queued.
		/// </summary>
		public void restore()
		{
			this.m_isError = false;
			this.m_responseText = null;
			this.m_isSyncListDownload = false;
			this.m_assetBundleFileList = new List<string>();
			this.m_prog = new DataDownloadProgressBar();
			this.m_maxDownload = 0;
			this.m_downloadCount = 0;
			this.m_currentDownloader = null;
			this.m_downloadList = new List<WWWResourceDownloader>();
			this.m_isSync = false;
			this.m_errorStack = new List<errinfoS>();
			this.m_time = 0.0f;
			this.m_assetVersionText = null;
			this._changeState(STATE.RESTORE);
		}

		private void _changeState(STATE nextState)
		{
			this.m_stateNext = nextState;
		}

		private void _state_init()
		{
			if (this.m_isfirst) {
				this.m_isError = false;
				this.m_responseText = null;
				this.m_isSyncListDownload = false;
			}
		}

		/// <summary>
		/// A failed list request goes straight to STATE_FINISH with m_isError set, so the stored
		/// version is left unchanged.
		/// </summary>
		private void _state_load()
		{
			if (this.m_isfirst) {
				GmMain.gGmMain.StartCoroutine( this.ListDownload("version.php?v="+ GmDefine.ASSET_VERSION) );
			}

			if (this.m_isSyncListDownload) {
				if (this.m_isError) {
					// 接続エラー
					this._changeState(STATE.STATE_FINISH);
				} else {
					this._changeState(STATE.STATE_01);
				}
			}
		}

		private List<string> GetFileList()
		{
			List<string> returnList = new List<string>();

			if (this.m_responseText == null) {
				return returnList;
			}

			string[] strlist = this.m_responseText.Split('\n');
			if (strlist != null) {
				if (strlist.Length > 0) {
					this.m_assetVersionText = strlist[0];
				}

				for (int i=0; i<strlist.Length; i++) {
					WWWResourceDownloader.EXTENSION ex = WWWResourceDownloader.GetExtension(strlist[i]);
					switch (ex) {
					case WWWResourceDownloader.EXTENSION.UNITY3D:
					case WWWResourceDownloader.EXTENSION.BIN:
						returnList.Add(strlist[i]);
						break;
					}
				}
			}

			return returnList;
		}

		private void _state_restore()
		{
			if (this.m_isfirst) {
				GmMain.gGmMain.StartCoroutine( this.ListDownload("version.php?v=0" ) );
			}
			
			if (this.m_isSyncListDownload) {
				if (this.m_isError) {
					// 接続エラー
					this._changeState(STATE.STATE_FINISH);
				} else {
					List<string> resultList = this.GetFileList();
					for (int i=0; i<resultList.Count; i++) {
						string fileName = resultList[i];
						string path = Application.persistentDataPath + "/" + fileName;
						if (File.Exists(path) == false) {
							Debug.Log("存在しない="+path);
							m_assetBundleFileList.Add(fileName);
						}
					}

					this.m_downloadCount = 0;
					this.m_maxDownload = m_assetBundleFileList.Count;
					this.m_prog.buildLyt();
					this.m_prog.setMax(this.m_maxDownload);
					this._changeState(STATE.STATE_02);
				}
			}
		}
		
		/// <summary>
		/// Does its work only on entry: the full list becomes the queue, the bar is built and
		/// STATE_02 is requested.
		/// </summary>
		private void _state_01()
		{
			if (this.m_isfirst) {
				// ファイルリストを作成
				this.m_assetBundleFileList = this.GetFileList();
				
				this.m_downloadCount = 0;
				this.m_maxDownload = m_assetBundleFileList.Count;
				
				this.m_prog.buildLyt();
				this.m_prog.setMax(this.m_maxDownload);

				this._changeState(STATE.STATE_02);
				for (int i=0; i<m_assetBundleFileList.Count; i++) {
					Debug.LogWarning(m_assetBundleFileList[i]);
				}
			}
		}

		/// <summary>
		/// Entered once per batch, first from STATE_01 or _state_restore and then again from
		/// STATE_03.
		/// </summary>
		private void _state_02()
		{
			if (this.m_isfirst)
			{
				// ファイルのダウンロード開始
				GmMain.gGmMain.StartCoroutine( _download() );
			}
		}

		/// <summary>
		/// Starts up to 10 downloads, one every WaitTime seconds. m_downloadCount carries over
		/// between batches, so with 25 files the first batch takes 0-9, the second 10-19 and the
		/// third 20-24, with its last five waits starting nothing. The loop always takes 10 waits,
		/// for example 3 seconds on LAN.
		/// </summary>
		private IEnumerator _download()
		{
			// Cleared first so that a batch that finds no files left ends the run: the null check
			// below sends it to STATE_FINISH.
			this.m_currentDownloader = null;
			
			// With no network at all, the error flag is set and the run ends without downloading.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				this.m_isError = true;
				this._changeState(STATE.STATE_FINISH);
				yield break;
			}

			float WaitTime = 0.1f;
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				WaitTime = 0.3f;
			}
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				WaitTime = 0.1f;
			}
			Debug.Log ("Network="+Application.internetReachability);

			for (int i=0; i<10; i++) {
				if (this.m_downloadCount >= 0 && this.m_downloadCount < this.m_assetBundleFileList.Count) {
					string fileName = this.m_assetBundleFileList[this.m_downloadCount++];
					
					this.m_currentDownloader = new WWWResourceDownloader(fileName);
					this.m_currentDownloader.Download(GmDefine.ASSET_VERSION);
					this.m_downloadList.Add(this.m_currentDownloader);
				}

				yield return new WaitForSeconds (WaitTime);
			}

			// 通信セットしていない（ここに来ることは無いはず）
			if( this.m_currentDownloader == null ) {
				// ダウンロード終了
				this._changeState(STATE.STATE_FINISH);
				yield break;
			}

			this._changeState(STATE.STATE_03);
		}

		private bool _isSync()
		{
			// Checks every downloader started in this run, not just the latest batch; an empty
			// list counts as done.
			for( int i = 0; i < this.m_downloadList.Count; ++i ) {
				if( this.m_downloadList[i].loadSync == false ) {
					return false;
				}
			}
			return true;
		}

		private bool _isExistError()
		{
			for( int i = 0; i < this.m_downloadList.Count; ++i ) {
				if( this.m_downloadList[i].isError ) {
					return true;
				}
			}
			return false;
		}


		private void _state_03()
		{
			if (this.m_isfirst) {
				// The 30-second limit restarts with each batch.
				this.m_time = 0.0f;
			}

			// 通信セットしていない（ここに来ることは無いはず）
			if( this.m_currentDownloader == null ) {
				// ダウンロード終了
				this._changeState(STATE.STATE_FINISH);
				return;
			}

			// タイムアウト
			if( this.m_time >= TIME_OUT_SECONDS ) {
				Debug.LogWarning("タイムアウト");
				this.m_isError = true;
				// ダウンロード終了
				this._changeState(STATE.STATE_FINISH);
				return;
			}

			// ダウンロード完了check
			if( this._isSync() ) {
				// All started files are saved, so STATE_02 begins the next batch.
				this._changeState(STATE.STATE_02);
			} else {
				// 失敗したファイルがあるか
				if( this._isExistError() ) {
					// エラーファイルがあれば再度ダウンロードへ遷移
					this._changeState(STATE.STATE_02);
				}

				// A downloader that used up its retries keeps loadSync false and stays in
				// m_downloadList, so every later pass sees it and moves on to the next batch
				// without waiting for the current one. The file is not fetched again, and its
				// error is reported in _state_finish. Time is counted only while waiting.
				this.m_time += Time.deltaTime;
				Debug.LogWarning("Time="+this.m_time+"経過");
			}
		}

		private void _state_finish()
		{
			Debug.LogError ("DataUpdate _state_finish");

			// This work runs once; Update keeps calling this state afterward.
			if (this.m_isfirst) {
				// エラーを収集
				for( int i = 0; i < this.m_downloadList.Count; ++i) {
					if( this.m_downloadList[i].isError ) {
						errinfoS errorinfo;
						errorinfo = new errinfoS();
						errorinfo.url = this.m_downloadList[i].url;
						errorinfo.version = this.m_downloadList[i].version;
						errorinfo.responseText = this.m_downloadList[i].errText;
						this.m_errorStack.Add(errorinfo);
					}
				}

				if (this.m_assetVersionText != null) {
					if (this.isError() == false) {

						// A version text that does not parse as an integer is saved as 0.
						int assetVersion = 0;
						int.TryParse(this.m_assetVersionText, out assetVersion);
						// アセットバージョンの保存
						GmDefine.ASSET_VERSION = assetVersion;
						PlayerPrefs.SetInt("asset_version", GmDefine.ASSET_VERSION);
						PlayerPrefs.SetInt("unity_four_first", 1);
						PlayerPrefs.Save();
						
						Debug.LogWarning("アセットバージョン更新="+GmDefine.ASSET_VERSION);
					}
				}

				this.m_prog.finalize();
				// Tells the caller the run is over; isError and errorStack hold the outcome.
				this.m_isSync = true;
			}
		}
	}

}
