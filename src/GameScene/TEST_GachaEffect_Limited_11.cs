/*
 * Shows one gacha card per visit to the scene, then moves on when the player taps. SetupCard runs
 * from OnPreInit and picks the card at GameDocument's current gacha-effect index in the gacha
 * result table. OnInit then binds the layout's sprites and sounds. OnUpdate drives a phase machine
 * timed by m_frame, and for the first card the touch callbacks move it forward from TOUCH_WAIT.
 * Index 0 gets the touch prompt and flash_1, while later indexes start at FLASH_1 and play
 * flash_2. Once FLASH_2 is reached, OnTap passes the card on to
 * TEST_GACHA_EFFECT_LIMITED_11_SECOND, SCENE_GACHA or SCENE_DECK_DETAIL.
 */
using System;
using WelteNix;

using Common.Utility;
using DeckLayout;

namespace GameScene
{
	public class TEST_GachaEffect_Limited_11 : User.Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// The field is static, so the value given to notifyGachaType is shared by every instance
		/// of this class and outlives one scene; in this class only getGachaType reads it.
		/// </summary>
		static private LGachaType gLGachaType;

		/// <summary>
		/// The declaration order matters: OnTouchBegan and OnTouchEnded compare phases with &gt;=,
		/// so TOUCH_WAIT must stay below TOUCH_NOW, and TOUCH_NOW below TOUCH_ENDED and the flash
		/// phases.
		/// </summary>
		private enum Phase
		{
			TOUCH_WAIT,		// タッチ待ち
			TOUCH_NOW,		// タッチ中
			TOUCH_ENDED,	// タッチ終了
			FLASH_1,		// フラッシュ中
			FLASH_2,		// フラッシュ終了
			END,			// 終了中
		}

		Phase			m_phase;
		/// <summary>
		/// Counts frames within the current phase, and SetPhase resets it to 0. A value of 0 marks
		/// a phase's first update, when that phase starts its animation.
		/// </summary>
		float			m_frame;
		int				m_serial;
		int				m_cardid;
		string			m_cardPath;
		string			m_cardfPath;
		string			m_url;
		/// <summary>
		/// Becomes true once FLASH_2 runs; until then OnTap does nothing.
		/// </summary>
		bool			m_isAnimEnd;
		GmObjSprite		m_card;
		GmObjSprite		m_cardFrame;
		GmObjSprite		m_new;
		GmObjSound		m_SE1;
		GmObjSound		m_SE2;
		GmObjSound		m_SE3;
		/// <summary>
		/// These flags make each FLASH_1 sound play once, even though its threshold test stays true
		/// on every later update. SetPhase never clears them.
		/// </summary>
		bool			m_SE1_on;
		bool			m_SE2_on;
		bool			m_SE3_on;
		GmObjSound		m_JIN1;
		bool			m_JIN1_on;
		private bool m_isFirstIndex;

		/// <summary>
		/// Holds the new-card rows loaded in SetupCard. isNewCard checks the shown serial against
		/// them, which shows the "new" sprite and makes OnTap go to deck detail.
		/// </summary>
		User.SQLiteModule.UserDB.user_card_new_result_data[] m_newCard;
		GlitterEffect blue = new GlitterEffect (16, false);
		/// <summary>
		/// Gets its Rarity from the card id in SetupCard and is built on the layout in OnInit. It
		/// plays BGM when FLASH_1 ends and runs its animation on every FLASH_2 update.
		/// </summary>
		CardRarityEffect 	cardlogo = new CardRarityEffect();
		// ======================================================================================
		// ======================================================================================
		// ======================================================================================
		public TEST_GachaEffect_Limited_11(string name, int groupID) : base(name, groupID)
		{
		}

		public static void notifyGachaType(LGachaType type){
			gLGachaType = type;
		}
		
		public static LGachaType getGachaType(){
			return gLGachaType;
		}

		// --------------------------------------------------------------------------------------

