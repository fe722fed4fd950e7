/*
 * Reads an application definition XML and applies it to global settings held in GmDefine and
 * GmMain. Load clears two static scope flags and hands the file to the base loader, which passes
 * elements to ReadElement. ReadElement ignores anything outside a WelteNix element and sends each
 * known child, by name, to its Analy method. Scene elements are handled only while a SceneDefine
 * element's children are being read, so the start scene and default fade listener set by
 * AnalySceneDefine are in place before any scene is built. StartLayout and SystemSound each attach
 * the system sound layout to the base layout, whichever of the two arrives second.
 */
namespace WelteNix
{
    /// <summary>
    /// Each Analy method reads attributes with XmlElement.GetAttribute, which returns an empty
    /// string for a missing attribute. Every numeric attribute goes through the inherited
    /// StringAnalyze, with a preset value passed as the third argument. Results go mostly into
    /// static members of GmDefine and GmMain.
    /// </summary>
    public class GmXMLSystem : GmXMLLoader
    {
        /// <summary>
        /// Static, so the scene scope is shared by all instances. It is true only while a
        /// SceneDefine element's children are being read, and it decides whether Scene elements are
        /// handled.
        /// </summary>
        private static bool mIsSceneDefine = false;
        /// <summary>
        /// Width share of SCR_W plus SCR_H. AnalyScreenParam overwrites it together with
        /// GmDefine.SCR_ASPECT_X. For 720 by 1280 it becomes 720 / 2000 = 0.36, and mAspectY
        /// becomes 0.64.
        /// </summary>
        public float mAspectX = 0.4f;
        public float mAspectY = 0.6f;


        /// <summary>
        /// Static application scope flag. It is raised on entering a WelteNix element and cleared
        /// when that element closes. While it is false, ReadElement returns without dispatching or
        /// descending.
        /// </summary>
        private static bool mIsAppDefine = false;

        /// <summary>
        /// Both static flags are cleared first so scope state from an earlier parse cannot carry
        /// into this one. Everything loaded ends up in global settings, so the return value is
        /// always null.
        /// </summary>
        public override System.Object Load(string str, System.Object callbackObject, int groupID)
        {

            mIsAppDefine = false;
            mIsSceneDefine = false;

            //レイアウトパラメータを記述したXMLファイルを読み込んで、設定する
            base.Load(str, callbackObject, groupID);

            return null;
        }

