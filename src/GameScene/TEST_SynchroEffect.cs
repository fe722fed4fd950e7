/*
 * Shows the fusion result for the current synchro selection. OnInit turns the five material
 * serials and the base serial from GameDocument into card asset paths, loads and enlarges the
 * effect layout, and picks the result from the first enhance-success row or the static debug
 * override. It then clears the material serials. OnUpdate waits out a short delay, starts the
 * "SynchroUpAnim" player and keys all later work to its frame: the materials' circling, the card
 * turn, four jingles and, for results 2 and 3, the background tint. OnAnimEnd sets the end flag
 * and starts the result animation, and OnTap only acts once that flag is set.
 */
using UnityEngine;
using WelteNix;
using Common.Utility;
using Animation;
using User.SQLiteModule;

namespace GameScene
{
	/// <summary>
	/// Fusion effect scene: materials spiral into the base card, the background colour changes by
	/// result, and a tap moves to the level-up scene.
	/// </summary>
	class TEST_SynchroEffect : User.Scene, GmInputManager.TouchListener
	{
		//Debug
		private static	bool	IsDebug = false;
		/// <summary>
		/// Read only when IsDebug is true. Being static, it keeps its value across scene instances
		/// until IsDebug_set runs again.
		/// </summary>
		private static	SynchroResultEffect.SYNCHRO_RESULT		debug_result;

		private const int MOVE_FRAME_COUNT = 40;
		private const int MAX_MATERIAL_CARD = 5;
		
		private const float FRAME_SPEED = 0.75f;	//	８フレームで１コマ 60/80	GmTypes.ANIM_SPEED_75%
		
		private const float ROTATION_ANGLE = 5f;	//	１フレーム5度回転

		/// <summary>
		/// Indexed by material slot 0 to 4 and allocated anew in each OnInit. A false entry hides
		/// that slot's card and frame.
		/// </summary>
		public	bool[] Material_isExist ;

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

		private bool mShowSwitch;
		private bool mMoveSwitch;
		private bool mTurnSwitch;
		private	bool	mIsFirst ;
		private	bool	mIsAnimEnd ;


		//	GmAnimPlayer.

		private GmObjSprite		mWhite;
		private GmObjSprite		mBGColor;
		private	GmObjSprite		mCardDataOwn;				//	カード表示.
		private	GmObjSprite		mCardFDataOwn;				//	カードフレーム.
		private GmObjSprite[]	mMaterialCard;				//	カード表示
		private GmObjSprite[]	mMaterialCardF;				//	カードフレーム.
		private GmObjSprite		mTurnCard;
		private	GmObjLayout	    mAnimLyt;
		private	CircleMotion[]	around;
		/// <summary>
		/// Stays null until the first update that passes the start delay. Every read of frametime
		/// in OnUpdate comes after the block that assigns it in that same update.
		/// </summary>
		private GmObjAnimPlayer mAnimPlayer;
		
		private int JingleStartFrm;
		private GmObjSound GatherJingle;
		private GmObjSound EmissionJingle;
		private GmObjSound SuccessInJingle;
		private GmObjSound SuccessOutJingle;
		private GmObjSound TwinkleJingle;
		GlitterEffect blue;
		/// <summary>
		/// Counts OnUpdate calls from 0, set in OnInit. The animation player starts on the sixth
		/// call.
		/// </summary>
		private	int		mStartCount;

		//	Synchro_Result.
		private SynchroResultEffect resultAnim;
		/// <summary>
		/// Decides which background sprites OnInit looks up and whether BGColorChange runs each
		/// update.
		/// </summary>
		private	SynchroResultEffect.SYNCHRO_RESULT resultCheck;

		public TEST_SynchroEffect( string name, int groupID ) : base( name, groupID ) {}
		
