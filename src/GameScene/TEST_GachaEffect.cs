/*
 * Two gacha result reveal scenes share the same touch-driven phase machine. OnPreInit refreshes
 * user data and reads the gacha result table, keeping the last result's card serial, card ID and
 * asset paths. OnInit binds layout objects, scales sprites by 1.5 and makes the scene the layout's
 * touch listener. OnUpdate moves from TOUCH_WAIT through TOUCH_NOW and TOUCH_ENDED as a touch
 * begins and ends. It then plays FLASH_1, firing each sound once at fixed frame counts and showing
 * the "new" mark for new cards, then FLASH_2. From FLASH_2 on, a tap opens deck detail for that
 * card.
 */
using UnityEngine;
using WelteNix;
using User;
using User.SQLiteModule;
using User.SQLiteModule.UserDB;
using Common.Utility;

namespace GameScene
{
	/// <summary>
	/// First variant: objects "Card" and "CardFrame", two glitter effects, one sound effect and a
	/// jingle, with a FLASH_1 of 156 frames.
	/// </summary>
	class TEST_GachaEffect_1 : User.Scene, GmInputManager.TouchListener
	{
		enum Phase
		{
			TOUCH_WAIT,
			TOUCH_NOW,
			TOUCH_ENDED,
			FLASH_1,
			FLASH_2,
			END,
		}

		/// <summary>
		/// Built onto the layout objects "glit" and "B_glit" in OnInit and updated only during the
		/// flash phases.
		/// </summary>
		GlitterEffect white = new GlitterEffect(17, true);
		GlitterEffect blue  = new GlitterEffect(12);

		Phase m_phase;
		/// <summary>
		/// Frame counter for the current phase, advanced by GmDefine.deltaframe and reset to 0 by
		/// SetPhase; a value of exactly 0 is the cue to start a phase's animation.
		/// </summary>
		float m_frame;
		/// <summary>
		/// Card serial of the last gacha result, used for the new-card check and handed to the deck
		/// detail scene on tap.
		/// </summary>
		int serial;
		int m_cardid;
		string m_cardPath;
		string m_cardfPath;
		string m_url;
		/// <summary>
		/// Set only through OnAnimEnd, which FLASH_2 calls each frame; OnTap leaves the scene only
		/// once it is true.
		/// </summary>
		bool m_isAnimEnd;
		CardRarityEffect cardlogo = new CardRarityEffect();


		GmObjSprite m_card = null;
		GmObjSprite m_cardFrame = null;

		GmObjSprite m_new = null;

		GmObjSound m_SE1 = null;
		/// <summary>
		/// Each flag keeps its sound to one play, since its frame condition stays true for the rest
		/// of the phase.
		/// </summary>
		bool m_SE1_on;

		GmObjSound m_JIN1 = null;
		bool m_JIN1_on;

		/// <summary>
		/// New-card rows read in OnPreInit; isNewCard scans them.
		/// </summary>
		user_card_new_result_data[] m_newCard;

		public TEST_GachaEffect_1(string name, int groupID) : base(name, groupID) { }

		public string cardPath
		{
			get { return m_cardPath; }
		}
		public string cardfPath
		{
			get { return m_cardfPath; }
		}

