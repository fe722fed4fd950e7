/*
 * Plays a card evolution effect scene. Static setters record the base card ID, the result card ID
 * and up to five material card IDs before the scene starts, and OnInit turns them into asset
 * paths, loads the effect layout, scales its sprites by 1.5, and builds the glitter and rarity
 * effects and the sound lookups. OnUpdate waits ten frames, then on its first active pass adds the
 * layout and starts the "EvolveUpAnim" animation, fetches the card sprites and sets up their
 * circular motions. After that, every frame it drives sounds, card motion and the red background
 * expansion from the animation's frametime, and keeps frame sprites in step with their cards.
 * OnAnimEnd sets the flag that starts the rarity animation and lets a tap return to the previous
 * scene.
 */
using System;
using UnityEngine;
using WelteNix;
using Common.Utility;
using Animation;

namespace GameScene
{
	public class TEST_EvolveEffect : User.Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// Frame count given to each CircleMotion, and also the animation frametime at which
		/// OnUpdate stops moving the material cards.
		/// </summary>
		private const int MOVE_FRAME_COUNT = 40;
		private const int MAX_MATERIAL_CARD = 5;
		
		/// <summary>
		/// Used both as the CircleMotion frameSpeed and as the playback speed of "EvolveUpAnim", so
		/// card motion and the layout animation advance at the same rate.
		/// </summary>
		private const float FRAME_SPEED = 0.75f;	//	８フレームで１コマ 60/80	GmTypes.ANIM_SPEED_75%
		
		private const float ROTATION_ANGLE = 5f;	//	１フレーム5度回転

		/// <summary>
		/// OnInit fills the Card, CardF and URL fields for each slot from getCardAssetPath's path,
		/// lpath and URL outputs.
		/// </summary>
		public	string MaterialCard_1 ;
		public	string MaterialCard_2 ;
		public	string MaterialCard_3 ;
		public	string MaterialCard_4 ;
		public	string MaterialCard_5 ;
		public	string MaterialCardF_1 ;
		public	string MaterialCardF_2 ;
		public	string MaterialCardF_3 ;
		public	string MaterialCardF_4 ;
		public	string MaterialCardF_5 ;
		public	string MaterialCard_URL_1 ;
		public	string MaterialCard_URL_2 ;
		public	string MaterialCard_URL_3 ;
		public	string MaterialCard_URL_4 ;
		public	string MaterialCard_URL_5 ;

		public	string BaseCard   ;
		public	string BaseCardF  ;
		public	string BaseCard_URL  ;

		public	string EvolCard   ;
		public	string EvolCardF  ;
		public	string EvolCard_URL ;
		/// <summary>
		/// mShowSwitch is raised on the first active update and triggers a single sprite lookup,
		/// and mMoveSwitch stays true while the materials move.
		/// </summary>
		private bool mShowSwitch;
		private bool mMoveSwitch;
		private	bool	mIsFirst ;
		private	bool	mIsAnimStarted ;
		private	bool	mIsRedBGAnim;
		private	bool	mIsAnimEnd ;

		/// <summary>
		/// Counts OnUpdate calls, and the first ten return right after base.OnUpdate.
		/// </summary>
		private	int		m_counter ;

		//	GmAnimPlayer.

		private GmObjAnimPlayer mAnimPlayer;
		private	GmObjLayout		animLyt ;
		
		private	GmObjSprite		mCardDataOwn;				//	カード表示.
		private	GmObjSprite		mCardFDataOwn;				//	カードフレーム.
		private	GmObjSprite		mEvolDataOwn;				//	カード表示.
		private	GmObjSprite		mEvolFDataOwn;				//	カードフレーム.
		private GmObjSprite[]	mMaterialCard;				//	カード表示
		private GmObjSprite[]	mMaterialCardF;				//	カードフレーム.
		
		private GmObjSprite[]	mMaterialColor;				//	背景色

		private GmObjSprite		mChengaCore;

