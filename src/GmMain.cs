/*
 * Boots and drives the game from one Unity MonoBehaviour. Start reads saved player settings into
 * GmDefine, builds the HTTP, scene and input managers, loads XML constant files picked by the
 * inspector platform, and loads battle and tutorial text through TextLoader. Update then ticks
 * each subsystem in a fixed order every frame, and Release, run from OnApplicationQuit, tears them
 * down and drops the shared references. Managers, databases, layouts and listeners live in static
 * fields behind static getters and setters, so the base layout, user hook and start scene name
 * must be set before Start for it to use them. The Debug and Time wrappers gate logging on a debug
 * flag read from the live instance and pass through game time.
 */
using UnityEngine;
using WelteNix;
using System.Diagnostics;
using System;

/// <summary>
/// A type in the global namespace is found before one imported by using, so unqualified Debug calls
/// here reach this class. Each method acts only while GmMain.debugFlag_DebugCommandEnable is true,
/// which needs a started GmMain whose inspector flag is on.
/// </summary>
public static class Debug
{
    /// <summary>
    /// Both stamps are set when the class initializes, so Span reads near zero until TimerBegin and
    /// TimerEnd have run with the flag on.
    /// </summary>
    private static System.DateTime BeginTime = System.DateTime.Now;
    private static System.DateTime EndTime = System.DateTime.Now;
    
    /// <summary>
    /// Gives the time between the last TimerBegin and TimerEnd; with the flag off it returns a zero
    /// TimeSpan whatever the stamps hold.
    /// </summary>
    public static System.TimeSpan Span
    {
        get
        {
            if(GmMain.debugFlag_DebugCommandEnable)
            {
                return Debug.EndTime - Debug.BeginTime;
            }
            return new System.TimeSpan();
        }
    }
    
	public static void Break(){if(GmMain.debugFlag_DebugCommandEnable){UnityEngine.Debug.Break();}}
    public static void Log(object message){if(GmMain.debugFlag_DebugCommandEnable){UnityEngine.Debug.Log(message);}}
	public static void LogWarning(object message){if(GmMain.debugFlag_DebugCommandEnable){UnityEngine.Debug.LogWarning(message);}}
	public static void LogError(object message){if(GmMain.debugFlag_DebugCommandEnable){UnityEngine.Debug.LogError(message);}}
	public static void Assert(bool bl){}
	
	public static bool GetKeyDown(KeyCode keycode){if(GmMain.debugFlag_DebugCommandEnable){} return false;}
	public static bool GetMouseButtonUp(int button){if(GmMain.debugFlag_DebugCommandEnable){} return false;}
	public static void TimerBegin(){if(GmMain.debugFlag_DebugCommandEnable){BeginTime = System.DateTime.Now;}}
	public static void TimerEnd(){if(GmMain.debugFlag_DebugCommandEnable){EndTime = System.DateTime.Now;}}
}

/// <summary>
/// Read-only pass-through to UnityEngine.Time with no scaling or caching.
/// </summary>
public static class Time
{
	public static float deltaTime
	{
		get
		{
			return UnityEngine.Time.deltaTime;
		}
	}
	public static float realtimeSinceStartup
	{
		get
		{
			return UnityEngine.Time.realtimeSinceStartup;
		}
	}
	public static float time
	{
		get
		{
			return UnityEngine.Time.time;
		}
	}
}

/// <summary>
/// Supplies raw text from a Resources TextAsset to the battle and tutorial data; getResult returns
/// null until a Load has succeeded.
/// </summary>
public class TextLoader : Tutorial.ILoader
{

	string m_text;

	public TextLoader()
	{
	}

	public void Load(string path)
	{
		//データ取得
		TextAsset text = Resources.Load(path) as TextAsset;
		
		// A missing or non-text resource leaves m_text as it was, so getResult cannot tell a
		// failed load from the previous successful one.
		if(text == null)
		{
			Debug.LogWarning("textロード失敗");
			return;
		}
		
		m_text = text.text;
	}

	public string getResult()
	{
		return m_text;
	}
}