		public override void OnPreInit()
		{
			base.OnPreInit();

			// User data is refreshed before the result tables are read, so both tables reflect the
			// latest draw.
			GameDocument.Doc.UserData_Update();

			m_newCard = user_card_new_result_table.Instance().GetDataAll();

			user_gacha_result_data[] gachaResultInfo = user_gacha_result_table.Instance().GetDataAll();

			if (gachaResultInfo != null)
			{
				// Each result overwrites serial, card ID, rarity logo and paths, so only the last
				// one is shown; e.g. three results leave the third card. If the table returns
				// null, nothing is set and serial stays 0.
				for (int i = 0; i < gachaResultInfo.Length; i++)
				{
					serial = gachaResultInfo[i].cardSerial;
					m_cardid = GameDocument.Doc.MyCard_getCardID(serial);

					//----------------------------------------
					//		レア度ロゴの初期化
					//----------------------------------------
					cardlogo.Rarity = m_cardid;

					m_cardPath = string.Empty;
					m_url = string.Empty;
					// Fills m_cardPath, m_url and m_cardfPath for the card ID through out
					// parameters.
					DeckLayout.LayoutDeckCard.getCardAssetPath(m_cardid, out m_cardPath, out m_url, out m_cardfPath);
				}
			}

			Debug.Log("SceneName " + base.name);

			SetPhase(Phase.TOUCH_WAIT);
			MyDebug.UNUSED_VARIABLE(m_url);
		}
		public override void OnInit()
		{
			base.OnInit();

			white.buildlyt(layout,"glit");
			blue.buildlyt(layout,"B_glit");

			layout.touchEnable = true;
			// The scene takes the layout's touches, which drive the phase changes.
			layout.touchListener = this;

			this.setVisibleTitle(false);
			m_isAnimEnd = false;

			// -------- 外部アセットと結びつけられたオブジェクトのサイズを変更する ------------
			layout.ActionChildAll(0, (obj) =>
			{
				// Every sprite child is scaled by 1.5, e.g. 100 × 140 becomes 150 × 210.
				var sprite = obj as GmObjSprite;
				if(sprite != null)
				{
					sprite.sizeWidth  *= 1.5f;
					sprite.sizeHeight *= 1.5f;
				}
			});

			m_card = layout.FindObject("Card") as GmObjSprite;
			m_cardFrame = layout.FindObject("CardFrame") as GmObjSprite;

			m_new = layout.FindObject("new") as GmObjSprite;

			m_SE1    = layout.FindObject("B9_10149") as GmObjSound;
			m_SE1_on = false;
			m_JIN1    = layout.FindObject("A5_03060") as GmObjSound;
			m_JIN1_on = false;

			cardlogo.buildlyt(layout);

			// Touches on the lower layout are switched off while this scene runs.
			User.Main.getLytLower().touchEnable = false;
		}
		public override void OnUpdate()
		{
			base.OnUpdate();

			// The card copies the frame's size every frame, so it follows whatever size the
			// frame's animation gives.
			if (m_card != null && m_cardFrame != null)
			{
				m_card.sizeWidth = m_cardFrame.sizeWidth;
				m_card.sizeHeight = m_cardFrame.sizeHeight;
			}

			switch(m_phase)
			{
				case Phase.TOUCH_WAIT:
					// Plays "touch_screen" at frame 0 and again each time the counter wraps at 60;
					// with deltaframe 1 that is frames 0, 60, 120 and so on.
					if(m_frame == 0)
					{
						layout.playAnimPlayer("touch_screen");
					}
					m_frame += GmDefine.deltaframe;
					if(m_frame >= 60)
					{
						m_frame = 0;
					}
					break;
				case Phase.TOUCH_NOW:
					// m_frame++ keeps the animation from restarting; the phase then waits for
					// OnTouchEnded.
					if(m_frame == 0)
					{
						layout.stopAnim("touch_screen");
						layout.playAnimPlayer("touch_now");
						m_frame ++;
					}
					break;
				case Phase.TOUCH_ENDED:
					// Plays "touch_ended" on the first update and moves to FLASH_1 on the next.
					if(m_frame == 0)
					{
						layout.playAnimPlayer("touch_ended");
						m_frame ++;
					}
					else
					{
						SetPhase(Phase.FLASH_1);
					}
					break;
				case Phase.FLASH_1:
					if(m_frame == 0)
					{
						Debug.Log("Flash START!!");
						layout.playAnimPlayer("flash_main");
					}

					// Sound at frame 30, jingle at 70, then rarity music and FLASH_2 once the
					// counter reaches 156 (86 + 70).
					if(30f <= m_frame && !m_SE1_on)
					{
						m_SE1.Play(true);
						m_SE1_on=true;
					}
					
					if(70f <= m_frame && !m_JIN1_on)
					{
						m_JIN1.Play(true);
						m_JIN1_on=true;
					}
					
					m_frame += GmDefine.deltaframe;
					if (m_frame >= 86f + 70f)
					{
						cardlogo.RarityBGM_play();
					  SetPhase(Phase.FLASH_2);
					}

					// Checked every FLASH_1 frame, so the mark shows from the first flash frame
					// when the serial is in the new-card table.
					if (isNewCard(serial))
					{
						m_new.visible = true;
					}
					
					white.OnUpdate();
					blue.OnUpdate();
					break;
				case Phase.FLASH_2:
					// Runs every frame from here on; calling OnAnimEnd directly marks the reveal
					// finished, so the next tap leaves.
					cardlogo.RarityAnimPlay();
					OnAnimEnd("closeFlash");
					blue.OnUpdate();
					break;
			}
		}

		private bool isNewCard(int CardSerial)
		{
			// Linear scan of the new-card rows for a matching serial.
			for (int i = 0; i < m_newCard.Length; i++)
			{
				if (m_newCard[i].CardSerial == CardSerial)
					return true;
			}
			return false;
		}

		private void SetPhase(Phase ph)
		{
			m_phase = ph;
			m_frame = 0;
		}