		public string cardPath
		{ get { return m_cardPath; } }
		public string cardfPath
		{ get { return m_cardfPath; } }

		public void SetupCard()
		{
			//ガチャ新規Card取得
			m_newCard = User.SQLiteModule.UserDB.user_card_new_result_table.Instance().GetDataAll();

			// Both tables are read fresh on each call.
			User.SQLiteModule.UserDB.user_gacha_result_data[] result = User.SQLiteModule.UserDB.user_gacha_result_table.Instance().GetDataAll();
			// Used as a direct index into the result array, so it must be below that array's
			// length. Index 0 is the first card of the run.
			int currentIndex = GameDocument.Doc.getCurrentIndexForGachaEffect();

			if(result != null){
				// If the result table returns null, this block is skipped and the card id, paths
				// and serial keep their earlier values.
				int cardSerial = result[currentIndex].cardSerial;

				m_cardid = GameDocument.Doc.MyCard_getCardID(cardSerial);
				cardlogo.Rarity = m_cardid;
				m_cardPath = string.Empty;
				m_url = string.Empty;
				LayoutDeckCard.getCardAssetPath(m_cardid, out m_cardPath, out m_url, out m_cardfPath);
				
				m_serial = cardSerial;
			}

			//何枚目のカードか
			if(currentIndex > 0){
				//フラッシュ演出なし
				m_isFirstIndex = false;
			}else{
				//フラッシュ演出あり
				m_isFirstIndex = true;
			}
            // Example: with index 0 the scene waits for a touch in TOUCH_WAIT; with index 3 it
            // goes straight to FLASH_1 and the flash_2 animation.
            if (m_isFirstIndex)
            {
                //フラッシュ演出あり
                SetPhase(Phase.TOUCH_WAIT);
            }
            else
            {
                //フラッシュ演出なし
                SetPhase(Phase.FLASH_1);
            }
        }

		// 事前初期化
		public override void OnPreInit()
		{
            // These null checks on layout only log and change nothing.
            if(layout == null)
            {
                Debug.Log("OnPreInit layout is null");
            }
            base.OnPreInit();
            if (layout == null)
            {
                Debug.Log("Aftern base.OnPreInit layout is null");
            }
            GameDocument.Doc.UserData_Update();
			Debug.Log ("SceneName " + name);
			// SetupCard runs here so that m_isFirstIndex is already set when OnInit reads it.
			SetupCard();
		}

		// 初期化
		public override void OnInit()
		{
            if (layout == null)
            {
                Debug.Log("OnInit layout is null");
            }
            else
            {
                Debug.Log("OnInit layout is not null");
            }
            base.OnInit();
            if (layout == null)
            {
                Debug.Log("Aftern base.OnInit layout is null");
            }
            // グリッター
            blue.buildlyt (layout, "imgKirari");
			
			layout.touchEnable = true;
			layout.touchListener = this;

			setVisibleTitle (false);
			m_isAnimEnd = false;

			// Grows every sprite in the layout by 1.5 times, except scBlack3 and scBlack4, so a
			// width of 100 becomes 150. Running this again would compound the scale.
			layout.ActionChildAll (0, (obj) => {
				GmObjSprite gobj = obj as GmObjSprite;
				if( gobj != null )
                {
					if (gobj.name.Equals ("scBlack3")){
						return;
					}
					if (gobj.name.Equals ("scBlack4")){
						return;
					}
					gobj.sizeWidth *= 1.5f;
					gobj.sizeHeight *= 1.5f;
				}
			});
			// FindObject results are cast with as, and OnUpdate resizes the card only when both
			// card sprites were found.
			m_card = layout.FindObject( "imgCard" ) as GmObjSprite;
			m_cardFrame = layout.FindObject( "imgCardF" ) as GmObjSprite;
			m_new = layout.FindObject ("new") as GmObjSprite;
			m_SE1 = layout.FindObject ("battle_fx_5") as GmObjSound;
			m_SE1_on = false;
			m_SE2 = layout.FindObject ("A5_03069") as GmObjSound;
			m_SE2_on = false;
			m_SE3 = layout.FindObject ("A5_02047") as GmObjSound;
			m_SE3_on = false;
			m_JIN1 = layout.FindObject ("A5_03060") as GmObjSound;
			m_JIN1_on = false;
            cardlogo.buildlyt(layout);

			// Turns off touch on the lower layout while this scene is shown.
			User.Main.getLytLower ().touchEnable = false;



			MyDebug.UNUSED_VARIABLE (m_url);

			//フラッシュ演出なし
			if(!m_isFirstIndex){
				// For cards after the first there is no touch phase, so the background and the
				// touch prompt are made transparent.
				GmObjSprite img_1 = layout.FindObject( "imgBG1" )
					as GmObjSprite;
				GmObjSprite img_2 = layout.FindObject( "imgTouch" )
					as GmObjSprite;
				GmObjSprite img_3 = layout.FindObject( "imgBGWhiteAfterFirstEffect" )
					as GmObjSprite;

				img_1.alpha = 0.0f;
				img_2.alpha = 0.0f;
			}
		}