        /// <summary>
        /// 読み込まれた完了したタイミングで呼び出される関数
        /// </summary>
        protected override void ReadElement(System.Xml.XmlElement element)
        {

            // isUse marks that this call is handling the WelteNix element itself, and descend
            // marks a SceneDefine call. Both are locals, so each call closes only the scope it
            // opened, and only after its children have been read.
            bool isUse = false;
            bool descend = false;

            //WelteNix定義要素の解析
            string str_name = element.Name;
            // Names are matched by CompareTo returning 0, which is case-sensitive, so element
            // names must match in case exactly.
            if (0 == str_name.CompareTo("WelteNix"))
            {
                // The WelteNix element only opens the scope. It has no handler of its own, and the
                // dispatch below runs only for its descendants.
                mIsAppDefine = isUse = true;
            }

            //アプリケーション定義の中なら、ファイルを読み込んで定義する
            if (!mIsAppDefine)
            {
                // Elements outside a WelteNix block are skipped entirely, children included,
                // because the base recursion below is never reached.
                return;
            }

            // Dispatch by element name; at most one branch runs. Unknown names are only logged,
            // and their children are still read by the base call below.
            if (!isUse)
            {

                if (0 == str_name.CompareTo("ScreenParam"))
                {
                    //スクリーンパラメータ定義要素の解析
                    AnalyScreenParam(element);
                }
                else if (0 == str_name.CompareTo("StartLayout"))
                {
                    //スタートレイアウトの解析
                    AnalyStartLayout(element);
                }
                else if (0 == str_name.CompareTo("UserDatabase"))
                {
                    //ユーザデータベースの解析
                    AnalyUserDatabase(element);
                }
                else if (0 == str_name.CompareTo("MasterDatabase"))
                {
                    //マスタデータベースの解析
                    AnalyMasterDatabase(element);
                }
                else if (0 == str_name.CompareTo("ExDatabase"))
                {
                    //拡張用(外部から流れ込んでくる)データベースの解析
                    AnalyExDatabase(element);
                }
                else if (0 == str_name.CompareTo("UserMain"))
                {
                    //ユーザ定義タスクの解析
                    AnalyUserMain(element);
                }
                else if (0 == str_name.CompareTo("SystemSound"))
                {
                    //システムサウンドの解析
                    AnalySystemSound(element);
                }
                else if (0 == str_name.CompareTo("SceneDefine"))
                {
                    //シーン定義要素の解析
                    mIsSceneDefine = descend = true;
                    // mIsSceneDefine is raised before AnalySceneDefine and before the base call
                    // walks the children, so nested Scene elements see it. descend lets this same
                    // call lower it afterward.
                    AnalySceneDefine(element);
                }
                else if (0 == str_name.CompareTo("NetworkDefine"))
                {
                    //ネットワーク定義要素の解析
                    AnalyNetworkDefine(element);
                }
                else if (0 == str_name.CompareTo("Scene"))
                {
                    //シーン定義要素の解析
                    if (true == mIsSceneDefine)
                    {
                        // Scene elements outside a SceneDefine block fall through here with
                        // nothing created and nothing logged.
                        AnalyScene(element);
                    }
                }
                else if (0 == str_name.CompareTo("SystemDefine"))
                {
                    //システム定義解析
                    AnalySystemDefine(element);
                }
                else if (0 == str_name.CompareTo("DebugFlag"))
                {
                    //デバッグフラグ解析
                    AnalyDebugFlag(element);
                }
                else
                {
                    Debug.Log("要素[" + str_name + "]は未定義です");
                }
            }

            //子要素を持つ場合のみ、下位の子要素の解析に入る
            base.ReadElement(element);

            //WelteNix要素の終了
            if (isUse)
            {
                // Leaving the WelteNix element closes the application scope, so elements after it
                // are ignored until another WelteNix starts.
                mIsAppDefine = false;
            }
            // Cleared only after the children are read, so a Scene placed after the closing
            // SceneDefine tag is ignored.
            if (descend)
            {
                mIsSceneDefine = false;
            }
        }

        /// <summary>
        /// システム定義解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalySystemDefine(System.Xml.XmlElement element)
        {

            string attr_app_version = element.GetAttribute("app_version");
            string attr_fps = element.GetAttribute("fps");
            string attr_platform = element.GetAttribute("platform");

            int? value_int = 0;
            // The preset 0 is handed to StringAnalyze with the attribute text. The nullable result
            // is then cast to int before it is stored.
            value_int = StringAnalyze(attr_app_version, ANALY_TYPE.INT, value_int) as int?; GmDefine.CURRENT_CLIENT_APP_VERSION = (int)value_int;
            float? value_float = 60.0f;
            // fps uses a preset of 60 rather than 0.
            value_float = StringAnalyze(attr_fps, ANALY_TYPE.FLOAT, value_float) as float?; GmDefine.FPS = (float)value_float;

            // Platform matching is exact and case-sensitive. An empty, missing or unrecognised
            // platform leaves TARGET_PRATFORM unchanged.
            if (null != attr_platform && attr_platform.Length > 0)
            {
                if (attr_platform.Equals("Windows"))
                {
                    GmDefine.TARGET_PRATFORM = GmDefine.PRATFORM.WINDOWS;
                    Debug.Log("platform=Windows");
                }
                else if (attr_platform.Equals("iOS"))
                {
                    GmDefine.TARGET_PRATFORM = GmDefine.PRATFORM.IOS;
                    Debug.Log("platform=iOS");
                }
                else if (attr_platform.Equals("Android"))
                {
                    GmDefine.TARGET_PRATFORM = GmDefine.PRATFORM.ANDROID;
                    Debug.Log("platform=Android");
                }
            }

            string attr_dateTimeFormat = element.GetAttribute("dateTimeFormat");
			// Taken raw, without StringAnalyze, so a missing attribute stores an empty string.
			GmDefine.DATE_FORMAT = attr_dateTimeFormat;
            Debug.Log("GmDefine.DATE_FORMAT = " + GmDefine.DATE_FORMAT);

        }

