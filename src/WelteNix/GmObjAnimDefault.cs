/*
 * Defines animation listeners implementing GmObjDraw.AnimListener's OnStart, OnUpdate and OnStop,
 * all driven by the object's animCurTime. MotionTask eases one visual parameter from a start value
 * to an end value between two times. PlayAnimData keeps one MotionTask list per parameter, enables
 * each task as its start time is reached, advances animCurTime itself, and reports the end or
 * loops. ScaleUpListener, its alpha-fading subclass and MoveListener are standalone effects that
 * also advance animCurTime themselves. OnUpdate returns true once an animation has finished.
 */
using UnityEngine;                              //Debug.Log()に使用している
using System.Collections.Generic;
using System;
namespace WelteNix
{
	public class GmObjAnimDefault
	{
		public class MotionTask : GmObjDraw.AnimListener
		{
			/// <summary>
			/// Values double as indices into PlayAnimData's lists: Nonce is -1, so XPOS_OFS is 0,
			/// YPOS is 13 and NUM is 14, the list count.
			/// </summary>
			public enum ANIM_PARAMETER
						{
							Nonce	=	-1,
							XPOS_OFS,
							YPOS_OFS,
							SCALE,
							ROT_X,
							ROT_Y,
							ROT_Z,
							ALPHA,
							R,
							G,
							B,
							SCALE_X,
							SCALE_Y,
							XPOS,
							YPOS,
						
							NUM,
						};
			
			/// <summary>
			/// Easing of the 0-to-1 time ratio: LINER keeps it, SQR squares it, SQRT takes its
			/// root, SIN maps it onto a quarter sine wave.
			/// </summary>
			public	enum	MOVE_TYPE
			{	
				LINER,
				SQR,
				SQRT,
				SIN,
			};
			
			bool					m_enable;
			float					m_startTime;
			float					m_endTime;
			
			float					m_startValue;
			float					m_endValue;

			MOVE_TYPE				m_motType;
			
			ANIM_PARAMETER			m_AnimParam;
	
			public MotionTask(	float startTime , 
								float endTime , 
								float startValue, 
								float endValue ,
								MOVE_TYPE motType ,
								ANIM_PARAMETER AnimParam  )
			{	construct( startTime, endTime, startValue, endValue, motType, AnimParam );
			}
			
			public	MotionTask(	float startTime , 
								float endTime , 
								float startValue, 
								float endValue ,
								MOVE_TYPE motType )
			{	construct( startTime, endTime, startValue, endValue, motType ,ANIM_PARAMETER.Nonce);
			}
			
			public	float			startTime	{	get{	return	m_startTime		;}set{	m_startTime	=value;	}}
			public	float			endTime		{	get{	return	m_endTime		;}set{	m_endTime	=value;	}	}
			public	float			startValue	{	get{	return	m_startValue	;}set{	m_startValue=value;	}	}
			public	float			endValue	{	get{	return	m_endValue		;}set{	m_endValue	=value;	}	}
			public	MOVE_TYPE		motType		{	get{	return	m_motType		;}set{	m_motType	=value;	}	}
							
			public void	construct(	float startTime , float endTime , float startValue, float endValue ,	MOVE_TYPE motType,	ANIM_PARAMETER AnimParam )
			{
				m_startTime		= startTime;
				m_endTime		= endTime;
				m_startValue	= startValue;
				m_endValue		= endValue;
				m_motType		= motType;
				m_AnimParam		= AnimParam;
				
				// Tasks start disabled; enter must be called before OnUpdate changes anything.
				m_enable		= false;
			}
			
			public void	enter()
			{
				m_enable	= true;
			}
			
			//アニメ開始時
			public void OnStart( GmObjDraw thisObj )
			{
			}