		private	GmObjSprite		mGafAnim;
		private	GmObjSprite		mRedBG;
		/// <summary>
		/// Vertical scale written to redBG every frame while the animation runs. It stays 0 until
		/// frametime 165, then rises to 1.
		/// </summary>
		private	float			mRedBGScaleRate ;
		private	CircleMotion[]	around;
		private	CircleMotion[]	red_around;

		GlitterEffect blue;
		GlitterEffect white;

//		Jingle変数
		private GmObjSound EffectJingle;
		private GmObjSound RarityJingle;
		/// <summary>
		/// State of the timed sound sequence in OnUpdate, which goes from 0 up to 5 and never goes
		/// back.
		/// </summary>
		private int JingleStartFrm;
		private GmObjSound GatherJingle;
		private GmObjSound EmissionJingle;
		private GmObjSound ChangeBG_Jingle;
		private GmObjSound TwinkleJingle;

		/// <summary>
		/// These IDs are static, so they must be set through the static setters before OnInit runs,
		/// and they keep their values across scene instances.
		/// </summary>
		private	static	int		BaseCardID;
		private	static	int		NextCardID;
		private	static	int		MaterialCardID_1 ;
		private	static	int		MaterialCardID_2 ;
		private	static	int		MaterialCardID_3 ;
		private	static	int		MaterialCardID_4 ;
		private	static	int		MaterialCardID_5 ;

		private CardRarityEffect RarityAnim;

		public TEST_EvolveEffect( string name, int groupID ) : base( name, groupID ) {}
		
		/// <summary>
		/// materialNo 0 to 4 selects a slot. Any other value is ignored without error.
		/// </summary>
		public static void SetMaterialCardID(int materialNo, int cardID)
		{
			switch( materialNo )
			{
				case 0 :	MaterialCardID_1 = cardID;		break;
				case 1 :	MaterialCardID_2 = cardID;		break;
				case 2 :	MaterialCardID_3 = cardID;		break;
				case 3 :	MaterialCardID_4 = cardID;		break;
				case 4 :	MaterialCardID_5 = cardID;		break;
				default :											break;
			}
		}
		
		/// <summary>
		/// Returns 0 for an index outside 0 to 4, and OnInit then treats that slot as card ID 0.
		/// </summary>
		public static int GetMaterialCardID(int materialNo)
		{
			switch( materialNo )
			{
				case 0 :	return (MaterialCardID_1);
				case 1 :	return (MaterialCardID_2);
				case 2 :	return (MaterialCardID_3);
				case 3 :	return (MaterialCardID_4);
				case 4 :	return (MaterialCardID_5);
				default :	return (0);
			}
		}

		public static	void	SetBaseCardID( int CardID )
		{
			BaseCardID = CardID;
		}
		
		public static	void	SetNextCardID( int CardID )
		{
			NextCardID = CardID;
		}

		public override	void OnPreInit()
		{
			base.OnPreInit();

			//	Debug.
			Debug.Log( "SceneName " + name );
		} 

