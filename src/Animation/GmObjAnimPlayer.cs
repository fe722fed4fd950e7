/*
 * Plays a timed sequence of layout animations. Callers register AnimBase entries with
 * addAnimation, start the run with AnimStart on a GmObjLayout, then call OnUpdate once per frame.
 * OnUpdate advances a frame counter by GmDefine.deltaframe times the frame rate and asks every
 * entry whose start time has been reached to start. Each entry plays only once per run, because
 * its own active flag stays set until the next AnimStart calls setup. When the counter reaches
 * totalFrame, the end callback receives the player's name and the player goes inactive.
 */
using System;
using System.Collections.Generic;

namespace Animation
{
	public class GmObjAnimPlayer
	{
		string m_name;	//アニメーション名
		List<AnimBase>	m_attachObj;	//アタッチオブジェクト
		WelteNix.GmObjLayout m_lytGroup;
		string m_layoutName;			//レイアウト名

		/// <summary>
		/// Counted in the same units as startTime and totalFrame; AnimStart resets it to 0.
		/// </summary>
		float m_frametime; //こっちで計上するアニメーション時間
		/// <summary>
		/// Only set from outside; if left at 0, the first OnUpdate after AnimStart already reports
		/// the end.
		/// </summary>
		float m_totalFrame ;
		bool m_isActive;
		float m_frameRate;

		//Action系
		private Action<string>		m_onAnimEnd;	//アニメーション終了後に呼ばれるイベント

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GmObjAnimPlayer()
		{
			m_attachObj = new List<AnimBase>();

			m_frametime = 0;
			m_isActive = false;
			m_onAnimEnd = null;
			m_frameRate = 1;
		}
		/// <summary>
		/// m_layoutName
		/// </summary>
		public string layoutName
		{
			get{ return m_layoutName; }
			set{ m_layoutName = value; }
		}
		/// <summary>
		/// m_totalFrame
		/// </summary>
		public float totalFrame
		{
			get{ return m_totalFrame;}
			set{ m_totalFrame = value;	}
		}
		/// <summary>
		/// m_name
		/// </summary>
		public string name
		{
			get{ return m_name; }
			set{ m_name = value; }
		}
		/// <summary>
		/// m_isActive
		/// </summary>
		public bool isActive
		{	get{ return m_isActive; }	
		}
		/// <summary>
		/// m_frameTime
		/// </summary>
		public float frametime
		{	get{ return m_frametime; }	
		}
		/// <summary>
		/// m_frameRate
		/// </summary>
		public float frameRate
		{
			// Write-only; AnimStart overwrites it with its own frameRate argument, so a change
			// made before starting is lost.
			set{ m_frameRate = value; }
		}

		// ------
		// public
		// ------
		#region public
		/// <summary>
		/// アニメーション情報の追加
		/// </summary>
		public void addAnimation( AnimBase anim )
		{
			if( anim	==	null )
			{	UnityEngine.Debug.LogError("アニメーション情報が設定されていません");return;
			}

			m_attachObj.Add( anim );
		}
		/// <summary>
		/// アニメーションの開始
		/// </summary>
		public void AnimStart( WelteNix.GmObjLayout lytGroup, Action<string> onAnimEnd, float frameRate )
		{
			//レイアウトが指定されていない場合はエラー
			if( lytGroup != null )
			{	m_isActive = true;
			}
			else
			{	UnityEngine.Debug.Log("レイアウトが指定されていません");return;
			}
			
			//初期化
			m_frametime = 0;
			m_lytGroup	=	lytGroup;
			m_onAnimEnd = onAnimEnd;
			//アニメーションの設定
			for( int i = 0 ; i < m_attachObj.Count; i ++ )
			{	
				// Clears each entry's started flag so a restarted sequence plays every entry
				// again.
				m_attachObj[i].setup();
			}
			
			m_frameRate = frameRate;
		}
		public void AnimStart( WelteNix.GmObjLayout lytGroup )
		{
			// Starts with no end callback and a rate of 1.
			AnimStart( lytGroup, null, 1 );
		}
		/// <summary>
		/// 毎フレームごとの処理
		/// </summary>
		public void OnUpdate()
		{
			///エラー処理
			///レイアウトが見つからない場合は処理しない
			if( m_lytGroup == null )
			{
				UnityEngine.Debug.LogWarning("レイアウトが見つからない");
				return;
			}
			if( m_isActive == false )
			{	return;
			}
	
			//アニメーションの最後に来たら、終了処理を行う
			if( m_frametime >= m_totalFrame )
			{
				// After the callback the player is inactive, yet the loop and time step below
				// still run on this call, so entries whose start falls on this last frame still
				// start.
				if(m_isActive==true && m_onAnimEnd!=null)
				{
					m_onAnimEnd(name);
				}
				m_isActive = false;
			}

			//アニメーションの情報の変更
			for( int i = 0; i < m_attachObj.Count; i ++ )
			{	
				//開始時間を探したらAnimBaseのOnStartで処理をする
				if((int)m_frametime>=(int)m_attachObj[i].startTime)
				{	m_attachObj[i].OnStart( m_lytGroup, m_frameRate );
				}
			}

			//足し算
			m_frametime += WelteNix.GmDefine.deltaframe * m_frameRate;
		}
		#endregion