			//アニメ中
			public virtual bool OnUpdate( GmObjDraw thisObj )
			{
				if( !m_enable )	return false;

				float	calcValue	=	0;
				
				float	duration	=	m_endTime - m_startTime;	//時間
				// Measured on the owner's shared animCurTime, so all tasks on one object run on
				// one clock.
				float	t			=	thisObj.animCurTime - m_startTime;
				
				bool	isEnd		=	false;
				// The end test uses the real duration, before a zero or negative duration is
				// replaced by 1, so such a task ends on its first enabled update.
				if( t >= duration )
				{
					isEnd	=	true;
				}
				
				if( duration <= 0 )		{ duration = 1;		}
				
				// Example: startTime 10, endTime 20, animCurTime 15 gives t 5 and timeRate 0.5;
				// SQR turns it into 0.25, SQRT into about 0.707.
				float	timeRate	= t / duration;		//割合
				if( timeRate > 1 ){timeRate = 1;}
				if( timeRate < 0 ){timeRate = 0;}
				
				switch( m_motType )
				{
					case MOVE_TYPE.LINER:
						break;
						
					case MOVE_TYPE.SQRT:
						timeRate	= (float)Math.Sqrt( timeRate );
						break;
					
					case MOVE_TYPE.SQR:
						timeRate	*= timeRate;
						break;
						
					case MOVE_TYPE.SIN:
						// Uses t/duration without the clamp above; for t 5 of 10 this is
						// sin(pi/4), about 0.707, and for t below 0 the rate is negative.
						timeRate	= (float)Math.Sin( (Mathf.PI/2) * (t/duration) );
						break;
				}
				
				calcValue	=	m_startValue + (m_endValue-m_startValue)* timeRate;
				// The final update writes endValue exactly, whatever the easing produced.
				if( isEnd )
				{	calcValue	=	m_endValue;
				}
				
				// Null when the object is not a sprite; R, G and B then write nothing.
				GmObjSprite sprObj = thisObj as GmObjSprite;

				// Nonce matches no case, so a task built without a parameter computes a value but
				// applies none.
				switch( m_AnimParam )
				{
					case ANIM_PARAMETER.XPOS_OFS:
						thisObj.offsetPosX = calcValue;
						break;
					case ANIM_PARAMETER.YPOS_OFS:
						thisObj.offsetPosY = calcValue;
						break;
					case ANIM_PARAMETER.SCALE:
						thisObj.scaleX = calcValue;
						thisObj.scaleY = calcValue;
						break;
					case ANIM_PARAMETER.ROT_X:
						thisObj.rot_x = calcValue;
						break;
					case ANIM_PARAMETER.ROT_Y:
						thisObj.rot_y = calcValue;
						break;
					case ANIM_PARAMETER.ROT_Z:
						thisObj.rot_z = calcValue;
						break;
					// Alpha and colour values are given on a 0-255 scale and stored as 0-1, so 128
					// becomes about 0.502.
					case ANIM_PARAMETER.ALPHA:
						thisObj.alpha = calcValue / 255f;
						break;
					case ANIM_PARAMETER.R:
						if( sprObj == null )
						{	break;
						}
						sprObj.colorR = calcValue / 255f;
						break;
					case ANIM_PARAMETER.G:
						if( sprObj == null )
						{	break;
						}
						sprObj.colorG = calcValue / 255f;
						break;
					case ANIM_PARAMETER.B:
						if( sprObj == null )
						{	break;
						}
						sprObj.colorB = calcValue / 255f;
						break;
					case ANIM_PARAMETER.SCALE_X:
						thisObj.scaleX = calcValue;
						break;
					case ANIM_PARAMETER.SCALE_Y:
						thisObj.scaleY = calcValue;
						break;
						
					case ANIM_PARAMETER.XPOS:
						thisObj.posX = calcValue;
						break;
					case ANIM_PARAMETER.YPOS:
						thisObj.posY = calcValue;
						break;
				}
				
				// A finished task disables itself, but PlayAnimData enters it again on each later
				// frame, so it keeps rewriting its end value.
				if(isEnd)
				{	m_enable	=	false;
					return	true;
				}
				return false;
			}
			
			
			//アニメ終了時
			public void OnStop( GmObjDraw thisObj  )
			{
				m_enable	=	false;
			}
		};
		
		public class PlayAnimData : GmObjDraw.AnimListener
		{
			String								m_name;
			bool								m_enable;
			float								m_prevFrame;
			float								m_animFrame;
			float								m_totalFrame;
			bool								m_loopflag;
			
			List<MotionTask>					[]m_motion;		//アニメモーション
			
			public float						frameRate	{	get;	set;}
			/// <summary>
			/// Frames to wait before playback; negative means no wait.
			/// </summary>
			public float						latency		{	get;	set;}
			
			public float						totalFrame	{	set { m_totalFrame = value;	} }	//アニメーションの最大フレーム数を設定
			public String						name		{ get { return m_name; 	} set { m_name = value;	} }	//アニメーションの名前
			public bool loopflag{
				get { return m_loopflag; }	set { m_loopflag = value; }	//ループ再生するか
			}
			public float		 AnimFrame	{
				get
					{		return m_animFrame;		}	
				}	
			
