/*
 * Plays the reveal for a ten-card gacha result as a frame-counted phase machine, driven by
 * OnUpdate and the touch callbacks. OnPreInit reads the gacha results and the new-card list from
 * the user database, and OnInit builds the result layout and the new-card layout. A touch press
 * and release then starts the flash sequence. The ten cards open one by one, and a card whose
 * serial is in the new-card list first goes through FLASH_3 and RARITY for its own get animation.
 * After the last card, a tap slides everything out and returns to the previous scene.
 */
using System;
using System.Collections;
using WelteNix;
using User;
using Common.Utility;
using DeckLayout;
using User.SQLiteModule;
using UserDB = User.SQLiteModule.UserDB;

namespace GameScene
{
/// <summary>
/// シーン：10連ガチャ演出
/// </summary>
internal class TEST_GachaEffect_11 : User.Scene, GmInputManager.TouchListener
{
	/// <summary>
	/// フェーズ
	/// </summary>
	private enum Phase
	{
		/// <summary>
		/// Order matters: the touch callbacks compare phases with &gt;=, so a touch can only move
		/// the phase forward.
		/// </summary>
		TOUCH_WAIT	= 0,			// タッチ待ち
		TOUCH_NOW   = 1,            // タッチ中
		TOUCH_ENDED = 2,            // タッチ終了
		FLASH_1		= 3,				// フラッシュ中1
		FLASH_2     = 4,            // フラッシュ中2
		FLASH_3		= 5,			// フラッシュ中3
		RARITY		= 6,			// レアリティ演出中
		END			= 7,			// 終了
	}

	private Phase           m_phase;
	/// <summary>
	/// Counter for the current phase, reset to 0 by SetPhase; the value 0 marks a phase's first
	/// frame.
	/// </summary>
	private float           m_frame;
	private bool            m_isAnimEnd;                // アニメ終了したかどうか
	/// <summary>
	/// m_isAnimEnd enables the closing tap, and m_isFadeoutFlag stops finalize from being started
	/// twice.
	/// </summary>
	private bool            m_isFadeoutFlag;            // フェードアウトフラグ
	//演出変数
	private WelteNix.GmObjLayout m_lyt;
	private WelteNix.GmObjLayout m_newgetAnim;
	private WelteNix.GmObjSound m_SE1;
	/// <summary>
	/// One flag per sound cue in FLASH_1, so each cue plays once even though its threshold stays
	/// met on later frames.
	/// </summary>
	private bool m_SE1_on;
	private bool m_SE2_on;
	private bool m_SE3_on;
	private bool m_SE4_on;
	private bool m_SE5_on;
	private bool m_SE6_on;
	private bool m_SE7_on;
	private bool m_SE8_on;
	private bool m_SE9_on;
	private bool m_SE10_on;
	private GlitterEffect white;
	private GlitterEffect blue;
	private GmObjSprite m_card;
	private GmObjSprite m_cardf;
	private GmObjSprite m_new;
	private GmObjSound m_cardGetJingle;
	private bool m_cardCheck;
	/// <summary>
	/// Index of the card being revealed, 0 to 9, matching positions in gacha_result.
	/// </summary>
	private int m_number;
	private string[] m_cardPath = new string[10];
	private string[] m_cardfPath= new string[10];
	private string[] m_url = new string[10];

	/// <summary>
	/// Rarity logo and music for the new-card reveal, rebuilt for each new card in GetCardPlay.
	/// </summary>
	private CardRarityEffect cardlogo = new CardRarityEffect();

	private UserDB.user_card_new_result_data[] m_newCard;
	private UserDB.user_gacha_result_data[] gacha_result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="name"></param>
	public TEST_GachaEffect_11(string name, int groupID) : base(name, groupID)
	{
    }