		/// <summary>
		/// オブジェクトに付随するアニメーションクラス.
		/// 再生するアニメーションの名前と再生するオブジェクトの名前を持ち、
		/// 開始するタイミングも所持している。
		/// </summary>
		public class AnimBase
		{
			string m_objName;		//参照するオブジェクト名
			string m_lytName;
			string m_animName;		//再生するアニメーションの名前
			float m_startTime;		//開始時間
			bool m_isActive;		//再生中かどうか

			/// <summary>
			/// AnimBase :コンストラクタ
			/// </summary>
			public AnimBase(
							string playAnimName, 
							string objName, 
							string lytName, 
							float startTime
			)
			{
				// A null animation or object name logs an error and leaves every field at its
				// default.
				if( playAnimName == null )
				{
					UnityEngine.Debug.LogError("アニメーション名を設定してください");
					return;
				}
				//アタッチしているオブジェクト名がnullだったらエラー
				if( objName == null )
				{
					UnityEngine.Debug.LogError("利用するオブジェクトの名前がアタッチされていない");
					return;
				}

				//アタッチしているオブジェクト名を登録
				m_objName = objName;
				m_lytName = lytName;

				//アニメーション名を登録
				m_animName = playAnimName;

				//フラグ初期化
				m_isActive = false;

				//開始時間登録
				m_startTime = startTime;
			}

			//アニメーションの名前取得
			public string animName
			{
				get{ return m_animName; }
			}

			//オブジェクトの名前取得
			public string objName
			{
				get { return m_objName; }
			}

			//アニメーションの開始時間を取得
			public float startTime
			{
				get{ return m_startTime; }
			}

			public bool isActive
			{	
				get{ return m_isActive; }
			}

			/// <summary>
			/// AnimBase :初期化
			/// </summary>
			public void setup()
			{
				//フラグを初期化
				m_isActive = false;
			}

			/// <summary>
			/// AnimBase :開始処理 
			/// GmObjLayoutからアニメーションを検索して再生する
			/// </summary>
			public void OnStart( WelteNix.GmObjLayout layout, float frameRate )
			{
				if( layout == null )
				{
					UnityEngine.Debug.LogError("GmObjLayout layoutが設定されていない");
					return;
				}

				// The flag is set before the lookup, so a missing animation is reported once and
				// not retried until setup clears the flag.
				if( m_isActive==false )
				{
					//アクティブ状態にする
					m_isActive = true;	

					WelteNix.GmObjAnimDefault.PlayAnimData	anim	=	WelteNix.GmObjLayout.FindAnim( m_animName );

					if( anim == null )
					{
						UnityEngine.Debug.LogError("アニメーション[" + m_animName + "]は見つかりませんでした");
						return;
					}

					//オブジェクトが指定されていない場合は、子供オブジェクト全てでアニメーションを行う
					if( m_objName == null || m_objName == string.Empty )
					{
						// Passes a fixed 1 rather than frameRate to the child playback.
						WelteNix.GmObjLayout.PlayAnimToChilds( m_animName, m_lytName, layout, 1 );
					}
					else
					//特定のオブジェクトを指定した場合
					{
						// With both an object name and a layout name set, neither branch plays
						// anything.
						if(	m_lytName	==	null	||	m_lytName	==	"" )
						{	WelteNix.GmObjLayout.PlayAnim( m_animName, m_objName, layout, frameRate, 1 );
						}
					}
				}
			}
		}
	}
}