			public PlayAnimData( ) : base()
			{
				m_motion	=	new List<MotionTask>[(int)MotionTask.ANIM_PARAMETER.NUM];
				for(int	i=0;i<m_motion.Length;i++)
				{	m_motion[i]	=	new	List<MotionTask>();
				}

				m_name		= null;
				m_enable	= false;
				m_loopflag	= false;
				
				m_prevFrame	= 0;
				m_animFrame	= 0;
				m_totalFrame= 0;
				frameRate	= 1;
				latency		= -1;
				
				MyDebug.UNUSED_VARIABLE( m_prevFrame );
			}
			
			public PlayAnimData( PlayAnimData	animData ) : base()
			{
				if( animData == null )
				{	Debug.Log("PlayAnimData データが入っていない");	return;
				}
				// The source must have exactly NUM lists, since each index is turned back into its
				// ANIM_PARAMETER.
				if( animData.m_motion.Length != (int)MotionTask.ANIM_PARAMETER.NUM)
				{	Debug.Log("PlayAnimData 不正なデータ");			return;
				}
				
				m_motion	=	new List<MotionTask>[(int)MotionTask.ANIM_PARAMETER.NUM];
				for(int	i=0;i<m_motion.Length;i++)
				{	m_motion[i]	=	new	List<MotionTask>();
					
					for(int j=0;j<animData.m_motion[i].Count;j++ )
					{
						MotionTask	mt	=	animData.m_motion[i][j];
						float				startTime	=	mt.startTime;
						float				endTime		=	mt.endTime;
						float				startValue	=	mt.startValue;
						float				endValue	=	mt.endValue;
						MotionTask.MOVE_TYPE	motType		=	mt.motType;
						MotionTask.ANIM_PARAMETER	animParam	=	MotionTask.ANIM_PARAMETER.Nonce;
						// Rebuilds each task with the parameter its list index stands for, so the
						// copy's tasks are new objects with their own enabled state.
						switch( i )
						{
							case 0:
								animParam	=	MotionTask.ANIM_PARAMETER.XPOS_OFS	;
								break;
							case 1:
								animParam	=	MotionTask.ANIM_PARAMETER.YPOS_OFS	;
								break;
							case 2:
								animParam	=	MotionTask.ANIM_PARAMETER.SCALE		;
								break;
							case 3:
								animParam	=	MotionTask.ANIM_PARAMETER.ROT_X		;
								break;
							case 4:
								animParam	=	MotionTask.ANIM_PARAMETER.ROT_Y		;
								break;
							case 5:
								animParam	=	MotionTask.ANIM_PARAMETER.ROT_Z		;
								break;
							case 6:
								animParam	=	MotionTask.ANIM_PARAMETER.ALPHA		;
								break;
							case 7:
								animParam	=	MotionTask.ANIM_PARAMETER.R			;
								break;
							case 8:
								animParam	=	MotionTask.ANIM_PARAMETER.G			;
								break;
							case 9:
								animParam	=	MotionTask.ANIM_PARAMETER.B			;
								break;
							case 10:
								animParam	=	MotionTask.ANIM_PARAMETER.SCALE_X	;
								break;
							case 11:
								animParam	=	MotionTask.ANIM_PARAMETER.SCALE_Y	;
								break;
							case 12:
								animParam	=	MotionTask.ANIM_PARAMETER.XPOS	;
								break;
							case 13:
								animParam	=	MotionTask.ANIM_PARAMETER.YPOS	;
								break;
						}
						
						if(animParam	==	MotionTask.ANIM_PARAMETER.Nonce)
						{	Debug.Log("playIndexの値が不正 : [i " + i + "]");			return;
						}
						
						m_motion[i].Add( new MotionTask( startTime ,  endTime ,  startValue , endValue , motType , animParam ) );
					}
				}
				
				m_name		= animData.name;
				m_enable	= false;
				m_prevFrame	= 0;
				m_animFrame	= 0;
				m_totalFrame= animData.m_totalFrame;
				m_loopflag	= animData.m_loopflag;
				// Speed and delay are not copied; the copy runs at rate 1 with no delay.
				frameRate	= 1;
				latency		= -1;
			}

			
			public void		addMotionData( int index, MotionTask motion )
			{
				if( index < 0 || index >= m_motion.Length )
				{	Debug.Log("indexが不正 : " + index);			return;
				}
				if( motion == null )
				{	Debug.Log("motionデータが不正");			return;
				}
				m_motion[index].Add( motion );	//モーションデータ登録
			}

			//アニメ開始時
			public void OnStart( GmObjDraw thisObj )
			{
				// Enables updates; the object's animCurTime is left as it is.
				m_prevFrame		= 0;
				m_animFrame		= 0;
				m_enable		= true;
			}
			