		public override	void OnInit()
		{
			base.OnInit ();


			//	ベースカードと生成カードのカードIDを., (MYCard_Manager 参照.)

			around = new CircleMotion[MAX_MATERIAL_CARD];
			// Two separate motion sets are built: one moves the material card sprites and the
			// other moves their red colour sprites along the same orbit.
			for (int i = 0; i < MAX_MATERIAL_CARD; ++i)
			{
				around[i] = new CircleMotion ();
				around[i].PreInit ();
				around[i].frameSpeed = FRAME_SPEED;
			}

			red_around = new CircleMotion[MAX_MATERIAL_CARD];
			for (int i = 0; i < MAX_MATERIAL_CARD; ++i)
			{
				red_around[i] = new CircleMotion ();
				red_around[i].PreInit ();
				red_around[i].frameSpeed = FRAME_SPEED;
			}

			mShowSwitch = false;
			mMoveSwitch = false;
			mIsFirst = true;

			setVisibleTitle( false );
			
			//	素材カードのカードID取得.
			for( int i = 0 ; i < 5 ;i++ )
			{
				// Slots with no material card get ID 0. Their path and lpath are still stored, but
				// the URL is cleared below.
				int CardID = GetMaterialCardID( i );
				int Attribute = GameDocument.Doc.Card_getAttribute( CardID );
				
				//	IDからカードのアセットパスを作る.
				string mat_path;
				string mat_path_URL;
				string mat_lpath;
				DeckLayout.LayoutDeckCard.getCardAssetPath(CardID, out mat_path, out mat_path_URL, out mat_lpath);

				// The URL becomes null when either the card ID or its attribute is 0. For example,
				// an empty slot with ID 0 keeps its asset paths but has no URL.
				if( CardID == 0 ){ mat_path_URL = null ; }
				if( Attribute == 0 ){ mat_path_URL = null ; }

				switch( i )
				{
				case 0:
					MaterialCard_1 = mat_path;
					MaterialCardF_1 = mat_lpath;
					MaterialCard_URL_1 = mat_path_URL;
					break;
				case 1:
					MaterialCard_2 = mat_path;
					MaterialCardF_2 = mat_lpath;
					MaterialCard_URL_2 = mat_path_URL;
					break;
				case 2:
					MaterialCard_3 = mat_path;
					MaterialCardF_3 = mat_lpath;
					MaterialCard_URL_3 = mat_path_URL;
					break;			
				case 3:
					MaterialCard_4 = mat_path;
					MaterialCardF_4 = mat_lpath;
					MaterialCard_URL_4 = mat_path_URL;
					break;
				case 4:
					MaterialCard_5 = mat_path;
					MaterialCardF_5 = mat_lpath;
					MaterialCard_URL_5 = mat_path_URL;
					break;
				}
			}

				// The base and result cards are resolved the same way, but their URL is never
				// cleared.
				int CardID_2 = BaseCardID ;
				
				//	IDからカードのアセットパスを作る.
				string mat_path_2 ;
				string mat_path_URL_2 ;
				string mat_lpath_2;
				DeckLayout.LayoutDeckCard.getCardAssetPath(CardID_2, out mat_path_2 , out mat_path_URL_2 , out mat_lpath_2);

				BaseCard = mat_path_2;
				BaseCardF = mat_lpath_2;
				BaseCard_URL = mat_path_URL_2 ;
				
						
				int NextCardID_1 = NextCardID ;
				
				//	IDからカードのアセットパスを作る.
				string EvolCard1 ;
				string EvolCard_URL1 ;
				string EvolCardF1;
				DeckLayout.LayoutDeckCard.getCardAssetPath(NextCardID_1, out EvolCard1 , out EvolCard_URL1 , out EvolCardF1);
				
				EvolCard = EvolCard1;
				EvolCardF = EvolCardF1;
				EvolCard_URL = EvolCard_URL1 ;

			GmXMLLayout work_lyt = new GmXMLLayout();
			// The loaded layout is only added to the scene layout on the first active OnUpdate, so
			// FindObject calls on layout can't see its children before then.
			animLyt = work_lyt.LoadFile( "Layout/Deck/Test_LayoutEvolveEffect", this, 0 ) as GmObjLayout;

			//	use touch.
			layout.touchEnable 	= true;
			layout.touchListener= this;

			blue = new GlitterEffect(24, false);
			blue.buildlyt(animLyt, "imgKirari");
			//	一旦　1.5倍に、、
			animLyt.ActionChildAll(0, delegate(GmObject obj)
			                       {
										GmObjSprite spriteObj = obj as GmObjSprite;
										if (spriteObj != null)
										{
											spriteObj.sizeWidth *= 1.5f;
											spriteObj.sizeHeight *= 1.5f;
										}
									}
			);

			// シーン遷移位置設定
			User.Main.getLytLower().touchEnable = false;

			RarityAnim = new CardRarityEffect();
			// The rarity effect receives NextCardID directly, while the rarity sound below uses
			// Card_getRarity of that same ID.
			RarityAnim.Rarity = NextCardID;
			RarityAnim.buildlyt(animLyt);

			EffectJingle = animLyt.FindObject("EffSound") as GmObjSound;
			int rare = GameDocument.Doc.Card_getRarity(NextCardID);
			JingleStartFrm = 0;
			GatherJingle = animLyt.FindObject("electronic_6") as GmObjSound;
			EmissionJingle = animLyt.FindObject("Up_Sweep_046") as GmObjSound;
			ChangeBG_Jingle = animLyt.FindObject("Up_and_Down_Sweep_018") as GmObjSound;
			TwinkleJingle = animLyt.FindObject("B9_16272") as GmObjSound;
			RaritySoundJingle(rare);
		}