/// <summary>
/// Start registers it as the input manager's touch listener and the scene manager's event listener,
/// so it passes touches to the base layout and toggles the layout's touch input around scene
/// changes.
/// </summary>
public class GmMain : MonoBehaviour, GmInputManager.TouchListener, GmSceneManager.EventListener
{/////////////////////////////////////////////////////////////////////////////////////	
	/////////////////////////////////////////////////////////////////////////////////////	
	// フィールド
	private static GmUserMain mUserMain;
	private static GmSceneManager mSceneManager;
	private static GmHttpManager mHttpManager = null;
    /// <summary>
    /// Only set through SetDefaultFadeListener; Start builds the white and now-loading listeners
    /// but not this one.
    /// </summary>
    private static GmScene.FadeInOutListener mDefaultFadeInOutListener;
	private static GmScene.FadeInOutListener mWhiteFadeInOutListener;
	private static GmScene.FadeInOutListener mNowLoadingFadeInOutListener;
	private static GmInputManager mInputManager;
	private static GmObjLayout mBaseLayout;
	private static GmObjLayout mSystemSoundLayout;
    private static GmSQLiteDatabase mUserDatabase;
    private static GmSQLiteDatabase mMasterDatabase;
    private static GmSQLiteDatabase mExDatabase;
	/// <summary>
	/// One camera GameObject slot per draw layer, indexed by the LAYER enum value.
	/// </summary>
	protected static GameObject[] mCameraObject;
	public GmDefine.PRATFORM PratformTarget;
	/// <summary>
	/// Inspector values; the static debugFlag properties read them through gGmMain, and on Android
	/// and iOS Start forces simulation mode off.
	/// </summary>
	public bool 
		__debugFlag_SimulationMode = false,
		__debugFlag_DebugMenuEnable;
	public static bool mIsIPad = false;
	/// <summary>
	/// Copied into GmDefine.CURRENT_CLIENT_APP_VERSION during Start.
	/// </summary>
	public int CLIENT_APP_VERSION = 1;
	/// <summary>
	/// Start resolves it to GmDefine.HTTP_ENTRYPOINT through GmDefine.GetDomain.
	/// </summary>
	public GmDefine.HttpEntryPoint DomainName = GmDefine.HttpEntryPoint.Staging;

	/// <summary>
	/// Set at the top of Start and cleared at the end of Release.
	/// </summary>
	public static GmMain gGmMain{set; get;}
	/////////////////////////////////////////////////////////////////////////////////////	
	// プロパティ
	public static GameObject[] cameraObject{get{ return mCameraObject;}}
	public static bool debugFlag_LayoutFrameDisp{get;set;}
	public static bool debugFlag_httpDisable{get;set;}
	public static bool debugFlag_DatabaseNotNullDisable{get;set;}
	public static bool debugFlag_FPSDisp{get;set;}
    public static bool debugFlag_DatabaseDisable{set;get;}
    public static string startSceneName{get;set;}
	public static string homeSceneName{get;set;}
	public bool __debugFlag_tutorialEnable = true;
    public bool __debugFlag_DebugCommandEnable = true;
	/// <summary>
	/// Start sets it true for the Android and iOS targets and false for Windows and any other
	/// platform value.
	/// </summary>
	public static bool IsRelease{get;set;}
	/// <summary>
	/// Each of these four flags reads the inspector field on the live instance and returns false
	/// before Start or after Release.
	/// </summary>
	public static bool debugFlag_SimulationMode
	{
		get
		{
			if(gGmMain == null)
			{
				return false;
			}
			return gGmMain.__debugFlag_SimulationMode;
		}
	}
	public static bool debugFlag_tutorialEnable
	{
		get
		{
			if(gGmMain == null)
			{
				return false;
			}
			return gGmMain.__debugFlag_tutorialEnable;
		}
	}
	
	public static bool debugFlag_DebugMenuEnable
	{
		get
		{
			if(gGmMain == null)
			{
				return false;
			}
			return gGmMain.__debugFlag_DebugMenuEnable;
		}
	}
	
	public static bool debugFlag_DebugCommandEnable
	{
		get
		{
			if(gGmMain == null)
			{
				return false;
			}
			return gGmMain.__debugFlag_DebugCommandEnable;
		}
	}

	public GmCheckerSystem mCheckSystem{get;set;}

	#region    システム

	public static bool getIsIPad()
    {
		return mIsIPad;
	}

	#region    イニシャライズ