			//長さを進める関数
			public void SeekEnd( GmObjDraw thisObj )
			{
				//ループが掛かってた場合は無限ループをしてしまうので、
				//進める関数を処理しない
				if( m_loopflag == true )
				{
					return;
				}
				// Steps frame by frame until animCurTime reaches totalFrame, then runs one more
				// update so tasks apply their end state; an update reporting the end first stops
				// the seek with a warning, which happens at once when the animation is not
				// enabled.
				while( thisObj.animCurTime < m_totalFrame )
				{
					bool	result	=	OnUpdate( thisObj );
					if( result )
					{
						Debug.LogWarning("強制アニメ終了[" + thisObj.name + "]" );
						return;
					}
				}
				OnUpdate( thisObj );
			}

			//アニメ中
			public virtual bool OnUpdate( GmObjDraw thisObj )
			{
				// Not enabled counts as finished.
				if( !m_enable )	return true;
			
				// Example: latency 2 with a step of 1 skips three updates (2 to 1, 1 to 0, 0 to
				// -1); animCurTime does not advance meanwhile.
				if( latency >= 0 )
				{	latency -= GmDefine.deltaframe * frameRate;	return false;		}
				
				bool	isEnd	=	false;
				float	curTime	=	thisObj.animCurTime;
				// Judged from the time before this frame's step, so the frame at totalFrame still
				// updates every task.
				if( curTime >= m_totalFrame )
				{	isEnd		=	true;
				}
				
				for( var i = 0; i < m_motion.Length; i ++ )
				{
					for( var ii = 0; ii < m_motion[ i ].Count; ii ++ )
					{
						// Integer comparison, so a task at 2.7 is entered once the time reaches
						// 2.0.
						if((int)curTime >= (int)m_motion[ i ][ ii ].startTime ){
							m_motion[ i ][ ii ].enter();
						}
						bool	isAnimEnd	=	m_motion[ i ][ ii ].OnUpdate( thisObj );
						
						if( isAnimEnd )	{	m_motion[ i ][ ii ].OnStop( thisObj );	}
					}
				}

				m_prevFrame = curTime;
				curTime	+= GmDefine.deltaframe * frameRate;
				
				thisObj.animCurTime = curTime;
				
				// Looping rewinds the clock to 0 and hides the end, so a looping animation returns
				// false here.
				if( isEnd && loopflag ){
					thisObj.animCurTime = 0;
					isEnd = false;
				}
				return isEnd;
			}
			
			//アニメ終了時
			public void OnStop( GmObjDraw thisObj  )
			{
				m_enable	= false;
			}
		};
		
		public class ScaleUpListener : GmObjDraw.AnimListener
		{
			protected float mEndTime;
			protected float mStartScaX;
			protected float mStartScaY;
			protected float mToScaX;
			protected float mToScaY;
			
			public ScaleUpListener( float time, float startScaX, float startScaY, float toScaX, float toScaY )
			{
				mEndTime 	= time;
				mStartScaX 	= startScaX;
				mStartScaY 	= startScaY;
				mToScaX 	= toScaX;
				mToScaY 	= toScaY;
			}
			//アニメ開始時
			public void OnStart( GmObjDraw thisObj )
			{
			}

			//アニメ中
			public virtual bool OnUpdate( GmObjDraw thisObj )
			{
				if( thisObj.animCurTime < mEndTime )
				{
					float	hf			=	mEndTime * 0.5f;
					float	deltaScaX	=	mToScaX - mStartScaX;
					float	deltaScaY	=	mToScaY - mStartScaY;
					// First half rises linearly and the second half falls back; mEndTime 1, start
					// 1, target 1.2 gives 1.1 at 0.25, 1.2 at 0.5 and 1.1 at 0.75.
					if( thisObj.animCurTime < hf )
					{	thisObj.scaleX =	deltaScaX*thisObj.animCurTime / hf + mStartScaX;
						thisObj.scaleY =	deltaScaY*thisObj.animCurTime / hf + mStartScaY;
					}
					else
					{	float	temp	= thisObj.animCurTime - hf;
						thisObj.scaleX =	deltaScaX - deltaScaX*temp / hf + mStartScaX;
						thisObj.scaleY =	deltaScaY - deltaScaY*temp / hf + mStartScaY;
					}
					
					// Advances by real seconds from Unity's Time.deltaTime, so mEndTime is in
					// seconds.
					thisObj.animCurTime += Time.deltaTime;
				}
				else
				{
					// Past the end the scale returns to the start values, not the targets.
					thisObj.scaleX = mStartScaX;
					thisObj.scaleY = mStartScaY;
					return true;
				}
				return false;
			}
			//アニメ終了時
			public void OnStop( GmObjDraw thisObj  )
			{}
		}
		
		
		public class ScaleUpAndAlphaListener : ScaleUpListener
		{
			public ScaleUpAndAlphaListener( float time, float startScaX, float startScaY, float toScaX, float toScaY ) : 
			base( time, startScaX, startScaY, toScaX, toScaY)
			{
			}
			//アニメ中
			public override bool OnUpdate( GmObjDraw thisObj )
			{
				if( thisObj.animCurTime < mEndTime )
				{
					// Fades linearly from 1 to 0 over the same span, using the clock before the
					// base call advances it.
					thisObj.alpha = 1.0f - (1.0f*thisObj.animCurTime/mEndTime);
				}
				else
				{
					thisObj.alpha = 0;
				}
				return base.OnUpdate( thisObj );
			}
		}
		
