/*
 * Groups child sprites, texts and nested layouts into one drawable, and runs two kinds of
 * animation. Animation players registered on a layout are ticked in OnUpdate. A static name-keyed
 * registry of animation data is used by the static PlayAnim and PlayAnimToChilds methods, which
 * build new data objects from it and apply them to objects found by name. A layout can be bound to
 * a scene GameObject: BindPrefabLayout walks that object's hierarchy to build matching children,
 * and each frame the bound object's GmObjDrawComponent supplies the layout position. On iPad, the
 * layout named NomalBg shows music and effect on/off sprites, and touches in two screen regions
 * toggle those settings and save them with PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Animation;

namespace WelteNix
{
	public class GmObjLayout : GmObjDraw
	{
			//========================================================
			//メンバ変数
			//========================================================
		static List<GmObjAnimDefault.PlayAnimData>	g_playAnimData;								//アニメーションマネージャー

		/// <summary>
		/// Every player registered with addAnimPlayer, searched by name in findAnim; entries are
		/// never removed here.
		/// </summary>
		List<GmObjAnimPlayer>	m_animPlayers;							//アニメーションプレイヤー
		/// <summary>
		/// Players started by playAnimPlayer; OnUpdate ticks each one and drops it from this list
		/// once its isActive turns false.
		/// </summary>
		List<GmObjAnimPlayer>	m_activeAnim;							//アニメーション再生中プレイヤー
		
			//========================================================
			//プロパティ
			//========================================================
        private GmObjSprite m_bgm_on { get; set; }                  //ボタン画像ON
        private GmObjSprite m_bgm_off { get; set; }                 //ボタン画像OFF
        private GmObjSprite m_se_on { get; set; }                   //ボタン画像ON
        private GmObjSprite m_se_off { get; set; }                  //ボタン画像OFF

        /// <summary>
        /// Created in OnInit on iPad only; ChangeBGM and ChangeSE play it and skip it when it is
        /// null.
        /// </summary>
        private GmObjSound tapEventSEPlaySound { get; set; }        //効果音再生エフェクト

		//デバッグ時にレイアウト枠を表示するか
        bool		mIsDebugDraw;
        /// <summary>
        /// GameObject bound by SetPrefab or BindPrefabLayout; when set, OnUpdate takes posX/posY
        /// from its GmObjDrawComponent, setActive and isActivePrefab act on it, and OnRelease
        /// destroys it.
        /// </summary>
        GameObject mPrefab;
        GmObjDrawComponent mDrawComponent;

		/*==============*/
		/* コンストラクタ */
		/*==============*/
		public GmObjLayout( string ID, LAYER layer, float posX, float posY, float width, float height )
			: base( ID, layer, 0, posX, posY, width, height, true)
		{
			animEnable = true;
			// Read once here, so changing the global flag later does not add or remove the debug
			// frame on layouts already built.
			mIsDebugDraw = GmMain.debugFlag_LayoutFrameDisp;

			m_animPlayers = new List<GmObjAnimPlayer>();
			m_activeAnim = new List<GmObjAnimPlayer>();
	        mPrefab = null;
	        mDrawComponent = null;
		}
		/* デストラクタ */
		~GmObjLayout()
		{
		}

		/* 初期化 */
		public override void OnInit()
		{
			base.OnInit();
            // The four sprites are looked up after base.OnInit, and only on the layout with this
            // exact name; OnUpdate toggles them only when all four were found.
            if(GmMain.getIsIPad() && name.Equals("NomalBg"))
            {
                m_bgm_on = FindObject("BASE_BGMON") as GmObjSprite;
                m_bgm_off = FindObject("BASE_BGMOFF") as GmObjSprite;
                m_se_on = FindObject("BASE_SEON") as GmObjSprite;
                m_se_off = FindObject("BASE_SEOFF") as GmObjSprite;
            }

            if(GmMain.getIsIPad())
            {
                // Created on every iPad layout, not only NomalBg, since OnTouchBegan reaches
                // ChangeBGM and ChangeSE on any iPad layout.
                tapEventSEPlaySound = new GmObjSound("NormalBG_tapEventSEPlaySound", "Audio/se_sys/A5_01013", null, false, GmObjSound.SOUND_TYPE.SE, false);
            }
			
			//デバッグ情報表示用オブジェクトの追加
			if( mIsDebugDraw )
			{
				GmObjSprite factory;
				//フレームラインの描画
				factory = new GmObjSprite( "デバッグフレーム", "WelteNixDebugRect", null,
												0, LAYER.SYS_MAX, 254, 0, 0, sizeOrgWidth, sizeOrgHeight, ANCHOR.TOP_LEFT, 0.5f, true, 0, 0, false, false);
				// The frame starts at sizeOrgWidth by sizeOrgHeight; OnUpdate resizes it each
				// frame to the current size.
				AddObject( factory );
				
				// Label centred on the top edge at half the original width, showing the layout's
				// name in white.
				GmObjText objText = new GmObjText("デバッグテキスト", name, LAYER.SYS_MAX, 255, sizeOrgWidth/2, 0, 0, 0, 20, ANCHOR.MIDDLE_CENTER, GmObjText.ALIGN.CENTER, true, false, false);
				objText.colorR = 1;
				objText.colorG = 1;
				objText.colorB = 1;
				AddObject(objText);
			}
		}
		
		/* 更新 */
		public override void OnUpdate()
		{
			base.OnUpdate();
            // Visibility is recomputed every frame from the GmDefine flags, so a change made by
            // ChangeBGM or ChangeSE shows on the next update; exactly one sprite of each pair is
            // visible.
            if(GmMain.getIsIPad() && name.Equals("NomalBg") && m_bgm_on != null && m_bgm_off != null && m_se_on != null && m_se_off != null)
            {
                if(GmDefine.BGM_ONOFF == false)
                {
                    m_bgm_on.visible = false;
                    m_bgm_off.visible = true;
                }
                else
                {
                    m_bgm_on.visible = true;
                    m_bgm_off.visible = false;
                }

                if(GmDefine.SE_ONOFF == false)
                {
                    m_se_on.visible = false;
                    m_se_off.visible = true;
                }
                else
                {
                    m_se_on.visible = true;
                    m_se_off.visible = false;
                }
            }

			//prefabを参照している時は座標をprefabから取得する
            
            if ( mPrefab != null )
            {
	            // The component is fetched again each frame; without it the layout keeps its own
	            // posX and posY.
	            mDrawComponent = mPrefab.GetComponent<GmObjDrawComponent>();
	            if ( mDrawComponent != null )
	            {
		            posX = mDrawComponent.PosX;
		            posY = mDrawComponent.PosY;
	            }
			}
			
			//デバッグ情報表示オブジェクト設定
			if( mIsDebugDraw )
			{
				// Found by the name given in OnInit and resized to the layout's current size each
				// frame.
				GmObjSprite spr = FindObject("デバッグフレーム") as GmObjSprite;
				spr.sizeWidth = sizeWidth;
				spr.sizeHeight = sizeHeight;
			}

			// Each active player is updated and, when it reports inactive afterwards, removed from
			// m_activeAnim; m_animPlayers still holds it for replay.
			for( int i = 0; i < m_activeAnim.Count; i++ )
			{
				m_activeAnim[i].OnUpdate();
				if( !m_activeAnim[i].isActive )
				{
					Debug.Log("animStop[" +i+"]");
					m_activeAnim.Remove(m_activeAnim[i]);
				}
			}
		}

		//prefabを持っている場合の表示非表示管理
		public void setActive( bool Active )
		{
			if( mPrefab == null )
			{
				return;
			}
			// Activation propagates to every descendant of the bound GameObject; without a bound
			// object the call does nothing.
			mPrefab.SetActiveRecursively( Active );
		}
		
		//prefabを持たないタイプはprefab名でprefabを取得
		public void SetPrefab( string prefabName)
		{
            // Looks the object up by name in the loaded scene; when none matches, mPrefab becomes
            // null and the layout loses any earlier binding.
            this.mPrefab = GameObject.Find(prefabName);
        }
		//prefabを持たないタイプはprefabをセット
		public void SetPrefab( GameObject prefab )
		{
			mPrefab = prefab;
		}

		/* 破棄 */
		public override void OnRelease()
		{
			base.OnRelease();
            if(GmMain.getIsIPad())
            {
                m_bgm_off = null;
                m_bgm_on = null;
                m_se_on = null;
                m_se_off = null;
                tapEventSEPlaySound = null;
            }
	        if( mPrefab != null )
	        {
	            // The bound GameObject is destroyed with the layout, even when it was found in the
	            // scene by name rather than created for it.
	            GameObject.Destroy( mPrefab );
	        }
		}

        //音楽ONOFFの変更
        private void ChangeBGM()
        {
            // Flips the flag and stores 0 or 1 under BGM_ONOFF at once; the tap sound then plays
            // only if effects are enabled.
            if(GmDefine.BGM_ONOFF  == true)
            {
                GmDefine.BGM_ONOFF = false;
                PlayerPrefs.SetInt("BGM_ONOFF", 0);
                PlayerPrefs.Save();
            }
            else
            {
                GmDefine.BGM_ONOFF = true;
                PlayerPrefs.SetInt("BGM_ONOFF", 1);
                PlayerPrefs.Save();
            }

            if(GmDefine.SE_ONOFF == true && tapEventSEPlaySound != null)
            {
                tapEventSEPlaySound.Play(true);
                tapEventSEPlaySound.Update();
            }
        }

        //効果音ONOFFの変更
        private void ChangeSE()
        {
            // The tap sound plays before the toggle, so it is heard only when effects go from on
            // to off; switching them on is silent.
            if(GmDefine.SE_ONOFF == true)
            {
            	Debug.LogError("his.tapEventSEPlaySound != null1");
                if(tapEventSEPlaySound != null)
                {
                	Debug.LogError("his.tapEventSEPlaySound != null");
                    tapEventSEPlaySound.Play(true);
                    tapEventSEPlaySound.Update();
                }
            }
            // Stores the new state under SE_ONOFF as 0 for off and 1 for on, saved at once.
            if(GmDefine.SE_ONOFF == true)
            {
                GmDefine.SE_ONOFF = false;
                PlayerPrefs.SetInt("SE_ONOFF", 0);
                PlayerPrefs.Save();
            }
            else
            {
                GmDefine.SE_ONOFF = true;
                PlayerPrefs.SetInt("SE_ONOFF", 1);
                PlayerPrefs.Save();
            }
        }

        //音楽と効果音の設定
        private bool DoSoundSettingEvent(float x, float y)
        {
            // Both regions need y below 350; x below 37 selects music and x above 680 selects
            // effects. Example: a touch at (20, 100) toggles music, (700, 100) toggles effects,
            // and (400, 100) or (20, 400) returns false.
            if(x < 37f && y < 350) {
                ChangeBGM();
                return true;
            }
            if(x > 680 && y < 350)
            {
                ChangeSE();
                return true;
            }

            return false;
        }

        public override void OnTouchBegan(float x, float y, GmObjDraw touchObj)
        {
            if (GmMain.getIsIPad())
            {
                // On iPad the order is: touch disabled, sound regions, clipping, listener, then
                // children; any earlier step that returns stops the later ones.
                if(this.touchEnable == false)
                    return;
                if(DoSoundSettingEvent(x, y))
                    return;

                // クリッピングのみ
                if(Clipping(x, y))
                    return;

                if(touchListener != null)
                    touchListener.OnTouchBegan(x, y, touchObj);

                // Each child receives itself as touchObj, not the object passed in.
                for (int i = 0; i < mObjectArray.Count; ++i)
                {
                    GmObjDraw obj = (mObjectArray[i] as GmObjDraw);
                    if (obj != null) obj.OnTouchBegan(x, y, obj);
                }
            }
            else
            {
                // Other platforms skip the sound regions and pass this layout as touchObj to the
                // base handler.
                base.OnTouchBegan(x, y, this);
            }
        }

        // レイアウト内のオブジェクトタッチ移動(オブジェクトをタッチした際はオブジェクトタッチ移動はコールしない)
        public override void OnTouchMoved(float x, float y, GmObjDraw touchObj)
        {
             // Moved, ended and tap events all substitute this layout for the touched object
             // before calling the base.
             base.OnTouchMoved(x, y, this);
         }

        // レイアウト内のオブジェクトタッチ終了(オブジェクトをタッチした際はオブジェクトタッチ終了はコールしない)
        public override void OnTouchEnded(float x, float y, GmObjDraw touchObj)
        {
             base.OnTouchEnded(x, y, this);
		}

        // レイアウト内のオブジェクトタップ(オブジェクトをタッチした際はオブジェクトタップはコールしない)
        public override void OnTap(float x, float y, GmObjDraw touchObj)
        {
             base.OnTap(x, y, this);
		}

        //========================================================
        //パブリック関数
        //========================================================
        //=======================================
        //AddObjectのオブジェクトサイズをレイアウトに合わせる場合
        //=======================================
        public bool AddObjectAndFit(GmObject obj)
        {

            // Both original and current size of the child are set to the layout's current size
            // before it is added; the method returns true in every case.
            if ((this as GmObjDraw) != null && (obj as GmObjDraw) != null)
            {
                (obj as GmObjDraw).sizeOrgWidth = (this as GmObjDraw).sizeWidth;
                (obj as GmObjDraw).sizeWidth    = (this as GmObjDraw).sizeWidth;
                (obj as GmObjDraw).sizeOrgHeight    = (this as GmObjDraw).sizeHeight;
                (obj as GmObjDraw).sizeHeight   = (this as GmObjDraw).sizeHeight;
            }

            AddObject(obj);

            return true;
        }

        //=======================================
        //AddObject, 下位オブジェクトのレイヤー変更あり
        //=======================================
        public void AddObjectCopyLayer(GmObject obj)
        {
            // The object is added first, then its layer and its children's layers are set to this
            // layout's; objects that are not GmObjDraw are added unchanged.
            AddObject(obj);

            GmObjDraw	layout = obj as GmObjDraw;
            if(layout == null)	return;
            
            layout.SetLayerChildAll(layer);
        }

		//========================================================
		//Animation追加関連
		//========================================================
		public void addAnimPlayer( GmObjAnimPlayer player )
		{
			// Null is rejected with a warning; duplicate names are not checked, so findAnim only
			// ever reaches the first player with a given name.
			if( player == null )
			{
				Debug.LogWarning("Animation.AnimPlayer playerが不正です");
				return;
			}
			
			m_animPlayers.Add( player );
			Debug.Log("アニメーションプレイヤー[" + player.name + "]の設定をしました");
		}
		
		public bool isActivePrefab
		{
			get
			{
				// False when no GameObject is bound, otherwise the bound object's own active flag.
				if( mPrefab == null )
				{
					return false;
				}
				return mPrefab.active;
			}
		}
		
		//animName名アニメーションプレイヤーのindexを返す
		public int findAnim( string animName )
		{
			// Linear search by name returning the first match, or -1 when none matches or the list
			// is empty.
			for( int i = 0; i < m_animPlayers.Count; i++ )
			{
				if( m_animPlayers[i].name.Equals(animName) )
				{
					return i;
				}
			}
			return -1;
		}

		public GmObjAnimPlayer playAnimPlayer( string animName, Action<string> animPlayer_onAnimEnd, float frameRate )
		{
			int index = findAnim( animName );
			if( index < 0 )
			{
				return null;
			}
			
			if( index >= m_animPlayers.Count )
			{
				return null;
			}
			
			// Removing a still-active player from m_activeAnim first keeps a restart from leaving
			// it in the list twice.
			stopAnim( animName );
			
			// The player is started with this layout as its target, then added to m_activeAnim so
			// OnUpdate ticks it; an unknown name returns null.
			m_animPlayers[index].AnimStart( this, animPlayer_onAnimEnd, frameRate );
			Debug.Log("[animPlay]["+index+"]");
			m_activeAnim.Add(m_animPlayers[index]);
			
			return m_animPlayers[index];
		}
		
		public GmObjAnimPlayer playAnimPlayer( string animName )
		{
			// Defaults: no end callback and a frame rate of 1.
			return playAnimPlayer( animName, null, 1 );
		}
		
		public GmObjAnimPlayer playAnimPlayer( string animName, Action<string> animPlayer_onAnimEnd )
		{
			return playAnimPlayer( animName, animPlayer_onAnimEnd, 1 );
		}

		/*====================*/
		/* アニメーションを再生 */
		/*====================*/
		public void	playAnimData( string animName, GmObjSprite spr )
		{
			// Looks the name up in the static registry, not among this layout's players; the
			// sprite gets a new PlayAnimData built from the registered entry, restarts at time 0
			// and plays with loop 1.
			int index = findAnimIndex( animName );
			
			if( index < 0 )
			{
				return;
			}
			
			if( index >= g_playAnimData.Count )
			{
				return;
			}
			
			if( spr == null )
			{
				Debug.LogWarning("Spriteが存在しません");
				return;
			}
			
			spr.animListener = new GmObjAnimDefault.PlayAnimData( g_playAnimData[index] );
			spr.animCurTime = 0;
			spr.animPlay( 1 );
		}
		
		/*====================*/
		/* アニメーションを停止 */
		/*====================*/
		public void	stopAnim(string animName)
		{
			// Only removes the player from m_activeAnim, so OnUpdate stops ticking it; nothing on
			// the player itself is called. Unknown or inactive names are ignored.
			int index = findAnim( animName );
			if( index < 0 )
			{
				return;
			}
			if( index >= m_animPlayers.Count )
			{
				return;
			}
			if(!m_animPlayers[index].isActive)
			{
				return;
			}
			Debug.Log("[stopAnim]["+index+"]");
			m_activeAnim.Remove(m_animPlayers[index]);
		}

		/*=============*/
		/* static関数 */
		/*=============*/
		/*============================*/
		/* 登録済みアニメーションデータ数 */
		/*============================*/
		public static int AnimDataCount
		{
			get
			{
				// -1 means InitializeAnimation has not run, as distinct from 0 for an empty
				// registry.
				if( g_playAnimData == null )
				{
					return -1;
				}
				return g_playAnimData.Count;
			}
		}

		/*=========================*/
		/* アニメーション再生機能を初期化 */
		/*=========================*/
		public static void InitializeAnimation()
		{
			// Creates an empty registry shared by all layouts; calling it again discards every
			// registered entry.
			g_playAnimData = new List<GmObjAnimDefault.PlayAnimData>();
		}
	
		/*=======================*/
		/* アニメーション管理情報の破棄 */
		/*=======================*/
		public static void FinalizeAnimation()
		{
			// Empties and drops the registry; afterwards AddAnimation warns and ignores input, and
			// lookups return -1 or null until InitializeAnimation runs again.
			g_playAnimData.Clear();
			g_playAnimData = null;
		}

		/*=========================*/
		/* アニメーションインデックスの取得 */
		/*=========================*/
		private static int	findAnimIndex(string name)
		{
			// Returns the index of the first entry with this name, or -1 when the registry is
			// missing or has no match.
			if( g_playAnimData == null )
			{
				Debug.Log("g_playAnimDataがnullになっている");
				return -1;
			}
			
			for( int i = 0; i < g_playAnimData.Count; i++ )
			{
				if( g_playAnimData[i].name.Equals( name ) )
				{
					return i;
				}
			}
			return -1;
		}

		/*========================================*/
		/* アニメーションを再生（index指定）	*/
		/*				frameRate : (default=1)  */
		/*								音源の再生スピード  */
		/*========================================*/
		public static void PlayAnim( int index, string objName, GmObjLayout lyt, float frameRate, int loop = 1 )
		{
			// Every failure is logged and returns without touching any object.
			if( lyt == null )
			{
				Debug.LogError( "指定のlayoutはnullです" );
				return;
			}
			
			if( g_playAnimData == null )
			{
				Debug.LogError("g_playAnimDataがnullになっている");
				return;
			}
			
			if( index < 0 )
			{
				Debug.LogError( "index範囲が不正" );
				return;
			}
			if( index >= g_playAnimData.Count )
			{
				Debug.LogError( "index範囲が不正" );
				return;
			}
			
			// The name is tried both as a sprite and as a text; each match gets the same new data
			// object built from the registered entry, with frameRate set on that new object, not
			// on the registry entry.
			GmObjSprite spr = lyt.FindObject( objName ) as GmObjSprite;
			GmObjText txt = lyt.FindObject( objName ) as GmObjText;
			if( spr == null && txt == null)
			{
				Debug.Log("objが存在しません : " + objName );
				return;
			}
			GmObjAnimDefault.PlayAnimData data = new GmObjAnimDefault.PlayAnimData( g_playAnimData[index] );
			data.frameRate = frameRate;
			if(spr != null)
			{
				// A running default animation is first jumped to its end on the object, so the
				// replaced animation leaves its final state before the new one starts at time 0.
				if( spr.animState == ANIM_STATE.PLAY )
				{
					GmObjAnimDefault.PlayAnimData seekEnd = (spr.animListener as GmObjAnimDefault.PlayAnimData);
					if( seekEnd != null )
					{
						seekEnd.SeekEnd(spr);
					}
				}
				
				spr.animListener = data;
				spr.animCurTime = 0;
				spr.animPlay( loop );
			}
			if(txt != null)
			{
				if(txt.animState == ANIM_STATE.PLAY)
				{
					GmObjAnimDefault.PlayAnimData seekEnd = (txt.animListener as GmObjAnimDefault.PlayAnimData);
					if( seekEnd != null )
					{
						seekEnd.SeekEnd( txt );
					}
				}
				txt.animListener = data;
				txt.animCurTime = 0;
				txt.animPlay( loop );
			}
		}
		/*========================================*/
		/* アニメーションを再生（アニメーション名指定） */
		/*========================================*/
		public static void PlayAnim( string animName, string objName, GmObjLayout lyt, int loop = 1 )
		{
			// An unknown name gives index -1, which the index overload reports as an index range
			// error. An integer fourth argument, as in PlayAnim("a", "b", lyt, 2), selects this
			// overload with loop 2, not the frameRate one.
			int index = findAnimIndex( animName );
			PlayAnim( index, objName, lyt, 1, loop );
		}
		/*========================================*/
		/* アニメーションを再生（アニメーション名指定3） */
		/*				frameRate : (default=1)  */
		/*								音源の再生スピード  */
		/*========================================*/
		public static void PlayAnim( string animName, string objName, GmObjLayout lyt, float frameRate, int loop = 1 )
		{
			int index = findAnimIndex( animName );
			PlayAnim( index, objName, lyt, frameRate,  loop );
		}

		/*========================================*/
		/* 子レイアウトにアニメーションを再生（index指定）	*/
		/*========================================*/
		public static void PlayAnimToChilds( int index, string lytName, GmObjLayout lyt, float frameRate, int loop = 1 )
		{
			// Same checks as PlayAnim, but the name must match a child layout, which then receives
			// the data through SetAndPlayAnimObjAll.
			if( lyt == null )
			{
				Debug.LogError( "指定のlayoutはnullです" );
				return;
			}
			
			if( g_playAnimData == null )
			{
				Debug.LogError("g_playAnimDataがnullになっている");
				return;
			}
			
			if( index < 0 )
			{
				Debug.LogError( "index範囲が不正" );
				return;
			}
			if( index >= g_playAnimData.Count )
			{
				Debug.LogError( "index範囲が不正" );
				return;
			}
			
			GmObjLayout child = lyt.FindObject( lytName ) as GmObjLayout;
			if( child == null )
			{
				Debug.Log("childLayoutが存在しません : " + lytName );
				return;
			}
			GmObjAnimDefault.PlayAnimData data = new GmObjAnimDefault.PlayAnimData( g_playAnimData[index] );
			data.frameRate = frameRate;

			// One new data object with frameRate set is handed to the child layout together with
			// the loop count.
			child.SetAndPlayAnimObjAll(data, loop);
		}

		/*========================================*/
		/* アニメーションを再生（アニメーション名指定） */
		/*========================================*/
		public static void PlayAnimToChilds( string animName, string lytName, GmObjLayout lyt, int loop = 1 )
		{
			int index = findAnimIndex( animName );
			// Unknown names fall through as -1 and are logged as an index range error; frame rate
			// is fixed at 1.
			PlayAnimToChilds( index, lytName, lyt, 1, loop );
		}
		/*========================================*/
		/* アニメーションを再生（アニメーション名指定2） */
		/*				frameRate : (default=1)  */
		/*								音源の再生スピード  */
		/*========================================*/
		public static void PlayAnimToChilds( string animName, string lytName, GmObjLayout lyt, float frameRate, int loop = 1 )
		{
			int index = findAnimIndex( animName );
			PlayAnimToChilds( index, lytName, lyt, frameRate, loop );
		}
		
		/*========================================*/
		/* 自分にアニメーションを再生（index指定）	*/
		/*========================================*/
		public static void PlayAnimToChilds( int index, GmObjLayout lyt, int loop = 1 )
		{
			if( lyt == null )
			{
				Debug.LogError( "指定のlayoutはnullです" );
				return;
			}
			
			if( g_playAnimData == null )
			{
				Debug.LogError("g_playAnimDataがnullになっている");
				return;
			}
			
			if( index < 0 )
			{
				Debug.LogError( "index範囲が不正" );
				return;
			}
			if( index >= g_playAnimData.Count )
			{
				Debug.LogError( "index範囲が不正" );
				return;
			}
			// Applies to lyt itself rather than a named child; frameRate is not set here, so the
			// new object keeps what it was built with.
			lyt.SetAndPlayAnimObjAll(new GmObjAnimDefault.PlayAnimData( g_playAnimData[index] ), loop);
		}

		/*========================================*/
		/* アニメーションを再生（アニメーション名指定） */
		/*========================================*/
		public static void PlayAnimToChilds( string animName, GmObjLayout lyt, int loop = 1 )
		{
			int index = findAnimIndex( animName );
			PlayAnimToChilds( index, lyt, loop );
		}
		
		/*========================================*/
		/* アニメーションデータを名前から取得 */
		/*========================================*/
		public static GmObjAnimDefault.PlayAnimData FindAnim( string name )
		{
			// Returns the registered entry itself, not a new object, so changes made to it affect
			// every later play of that name; logs and returns null for null or unknown names.
			if( name == null )
			{
				Debug.LogError( "アニメーション名を指定してください" );
				return null;
			}
			int index = findAnimIndex( name );
			if( index < 0 )
			{
				Debug.LogError( "アニメーション名["+name+"]が存在しません" );
				return null;
			}
			if( index >= g_playAnimData.Count )
			{
				Debug.LogError( "アニメーション名["+name+"]が存在しません" );
				return null;
			}
			return g_playAnimData[index];
		}
		
		/*========================*/
		/* アニメーションを管理に登録 */
		/*========================*/
		public static void AddAnimation( GmObjAnimDefault.PlayAnimData playAnimData )
		{
			if( playAnimData == null )
			{
				Debug.LogWarning("アニメーションデータが不正です");
				return;
			}
			
			if( g_playAnimData == null )
			{
				Debug.LogWarning("アニメーションマネージャーが登録されていません");
				return;
			}
			
			// Names are unique in the registry: a later entry with an existing name is ignored
			// without a message and the first registration stays.
			for( int i = 0; i < g_playAnimData.Count; i++ )
			{
				if( playAnimData.name.Equals(g_playAnimData[i].name) )
				{
					return;
				}
			}
			g_playAnimData.Add( playAnimData );
		}

		/*======================*/
		/* prefab用layoutを生成		*/
		/*======================*/
		public static GmObjLayout BindPrefabLayout(string prefabName)
		{
			GmObjDraw.LAYER _layer = GmObjDraw.LAYER.USER_00;
			// The layout is built before the scene lookup; when no GameObject has this name it is
			// dropped and null is returned. Size is the full screen and the layer is USER_00.
			GmObjLayout ret = new GmObjLayout( prefabName, _layer, 0, 0, GmDefine.SCR_W, GmDefine.SCR_H );
			GameObject prefab = GameObject.Find( prefabName );
			if( prefab == null )
			{
				return null;
			}
			ret.SetPrefab( prefab );
			
			// The whole hierarchy under the object becomes children of this layout, all on the
			// same layer.
			_bindPrefabLayout( ret, prefab, _layer );
			return ret;
		}
		private static void _bindPrefabLayout( GmObjLayout lytRoot, GameObject parentPrefab, LAYER layer )
		{
	        //子供の座標を求める処理
	        foreach ( Transform childTransform in parentPrefab.transform )
	        {
		        //子供オブジェクト
				string	childName = childTransform.gameObject.name;
				GameObject	childPrefab = childTransform.gameObject;
				bool isSpriteBind = true;
				
				// A child with PackedSprite becomes a sprite and one with TextMesh becomes a text;
				// one with both gets both, and one with neither becomes a nested layout.
				PackedSprite	ps = childTransform.gameObject.GetComponent< PackedSprite >();
				if( ps != null )
				{
					GmObjSprite sprObj = new GmObjSprite( childName, layer, childPrefab );
					lytRoot.AddObject( sprObj );
					isSpriteBind = false;
				}
				
				TextMesh txtMesh = childTransform.gameObject.GetComponent< TextMesh >();
				if( txtMesh != null )
				{
					GmObjText txtObj = new GmObjText( childName, txtMesh.text, layer, childPrefab );
					lytRoot.AddObject( txtObj );
					isSpriteBind = false;
				}

				if( isSpriteBind )
				{
					//子レイアウトをprefabで構築
					GmObjLayout	lytChild = new GmObjLayout( childName, layer, 0, 0, GmDefine.SCR_W, GmDefine.SCR_H );
					lytChild.SetPrefab( childPrefab );
					lytRoot.AddObject( lytChild );
					_bindPrefabLayout( lytChild, childPrefab, layer );
				}
			}
		}
	}
}