	public void Start ()
    {/////////////////////////////////////////////////////////////////////////////////////	
		gGmMain = this;

		mIsIPad = isIpad();
		string id = IntroduceMan.DefaultManager().getUserId();
		int USER_ID;
		// A missing or empty user id maps to 0; any other value goes to int.Parse, which throws if
		// it is not an integer, so "123" gives 123.
		if(id == null || id.Length == 0)
		{
			USER_ID = 0;
		}
		else
		{
			USER_ID = int.Parse(id);
		}

		GmDefine.USER_ID = USER_ID;
		// Missing PlayerPrefs keys fall back to the defaults given, so BGM and SE default to on (1
		// != 0) and the version numbers to 0.
		GmDefine.USER_CUSTOM_ID = PlayerPrefs.GetInt("custom_id", 0);
		GmDefine.USER_SECRET_ID = PlayerPrefs.GetString("secret_id", "0");
		GmDefine.CURRENT_SERVER_APP_VERSION = Convert.ToInt32(PlayerPrefs.GetInt("server_app_version", 0));
		GmDefine.ASSET_VERSION = Convert.ToInt32(PlayerPrefs.GetInt("asset_version", 0));
		GmDefine.UNITY_FOUR_FIRST = Convert.ToInt32(PlayerPrefs.GetInt("unity_four_first", 0));
		GmDefine.BGM_ONOFF = PlayerPrefs.GetInt("BGM_ONOFF", 1) != 0;
		GmDefine.SE_ONOFF = PlayerPrefs.GetInt("SE_ONOFF", 1) != 0;

		//unity3 --------> unity4 のバージョン管理の項目を更新
		if(GmDefine.UNITY_FOUR_FIRST == 0)
		{
			// unity_four_first defaults to 0, so on a device that never stored it the cached
			// server and asset versions count as 0 for this run; nothing is written back here.
			GmDefine.CURRENT_SERVER_APP_VERSION = 0;
			GmDefine.ASSET_VERSION = 0;
		}

		Debug.Log("GmDefine.USER_ID = " + GmDefine.USER_ID);
		Debug.Log("GmDefine.USER_CUSTOM_ID = " + GmDefine.USER_CUSTOM_ID);
		Debug.Log("Application.persistentDataPath = " + Application.persistentDataPath);
		Debug.Log("GmDefine.ASSET_VERSION = " + GmDefine.ASSET_VERSION);

		//httpManagerの初期化
		mHttpManager = new GmHttpManager();
		mHttpManager.OnInit();
		
		mSceneManager = new GmSceneManager();
		// Makes this object the receiver of OnSceneNext and OnScenePostFadeIn from the scene
		// manager.
		mSceneManager.eventListener = this;
		mSceneManager.OnInit();
		//スタート画面を追加
		mSceneManager.AddScene(new GmSceneStart(GmDefine.STRATSCENE_NAME, 0));
		
		//タッチイベントを受け取るリスナーの設定
		mInputManager = new GmInputManager();
		// Routes the input manager's touch callbacks to the touch methods of this class.
		mInputManager.touchListener = this;
		mInputManager.OnInit();
		
		
		// The slots stay null here, and LayerCameraReset, LayerCameraEnable and LayerCameraSetting
		// need the GameObject at their index assigned first. The size matches the loop bound in
		// LayerCameraAllReset.
		mCameraObject = new GameObject[18];
		
		//定数ロード
		GmXMLSystem xml = new GmXMLSystem();
		// IsRelease starts false and only the Android and iOS cases raise it; any other
		// PratformTarget loads no platform define file.
		IsRelease = false;
		switch(PratformTarget)
		{
		case GmDefine.PRATFORM.WINDOWS:
			xml.LoadFile("WelteNixDefine");
			break;
		case GmDefine.PRATFORM.ANDROID:
			xml.LoadFile("WelteNixDefineAndroid");
			IsRelease = true;
			break;
		case GmDefine.PRATFORM.IOS:
			xml.LoadFile("WelteNixDefineIPhone");
			IsRelease = true;
			break;
		};
		
		GmDefine.HTTP_ENTRYPOINT = GmDefine.GetDomain(DomainName);
		GmDefine.CURRENT_CLIENT_APP_VERSION = CLIENT_APP_VERSION;

		Debug.Log("GmDefine.CURRENT_CLIENT_APP_VERSION = " + GmDefine.CURRENT_CLIENT_APP_VERSION);
		
		// The shared definition files load after the platform file, once the entry point and
		// client version are set.
		xml.LoadFile("WelteNix");
		xml.LoadFile("WelteNixSceneDefine");

		// ホワイトアウトや通信中のフェードイン/アウトを生成
		mWhiteFadeInOutListener = new WhiteFadeListener(0.25f);
		mNowLoadingFadeInOutListener = new NowLoadingFadeListener(0.25f);

		//チェック用
		if(debugFlag_FPSDisp == true)
		{
			// debugFlag_FPSDisp is a static property that defaults to false, so the checker exists
			// only if something set the flag before Start; Update ticks it while it is non-null.
			mCheckSystem = new GmCheckerSystem();
			if(mCheckSystem != null)
			{
				mCheckSystem.init();
			}
		}
		
		// The cast truncates, so an FPS of 29.97 becomes 29.
		Application.targetFrameRate = (int)GmDefine.FPS;
		
		// mUserMain is static and set only through SetUserMain, so this hook runs only if that was
		// called before Start.
		if(mUserMain != null)
		{
			mUserMain.OnInit();
		}
		
		//ベースレイヤーを作成
		if(mBaseLayout != null)
		{
			// The base layout must likewise come from SetBaseLayout before Start to be initialized
			// and positioned here.
			mBaseLayout.Init();
			// Turns the main camera's viewport offset into layout units, e.g. rect.x 0.1 on a
			// 1000-pixel-wide screen with SCR_RATE_X 2 gives posX 50.
			float x = Camera.main.rect.x * Screen.width / GmDefine.SCR_RATE_X;
			float y = Camera.main.rect.y * Screen.height / GmDefine.SCR_RATE_Y;
			mBaseLayout.posX = x;
			mBaseLayout.posY = y;
		}
		
		// Takes the static name from SetStartSceneName, which is null if that was never called.
		mSceneManager.nextScene = startSceneName;

		// Release builds ignore the inspector here: simulation is forced off and tutorials on.
		if(IsRelease == true)
		{
			this.__debugFlag_SimulationMode = false;
			this.__debugFlag_tutorialEnable = true;
		}

		// Runs after every manager and the release overrides are in place.
		if(mUserMain != null)
		{
			mUserMain.OnAppStart();
		}
		
		//データが読み込めるようにインターフェースを渡す
		BattleText.Data.Instance.setInterface(new TextLoader());
		//バトル関連のテキスト1を設定
		BattleText.Data.Instance.Load("textid/battletext");

		//データが読み込めるようにインターフェースを渡す
		Tutorial.Data.Instance.setInterface(new TextLoader());
		//チュートリアルのテキストを設定
		Tutorial.Data.Instance.Load("textid/チュートリアルデータ");

		// Runs after the tutorial text has loaded. Each data set gets its own TextLoader, and the
		// interface is set before Load, which reads through it.
		Tutorial.TutorialSave.Instance.initialize();
	}


