/*
 * Shows the second logo screen while asking the server whether the user exists and, if so,
 * reloading all user data into the local database. The constructor stores the instance in a static
 * field, and static helpers let other code start the same requests and read their completion and
 * error flags. WWW_IDCheck waits for the HTTP manager to finish and records any error. It then
 * either marks user data complete when there is no user or chains WWW_GetUserAll. OnUpdate moves
 * to the title scene after three seconds, once the ID check has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelteNix;
using User;

namespace GameScene
{
	/// <summary>
	/// ロゴシーン2
	/// </summary>
	public class SceneLogo2 : User.Scene
	{
		public const int WWW_ID_CHECK = 1;
		public const int WWW_GETUSERALL = 2;

		private float					time = 0.0f;
		/// <summary>
		/// Last constructed instance; every static member except __dump dereferences it without a
		/// check, so a scene must have been constructed before they are called.
		/// </summary>
		private static SceneLogo2		__Me;
		
		private bool					isSyncIDCheck;
		private bool					isErrorIDCheck;
		private bool					isSyncGetUserData;
		private bool					isErrorGetUserData;
		
		protected int					userId;
		protected int					exist;
		
		public SceneLogo2( string name, int groupID ) : base( name, groupID )
		{
			__Me = this;
		}
		
		/// <summary>
		/// Stores the values on the current instance; WWW_IDCheck reads exist after its request
		/// completes to choose the next step.
		/// </summary>
		public static void notifyUser( int userId, int exist )
		{
			__Me.userId = userId;
			__Me.exist  = exist;
		}

		public static bool  IsSyncGetUserData()
		{
			return __Me.isSyncGetUserData;
		}
		
		public static bool  IsSyncUserExist()
		{
			return __Me.isSyncIDCheck;
		}
		
		public static bool  IsErrorGetUserData()
		{
			return __Me.isErrorGetUserData;
		}
		
		public static bool  IsErrorUserExist()
		{
			return __Me.isErrorIDCheck;
		}
		
		
		//プロパティ
		public static bool IsUserExist
		{
			// True only when exist is non-zero and userId is positive; exist 1 with userId 0 still
			// gives false.
			get {
				if ( __Me.exist == 0 ){	return false; }
				if ( __Me.userId <= 0 ){return false; }
				return true;
			}
		}

		
		public static void __dump()
		{
			if ( __Me == null ){ Debug.LogWarning("__Me is NULL"); return; }
			Debug.Log( "" + __Me.exist + "," + __Me.userId );
		}
		
		/// <summary>
		/// ユーザーIDチェック（スタートログイン）
		/// </summary>
		/// <param name="popupOpenFlag">true:ポップアップを開く false:開かない</param>
		/// <param name="sync">true:完了までブロック false:非同期で実行</param>
		public static void WWW_IDCheck_RUN( bool sync, bool popupOpenFlag  )
		{
			// Runs the coroutine on the GmMain object, so it continues after this call returns;
			// sync only sets the scene manager's flag.
			GmMain.gGmMain.StartCoroutine( __Me.WWW_IDCheck( sync, popupOpenFlag ) );
		}
		
		public static void WWW_GetUserAll_RUN( bool sync, bool popupOpenFlag )
		{
			GmMain.gGmMain.StartCoroutine( __Me.WWW_GetUserAll( sync, popupOpenFlag ) );
		}
		
		/// <summary>
		/// シーン初期化処理
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			//レイアウト読み込み
			GmXMLLayout loader = new GmXMLLayout();
			GmObjLayout lyt_root = loader.LoadFile( "Layout/Title/LayoutLogo2", this ) as GmObjLayout;
			GmMain.GetBaseLayout().AddObjectAndFit( lyt_root );

			fadeInListener 		= GmMain.GetWhiteFadeListener();
			fadeOutListener 	= GmMain.GetWhiteFadeListener();
			

			// Flags and user values are reset before the first check, so values from an earlier
			// visit cannot satisfy OnUpdate.
			isSyncIDCheck		= false;
			isSyncGetUserData	= false;
			isErrorIDCheck		= false;
			isErrorGetUserData	= false;
			exist				= 0;
			userId				= 0;
			GmMain.gGmMain.StartCoroutine( WWW_IDCheck(false,false) );
		}
		
		public override void state_checkMaintenance()
		{
			changeState( User.Scene.STATE.UPDATE );
		}
		

		/// <summary>
		/// ユーザーIDチェック
		/// </summary>
		/// <param name="sync">true:完了を待つ　false:待たない</param>
		private IEnumerator WWW_IDCheck( bool sync, bool popupOpenFlag )
		{
			isSyncIDCheck		= false;
			isSyncGetUserData	= false;
			isErrorIDCheck = false;
			GmMain.GetSceneManager().WWWSyncFlag = sync;
			GmMain.GetBaseLayout().touchEnable 	 = true;
			GmMain.GetHttpManager().setWWWErrorPopupOpen( popupOpenFlag );
			
			WWWStart( "WWW/System/WWW_IDCheck", this, WWW_ID_CHECK );
			// Yields one frame after starting the request before polling isSyncWWW.
			yield return 0;
			while ( GmMain.GetSceneManager().isSyncWWW == false )
			{
				yield return 0;
			}
			Debug.Log("ユーザー exist :"+exist + ", userid " + userId );
			
			isSyncIDCheck = true;
			isErrorIDCheck = GmMain.GetHttpManager().isErrInfoExist();
			if( isErrorIDCheck )
			{
				Debug.LogWarning( "IDチェック エラーあった" );
			}
			
			
			
			//ユーザーが存在しない.
			if ( exist == 0 )
			{
				// With no user there is nothing to fetch, so user data is marked complete here; an
				// exist value other than 0 or 1 leaves it false.
				isSyncGetUserData = true;
			}
			
			//ユーザーが存在する.
			if ( exist == 1 )
			{
				//通常サーバと通信してユーザーデータベースを更新.
				GmMain.gGmMain.StartCoroutine( WWW_GetUserAll(false,false) );
				
			}
		}
		
		
		/// <summary>
		/// 既にカードレベル修正レスポンス処理を受信済み. true 受信済み
		/// </summary>
		/// <returns></returns>
		private bool isAlreadyUpdateCardLevel()
		{
			// A missing key reads as 0; any non-zero stored value counts as already received.
			int alredyFlag = PlayerPrefs.GetInt("SAVEKEY_UPDATE_CARD_LEVEL_KEY",0);
			
			if ( alredyFlag == 0 ) { return false; }
			
			return true;
		}
		
		/// <summary>
		/// ユーザーデータ全てを取得
		/// </summary>
		/// <param name="sync">true:完了を待つ false:待たない</param>
		/// <param name="popupOpenFlag">true:ポップアップを開く false:開かない</param>
		/// <returns></returns>
		private IEnumerator WWW_GetUserAll( bool sync, bool popupOpenFlag )
		{

			isSyncGetUserData 	= false;
			isErrorGetUserData = false;
			
			//クライアントdb初期化
			GmMain.GetUserDatabase().DropTableAll();
			// The whole local user database is dropped and re-initialised before the request, so
			// its contents come only from this response.
			GmMain.GetUserDatabase().Init();
			GmMain.GetSceneManager().WWWSyncFlag = sync;
			GmMain.GetBaseLayout().touchEnable 	 = true;
			GmMain.GetHttpManager().setWWWErrorPopupOpen( popupOpenFlag );
			
			//サーバー側にてレスポンスを変更する。
			int version = 18;
			// A server version above 18, such as 19, uses the card-level adjusting request until
			// the saved flag is set; version 18 or lower always uses the plain request.
			if ( GmDefine.CURRENT_SERVER_APP_VERSION > version )
			{
				Debug.LogError( "oooooo WWW_GetUserAllWithAdjustCardLevel:" + GmDefine.CURRENT_SERVER_APP_VERSION );
				//一度も受信したことがない場合はトランザクション新規で（ユーザーIDカラム新規で）レスポンス
				if ( !isAlreadyUpdateCardLevel() )
				{
					WWWStart( "WWW/System/WWW_GetUserAllWithAdjustCardLevel", this, WWW_GETUSERALL );
				}
				else
				{
					//２回目以降 ユーザーがロードするたびにDBを新規で更新するってこと・・・
					WWWStart( "WWW/System/WWW_GetUserAll", this, WWW_GETUSERALL ); 
				}
			}
			else
			{
				Debug.LogError( "xxxxxx WWW_GetUserAllWithAdjustCardLevel:" + GmDefine.CURRENT_SERVER_APP_VERSION );
				WWWStart( "WWW/System/WWW_GetUserAll", this, WWW_GETUSERALL );
			}
			
			yield return 0;
			
			//サーバ通信
			while ( GmMain.GetSceneManager().isSyncWWW == false )
			{
				yield return 0;
			}
			
			// The error flag is set before the sync flag, so anything polling IsSyncGetUserData
			// already sees the final error state.
			isErrorGetUserData  = GmMain.GetHttpManager().isErrInfoExist();
			isSyncGetUserData	= true;//全ての処理終了後に行うこと.
			
			if ( isErrorGetUserData )
			{
				Debug.LogWarning( "ユーザーデータ取得 エラーあった" );
			}

		}
		

		/// <summary>
		/// シーン更新処理
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			//IDチェックが終わり、かつ、3秒以上経過
			if ( time >= 3.0f && isSyncIDCheck )
			{
				nextScene = "SCENE_TITLE";
			}
			
			// Time is added after the check, so the move happens on the frame after three seconds
			// have passed; it does not wait for the user data fetch.
			time += Time.deltaTime;
		
		}


		public override void OnRelease()
		{
			base.OnRelease();
			GmMain.GetBaseLayout().ReleaseObject( "RootLayout" ); //破棄
		}
	}// SceneLogo2::class
	
}// GameScene::namespace