		// 更新
		public override void OnUpdate()
		{
			base.OnUpdate ();

			// The X key jumps straight to SCENE_N_QUEST.
			if ( Debug.GetKeyDown( UnityEngine.KeyCode.X ) )	
			{	
				nextScene = "SCENE_N_QUEST";
			}
			// The card sprite copies the frame's size on every update, so it follows any size
			// change the frame's animation makes.
			if( m_card != null && m_cardFrame != null ){
				m_card.sizeWidth = m_cardFrame.sizeWidth;
				m_card.sizeHeight = m_cardFrame.sizeHeight;
			}

			switch( m_phase )
			{
			case Phase.TOUCH_WAIT:
				// m_frame wraps from 60 back to 0, so touch_screen is replayed every 60 frames
				// until a touch arrives.
				if (m_frame == 0)
				{
					layout.playAnimPlayer( "touch_screen" );
				}
				m_frame += GmDefine.deltaframe;
				
				if (m_frame >= 60.0f)
				{
					m_frame = 0.0f;
				}
				break;
				
			case Phase.TOUCH_NOW:
				// Raising m_frame to 1 makes touch_now start only once. The phase then stays here
				// until OnTouchEnded.
				if (m_frame == 0.0f)
				{
					layout.stopAnim( "touch_screen" );
					layout.playAnimPlayer( "touch_now" );
					m_frame++;
				}
				else
				{
				}
				break;
				
			case Phase.TOUCH_ENDED:
				// touch_ended plays on the first update, and the next update moves on to FLASH_1.
				if (m_frame == 0.0f)
				{
					layout.playAnimPlayer( "touch_ended" );
					m_frame++;
				}
				else
				{
					SetPhase( Phase.FLASH_1 );
				}
				break;

			case Phase.FLASH_1:
				if (m_frame == 0.0f)
				{
					if(m_isFirstIndex){
						layout.playAnimPlayer( "flash_1" );
						Debug.Log("Flash1 START!!");
					}else{
						layout.playAnimPlayer( "flash_2" );
						Debug.Log("Flash1 START!!");
					}
				}
				// Sound timeline: with a deltaframe of 1, SE1 plays on the first update, SE2 at
				// 45, SE3 at 90 and JIN1 at 150, and FLASH_2 begins at 300.
				if (m_frame >= 0.0f)
				{
					if (!m_SE1_on)
					{
						m_SE1.Play( true );
						m_SE1_on = true;
					}
				}
				if (m_frame >= 45.0f)
				{
					if (!m_SE2_on)
					{
						m_SE2.Play( true );
						m_SE2_on = true;
					}
				}
				if (m_frame >= 90.0f)
				{
					if (!m_SE3_on)
					{
						m_SE3.Play( true );
						m_SE3_on = true;
					}
				}
				if (m_frame >= 150.0f)
				{
					if (!m_JIN1_on)
					{
						m_JIN1.Play( true );
						m_JIN1_on = true;
					}
				}
				m_frame += GmDefine.deltaframe;

				if (m_frame >= 300.0f)
				{
                    cardlogo.RarityBGM_play();
                    SetPhase( Phase.FLASH_2 );
                }
                // This is the only place that makes the "new" sprite visible, and it is tested on
                // every FLASH_1 update.
                if (isNewCard(m_serial)){
					m_new.visible = true;
				}

				blue.OnUpdate();

				break;

			case Phase.FLASH_2:
				// FLASH_2 has no exit. Every update it calls RarityAnimPlay and sets m_isAnimEnd,
				// and the next step is left to OnTap.
				cardlogo.RarityAnimPlay();
				
				OnAnimEnd("closeFlash");
				
				blue.OnUpdate();
				
				break;

			}
		}
			
