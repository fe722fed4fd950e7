/*
 * Makes a sprite act as a touch button. Tap, touch-began and long-touch handlers record the button
 * as the scene manager's selection, may play a sound or set the next scene, and call a method
 * named by a string on eventCallbackObject through reflection, passing the button. A handled tap
 * or long touch sets mIsTap, which blocks further taps and long touches until OnUpdate has counted
 * half a second of frames and restored the saved colour and alpha. setEventCallback attaches a
 * callback object to a button found by name in a layout.
 */
using UnityEngine;
using System.Reflection;
using System;



namespace WelteNix
{
	public class GmObjButton : GmObjSprite
	{
		public bool isPlayDisSE{ get; set; }
		
		protected bool	mIsTap;
		/// <summary>
		/// Seconds of tap feedback counted so far, advanced by a fixed 1/FPS per frame.
		/// </summary>
		protected float	mTapAnimCounter = 0;
		
		/// <summary>
		/// Colour and alpha to restore when the tap feedback ends; captured at construction and
		/// again at each handled tap or long touch.
		/// </summary>
		float	mBackUpR;
		float	mBackUpG;
		float	mBackUpB;
		float	mBackUpA;

		public	bool		tapEnable		{	get;set;	}
		public	bool		longTouchEnable	{	get;set;	}
		
		public	object		eventCallbackObject			{	get;set;	}
		public	string 		touchBeganCallbackMethodName{	get;set;	}
		public	string 		tapEventCallbackMethodName	{	get;set;	}
		public	GmObjSound	tapEventPlaySound			{	get;set;	}
		public	string 		longTouchEventCallbackMethodName			{	get;set;	}
		public	GmObjSound	longTouchEventPlaySound	{	get;set;	}
		public string nextSceneName {get;set;}
		public string		isNonSelectAnim{ get; set; }

		public	bool		isPlaySound		{	get;set;}
		
		public GmObjButton( string ID, string filename, string url, int animNo, GmObjDraw.LAYER layer, int pri, 
							float posX, float posY, float width, float height, GmObjDraw.ANCHOR anchor, float _alpha, bool visible, 
							object onEventCallbaclObj,
							string onTapCallbackMethodName, string onLongTouchCallbackMethodName, 
							string touchBeganCallbackMethodName,
							string _nextSceneName, float texW, float texH, bool isLoadForce
									) : base( ID, filename, url, animNo, layer, pri, posX, posY, width, height, anchor, _alpha, visible, texW, texH, isLoadForce,false )
		{
			mIsTap = false;
			tapEnable = true;
			longTouchEnable = true;
			
			this.touchBeganCallbackMethodName= touchBeganCallbackMethodName;
			this.eventCallbackObject		= onEventCallbaclObj;
			tapEventCallbackMethodName		= onTapCallbackMethodName;
			longTouchEventCallbackMethodName = onLongTouchCallbackMethodName;
			nextSceneName                   = _nextSceneName;
			mBackUpR = colorR;
			mBackUpG = colorG;
			mBackUpB = colorB;
			mBackUpA = alpha;
			isPlayDisSE=false;
			isPlaySound = true;
			tapEventPlaySound= null;
		}
		
		public override	void	OnInit()
		{
			base.OnInit();
		}
		
		/// <summary>
		/// 解体処理
		/// </summary>
		public override void OnRelease ()
		{     
			tapEventPlaySound			=	null;
			eventCallbackObject			=	null;
			longTouchEventPlaySound		=	null;
			base.OnRelease();
		}
		
		/// <summary>
		/// 毎フレーム呼ばれる命令
		/// </summary>
		public override	void OnUpdate()
		{
			base.OnUpdate();

			if (mIsTap) 
			{
			
				// Counts frames, not real time: if GmDefine.FPS were 60, the feedback would last
				// 30 updates however long they took.
				mTapAnimCounter += 1f / GmDefine.FPS;

				if (mTapAnimCounter >= 0.5) {		// 小数誤差考慮

					colorR = mBackUpR;
					colorG = mBackUpG;
					colorB = mBackUpB;
					alpha = mBackUpA;
					
					mTapAnimCounter = 0;
					mIsTap = false;
				}

			}
		}