		/// <summary>
		/// A debug flag set here overrides the stored result in OnInit and makes a tap return to
		/// the previous scene instead.
		/// </summary>
		public static	void	IsDebug_set(bool isDebug, SynchroResultEffect.SYNCHRO_RESULT result )
		{
			IsDebug = isDebug;
			debug_result = result;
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
			
			Tutorial.TutorialSave.Instance.UpdateProgressSv();

			Material_isExist = new bool[ 5 ] ;
			
			//	ベースカードと生成カードのカードIDを., (MYCard_Manager 参照.)
			
			around = new CircleMotion[MAX_MATERIAL_CARD];
			for (int i = 0; i < MAX_MATERIAL_CARD; ++i)
			{
				around[i] = new CircleMotion ();
				around[i].PreInit ();
				around[i].frameSpeed = FRAME_SPEED;
				around[i].Rotation = ROTATION_ANGLE;
			}
			
			mShowSwitch = false;
			mMoveSwitch = false;
			mTurnSwitch = false;
			mIsFirst = true;
			mIsAnimEnd = false; 

			setVisibleTitle( false );
			
			//	use touch.
			layout.touchEnable 	= true;
			layout.touchListener= this;

			//	素材カードのカードID取得.
			for( int  i = 0 ; i < 5 ;i++ )
			{
				// The slot's serial is turned into a card ID. These reads must come before the
				// serials are cleared further down in OnInit.
				int CardNo = GameDocument.Doc.Synchro_getCard_serial( i ) ;
				int CardID = GameDocument.Doc.MyCard_getCardID(CardNo ) ;
				
				//	IDからカードのアセットパスを作る.
				string mat_path;
				string mat_path_URL;
				string mat_lpath;
				// The third out value is stored as the frame path, MaterialCardF_n, next to the
				// card path and its URL.
				DeckLayout.LayoutDeckCard.getCardAssetPath(CardID, out mat_path, out mat_path_URL, out mat_lpath);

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
				
				// Frames whose card no longer exists are hidden below. Their CircleMotion still
				// runs.
				Material_isExist[i] = GameDocument.Doc.MyCard_isExist( CardNo );
			}

			//	ベースカードのカードIDを取得.
			int CardNo_2 = GameDocument.Doc.Synchro_getBaseCard_serial() ;
			// The base card goes through the same serial-to-ID-to-path lookup as the materials.
			int CardID_2 = GameDocument.Doc.MyCard_getCardID(CardNo_2);
			
			//	IDからカードのアセットパスを作る.
			string mat_path_2 ;
			string mat_path_URL_2 ;
			string mat_lpath_2;
			DeckLayout.LayoutDeckCard.getCardAssetPath(CardID_2, out mat_path_2 , out mat_path_URL_2 , out mat_lpath_2);

			BaseCard = mat_path_2;
			BaseCardF = mat_lpath_2;
			BaseCard_URL = mat_path_URL_2 ;
			
			
			GmXMLLayout work_lyt = new GmXMLLayout();
			// It is added to layout at once, so the later layout.FindObject calls for card_turn,
			// card_owner, the glitter and the sounds can reach its children.
			mAnimLyt = work_lyt.LoadFile( "Layout/Deck/Test_LayoutSynchroEffect", this, 0 ) as GmObjLayout;
			layout.AddObject ( mAnimLyt );
			
			resultCheck = SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_1;
        	User.SQLiteModule.UserDB.user_enhance_success_data[] dataArray = 
            	User.SQLiteModule.UserDB.user_enhance_success_table.Instance().GetDataAll();
		
			// For example, a first row with succesResult 2 gives SYNCHRO_RESULT_2, while 0 or 4
			// keeps the default SYNCHRO_RESULT_1. Rows after the first are ignored.
			if( dataArray != null && dataArray.Length > 0 )
		    {
				// Only the first row counts. A missing table or an unknown value leaves
				// SYNCHRO_RESULT_1.
				if (dataArray[0].succesResult == 1) {resultCheck = SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_1;}
				if (dataArray[0].succesResult == 2) {resultCheck = SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_2;}
				if (dataArray[0].succesResult == 3) {resultCheck = SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_3;}
		    }

			//	デバッグ用　クエリーで取って来たものを上書き...
			if( IsDebug == true)
			{
				resultCheck = debug_result;
			}

			resultAnim = new SynchroResultEffect();
			// The result effect is set up and attached here but only started from OnAnimEnd.
			resultAnim.initialize( resultCheck );
			resultAnim.buildLyt( mAnimLyt );	
										
			// mWhite and mBGColor are only looked up for results 2 and 3. BGColorChange is only
			// called for those results, so the null references for result 1 are never used.
			if( resultCheck == SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_2 )
			{
				mWhite        = mAnimLyt.FindObject( "all_white" ) as GmObjSprite;
				mBGColor      = mAnimLyt.FindObject( "all_GScolor" ) as GmObjSprite;
			} 
			else if( resultCheck ==  SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_3 )
			{
				mWhite        = mAnimLyt.FindObject( "all_white" ) as GmObjSprite;
				mBGColor      = mAnimLyt.FindObject( "all_UScolor" ) as GmObjSprite;
			}
			
			// Its texture animation is stopped when the player starts and replayed once the turn
			// condition is met.
			mTurnCard 	  	  = layout.FindObject( "card_turn" ) as GmObjSprite;
			
			// Looked up in layout, not mAnimLyt. That works because mAnimLyt was already added
			// above.
			blue = new GlitterEffect(16, false);
			blue.buildlyt(layout, "B_glit");

			//	一旦　1.5倍に、、
			mAnimLyt.ActionChildAll(0, delegate(GmObject obj)
			                        {
										GmObjSprite spriteObj = obj as GmObjSprite;
										if (spriteObj != null)
										{
											spriteObj.sizeWidth *= 1.5f;
											spriteObj.sizeHeight *= 1.5f;
										}
									}
			);
			mMaterialCard       = new GmObjSprite[MAX_MATERIAL_CARD];
			mMaterialCardF      = new GmObjSprite[MAX_MATERIAL_CARD];

			for( int i = 0; i < 5; i++ )
			{
					// Each card_n and cardf_n sprite for n from 1 to 5 is dereferenced here and in
					// every update, so the layout needs all ten.
					mMaterialCard[i]  = mAnimLyt.FindObject("card_" + ( i + 1 ) )  as GmObjSprite;
					mMaterialCardF[i] = mAnimLyt.FindObject("cardf_"+ ( i + 1 ) )  as GmObjSprite;

				// A hidden slot is still moved by its CircleMotion each update. Only its
				// visibility changes.
				if( Material_isExist[i] == false )
				{
					mMaterialCard[i].visible = false ;
					mMaterialCardF[i].visible = false ;
				}
			}

			// The material serials were read earlier in this method, so clearing them here cannot
			// affect the cards being shown. They are cleared again when the animation ends.
			mStartCount = 0;

			GameDocument.Doc.PlayerDeck_Update();
			GameDocument.Doc.UserData_Update();

			GameDocument.Doc.Synchro_setCard_serial(0,0);
			GameDocument.Doc.Synchro_setCard_serial(1,0);
			GameDocument.Doc.Synchro_setCard_serial(2,0);
			GameDocument.Doc.Synchro_setCard_serial(3,0);
			GameDocument.Doc.Synchro_setCard_serial(4,0);


			// シーン遷移位置設定
			User.Main.getLytLower().touchEnable = false;
			
			mIsAnimEnd = false;

			JingleStartFrm = 0;
			// The sound objects are found through layout, which already holds mAnimLyt.
			GatherJingle = layout.FindObject("Gather") as GmObjSound;
			EmissionJingle = layout.FindObject("Emission") as GmObjSound;
			SuccessInJingle = layout.FindObject("SuccessIn") as GmObjSound;
			SuccessOutJingle = layout.FindObject("SuccessOut") as GmObjSound;
			TwinkleJingle = layout.FindObject("Twinkle") as GmObjSound;

			GameDocument.Doc.PlayerDeck_Update ();
			GameDocument.Doc.UserData_Update ();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();

			mStartCount++;
			// Skips the first 5 updates before the animation starts.
			if( mStartCount <= 5 ){ return; }

			if (blue != null)
			{
				blue.OnUpdate();
			}
			if (blue.GetSoundPlayFlag())
			{
				TwinkleJingle.Play(true);
			}
			
			if( mIsFirst )
			{
				// FRAME_SPEED sets the playback rate, and OnAnimEnd is the callback that marks the
				// end of the animation.
				mAnimPlayer = mAnimLyt.playAnimPlayer("SynchroUpAnim", OnAnimEnd, FRAME_SPEED );
				mIsFirst = false;
				// mShowSwitch makes the same update, just below, bind the orbits to the base card.
				mShowSwitch = true;
//				ターンレイヤーが動き出したらターンアニメ止める
				mTurnCard.texAnimStop(); 
			}
			
			//	カード表示、フレーム表示 取得.
			if(mShowSwitch)
			{
				mCardDataOwn 	  = layout.FindObject( "card_owner" ) as GmObjSprite;
				mCardFDataOwn 	  = layout.FindObject( "cardf_owner" ) as GmObjSprite;
				
				for (int i = 0; i < 5; ++i)
				{
					// The base and material sprites are passed by ref with a 40-frame duration.
					// The player has just started, so the motion begins near frame 0.
					around[i].Init(ref mCardDataOwn, ref mMaterialCard[i], MOVE_FRAME_COUNT);
				}
				
				mShowSwitch = false;
				mMoveSwitch = true;
			}
			
			if( mMoveSwitch )
			{
				for (int i = 0; i < 5; ++i)
				{
					// The frame is truncated before use, for example 39.75 becomes 39. The move
					// ends on the first update whose truncated frame reaches 40.
					around[i].Update((int)mAnimPlayer.frametime);
					mMaterialCard[i].posX = (float)around[i].posX;
					mMaterialCard[i].posY = (float)around[i].posY;
					mMaterialCardF[i].posX = (float)around[i].posX;
					mMaterialCardF[i].posY = (float)around[i].posY;
				}

				// The turn only becomes eligible once the move ends at frame 40. It actually fires
				// after frame 110.
				if ((int)mAnimPlayer.frametime >= MOVE_FRAME_COUNT) {
					mMoveSwitch = false;
					mTurnSwitch = true;
				}

				// Logs once per update while the cards are moving.
				Debug.Log( "frame : " + (int)mAnimPlayer.frametime );
			}

			// Example: the move ends at frame 40 and sets mTurnSwitch. The turn starts on the
			// first update whose truncated frame is 111 or more, because the test is strictly
			// greater than 110.
			if( mTurnSwitch && (int)mAnimPlayer.frametime > 110 )
			{
				Debug.Log( "TurnAnim" );
				  mTurnCard.texAnimPlay( 0 );
				mTurnSwitch = false;
			}
			
			bool suond = false;
			// Jingle states advance at frames 10, 40, 170 and 240, one step per update, so each
			// sound plays only once.
			if (JingleStartFrm == 0 && (int)mAnimPlayer.frametime >= 10)
			{
				suond = true;
				JingleStartFrm = 1;
			}
			else if (JingleStartFrm == 1 && (int)mAnimPlayer.frametime >= 40)
			{
				suond = true;
				JingleStartFrm = 2;
			}
			else if (JingleStartFrm == 2 && (int)mAnimPlayer.frametime >= 170)
			{
				suond = true;
				JingleStartFrm = 3;
			}
			else if (JingleStartFrm == 3 && (int)mAnimPlayer.frametime >= 240)
			{
				suond = true;
				JingleStartFrm = 4;
			}
			else if (JingleStartFrm == 4)
			{
				// State 5 matches no branch, so no jingle sounds again.
				JingleStartFrm = 5;
			}

			if (suond)
			{
				switch (JingleStartFrm)
				{
				case 1:
					GatherJingle.Play(true);
					break;
				case 2:
					EmissionJingle.Play(true);
					break;
				case 3:
					SuccessInJingle.Play(true);
					break;
				case 4:
					SuccessOutJingle.Play(true);
					break;
				default:
					break;
				}
			}
			
			//	背景色入れ替え
			if (resultCheck != SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_1)
			{	
				// Copied every update from frame 90 on, so the white overlay takes the result's
				// colour.
				if( (int)mAnimPlayer.frametime >= 90 ) {	BGColorChange();	}
			}
			
			for (int i = 0; i < 5; i++)
			{
				// Only alpha is mirrored here. Frame positions are set in the move loop above and
				// stay where the move leaves them.
				mMaterialCardF[i].alpha  = mMaterialCard[i].alpha ;
			}
			
			// The base card's frame follows its card's position, offset and alpha on every update.
			mCardFDataOwn.posX        =  mCardDataOwn.posX ;
			mCardFDataOwn.posY        =  mCardDataOwn.posY ;
			mCardFDataOwn.offsetPosX  =  mCardDataOwn.offsetPosX ;
			mCardFDataOwn.offsetPosY  =  mCardDataOwn.offsetPosY ;
			mCardFDataOwn.alpha       =  mCardDataOwn.alpha ;
			
		}
		
