/*
 * Runs a screen where the player claims bonus cores from a present server in three ways: a
 * friend's referral ID, a typed bonus code, or an ID from another app in the series. Each request
 * runs as a WWW coroutine that waits up to 30 seconds. The coroutine parses the key=value reply
 * into mGetParam and then either starts the next request in the chain or calls onFinishCallback or
 * onFinishCallbackForOtherApp. mCurrentStatus records the active step and the m*Flag fields record
 * its outcome; the callbacks read both to choose a popup or to call sendSetCore. The result of
 * sendSetCore comes back through OnWWWSuccess or OnWWWFailure, keyed by the step number. OnInit
 * first gets or creates an access token kept in PlayerPrefs, then checks for a pending referral
 * reward.
 */
using System;
using System.Text;
using UnityEngine;
using WelteNix;
using User;
using System.Collections;
using System.Collections.Generic;

namespace GameScene
{
    /** フレンドプレゼント */
    public class SceneFriendPresent : Scene
    {
        /// <summary>
        /// Steps of the present-server exchange. sendSetCore passes a step's int value as funcNo,
        /// and OnWWWSuccess and OnWWWFailure compare against the literals 4, 5, 7 and 8. By the
        /// explicit numbering those are CONNECT_GET_PRESENT, CONNECT_GET_PRESENT_INIT,
        /// CONNECT_GET_BONUS and CONNECT_OTHER_APP, so these positions must stay in step with those
        /// literals.
        /// </summary>
        private enum CONNECT_PARAM
        {
            /// <summary>
            /// Idle value. onFinishCallback returns at once while the status is this, so a second
            /// finish call after a reset does nothing.
            /// </summary>
            NOT_CONNECT=-1,
            CONNECT_USER_ID = 0,
            CONNECT_CHECK,
            CONNECT_SPECIAL,
            CONNECT_FRIEND,
            CONNECT_GET_PRESENT,
            CONNECT_GET_PRESENT_INIT,
            CONNECT_BONUS,
            CONNECT_GET_BONUS,
            CONNECT_OTHER_APP,
        }

        private const string CONNECT_URL = "http://present-server.example/app/index.php";

        /// <summary>
        /// Friend code built in OnTapSearchButton as the app code plus the parsed number; sent as
        /// friends_code in both friend requests.
        /// </summary>
        private string mFriendId = string.Empty;
        /// <summary>
        /// Bonus code as typed; only its length is checked before it is sent as inp_code.
        /// </summary>
        private string mBonusId = string.Empty;
        /// <summary>
        /// Other-app ID as typed. It is never sent to the server; onFinishCallbackForOtherApp
        /// checks it locally against the list in the reply.
        /// </summary>
        private string mInstalledAppId = string.Empty;
        private string mSpecialId = string.Empty;
        
        private GmObjEditText m_toUserID;
        private GmObjEditText m_bonusID;
        private GmObjEditText m_installedAppID;
        
        /// <summary>
        /// Set in OnInit only when the user ID text has at least 9 characters; OnTapCopyButton
        /// passes whatever value it holds.
        /// </summary>
        private string copyText;

        /// <summary>
        /// Read from PlayerPrefs key present_token_id, or taken from the create_user reply and
        /// saved there. It is sent with every later request.
        /// </summary>
        private string m_accessToken;
        /// <summary>
        /// First three characters of mInstalledAppId. It is checked against IntroduceMan before a
        /// claim and recorded there after a successful claim (wwwNo 8).
        /// </summary>
        private string mInstalledAppIdPrefix = string.Empty;
		
		/// <summary>
		/// Last parsed reply. Each coroutine overwrites it, and the chained requests copy
		/// present_code, item_no and item_cnt out of it.
		/// </summary>
		private Hashtable mGetParam;
        private string mTypeName = string.Empty;
        private string mItemName = string.Empty;

        /// <summary>
        /// Outcome flags for the current step. Only ResetCurrentStatus clears them, and
        /// onFinishCallback reads them to pick a message.
        /// </summary>
        private bool mErrorFlag;
        private bool mPresentFlag;
        private bool mAlreadyFlag;
        private bool mNotFoundFlag;
       
        private bool mSpErrorFlag;
        private bool mSpSuccessFlag;

        /// <summary>
        /// Core count taken from item_cnt or count. It is passed to sendSetCore and shown in the
        /// success popup, and OnWWWFailure reuses it for resends.
        /// </summary>
        private int mGetNum;
        private int mSpGetCoinNum;
        private int mSpGetMagicNum;

        /// <summary>
        /// Comma-separated app-prefix list and bundle IDs from the other_install_present reply,
        /// both passed to AdBannerObserver.IsOtherAppId.
        /// </summary>
        private string mBundleIdList;
        private string mAppList;

