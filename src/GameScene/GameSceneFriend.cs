/*
 * Two popup scenes share one pattern: OnInit turns off touch on the lower layout, then builds and
 * shows a dialog wired to this scene's callbacks; OnPostFadeOut finalizes the dialog, and
 * OnRelease turns touch back on. SceneGetFriendPoint passes a friend status to its dialog, and OK
 * sets nextScene to SCENE_N_QUEST. SceneFriendRequest sends the battle result's supporter user ID
 * through the friend-request WWW call when Yes is pressed. No, a successful call, or error code 2
 * all set nextScene to SCENE_N_QUEST.
 */
using Common;

using WelteNix;

namespace GameScene
{
	//　フレンドポイント取得
	public class SceneGetFriendPoint : User.Scene
	{
		//　ダイアログ
		protected DialogFPGet	m_FPGet;
		
		private int	m_friendStatus;
		public		SceneGetFriendPoint( string name, int groupID ) : base(name, groupID) {}
		
		public override void OnInit()
		{
			base.OnInit();
			
			User.Main.getLytLower().touchEnable = false;
			
			// Status 1 is kept when nextParam[0] does not hold a boxed int, for example when it is
			// null. The `is int` test guards the cast below.
			m_friendStatus = 1;
			
			if( nextParam[0] is int)
			{
				m_friendStatus = (int) nextParam[0] ;
			}
			
			//　取り出したフレンズポイントを表示する
			m_FPGet	= new DialogFPGet();
			m_FPGet.setCallbackOnOK( OnOK );
			m_FPGet.setFriendStatus( m_friendStatus );
			m_FPGet.Init( layout );
			m_FPGet.Show();
		}
		
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();
			m_FPGet.finalize();
		}
		
		public override void OnRelease()
		{
			base.OnRelease();
			User.Main.getLytLower().touchEnable = true;
		}
		
		public void OnOK()
		{
			nextScene = "SCENE_N_QUEST";
		}
	}
	
	//　フレンドリクエスト
	public class SceneFriendRequest : User.Scene
	{
		public			SceneFriendRequest( string name, int groupID ) : base(name, groupID) {}
		
		//　ダイアログ
		protected DialogFriendRequest	m_FReq;
		
		public override void OnInit()
		{
			base.OnInit();
			
			User.Main.getLytLower().touchEnable = false;

			m_FReq	= new DialogFriendRequest();
			m_FReq.Init( layout );
			m_FReq.setCallbackYesNo( OnYes, OnNo );
			m_FReq.Show();
		}
		
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();
			m_FReq.finalize();
		}
		
		public override void OnRelease()
		{
			base.OnRelease();
			User.Main.getLytLower().touchEnable = true;
		}
		
		public void OnYes()
		{
			int supID = GameDocument.Doc.BatResult_getSupUserID();
			// The supporter ID is added to wwwParamList before WWWStart runs with request number
			// 0.
			wwwParamList.Add(supID);
			Debug.LogWarning("toUserId : " + supID);
			WWWStart( "WWW/Friend/WWW_FriendRequest", 0 , false);
		}
		
		public void OnNo()
		{
			nextScene = "SCENE_N_QUEST";
		}
		
		public override void OnWWWSuccess( int wwwNo )
		{
			base.OnWWWSuccess( wwwNo );
			
			nextScene = "SCENE_N_QUEST";
			// Touch is also turned back on here, so the lower layout is usable before OnRelease
			// runs.
			User.Main.getLytLower().touchEnable = true;
		}
		
		public override void OnWWWFailure( int wwwNo, int errNo )
		{
			base.OnWWWFailure( wwwNo, errNo );
			
			switch( errNo )
			{
			// Error 1 repeats the same request with the same supporter ID. Nothing counts the
			// retries, so each error 1 sends the request again.
			case 1 :
				{
					int supID = GameDocument.Doc.BatResult_getSupUserID();
					wwwParamList.Add(supID);
					Debug.LogWarning("toUserId : " + supID);
					WWWStart( "WWW/Friend/WWW_FriendRequest", 0 , false);
				}
				break;
				
			// Error 2 gives up and returns to the quest scene. With any other code, the scene
			// stays as the base handler leaves it.
			case 2 :
				{
					nextScene = "SCENE_N_QUEST";
					User.Main.getLytLower().touchEnable = true;
				}
				break;
			}
		}
	}
}
