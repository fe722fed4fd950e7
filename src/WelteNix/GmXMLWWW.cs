/*
 * Turns an XML description into HTTP requests and hands them to the HTTP manager's queue.
 * ReadElement handles each element the base loader passes in. An HTTP element sets the domain,
 * URL, retry, timing and gzip options. A GET or POST element inside it opens a request, and
 * STRING/INT/FLOAT/BOOL/CLASS/ARRAY elements inside that add parameters, either to name/value
 * lists for a query string or form, or as keys of a JSON object. Values come from a src expression
 * or, when src is empty, by position from the scene manager's wwwParamList, with mParamCount as
 * the shared cursor; after base.ReadElement returns for the GET/POST element, CloseGETorPost
 * enqueues the request and the per-request state is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;
using UnityEngine;
using Ionic.Zlib;
using LitJson;

/// ===============================================================================
//<summary>
//	XMLの記述からHTTPリクエストを組み立てて送信キューに積むクラス
//</summary>
/// ===============================================================================
namespace WelteNix
{
	/// <summary>
	/// Keeps per-load parse state in fields, so one instance reads one document at a time; Load
	/// resets that state before parsing and drops the parameter list afterwards.
	/// </summary>
	public class GmXMLWWW:GmXMLLoader
    {
        #region Get/Set method
        /// <summary>
        /// Prefix joined with mURL to form the request address; set from the HTTP element's domain
        /// attribute or GmDefine.HTTP_ENTRYPOINT, or passed in through LoadFile for nested loads.
        /// </summary>
        public string domain { get; set; }
        /// <summary>
        /// True only while a CLASS element, and whatever base.ReadElement processes for it, is
        /// being read.
        /// </summary>
        public bool IsClass { get { return mIsClass; } }
        public bool IsArray { get { return mIsArray; } }
        #endregion
        

        /// <summary>
        /// GET and POST in mCommand mark an open request; NONE means no request is open.
        /// </summary>
        public enum COMMAND
        {
            NONE,
            GET,
            POST,
            RESULT
        }

        /// <summary>
        /// Declared type of a non-JSON parameter, kept in mCurrentTypeArray so CloseGETorPost can
        /// pick the cast for the matching value.
        /// </summary>
        public enum TYPE
        {
            STRING,
            INT,
            FLOAT,
            BOOL
        }

        /// <summary>
        /// True from an HTTP element's start until ReadElement finishes with it; elements outside
        /// it are ignored and a second HTTP element inside it is refused.
        /// </summary>
        private bool mIsHTTP = false;
        /// <summary>
        /// Set by the json attribute of GET/POST; decides whether values go into mJsonData or into
        /// the three parallel lists.
        /// </summary>
        private bool mIsJSON = false;
        /// <summary>
        /// JSON object body of the current request; created only for json="true" and nulled again
        /// when that request closes, so the non-JSON path passes null to Enqueue.
        /// </summary>
        private JsonData mJsonData = null;
        private bool mIsClass = false;				// CLASS要素の内部だった場合にtrueとなる
        private bool mIsArray = false;				// ARRAY要素の内部だった場合にtrueとなる
        private string mURL = string.Empty;
        /// <summary>
        /// While GET or POST is set, value tags are accepted and nested GET/POST tags are ignored.
        /// </summary>
        private COMMAND mCommand = COMMAND.NONE;
        /// <summary>
        /// Positional values for elements with no src, taken from the scene manager's wwwParamList.
        /// </summary>
        private ArrayList mParamList = null;

        /// <summary>
        /// Cursor into mParamList, advanced by every value element and by each CLASS/ARRAY element
        /// that yields a value, whether that value came from src or the list. Example: &lt;STRING
        /// name="a" src="x"/&gt; followed by &lt;INT name="b"/&gt; makes b read index 1, not 0.
        /// </summary>
        private int mParamCount = 0;
        /// <summary>
        /// Retry count passed to Enqueue; AnalyHTTP stores -1 for retry="INFINITY".
        /// </summary>
        protected int mRetryCount = WelteNix.GmDefine.HTTP_RETRY_NUM;

        // 結果保存先
        protected GmHttpManager.RESULT_SAVETO_TYPE mSaveToType = GmHttpManager.RESULT_SAVETO_TYPE.USER_DATABASE;

        /// <summary>
        /// Parallel lists for the non-JSON path: index i of each holds one parameter's TYPE, name
        /// and value, in element order; cleared after each request.
        /// </summary>
        protected ArrayList mCurrentTypeArray = null;
        protected ArrayList mCurrentParamArray = null;
        protected ArrayList mCurrentDataArray = null;

        /// <summary>
        /// Minimum time from the HTTP element's minTime, passed to Enqueue for non-JSON requests;
        /// JSON requests always send 0.
        /// </summary>
        protected float mMinTime = 0.0f;
        /// <summary>
        /// From the HTTP element's isGZip attribute, passed unchanged to Enqueue.
        /// </summary>
        protected bool mIsGZip = false;
        //=========================================================================
        //	初期化
        //=========================================================================
        public GmXMLWWW():base()
		{
		}

        //=========================================================================
        //	ＷＷＷロード
        //=========================================================================
        public override object Load(string str, object callbackObject, int groupID)
        {
            // Clears all per-request state so one loader instance can read another document.
            mIsHTTP = false;
            mIsClass = false;
            mIsArray = false;
            mIsJSON = false;
            mJsonData = null;
            mCommand = COMMAND.NONE;

            mCurrentTypeArray = new ArrayList();
            mCurrentParamArray = new ArrayList();
            mCurrentDataArray = new ArrayList();

            mMinTime = 0.0f;

            // LoadFile presets the list and cursor; only when it did not is the list fetched here
            // and the cursor started at 0, so a nested load keeps the index it was given.
            if (this.mParamList == null)
            {
                this.mParamList = GmMain.GetSceneManager().wwwParamList;
                this.mParamCount = 0;
            }

            base.Load(str, callbackObject, groupID);
            
            // The list reference is dropped after parsing, so the next Load or LoadFile fetches it
            // again.
            mParamList = null;
            mParamCount = 0;

            return 0;
        }

        //=========================================================================
        //	ファイルロード
        //=========================================================================
        public object LoadFile(string filename, string url, object callbackObject, int groupID, string _domain, int _ParamCount)
        {
            // Used by nested loadWWWXML loads: the child inherits the parent's domain and starts
            // reading positional values at _ParamCount.
            domain = _domain;
            this.mParamList = GmMain.GetSceneManager().wwwParamList;
            this.mParamCount = _ParamCount;

            return LoadFile(filename, url, callbackObject, groupID);
        }
		//=========================================================================
		//	要素解析
		//=========================================================================
		protected override void ReadElement(XmlElement element)
		{
            bool isHTTP = false;
            bool isARRAY = false;
            bool isCLASS = false;
            bool isCommand = false;
            string tagName = element.Name;

            // Only one HTTP element may be open; a nested one is logged and returned from without
            // calling base.ReadElement.
            if (tagName.CompareTo("HTTP") == 0)
            {
                if (mIsHTTP)
                {
                    Debug.Log("すでにHTTPタグが宣言されています");
                    return;
                }

                AnalyHTTP(element);
                mIsHTTP = isHTTP = true;
            }

            // Elements outside an HTTP element are not handled and are not passed to
            // base.ReadElement.
            if (!mIsHTTP)
            {
                return;
            }

            // The HTTP element itself takes neither branch; inside it, an open command accepts
            // parameter tags, and otherwise only GET, POST and loadWWWXML are recognised.
            if (!isHTTP)
            {
                // Tags not listed here are silently ignored while a command is open, including a
                // nested GET or POST.
                if (mCommand != COMMAND.NONE)
                {
                    if (tagName.CompareTo("STRING") == 0)
                    {
                        AnalyValue(element, TYPE.STRING);
                    }
                    else if (tagName.CompareTo("INT") == 0)
                    {
                        AnalyValue(element, TYPE.INT);
                    }
                    else if (tagName.CompareTo("FLOAT") == 0)
                    {
                        AnalyValue(element, TYPE.FLOAT);
                    }
                    else if (tagName.CompareTo("BOOL") == 0)
                    {
                        AnalyValue(element, TYPE.BOOL);
                    }
                    else if (tagName.CompareTo("CLASS") == 0)
                    {
                        // The flag is set after AnalyCLASS, so it covers only what
                        // base.ReadElement reads; isCLASS records that this call set it, so only
                        // this call clears it.
                        AnalyCLASS(element);
                        mIsClass = isCLASS = true;
                    }
                    else if (tagName.CompareTo("ARRAY") == 0)
                    {
                        AnalyARRAY(element);
                        mIsArray = isARRAY = true;
                    }
                }
                else
                {
                    if (tagName.CompareTo("GET") == 0)
                    {
                        // AnalyGETorPOST runs before mCommand is set; isCommand records that this
                        // call opened the request and must close it.
                        AnalyGETorPOST(element, false);
                        mCommand = COMMAND.GET;
                        isCommand = true;
                    }
                    else if (tagName.CompareTo("POST") == 0)
                    {
                        AnalyGETorPOST(element, true);
                        mCommand = COMMAND.POST;
                        isCommand = true;
                    }
                    else if (tagName.CompareTo("loadWWWXML") == 0)
                    {
                        AnalyLoadWWWXML(element);
                    }
                    else
                    {
                        Debug.Log("要素[" + tagName + "]は未定義です");
                    }
                }
            }

            // Runs after this element's own attributes are applied and before the flags set above
            // are cleared, so mCommand, mIsClass and mIsArray are in effect during this call.
            base.ReadElement(element);

            // Closing after base.ReadElement means the request holds every parameter added while
            // this GET/POST element was read.
            if (isCommand)
            {
                switch (mCommand)
                {
                    case COMMAND.GET: CloseGETorPost(false); break;
                    case COMMAND.POST: CloseGETorPost(true); break;
                }

                // In JSON mode only the JSON state and mCommand are reset here.
                if (mIsJSON)
                {
                    mIsJSON = false;
                    mJsonData = null;
                    mCommand = COMMAND.NONE;
                }
                else
                {
                    // The parallel lists are emptied so the next GET/POST starts with no
                    // parameters; mJsonData is already null on this path.
                    mCurrentTypeArray.Clear();
                    mCurrentParamArray.Clear();
                    mCurrentDataArray.Clear();

                    mCommand = COMMAND.NONE;
                }
                isCommand = false;
            }

            if (isCLASS)
            {
                mIsClass = false;
            }

            if (isARRAY)
            {
                mIsArray = false;
            }

            // mIsHTTP was set by this call only, so a later HTTP element in the document can be
            // accepted.
            if (isHTTP)
            {
                mIsHTTP = false;
            }
		}

        // HTTP要素
        private void AnalyHTTP(XmlElement element)
        {
            // GetAttribute returns an empty string for a missing attribute, so a missing domain
            // falls back to GmDefine.HTTP_ENTRYPOINT.
            string work = element.GetAttribute("domain");
            if (!String.IsNullOrEmpty(work))
            {
                domain = StringAnalyze(work, ANALY_TYPE.STRING, work) as string;
            }
            else
            {
                domain = WelteNix.GmDefine.HTTP_ENTRYPOINT;
            }

            work = element.GetAttribute("url");
            mURL = StringAnalyze(work, ANALY_TYPE.STRING, work) as string;

            // Optional suffix appended to the expanded url; an empty result leaves mURL unchanged.
            work = element.GetAttribute("add");
            work = StringAnalyze(work, ANALY_TYPE.STRING, work) as string;
            if (!String.IsNullOrEmpty(work))
            {
                mURL += work;
            }

            work = element.GetAttribute("minTime");
            float? nowTime = 0.0f;
            // Each typed attribute goes to StringAnalyze together with a typed nullable holding
            // the initial value, and .Value reads the result.
            nowTime = StringAnalyze(work, ANALY_TYPE.FLOAT, nowTime) as float?;
            mMinTime = nowTime.Value;

            // retry 追加
            work = element.GetAttribute("retry");
            // "INFINITY" stores -1 instead of a count; any other text goes through StringAnalyze
            // as an int, with GmDefine.HTTP_RETRY_NUM as the value passed in.
            if (work.Equals("INFINITY"))
            {
                this.mRetryCount = -1;
            }
            else
            {
                int? retryCount = WelteNix.GmDefine.HTTP_RETRY_NUM;
                retryCount = StringAnalyze(work, ANALY_TYPE.INT, retryCount) as int?;
                mRetryCount = retryCount.Value;
            }

            work = element.GetAttribute("isGZip");
            bool? isGZipWork = false;
            isGZipWork = StringAnalyze(work, ANALY_TYPE.BOOL, isGZipWork) as bool?;
            this.mIsGZip = isGZipWork.Value;
        }

        private void AnalyGETorPOST(XmlElement element, bool isPost)
        {
            // json="true" makes this request build a JSON object body instead of query or form
            // parameters.
            string work = element.GetAttribute("json");
            bool? isJson = false;
            isJson = StringAnalyze(work, ANALY_TYPE.BOOL, isJson) as bool?;
            if (isJson.Value)
            {
                mJsonData = new JsonData();
                mJsonData.SetJsonType(JsonType.Object);
            }
            mIsJSON = isJson.Value;

            // Recognised values are user, master, ex and object; anything else, including a
            // missing attribute, keeps the current target, which CloseGETorPost resets to
            // USER_DATABASE after each request.
            work = element.GetAttribute("resultSaveTo");
            if (work.Equals("user"))
            {
                mSaveToType = GmHttpManager.RESULT_SAVETO_TYPE.USER_DATABASE;
            }
            else if (work.Equals("master"))
            {
                mSaveToType = GmHttpManager.RESULT_SAVETO_TYPE.MASTER_DATABASE;
            }
            else if (work.Equals("ex"))
            {
                mSaveToType = GmHttpManager.RESULT_SAVETO_TYPE.EX_DATABASE;
            }
            else if (work.Equals("object"))
            {
                mSaveToType = GmHttpManager.RESULT_SAVETO_TYPE.OBJECT;
            }
        }

        private void AnalyValue(XmlElement element, TYPE type)
        {
            string name = element.GetAttribute("name");
            // An empty src takes the next positional value from mParamList; otherwise src is
            // expanded by StringAnalyze into the declared type.
            string src = element.GetAttribute("src");

            name = StringAnalyze(name, ANALY_TYPE.STRING, name) as string;

            object paramObj = null;

            switch (type)
            {
                case TYPE.STRING:
                    {
                        string work = string.Empty;
                        if (String.IsNullOrEmpty(src))
                        {
                            // The as-casts yield null when the list entry has another type; for
                            // STRING that null becomes an empty string, while INT, FLOAT and BOOL
                            // keep a null nullable.
                            work = mParamList[mParamCount] as string;
                        }
                        else
                        {
                            work = StringAnalyze(src, ANALY_TYPE.STRING, src) as string;
                        }

                        if (work != null)
                        {
                            paramObj = work;
                        }
                        else
                        {
                            paramObj = string.Empty;
                        }
                    }
                    break;

                case TYPE.INT:
                    {
                        int? work = 0;
                        if (String.IsNullOrEmpty(src))
                        {
                            Debug.Log("mParamCount=" + mParamCount);
                            Debug.Log("this.mParamList.Count=" + mParamList.Count);
                            work = mParamList[mParamCount] as int?;
                        }
                        else
                        {
                            work = StringAnalyze(src, ANALY_TYPE.INT, work) as int?;
                        }

                        paramObj = work;
                    }
                    break;

                case TYPE.FLOAT:
                    {
                        float? work = 0.0f;
                        if (String.IsNullOrEmpty(src))
                        {
                            work = mParamList[mParamCount] as float?;
                        }
                        else
                        {
                            work = StringAnalyze(src, ANALY_TYPE.FLOAT, work) as float?;
                        }

                        paramObj = work;
                    }
                    break;

                case TYPE.BOOL:
                    {
                        bool? work = false;
                        if (String.IsNullOrEmpty(src))
                        {
                            work = mParamList[mParamCount] as bool?;
                        }
                        else
                        {
                            work = StringAnalyze(src, ANALY_TYPE.BOOL, work) as bool?;
                        }

                        paramObj = work;
                    }
                    break;
            }

            // In JSON mode the value is stored under name in the body object; otherwise each of
            // the three lists gets one entry at the same index.
            if (mIsJSON)
            {
                if (mJsonData == null)
                {
                    Debug.Log("mJsonData == null");
                }
                else
                {
                    IDictionary jsonDict = mJsonData;
                    jsonDict.Add(name, paramObj);
                }
            }
            else
            {
                mCurrentTypeArray.Add(type);
                mCurrentParamArray.Add(name);
                mCurrentDataArray.Add(paramObj);
            }
            // Advances even when the value came from src, so list positions follow the order of
            // the parameter elements.
            mParamCount++;
        }

        private void AnalyCLASS(XmlElement element)
        {
            // CLASS adds something only to JSON bodies; in other modes it adds nothing and leaves
            // the cursor unchanged.
            if (!mIsJSON)
            {
                return;
            }

            bool isTable = false;       // tableの設定有無
            string name = element.GetAttribute("name");
            string src = element.GetAttribute("src");

            GmSQLiteDatabase database = null;
            // A name starting with "##" marks a database-mapped class, and the text between "##"
            // and the first '.' (or the end) picks the database. Example: "##m.Item" gives "m",
            // the master database; an unrecognised prefix leaves database null, and
            // ClassToJsonData then adds nothing.
            if (!String.IsNullOrEmpty(name) && name.Length >= 2 && name[0] == '#' && name[1] == '#')
            {
                int pos = name.IndexOf('.');
                if (pos == -1)
                {
                    pos = name.Length;
                }
                string work = name.Substring(2, pos - 2);

                if(work.Equals("u") || work.Equals("user"))
                {
                    database = GmMain.GetUserDatabase();
                }
                else if(work.Equals("m") || work.Equals("master"))
                {
                    database = GmMain.GetMasterDatabase();
                }
                else if (work.Equals("e") || work.Equals("ex"))
                {
                    database = GmMain.GetExDatabase();
                }

                isTable = true;
            }

            // The whole name, prefix included, goes through StringAnalyze; the result is both the
            // JSON key and the mapping name looked up in the table definitions.
            name = StringAnalyze(name, ANALY_TYPE.STRING, name) as string;

            object paramObj = null;

            if (String.IsNullOrEmpty(src))
            {
                // Here src is expanded only as an object, without first being expanded as a string
                // as AnalyARRAY does.
                paramObj = mParamList[mParamCount];
            }
            else
            {
                paramObj = StringAnalyze(src, ANALY_TYPE.OBJ, paramObj);
            }

            // A null value returns before mParamCount is incremented, so the next parameter
            // element reads the same list position.
            if (paramObj == null)
            {
                return;
            }

            // Adds one key under name holding the object's fields; the cursor advances after this
            // call even if ClassToJsonData added nothing.
            ClassToJsonData(database, false, isTable, name, paramObj, mJsonData);
            mParamCount++;
        }

        private void AnalyARRAY(XmlElement element)
        {
            if (!mIsJSON)
            {
                return;
            }

            // ARRAY reads the "##" database prefix from the type attribute instead of from name;
            // type then names the table mapping used for class elements.
            bool isTable = false;       // tableの設定有無
            string name = element.GetAttribute("name");
            name = StringAnalyze(name, ANALY_TYPE.STRING, name) as string;
            string src = element.GetAttribute("src");
            src = StringAnalyze(src, ANALY_TYPE.STRING, src) as string;
            string type = element.GetAttribute("type");
            GmSQLiteDatabase database = null;
            if (!String.IsNullOrEmpty(type) && type.Length >= 2 && type[0] == '#' && type[1] == '#')
            {
                int pos = type.IndexOf('.');
                if (pos == -1)
                {
                    pos = type.Length;
                }
                string work = type.Substring(2, pos - 2);

                if (work.Equals("u") || work.Equals("user"))
                {
                    database = GmMain.GetUserDatabase();
                }
                else if (work.Equals("m") || work.Equals("master"))
                {
                    database = GmMain.GetMasterDatabase();
                }
                else if (work.Equals("e") || work.Equals("ex"))
                {
                    database = GmMain.GetExDatabase();
                }

                isTable = true;
            }

            type = StringAnalyze(type, ANALY_TYPE.STRING, type) as string;

            object paramObj = null;

            if (String.IsNullOrEmpty(src))
            {
                paramObj = mParamList[mParamCount];
            }
            else
            {
                paramObj = StringAnalyze(src, ANALY_TYPE.OBJ, paramObj);
            }

            if (paramObj == null)
            {
                return;
            }

            Type tmpType = paramObj.GetType();
            // Non-array values are dropped without adding a key or advancing the cursor.
            if ((tmpType == null) || !tmpType.IsArray)
            {
                return;
            }

            JsonData workData = new JsonData();
            workData.SetJsonType(JsonType.Array);

            // Arrays of reference types are handled as object[] through array covariance. An
            // int[] is sent as numbers, and any other array as strings.
            object[] workArray = paramObj as object[];
            if (workArray == null)
            {
                int[] intWorkArray = paramObj as int[];
                if (intWorkArray == null)
                {
                    // Arrays of other value types, such as float[], are sent as Convert.ToString
                    // text; the int loop below then runs zero times because intWorkArray is null.
                    foreach (object val in (Array)paramObj)
                    {
                        workData.Add(Convert.ToString(val));
                    }
                }

                int i;
                int max = (intWorkArray != null) ? intWorkArray.Length : 0;
                for (i = 0; i < max; i++)
                {
                    workData.Add(intWorkArray[i]);
                }
            }
            else
            {
                int i;
                int max = workArray.Length;
                for (i = 0; i < max; i++)
                {
                    // For each element, strings go in as they are, boxed value types as ToString
                    // text, and other objects as a JSON object built by ClassToJsonData and
                    // appended to the array.
                    string strWork = workArray[i] as string;
                    if (strWork == null)
                    {
                        if (workArray[i].GetType().IsValueType)
                        {
                            workData.Add(workArray[i].ToString());
                        }
                        else
                        {
                            ClassToJsonData(database, true, isTable, type, workArray[i], workData);
                        }
                    }
                    else
                    {
                        workData.Add(strWork);
                    }
                }
            }
            // The finished array is stored under name in the request body.
            IDictionary jsonDict = mJsonData;
            jsonDict.Add(name, workData);

            mParamCount++;
        }

        //===============================================================================
        // LoadWWWXML要素
        //===============================================================================
        private void AnalyLoadWWWXML(XmlElement element)
        {
            string src = element.GetAttribute("src");
            string url = element.GetAttribute("url");

            src = StringAnalyze(src, ANALY_TYPE.STRING, src) as string;
            url = StringAnalyze(url, ANALY_TYPE.STRING, url) as string;

            // The child loader gets this loader's callback object, group, domain and current
            // cursor, so its positional reads continue from this document's position; this
            // loader's own cursor is not advanced by the child.
            GmXMLWWW loader = new GmXMLWWW();
            loader.LoadFile(src, url, gParamObject, gGroupID, this.domain, this.mParamCount);

            // The wait runs as a coroutine on GmMain.gGmMain, and ReadElement returns without
            // waiting for the child.
            GmMain.gGmMain.StartCoroutine(InnerLoadWaitWWWXML(src, loader));
        }

        /// <summary>
        /// Polls once per frame until the child reports isError or isLoad, then logs according to
        /// whether returnObject was set; nothing is handed back to this loader.
        /// </summary>
        private IEnumerator InnerLoadWaitWWWXML(string src, GmXMLWWW loader)
        {
            while (true)
            {
                if (loader.isError)
                {
                    break;
                }
                else if (loader.isLoad)
                {
                    break;
                }
                yield return 0;
            }

            if (loader.returnObject != null)
            {
                Debug.Log("LoadWWWXML[" + src + "]を読み込みました。");
            }
            else
            {
                Debug.Log("LoadWWWXML[" + src + "]を読み込みませんでした。");
            }

            yield break;
        }

        #region POST処理
        private void CloseGETorPost(bool isPost)
        {
            // The request address is domain followed by mURL; when both are empty no request is
            // sent and the save target is not reset.
            string fName = domain + this.mURL;
            if (fName == null || fName.Length == 0)
            {
                return;
            }

            if (mIsJSON)
            {
                // JSON requests are enqueued with no query string or form, and the minimum time is
                // forced to 0 before and after the enqueue.
                if (this.mJsonData != null)
                {
                    this.mMinTime = 0.0f;
                    GmMain.GetHttpManager().Enqueue((isPost ? GmHttpManager.HTTP_TYPE.POST : GmHttpManager.HTTP_TYPE.GET), fName, null, null, this.mSaveToType, this.gParamObject, this.mJsonData, this.mMinTime, this.mRetryCount, this.mIsGZip);
                    this.mMinTime = 0.0f;
                }
            }
            else
            {
                string urlParam = null;
                WWWForm param = null;

                int max = this.mCurrentTypeArray.Count;
                // GET builds a query string of name=value pairs joined by '&', while POST fills a
                // WWWForm instead. Example: a="x" and b=3 give "a=x&b=3".
                if (!isPost)
                {
                    urlParam = string.Empty;
                }
                else
                {
                    param = new WWWForm();
                }

                for (int i = 0; i < max; i++)
                {
                    // GETもPOSTもパラメータ名を取得する

                    string tmpParam = string.Empty;
                    string name = string.Empty;
                    TYPE type = (TYPE)mCurrentTypeArray[i];

                    tmpParam = this.mCurrentParamArray[i] as string;
                    if (!isPost)
                    {
                        urlParam += (tmpParam != null ? tmpParam : string.Empty);
                        urlParam += "=";
                    }
                    else
                    {
                        name = tmpParam;
                    }

                    switch (type)
                    {
                        case TYPE.STRING:
                            tmpParam = this.mCurrentDataArray[i] as string;
                            // A STRING whose stored value is not a string is logged; for GET it
                            // leaves "name=" with no value.
                            if (tmpParam == null)
                            {
                                Debug.Log("ＷＷＷパラメータ[" + name + "]は型が一致しません");
                            }
                            else
                            {
                                if (!isPost)
                                {
                                    urlParam += (tmpParam != null ? tmpParam : string.Empty);
                                }
                                else
                                {
                                    param.AddField(name, tmpParam);
                                }
                            }
                            break;

                        case TYPE.INT:
                            {
                                // ToString on a null nullable gives an empty string, so a missing
                                // value produces "name=" or an empty form field.
                                int? val = this.mCurrentDataArray[i] as int?;
                                if (!isPost)
                                {
                                    urlParam += val.ToString();
                                }
                                else
                                {
                                    param.AddField(name, val.ToString());
                                }
                            }
                            break;

                        case TYPE.FLOAT:
                            {
                                float? val = this.mCurrentDataArray[i] as float?;
                                if (!isPost)
                                {
                                    urlParam += val.ToString();
                                }
                                else
                                {
                                    param.AddField(name, val.ToString());
                                }
                            }
                            break;

                        case TYPE.BOOL:
                            {
                                bool? val = this.mCurrentDataArray[i] as bool?;
                                if (!isPost)
                                {
                                    urlParam += val.ToString();
                                }
                                else
                                {
                                    param.AddField(name, val.ToString());
                                }
                            }
                            break;
                    }
                    // '&' goes only between pairs, never after the last one.
                    if (!isPost && i < max - 1)
                    {
                        urlParam += "&";
                    }
                }

                // Let's enqueue http request
                GmMain.GetHttpManager().Enqueue((isPost ? GmHttpManager.HTTP_TYPE.POST : GmHttpManager.HTTP_TYPE.GET), fName, urlParam, param, this.mSaveToType, this.gParamObject, this.mJsonData, this.mMinTime, this.mRetryCount, this.mIsGZip);
                // Because of this reset, only the first request enqueued inside an HTTP element
                // carries its minTime; later GET/POST elements in the same HTTP element send 0.
                this.mMinTime = 0.0f;
            }

            // Each request goes back to the user database unless its own GET/POST sets
            // resultSaveTo.
            this.mSaveToType = GmHttpManager.RESULT_SAVETO_TYPE.USER_DATABASE;
        }
        #endregion

        #region JSON分解
        /// <summary>
        /// Turns obj's instance fields into a JSON object; isTable maps field names to column names
        /// through the table definition for name, and isArray chooses between appending to jsonData
        /// and adding under name.
        /// </summary>
        private void ClassToJsonData(GmSQLiteDatabase _database, bool isArray, bool isTable, string name, object obj,JsonData jsonData)
        {
            // Value-type objects are skipped; only class instances are converted.
            Type TargetType = obj.GetType();
            if ((TargetType == null) ||
                !TargetType.IsClass)
            {
                return;
            }

            GmSQLiteDatabase database = null;
            // A table-mapped conversion needs both a database and a definition for name; if either
            // is missing the method returns and nothing is added.
            if (isTable)
            {
                database = _database;
                if (database == null)
                {
                    return;
                }
            }

            GmSQLiteDatabase.TableDefine tableDefine = null;
            if (isTable)
            {
                tableDefine = database.GetTableDefineFromMappingName(name);
                if (tableDefine == null)
                {
                    return;
                }
            }

            // インスタンスのFieldを取得する
            System.Reflection.FieldInfo[] finfo = TargetType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField);
            // A class with no instance fields adds nothing, not even an empty object.
            if (finfo.Length == 0)
            {
                return;
            }

            JsonData workData = new JsonData();
            workData.SetJsonType(JsonType.Object);
            IDictionary workIDict = workData;

            int max = finfo.Length;
            for (int i = 0; i < max; ++i)
            {
                object fieldObj = null;
                Type fieldTyp = finfo[i].GetType();
                if (fieldTyp == null)
                {
                    continue;
                }
                // Fields holding null are left out of the object rather than written as JSON null.
                fieldObj = finfo[i].GetValue(obj);
                if (fieldObj == null)
                {
                    continue;
                }

                if (tableDefine != null)
                {
                    // With a table, each field is keyed by its mapped column name; fields with no
                    // mapping are logged and left out.
                    string workName = tableDefine.GetMappingName(finfo[i].Name);
                    if (String.IsNullOrEmpty(workName))
                    {
                        Debug.Log("フィール名[" + finfo[i].Name + "]はテーブル[" + tableDefine.name + "]のカラムとして存在しません");
                        continue;
                    }
                    else
                    {
                        workIDict.Add(workName, fieldObj);
                    }
                }
                else
                {
                    workIDict.Add(finfo[i].Name, fieldObj);
                }
            }

            // Inside an array the object is appended; otherwise it becomes the value of key name.
            if (isArray)
            {
                jsonData.Add(workData);
            }
            else
            {
                IDictionary dictionary = jsonData;
                dictionary.Add(name, workData);
            }
        }
        #endregion
    }
}
