/*
 * Counterpart of TEST_GachaEffect_Limited_11 with the same card reveal. OnTap alternates back to
 * TEST_GACHA_EFFECT_LIMITED_11 while cards remain, so the two scenes take turns across a gacha
 * result. SetupCard, called from OnPreInit, picks the card at GameDocument's current index. OnInit
 * binds the layout objects. OnUpdate steps through touch, flash and rarity phases, timed by
 * m_frame. Unlike the other scene, OnPreInit here skips the layout null logging.
 */
using System;
using WelteNix;

using Common.Utility;
using DeckLayout;

namespace GameScene
{
	public class TEST_GachaEffect_Limited_11_Second : User.Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// This static field is separate from the one in TEST_GachaEffect_Limited_11, so a type set
		/// through one class is not seen by the other.
		/// </summary>
		static private LGachaType gLGachaType;

		/// <summary>
		/// The touch handlers compare phases with &gt;=, so the touch phases must stay declared
		/// before the flash phases.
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
		/// Reset to 0 by SetPhase. A value of 0 marks the first update of a phase, and the touch
		/// phases raise it to 1 so their animation starts only once.
		/// </summary>
		float			m_frame;
		int				m_serial;
		int				m_cardid;
		string			m_cardPath;
		string			m_cardfPath;
		string			m_url;
		bool			m_isAnimEnd;
		GmObjSprite		m_card;
		GmObjSprite		m_cardFrame;
		GmObjSprite		m_new;
		GmObjSound		m_SE1;
		GmObjSound		m_SE2;
		GmObjSound		m_SE3;
		/// <summary>
		/// Each flag lets its sound play once per scene, because the FLASH_1 threshold tests stay
		/// true after they are first met.
		/// </summary>
		bool			m_SE1_on;
		bool			m_SE2_on;
		bool			m_SE3_on;
		GmObjSound		m_JIN1;
		bool			m_JIN1_on;
		private bool m_isFirstIndex;

		/// <summary>
		/// Looked up by isNewCard, both to show the "new" sprite and to pick the destination in
		/// OnTap.
		/// </summary>
		User.SQLiteModule.UserDB.user_card_new_result_data[] m_newCard;
		GlitterEffect blue = new GlitterEffect (16, false);
		CardRarityEffect 	cardlogo = new CardRarityEffect();
		// ======================================================================================
		// ======================================================================================
		// ======================================================================================
		public TEST_GachaEffect_Limited_11_Second(string name, int groupID) : base(name, groupID)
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
			
			// currentIndex is used as a direct array index, so it must be within the result array.
			// A null result leaves the card fields unchanged.
			User.SQLiteModule.UserDB.user_gacha_result_data[] result = User.SQLiteModule.UserDB.user_gacha_result_table.Instance().GetDataAll();
			int currentIndex = GameDocument.Doc.getCurrentIndexForGachaEffect();

			if(result != null){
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
			// Only index 0 waits for a touch; any later card starts its flash at once, with
			// flash_2.
			if(m_isFirstIndex){
                //フラッシュ演出あり
                SetPhase(Phase.TOUCH_WAIT);
			}else{
				//フラッシュ演出なし
				SetPhase(Phase.FLASH_1);
			}
		}

		// 事前初期化
		public override void OnPreInit()
		{
			base.OnPreInit();

			GameDocument.Doc.UserData_Update();
			Debug.Log ("SceneName " + name);
			// Runs during pre-init, so m_isFirstIndex is ready when OnInit hides the touch prompt.
			SetupCard();
		}

		// 初期化
		public override void OnInit()
		{
            base.OnInit();

			// グリッター
			blue.buildlyt (layout, "imgKirari");
			
			layout.touchEnable = true;
			layout.touchListener = this;

			setVisibleTitle (false);
			m_isAnimEnd = false;

			// Scales all layout sprites except scBlack3 and scBlack4 by 1.5, so a width of 200
			// becomes 300.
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
			
			// Turns off touch on the lower layout during the reveal.
			User.Main.getLytLower ().touchEnable = false;
			
			
			MyDebug.UNUSED_VARIABLE (m_url);
			
			//フラッシュ演出なし
			if(!m_isFirstIndex){
				// Makes the background and touch prompt transparent for cards that skip the touch
				// phase.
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
			
			if ( Debug.GetKeyDown( UnityEngine.KeyCode.X ) )	
			{	
				nextScene = "SCENE_N_QUEST";
			}
			// Keeps the card sprite the same size as its frame on every update.
			if( m_card != null && m_cardFrame != null ){
				m_card.sizeWidth = m_cardFrame.sizeWidth;
				m_card.sizeHeight = m_cardFrame.sizeHeight;
			}
			
			switch( m_phase )
			{
			case Phase.TOUCH_WAIT:
				// Because m_frame resets to 0 at 60, touch_screen restarts once every 60 frames.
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
				// Plays touch_ended, then on the following update enters FLASH_1.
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
				// With a deltaframe of 1, the sounds fire at 0, 45, 90 and 150, and FLASH_2 begins
				// at 300.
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
				// The serial is checked against the new-card rows on every FLASH_1 update.
				if (isNewCard(m_serial)){
					m_new.visible = true;
				}
				
				blue.OnUpdate();
				
				break;
				
			case Phase.FLASH_2:
				// Stays in FLASH_2 and sets m_isAnimEnd on each update, so taps are accepted from
				// the first FLASH_2 update onward.
				cardlogo.RarityAnimPlay();
				
				OnAnimEnd("closeFlash");
				
				blue.OnUpdate();
				
				break;
				
			}
		}
		
		// アニメ終了通知
		public void OnAnimEnd(string animName)
		{
			m_isAnimEnd = true;
		}
		
		
		// 終了
		public override void OnRelease()
		{
			base.OnRelease();
			
			// Sets GameDocument's card number to its next card number when the scene is released.
			GameDocument.Doc.setCardNum(GameDocument.Doc.getNextCardNum());
		}
		
		private bool isNewCard(int CardSerial)
		{
			// Linear search; an empty table gives false.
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
			m_frame = 0.0f;
		}
		
		// --------------------------------------------------------------------------------------
		// ---------- タッチ関連 ----------
		public void OnTouchBegan(float touchX, float touchY, GmObjDraw touchObj)
		{
			// Only TOUCH_WAIT moves to TOUCH_NOW.
			if (m_phase >= Phase.TOUCH_NOW)
				return;
			SetPhase( Phase.TOUCH_NOW );
		}
		public void OnTouchMoved(float touchX, float touchY, GmObjDraw touchObj)
		{
		}
		public void OnTouchEnded(float touchX, float touchY, GmObjDraw touchObj)
		{
			// A release during TOUCH_WAIT or TOUCH_NOW moves to TOUCH_ENDED.
			if (m_phase >= Phase.TOUCH_ENDED)
				return;
			SetPhase( Phase.TOUCH_ENDED );
		}
		public void OnTap(float touchX, float touchY, GmObjDraw touchObj)
		{			
			if (m_isAnimEnd)
			{				
				// The index is advanced only for a card that is not new. New cards go to
				// SCENE_DECK_DETAIL with their serial instead.
				if(!isNewCard(m_serial)){
					GameDocument.Doc.incrementCurrentIndexForGachaEffect();
					if(GameDocument.Doc.isRemainCardForGacheEffect()){
						//次のカードガチャ演出へ
						nextScene = "TEST_GACHA_EFFECT_LIMITED_11";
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
	}
}