        /// <summary>
        /// Step whose reply is pending. Each caller sets it just before starting a coroutine, so a
        /// finish callback from that coroutine sees the right step.
        /// </summary>
        private CONNECT_PARAM mCurrentStatus = CONNECT_PARAM.NOT_CONNECT;
		
        public SceneFriendPresent(string name, int groupID)
		: base(name, groupID)
		{
        }

        /// <summary>
        /// Starts the token and reward chain. With no stored token it sends create_user, and PostId
        /// chains the reward check after the reply. With a token it sends remuneration_check
        /// directly, but only while IntroduceMan still allows more introduce presents.
        /// </summary>
        private void prepareGetPresent()
        {
            WWWForm wwwForm = new WWWForm();
            m_accessToken = PlayerPrefs.GetString("present_token_id", string.Empty);
            // Clears earlier flags and sets NOT_CONNECT before a branch sets the new step.
            ResetCurrentStatus();

            if (string.IsNullOrEmpty(m_accessToken))
            {
                wwwForm.AddField("proc", "create_user");
                wwwForm.AddField("app_code", "PZB");
                wwwForm.AddField("pw"      , "YOUR_PASSWORD");
                wwwForm.AddField("user_id" , WelteNix.GmDefine.USER_CUSTOM_ID);
                
                Debug.LogError("CONNECT_PARAM.CONNECT_USER_ID: called");
                
                mCurrentStatus = CONNECT_PARAM.CONNECT_USER_ID;
                GmMain.gGmMain.StartCoroutine(PostId(CONNECT_URL, wwwForm, CONNECT_PARAM.CONNECT_USER_ID));
            }
            else
            {
                if (!IntroduceMan.DefaultManager().canAddIntroducePresentCount())
                {
                    // Returns before NowWWWOpen, so no wait state is opened and no coroutine runs.
                    return;
                }

                wwwForm.AddField("proc", "remuneration_check");
                wwwForm.AddField("app_code", "PZB");
                wwwForm.AddField("access_token",  m_accessToken);
                wwwForm.AddField("pw", "YOUR_PASSWORD");

                Debug.LogError("proc" + "remuneration_check" + "app_code" + "PZB");
                
                mCurrentStatus = CONNECT_PARAM.CONNECT_CHECK;
                GmMain.gGmMain.StartCoroutine(PostId(CONNECT_URL, wwwForm, CONNECT_PARAM.CONNECT_CHECK));
            }
            
            // Opens the wait state. The finish callbacks close it with NowWWWClose and turn touch
            // back on.
            GmMain.GetSceneManager().NowWWWOpen();
        }

        /// <summary>
        /// Two-step bonus-code flow. The CONNECT_BONUS reply to inp_check_present_code supplies
        /// present_code, item_no and item_cnt, which are echoed into an update_present request.
        /// That request's CONNECT_GET_BONUS reply sets mPresentFlag and mGetNum. The param
        /// argument, not mCurrentStatus, selects the branch.
        /// </summary>
        IEnumerator PostIdForBonus(string url, WWWForm wwwForm, CONNECT_PARAM param)
        {
            WWW www = null;

            if (wwwForm != null)
            {
                www = new WWW(url, wwwForm);
            }
            else
            {
                www = new WWW(url);
            }

            // Waits for the timeout coroutine. If 30 seconds pass, that coroutine has already set
            // mErrorFlag and called onFinishCallback, and the checks below still run on www
            // afterwards.
            yield return GmMain.gGmMain.StartCoroutine(ResponceCheckForTimeOutWWW(www,30f));
            if (www.error == null)
            {
                if (www.text != null)
                {
                    mGetParam = GetParam(www.text);
                    Debug.Log("GetParam: " + www.text);

                    string status = mGetParam["status"] as string;

                    WWWForm newForm = new WWWForm();

                    if (status.Equals("OK"))
                    {
                        switch (param)
                        {
                            case CONNECT_PARAM.CONNECT_BONUS:
                                Debug.LogError("CONNECT_PARAM.CONNECT_BONUS:OK");
                                newForm.AddField("proc", "update_present");
                                newForm.AddField("app_code", "PZB");
                                newForm.AddField("access_token", m_accessToken);
                                newForm.AddField("pw"          , "YOUR_PASSWORD");
                                newForm.AddField("present_code", mGetParam["present_code"] as string);
                                newForm.AddField("item_no"     , mGetParam["item_no"] as string);
                                newForm.AddField("item_cnt"    , mGetParam["item_cnt"] as string);
                                Debug.Log("CONNECT_PARAM.CONNECT_BONUS result:" + mGetParam["present_code"] + " : " + mGetParam["item_no"] + " : " + mGetParam["item_cnt"]);
                                // Status is changed before the chained coroutine starts, so
                                // onFinishCallback takes its CONNECT_GET_BONUS branch when that
                                // reply arrives.
                                mCurrentStatus = CONNECT_PARAM.CONNECT_GET_BONUS;
                                GmMain.gGmMain.StartCoroutine(PostIdForBonus(CONNECT_URL, newForm, CONNECT_PARAM.CONNECT_GET_BONUS));
                                break;
                            case CONNECT_PARAM.CONNECT_GET_BONUS:
                                mPresentFlag = true;
                                mTypeName    = mGetParam["item_no"] as string;
                                // int.Parse throws if item_cnt is missing or not an integer, and
                                // onFinishCallback is then not reached.
                                mGetNum      = int.Parse(mGetParam["item_cnt"] as string);
                                onFinishCallback();
                                break;
                            default:
                                break;
                        }
                    }
                    else if (status.Equals("NG"))
                    {
                        string itemStatus = mGetParam["status"] as string;

                        if (itemStatus == null && itemStatus.Equals("NG"))
                        {
                            Debug.LogError("CONNECT_BONUS mAlreadyFlag");
                            mAlreadyFlag = true;                        	
                        }
                        else
                        {
                            // A reply whose status is NG ends here with mNotFoundFlag set. Under
                            // CONNECT_BONUS, onFinishCallback then shows the "ID does not exist"
                            // message.
                            mNotFoundFlag = true;
                        }
                        
                        onFinishCallback();
                    }
                }
                else
                {
                    mErrorFlag = true;
                	Debug.LogError("CONNECT_BONUS mErrorFlag 2");
        
                }
            }
            else
            {
                mErrorFlag = true;
                Debug.LogError("CONNECT_BONUS mErrorFlag");
                onFinishCallback();
            }
        }

