/*
 * Wraps one AudioSource as a GmObject that plays BGM, SE or voice sounds. The source comes from
 * one of two places: a scene object found by ID, or a coroutine that loads an AudioClip from an
 * asset bundle or Resources and attaches it to a clone of a skeleton prefab. mIsLoad turns true
 * only when that succeeds. Play, Stop and the fade methods only record a pending command and fade
 * state, and OnUpdate applies them once loading is done. Each frame it also ramps fade volume,
 * restarts user-looped clips near their end, and hands fade state to a chained next sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelteNix
{
	//------------------------------------------------------------
	/*!	@brief		GmObject
	 */
	public class GmObjSound : GmObject
	{
		//------------------------------------------------------------
		/*!	@brief		コマンド
		 */
		protected enum COMMAND
		{
			/// <summary>
			/// Command resets mCommand to NONE after acting, so each request is applied once.
			/// </summary>
			NONE = 0
			, PLAY			// 再生
			, PLAY_HEAD		// 再生(最初から)
			, STOP			// 停止
		};
		//------------------------------------------------------------
		/*!	@brief		フェードタイプ
		 */
		public enum FADE_TYPE
		{
			NONE = 0
			, IN			// イン
			, OUT			// アウト
		};
		//------------------------------------------------------------
		/*!	@brief		ロード失敗原因
		 */
		public enum LOAD_ERROR
		{
			/// <summary>
			/// Only WWW is assigned, when the asset bundle data reports an error; other load
			/// failures leave NONE.
			/// </summary>
			NONE = 0
			, WWW				// WWW失敗
			, ETC				// ETC
		};
		//------------------------------------------------------------
		/*!	@brief		SOUND_TYPE
		 */
		public enum SOUND_TYPE
		{
			/// <summary>
			/// Selects which GmDefine on/off flag and volume pair GetTypeVolume uses.
			/// </summary>
			BGM = 0
			, SE
			, VOICE
		};
		//------------------------------------------------------------
		/*!	@brief		変数
		 */
		protected bool			mIsLoad;
		protected LOAD_ERROR	mLoadError;
		/// <summary>
		/// Pending request written by Play, Stop and the fade methods and consumed by Command in
		/// OnUpdate; a later call overwrites an earlier one, e.g. Play then Stop before the next
		/// update yields only a stop.
		/// </summary>
		protected COMMAND		mCommand;

		/// <summary>
		/// Either the scene object found by ID or a clone of the skeleton prefab; OnRelease
		/// destroys it in both cases.
		/// </summary>
		protected GameObject		mPrefab;
		/// <summary>
		/// Stays null until loading succeeds; the accessors check for null, but Command and the
		/// later OnUpdate steps rely on the mIsLoad check instead.
		/// </summary>
		protected AudioSource		mAudioSource;

		//------------------------------------------------------
		static GameObject gAudioSkelton = null;

		/// <summary>
		/// Fade progress is counted as 1/FPS per update rather than real elapsed time; mFadeTime is
		/// the target and mFadeCurrentTime the elapsed count.
		/// </summary>
		public FADE_TYPE	mFadeType;
		public float		mFadeTime;
		public float		mFadeCurrentTime;
		/// <summary>
		/// When true, finishing a fade-out releases this object and any pending next sound.
		/// </summary>
		public bool			mFadeEndRelease;

		protected SOUND_TYPE	mType;
		/// <summary>
		/// Receives this sound's fade state via FadeCopy when this one stops or comes within 0.1 s
		/// of its end.
		/// </summary>
		protected GmObjSound	mNextSound;

		/// <summary>
		/// Last seen GmDefine.BGM_ONOFF; starting at true makes a flag already off trigger a volume
		/// refresh on the first loaded update.
		/// </summary>
		private bool			mBgmPlay;

		//------------------------------------------------------------
		/*!
			アクセッサメソッド
		 */
		public bool   isLoad { get{ return mIsLoad; } }
		public LOAD_ERROR loadError{ get{ return mLoadError; } }
		/// <summary>
		/// Restarts playback manually 0.05 s before the clip ends, independent of AudioSource.loop.
		/// </summary>
		public bool isUserLoop { get; set; }
		public bool isPlay
		{
			get
			{
				if(mAudioSource != null)
				{
					return mAudioSource.isPlaying;
				}
				return false;
			}
		}
		public void setVol(float vol)
		{
			if(mAudioSource != null)
			{
				mAudioSource.volume = vol;
			}
		}
		public float getVol()
		{
			if(mAudioSource != null)
			{
				return mAudioSource.volume;
			}
			// Returns 1.0 while there is no AudioSource, not the volume that will later be
			// applied.
			return 1.0f;
		}
		//------------------------------------------------------------
		/*!	@brief		コンストラクタ
			ファイル名がnullだとロードせずに初期化だけ行う
		 */
		public GmObjSound( string ID, string filename, string url, bool isloop ,SOUND_TYPE type, bool findGameObject=false) : base(ID, 0, true)
		{
			// With findGameObject the scene object named ID is used synchronously, and filename
			// and url are ignored; mIsLoad becomes true only if both the object and its
			// AudioSource are found.
			mIsLoad			= false;
			mLoadError		= LOAD_ERROR.NONE;

			mFadeType		= FADE_TYPE.NONE;

			mType			= type;
			mFadeEndRelease	= false;

			mCommand		= COMMAND.NONE;
			mNextSound		= null;
			isUserLoop		= false;
			mBgmPlay		= true;//BGM On
			if(findGameObject)
			{
				string objFind = ID;
				mPrefab	= GameObject.Find(objFind);
				if(mPrefab!=null)
				{
					mAudioSource		= mPrefab.GetComponent("AudioSource") as AudioSource;
					if(mAudioSource!=null)
					{
						mAudioSource.loop = isloop;
						mIsLoad= true;
					}
				}

				if(mPrefab==null)
				{
					Debug.LogWarning("Prefab "+objFind+"はみつかりませんでした");
					return;
				}
				if(mAudioSource==null)
				{
					Debug.LogWarning("AudioSource はみつかりませんでした");
					return;
				}
				Debug.LogWarning("GmObjSound.FindObject() "+ID);
			}
			else
			{
				Load(filename, url, isloop);
			}
		}

		//------------------------------------------------------------
		/*!	@brief		ロード
		 */
		public bool Load( string filename, string url, bool isLoop )
		{
			// Returns true at once; success or failure shows up later through isLoad and
			// loadError.
			GmMain.gGmMain.StartCoroutine(LoadBase(filename, url, isLoop));
			return true;
		}

		/// <summary>
		/// A non-empty url selects the asset bundle path, otherwise Resources; every failure exits
		/// with mIsLoad still false.
		/// </summary>
		public IEnumerator LoadBase (string filename, string url, bool isloop)
		{
			if ((filename == null)||(filename.Length==0))
			{
				yield break;
			}

			bool isAssetBundle = false;
			AssetBundle assetBundle = null;
			if (!string.IsNullOrEmpty(url))
			{
				isAssetBundle = true;
			}

			AudioClip clip = null;
			if (isAssetBundle)
			{
				GmAssetBundleManager.AssetBundleData data = GmAssetBundleManager.LoadAssetBundle (url);
				if (data == null)
				{
					Debug.Log("assetBundleData none");
					yield break;
				}

				// Polls once per frame with no timeout until the bundle reports either downloaded
				// or error.
				while (true)
				{
					if (data.isError)
					{
						mLoadError = LOAD_ERROR.WWW;
						Debug.Log("WWW error=" + data.errorMessage);
						yield break;
					}

					if (data.isDownload)
					{
						break;
					}
					yield return 0;
				}

				assetBundle = data.assetBundle;
				if (assetBundle == null)
				{
					Debug.Log("assetBundleData already unload");
					yield break;
				}
				Debug.Log("assetBundleData load ok");

				clip = assetBundle.Load (filename) as AudioClip;
				// The clip is taken before the bundle is released through the manager.
				GmAssetBundleManager.UnloadAssetBundle(url);
			}
			else
			{
				clip = Resources.Load(filename) as AudioClip;
			}

			if (clip == null)
			{
				Debug.Log("AudioClip["+filename+"]は読み込めませんでした。 \n");
				yield break;
			}

			GameObject prefab = null;
			// The skeleton is loaded again on every call and cached in the static field; the
			// rotation assigned to the prefab is passed on to the clone placed at (-1, 0, 0).
			gAudioSkelton = (GameObject)Resources.Load("Common/AudioSkelton");
			prefab = gAudioSkelton;
			if (prefab == null)
			{
				Debug.Log("AudioSkeltonプレハブは読み込めませんでした。 \n");
				yield break;
			}
			prefab.transform.localRotation = new Quaternion(0, 0, 0, 0);

			mPrefab = GameObject.Instantiate(prefab, new Vector3(-1, 0, 0), prefab.transform.localRotation ) as GameObject;
			prefab = null;
			mAudioSource		= mPrefab.GetComponent("AudioSource") as AudioSource;
			if(mAudioSource==null)
			{
				// A clone without an AudioSource is destroyed so no object is left behind.
				GameObject.Destroy(mPrefab);
				mPrefab = null;
				Debug.Log("AudioSourceを作成できませんでした。 \n");
				yield break;
			}
			mAudioSource.loop = isloop;
			mAudioSource.clip = clip;

			Debug.Log(filename+"を読み込めました。 \n");

			// Set last, after loop and clip are configured, so OnUpdate never runs commands on a
			// half-set-up source.
			mIsLoad= true;
			yield break;
		}

		/// <summary>
		/// Returns 0 when the type's on/off flag is off, otherwise the user volume times the base
		/// volume.
		/// </summary>
		public float GetTypeVolume()
		{
			switch( mType )
			{
				case SOUND_TYPE.BGM :
					if( GmDefine.BGM_ONOFF == false ){ return 0; }
					return GmDefine.BGM_VOLUME * GmDefine.BGMBASE_VOLUME;

				case SOUND_TYPE.SE :
					if(GmDefine.SE_ONOFF == false){ return 0; }
					return GmDefine.SE_VOLUME * GmDefine.SEBASE_VOLUME;

				case SOUND_TYPE.VOICE :
					if(GmDefine.VOICE_ONOFF == false){ return 0; }
					return GmDefine.VOICE_VOLUME * GmDefine.VOICE_BASEVOLUME;
			}
			return 1.0f;
		}

		//------------------------------------------------------------
		/*!	@brief		結果ボリュームを取得
			@return		結果ボリューム
		 */
		public float GetResultVolume()
		{
			// Example: BGM volume 0.5, BGM base 0.8, sound volume 1.0 and sound base 0.5 give 0.5
			// × 0.8 × 1.0 × 0.5 = 0.2.
			return 1.0f				// 自分自身
				* GetTypeVolume()	// タイプによるボリューム
				* GmDefine.SOUND_VOLUME * GmDefine.SOUNDBASE_VOLUME;
		}

		//------------------------------------------------------------
		/*!	@brief		コマンド実行
		 */
		protected void Command()
		{
			// PLAY leaves an already playing source untouched, while PLAY_HEAD restarts it; any
			// fade step later in the same OnUpdate overwrites the volume set here.
			switch(mCommand)
			{
				case COMMAND.PLAY :
					if(!mAudioSource.isPlaying)
					{
						mAudioSource.volume = GetResultVolume();
						mAudioSource.Play();
					}
					mCommand = COMMAND.NONE;
					break;
					
				case COMMAND.PLAY_HEAD :
					mAudioSource.volume = GetResultVolume();
					mAudioSource.Play();
					mCommand = COMMAND.NONE;
					break;
				
				case COMMAND.STOP:
					mAudioSource.Stop();
					mCommand = COMMAND.NONE;
					break;
			}
		}

		//------------------------------------------------------------
		/*!	@brief		再生
		 */
		public void Play( bool force = true )
		{
			if(force)
			{
				mCommand = COMMAND.PLAY_HEAD;
			}
			else
			{
				mCommand = COMMAND.PLAY;
			}
		}
		//------------------------------------------------------------
		/*!	@brief		停止
		 */
		public void Stop()
		{
			mCommand = COMMAND.STOP;
		}
		//------------------------------------------------------------
		/*!	@brief		ボリューム変更
		 */
		public void UpdateVolume()
		{
			if(mAudioSource!=null)
			{
				mAudioSource.volume = GetResultVolume();
			}
		}

		//------------------------------------------------------------
		/*!	@brief		フェードイン
			@param		[in] fadeTime		フェードの時間
		 */
		public void FadeIn( float fadeTime = 0f )
		{
			mFadeType		= FADE_TYPE.IN;
			// A zero fadeTime is replaced by the default; a negative value makes the fade finish
			// on the first update.
			mFadeTime		= fadeTime == 0 ? GmDefine.SOUND_DEFAULT_FADE_TIME : fadeTime;
			mFadeCurrentTime= 0.0f;
			mCommand		= COMMAND.PLAY;
		}
		//------------------------------------------------------------
		/*!	@brief		フェードアウト
			@param		[in] fadeTime		フェードの時間
		 */
		public void FadeOut( float fadeTime )
		{
			mFadeType		= FADE_TYPE.OUT;
			mFadeTime		= fadeTime==0 ? GmDefine.SOUND_DEFAULT_FADE_TIME : fadeTime;
			mFadeCurrentTime= 0.0f;
			mCommand		= COMMAND.PLAY;
		}

		//------------------------------------------------------------
		/*!	@brief		フェードをコピー
		 */
		public void FadeCopy( GmObjSound src )
		{
			// Copies the elapsed time too, so the next sound continues the fade from the same
			// point; PLAY starts it only if it is not already playing.
			mFadeType		= src.mFadeType;
			mFadeTime		= src.mFadeTime;
			mFadeCurrentTime= src.mFadeCurrentTime;
			mFadeEndRelease	= src.mFadeEndRelease;
			mCommand		= COMMAND.PLAY;
		}
		//------------------------------------------------------------
		/*!	@brief		フェードアウトして削除
		 */
		public void FadeOutAndRelease( float fadeTime )
		{
			// The flag is set before FadeOut, which never clears it.
			mFadeEndRelease	= true;
			FadeOut(fadeTime);
		}
		//------------------------------------------------------------
		/*!	@brief		設定
		 */
		public void SetNext( GmObjSound nextObj )
		{
			mNextSound = nextObj;
		}

		//------------------------------------------------------------
		/*!	@brief		初期化
		 */
		public override void OnInit()
		{
			base.OnInit();
		}

		//------------------------------------------------------------
		/*!	@brief		更新
		 */
		public override void OnUpdate()
		{
			base.OnUpdate();

			// ロード終了前は処理しない
			if( mIsLoad == false ){ return; }

			// Reapplies volume once after the BGM switch changes, before the command is run.
			if(mBgmPlay != GmDefine.BGM_ONOFF)
			{//BGMのオンオフ切替後に音量調整(本体で起動時はなっていない？のでここで調整する）
				mBgmPlay = GmDefine.BGM_ONOFF;
				UpdateVolume();
			}

			// コマンド
			Command();

			if(mAudioSource.isPlaying && isUserLoop)
			{//※終了間際でリゲインとしたいので0.05白く
				// Example: for a 3.0 s clip, playback restarts once time reaches 2.95.
				if(mAudioSource.time >= mAudioSource.clip.length-0.05f)
				{
					mAudioSource.Play();
				}
			}

			// ネクストサウンド
			if( mNextSound != null )
			{
				// Hands off as soon as this source is not playing, which includes a source that
				// was never started; returning skips the fade step.
				if( mAudioSource.isPlaying == false )
				{
					mNextSound.FadeCopy( this );
					mNextSound = null;
					RemoveParentRelease();
					return;
				}

				if( mAudioSource.time >= mAudioSource.clip.length-0.1f )
				{
					mNextSound.FadeCopy( this );
					mNextSound = null;
					RemoveParentRelease();
					return;
				}
			}

			if( mFadeType == FADE_TYPE.NONE ){ return; }

			// Example: at 30 FPS a 1.0 s fade completes after 30 updates, whatever the real frame
			// time.
			mFadeCurrentTime += 1.0f/GmDefine.FPS;
			if( mFadeCurrentTime >= mFadeTime )
			{
				// Fade-in ends at full volume; fade-out ends silent and stopped, and with the
				// release flag it returns before mFadeType is reset.
				if( mFadeType == FADE_TYPE.IN )	{ mAudioSource.volume = GetResultVolume(); }
				else
				{
					mAudioSource.volume = 0;
					mAudioSource.Stop();

					if( mFadeEndRelease == true )
					{
						if(mNextSound != null)
						{
							mNextSound.RemoveParentRelease();
						}
						RemoveParentRelease();
						return;
					}
				}

				mFadeType = FADE_TYPE.NONE;
			}
			else
			{
				float volume = GetResultVolume();
				// Linear ramp: with volume 0.2 and elapsed 0.25 of 1.0 s, fade-in gives 0.05 and
				// fade-out gives 0.15.
				float current = volume * mFadeCurrentTime / mFadeTime;
				if( mFadeType == FADE_TYPE.OUT )	{ current = volume - current;	}

				mAudioSource.volume = current;
			}
		}

		//------------------------------------------------------------
		/*!	@brief		開放
		 */
		public override void OnRelease()
		{
			// The object found in the scene by ID is destroyed here as well; the clip is cleared
			// before the source reference is dropped.
			if( mPrefab != null ){ GameObject.Destroy( mPrefab ); }
			mPrefab	= null;

			if( mAudioSource != null ){ mAudioSource.clip = null; }
			mAudioSource = null;

			base.OnRelease();
		}
	}

}
