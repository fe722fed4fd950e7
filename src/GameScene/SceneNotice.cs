/*
 * Shows a notice screen that moves to the start scene after three seconds or on the first tap.
 * OnInit loads the notice layout, registers the scene as its touch listener and enables touch, and
 * OnRelease removes the layout and turns touch off again.
 */
using UnityEngine;
using WelteNix;
using User;

namespace GameScene
{
	public class SceneNotice : Scene, GmInputManager.TouchListener
	{
		protected float			mTimer;

		public SceneNotice(string name, int groupID) : base( name, groupID )
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			
			Debug.Log("Notice OnInit");
			
			GmXMLLayout loader = new GmXMLLayout();
			GmObjLayout lyt_root = loader.LoadFile( "Layout/Title/LayoutNotice", this ) as GmObjLayout;
			GmMain.GetBaseLayout().AddObjectAndFit( lyt_root );
			lyt_root.Init();
			// Registering this scene makes OnTap run, so a tap can end the scene before the timer
			// does.
			lyt_root.touchListener 					= this;
			GmMain.GetBaseLayout().touchEnable 		= true;
			lyt_root.touchEnable 					= true;
			fadeOutListener 						= GmMain.GetWhiteFadeListener();
			
			mTimer 			= 0.0f;
			
			//メニュー選択ボタンを戻す
			LowerMenuReset();
			
			return;
		}

		/// <summary>
		/// シーン更新処理
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			mTimer += Time.deltaTime;
			// mTimer sums frame times, so the switch happens after about three seconds whatever
			// the frame rate.
			if ( mTimer >= 3.0f )
			{
				nextScene = GmDefine.STRATSCENE_NAME;
			}
		}
		
		/// <summary>
		/// 指が触れた
		/// </summary>
		public void OnTouchBegan( float x, float y, GmObjDraw touchObj )
		{
		}

		/// <summary>
		/// 指が動いた
		/// </summary>
		public void OnTouchMoved( float x, float y, GmObjDraw touchObj )
		{
		}

		/// <summary>
		/// 指が離れた
		/// </summary>
		public void OnTouchEnded( float x, float y, GmObjDraw touchObj )
		{
		Debug.Log("OnTouchEnded");
		}

		/// <summary>
		/// 指がタップした
		///	※このメソッドは1度の入力に対して
		///	　BEGAN -> (MOVED) -> ENDED -> TAP
		///	　の順でコールされます
		/// </summary>
		public void OnTap( float x, float y, GmObjDraw touchObj )
		{
		Debug.Log("OnTap");
			nextScene = GmDefine.STRATSCENE_NAME;
		}

		/// <summary>
		/// 指が長く触れた
		/// </summary>
		/// <remarks>
		/// ※このメソッドは1度の入力に対して
		///	　BEGAN -> (MOVED) -> ENDED -> LONG_TOUCH
		///	　の順でコールされます
		///	※Tapとは排他
		/// </remarks>
		public void OnLongTouch( float x, float y, GmObjDraw touchObj )
		{
		}

		/// <summary>
		/// シーン解放処理
		/// </summary>
		public override void OnRelease()
		{
			// Removes the notice layout and disables touch on the base layout before the base
			// release runs.
			GmMain.GetBaseLayout().ReleaseObject( "Notice" );
			GmMain.GetBaseLayout().touchEnable = false;
			base.OnRelease();
			Debug.Log("nextScene : " + nextScene);
		}
		
		private void LowerMenuReset()
		{
			GmObjLayout layout = GmMain.GetBaseLayout();
			GmObjSprite visiSQ = layout.FindObject( "choice_quest" ) as GmObjSprite;
			// choice_other is hidden only when choice_quest is visible; otherwise both sprites
			// keep their current state.
			if(visiSQ.visible == true)
			{
				visiSQ.visible = true;
				visiSQ = layout.FindObject( "choice_other" ) as GmObjSprite;
				visiSQ.visible = false;
			}

		}
	}
}