        /// <summary>
        /// ネットワーク定義解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyNetworkDefine(System.Xml.XmlElement element)
        {

            string attr_def_http_time_min = element.GetAttribute("defaultHttpTimeMin");

            float? value_int = 0;
            // Parsed as FLOAT with a preset of 0.
            value_int = StringAnalyze(attr_def_http_time_min, ANALY_TYPE.FLOAT, value_int) as float?; GmDefine.HTTP_DEFAULT_TIMEMIN = (float)value_int;

        }

        /// <summary>
		/// デバッグフラグ解析
		/// </summary>
		/// <param name="element">Element.</param>
		private void AnalyDebugFlag(System.Xml.XmlElement element)
		{
			
			string attr_debugFlag_LayoutFrameDisp = element.GetAttribute("layoutFrameDisp");
            // Every flag uses a preset of false. The shared variable is reset to false before each
            // attribute, so one flag's result never serves as the next flag's preset.
            bool? value_bool_false = false;
            value_bool_false = StringAnalyze(attr_debugFlag_LayoutFrameDisp, ANALY_TYPE.BOOL, value_bool_false) as bool?;
            GmMain.debugFlag_LayoutFrameDisp = (bool)value_bool_false;

			string attr_debugFlag_httpDisable = element.GetAttribute("httpDisable");
            value_bool_false = false;
            value_bool_false = StringAnalyze(attr_debugFlag_httpDisable, ANALY_TYPE.BOOL, value_bool_false) as bool?;
			GmMain.debugFlag_httpDisable = (bool)value_bool_false;
            Debug.Log("httpDisable = " + value_bool_false);

			string attr_debugFlag_databaseNotNullDisable = element.GetAttribute("databaseNotNullDisable");
            value_bool_false = false;
            value_bool_false = StringAnalyze(attr_debugFlag_databaseNotNullDisable, ANALY_TYPE.BOOL, value_bool_false) as bool?;
			GmMain.debugFlag_DatabaseNotNullDisable = (bool)value_bool_false;

            string attr_debugFlag_databaseDisable = element.GetAttribute("databaseDisable");
            value_bool_false = false;
            value_bool_false = StringAnalyze(attr_debugFlag_databaseDisable, ANALY_TYPE.BOOL, value_bool_false) as bool?;
            GmMain.debugFlag_DatabaseDisable = (bool)value_bool_false;

            string attr_debugFlag_fpsDisp = element.GetAttribute("fpsDisp");
            value_bool_false = false;
            value_bool_false = StringAnalyze(attr_debugFlag_fpsDisp, ANALY_TYPE.BOOL, value_bool_false) as bool?;
            GmMain.debugFlag_FPSDisp = (bool)value_bool_false;

            string attr_debugFlag_cryptDisable = element.GetAttribute("cryptDisable");
            bool? value_bool_false2 = false;
            value_bool_false2 = StringAnalyze(attr_debugFlag_cryptDisable, ANALY_TYPE.BOOL, value_bool_false2) as bool?;
            GmDefine.debug_CryptDisable = (bool)value_bool_false2;
        }