		public class MoveListener : GmObjDraw.AnimListener
		{
			/// <summary>
			/// OUT moves from no offset to the full offset, IN from the full offset back to none,
			/// SIN out and back along half a sine wave, SCR scrolls a GmObjLayoutScroll
			/// horizontally.
			/// </summary>
			public enum	MOVE_TYPE
			{	IN,
				OUT,
				SIN,
				SCR
			};
			
			protected float mEndTime;
			protected float mPlusX;
			protected float mPlusY;
			protected MOVE_TYPE	mType;
			
			CalcType		mCalcType;
			
			public MoveListener( float time, float plusX, float plusY, MOVE_TYPE type )
			{
				mEndTime 	= time;
				mPlusX 		= plusX;
				mPlusY 		= plusY;
				mType 		= type;
				mCalcType	= CalcType.DeltaTime;
			}
			
			public void setCalcType( CalcType calctype )
			{	mCalcType	=	calctype;
			}
			
			//アニメ開始時
			public void OnStart( GmObjDraw thisObj )
			{
			}

			//アニメ中
			public virtual bool OnUpdate( GmObjDraw thisObj )
			{
				if( thisObj.animCurTime < mEndTime )
				{
					float	t = thisObj.animCurTime;
					
					if( mType == MOVE_TYPE.OUT )
					{	thisObj.offsetPosX = mPlusX * t/mEndTime;
						thisObj.offsetPosY = mPlusY * t/mEndTime;
					}
					else
					if( mType == MOVE_TYPE.IN )
					{	thisObj.offsetPosX = mPlusX - mPlusX * t/mEndTime;
						thisObj.offsetPosY = mPlusY - mPlusY * t/mEndTime;
					}
					else
					if( mType == MOVE_TYPE.SIN )
					{	double	deg	=	(t/mEndTime) * 180.0;
						double	rad	=	(deg/180.0) * System.Math.PI;
						float	f	=	(float)Math.Sin( rad );
						thisObj.offsetPosX = mPlusX * f;
						thisObj.offsetPosY = mPlusY * f;
					}
					else
					if( mType == MOVE_TYPE.SCR )
					{	if( thisObj is GmObjLayoutScroll )
						{	GmObjLayoutScroll	sc = (GmObjLayoutScroll)thisObj;
							sc.scrollX	=	mPlusX * t/mEndTime;
						}
					}
										
					// Decides the unit of mEndTime: seconds for DeltaTime (the default),
					// GmDefine.deltaframe steps for DeltaFrame, and calls for GameLoopFrameCount.
					switch( mCalcType )
					{
					case CalcType.DeltaTime:			//経過時間
						thisObj.animCurTime += Time.deltaTime;
						break;
					case CalcType.DeltaFrame:			//不安定(90FPSに統一される)
						thisObj.animCurTime += GmDefine.deltaframe;
						break;
					case CalcType.GameLoopFrameCount:	//不安定(60FPSにしないと正しく動かない)
						thisObj.animCurTime += 1;
						break;
					}
				}
				else
				{
					// At the end OUT stays at the full offset and every other type clears the
					// offset, including SCR, whose scrollX keeps its last value.
					if( mType == MOVE_TYPE.OUT )
					{	thisObj.offsetPosX	=	mPlusX;
						thisObj.offsetPosY	=	mPlusY;
					}
					else
					{	thisObj.offsetPosX	=	0;
						thisObj.offsetPosY	=	0;
					}
					return true;
				}
				return false;
			}
			
			//アニメ終了時
			public void OnStop( GmObjDraw thisObj  )
			{}
		}
		
		public enum	CalcType
		{
			DeltaFrame,
			DeltaTime,
			GameLoopFrameCount
		}
	}
}