	/// <summary>
	/// 初期化前処理
	/// </summary>
	public override void OnPreInit()
	{
		base.OnPreInit();
		m_newCard = UserDB.user_card_new_result_table.Instance().GetDataAll();
		gacha_result = UserDB.user_gacha_result_table.Instance().GetDataAll();
		if (gacha_result != null)
		{
			for(int i = 0; i < gacha_result.Length; i++)
			{
				int cardserial = gacha_result[i].cardSerial;
				int cardid = GameDocument.Doc.MyCard_getCardID(cardserial);
				int attribute = GameDocument.Doc.MyCard_getAttribute(cardserial);
				int rarity = GameDocument.Doc.Card_getRarity(cardid);
				int imageID = GameDocument.Doc.Card_getImageID(cardid);
				// Image ids are zero-padded to four digits, so image 57 gives card_icon_0057.
				m_cardPath[i] = string.Format("card_icon_{0:D4}", imageID);
				m_url[i] = string.Format("card/card_{0:D4}", imageID);
				// Rarities 1 and 2 use the plain frame for the attribute, and 3 to 5 add the
				// rare01 to rare03 suffix; any other rarity falls back to frame 001. For example,
				// attribute 3 with rarity 4 gives common_icon_frm_003_rare02.
				switch (rarity)
				{
				case 1:
					m_cardfPath[i] = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}", attribute); 
					break;
				case 2:
					m_cardfPath[i] = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}", attribute);
					break;
				case 3:
					m_cardfPath[i] = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare01", attribute);
					break;
				case 4:
					m_cardfPath[i] = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare02", attribute);
					break;
				case 5:
					m_cardfPath[i] = string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare03", attribute);
					break;
				default:
					m_cardfPath[i] = "Graphic/Texture/common_icon_frm/common_icon_frm_001";
					break;
				}
			}
		}
		//デバッグ用
		Debug.Log("SceneName " + name);
		// Starting in TOUCH_WAIT with the counter at 0 makes the first OnUpdate start the touch
		// prompt.
		SetPhase(Phase.TOUCH_WAIT);
		fadeInListener = new User.DefaultFadeListener();
		fadeOutListener = new User.DefaultFadeListener();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void OnInit()
	{
		base.OnInit();
		
		// タッチを有効化
        // TouchEnable true を先に実行する
		layout.touchEnable = true;
		layout.touchListener = this;

		setVisibleTitle(false);

		m_isAnimEnd = false;
		m_isFadeoutFlag = false;
		m_number = 0;

		//エフェクト
		layout.ActionChildAll(0, (GmObject obj) => 
		{
			GmObjSprite spr = obj as GmObjSprite;
			if (spr != null)
			{
				spr.sizeWidth *= 1.5f;
				spr.sizeHeight *= 1.5f;
			}
		}
		);

		m_SE1 = layout.FindObject("B9_10149") as GmObjSound;
		m_SE1_on = false; m_SE2_on = false; m_SE3_on = false; m_SE4_on = false; m_SE5_on = false; m_SE6_on = false; m_SE7_on = false; m_SE8_on = false; m_SE9_on = false; m_SE10_on = false;
		buildlyt(layout);
		//下のマスクを出さないようにする
		User.Main.getLytLower().touchEnable = false;
		MyDebug.UNUSED_VARIABLE(m_url);
		white = new GlitterEffect(17,true);
		white.buildlyt(m_newgetAnim,"glit");
		blue = new GlitterEffect(12,false);
		blue.buildlyt(m_newgetAnim,"B_glit");
	}