        /// <summary>
        /// スクリーンパラメータ定義要素の解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyScreenParam(System.Xml.XmlElement element)
        {

            string attr_w = element.GetAttribute("w");
            string attr_h = element.GetAttribute("h");
            int? value_int_0 = 0;
            int? value_int_1 = 0;
            value_int_0 = StringAnalyze(attr_w, ANALY_TYPE.INT, value_int_0) as int?;
            value_int_1 = StringAnalyze(attr_h, ANALY_TYPE.INT, value_int_1) as int?;
            // Each size is applied only when the parsed value is non-null and positive; otherwise
            // the existing SCR_W or SCR_H is kept. This lets w and h be given independently.
            if (null != value_int_0)
            {
                if (0 < (int)value_int_0)
                {
                    GmDefine.SCR_W = (int)value_int_0;
                }
            }
            if (null != value_int_1)
            {
                if (0 < (int)value_int_1)
                {
                    GmDefine.SCR_H = (int)value_int_1;
                }
            }

            // Each aspect value is that side's share of width plus height, so the two always sum
            // to 1. Putting the sum in a float keeps the division fractional.
            float size_w_h = GmDefine.SCR_W + GmDefine.SCR_H;
			GmDefine.SCR_ASPECT_X = mAspectX =  GmDefine.SCR_W / size_w_h;
			GmDefine.SCR_ASPECT_Y = mAspectY =  GmDefine.SCR_H /  size_w_h;

			// SCR_W and SCR_H are floats, so this is floating-point division. For example, a
			// 1080-wide display with SCR_W 640 gives 1.6875.
			GmDefine.SCR_RATE_X = UnityEngine.Screen.width / GmDefine.SCR_W;
			GmDefine.SCR_RATE_Y = UnityEngine.Screen.height / GmDefine.SCR_H;

			//スプライト一辺がスクリーン比に等しいときのもの
			if(GmDefine.SCR_RATE_X < GmDefine.SCR_RATE_Y)
			{
				// Both rates are clamped to the smaller one so content scales uniformly and fits
				// on both axes. For a 1280 by 1440 screen with SCR 640 by 480, X is 2 and Y is 3,
				// so Y drops to 2.
				GmDefine.SCR_RATE_Y = GmDefine.SCR_RATE_X;
			}
			else
			{
				// Reached when X is larger or the two are equal, so X takes Y's value.
				GmDefine.SCR_RATE_X = GmDefine.SCR_RATE_Y;
			}


            //カメラの設定 ---------------------------

            //各レイヤーのカメラを設定
            //メインカメラの設定
            UnityEngine.Vector3 camPos = new UnityEngine.Vector3(0.0f, 0.0f, -1000.0f);
            // The main camera clears nothing, and with the cullingMask of 0 set below it draws no
            // layers. It still takes the screen frame rect from CalcScreenFrame.
            UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.Nothing;
            UnityEngine.Camera.main.transform.position = camPos;
            UnityEngine.Camera.main.orthographic = true;
            UnityEngine.Camera.main.near = 1.0f;
            UnityEngine.Camera.main.far = 264.0f;
            // The orthographic size follows the clamped scale rate, not the pixel height.
            UnityEngine.Camera.main.orthographicSize = GmDefine.SCR_RATE_X;
            UnityEngine.Rect screenRect = GmDefine.CalcScreenFrame();
            UnityEngine.Camera.main.rect = screenRect;
            UnityEngine.Camera.main.cullingMask = 0;
            UnityEngine.Camera.main.depth = 0;

            //各レイヤー用のカメラを作成
            for (int i = 0; i < 18; i++)
            {
                // One GameObject with a Camera is created for each layer index from 0 to 17. It is
                // stored at the same index in GmMain.cameraObject, which must have at least 18
                // slots. Reading a second ScreenParam creates another 18 and replaces the stored
                // references.
                string camName = "LayerCamera" + i;
                UnityEngine.GameObject camObj = new UnityEngine.GameObject(camName);
                UnityEngine.Camera cam = camObj.AddComponent<UnityEngine.Camera>();
                GmMain.cameraObject[i] = camObj;
                // The Camera reference is not kept; the camera is reached through the stored
                // GameObject.
                MyDebug.UNUSED_VARIABLE(cam);
            }

            // Called after every slot is filled, so setting up the layer cameras is left to
            // GmMain.LayerCameraAllReset.
            GmMain.LayerCameraAllReset();


        }

        /// <summary>
        /// スタートレイアウトの解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyStartLayout(System.Xml.XmlElement element)
        {

            string attr_src = element.GetAttribute("src");
            GmXMLLayout xmlLayout = new GmXMLLayout();
            // The as cast yields null when LoadFile returns anything other than a GmObjLayout, and
            // that case takes the failure branch.
            GmObjLayout lay = xmlLayout.LoadFile(attr_src, null, 0) as GmObjLayout;

            if (null != lay)
            {
                GmMain.SetBaseLayout(lay);
                //システムSEのレイアウトを設定
                if (null != GmMain.GetSystemSoundLayout())
                {
                    // If SystemSound was read first, its layout is attached here. AnalySystemSound
                    // handles the opposite order, so the sound layout joins the base layout either
                    // way.
                    GmMain.GetBaseLayout().AddObject(GmMain.GetSystemSoundLayout());
                }

                Debug.Log("layout[" + attr_src + "]は読み込めました");
            }
            else
            {
                Debug.Log("layout[" + attr_src + "]は読み込めませんでした");
            }
        }