		// アニメ終了通知
		public void OnAnimEnd(string animName)
		{
			// animName is ignored; any call unlocks OnTap.
			m_isAnimEnd = true;
		}


		// 終了
		public override void OnRelease()
		{
			base.OnRelease();

			// On leaving, GameDocument's card number is set to the value of getNextCardNum.
			GameDocument.Doc.setCardNum(GameDocument.Doc.getNextCardNum());
		}

		private bool isNewCard(int CardSerial)
		{
			// Scans linearly and returns false for an empty table.
			for (int i = 0; i < m_newCard.Length; i++)
			{
				if (m_newCard[i].CardSerial == CardSerial)
				{
					return true;
				}
			}
			return false;
		}

		// --------------------------------------------------------------------------------------
		// ---------- フェーズ切替 ----------
		void SetPhase( Phase ph )
		{
			m_phase = ph;
			// Resetting the frame lets each phase detect its first update with m_frame == 0.
			m_frame = 0.0f;
		}

		// --------------------------------------------------------------------------------------
		// ---------- タッチ関連 ----------
		public void OnTouchBegan(float touchX, float touchY, GmObjDraw touchObj)
		{
			// Only TOUCH_WAIT accepts a new touch; touches during or after the flash are ignored.
			if (m_phase >= Phase.TOUCH_NOW)
				return;
			SetPhase( Phase.TOUCH_NOW );
		}
		public void OnTouchMoved(float touchX, float touchY, GmObjDraw touchObj)
		{
		}
		public void OnTouchEnded(float touchX, float touchY, GmObjDraw touchObj)
		{
			// Works from TOUCH_WAIT or TOUCH_NOW, so a release without a recorded begin jumps
			// straight to TOUCH_ENDED.
			if (m_phase >= Phase.TOUCH_ENDED)
				return;
			SetPhase( Phase.TOUCH_ENDED );
		}
		public void OnTap(float touchX, float touchY, GmObjDraw touchObj)
		{
			
			if (m_isAnimEnd)
			{

				// A card that is not new advances the index, then goes to the counterpart scene if
				// cards remain or back to SCENE_GACHA if none do. A new card opens its deck detail
				// and leaves the index as it is.
				if(!isNewCard(m_serial)){
					GameDocument.Doc.incrementCurrentIndexForGachaEffect();
					if(GameDocument.Doc.isRemainCardForGacheEffect()){
						//次のカードガチャ演出へ
						nextScene = "TEST_GACHA_EFFECT_LIMITED_11_SECOND";
					}else{
						prevSceneChange("SCENE_GACHA");
					}
				}else{
					SceneDeckDetail.setCardInfo(m_serial, -1, SceneDeckDetail.CardType.MyCard);
					nextScene = "SCENE_DECK_DETAIL";
				}
				
			}
		}
		//---------------------------------------------
		public void OnLongTouch( float touchX, float touchY, GmObjDraw touchObj )
		{
		}
	};
}