	/// <summary>
	/// 実行
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();
		switch (m_phase)
		{
		case Phase.TOUCH_WAIT:
			// The prompt animation restarts each time the counter wraps from 60 back to 0.
			if (m_frame == 0)
			{
				layout.playAnimPlayer("touch_screen");
			}
			m_frame += GmDefine.deltaframe;
			if (m_frame >= 60)
			{
				m_frame = 0;
			}
			break;
		case Phase.TOUCH_NOW:
			// The increment keeps this block to one run; the phase then waits for OnTouchEnded.
			if (m_frame == 0)
			{
				layout.stopAnim("touch_screen");
				layout.playAnimPlayer("touch_now");
				m_frame++;
			}
			break;
		case Phase.TOUCH_ENDED:
			if (m_frame == 0)
			{
				// The animation starts on the first frame, and FLASH_1 begins on the next.
				layout.playAnimPlayer("touch_ended");
				m_frame++;
			}
			else
			{
				SetPhase(Phase.FLASH_1);
			}
			break;
		case Phase.FLASH_1:
				if (m_frame == 0)
				{
					Debug.Log("Flash START!!");
					layout.playAnimPlayer("flash_main");
				}
				// The same sound object is replayed at frames 30, 80, 115, every 10 frames from
				// 125 to 175, and 210. The checks come before the counter advances, so each cue
				// fires on the first frame at or past its threshold.
				if (m_frame >= 30 && m_SE1_on == false)
				{
					m_SE1.Play(true);
				 	m_SE1_on = true;
				}
				if (m_frame >= 80 && m_SE2_on == false)
				{
					m_SE1.Play(true);
				 	m_SE2_on = true;
				}
				if (m_frame >= 115 && m_SE3_on == false)
				{
					m_SE1.Play(true);
				 	m_SE3_on = true;
				}
				if (m_frame >= 125 && m_SE4_on == false)
				{
					m_SE1.Play(true);
				 	m_SE4_on = true;
				}
				if (m_frame >= 135 && m_SE5_on == false)
				{
					m_SE1.Play(true);
				 	m_SE5_on = true;
				}
				if (m_frame >= 145 && m_SE6_on == false)
				{
					m_SE1.Play(true);
				 	m_SE6_on = true;
				}
				if (m_frame >= 155 && m_SE7_on == false)
				{
					m_SE1.Play(true);
				 	m_SE7_on = true;
				}
				if (m_frame >= 165 && m_SE8_on == false)
				{
					m_SE1.Play(true);
				 	m_SE8_on = true;
				}
				if (m_frame >= 175 && m_SE9_on == false)
				{
					m_SE1.Play(true);
				 	m_SE9_on = true;
				}
				if (m_frame >= 210 && m_SE10_on == false)
				{
					m_SE1.Play(true);
				 	m_SE10_on = true;
				}
				m_frame += GmDefine.deltaframe;
				
				// From frame 265 the title and the result layout are visible, and at frame 370 the
				// card reveals begin.
				if(m_frame >= 265)
				{
					setVisibleTitle(true);
					m_lyt.visible = true;
				}
				if (m_frame >= 370)
				{
					SetPhase(Phase.FLASH_2);
					m_cardCheck = false;
				}
            break;
		case Phase.FLASH_2:
				var cardserial = gacha_result[m_number].cardSerial;
				// Each card is checked once. A new card detours through FLASH_3 and RARITY, which
				// return here with m_cardCheck already true, so the card is not checked again and
				// its open animation plays.
				if (m_cardCheck == false)
				{
					if (isNewCard(cardserial))
					{
						m_frame = 0;
						SetPhase(Phase.FLASH_3);
					}
					else
					{
						m_cardCheck = true;
					}
				}
				else
				{
					// Each card gets 30 frames for its card_open animation, named by index such as
					// card_open3. After index 9 the counter is not reset, so OnAnimEnd runs on
					// every later frame and the closing tap is allowed.
					if (m_frame == 0)
					{
						m_lyt.playAnimPlayer("card_open" + m_number);
					}
					
					m_frame += GmDefine.deltaframe;
					
					if(m_frame >= 30)
					{
						if(m_number < 9)
						{
							m_frame = 0;
							m_cardCheck = false;
							m_number++;
						}
						else
						{
							OnAnimEnd("card_open0");
						}
					}
			}
			break;
		case Phase.FLASH_3:
			if(m_frame == 0)
			{
				// On the first frame the new-card display is built and this card's new mark is
				// shown in the result layout.
				GetCardPlay();
				white.WhiteGlitter_Pos();
				var n = m_lyt.FindObject("new" + m_number) as GmObjSprite;
				n.visible = true;
			}
			m_frame += GmDefine.deltaframe;
			// The card and its frame appear at frame 100, and RARITY starts once the counter
			// reaches 101.
			if(m_frame >= 100)
			{
				m_card.visible = true;
				m_cardf.visible = true;
			}
			if(m_frame >= 101)
			{
				SetPhase(Phase.RARITY);
				m_frame = 0;
			}
			white.OnUpdate();
			break;
		case Phase.RARITY:
			// The first frame starts the glitter animation and the rarity music, then exits so the
			// logo animation begins on the next frame.
			if (m_frame == 0)
			{
				m_newgetAnim.playAnimPlayer("glitter_flash");
				cardlogo.RarityBGM_play();
				m_frame += GmDefine.deltaframe;
				break;
			}
			cardlogo.RarityAnimPlay();
			m_frame += GmDefine.deltaframe;
			// The phase lasts as long as the rarity music plays, and OnTap can stop it early. The
			// result layout then reappears and FLASH_2 resumes with the same card.
			if (cardlogo.RarityBGM_isPlay() == false)
			{
				m_newgetAnim.visible = false;
				m_lyt.visible = true;
				m_frame = 0;
				m_cardCheck = true;
				cardlogo.Stop();
				SetPhase(Phase.FLASH_2);
			}
			blue.OnUpdate();
			break;
		}
	}

	public override void OnPostFadeOut()
	{
		base.OnPostFadeOut();
	}

	public override void OnRelease()
	{
		base.OnRelease();
		// On release, the document's card number takes the value of its next card number.
		GameDocument.Doc.setCardNum(GameDocument.Doc.getNextCardNum());
	}

	private void SetPhase(Phase ph)
	{
		m_phase = ph;
		m_frame = 0;
	}
	public void buildlyt(GmObjLayout parentLayout)
	{
		var xml = new GmXMLLayout();
		// The result layout joins the parent's layer and stays hidden until FLASH_1 reaches frame
		// 265.
		m_lyt = xml.LoadFile("Layout/Gacha/LayoutGacha10FreeGet", this) as GmObjLayout;
		if (m_lyt == null)
		{
			Debug.LogError("m_lytが不正です");
			return;
		}
		m_lyt.SetLayerChildAll(parentLayout.layer);
		parentLayout.AddObject(m_lyt);

	    GmObjLayout sceneLayout = parentLayout;
		MyDebug.UNUSED_VARIABLE(sceneLayout);
		m_lyt.visible = false;
		// The new-card layout goes into the scene layout and is hidden until GetCardPlay; its
		// sprites are enlarged here because OnInit's scaling ran before it was added.
		m_newgetAnim = xml.LoadFile("Layout/Gacha/LayoutGachaNewGetAnim", this) as GmObjLayout;
		layout.AddObject(m_newgetAnim);
		m_newgetAnim.visible = false;
		m_cardGetJingle = m_newgetAnim.FindObject("card_open") as GmObjSound;

		m_newgetAnim.ActionChildAll(0, (GmObject obj) => 
			{
				GmObjSprite spr = obj as GmObjSprite;
				if (spr != null)
				{
					spr.sizeWidth *= 1.5f;
					spr.sizeHeight *= 1.5f;
				}
			}
		);
	}

	/// <summary>
	/// アニメ終了時のコールバック.
	/// </summary>
	/// <param name="animName">Anim name.</param>
	public void OnAnimEnd(String animName)
	{
		m_isAnimEnd = true;
	}

	public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
	{
		// Only a press during TOUCH_WAIT has an effect.
		if (m_phase >= Phase.TOUCH_NOW) return;
		SetPhase(Phase.TOUCH_NOW);
	}

	public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
	{
	}

	public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
	{
		// A release in TOUCH_WAIT or TOUCH_NOW moves to TOUCH_ENDED.
		if (m_phase >= Phase.TOUCH_ENDED) return;
		SetPhase(Phase.TOUCH_ENDED);
	}

	public System.Collections.IEnumerator finalize()
	{
		// Slides every object out over 0.2 with a move of one and a half screen widths and waits
		// until all those animations stop. It then releases the layout's objects and changes scene
		// a few frames apart.
		layout.SetAndPlayAnimObjAll(new GmObjAnimDefault.MoveListener(0.2f, GmDefine.SCR_W * 1.5f, 0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT), 1);
		while (!layout.IsStopAnimObjAll())
		{
			yield return 0;
		}
		yield return 0;
		yield return 0;
		yield return 0;
		layout.ReleaseObjectAll();
		yield return 0;
		yield return 0;
		prevSceneChange();//ここでSceneを遷移させて、ガチャトップまで戻る
	}

	/// <summary>
	/// タップ処理
	/// </summary>
	public void OnTap(float x, float y, GmObjDraw touchObj)
	{
		// The first tap after the last card starts finalize, and the flag blocks repeats.
		if (m_isAnimEnd && !m_isFadeoutFlag)
		{
			m_isFadeoutFlag = true;
			User.Main.getLytLower().touchEnable = true;
			GmMain.gGmMain.StartCoroutine(finalize());
		}
		// A tap during RARITY, after its first frame, stops the jingle and the rarity music, which
		// ends that phase on the next update.
		if (m_phase == Phase.RARITY && m_frame > 0 && cardlogo != null)
		{
			m_cardGetJingle.Stop();
			cardlogo.RarityBGM_Stop();
		}
	}

	/// <summary>
	/// 長押し処理の上書き
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="touchObj"></param>
	public void OnLongTouch(float x, float y, GmObjDraw touchObj)
	{
		// マスクを無視する
		User.Main.getLytLower().touchEnable = true;
	}

	#region 演出変数
	private void GetCardPlay()
	{
		var cardserial = gacha_result[m_number].cardSerial;
		var cardid = GameDocument.Doc.MyCard_getCardID(cardserial);

		//カード取得演出
		string assetName1 = string.Empty;
		string url1 = string.Empty;
		string assetName2 = string.Empty;
		LayoutDeckCard.getCardAssetPath(cardid, out assetName1, out url1, out assetName2);
		
		// NewCard and NewCardFrame are replaced by sprites built from this card's asset paths, at
		// the old sprites' priority and position. The new sprites are enlarged by half and stay
		// hidden until FLASH_3 frame 100.
		m_card = m_newgetAnim.FindObject("NewCard") as GmObjSprite;
		m_cardf = m_newgetAnim.FindObject("NewCardFrame") as GmObjSprite;
		m_new = m_newgetAnim.FindObject("new") as GmObjSprite;
		
		m_newgetAnim.ReleaseObject(m_card);
		m_newgetAnim.ReleaseObject(m_cardf);
		
		m_card = new GmObjSprite("NewCard", assetName1, url1, 0, m_newgetAnim.layer, m_card.pri, m_card.posX, m_card.posY, 0, 0, GmObjDraw.ANCHOR.MIDDLE_CENTER,
		                         1, true, 0f, 0f, false, false);
		m_cardf = new GmObjSprite("NewCardFrame", assetName2, null, 0, m_newgetAnim.layer, m_cardf.pri, m_cardf.posX, m_cardf.posY, 0, 0, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 0f, 0f, false, false);
		m_newgetAnim.AddObject(m_card);
		m_newgetAnim.AddObject(m_cardf);
		m_card.sizeWidth *= 1.5f;
		m_card.sizeHeight *= 1.5f;
		m_card.visible = false;
		m_cardf.sizeWidth *= 1.5f;
		m_cardf.sizeHeight *= 1.5f;
		m_cardf.visible = false;
		m_new.alpha = 0;

		// The card id goes to cardlogo before cardlogo builds its layout into the new-card layout.
		cardlogo.Rarity = cardid;

		cardlogo.buildlyt(m_newgetAnim);

		m_newgetAnim.visible = true;
		m_lyt.visible = false;
		m_newgetAnim.playAnimPlayer("newget_10gachaflash");
		m_cardGetJingle.Play(true);
	}

	#endregion

	/// <summary>
	/// 新規のカードかどうか判定
	/// </summary>
	/// <param name="CardSerial">カードのシリアル番号</param>
	/// <returns></returns>
	private bool isNewCard(int CardSerial)
	{
		for (int i = 0; i < m_newCard.Length; i++)
		{
			if (m_newCard[i].CardSerial == CardSerial)
			{
				return true;
			}
		}
		return false;
	}
}

} // GameScene