        /// <summary>
        /// 拡張用(外部から流れ込んでくる)データベースの解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyExDatabase(System.Xml.XmlElement element)
        {

            string attr_name = element.GetAttribute("name");
            // The path stores the raw name attribute, before StringAnalyze runs on it.
            GmDefine.EXDATABASE_PATH = attr_name;
            string attr_src = element.GetAttribute("src");
            Debug.Log("name=" + attr_name);
            Debug.Log("src=" + attr_src);

            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            attr_src = StringAnalyze(attr_src, ANALY_TYPE.STRING, attr_src) as string;

            //まずはXMLの読み込み
            GmXMLDatabase xmlDatabase = new GmXMLDatabase();
            // db is null if LoadFile returns something other than a GmSQLiteDatabase, and it is
            // registered as it is.
            GmSQLiteDatabase db = xmlDatabase.LoadFile(attr_src, null, 0) as GmSQLiteDatabase;

            //システムに登録
            GmMain.SetExDatabase(db);
        }

        /// <summary>
        /// システムサウンドの解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalySystemSound(System.Xml.XmlElement element)
        {

            string attr_name = element.GetAttribute("name");
            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            // The sound names are stored after StringAnalyze, unlike the database paths, which
            // keep the raw attribute.
            GmDefine.SYSTEM_SOUND_NAME = attr_name;

            attr_name = element.GetAttribute("buttonOnTapDefault");
            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            GmDefine.SYSTEM_SOUND_BUTTONONTAPDEFAULT = attr_name;

            attr_name = element.GetAttribute("buttonOnLongTouchDefault");
            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            GmDefine.SYSTEM_SOUND_BUTTONONLONGTOUCHDEFAULT = attr_name;


            string attr_src = element.GetAttribute("src");
            attr_src = StringAnalyze(attr_src, ANALY_TYPE.STRING, attr_src) as string;
            GmXMLLayout xmlLayout = new GmXMLLayout();
            GmObjLayout lay = xmlLayout.LoadFile(attr_src, null, 0) as GmObjLayout;

            if (null != lay)
            {

                // If StartLayout came first, the sound layout is added to the base layout now. It
                // is stored with SetSystemSoundLayout in both cases so a later StartLayout can add
                // it.
                if (null != GmMain.GetBaseLayout())
                {
                    GmMain.GetBaseLayout().AddObject(lay);
                }

                GmMain.SetSystemSoundLayout(lay);

                Debug.Log("layout[" + attr_src + "]は読み込めました");
            }
            else
            {
                Debug.Log("layout[" + attr_src + "]は読み込めませんでした");
            }

            string attr_baseVolume = element.GetAttribute("baseVolume");
            float? value_baseVolume = 1.0f;
            // Each of the four volumes starts from a preset of 1, and the variable is reset to 1
            // before every read.
            value_baseVolume = StringAnalyze(attr_baseVolume, ANALY_TYPE.FLOAT, value_baseVolume) as float?; GmDefine.SOUNDBASE_VOLUME = (float)value_baseVolume;
            attr_baseVolume = element.GetAttribute("baseBgmVolume");
            value_baseVolume = 1.0f;
            value_baseVolume = StringAnalyze(attr_baseVolume, ANALY_TYPE.FLOAT, value_baseVolume) as float?; GmDefine.BGMBASE_VOLUME = (float)value_baseVolume;
            attr_baseVolume = element.GetAttribute("baseSeVolume");
            value_baseVolume = 1.0f;
            value_baseVolume = StringAnalyze(attr_baseVolume, ANALY_TYPE.FLOAT, value_baseVolume) as float?; GmDefine.SEBASE_VOLUME = (float)value_baseVolume;
            attr_baseVolume = element.GetAttribute("baseVoiceVolume");
            value_baseVolume = 1.0f;
            value_baseVolume = StringAnalyze(attr_baseVolume, ANALY_TYPE.FLOAT, value_baseVolume) as float?; GmDefine.VOICE_BASEVOLUME = (float)value_baseVolume;

            string attr_bgmFadeTime = element.GetAttribute("bgmFadeTime");
            // The fade time also has a preset of 1.
            float? value_bgmFadeTime = 1.0f;
            value_bgmFadeTime = StringAnalyze(attr_bgmFadeTime, ANALY_TYPE.FLOAT, value_bgmFadeTime) as float?;
			GmDefine.SOUND_DEFAULT_FADE_TIME = (float)value_bgmFadeTime;


        }