		// ------
		// public
		// ------
		#region public
		/// <summary>
		/// タッチが移動しました
		/// </summary>
		public override	void	OnTouchMoved	( float x, float y, GmObjDraw touchObj )
		{	
			base.OnTouchMoved( x, y ,this);
			
			if( touchEnable == false )	return;

			//Tap processing.
			if( ( tapEnable || longTouchEnable ) && touchEnable==true && mIsTap == false && Clipping( x, y ) == false )
			{	
				// When Clipping returns false and the button can react, it shows full colour; in
				// every other case, including a pending tap, RGB is set to 0.5.
				SetColor( 1, 1, 1 );
			}else{
				SetColor( 0.5f, 0.5f, 0.5f );
			}
		}
		
		/// <summary>
		/// タッチが離されました
		/// </summary>
		public override	void	OnTouchEnded	( float x, float y, GmObjDraw touchObj )
		{	
			base.OnTouchEnded( x, y , this);
			
			if( touchEnable == false )	return;
			
			// Only alpha is reset on release; colour comes back through OnTouchMoved or the tap
			// timer.
			alpha = 1;
		}
		
		/// <summary>
		/// タップしました
		/// </summary>
		public override	void	OnTap			( float x, float y, GmObjDraw touchObj )
		{	base.OnTap( x, y, this );
			
			if( touchEnable == false )
			{	
				// A disabled button gives audible feedback only when isPlayDisSE is set and the
				// tap would otherwise have counted.
				if(isPlayDisSE==true &&visible && tapEnable && !mIsTap && !Clipping(x,y) && isPlayDisSE ==true ){
					GmObjSound	sound	=	GmMain.GetSysSe("WARNING");
					if(sound!=null){
						sound.Play(true);
					}
				}
				return;
			}
			//Tap processing.
			if( tapEnable && !mIsTap && !Clipping( x, y ))
			{	
				GmSceneManager smanager	=	GmMain.GetSceneManager();
				smanager.selectObject		=	this.name;
				smanager.selectObjectGroupID=	this.groupID;
				if( tapEventPlaySound != null && isPlaySound == true )
				{
					tapEventPlaySound.Play( true );
					tapEventPlaySound.Update();
				}

				// Saves the colour at the moment of the tap, so the restore in OnUpdate brings
				// back whatever OnTouchMoved last set.
				mBackUpR = colorR;
				mBackUpG = colorG;
				mBackUpB = colorB;
				mBackUpA = alpha;
					
					// A non-empty next scene name is handed to the scene manager and starts the
					// tap lock even without a callback.
					if(nextSceneName!=null &&nextSceneName.Length > 0){
						if(smanager!=null){
							smanager.nextScene = nextSceneName;
						}

						mIsTap = true;
					}
				
				if( eventCallbackObject != null && tapEventCallbackMethodName != null && tapEventCallbackMethodName.Length > 0)
				{
					Type type				=	eventCallbackObject.GetType();
					// Finds public and non-public instance methods by name; the method must take
					// one parameter that accepts this button, and an overloaded name makes
					// GetMethod throw AmbiguousMatchException.
					MethodInfo method		= 	type.GetMethod(tapEventCallbackMethodName,BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
					if( method != null )
					{
						method.Invoke( eventCallbackObject, new object[]{this} );
					}
					else
					{
						Debug.Log( "Button[" + this.name + "]のコールバックメソッド[" + tapEventCallbackMethodName + "]は呼び出せませんでした" );
					}
	
					// The lock is set even when the method was not found.
					mIsTap = true;
				}
			}
		}
		
		/// <summary>
		/// Touch-began ignores tapEnable and the tap lock and plays no sound; it only records the
		/// selection and calls its callback.
		/// </summary>
		public override	void OnTouchBegan ( float x, float y, GmObjDraw touchObj)
		{	base.OnTouchBegan(x, y , this);
//			Tap processing.
			if( !touchEnable )	return;
			
			if( Clipping( x, y ) )
			{	return;
			}
			GmSceneManager smanager	= GmMain.GetSceneManager();
			smanager.selectObject		= this.name;
			smanager.selectObjectGroupID= this.groupID;
			
			if(eventCallbackObject != null && touchBeganCallbackMethodName != null && touchBeganCallbackMethodName.Length > 0)
			{
				Type type				=	eventCallbackObject.GetType();
				MethodInfo method		= 	type.GetMethod(	touchBeganCallbackMethodName,	BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public );
				if( method != null )
				{
					method.Invoke( eventCallbackObject, new object[]{this} );
				}
				else
				{
					Debug.Log( "Button[" + this.name + "]のコールバックメソッド[" + touchBeganCallbackMethodName + "]は呼び出せませんでした" );
				}

			}
		}

		/// <summary>
		/// 長押しタップしました
		/// </summary>
		public override	void	OnLongTouch		( float x, float y, GmObjDraw touchObj )
		{	
			base.OnLongTouch( x, y, this );

			if( touchEnable == false )
			{	return;
			}

			//Tap processing.
			if( longTouchEnable && !mIsTap && !Clipping( x, y ) )
			{
				GmSceneManager smanager	= GmMain.GetSceneManager();
				smanager.selectObject		= this.name;
				smanager.selectObjectGroupID= this.groupID;
				// Without a callback object and method name, a long touch does nothing beyond
				// recording the selection.
				if(eventCallbackObject != null && longTouchEventCallbackMethodName != null && longTouchEventCallbackMethodName.Length > 0)
				{
					mBackUpR = colorR;
					mBackUpG = colorG;
					mBackUpB = colorB;
					mBackUpA = alpha;

					// Full colour is shown during the long touch; OnUpdate restores the saved
					// colour half a second later.
					colorR = 1;
					colorG = 1;
					colorB = 1;
					
					if( longTouchEventPlaySound != null && isPlaySound == true )
					{
						longTouchEventPlaySound.Play(true);
						longTouchEventPlaySound.Update();
					}
										
					Type type				= eventCallbackObject.GetType();
					MethodInfo method		= type.GetMethod(longTouchEventCallbackMethodName,BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public);
					
					if( method != null )
					{
						method.Invoke( eventCallbackObject, new object[]{this} );
					}
					else
					{
						Debug.Log( "Button[" + this.name + "]のコールバックメソッド[" + longTouchEventCallbackMethodName + "]は呼び出せませんでした" );
					}

					mIsTap = true;
				}
			}
		}
		
		#endregion

		#region public
		/// <summary>
		/// Replaces the button's callback object with listener; a missing layout, or an object that
		/// is not a GmObjButton, only logs an error.
		/// </summary>
		public static void	setEventCallback( GmObjLayout layout, string objName, GmObject.EventListener listener )
		{
			_findButton(	layout, 
							objName, 
							(	GmObjButton		obj,
								GmObjLayout		lyt
								)
								=>{	obj.eventCallbackObject = listener;	}
							);
		}
		#endregion
		private static void	_findButton( 
                                    GmObjLayout							lyt,
                                    string								objName,
                                    System.Action<GmObjButton, GmObjLayout>	objGetSuccessCallback	
                                            )
        {
			var	methodName	=	"_findButton";
            if( lyt == null )
            {
				Debug.LogError( methodName + "--- レイアウトが存在していません" );
                return ;
            }
            // The as cast turns a found object of another type into null, which is reported like a
            // missing one.
            GmObjButton obj = lyt.FindObject(objName) as GmObjButton;
            if( obj == null )
            {
				Debug.LogError( methodName + "--- レイアウト[" + lyt.name + "からボタンオブジェクト[" + objName +"]を取得することができませんでした" );
                return ;
            }
			objGetSuccessCallback( obj, lyt );
		}
	}
}