		#region??????.
		//		タッチリスナー項目
		
		public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
		{
			
		}
		
		public void OnTouchMoved(float x, float y, GmObjDraw touchObj) {
			
		}
		
		public void OnTouchEnded(float x, float y, GmObjDraw touchObj) {
			
		}
		
		public void OnTap(float x, float y, GmObjDraw touchObj) {
			
			if( mIsAnimEnd )
			{
				if( IsDebug)
				{
					// The debug path goes back one scene and turns lower-layout touch back on. The
					// other path leaves that to the next scene.
					prevSceneChange() ;

					User.Main.SetTouchLower(true);
				}
				else
				{
					// Setting nextScene requests the transition to the level-up screen, as long as
					// the animation has finished.
					nextScene = "SCENE_DECK_SYNCHRO_LVUP" ;
				}
			}
		}
		
		public void OnLongTouch(float x, float y, GmObjDraw touchObj) {
			
		}
		
		#endregion
			
		/// <summary>
		/// Copies RGB only, so mWhite keeps its own alpha. It is called only for results 2 and 3,
		/// the only cases where both sprites were looked up.
		/// </summary>
		private	void	BGColorChange(){

			mWhite.colorR = mBGColor.colorR;
			mWhite.colorG = mBGColor.colorG;
			mWhite.colorB = mBGColor.colorB;
		}
			
		//	再生終了.
		public void 	OnAnimEnd( string animName )
		{
			mIsAnimEnd = true ;

            // This is the second clear of the serials. The first ran in OnInit, after they had
            // been read.
            GameDocument.Doc.Synchro_setCard_serial(0,0);
            GameDocument.Doc.Synchro_setCard_serial(1,0);
            GameDocument.Doc.Synchro_setCard_serial(2,0);
            GameDocument.Doc.Synchro_setCard_serial(3,0);
            GameDocument.Doc.Synchro_setCard_serial(4,0);

			// Starting the result effect here ties its start to the end of the main animation.
			resultAnim.startAnim();
		}
		
		public override	void OnRelease()
		{
			base.OnRelease() ;
			
			// Drops each CircleMotion reference, while the array itself stays allocated.
			for (int i = 0; i < 5; ++i)
			{
				around[i] = null;
			}
		}
	}
}