	///////////////////////////////////////////////////////////////////////////////////////	

    public static GmObjSprite CreateBlackBG( GmObjDraw.LAYER layer, int pri ){
		// AddObject is called on GetBaseLayout at once, so a base layout must already be set; the
		// caller gets the sprite back.
		GmObjSprite bg = new GmObjSprite("BLACK", "SystemGraphic/PopUp/black_bg", null, 0, layer, pri, 0, 0, 0, 0,  GmObjDraw.ANCHOR.TOP_LEFT, 0.7f, true);
        GetBaseLayout().AddObject(bg);
        return bg;
    }


	#endregion

	#region    更新系
	
    /////////////////////////////////////////////////////////////////////////////////////	
    // 更新
	
	
	/////////////////////////////////////////////////////////////////////////////////////	
	public void Update ()
    {/////////////////////////////////////////////////////////////////////////////////////
		// Fixed order each frame: network, input, scene, base layout, user hook, checker, then
		// tutorial and battle text. Each manager is skipped while null, as after Release.
		if(mHttpManager != null)
		{
			mHttpManager.OnUpdate();
		}
		
		if(mInputManager != null)
		{
			mInputManager.OnUpdate();
		}
		
		if(mSceneManager != null)
		{
			mSceneManager.OnUpdate();
		}

		//ベースレイヤーをアップデート
		if(mBaseLayout != null)
		{
			mBaseLayout.OnUpdate();
		}

		if(mUserMain != null)
		{
			mUserMain.OnUpdate();
		}
		
		if( mCheckSystem != null )
		{
			mCheckSystem.Update();
		}

		// Tutorial state updates every frame without a null check, unlike the managers above.
		Tutorial.TutorialSave.Instance.update();
		Tutorial.TutorialFrame.Update();
		
		//戦闘テキストのアニメーション
		if(BattleText.BattleTextWindow.animState == BattleText.BattleTextWindow.WINDOW_ANIM_STATE.FIRST_START || 
		   BattleText.BattleTextWindow.animState == BattleText.BattleTextWindow.WINDOW_ANIM_STATE.APOSTLE_START || 
		   BattleText.BattleTextWindow.animState == BattleText.BattleTextWindow.WINDOW_ANIM_STATE.CLEAR_START)
		{
			// While the window is in a start state, moveIn is called every frame, and in an end
			// state moveOut; any other state leaves it alone.
			BattleText.BattleTextWindow.Instance.moveIn();
		}
		else if(BattleText.BattleTextWindow.animState == BattleText.BattleTextWindow.WINDOW_ANIM_STATE.FIRST_END || 
		        BattleText.BattleTextWindow.animState == BattleText.BattleTextWindow.WINDOW_ANIM_STATE.APOSTLE_END  ||
				BattleText.BattleTextWindow.animState == BattleText.BattleTextWindow.WINDOW_ANIM_STATE.CLEAR_END)
		{
			BattleText.BattleTextWindow.Instance.moveOut();
		}
	}

