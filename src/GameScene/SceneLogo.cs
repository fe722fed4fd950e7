/*
 * Plays the logo animation, then hands over to the second logo scene. OnInit hides the white
 * overlay and starts the start-deck icon load. It then builds the layout and a sprite showing the
 * first frame, and starts load, which issues one texture request per frame and afterwards starts
 * update. The texture and material pools fill in step through _onTexLoadSuccess. update steps an
 * index through the pools by an interpolation, then waits one second and for the deck icon load,
 * and sets the next scene with a white fade; OnRelease drops the pools and asks the engine to
 * unload unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelteNix;
using User;

namespace GameScene
{
	/// <summary>
	/// ロゴシーン
	/// </summary>
	public class SceneLogo : User.Scene
	{
		/// <summary>
		/// Filled in parallel with the texture pool by _onTexLoadSuccess, so one index refers to
		/// the same frame in both pools.
		/// </summary>
		private List<Material>					m_movieMaterialPool;
		private List<Texture2D>					m_movieTexturePool;
		private GmObjSprite						m_currentMovieTexture;
		/// <summary>
		/// Frame index into both pools; update stops as soon as it leaves the range of either pool.
		/// </summary>
		private int								m_movieTexFrame;

		/// <summary>
		/// ロゴムービーテクスチャパス
		/// </summary>
		private static readonly string[] MOVIETEX_FILEPATH =
		{
			"rogoanime0001", "rogoanime0002", "rogoanime0003", "rogoanime0004", "rogoanime0005",
			"rogoanime0006", "rogoanime0007", "rogoanime0008", "rogoanime0009", "rogoanime0010",
			"rogoanime0011", "rogoanime0012", "rogoanime0013", "rogoanime0014", "rogoanime0015",
			"rogoanime0016", "rogoanime0017", "rogoanime0018", "rogoanime0019", "rogoanime0020",
			"rogoanime0021", "rogoanime0022", "rogoanime0023", "rogoanime0024", "rogoanime0025",
			"rogoanime0026", "rogoanime0027", "rogoanime0028", "rogoanime0029", "rogoanime0030",
			"rogoanime0031", "rogoanime0032", "rogoanime0033", "rogoanime0034", "rogoanime0035",
			"rogoanime0036", "rogoanime0037", "rogoanime0038", "rogoanime0039", "rogoanime0040",
			"rogoanime0041", "rogoanime0042", "rogoanime0043", "rogoanime0044", "rogoanime0045",
			"rogoanime0046"
		};

		public SceneLogo( string name, int groupID ) : base( name, groupID )
		{
		}

		/// <summary>
		/// シーン初期化処理
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			//プッシュ通知設定
			if ( !GmMain.debugFlag_DebugMenuEnable )
			AdBannerObserver.InitPushNotidication();


			//ホワイトアウトをオフ
			GmObjSprite sprWiteOut = GmMain.GetBaseLayout().FindObject<GmObjSprite>( "SYSTEM_WHITE" );
			sprWiteOut.visible = false;

			//スタートデッキテクスチャを読み込む
			DeckCardIconPool.Instance.Load();

			
			//レイアウト読み込み
			GmXMLLayout loader = new GmXMLLayout();
			GmObjLayout lyt_root = loader.LoadFile( "Layout/Title/LayoutLogo", this ) as GmObjLayout;
			GmMain.GetBaseLayout().AddObjectAndFit( lyt_root );
		
			fadeInListener = null;

			
			//ロゴ画像
			m_currentMovieTexture = new GmObjSprite( string.Empty, "mm_logo/rogoanime0001",
						   null, 0, lyt_root.layer, 100, 320, 480, 0, 0,
						   GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, false, 0, 0, false, false );

			// The pools are created here, before load starts, because the texture callbacks append
			// to them.
			m_movieTexturePool	= new List<Texture2D>();
			m_movieMaterialPool = new List<Material>();
			m_movieTexFrame		= 0;
		
			lyt_root.AddObject( m_currentMovieTexture );

			//フレームレート
			Main.SettingFrame();
			GmMain.gGmMain.StartCoroutine( load() );
		}
		
		/// <summary>
		/// Appends each loaded pair at the same position in both lists; frame order is the order in
		/// which these callbacks run.
		/// </summary>
		private void _onTexLoadSuccess(Material material, Texture2D texture)
		{
			m_movieMaterialPool.Add( material );
			m_movieTexturePool.Add( texture );
		}
		
		/// <summary>
		/// ロゴムービーテクスチャロード
		/// </summary>
		private IEnumerator load()
		{
			// One request per frame name with one yield between requests, so the 46 requests are
			// spread over 46 frames.
			for ( int i = 0; i < MOVIETEX_FILEPATH.Length; ++i )
			{
				string fileName = "mm_logo/" + SceneLogo.MOVIETEX_FILEPATH[ i ];
				GmObjSprite.LoadTexture( fileName, null, _onTexLoadSuccess );
				yield return 0;
			}
			
			//updateは非同期で並行で処理する。
			GmMain.gGmMain.StartCoroutine( update() );
		}

		
		/// <summary>
		/// ロゴムービーアップデート
		/// </summary>
		private IEnumerator update()
		{
			//レイヤーに登録するので最初の１フレームだけ表示しないがある
			m_currentMovieTexture.visible 	= true;

			// The interpolation's end value is the pool size read at this moment, and its value
			// truncated to int becomes the next frame index; a value of 23.7 with 46 frames
			// selects frame 23.
			Interpolation AnimTime 			= new Interpolation();
			AnimTime.init( 0.0f, 2.0f, 0, m_movieTexturePool.Count, 
							Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime );
			AnimTime.start();
			
			while ( true )
			{
				// When the interpolation reaches the pool size, say 46, the index becomes 46 and
				// this check ends the animation.
				if ( m_movieTexFrame >= m_movieTexturePool.Count )
				{
					break;
				}
				if ( m_movieTexFrame >= m_movieMaterialPool.Count )
				{
					break;
				}
				if ( m_movieTexFrame < 0 )
				{
					break;
				}
				// The current index is drawn first and the next index is computed afterwards, so
				// each step shows the index chosen on the previous step.
				m_currentMovieTexture.SetTexture( m_movieTexturePool[ m_movieTexFrame ], m_movieMaterialPool[ m_movieTexFrame ] );
				m_movieTexFrame 		= ( int )AnimTime.value;
				AnimTime.update();

				yield return 0;
			}
			
			
			//1秒まつ
			float waitframe = 0.0f;
			// Sums real frame times, so the last frame stays on screen for at least one second
			// whatever the frame rate.
			while( waitframe < 1.0f )
			{
				yield return 0;
				waitframe += Time.deltaTime;
			}
			
			// Polls once per frame until the deck icon load started in OnInit reports completion;
			// bindPrefab must not run before that.
			while ( true )
			{
				//スタートデッキ読み込み完了チェック
				if ( DeckCardIconPool.Instance.LoadSync )
					break;
					
				yield return 0;
				
			}
			
			//スタートデッキ読み込み完了したら、アイコンを生成する。
			DeckCardIconPool.Instance.bindPrefab();

			//次のシーン
			nextScene = "SCENE_LOGO2";
			// Setting nextScene together with a white fade listener starts the move to the second
			// logo scene.
			fadeOutListener = GmMain.GetWhiteFadeListener();
		}
		
		/// <summary>
		/// Skips any maintenance handling and goes straight to the update state.
		/// </summary>
		public override void state_checkMaintenance()
		{
			changeState( User.Scene.STATE.UPDATE );
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
		}

		public override void OnRelease()
		{
			base.OnRelease();
			GmMain.GetBaseLayout().ReleaseObject( "RootLayout" ); //破棄
			m_currentMovieTexture			= null;
			// The pools are cleared and dropped before UnloadUnusedAssets, so the frame textures
			// they held no longer count as in use.
			m_movieMaterialPool.Clear();
		    m_movieTexturePool.Clear();
			m_movieTexFrame		= 0;
			m_movieMaterialPool = null;
			m_movieTexturePool  = null;
			m_movieTexFrame		= 0;
			
			//明示的に画像を破棄する.
			Resources.UnloadUnusedAssets();
			GC.Collect();

			User.Main.AwakeChipBG();
			User.Main.AwakeFrameCamera();
			
		}// OnRelease()
	}// SceneLogo::class
	
}// GameScene::namespace