        /// <summary>
        /// ユーザメインの解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyUserMain(System.Xml.XmlElement element)
        {

            string attr_class = element.GetAttribute("class");
            // A missing class attribute gives an empty string, so no user main is created.
            if (0 < attr_class.Length)
            {
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // CreateInstance looks up the type by its full name in the executing assembly and
                // calls its parameterless constructor. It returns null when no such type exists
                // there.
                object obj = myAssembly.CreateInstance(attr_class);

                if (null == obj)
                {
                    Debug.Log("class[" + attr_class + "]は見つかりませんでした。");
                    return;
                }

                GmMain.GmUserMain task = obj as GmMain.GmUserMain;
                if (null == task)
                {
                    Debug.Log("class[" + attr_class + "]はGmUserMain型ではありません。");

                }
                else
                {
                    // OnCreate runs before registration, so the user main is already initialised
                    // when GmMain receives it.
                    task.OnCreate();
                    GmMain.SetUserMain(task);
                }
            }
        }

        /// <summary>
        /// ユーザデータベースの解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyUserDatabase(System.Xml.XmlElement element)
        {

            string attr_name = element.GetAttribute("name");
            // Stored raw, before StringAnalyze, like the other database paths.
            GmDefine.USERDATABASE_PATH = attr_name;
            string attr_src = element.GetAttribute("src");
            Debug.Log("name=" + attr_name);
            Debug.Log("src=" + attr_src);

            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            attr_src = StringAnalyze(attr_src, ANALY_TYPE.STRING, attr_src) as string;

            //まずはXMLの読み込み
            GmXMLDatabase xmlDatabase = new GmXMLDatabase();
            GmSQLiteDatabase db = xmlDatabase.LoadFile(attr_src,null,0) as GmSQLiteDatabase;

            //システムに登録
            GmMain.SetUserDatabase(db);
        }

        /// <summary>
        /// マスタデータベースの解析
        /// </summary>
        /// <param name="element">Element.</param>
        private void AnalyMasterDatabase(System.Xml.XmlElement element)
        {

            string attr_name = element.GetAttribute("name");
            GmDefine.MASTERDATABASE_PATH = attr_name;
            string attr_src = element.GetAttribute("src");
            Debug.Log("name=" + attr_name);
            Debug.Log("src=" + attr_src);

            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            attr_src = StringAnalyze(attr_src, ANALY_TYPE.STRING, attr_src) as string;


            // Built from the raw name attribute held in MASTERDATABASE_PATH, under the platform's
            // persistentDataPath.
            string DatabasePath = UnityEngine.Application.persistentDataPath + "/" + GmDefine.MASTERDATABASE_PATH;
            if (!System.IO.File.Exists(DatabasePath))
            {
                // When no local database file exists, the server version is set to 0 before the
                // master database is loaded.
                GmDefine.CURRENT_SERVER_APP_VERSION = 0;
                Debug.Log("dbファイルがないのでマスター取り直し");
            }

            //まずはXMLの読み込み
            GmXMLDatabase xmlDatabase = new GmXMLDatabase();
            // Registered as returned, null included.
            GmSQLiteDatabase db = xmlDatabase.LoadFile(attr_src, null, 0) as GmSQLiteDatabase;


            //システムに登録
            GmMain.SetMasterDatabase(db);

        }

        /// <summary>
        /// シーン定義要素の解析
        /// </summary>
        /// <param name="element">Element.</param>
        void AnalySceneDefine(System.Xml.XmlElement element)
        {

            // Missing attributes come back as empty strings, so attr_class.Length can be read
            // below even when fadeListener is absent.
            string attr_start = element.GetAttribute("start");
            string attr_home = element.GetAttribute("home");
            string attr_class = element.GetAttribute("fadeListener");
            string attr_www = element.GetAttribute("www");
            attr_start = StringAnalyze(attr_start, ANALY_TYPE.STRING, attr_start) as string;
            GmMain.SetStartSceneName(attr_start);
            attr_home = StringAnalyze(attr_home, ANALY_TYPE.STRING, attr_home) as string;
            GmMain.SetHomeSceneName(attr_home);

            // The start scene name also becomes the scene manager's topPageName.
            GmMain.GetSceneManager().topPageName = attr_start;

            if (!string.IsNullOrEmpty(attr_www))
            {
                GmXMLWWW xmlwww = new GmXMLWWW();
                // gParamObject and gGroupID are not declared in this class; they are passed
                // straight to the www loader.
                xmlwww.LoadFile(attr_www, gParamObject, gGroupID);
            }

            // The listener is the last step, so the early return on a missing class skips only its
            // registration.
            if (attr_class.Length > 0)
            {
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                object obj = myAssembly.CreateInstance(attr_class);

                if (null == obj)
                {
                    Debug.Log("class[" + attr_class + "]は見つかりませんでした。");
                    return;
                }

                GmScene.FadeInOutListener task = obj as GmScene.FadeInOutListener;
                if (null == task)
                {
                    Debug.Log("class[" + attr_class + "]はGmScene.FadeInOutListener型ではありません。");

                }
                else
                {
                	// Registered as the default listener, which AnalyScene gives to each scene
                	// created afterward as its fade-out listener.
                	GmMain.SetDefaultFadeListener(task);
                }
            }

        }

