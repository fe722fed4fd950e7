/*
 * Queues HTTP requests and drives them one at a time from a per-frame OnUpdate. Enqueue adds a
 * request and opens the scene manager's communication state. OnUpdate dequeues the next request
 * and starts the StartHttp coroutine, which sends it with retries, optionally inflates a gzip
 * body, and hands a JSON reply to the AnalyResult coroutine. AnalyResult checks the server
 * envelope and stores the result either in SQLite tables, following each database's table
 * definitions, or in a target object's fields by reflection. The coroutines only set the shared
 * flags mIsEnd, mIsDone, mIsError and mIsUpdate; OnUpdate reads them to close the state, report
 * success to the current scene, or show an error popup.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Ionic.Zlib;

using System.Text;
using System.Collections.Generic;
using System.Reflection;

namespace WelteNix
{
	/// <summary>
	/// ＨＴＴＰマネージャ
	/// </summary>
	public class GmHttpManager
	{
		/////////////////////////
		// ＷＷＷ結果受け取りリスナー
		public interface WWWResultListener
		{
			void OnWWWSuccess(int wwwNo);
			void OnWWWFailure(int wwwNo, int errNo);
			void OnWWWError(int wwwNo, int errNo);
		}
		/////////////////////////


		//------------------------
		// 定数定義
		//------------------------

		// 無限リトライ
		public const int RETRY_INFINITY = -1;

		// サーバーエラー番号(error.no、0=エラーなし)
		public enum ERROR
		{
			NO_INTERNET = 1,			// 通信できなかった(再送する)
			INVALID_ARGUMENT = 2,		// 不正な引数(再送しない)
		}
		
		// httpタイプ
		public enum HTTP_TYPE
		{
			GET = 0,			// GETメソッド
			POST,				// POSTメソッド
		}

		// Result保存先データベース
		public enum RESULT_SAVETO_TYPE
		{
			/// <summary>
			/// AnalyResult picks the destination from this value: the three database values select
			/// a GmSQLiteDatabase from GmMain, while OBJECT (or any other value) writes result
			/// fields into HttpRequest.saveToObj by reflection.
			/// </summary>
			USER_DATABASE = 0,				// ユーザーＤＢ
			MASTER_DATABASE,				// マスターＤＢ
			EX_DATABASE,					// 拡張ＤＢ
			OBJECT,							// オブジェクトへ保存
		}

		// 共通ヘッダ
		protected const string CONTENT_TYPE = "Content-Type";              // エンティティボディのメディアタイプ名
		/// <summary>
		/// Used both as the request header for JSON bodies and as the exact lower-cased
		/// content-type a reply must have; a header such as "application/json; charset=utf-8" does
		/// not equal it, so StartHttp treats that reply as an error.
		/// </summary>
		protected const string APP_JSON = "application/json";               // JSONファイル

		//------------------------
		// メンバー変数
		//------------------------

		// リクエストキュー
		protected Queue mRequestQueue = null;

		// 現在のリクエスト
		protected HttpRequest mCurrentRequest = null;

		// 通信完了フラグ
		protected bool mIsEnd = true;

		// 通信エラーフラグ
		protected bool mIsError = false;

		// 通信リトライ回数
		protected int mWWWRetryCount = 0;

		// 通信アップデートフラグ
		protected bool mIsUpdate = false;
		
		// 処理完了フラグ
		protected bool mIsDone = true;

		// タイマー
		protected float mTimer = 0f;

		// 終了結果
		protected string mResult = string.Empty;

		// エラーメッセージ
		protected string mErrorMessage = string.Empty;

		// WWWエラー情報
		private ErrorInfo mErrInfo = null;
		/// <summary>
		/// When false, OnUpdate still records mErrInfo on an error but shows no popup and keeps the
		/// record. A caller can then check it with isErrInfoExist and show it later with
		/// OpenErrorPopup.
		/// </summary>
		private bool mErrPopupOpen = true;


		/// <summary>
		/// Error number taken from error.no in the last parsed reply. AnalyResult resets it to 0
		/// before reading the reply, and OnUpdate copies it into a new ErrorInfo.
		/// </summary>
		public int errNo
		{
			get;
			set;
		}

		// リトライ回数超えた時のポップアップにリトライボタンの表示切替
		public static bool popUpRetryFlag = false;

		/// <summary>
		/// WWWエラーポップアップ表示を表示するかどうか
		/// </summary>
		public void setWWWErrorPopupOpen(bool flag)
		{
			mErrPopupOpen = flag;
		}

		/// <summary>
		/// WWWエラー情報をリセットする
		/// </summary>
		public void resetErrorInfo()
		{
			mErrInfo = null;
		}
		/// <summary>
		/// WWWエラー情報があるかどうか
		/// </summary>
		public bool isErrInfoExist()
		{
			if (mErrInfo != null) return true;
			return false;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GmHttpManager()
		{
			// Starts idle: with mIsEnd and mIsDone both true, OnUpdate returns at once until
			// Enqueue starts a batch.
			mRequestQueue = new Queue();
			mCurrentRequest = null;
			mIsError = false;
			mIsUpdate = false;
			mIsEnd = true;
			mIsDone = true;
			mErrInfo = null;
			mErrPopupOpen = true;
		}
		
		/// <summary>
		/// デストラクタ
		/// </summary>
		~GmHttpManager()
		{
			// The finalizer only empties the queue and drops the current request through
			// OnRelease.
			OnRelease();
		}
		
		/// <summary>
		/// リクエストのキュー登録
		/// </summary>
		public void Enqueue(HTTP_TYPE type, string url, string param, WWWForm form, RESULT_SAVETO_TYPE saveToType, object obj, JsonData litJson, float minTime, int retryCount, bool isGZip)
		{
			// With the debug switch on, the request is dropped without being queued and no
			// communication state is opened.
			if(GmMain.debugFlag_httpDisable){
				return;
			}

			HttpRequest request = new HttpRequest();
			request.type = type;
			request.url = url;
			request.param = param;
			request.form = form;
			request.saveToType = saveToType;
			request.saveToObj = obj;
			request.jsonData = litJson;
			request.minTime = minTime;
			request.retryCount = retryCount;
			request.isGZip = isGZip;

			// リクエストを追加
			mRequestQueue.Enqueue(request);
			

			// Only an idle manager is restarted. While a batch is running, a new request just
			// joins the queue and OnUpdate picks it up after the current one. Resetting mIsDone to
			// true lets OnUpdate dequeue on its next call.
			if(mIsEnd == true){
				mWWWRetryCount = 0;
				mIsEnd = false;
				mIsDone = true;
				mIsError = false;
				mIsUpdate = false;
				// 通信オープン
				GmMain.GetSceneManager().NowWWWOpen();

				Debug.Log("HttpRequestStart!!");

			}

		}

		/// <summary>
		/// リクエストデータを取得
		/// </summary>
		public HttpRequest GetRequest()
		{
			// Returns null for an empty queue instead of letting Queue.Dequeue throw.
			if(mRequestQueue.Count == 0){
				return null;
			}
			// The queue is non-generic, so the item is cast back; an item of any other type would
			// come out as null.
			HttpRequest request = mRequestQueue.Dequeue() as HttpRequest;
			return request;
		}

		/// <summary>
		/// リクエストが空かどうか
		/// </summary>
		public bool IsRequestEmpty()
		{
			// A request counts as pending both while queued and while it is mCurrentRequest.
			// OnUpdate keeps mCurrentRequest set until the success callback or an error clears it.
			if(mRequestQueue.Count > 0){
				return false;
			}
			if(mCurrentRequest != null){
				return false;
			}
			return true;
		}

		/// <summary>
		/// リクエストを全て削除
		/// </summary>
		public void RequestClear()
		{
			// mIsEnd is left as it is. If a batch was running, OnUpdate keeps the communication
			// state open but has nothing to do: mIsDone is true, the queue is empty and there is
			// no current request. It stays that way until another request is enqueued.
			mRequestQueue.Clear();
			mCurrentRequest = null;
			mIsError = false;
			mIsUpdate = false;
			mIsDone = true;
		}
		
		/// <summary>
		/// アプリがポーズで呼ばれる
		/// </summary>
		public void OnApplicationPause()
		{
			UnityEngine.Debug.LogWarning("OnApplicationPause");
		}
		
		/// <summary>
		/// アプリがリジュームで呼ばれる
		/// </summary>
		public void OnApplicationResume()
		{
			UnityEngine.Debug.LogWarning("OnApplicationResume");
		}

		/// <summary>
		/// 完了したかどうか
		/// </summary>
		public bool IsDone()
		{
			// True only when nothing is queued or current and the coroutines have set mIsDone. A
			// request whose reply is already stored but whose minTime has not passed still counts
			// as not done.
			if(IsRequestEmpty() == false){
				return false;
			}
			if(mIsDone == false){
				return false;
			}
			return true;
		}

		/// <summary>
		/// エラーかどうか
		/// </summary>
		public bool IsError()
		{
			// An update-required reply also counts as an error here, so this method alone cannot
			// tell the two cases apart.
			return (mIsError || mIsUpdate);
		}

		/// <summary>
		/// エラーメッセージの取得
		/// </summary>
		public string GetErrorMessage()
		{
			// AnalyResult sets this only on parse or server errors; nothing in this class clears
			// it.
			return mErrorMessage;
		}

		//==============================================================
		//==============================================================

		/// <summary>
		/// 初期化
		/// </summary>
		public void OnInit()
		{
		}

		/// <summary>
		/// 通信エラーポップアップを開く
		/// </summary>
		public void OpenErrorPopup()
		{
			// Shows the message kept in mErrInfo, or a fixed text when none was kept.
			// popUpRetryFlag selects the variant that uses the retry button prefab.
			string msg = "通信でエラーが発生しました";
			if(mErrInfo != null){
				msg = mErrInfo.msg;
			}
			Debug.Log("OpenErrorPopup");
			GmScene scene = GmMain.GetSceneManager().currentScene;
			scene.isSystemPopup = true;
			scene.isWarningPopup = true;
			if(GmHttpManager.popUpRetryFlag){
				scene.PopUpBtnChangeOpen(GmScene.POPUP_TYPE.OK, 1, 400, "$red$通信エラー", msg, string.Empty, "Graphic/Prefab/common/sys_retry", string.Empty);
			}else{
				scene.PopUpOpen(GmScene.POPUP_TYPE.OK, 1, 400, "$red$通信エラー", msg, string.Empty);
			}
		}

		/// <summary>
		/// http処理中
		/// </summary>
		public void OnUpdate()
		{
			if(GmMain.debugFlag_httpDisable){
				return;
			}

			// 通信の面倒を見ているフラグをOFFの時は何もしない
			if(mIsEnd == true){
				return;
			}
			
			// タイマー加算
			mTimer += Time.deltaTime;
			
			// アップデートエラー時
			if(mIsUpdate == true){
				// 通信ステート終了
				GmMain.GetSceneManager().NowWWWClose();
				
				// リクエストキューを削除
				mRequestQueue.Clear();
				
				// The update case ends the batch with no popup. mIsUpdate stays true, so IsError
				// keeps reporting it until the next Enqueue on an idle manager resets the flags.
				mIsUpdate = true;
				mIsEnd = true;
				mCurrentRequest = null;
				return;			
			}
			
			// エラー時
			if(mIsError == true){

				// 通信ステート終了
				GmMain.GetSceneManager().NowWWWClose();
				
				// リクエストキューを削除
				mRequestQueue.Clear();
				
				// 通信終了
				mIsError = true;
				// Setting mIsEnd makes every later call return at the top, so this branch runs
				// once per failed batch.
				mIsEnd = true;
				mCurrentRequest = null;
				
				// When no parse or server message was set, a fixed text is used; it is longer when
				// the retry button will be shown.
				string msg = GmMain.GetHttpManager().GetErrorMessage();
				if(string.IsNullOrEmpty(msg)){
					if(GmHttpManager.popUpRetryFlag){
						msg = "通信でエラーが発生しました\n電波の良い所でもう一度お試し下さい";
					}else{
						msg = "通信でエラーが発生しました";
					}
				}
				// An existing mErrInfo is kept, so while popups are off the first unreported error
				// stays until resetErrorInfo or the next send in StartHttp clears it.
				if(mErrInfo == null){
					mErrInfo = new ErrorInfo();
					mErrInfo.msg = msg;
					mErrInfo.wwwNo = GmMain.GetSceneManager().wwwUserNo;
					mErrInfo.errNo = errNo;
				}

				// With popups enabled the error is shown now, touch on the base layout is
				// disabled, and mErrInfo is dropped because it has been reported.
				if(mErrPopupOpen == true){
					GmScene scene = GmMain.GetSceneManager().currentScene;
					GmMain.GetBaseLayout().touchEnable = false;
					GmMain.GetSceneManager().WWWSyncFlag = true;
					scene.isSystemPopup = true;
					scene.isWarningPopup = true;
					Debug.Log("--popUpRetryFlag:"+GmHttpManager.popUpRetryFlag);
					if(GmHttpManager.popUpRetryFlag){
						scene.PopUpBtnChangeOpen(GmScene.POPUP_TYPE.OK, 1, 400, "$red$通信エラー", msg, string.Empty, "Graphic/Prefab/common/sys_retry", string.Empty);
					}else{
						scene.PopUpOpen(GmScene.POPUP_TYPE.OK, 1, 400, "$red$通信エラー", msg, string.Empty);
					}
					mErrInfo = null;
				}
				return;
			}
			
			// 終わっていない時は何もしない
			if(mIsDone == false){
				return;
			}
			
			// リクエストキューが空かどうか
			if(mRequestQueue.Count > 0){
				
				// リクエストを取得
				mCurrentRequest = GetRequest();
				// mIsDone false makes OnUpdate wait at the check above until the coroutines set it
				// or an error flag. Restarting the timer here is the point minTime is measured
				// from.
				mIsError = false;
				mIsDone = false;

				// タイマーリセット
				mTimer = 0;
				
				Debug.Log("mCurrentRequest = " + mCurrentRequest.url);
				// This class is not a MonoBehaviour, so the coroutine is started on GmMain's
				// instance.
				GmMain.gGmMain.StartCoroutine(StartHttp());
				
			}else if(mCurrentRequest != null && mTimer >= mCurrentRequest.minTime){

				// 通信ステート終了
				GmMain.GetSceneManager().NowWWWClose();

				// Reached once the queue is empty and the last request has been current for at
				// least minTime seconds. For example, with minTime 1.0 and a reply after 0.3 s,
				// the callback fires about 0.7 s later. Only one success callback is made per
				// batch, for the scene manager's wwwUserNo. Values up to 268435456 go to
				// OnWWWSuccess and larger ones go to OnSystemWWWSuccess.
				if(GmMain.GetSceneManager().wwwUserNo <= 268435456){

					GmMain.GetSceneManager().currentScene.OnWWWSuccess(GmMain.GetSceneManager().wwwUserNo);

				}else{

					GmMain.GetSceneManager().currentScene.OnSystemWWWSuccess(GmMain.GetSceneManager().wwwUserNo);

				}

				//通信終了
				mIsEnd = true;
				mCurrentRequest = null;

			}
		}
		
		/// <summary>
		/// 終了
		/// </summary>
		public void OnRelease()
		{
			// The null check lets OnRelease run again, for example from the finalizer after an
			// explicit release.
			if(mRequestQueue != null){
				mRequestQueue.Clear();
			}
			mRequestQueue = null;
			mCurrentRequest = null;
		}
		
		/// <summary>
		/// ＣｕｒｒｅｎｔＲｅｑｕｅｓｔでＨＴＴＰ通信開始
		/// </summary>
		public IEnumerator StartHttp()
		{			
			// Loops until a reply with status 200 arrives or the retries run out. Each pass
			// rebuilds the request from mCurrentRequest: a JSON body comes first, then a POST
			// form, and anything else becomes a GET.
			bool timeout = false;

			HTTP.Request http = null;

			while(true){

				// リクエストのデータがJSONデータの場合
				if(mCurrentRequest.jsonData != null){

					string jsonString = mCurrentRequest.jsonData.ToJson();

					byte[] json = Encoding.UTF8.GetBytes(jsonString);

					// リトライ時はiOSパラメータをつけない
					if(mWWWRetryCount <= 0){
						if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS){
							// The iOS flag is appended to the stored url itself, so the
							// first-attempt check keeps retries from adding it a second time.
							mCurrentRequest.url = mCurrentRequest.url + "?ios=1";
						}
					}
					Debug.Log("GmHttpManager.CurrentRequest=" + mCurrentRequest.url + ":" + jsonString);

					http = new HTTP.Request("post", mCurrentRequest.url, json);
					http.AddHeader(CONTENT_TYPE, APP_JSON);

				}
				// リクエストのデータがFORMデータの場合
				else if (mCurrentRequest.type == HTTP_TYPE.POST && null != mCurrentRequest.form) {

					// リトライ時はiOSパラメータをつけない
					if(mWWWRetryCount <= 0){
						if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS){
							mCurrentRequest.url = mCurrentRequest.url + "?ios=1";
						}
					}
					Debug.Log("POST GmHttpManager.CurrentRequest=" + mCurrentRequest.url);

					// The form's encoded body is sent as it is, with the url-encoded content type
					// set explicitly.
					http = new HTTP.Request("post", mCurrentRequest.url, mCurrentRequest.form.data);
					http.AddHeader(CONTENT_TYPE, "application/x-www-form-urlencoded");

				}else{

					// リクエストのデータが無い場合

					string param = string.Empty;
					// In the GET path the stored url is not changed; the query is rebuilt on every
					// pass. On a retry, iOS sends only ?ios=1 and other platforms send no query.
					if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS){
						param = "?ios=1";
					}
					// リトライ時はパラメータを付けない
					if(mCurrentRequest.type == GmHttpManager.HTTP_TYPE.GET && string.IsNullOrEmpty(mCurrentRequest.param) == false && mWWWRetryCount <= 0){
						// For param "id=5" on the first attempt, Android sends url?id=5, iOS sends
						// url?id=5&ios=1, and other platforms send no query.
						if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.ANDROID){
							param = "?" + mCurrentRequest.param;
						}else if(GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS){
							param = "?" + mCurrentRequest.param + "&ios=1";
						}
					}
					Debug.Log("GET GmHttpManager.CurrentRequest=" + mCurrentRequest.url + param);
					http = new HTTP.Request("get", mCurrentRequest.url + param);
				}

				// Cleared before every send, so error details from an earlier request are not
				// carried into this one.
				mErrInfo = null;
				http.Send();

				timeout = false;
				// The request object is not a Unity yield instruction, so each yield waits one
				// frame before polling isDone again.
				while (false == http.isDone) {
					yield return http;
				}

				// 通信エラーの場合

				// Timeout対応保険
				if (null == http.response) {
					// A missing response object is handled as a timeout and follows the same retry
					// rule as a non-200 status.
					timeout = true;
				}

				if (timeout) {
					// With retryCount 2, a request is sent up to three times: it is retried while
					// the counter is 0 and then 1, and fails when the counter reaches 2.
					// RETRY_INFINITY keeps retrying without limit.
					Debug.Log("TIME OUT!!!");
					// リトライ無限回数の場合、またはまだ回数がある場合
					if(mCurrentRequest.retryCount == RETRY_INFINITY || mWWWRetryCount < mCurrentRequest.retryCount){
						// リトライ
						http = null;
						if(mWWWRetryCount != RETRY_INFINITY){
							mWWWRetryCount++;
						}
						continue;
						
					}else{
						// リトライ回数が超えたら通信エラー
						mWWWRetryCount = 0;
						// Giving up sets mIsError. OnUpdate checks that flag first, shows the
						// error popup and discards every request still queued behind this one.
						mIsError = true;
						mIsDone = true;
						yield break;
					}
				} else if (200 != http.response.status) {
					// Any status other than exactly 200, including other 2xx codes, is retried
					// like a timeout.
					Debug.Log("HTTP ERROR : Status=" + http.response.status);
					// リトライ無限回数の場合、またはまだ回数がある場合
					if(mCurrentRequest.retryCount == RETRY_INFINITY || mWWWRetryCount < mCurrentRequest.retryCount){
						// リトライ
						http = null;
						if(mWWWRetryCount != RETRY_INFINITY){
							mWWWRetryCount++;
						}
						continue;
						
					}else{
						// リトライ回数が超えたら通信エラー
						mWWWRetryCount = 0;
						mIsError = true;
						mIsDone = true;
						yield break;
					}
				}

				break;
			}
			
			// 通信リトライ回数初期化
			mWWWRetryCount = 0;

			// 返答文字列の取得
			string result = http.response.Text;

			// With isGZip, the raw bytes are inflated and decoded as UTF-8, replacing the Text
			// read above.
			if(mCurrentRequest.isGZip){
				// GZIP形式で受け取る場合は解凍する
				byte[] res = http.response.bytes;
				byte[] buf = GZipStream.UncompressBuffer(res);
				result = Encoding.UTF8.GetString(buf);
			}else{
				Debug.Log("response json data = " + result);
			}

			string strTemp = null;

			strTemp = http.response.GetHeader("content-type");

			// content-typeをチェック
			try {
				// If the header value is null, ToLower throws and the empty catch absorbs it; the
				// null check below then sends the reply down the error path.
				strTemp = strTemp.ToLower();
				Debug.Log("content-type=" + strTemp);
				
			} catch {

			}
			if (strTemp != null && strTemp.Equals(APP_JSON)) {

				// AnalyResultで使うのでメンバーに保存しておく
				mResult = result;

				// AnalyResult takes no arguments and reads the body from mResult. mIsDone stays
				// false until it finishes or sets an error flag.
				GmMain.gGmMain.StartCoroutine(AnalyResult());

			} else {
				Debug.Log("content-typeに[application/json]が含まれていない");
				mIsError = true;
				mIsDone = true;
				mResult = string.Empty;
			}
		}
		
		/// <summary>
		/// 結果の分析
		/// </summary>
		public IEnumerator AnalyResult()
		{
			Debug.LogWarning("AnalyResult");
			// Checks the envelope in a fixed order: parse, server_app_version, client_app_version,
			// login, maintenance, error, result. It stops at the first missing field with mIsError
			// set.
			string ret = mResult;
			// Early failures set mIsError but leave mIsDone false. OnUpdate checks mIsError before
			// mIsDone, so the batch still ends.
			if(string.IsNullOrEmpty(ret)){
				mIsError = true;
				yield break;
			}

			IDictionary dict = null;

			// まずdataを作る
			JsonData data = null;
			try {
				data = LitJson.JsonMapper.ToObject(ret);
				dict = data as IDictionary;
			} catch {
				mResult = "通信でエラーが発生しました";			
				mIsError = true;
				mErrorMessage = "不正なデータを受け取りました\n" + ret;
				Debug.LogWarning(mErrorMessage);
				yield break;
			}

			// データのnullチェック
			if(data == null){
				mIsError = true;
				mErrorMessage = "JSONDATAじゃありません\n" + ret;
				Debug.LogWarning(mErrorMessage);
				yield break;
			}

			// サーバーアプリバージョンのチェック
			if(dict.Contains("server_app_version") == false){
				mIsError = true;
				mErrorMessage = "サーバーＡＰＰバージョンがありません";
				Debug.LogWarning(mErrorMessage);
				yield break;
			}
			int server_app_version = (int)data["server_app_version"];

			// クライアントアプリバージョンのチェック
			if(dict.Contains("client_app_version") == false){
				mIsError = true;
				mErrorMessage = "クライアントＡＰＰバージョンがありません";
				Debug.LogWarning(mErrorMessage);
				yield break;
			}

			// ログインフラグのチェック
			if(dict.Contains("login") == false){
				mIsError = true;
				mErrorMessage = "ログインフラグがありません";
				Debug.LogWarning(mErrorMessage);
				yield break;
			}
			int login_flag = (int)data["login"];

			// メンテナンスフラグのチェック
			if(dict.Contains("maintenance") == false){
				mIsError = true;
				mErrorMessage = "メンテナンスフラグがありません";
				Debug.LogWarning(mErrorMessage);
				yield break;
			}
			int maintenance = (int)data["maintenance"];

			// クライアントアプリバージョンのチェック
			int client_app_version = (int)data["client_app_version"];

			// グローバルに保存
			GmDefine.MAINTENANCE_FLAG = maintenance;
			// The maintenance flag and any message are stored globally before branching. A
			// maintenance reply then ends as done and error-free, so OnUpdate reports success even
			// though no result is saved.
			if(dict.Contains("maintenance_message") == true){
				string msg = (string)data["maintenance_message"];
				GmDefine.MAINTENANCE_SERVER_MESSAGE = msg;
			}

			// メンテナンス中
			if(maintenance > 0){
				Debug.LogWarning("メンテナンス中");
				mIsError = false;
				mIsDone = true;
				yield break;
			}

			// エラークラスを取る
			if(dict.Contains("error") == false){
				// A reply without an error key fails without a message of its own, so OnUpdate
				// uses mErrorMessage as it stands or a fixed text.
				mIsError = true;
				yield break;
			}

			JsonData error = data["error"];

			// リザルトを取る
			JsonData result = null;

			// リザルトのチェック
			if(dict.Contains("result") == true){
				result = data["result"];
			}

			// Versions are stored before UpdateCheck, which compares them with the app's current
			// versions.
			GmDefine.RESULT_SERVER_APP_VERSION = server_app_version;
			GmDefine.RESULT_CLIENT_APP_VERSION = client_app_version;

			// ログインフラグがあるときだけ更新する
			if(login_flag != 0){
				// A login value of 0 leaves the earlier global login flag in place.
				GmDefine.RESULT_LOGIN_FLAG = login_flag;
			}
			
			// アップデートチェック
			if(UpdateCheck() == true){
				// An update-required reply leaves the result unsaved; OnUpdate then ends the batch
				// without a popup.
				mIsUpdate = true;
				yield break;
			}

			// エラー番号 0=エラーなし
			errNo = 0;

			// errorデータがnullの時はスキップ
			if(error != null){		
				// errorのチェック
				dict = error as IDictionary;
				// error.no defaults to 0 when absent, so an error object without it counts as
				// success. A value such as {"no":3} sets errNo to 3 and fails with the server's
				// message or a placeholder.
				int? errno = 0;
				if(dict.Contains("no") == true){			
					errno = (int)error["no"];
				}
				errNo = (int)errno;
				if(errno != 0){				
					if(dict.Contains("message") == true){
						mErrorMessage = (string)error["message"];
						Debug.Log("errmsg = " + mErrorMessage);
					}else{
						mErrorMessage = "error:messageがありません";
					}
					mIsError = true;
					yield break;
				}
			}

			// resultデータのチェック
			if(result == null || result.Count == 0){
				// An empty result object or array is also rejected, so apart from maintenance, a
				// successful reply must carry a non-empty result.
				mIsError = true;
				mErrorMessage = "resultがありません";
				yield break;
			}
			
			GmSQLiteDatabase database = null;
			// OBJECT and any value outside the three database cases write into saveToObj instead.
			if(mCurrentRequest.saveToType == RESULT_SAVETO_TYPE.USER_DATABASE){
				database = GmMain.GetUserDatabase();
			}else if(mCurrentRequest.saveToType == RESULT_SAVETO_TYPE.MASTER_DATABASE){
				database = GmMain.GetMasterDatabase();
			}else if(mCurrentRequest.saveToType == RESULT_SAVETO_TYPE.EX_DATABASE){
				database = GmMain.GetExDatabase();
			}else{
				
				if(mCurrentRequest.saveToObj == null){
					mIsError = true;
					mErrorMessage = "saveToObjがありません";
					yield break;
				}
				
				System.Type tobj = mCurrentRequest.saveToObj.GetType();
				
				// Public and private instance fields are matched by exact name against the result
				// keys; keys without a field and fields without a key are ignored.
				FieldInfo[] feildInfoArray = tobj.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);

				dict = result as IDictionary;
				
				// resultデータのチェック
				if(dict == null){
					mIsError = true;
					mErrorMessage = "resultの形式がおかしいです";
					yield break;
				}
				
				// resultデータとobjを対応させる
				
				int idx = 0;
				int max = feildInfoArray.Length;
				for(idx = 0 ; idx < max ; idx++){

					
					try{
						
						// Ｊｓｏｎ用
						string fieldname = feildInfoArray[idx].Name;
						
						if(dict.Contains(fieldname) == false){
							continue;
						}
						
						JsonData onedata = result[fieldname];
						
						// NULLの時は処理をしない
						if(onedata == null){
							continue;
						}
						
						// The JSON value is converted to the matching CLR type, with doubles
						// narrowed to float. Exceptions from SetValue, such as a type mismatch,
						// are absorbed by the empty catch, and the loop moves on to the next
						// field.
						if(onedata.IsString == true){
							feildInfoArray[idx].SetValue(mCurrentRequest.saveToObj, (string)onedata);
						}else if(onedata.IsInt == true){
							feildInfoArray[idx].SetValue(mCurrentRequest.saveToObj, (int)onedata);
						}else if(onedata.IsLong == true){
							feildInfoArray[idx].SetValue(mCurrentRequest.saveToObj, (long)onedata);
						}else if(onedata.IsDouble == true){
							feildInfoArray[idx].SetValue(mCurrentRequest.saveToObj, (float)(double)onedata);
						}else if(onedata.IsBoolean == true){
							feildInfoArray[idx].SetValue(mCurrentRequest.saveToObj, (bool)onedata);
						}
						
						feildInfoArray[idx].SetValue(mCurrentRequest.saveToObj, onedata);
						
					}catch{
						
					}
					
					// Yields after each field, spreading a large object over several frames;
					// mIsDone is set only after the last field.
					yield return idx;
				}

				mIsDone = true;
				yield break;

			}

			// データベースオープン
			UnityEngine.Debug.Log("database.Open()");

			// resultデータのチェック
			dict = result as IDictionary;
			// The database path requires result to be a JSON object whose keys are table mapping
			// names.
			if(dict == null){
				mIsError = true;
				mErrorMessage = "resultの形式がおかしいです";
				yield break;
			}

			// テーブル定義
			ArrayList tableDefine = database.tableDefine;
			// The database stays open across the per-table yields below and is closed only after
			// every table definition has been processed.
			database.Open(true);
			
			int idx2 = 0;
			int max2 = 0;
			
			max2 = tableDefine.Count;
			for(idx2 = 0 ; idx2 < max2 ; idx2++){
				
				GmSQLiteDatabase.TableDefine tableDefineOne = tableDefine[idx2] as GmSQLiteDatabase.TableDefine;
				
				// ＨＴＴＰ通信テーブル名
				string tablemappingname = tableDefineOne.mappingName;
				
				// resultの中に指定したテーブル名が入っているか
				dict = result as IDictionary;
				// Tables whose mapping name is missing from result are left untouched. A temporary
				// table that is present is dropped and recreated first, so its rows are replaced
				// rather than merged.
				if(dict.Contains(tablemappingname) == false){
					continue;
				}
				
				// テンポラリテーブルの時はドロップして作り直す
				if(tableDefineOne.temporary == true){
					database.DropTable(tableDefineOne.name);
					database.CreateTable(tableDefineOne);
				}
				
				// テーブルデータを取る
				JsonData onetable = result[tablemappingname];
				if(onetable == null){
					continue;
				}
				
				int num = 1;
				List<string> saveColumnNameList = new List<string>();
				List<object> saveColumnDataList = new List<object>();
				JsonData onedata = null;
				
				// A single object is treated as a one-row table and an array as many rows. An
				// empty array skips the table, but a temporary table has already been emptied by
				// the recreate above.
				if(onetable.IsArray == false){
					// もしテーブルデータが配列じゃない場合は
					onedata = onetable;
					if(onedata == null){
						continue;
					}
				}else{
					num = onetable.Count;
					if(num > 0){
						onedata = onetable[0];
					}else{
						continue;
					}
				}
				
				dict = null;
				int idx3 = 0;
				for(idx3 = 0 ; idx3 < num ; idx3++){
					
					dict = onedata as IDictionary;
					if(dict == null){
						continue;
					}
					
					ArrayList columnMappingNameArray = tableDefineOne.columnMappingNameArray;
					ArrayList columnNameArray = tableDefineOne.columnNameArray;
					ArrayList columnOptionArray = tableDefineOne.columnOptionArray;
					
					bool primaryKeyNone = false;
					
					int max3 = columnNameArray.Count;
					int idx4 = 0;
					for(idx4 = 0 ; idx4 < max3 ; idx4++){

						string columnMappingName = columnMappingNameArray[idx4] as string;
						
						// 対象の項目が見つからないとき
						if(dict.Contains(columnMappingName) == false){
							
							// Columns missing from a row are left out of the insert. The exception
							// is a column whose option has bit 2 set: its absence skips the whole
							// row, so a row without a flagged key column writes nothing.
							int? flag = columnOptionArray[idx4] as int?;
							if((flag.Value & 2) != 0){
								Debug.Log("HTTP_RESULT[" + tableDefineOne.name + "][" + tablemappingname + "][" + idx3 + "]にPRIMARY_KEY[" + columnMappingName + "]がありません");
								// プライマリキーが見つからない場合は登録しない
								primaryKeyNone = true;
								break;
							}
							
						}else{
							
							JsonData onecolmundata = onedata[columnMappingName];
							
							// A column present with a JSON null is left out, just like a missing
							// column.
							if(onecolmundata == null){
								continue;
							}
							
							string columnName = columnNameArray[idx4] as string;

							object colmunData = null;
							// The name and the value are added together so the two lists stay
							// index-aligned. A value of another kind, such as a nested object, is
							// stored as null.
							saveColumnNameList.Add(columnName);
							
							if(onecolmundata.IsString == true){
								colmunData = (string)onedata[columnMappingName];
							}else if(onecolmundata.IsInt == true){
								colmunData = (int)onedata[columnMappingName];
							}else if(onecolmundata.IsLong == true){
								colmunData = (long)onedata[columnMappingName];
							}else if(onecolmundata.IsDouble == true){
								colmunData = (float)(double)onedata[columnMappingName];
							}else if(onecolmundata.IsBoolean == true){
								colmunData = (bool)onedata[columnMappingName];
							}
							
							saveColumnDataList.Add(colmunData);
							
						}
					}
					
					// A row is written only when no flagged key was missing and at least one
					// column was collected. Temporary tables use the overload with false as the
					// last argument.
					if(primaryKeyNone == false){
						if(saveColumnNameList.Count > 0 && saveColumnDataList.Count > 0){
							
							// リストを配列に変換
							string[] colNameArray = saveColumnNameList.ToArray();
							object[] colDataArray = saveColumnDataList.ToArray();
							
							// 更新登録
							if(tableDefineOne.temporary == false){
								database.InsertOrReplace(tableDefineOne.name, colNameArray, colDataArray);
							}else{
								database.InsertOrReplace(tableDefineOne.name, colNameArray, colDataArray, false);
							}
							
						}
					}
					
					saveColumnNameList.Clear();
					saveColumnDataList.Clear();
					
					if(idx3 + 1 < num){
						onedata = onetable[idx3 + 1];
					}
				}
				
				// Yields once per table, after all of its rows are written.
				yield return idx3;
				
				// 保存クリア
				saveColumnNameList = null;
				saveColumnDataList = null;
				
			}
			
			// データベースクローズ
			database.Close();
			UnityEngine.Debug.Log("database.Close()");
			
			// Apart from the maintenance reply, mIsDone is set only here and at the end of the
			// object path. Every other early return leaves it false and relies on mIsError or
			// mIsUpdate, which OnUpdate checks first.
			mIsDone = true;
		}
		
		/// <summary>
		/// オブジェクトをＪｓｏｎデータに変換する
		/// </summary>
		public static object ObjectToJsonData(object obj)
		{
			// もし渡されたデータがnullだったら
			if(obj == null){
				return null;
			}
			
			// Builds a JsonData tree recursively. Strings and value types are returned as they are
			// for the caller to add, arrays become JSON arrays, and class instances become objects
			// keyed by field name. Null values are left out of arrays and objects rather than
			// written as JSON null.
			System.Type t = obj.GetType();

			// 渡されたデータが文字列だったら
			if(obj is string){
				return obj.ToString();
			}

			// 渡されたデータが配列だったら
			if(t.IsArray){
				JsonData jsonData = new JsonData();

				jsonData.SetJsonType(JsonType.Array);

				// Only arrays of reference types cast to object[]; an int[] gives null here and
				// becomes an empty JSON array.
				object[] objArray = obj as object[];
				if(objArray != null){
					for(int i = 0 ; i < objArray.Length ; i++){
						object childData = ObjectToJsonData(objArray[i]);
						if(childData != null){
							jsonData.Add(childData);
						}else{
							// nullは代入しない
						}
					}
					
				}
				return jsonData;
			}
			
			// 渡されたデータが構造体だったり単純な値型だったりしたら
			if(t.IsValueType){
				// そのままJSONデータに代入できるのでそのまま返す
				return obj;
			}
			
			// 渡されたデータがクラスだったら
			if(t.IsClass){
				JsonData jsonData = new JsonData();

				jsonData.SetJsonType(JsonType.Object);
				
				IDictionary dic = jsonData as IDictionary;
				
				// クラスのフィールドリストを取る
				FieldInfo[] infoArray = t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
				// A class with no instance fields returns null, so its parent leaves that key out.
				if(infoArray.Length == 0){
					return null;
				}
				
				for(int i = 0 ; i < infoArray.Length ; i++){
					object objOne = null;
					FieldInfo info = infoArray[i] as FieldInfo;
					// Fields are read whatever their access level, matching the reflection flags
					// AnalyResult uses when writing back.
					objOne = info.GetValue(obj);
					
					// 値がnullの時はスキップ
					if(objOne == null){
						continue;
					}
					
					// Ｊｓｏｎデータの作成
					object childData = ObjectToJsonData(objOne);
					if(childData != null){
						dic.Add(infoArray[i].Name, childData);
					}else{
						// nullは代入しない
					}
					
				}
				return jsonData;
			}
			
			return null;
			
		}
		
		/// <summary>
		/// アップデートチェック
		/// </summary>
		protected bool UpdateCheck()
		{
			// 初期化通信が終わっていないと強制アップデートはしない
			if(GmDefine.INIT_WWW_COMPLETE == false){
				// No forced update is reported until the initial request has completed, so the
				// first replies cannot trigger one.
				return false;
			}

			// With current client version 5 and a reply of 6, an update is required. With 5 and 5
			// the server versions decide: current 10 against reply 11 requires it. A reply with a
			// lower client version never does.
			if(GmMain.debugFlag_httpDisable == false){
				// 現在ＡＰＰバージョンが小さい場合
				if(GmDefine.CURRENT_CLIENT_APP_VERSION < GmDefine.RESULT_CLIENT_APP_VERSION)
				{
					return true;
				}

				// もし現在のバージョンと結果のバージョンとが等しいときはサーバーＡＰＰのバージョンを比べる
				if((GmDefine.CURRENT_CLIENT_APP_VERSION == GmDefine.RESULT_CLIENT_APP_VERSION)
				   &&
				 (GmDefine.CURRENT_SERVER_APP_VERSION < GmDefine.RESULT_SERVER_APP_VERSION)){
					return true;
				}
			}
			return false;
		}

		// HTTPリクエストのデータ
		public class HttpRequest
		{
			public HTTP_TYPE type{ get; set; }
			/// <summary>
			/// StartHttp rewrites url in place when it adds the iOS flag, so the stored value
			/// changes after the first send.
			/// </summary>
			public string url{ get; set; }
			public string param{ get; set; }
			public WWWForm form{ get; set; }
			public RESULT_SAVETO_TYPE saveToType;
			public object saveToObj;
			public JsonData jsonData{ get; set; }
			/// <summary>
			/// minTime is in seconds, measured by OnUpdate's timer from when the request was
			/// dequeued.
			/// </summary>
			public float minTime;
			/// <summary>
			/// Counts the extra sends after the first; RETRY_INFINITY means no limit.
			/// </summary>
			public int retryCount;
			public bool isGZip;
		}
		
		// ＷＷＷエラー時情報
		public class ErrorInfo
		{
			/// <summary>
			/// Filled by OnUpdate when a batch fails, and shown by OpenErrorPopup when the popup
			/// was deferred.
			/// </summary>
			public string msg{ get; set; }
			public int wwwNo{ get; set; }
			public int errNo{ get; set; }
		}
	}
}