		public void OnAnimEnd(string animName)
		{
			m_isAnimEnd = true;
		}
		public void OnTouchBegan (float x, float y, GmObjDraw touchObj)
		{
			// By enum order this switches only from TOUCH_WAIT.
			if(m_phase >= Phase.TOUCH_NOW) return;
			SetPhase(Phase.TOUCH_NOW);
		}
		public void OnTouchMoved (float x, float y, GmObjDraw touchObj)
		{}
		public void OnTouchEnded (float x, float y, GmObjDraw touchObj)
		{
			// Accepted from TOUCH_WAIT or TOUCH_NOW; later phases ignore it.
			if(m_phase >= Phase.TOUCH_ENDED) return;
			SetPhase(Phase.TOUCH_ENDED);
		}
		public void OnTap (float x, float y, GmObjDraw touchObj)
		{
			if (m_isAnimEnd)
			{
				// The detail scene receives the last result's serial before the switch.
				SceneDeckDetail.setCardInfo(serial);
				nextScene = "SCENE_DECK_DETAIL";
			}
		}
		public void OnLongTouch (float x, float y, GmObjDraw touchObj)
		{}
	}


	/// <summary>
	/// Second variant: objects "imgCard" and "imgCardF", one glitter effect, three sound effects
	/// and a jingle over a 300-frame FLASH_1, and two sprites kept at their size.
	/// </summary>
	public class TEST_GachaEffect_2 : User.Scene, GmInputManager.TouchListener
	{
		public static void notifyGachaType(LGachaType type)
		{ gLGachaType = type; }
		public static LGachaType getGachaType()
		{ return gLGachaType; }

		/// <summary>
		/// Static, so the value given to notifyGachaType is shared by all instances and outlives
		/// the scene; this class only stores and returns it.
		/// </summary>
		static LGachaType gLGachaType;

		enum Phase
		{
			TOUCH_WAIT,
			TOUCH_NOW,
			TOUCH_ENDED,
			FLASH_1,
			FLASH_2,
			END,
		}

		GlitterEffect blue  = new GlitterEffect(16);

		Phase m_phase;
		float m_frame;
		/// <summary>
		/// Assigned inside the result loop from a local serial, so it holds the last result's
		/// serial.
		/// </summary>
		int m_serial;
		int m_cardid;
		string m_cardPath;
		string m_cardfPath;
		string m_url;
		bool m_isAnimEnd;
		CardRarityEffect cardlogo = new CardRarityEffect();

		GmObjSprite m_card = null;
		GmObjSprite m_cardFrame = null;

		GmObjSprite m_new = null;

		GmObjSound m_SE1 = null;
		GmObjSound m_SE2 = null;
		GmObjSound m_SE3 = null;
		bool m_SE1_on;
		bool m_SE2_on;
		bool m_SE3_on;

		GmObjSound m_JIN1 = null;
		bool m_JIN1_on;

		user_card_new_result_data[] m_newCard;

		public TEST_GachaEffect_2(string name, int groupID) : base(name, groupID) { }

		public string cardPath
		{
			get { return m_cardPath; }
		}
		public string cardfPath
		{
			get { return m_cardfPath; }
		}