		/// <summary>
		/// Rarity 3, 4 and 5 select the "Rare", "SRare" and "SSRare" sound objects. Any other
		/// value, including 0, selects "Normal".
		/// </summary>
		private void RaritySoundJingle(int rare)
		{
			switch (rare)
			{
				case 3:
					RarityJingle = animLyt.FindObject("Rare") as GmObjSound;
					break;
				case 4:
					RarityJingle = animLyt.FindObject("SRare") as GmObjSound;
					break;
				case 5:
					RarityJingle = animLyt.FindObject("SSRare") as GmObjSound;
					break;
				default:
					RarityJingle = animLyt.FindObject("Normal") as GmObjSound;
					break;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Calls 1 to 10 return here, and processing starts on call 11.
			if (++m_counter <= 10)	return;

			// The glitter runs every frame once the delay has passed, and the twinkle sound plays
			// on each frame where the glitter reports its sound flag.
			blue.GlitterEvolve();
			blue.OnUpdate();
			if (blue.GetSoundPlayFlag())
			{
				TwinkleJingle.Play(true);
			}

			// This block must run before the rest of OnUpdate. It assigns mAnimPlayer, whose
			// frametime is read below, and it adds animLyt so that the sprite lookups in the
			// mShowSwitch block, which runs in this same call, can find their objects.
			if( mIsFirst )
			{
				mIsFirst = false;
				mShowSwitch = true;

				layout.AddObject ( animLyt );

						mGafAnim = layout.FindObject("gafAnim") as GmObjSprite;
						mRedBG   = layout.FindObject("redBG") as GmObjSprite;
						mGafAnim.visible = false;
						mRedBG.visible   = false;
						mRedBG.sizeWidth = 1024;
				
				// OnAnimEnd is the completion callback, and it is what allows tapping and the
				// rarity animation.
				mAnimPlayer = animLyt.playAnimPlayer("EvolveUpAnim", OnAnimEnd, FRAME_SPEED );
				mRedBGScaleRate = 0f ;
				mIsAnimStarted = true;
				mIsAnimEnd = false;
				mIsRedBGAnim = false;

				EffectJingle.Play(true);
			}

		
			//	カード表示、フレーム表示 取得.
			if(mShowSwitch)
			{

				// Runs once, right after the first pass. Missing sprites are only logged, so a
				// missing name would still fail later when the sprite is used each frame.
				int i;

				//	ベースカード表示データ,フレーム情報.
				mCardDataOwn 	  = layout.FindObject("card_owner1")  as GmObjSprite;
				mCardFDataOwn 	  = layout.FindObject("cardf_owner1") as GmObjSprite;
				mEvolDataOwn      = layout.FindObject("card_owner2")  as GmObjSprite;
				mEvolFDataOwn 	  = layout.FindObject("cardf_owner2") as GmObjSprite;

				mMaterialCard       = new GmObjSprite[MAX_MATERIAL_CARD];
				mMaterialCardF      = new GmObjSprite[MAX_MATERIAL_CARD];
				mMaterialColor      = new GmObjSprite[MAX_MATERIAL_CARD];

				//	素材カード表示データ,フレーム情報.
				for( i = 0; i < 5; i++ )
				{
					mMaterialCard[i]  = layout.FindObject("card_" + ( i + 1 ) )  as GmObjSprite;
					mMaterialCardF[i] = layout.FindObject("cardf_"+ ( i + 1 ) )  as GmObjSprite;
					mMaterialColor[i] = layout.FindObject("card_red"+ ( i + 1 ) )  as GmObjSprite;

					if( mMaterialCard[i] == null )
					{
						Debug.LogError("mMaterialCard  [" + i + "] is NULL");
					}

					if( mMaterialCardF[i] == null )
					{
						Debug.LogError("mMaterialCardF [" + i + "] is NULL");
					}
					if( mMaterialColor[i] == null )
					{
						Debug.LogError("mMaterialColor [" + i + "] is NULL");
					}
				}

				if( mCardDataOwn == null )
				{
					Debug.LogError("mCardDataOwn is NULL");
				}
				if( mCardFDataOwn == null )
				{
					Debug.LogError("mCardFDataOwn is NULL");
				}
		

				if( mEvolDataOwn == null )
				{
					Debug.LogError("mEvolDataOwn is NULL");
				}
				if( mEvolFDataOwn == null )
				{
					Debug.LogError("mEvolFDataOwn is NULL");
				}



				for (i = 0; i < 5; ++i)
				{
					// Each material sprite and its red copy orbit the base card sprite for
					// MOVE_FRAME_COUNT frames, turning ROTATION_ANGLE per step.
					around[i].Init(ref mCardDataOwn, ref mMaterialCard[i], MOVE_FRAME_COUNT);
					red_around[i].Init(ref mCardDataOwn, ref mMaterialColor[i], MOVE_FRAME_COUNT);
					around[i].Rotation = ROTATION_ANGLE;
					red_around[i].Rotation = ROTATION_ANGLE;
				}

				mShowSwitch = false;
				mMoveSwitch = true;
			}

			// At most one state change happens per frame, so at most one sound plays per frame.
			// For example, if frametime jumps from 9 to 20, the gather sound plays this frame and
			// the emission sound plays the next frame. State 4 moves to 5 one frame later without
			// a sound.
			bool suond = false;
			if (JingleStartFrm == 0 && (int)mAnimPlayer.frametime >= 10)
			{
				suond = true;
				JingleStartFrm = 1;
			}
			else if (JingleStartFrm == 1 && (int)mAnimPlayer.frametime >= 12)
			{
				suond = true;
				JingleStartFrm = 2;
			}
			else if (JingleStartFrm == 2 && (int)mAnimPlayer.frametime >= 115)
			{
				suond = true;
				JingleStartFrm = 3;
			}
			else if (JingleStartFrm == 3 && (int)mAnimPlayer.frametime >= 160)
			{
				suond = true;
				JingleStartFrm = 4;
			}
			else if (JingleStartFrm == 4)
			{
				JingleStartFrm = 5;
			}

			if (suond)
			{
				// Switches on the state that was just entered, so state 1 plays the first sound.
				switch (JingleStartFrm)
				{
				case 1://electronic_6
					GatherJingle.Play(true);
					break;
				case 2://Up_Sweep_046
					EmissionJingle.Play(true);
					break;
				case 3://Up_and_Down_Sweep_018
					ChangeBG_Jingle.Play(true);
					break;
				case 4://Normal,Rare,SRare,SSRare
					RarityJingle.Play(true);
					break;
				default:
					break;
				}
			}

			// While motion is on, the card and red sprites take their orbit positions and the
			// frame sprites copy the card position. Updates stop once frametime reaches 40.
			if( mMoveSwitch )
			{
				for (int i = 0; i < 5; ++i)
				{
					around[i].Update((int)mAnimPlayer.frametime);
					red_around[i].Update((int)mAnimPlayer.frametime);
					mMaterialCard[i].posX = (float)around[i].posX;
					mMaterialCard[i].posY = (float)around[i].posY;
					mMaterialCardF[i].posX = mMaterialCard[i].posX;
					mMaterialCardF[i].posY = mMaterialCard[i].posY;
					mMaterialColor[i].posX = (float)red_around[i].posX;
					mMaterialColor[i].posY = (float)red_around[i].posY;
				}

				if ((int)mAnimPlayer.frametime >= MOVE_FRAME_COUNT) {
					mMoveSwitch = false;
				}
			}

			if(	mIsAnimStarted )
			{
				//	背景アニメスタート.
				if(  (int)mAnimPlayer.frametime >= 160 && ! mGafAnim.visible )
				{
					mGafAnim.visible = true;
					mRedBG.visible   = true;

					mGafAnim.texAnimPlay(0);
					mRedBG.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
					mRedBG.scaleX = 1f;
					mRedBG.scaleY = 0f;

					RarityJingle.Play(true);
				}

				if(  (int)mAnimPlayer.frametime >= 165 )
				{

					//	redBG vertical expand.
					if(! mIsRedBGAnim)
					{
						mRedBGScaleRate = (float)0.25f;

						mIsRedBGAnim = true;
					}
					mRedBGScaleRate += (float)0.1f ;
					if( mRedBGScaleRate >= (float)1  )
					{
						mRedBGScaleRate = (float)1 ;
					}
				}
				// Written every frame, so before frametime 165 the rate of 0 keeps the red
				// background flat.
				mRedBG.scaleY = mRedBGScaleRate;

			}

			// Frame sprites follow their card sprites every frame. Material frames copy alpha and
			// scaleX, while the base and result frames copy position, offset and alpha.
			for (int i = 0; i < 5; i++)
			{
				mMaterialCardF[i].alpha  = mMaterialCard[i].alpha ;
				mMaterialCardF[i].scaleX = mMaterialCard[i].scaleX;
			}
			
			mCardFDataOwn.posX        =  mCardDataOwn.posX ;
			mCardFDataOwn.posY        =  mCardDataOwn.posY ;
			mCardFDataOwn.offsetPosX  =  mCardDataOwn.offsetPosX ;
			mCardFDataOwn.offsetPosY  =  mCardDataOwn.offsetPosY ;
			mCardFDataOwn.alpha       =  mCardDataOwn.alpha ;

			mEvolFDataOwn.posX        =  mEvolDataOwn.posX ;
			mEvolFDataOwn.posY        =  mEvolDataOwn.posY ;
			mEvolFDataOwn.offsetPosX  =  mEvolDataOwn.offsetPosX ;
			mEvolFDataOwn.offsetPosY  =  mEvolDataOwn.offsetPosY ;
			mEvolFDataOwn.alpha       =  mEvolDataOwn.alpha ;

            
			// Once the layout animation has ended, the rarity animation is driven on every
			// following frame.
			if( mIsAnimEnd )
            {
				RarityAnim.RarityAnimPlay();
            }
		}
		
		#region???????.
		//		タッチリスナー項目.
		
		public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
		{
			
		}
		
		public void OnTouchMoved(float x, float y, GmObjDraw touchObj) {
			
		}
		
		public void OnTouchEnded(float x, float y, GmObjDraw touchObj) {
			
		}
		
		/// <summary>
		/// Taps do nothing until the animation ends. After that, the scene steps back once, steps
		/// back a second time when nextParam[0] cast to int is 0 or less, and turns lower layout
		/// touch back on.
		/// </summary>
		public void OnTap(float x, float y, GmObjDraw touchObj) {
			
			//	リザルトレイヤーへ遷移.
			if( mIsAnimEnd )
			{
				prevSceneChange();

				if( (int)nextParam[0] <= 0 ){ prevSceneChange(); }

				User.Main.getLytLower().touchEnable = true;
			}
		}
		
		public void OnLongTouch(float x, float y, GmObjDraw touchObj) {
			
		}
		
		#endregion
		
		//	For Play And Check AnimEnd.

		public void 	OnAnimEnd( string animName )
		{
			// The animation name is ignored, so any animation that reports completion through this
			// callback sets the flag.
			mIsAnimEnd = true ;
		}
		
		public override	void OnRelease()
		{
			base.OnRelease() ;
		}
	}
}