        /// <summary>
        /// Handles the token, check, friend and present steps. Chained steps start new PostId
        /// coroutines from inside this one. The reply's status and friends_status together choose
        /// among success, not found and already used.
        /// </summary>
        IEnumerator PostId(string url, WWWForm wwwForm, CONNECT_PARAM param)
        {
            WWW www = null;

            if (wwwForm != null)
            {
                www = new WWW(url, wwwForm);
            }
            else
            {
                www = new WWW(url);
            }

            yield return GmMain.gGmMain.StartCoroutine(ResponceCheckForTimeOutWWW(www, 30f));

            if (www.error == null)
            {
                if (www.text != null)
                {
                    // Replies for CONNECT_SPECIAL are not parsed, so nothing below runs for that
                    // step.
                    if (param == CONNECT_PARAM.CONNECT_SPECIAL)
                    {
                    }
                    else
                    {
                        mGetParam = GetParam(www.text);
                        Debug.Log("GetParam: " + www.text);

                        string status = mGetParam["status"] as string;
                        // A missing friends_status is treated as NG. A reply of status=NG alone
                        // therefore takes the not-found branch rather than the already-used one.
                        string friendStatus = mGetParam.ContainsKey("friends_status") ? mGetParam["friends_status"] as string : "NG";
                        WWWForm newForm = new WWWForm();

                        if (status.Equals("OK"))
                        {
                            Debug.LogError("PostId OK:"+mCurrentStatus);
                            switch (param)
                            {
                                case CONNECT_PARAM.CONNECT_USER_ID:
                                    Debug.LogError("CONNECT_PARAM.CONNECT_USER_ID:");
                                    // The new token is saved before the reward check, so later
                                    // sessions skip create_user.
                                    m_accessToken = mGetParam["access_token"] as string;
                                    PlayerPrefs.SetString( "present_token_id", m_accessToken );

                                    if (!IntroduceMan.DefaultManager().canAddIntroducePresentCount())
                                    {
                                        // onFinishCallback runs with mCurrentStatus still
                                        // CONNECT_USER_ID, which is its branch that opens the
                                        // communication-error popup.
                                        onFinishCallback();
                                        break;
                                    }
                                    wwwForm.AddField("proc", "remuneration_check");
                                    wwwForm.AddField("app_code", "PZB");
                                    wwwForm.AddField("access_token", m_accessToken);
                                    wwwForm.AddField("pw"          , "YOUR_PASSWORD");

                                    Debug.LogError("proc" + "remuneration_check" + "app_code" + "PZB");
                                    
                                    mCurrentStatus = CONNECT_PARAM.CONNECT_CHECK;
                                    GmMain.gGmMain.StartCoroutine(PostId(CONNECT_URL, wwwForm, CONNECT_PARAM.CONNECT_CHECK));
                                    break;
                                case CONNECT_PARAM.CONNECT_CHECK:
                                    Debug.LogError("CONNECT_PARAM.CONNECT_CHECK:");
                                    newForm.AddField("proc", "update_present");
                                    newForm.AddField("app_code", "PZB");
                                    newForm.AddField("access_token", m_accessToken);
                                    newForm.AddField("pw"          , "YOUR_PASSWORD");
                                    newForm.AddField("present_code", mGetParam["present_code"] as string);
                                    newForm.AddField("item_no"     , mGetParam["item_no"] as string);
                                    newForm.AddField("item_cnt"    , mGetParam["item_cnt"] as string);
                                    Debug.Log("CONNECT_PARAM.CONNECT_CHECK result:<" + mGetParam["present_code"] + ">:<" + mGetParam["item_no"] + ">:<" + mGetParam["item_cnt"] + ">");
                                    // The check success becomes a GET_PRESENT_INIT claim.
                                    // onFinishCallback then calls sendSetCore with 5, and
                                    // OnWWWSuccess handles that in its final else branch, which
                                    // adds an introduce present count.
                                    mCurrentStatus = CONNECT_PARAM.CONNECT_GET_PRESENT_INIT;
                                    GmMain.gGmMain.StartCoroutine(PostId(CONNECT_URL, newForm, CONNECT_PARAM.CONNECT_GET_PRESENT_INIT));
                                    break;
                                case CONNECT_PARAM.CONNECT_SPECIAL:
                                    Debug.LogError("CONNECT_PARAM.CONNECT_SPECIAL:");
                                    onFinishCallback();
                                    break;
                                case CONNECT_PARAM.CONNECT_FRIEND:
                                    Debug.LogError("CONNECT_PARAM.CONNECT_FRIEND:");
                                    if (friendStatus.Equals("OK"))
                                    {
                                        Debug.LogError("CONNECT_PARAM.CONNECT_FRIEND:OK");
                                        newForm.AddField("proc", "update_present");
                                        newForm.AddField("app_code", "PZB");
                                        newForm.AddField("access_token", m_accessToken);
                                        newForm.AddField("friends_code", mFriendId);
                                        newForm.AddField("pw"          , "YOUR_PASSWORD");
                                        newForm.AddField("present_code", mGetParam["present_code"] as string);
                                        newForm.AddField("item_no"     , mGetParam["item_no"] as string);
                                        newForm.AddField("item_cnt"    , mGetParam["item_cnt"] as string);
                                        Debug.Log("CONNECT_PARAM.CONNECT_FRIEND result:" + mGetParam["present_code"] + " : " + mGetParam["item_no"] + " : " + mGetParam["item_cnt"]);
                                        // Friend claim step. Its success goes to sendSetCore with
                                        // 4, which OnWWWSuccess counts as a friend present and
                                        // then clears the friend ID field.
                                        mCurrentStatus = CONNECT_PARAM.CONNECT_GET_PRESENT;
                                        GmMain.gGmMain.StartCoroutine(PostId(CONNECT_URL, newForm, CONNECT_PARAM.CONNECT_GET_PRESENT));
                                    } else {
                                        onFinishCallback();
                                        Debug.LogError("CONNECT_PARAM.CONNECT_FRIEND:NG");
                                    }
                                    break;
                                case CONNECT_PARAM.CONNECT_GET_PRESENT:
                                case CONNECT_PARAM.CONNECT_GET_PRESENT_INIT:
                                    Debug.LogError("PRESENT:OK:"+mCurrentStatus);
                                    mPresentFlag = true;
                                    mTypeName    = mGetParam["item_no"] as string;
                                    mGetNum      = int.Parse(mGetParam["item_cnt"] as string);
                                    onFinishCallback();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (status.Equals("NG") && friendStatus.Equals("NG"))
                        {
                            Debug.LogError("PostId NG:" + mCurrentStatus);
                            // A NG reply to the reward check or its claim leaves mNotFoundFlag
                            // unset. onFinishCallback shows nothing for CONNECT_CHECK and returns
                            // quietly for CONNECT_GET_PRESENT_INIT, so "no pending reward" is
                            // silent.
                            if (param != CONNECT_PARAM.CONNECT_GET_PRESENT_INIT && param != CONNECT_PARAM.CONNECT_CHECK)
                            {
                                mNotFoundFlag = true;
                            }
                            onFinishCallback();
                        }
                        else if (status.Equals("NG") && friendStatus.Equals("OK"))
                        {
                            Debug.LogError("PostId mAlreadyFlag:" + mCurrentStatus);
                            mAlreadyFlag = true;
                            onFinishCallback();
                        }
                    }
                }
                else
                {
                    mErrorFlag = true;
                    Debug.LogError("PostId Error 1:" + mCurrentStatus);
                }
            }
            else
            {
                mErrorFlag = true;
                Debug.LogError("PostId WWW Error:" + www.error);
                onFinishCallback();
            }
        }

        /// <summary>
        /// Other-app flow with a single request. A successful reply supplies the valid app-prefix
        /// list, bundle IDs, item name and core count, and onFinishCallbackForOtherApp then checks
        /// the typed ID against them.
        /// </summary>
        IEnumerator PostIdForOtherApp(string url, WWWForm wwwForm, CONNECT_PARAM param)
        {
            WWW www = null;

            if (wwwForm != null)
            {
                www = new WWW(url, wwwForm);
            }
            else
            {
                www = new WWW(url);
            }

            yield return GmMain.gGmMain.StartCoroutine(ResponceCheckForTimeOutWWW(www, 30f));
            if (www.error == null)
            {
                if (www.text != null)
                {
                    mGetParam = GetParam(www.text);
                    Debug.Log("GetParam: " + www.text);

                    string status = mGetParam["status"] as string;

                    WWWForm newForm = new WWWForm();

                    if (status.Equals("OK"))
                    {
                        mAppList       = mGetParam["list"] as string;
                        mBundleIdList  = mGetParam["android_bundle_ids"] as string;
                        mTypeName      = mGetParam["item"] as string;
                        mGetNum        = int.Parse(mGetParam["count"] as string);
                        onFinishCallbackForOtherApp();                        
                    }
                    else if (status.Equals("NG"))
                    {
                        // Finishes with status CONNECT_OTHER_APP, whose onFinishCallback branch
                        // shows the communication-error popup.
                        mErrorFlag = true;
                        onFinishCallback();
                    }

                }
                else
                {
                    mErrorFlag = true;
                    Debug.LogError("CONNECT_BONUS mErrorFlag 2");

                }
            }
            else
            {
                mErrorFlag = true;
                Debug.LogError("CONNECT_BONUS mErrorFlag");
                onFinishCallback();
            }
        }

        /// <summary>
        /// Returns to idle and clears the four outcome flags. mGetNum, mTypeName and mGetParam keep
        /// their values. Each request handler calls this before it sets a new step.
        /// </summary>
        private void ResetCurrentStatus()
        {
            mNotFoundFlag = false;
            mAlreadyFlag = false;
            mErrorFlag = false;
            mPresentFlag = false;
            mCurrentStatus = CONNECT_PARAM.NOT_CONNECT;
        }

        /// <summary>
        /// Polls once per frame and compares Time.time with the start time, so the limit counts
        /// scaled time and does not advance while timeScale is 0. On expiry it sets mErrorFlag,
        /// calls onFinishCallback and stops waiting even though the download is unfinished.
        /// </summary>
        IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
        {
            float requestTime = Time.time;

            while (!www.isDone)
            {
                if (Time.time - requestTime < timeout)
                {
                    yield return null;
                } else 
                {
                    mErrorFlag = true;
                    onFinishCallback();
                    break;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Parses a reply of key=value lines. Spaces are removed, then the text is split on CR, LF
        /// and '='; even tokens are keys and odd tokens are their values. For example, "status =
        /// OK\nitem_cnt=3" becomes tokens status, OK, item_cnt, 3, which gives {status: OK,
        /// item_cnt: 3}.
        /// </summary>
        private Hashtable GetParam(string text)
        {
            string succeedText = text.Replace(" ", string.Empty);
            // A CRLF line end yields an empty token between CR and LF, which shifts the pairing.
            // For example, "a=1\r\nb=2" gives tokens a, 1, "", b, 2, so the table becomes a→1 and
            // ""→b.
            string[] textSplit = succeedText.Split(new char[] { '\r', '\n', '=' });

            List<string> tmpList = new List<string>();
            Hashtable hashTable = new Hashtable();
            for (int i = 0; i < textSplit.Length; i++)
            {
                if (i % 2 == 0)
                {
                    tmpList.Add(textSplit[i]);
                }
                else {
                    // Hashtable.Add throws if a key repeats in the reply.
                    hashTable.Add(textSplit[i - 1], textSplit[i]);
                }
            }
            return hashTable;
        }

        /// <summary>
        /// Takes the three-character app prefix; "ABC12345" gives "ABC". IDs shorter than 3
        /// characters give an empty string, which no list entry is expected to match.
        /// </summary>
        public string getAppId(string fullId)
        {
            if (fullId.Length < 3)
            {
                return string.Empty;
            }
            return fullId.Substring(0, 3);
        }

        /// <summary>
        /// Exact, case-sensitive comparison against each list entry; an empty list gives false.
        /// </summary>
        public bool IsAppId(string appId, string[] appList)
        {
            foreach (string i in appList)
            {
                if (appId.Equals(i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks a typed other-app ID in order: it must not be the player's own numeric ID, its
        /// prefix must be in the server list, that prefix must not be registered in IntroduceMan
        /// yet, and AdBannerObserver.IsOtherAppId must return 0. Each rejection resets the state
        /// and shows a popup. Other return values from IsOtherAppId fall through without a popup or
        /// reset.
        /// </summary>
        public void onFinishCallbackForOtherApp()
        {
            GmMain.GetSceneManager().NowWWWClose();
            GmMain.GetBaseLayout().touchEnable = true;

            // Compared against the bare number, without the app-code prefix that OnInit registers
            // with AdBannerObserver.
            string myId = string.Empty + GmDefine.USER_CUSTOM_ID;
            Debug.Log("myID:" + myId + ":" + mInstalledAppId);
            if (mInstalledAppId.Equals(myId))
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "他の「エヴァアーケードシリーズ』の\nIDを入力してください", string.Empty);
                ResetCurrentStatus();
                return;
            }

            string[] mAppListArray = mAppList.Split(new char[] { ',' });
            mInstalledAppIdPrefix = getAppId(mInstalledAppId);
            bool isAppIdResult = IsAppId(mInstalledAppIdPrefix, mAppListArray);
            if (!isAppIdResult)
            {
                ResetCurrentStatus();
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "IDが間違っているか、存在しないIDです", string.Empty);
                return;
            }

            bool isRegisteredOtherYet = IntroduceMan.DefaultManager().isRegisteredOtherAppId(mInstalledAppIdPrefix);
            if (isRegisteredOtherYet)
            {
                ResetCurrentStatus();
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "このゲームのIDは既に入力されています", string.Empty);
                return;
            }

            int isOtherAppIdResult = AdBannerObserver.IsOtherAppId(mInstalledAppId, mAppList, mBundleIdList);
            if (isOtherAppIdResult == 0)
            {
                // mCurrentStatus is still CONNECT_OTHER_APP here, so funcNo is 8. OnWWWSuccess
                // then records the prefix as used.
                sendSetCore( (int)mCurrentStatus, mGetNum);
            }
            else if (isOtherAppIdResult == 1)
            {
                ResetCurrentStatus();
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "IDが間違っているか、存在しないIDです", string.Empty);
                return;
            }
        }

        /// <summary>
        /// Shared finish handler for all PostId and PostIdForBonus steps. It closes the wait state,
        /// then picks a popup from mCurrentStatus and the outcome flags. Branches that grant cores
        /// call sendSetCore and return without resetting, so the step survives until OnWWWSuccess
        /// resets it. Every other branch falls through to ResetCurrentStatus.
        /// </summary>
        public void onFinishCallback()
        {
            // The guard means that after one finish call has reset the state, a later call from a
            // timed-out request does nothing.
            if (mCurrentStatus == CONNECT_PARAM.NOT_CONNECT) { return;}
            GmMain.GetSceneManager().NowWWWClose();
            GmMain.GetBaseLayout().touchEnable = true;
            Debug.Log(
                "onFinishCallback:" +       mCurrentStatus + 
                " mPresentFlag:" +          mPresentFlag + 
                " mNotFoundFlag:" +         mNotFoundFlag +
                " mAlreadyFlag:" +          mAlreadyFlag 
            );
            if( mCurrentStatus == CONNECT_PARAM.CONNECT_USER_ID )
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "通信エラーです", string.Empty);
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_CHECK)
            {
                
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_GET_PRESENT_INIT)
            {
                // Returns without a reset even when no present was found, so the GET_PRESENT_INIT
                // step stays set until the next request resets it.
                if (mPresentFlag)
                {
                    sendSetCore( (int)mCurrentStatus, mGetNum);
                }
                return;
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_GET_PRESENT)
            {
                if (mPresentFlag)
                {
                    sendSetCore( (int)mCurrentStatus, mGetNum);
                    return;
                }
                else if (mNotFoundFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "入力されたIDは存在しません", string.Empty);
                }
                else if (mAlreadyFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "既に入力されたIDです", string.Empty);
                }
                else
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "通信エラーです", string.Empty);
                }
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_FRIEND)
            {
                if (mNotFoundFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "入力されたIDは存在しません", string.Empty);
                }
                else if (mAlreadyFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "既に入力されたIDです", string.Empty);
                }
                else
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "通信エラーです", string.Empty);
                }
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_BONUS)
            {
                if (mAlreadyFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "既に入力されたIDです", string.Empty);
                }
                else if (mNotFoundFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "入力されたIDは存在しません", string.Empty);
                }
                else
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "通信エラーです", string.Empty);
                }
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_GET_BONUS)
            {
                if (mPresentFlag)
                {
                    sendSetCore((int)mCurrentStatus, mGetNum);
                    return;
                }
                else if (mAlreadyFlag)
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "既に入力されたIDです", string.Empty);
                }
                else
                {
                    PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "通信エラーです", string.Empty);
                }
            }
            else if (mCurrentStatus == CONNECT_PARAM.CONNECT_OTHER_APP)
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "通信エラーです", string.Empty);
            }
            ResetCurrentStatus();
        }

        /** 初期化 */
        public override void OnInit()
        {
            // Registers this player's ID with the app-code prefix and starts the token chain
            // before any layout lookups. The chain runs in parallel with the rest of init.
            base.OnInit();
            AdBannerObserver.RegisterAppIdForOtherApp("PZB" + GmDefine.USER_CUSTOM_ID);
            prepareGetPresent();
            Debug.LogError("sceneName : " + name);

            setVisiblePrevButton(true);
            
            m_toUserID = layout.FindObject("toUserID") as GmObjEditText;
            m_bonusID  = layout.FindObject("bonusID") as GmObjEditText;
            m_installedAppID = layout.FindObject("installedAppID") as GmObjEditText;

			// The fields are cast with `as`, so a layout missing these objects makes these
			// assignments throw.
			m_toUserID.mIsForEdit = true;
            m_bonusID.mIsForEdit = true;

			GmObjText textUserID = layout.FindObject ("userid") as GmObjText;
            if (textUserID != null)
            {
                Debug.LogWarning(GmDefine.USER_CUSTOM_ID);
          
                //友達コード表示
                string text = GmDefine.USER_CUSTOM_ID.ToString();
                // The player ID is shown, and becomes copyable, only when its text has at least 9
                // characters.
                if (text.Length >= 9)
                {
                    text = text.Insert(text.Length - 3, string.Empty);
                    text = text.Insert(text.Length - 7, string.Empty);

                    textUserID.SetText(text);
                    copyText = text;
                }
                Debug.Log(GmDefine.USER_CUSTOM_ID);
            }
        }

        /** 更新 */
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /** 開放 */
        public override void OnRelease()
        {
            base.OnRelease();
        }

        /// <summary>
        /// Returns true for unusable friend IDs: 0 (also the result of a failed TryParse), the
        /// player's own ID, and any number whose text has a non-digit. For example, -5 gives "-5",
        /// and the '-' makes it true, while 12345 passes as false.
        /// </summary>
        private bool isErrorID(int id)
        {
            if (id == 0)
            {
                return(true);
            }
            else if (GmDefine.USER_CUSTOM_ID == id)
            {
                return(true);
            }

            string text = id.ToString();
            bool isZero = true;
            for (int i=0; i < text.Length; i++)
            {
                char checkChar = text[i];
                if (checkChar >= '0' && checkChar <= '9')
                {
                    isZero = false;
                }
                else
                {
                    return(true);
                }
            }
            
            if (isZero)
            {
                return(true);
            }

            return(false);
        }

        /// <summary>
        /// Sends the typed bonus code as inp_check_present_code; the reply continues in
        /// PostIdForBonus. An empty field only shows a popup and leaves the status unchanged.
        /// </summary>
        public void OnTapBonus(GmObjUIButton touchObj)
        {
            mBonusId = m_bonusID.GetText();     //入力されたbonus-ID
            if (mBonusId.Length == 0)
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "BONUSコードが入力されておりません", string.Empty);
                return;
            }
            ResetCurrentStatus();

            //bonus処理
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("proc"        , "inp_check_present_code");
            wwwForm.AddField("app_code"    , "PZB");
            wwwForm.AddField("pw"          , "YOUR_PASSWORD");
            wwwForm.AddField("access_token", m_accessToken);
            wwwForm.AddField("inp_code"    , mBonusId);

            Debug.LogError("OnTapBonus in:" + mBonusId);
            GmMain.GetSceneManager().NowWWWOpen();
            mCurrentStatus = CONNECT_PARAM.CONNECT_BONUS;
            GmMain.gGmMain.StartCoroutine(PostIdForBonus(CONNECT_URL, wwwForm, CONNECT_PARAM.CONNECT_BONUS));
        }

        /// <summary>
        /// Requests the valid app list; the typed ID itself is checked afterwards in
        /// onFinishCallbackForOtherApp.
        /// </summary>
        public void OnTapEvaSeries(GmObjUIButton touchObj)
        {
            mInstalledAppId = m_installedAppID.GetText();     //入力された 他app IDを取る
            if (mInstalledAppId.Length == 0)
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "IDが入力されておりません", string.Empty);
                return;
            }
            ResetCurrentStatus();

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("proc", "other_install_present");
            wwwForm.AddField("app_code", "PZB");
            wwwForm.AddField("pw"          , "YOUR_PASSWORD");
            wwwForm.AddField("access_token", m_accessToken);

            GmMain.GetSceneManager().NowWWWOpen();
            mCurrentStatus = CONNECT_PARAM.CONNECT_OTHER_APP;
            GmMain.gGmMain.StartCoroutine(PostIdForOtherApp(CONNECT_URL, wwwForm, CONNECT_PARAM.CONNECT_OTHER_APP));
        }

        public void OnTapSearchButton(GmObjUIButton touchObj)
        {
            // Stops once IntroduceMan reports the friend-present limit, before the input is read.
            if(!IntroduceMan.DefaultManager().canAddFriendPresentCount())
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "登録してコアがもらえる友達は、\n10 人までです ", string.Empty);
                return;
            }
            int id = 0;
            // TryParse leaves id at 0 for empty or non-numeric text, and isErrorID rejects 0.
            // Leading zeros are dropped: "00123" becomes 123 and friend code "PZB123".
            int.TryParse(m_toUserID.GetText(), out id);       //入力された友達IDを取る
            if (isErrorID(id))
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, "不正なフレンドＩＤです", string.Empty);
                return;
            }
            ResetCurrentStatus();

            mFriendId = "PZB" + id;

            //フレンド申請を行う
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("proc"        , "inp_check_present_friends");
            wwwForm.AddField("app_code"    , "PZB");
            wwwForm.AddField("access_token", m_accessToken);
            wwwForm.AddField("friends_code", mFriendId);
            wwwForm.AddField("pw"          , "YOUR_PASSWORD");
            
            Debug.LogError("OnTapSearchButton in:" + mFriendId);
            GmMain.GetSceneManager().NowWWWOpen();
            mCurrentStatus = CONNECT_PARAM.CONNECT_FRIEND;
            GmMain.gGmMain.StartCoroutine(PostId(CONNECT_URL, wwwForm, CONNECT_PARAM.CONNECT_FRIEND));
        }

        /** コピーボタン */
        public void OnTapCopyButton(GmObjUIButton touchObj)
        {
            AdBannerObserver.CopyText(copyText);
        }

        /// <summary>
        /// Adds the core count to the inherited wwwParamList, then starts the add-core request with
        /// the step number as funcNo. OnWWWSuccess and OnWWWFailure branch on that number.
        /// </summary>
        public void sendSetCore(int funcNo, int coreCount)
        {
            wwwParamList.Add(coreCount);
            string formURL = "WWW/Friend/WWW_FriendAddCore";
            WWWStart(formURL , funcNo, true);
        }

        /// <summary>
        /// Refreshes user data after cores are added, then shows the popup for the step. wwwNo 4
        /// counts a friend present, 7 is a bonus code and 8 records the other-app prefix. Any other
        /// number, including 5 from the reward check, counts an introduce present.
        /// </summary>
        public override void OnWWWSuccess(int wwwNo)
        {
            base.OnWWWSuccess(wwwNo);

            // ドキュメント更新
            GameDocument.Doc.UserData_Update();
            GmMain.GetBaseLayout().touchEnable = true;
            if (wwwNo == 4)
            {
                IntroduceMan.DefaultManager().addFriendPresentCount(1);
                string text = " 友達紹介ボーナス! \n\n コア " + mGetNum + "個をプレゼント！！ ";
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, text, string.Empty);

                m_toUserID.SetText(string.Empty);
            }
            else if (wwwNo == 7)
            {
                string text = " 特別ボーナス!  \n\n コア " + mGetNum + "個をプレゼント！！ ";
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, text, string.Empty);
                m_bonusID.SetText(string.Empty);
            }
            else if (wwwNo == 8)
            {
                IntroduceMan.DefaultManager().addOtherAppId(mInstalledAppIdPrefix);
                string text = " シリーズプレイボーナス!  \n\n コア " + mGetNum + "個をプレゼント！！ ";
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, text, string.Empty);
                m_bonusID.SetText(string.Empty);
            }
            else
            {
                IntroduceMan.DefaultManager().addIntroducePresentCount(1);
                string text = " 友達がゲームを始めました！\n\n 紹介ボーナス！\n\n  コア " + mGetNum + "個をプレゼント！！ ";
                PopUpOpen(GmScene.POPUP_TYPE.OK, -1, 280, string.Empty, text, string.Empty);
            }
            // Reset happens only here for the granting paths, because onFinishCallback returned
            // before its own reset.
            ResetCurrentStatus();
        }

        /** 通信失敗時 (オーバーライド用) */
        public override void OnWWWFailure(int wwwNo, int errNo)
        {
            base.OnWWWFailure(wwwNo, errNo);

            if (wwwNo == 4)
            {
                sendSetCore(wwwNo, mGetNum);
            }

            else if (wwwNo == 5)
            {
                sendSetCore(wwwNo, mGetNum);
            }

            else if (wwwNo == 7)
            {
                sendSetCore(wwwNo, mGetNum);
            }

            else if (wwwNo == 8)
            {
                PopUpOpen(GmScene.POPUP_TYPE.OK, wwwNo, 280, string.Empty, "通信エラーです。\n\n電波状況のよい所で、\n再度「ＯＫ」ボタンを\nタップしてください。", string.Empty);
            }
        }

        /** ポップアップ終 */
        public override bool OnPopupEnded(int popupNo, GmObjUIButton btn)
        {
            // Popups opened in this class use number -1 or 8, so the return to the previous scene
            // runs only for popup 0 from elsewhere.
            bool bResult = base.OnPopupEnded(popupNo, btn);
            Debug.Log("OnPopupEnded:"+popupNo);
            if (popupNo == 0)
            {
                prevSceneChange();
            }
            return bResult;
        }
    }
}