	/// <summary>
	/// True only on Android when the OS major version is 2.
	/// </summary>
	private bool isGingerBread()
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			return false;
		}
		
		string OsVersion = SystemInfo.operatingSystem;
		OsVersion = OsVersion.Split('.')[0];
		string[] OsSplit = OsVersion.Split(' ');
		OsVersion = OsSplit[OsSplit.Length - 1];
		// Takes the last space-separated word before the first dot, so "Android OS 2.3.4" gives
		// "2"; int.Parse throws if that word is not an integer.
		int currentVersion = int.Parse(OsVersion);
		if(currentVersion == 2)
		{
			return true;
		}
		
		return false;
	}
	
	private bool isQuitModel()
	{
		// Matches when the device model contains either substring anywhere.
		if(SystemInfo.deviceModel.IndexOf("SC-02B") != -1)
		{
			return true;
		}
		if(SystemInfo.deviceModel.IndexOf("Nexus S") != -1)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Both checks must pass: an Android major version of 2 and one of the listed models.
	/// </summary>
	private bool isQuitOnPause()
	{
		if(isGingerBread() == false)
		{
			return false;
		}
		
		if(isQuitModel() == false)
		{
			return false;
		}
		
		return true;
	}
	
    public void OnApplicationPause(bool onPause)
    {
		// Before the HTTP manager exists, matching devices quit on both pause and resume, and
		// every other call is ignored.
		if(mHttpManager == null)
		{
			if(isQuitOnPause() == true)
			{
				UnityEngine.Debug.LogError("ModelName->" + SystemInfo.deviceModel);
				Application.Quit();
			}
			
			return;
		}
		
        if(onPause)
		{
			// On matching devices the app quits instead of pausing the HTTP manager.
			if(isQuitOnPause() == true)
			{
				UnityEngine.Debug.LogError("ModelName->" + SystemInfo.deviceModel);
				Application.Quit();
				return;
			}
			
			mHttpManager.OnApplicationPause();
		}else
		{
			// Outside the tutorial, the first string flag is stored as "false" when absent. While
			// it reads "false", each resume adds one to the cancel counter, and since GetInt
			// defaults to 0, the first resume stores 1.
			if(Tutorial.TutorialSave.Instance.isTutorialEnable() == false)
			{
				string state = PlayerPrefs.GetString("isReview");
				if(state == null || state.Equals(string.Empty))
				{
					PlayerPrefs.SetString("isReview", "false");
					state = PlayerPrefs.GetString("isReview");
				}
				if(state.Equals("false"))
				{
					int num = PlayerPrefs.GetInt("cancelReview");
					num++;
					PlayerPrefs.SetInt("cancelReview", num);
				}
			}
			
			// A stored "true" in this second flag is used once: it sets the come-back flag, copies
			// that to SceneNQuest, and resets itself to "false" so later resumes skip this block.
			string waiting = PlayerPrefs.GetString("reviewWWWStart");
			if(waiting == null || waiting.Equals(string.Empty))
			{
				PlayerPrefs.SetString("reviewWWWStart","false");
				waiting = PlayerPrefs.GetString("reviewWWWStart");
			}
			if(waiting.Equals("true"))
			{
				PlayerPrefs.SetString("reviewComeBack", "true");
				GameScene.SceneNQuest.reviewComeBack = PlayerPrefs.GetString("reviewComeBack");
				PlayerPrefs.SetString("reviewWWWStart","false");
				waiting = PlayerPrefs.GetString("reviewWWWStart");
			}
			// The HTTP manager resumes only after the PlayerPrefs bookkeeping above.
			mHttpManager.OnApplicationResume();
		}
	}
	
	#endregion

    #region    解放系
    /////////////////////////////////////////////////////////////////////////////////	
    // 解放
	
	
	/////////////////////////////////////////////////////////////////////////////////	
	public void Release ()
    {/////////////////////////////////////////////////////////////////////////////////	
        // The user hook is released and dropped before any manager is torn down.
        if(mUserMain != null)
        {
			mUserMain.OnRelease();
        }
        mUserMain = null;

		mDefaultFadeInOutListener = null;
        //相手がいたら解放する
		if(mHttpManager != null)
		{
			// The HTTP manager is released, but unlike the input and scene managers its static
			// reference is kept.
			mHttpManager.OnRelease();
		}
			
		if(mInputManager != null)
		{
			mInputManager.OnRelease();
			mInputManager = null;
		}
		
		if(mSceneManager != null)
		{
			mSceneManager.OnRelease();
			mSceneManager = null;
		}
		
		
        //ベースレイヤーを解放する
		if(mBaseLayout != null)
		{
			// The layout goes through MarkAndSweep.Instance.Collect before its own Release and
			// before the reference is cleared.
			MarkAndSweep.Instance.Collect(mBaseLayout);
			mBaseLayout.Release();
			mBaseLayout = null;
		}
		
        //DB解放
        Debug.Log("Database CloseForce");
        
        // Databases are force-closed before GmThreadManager aborts its threads.
        if (mUserDatabase != null)
        {
            mUserDatabase.CloseForce();
            mUserDatabase = null;
        }
        
        if (mMasterDatabase != null)
        {
            mMasterDatabase.CloseForce();
            mMasterDatabase = null;
        }
        
        if (mExDatabase != null)
        {
            mExDatabase.CloseForce();
        }
		
		GmThreadManager.Instance.AbortAll();
		
		if(mUserMain != null)
		{
			mUserMain.OnAppRelease();
		}
		
        mExDatabase = null;
        startSceneName = null;
		// Cleared last, so the Debug wrapper still logs above; after this every debug flag
		// property reads false.
		gGmMain = null;
	}
	
	#endregion
	
	

	

    /////////////////////////////////////////////////////////////////////////////////	
    // 終了コールバック
	
	/////////////////////////////////////////////////////////////////////////////////	
	void OnApplicationQuit ()
    {/////////////////////////////////////////////////////////////////////////////////	
		// Unity's quit callback; all teardown is in Release.
		Release();
    }
	
	///////////////
	// タッチイベント

	/////////////////////////////////////////////////////////////////////////////////	
	public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
	{
		// Each touch callback passes the coordinates and touched object to the base layout
		// unchanged and is dropped while no layout is set.
		if(mBaseLayout != null)
		{
			mBaseLayout.OnTouchBegan(x,y,touchObj);
		}
	}
	
	public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
	{
		if(mBaseLayout != null)
		{
			mBaseLayout.OnTouchMoved(x,y,touchObj);
		}
	}
	
	public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
	{
		if(mBaseLayout != null)
		{
			mBaseLayout.OnTouchEnded(x,y,touchObj);
		}
	}
	
	public void OnTap(float x, float y, GmObjDraw touchObj)
	{
		if(mBaseLayout != null)
		{
			mBaseLayout.OnTap(x,y,touchObj);
		}
	}
	
	public void OnLongTouch(float x, float y, GmObjDraw touchObj)
	{
		if(mBaseLayout != null)
		{
			mBaseLayout.OnLongTouch(x,y,touchObj);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////	
	public void OnSceneNext()
	{
		// Touch is off from the moment the scene manager starts moving to another scene until the
		// new scene's fade-in ends, so taps during the change are ignored.
		if(mBaseLayout != null)
		{
			mBaseLayout.touchEnable = false;
		}
	}
	
	public void OnScenePostFadeIn()
	{
		if(mBaseLayout != null)
		{
			mBaseLayout.touchEnable = true;
		}
	}
	

    #region    設定・取得系

	#region    シーン
	
	/////////////////////////////
	// シーンマネージャー
	

	/////////////////////////////////////////////////////////////////////////////////	
	public static GmSceneManager GetSceneManager()
    {/////////////////////////////////////////////////////////////////////////////////	
		return mSceneManager;
	}
	#endregion
	
	#region    入力

	/////////////////////////////
	// 入力マネージャー
	
	
	/////////////////////////////////////////////////////////////////////////////////	
	public static GmInputManager GetInputManager()
    {/////////////////////////////////////////////////////////////////////////////////	
		return mInputManager;
	}
	#endregion
	

	#region    http
	
	/////////////////////////////
	// httpマネージャー
	
	
	
	/////////////////////////////////////////////////////////////////////////////////
    public static GmHttpManager GetHttpManager(){return mHttpManager;}
	#endregion
	
	#region    ベースレイヤー
	
	/////////////////////////////
	// ベースレイヤーオブジェクト
	
	/////////////////////////////////////////////////////////////////////////////////
    public static GmObjLayout GetBaseLayout(){return mBaseLayout;}
    public static void SetBaseLayout(GmObjLayout layout)
    {
		Debug.LogError("SetBaseLayout");
		// Must be called before Start for Start to initialize and position the layout.
		mBaseLayout = layout;
    }
	#endregion
	#region    システム用サウンド
	
	/////////////////////////////
	// システム用SE化楽
	
	/////////////////////////////////////////////////////////////////////////////////
    public static GmObjLayout GetSystemSoundLayout(){return mSystemSoundLayout;}
    public static void SetSystemSoundLayout(GmObjLayout layout)
    {
		mSystemSoundLayout = layout;
    }
	#endregion
	
	#region    DB
	
	/////////////////////////////
	// ユーザーデータベース
	

	/////////////////////////////////////////////////////////////////////////////////
    public static GmSQLiteDatabase GetUserDatabase()
    {
        // Getters return whatever the setters stored; Release force-closes each non-null database
        // and nulls it.
        return mUserDatabase;
    }
    
    public static void SetUserDatabase(GmSQLiteDatabase database)
    {
        mUserDatabase = database;
    }
    
	/////////////////////////////
	// マスターデータベース
	
	/////////////////////////////////////////////////////////////////////////////////
    public static GmSQLiteDatabase GetMasterDatabase()
    {
        return mMasterDatabase;
    }
    
    public static void SetMasterDatabase(GmSQLiteDatabase database)
    {
        mMasterDatabase = database;
    }
    

	/////////////////////////////
	// 追加データベース
	
	/////////////////////////////////////////////////////////////////////////////////
    public static GmSQLiteDatabase GetExDatabase()
    {
        return mExDatabase;
    }
    
    public static void SetExDatabase(GmSQLiteDatabase database)
    {
        mExDatabase = database;
    }
	
	#endregion
	
	#region    シーン遷移時のフェード
	
    /// <summary>
    /// The default listener is null unless SetDefaultFadeListener was called; the other two exist
    /// once Start has run.
    /// </summary>
    public static GmScene.FadeInOutListener GetDefaultFadeListener(){return mDefaultFadeInOutListener;}
    public static GmScene.FadeInOutListener GetWhiteFadeListener(){return mWhiteFadeInOutListener;}
    public static GmScene.FadeInOutListener GetNowLoadingFadeListener(){return mNowLoadingFadeInOutListener;}
    public static void SetDefaultFadeListener(GmScene.FadeInOutListener listener)
    {
        mDefaultFadeInOutListener = listener;
    }
	
	#endregion
	
	////////////////////////
	// 定数緒値
	
	/////////////////////////////////////////////////////////////////////////////////
    public static void SetStartSceneName(string startSceneName)
    {
        // Start reads this as the scene manager's next scene, and Release clears it.
        GmMain.startSceneName = startSceneName;
    }
    
	/////////////////////////////////////////////////////////////////////////////////
    public static void SetHomeSceneName(string homeSceneName)
    {
        // Only stored here; GmMain itself never reads homeSceneName.
        GmMain.homeSceneName = homeSceneName;
    }	
	
    #region    ユーザーメイン
	
    /////////////////////////
	
	
	/////////////////////////////////////////////////////////////////////////////////
    public static void SetUserMain(GmUserMain userMain)
    {
        // Start, Update and Release call the hooks only while this is non-null.
        mUserMain = userMain;
    }
    public static GmUserMain GetUserMain()
    {
        return mUserMain;
    }	
	#endregion
    #endregion
    
	/////////////////////////////////////////////////////////////////////////////////	
	public static GmObjSound GetSysSe( string name ){
		// Returns null both when no sound layout is set and when the name is missing or names an
		// object that is not a GmObjSound.
		GmObjLayout layout = GmMain.GetSystemSoundLayout();
		if (layout != null) {
			GmObjSound se = layout.FindObject(name) as GmObjSound;
			if (se != null) {
				return se;
			}
		}
		return null;
	}

	/////////////////////////////////////////////////////////////////////////////////	
	public static void SysSePlay( string name ){
		// Same lookup as GetSysSe; a miss plays nothing and raises no error.
		GmObjLayout layout = GmMain.GetSystemSoundLayout();
		if (layout != null) {
			GmObjSound se = layout.FindObject(name) as GmObjSound;
			if (se != null) {
				se.Play();
			}
		}
	}



    #region		カメラめんどくさいけど必要
	
	/////////////////////////
	// iPadかどうか
	
    /////////////////////////////////////////////////////////////////////////////////	
	private static bool isIpad()
    {/////////////////////////////////////////////////////////////////////////////////	
        return false;
	}
	
	
    /////////////////////////////////////////////////////////////////////////////////	
    public static void LayerCameraReset( GmObjDraw.LAYER layer)
    {/////////////////////////////////////////////////////////////////////////////////    	
    	// The enum value picks both the camera slot and the Unity layer, e.g. layer 2 uses slot 2,
    	// culling bit 10 (1 << 10 = 1024) and depth 3.
    	int index = (int)layer;
    	
        GameObject layerCameraObj = mCameraObject[index];
        Camera layerCamera = layerCameraObj.GetComponent<Camera>();
        
        // Nothing is cleared, so each higher-depth layer camera draws over the output of the lower
        // ones.
        layerCamera.clearFlags = CameraClearFlags.Nothing;
        layerCamera.transform.position = Camera.main.transform.position;
        layerCamera.orthographic = true;
        layerCamera.near = 1.0f;
        layerCamera.far = 264f;
        layerCamera.orthographicSize = GmDefine.SCR_RATE_X;
        layerCamera.rect = GmDefine.CalcScreenFrame();
        layerCamera.cullingMask = ( (1 << (index + 8) ) );
        layerCamera.depth = (float)(index + 1);
        layerCamera.enabled = true;
        
        if(layer == GmObjDraw.LAYER.SYS_BACK && isIpad() == true)
        {
            layerCamera.rect = new Rect(0,0,1,1);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////    
    public static void LayerCameraAllReset()
    {/////////////////////////////////////////////////////////////////////////////////
        // Relies on LAYER covering the values 0 to 17, matching the 18 camera slots.
        for(int i = 0; i < 18; i ++)
        {
            LayerCameraReset((GmObjDraw.LAYER)i);
        }
    }
    
    /////////////////////////////////////////////////////////////////////////////////    
    public static void LayerCameraEnable( GmObjDraw.LAYER layer, bool enable)
    {/////////////////////////////////////////////////////////////////////////////////    	
        GameObject layerCameraObj = mCameraObject[(int)layer];
        Camera layerCamera = layerCameraObj.GetComponent<Camera>();
        
        layerCamera.enabled = enable;
    }

    /////////////////////////////////////////////////////////////////////////////////    
    public static void LayerCameraSetting( GmObjDraw.LAYER layer, float x, float y, float w, float h)
    {/////////////////////////////////////////////////////////////////////////////////    	
        GameObject layerCameraObj = mCameraObject[(int)layer];
        Camera layerCamera = layerCameraObj.GetComponent<Camera>();
        
        // Flips y from a top-edge origin to Unity's bottom-left viewport origin, e.g. SCR_H 960, y
        // 100 and h 200 give 660.
        y = GmDefine.SCR_H - y - h;
        
        Rect rect = GmDefine.CalcScreenFrame(x * GmDefine.SCR_RATE_X,  y * GmDefine.SCR_RATE_Y, w, h);
        
        // A rectangle off the viewport (left or bottom past 0.985, or right or top edge below 0)
        // returns without touching the camera, so its previous rect and enabled state remain.
        if(rect.x > 0.985f || rect.x + rect.width < 0 || rect.y > 0.985f || rect.y + rect.height < 0)
        {
            return;
        }
        
        // Scales the orthographic size by the share of the longer screen side the region covers.
        // On a landscape screen, a w equal to SCR_W keeps the SCR_RATE_X set by LayerCameraReset,
        // and half of SCR_W halves it.
        if(GmDefine.SCR_W > GmDefine.SCR_H)
        {
            layerCamera.orthographicSize = GmDefine.SCR_RATE_X * w / GmDefine.SCR_W;
        }else
        {
            layerCamera.orthographicSize = GmDefine.SCR_RATE_Y * h / GmDefine.SCR_H;
        }
        
        layerCamera.rect = rect;
        
        // Applying a rectangle that passes the check also turns the camera on.
        if(!layerCamera.enabled)
        {
            layerCamera.enabled = true;
        }
    }
	
	#endregion

	
	#endregion
	
	#region    ユーザー割り込み用定義クラス
	
	/////////////////////////////////////////////////////////////////////////////////	
	public class GmUserMain
	{
        /// <summary>
        /// Each hook is empty or returns a fixed value, so a subclass overrides only what it needs.
        /// GmMain calls OnInit and OnAppStart from Start, OnUpdate from Update and OnRelease from
        /// Release.
        /// </summary>
        public GmUserMain()
        {
        }
		public virtual void OnCreate()
        {
		}
		public virtual void OnInit()
        {
		}
		public virtual void OnUpdate()
        {
		}
		public virtual void OnRelease()
        {
		}
		
		public virtual void OnServerAppUpdateInit()
        {
		}
		public virtual void OnServerAppUpdateRelease()
        {
		}
		
		/// <summary>
		/// The base version returns null.
		/// </summary>
		public virtual string OnStantSceneGetNextSceneName()
        {
			return null;
		}
		
		/// <summary>
		/// The base version returns true for any popup number.
		/// </summary>
		public virtual bool OnSystemPopupUserEnded( int userSystemPopupNo )
        {
			return true;
		}
		public virtual void OnClientAppUpdate()
        {
		}
		public virtual void OnMaintenance()
        {
		}
		
		/// <summary>
		/// The base version returns null for any count.
		/// </summary>
		public virtual string GetDownloadFileName(int count)
        {
			return null;
		}
		
		public virtual void OnAppStart()
        {
		}
		
		public virtual void OnAppRelease()
		{
		}
	}
	#endregion
}