        /// <summary>
        /// シーンの解析
        /// </summary>
        /// <param name="element">Element.</param>
        void AnalyScene(System.Xml.XmlElement element)
        {

            string attr_class = element.GetAttribute("class");
            string attr_name = element.GetAttribute("name");
            string attr_group = element.GetAttribute("group");
            string attr_childID = element.GetAttribute("childID");
            string attr_layout = element.GetAttribute("layout");
            string attr_layoutUrl = element.GetAttribute("layoutUrl");
            string attr_www = element.GetAttribute("www");
            string attr_bgm = element.GetAttribute("bgm");
            string attr_bgmUrl = element.GetAttribute("bgmUrl");
            string attr_intro = element.GetAttribute("intro");
            string attr_introUrl = element.GetAttribute("introUrl");

            GmScene scene = null;
            int? value_int_0 = 0;
            int? value_int_1 = 0;

            // group and childID both start from a preset of 0.
            value_int_0 = StringAnalyze(attr_group, ANALY_TYPE.INT, value_int_0) as int?;
            value_int_1 = StringAnalyze(attr_childID, ANALY_TYPE.INT, value_int_1) as int?;

            attr_name = StringAnalyze(attr_name, ANALY_TYPE.STRING, attr_name) as string;
            attr_layout = StringAnalyze(attr_layout, ANALY_TYPE.STRING, attr_layout) as string;
            attr_layoutUrl = StringAnalyze(attr_layoutUrl, ANALY_TYPE.STRING, attr_layoutUrl) as string;
            attr_bgm = StringAnalyze(attr_bgm, ANALY_TYPE.STRING, attr_bgm) as string;
            attr_bgmUrl = StringAnalyze(attr_bgmUrl, ANALY_TYPE.STRING, attr_bgmUrl) as string;
            attr_intro = StringAnalyze(attr_intro, ANALY_TYPE.STRING, attr_intro) as string;
            attr_introUrl = StringAnalyze(attr_introUrl, ANALY_TYPE.STRING, attr_introUrl) as string;

            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The scene is built through a constructor taking the name and the group as an int,
            // chosen by argument types. The class attribute must be a type name found in the
            // executing assembly. A missing type gives null.
            object obj = myAssembly.CreateInstance(attr_class, false, System.Reflection.BindingFlags.CreateInstance, null, new object[] { attr_name, (int)value_int_0 }, null, null);

            if (null == obj)
            {
                Debug.Log("class[" + attr_class + "]が見つかりませんでした。");
                return;
            }

            scene = obj as GmScene;
            if (null != scene)
            {
                // Fade-in is left unset. Fade-out takes the default listener that AnalySceneDefine
                // registered for the enclosing SceneDefine.
                scene.fadeInListener = null;
                scene.fadeOutListener = GmMain.GetDefaultFadeListener();
                scene.layoutName = attr_layout;
                scene.layoutUrl = attr_layoutUrl;
                // wwwName takes the raw www attribute, which is not passed through StringAnalyze.
                scene.wwwName = attr_www;

                scene.bgmFilePath = attr_bgm;
                scene.bgmURL = attr_bgmUrl;
                scene.introFilePath = attr_intro;
                scene.introURL = attr_introUrl;

                // childID is set after construction, unlike the group, which goes to the
                // constructor.
                scene.childID = (int)value_int_1;
                GmMain.GetSceneManager().AddScene(scene);
            }
            else
            {
                obj = null;
                Debug.Log("class[" + attr_class + "]はGmScene型ではありません。");
            }
        }
    }
}