		public override void OnPreInit()
		{
			base.OnPreInit();

			GameDocument.Doc.UserData_Update();

			m_newCard = user_card_new_result_table.Instance().GetDataAll();

			user_gacha_result_data[] gachaResultInfo = user_gacha_result_table.Instance().GetDataAll();

			if (gachaResultInfo != null)
			{
				for (int i = 0; i < gachaResultInfo.Length; i++)
				{
					int serial = gachaResultInfo[i].cardSerial;

					m_cardid = GameDocument.Doc.MyCard_getCardID(serial);

					//----------------------------------------
					//		レア度ロゴの初期化
					//----------------------------------------
					cardlogo.Rarity = m_cardid;

					m_cardPath = string.Empty;
					m_url = string.Empty;
					DeckLayout.LayoutDeckCard.getCardAssetPath(m_cardid, out m_cardPath, out m_url, out m_cardfPath);

					m_serial = serial;
				}
			}

			Debug.Log("SceneName " + base.name);

			SetPhase(Phase.TOUCH_WAIT);
		}
		public override void OnInit()
		{
			base.OnInit();

			blue.buildlyt(layout,"imgKirari");

			layout.touchEnable = true;
			layout.touchListener = this;

			this.setVisibleTitle(false);
			m_isAnimEnd = false;

			// -------- 外部アセットと結びつけられたオブジェクトのサイズを変更する ------------
			layout.ActionChildAll(0, (obj) =>
			{
				var sprite = obj as GmObjSprite;
				if(sprite != null)
				{
					// These two sprites are left unscaled; all others grow by 1.5.
					if(sprite.name.Equals("scBlack3")){ return; }
					if(sprite.name.Equals("scBlack4")){	return;	}
					sprite.sizeWidth  *= 1.5f;
					sprite.sizeHeight *= 1.5f;
				}
			});

			m_card = layout.FindObject("imgCard") as GmObjSprite;
			m_cardFrame = layout.FindObject("imgCardF") as GmObjSprite;

			m_new = layout.FindObject("new") as GmObjSprite;

			m_SE1    = layout.FindObject("battle_fx_5") as GmObjSound;
			m_SE1_on = false;
			m_SE2    = layout.FindObject("A5_03069") as GmObjSound;
			m_SE2_on = false;
			m_SE3    = layout.FindObject("A5_02047") as GmObjSound;
			m_SE3_on = false;
			m_JIN1    = layout.FindObject("A5_03060") as GmObjSound;
			m_JIN1_on = false;

			cardlogo.buildlyt(layout);

			User.Main.getLytLower().touchEnable = false;

			MyDebug.UNUSED_VARIABLE(m_url);
		}
		public override void OnUpdate()
		{
			base.OnUpdate();
			// ---------------- chack -----------------
			if(Debug.GetKeyDown(UnityEngine.KeyCode.X))
			{
				// Pressing X jumps to SCENE_N_QUEST from any phase.
				nextScene = "SCENE_N_QUEST";
			}
			// ---------------- chack -----------------

			if (m_card != null && m_cardFrame != null)
			{
				m_card.sizeWidth = m_cardFrame.sizeWidth;
				m_card.sizeHeight = m_cardFrame.sizeHeight;
			}

			switch(m_phase)
			{
				case Phase.TOUCH_WAIT:
					if(m_frame == 0)
					{
						layout.playAnimPlayer("touch_screen");
					}
					m_frame += GmDefine.deltaframe;
					if(m_frame >= 60)
					{
						m_frame = 0;
					}
					break;
				case Phase.TOUCH_NOW:
					if(m_frame == 0)
					{
						layout.stopAnim("touch_screen");
						layout.playAnimPlayer("touch_now");
						m_frame ++;
					}
					break;
				case Phase.TOUCH_ENDED:
					if(m_frame == 0)
					{
						layout.playAnimPlayer("touch_ended");
						m_frame ++;
					}
					else
					{
						SetPhase(Phase.FLASH_1);
					}
					break;
				case Phase.FLASH_1:
					if(m_frame == 0)
					{
						Debug.Log("Flash1 START!!");
						layout.playAnimPlayer("flash_1");
					}

					// First sound at once (frame 0), second at 45, third at 90, jingle at 150,
					// then rarity music and FLASH_2 at 300.
					if(0f <= m_frame && !m_SE1_on)
					{
						m_SE1.Play(true);
						m_SE1_on=true;
					}
					
					if(45f <= m_frame && !m_SE2_on)
					{
						m_SE2.Play(true);
						m_SE2_on=true;
					}
					
					if(90f <= m_frame && !m_SE3_on)
					{
						m_SE3.Play(true);
						m_SE3_on=true;
					}
					
					if(150f <= m_frame && !m_JIN1_on)
					{
						m_JIN1.Play(true);
						m_JIN1_on=true;
					}
					
					m_frame += GmDefine.deltaframe;
					if (m_frame >= 300)
					{
                        cardlogo.RarityBGM_play();
						SetPhase(Phase.FLASH_2);
					}

					// As in the first variant, checked on each frame of FLASH_1.
					if (isNewCard(m_serial))
					{
						m_new.visible = true;
					}
					
					blue.OnUpdate();
					break;
				case Phase.FLASH_2:
					cardlogo.RarityAnimPlay();
					// Marks the reveal finished on every FLASH_2 frame, enabling OnTap.
					OnAnimEnd("closeFlash");
					blue.OnUpdate();
					break;
			}
		}

		public void OnAnimEnd(string animName)
		{
			m_isAnimEnd = true;
		}

		private bool isNewCard(int CardSerial)
		{
			for (int i = 0; i < m_newCard.Length; i++)
			{
				if (m_newCard[i].CardSerial == CardSerial)
					return true;
			}
			return false;
		}

		private void SetPhase(Phase ph)
		{
			m_phase = ph;
			m_frame = 0;
		}

		public void OnTouchBegan (float x, float y, GmObjDraw touchObj)
		{
			// By enum order this switches only from TOUCH_WAIT.
			if(m_phase >= Phase.TOUCH_NOW) return;
			SetPhase(Phase.TOUCH_NOW);
		}
		public void OnTouchMoved (float x, float y, GmObjDraw touchObj)
		{}
		public void OnTouchEnded (float x, float y, GmObjDraw touchObj)
		{
			if(m_phase >= Phase.TOUCH_ENDED) return;
			SetPhase(Phase.TOUCH_ENDED);
		}
		public void OnTap (float x, float y, GmObjDraw touchObj)
		{
			if (m_isAnimEnd)
			{
				// Uses m_serial, the last result's serial.
				SceneDeckDetail.setCardInfo(m_serial);
				nextScene = "SCENE_DECK_DETAIL";
			}
		}
		public void OnLongTouch (float x, float y, GmObjDraw touchObj)
		{}
	}
}
