/*
 * Shows a battle message popup built from top, stretchable middle and bottom sprites, a text, a
 * face icon with its frame and an OK button, all held in one layout. A single shared instance is
 * created lazily. Open looks up the text by id, sizes the middle to the number of line breaks,
 * positions every part from the top sprite and starts a coroutine that slides the layout in and
 * blocks touch on the main, lower and title layouts. Close runs the reverse coroutine, which
 * removes the layout and restores that touch. moveIn and moveOut shift the window 200 per call and
 * set the x that the next Open starts from. The static animState is shared with outside code and
 * can delay the slide-in.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using WelteNix;

namespace BattleText
{
	public class BattleTextWindow {
		public enum WINDOW_ANIM_STATE
		{
			NONE 		= 0,
			FIRST_START,
			FIRST_END,
			APOSTLE_START,
			APOSTLE_END,
			CLEAR_START,
			CLEAR_END,
		}

		private const float POPUP_MIN_HEIGHT = 260;
		private static BattleTextWindow instance;
		/// <summary>
		/// Static and public, so it is set from outside; openMoveIn reads APOSTLE_START and then
		/// writes APOSTLE_END, and moveOut resets it to NONE.
		/// </summary>
		public static WINDOW_ANIM_STATE animState;

		GmObjDraw.LAYER 		m_layer;
		GmObjLayout 		m_lyt;
		GmObjSprite			m_top;
		GmObjSprite			m_middle;
		GmObjSprite			m_bottom;
		GmObjText			m_text;
		GmObjSprite			m_icon;
		GmObjSprite			m_icon_window;
		GmObjUIButton		m_player_stting_btn_ok;
		float				m_popupHeight;
		float				m_endFrame;
		string				text;
		float 				m_posX;
		float				m_posY;
		bool 				m_moveInFlag;
		bool 				m_moveOutFlag;
		int  				m_faceNo;

		public static BattleTextWindow Instance
		{
			get
			{
				if (instance == null) {
					instance = new BattleTextWindow ();
				}
				return instance;
			}
		}

		public bool moveInFlag
		{
			set
			{
				this.m_moveInFlag = value;
			}
		}

		public bool moveOutFlag
		{
			set
			{
				this.m_moveOutFlag = value;
			}
		}
		/// <summary>
		/// All parts are created once here and reused by every Open; the OK button starts hidden.
		/// </summary>
		public BattleTextWindow ()
		{
			m_layer 			= GmObjDraw.LAYER.SYS_FRONT;

			string folderPath = "Graphic/Texture/tutorial/";

			string topPath 		= folderPath + "window_u";
			string middlePath 	= folderPath + "window_middle";
			string bottomPath 	= folderPath + "window_d";

			string iconWindowPath = folderPath + "icon_window";
			string iconPath 		= "Graphic/Prefab/tutorial/tutorial_misato_icon";

			m_lyt 				= new GmObjLayout ("battle_window", m_layer, 0f, 0f, GmDefine.SCR_W, GmDefine.SCR_H);

			int priority = 30;

			m_top 				= new GmObjSprite ("top", topPath, null, 0, m_layer, priority, 0f, 0f, 0f, 0f, GmObjDraw.ANCHOR.TOP_LEFT, 1f, true, 0f, 0f, false,false);
			m_middle 			= new GmObjSprite ("middle", middlePath, null, 0, m_layer, priority, 0f, 0f, 0f, 0f, GmObjDraw.ANCHOR.TOP_LEFT, 1f, true, 0f, 0f, false,false);

			m_bottom 			= new GmObjSprite ("bottom", bottomPath, null, 0, m_layer, priority, 0f, 0f, 0f, 0f, GmObjDraw.ANCHOR.TOP_LEFT, 1f, true, 0f, 0f, false,false);
			m_text 				= new GmObjText ("battle_text", string.Empty, m_layer, priority+1, 0f, 0f, 0f, 0f, 20f, GmObjDraw.ANCHOR.TOP_LEFT, GmObjText.ALIGN.LEFT, true,false);

			m_icon 				= new GmObjSprite ("icon",iconPath, null, 0, m_layer, priority+1, 0f, 0f, 0f, 0f, GmObjDraw.ANCHOR.TOP_LEFT, 1f, true, 0f, 0f, false,false);
			m_icon_window       = new GmObjSprite ("icon_window",iconWindowPath, null, 0, m_layer, priority+2, 0f, 0f, 0f, 0f, GmObjDraw.ANCHOR.TOP_LEFT, 1f, true, 0f, 0f, false,false);

			m_player_stting_btn_ok 	= new GmObjUIButton( "player_stting_btn_ok","Graphic/Prefab/common/sys_smallok",null, 0, m_layer, priority+1,  0f, 0f,  0f, 0f, GmObjDraw.ANCHOR.MIDDLE_CENTER, 1f, true, this, "OnTapOKButton", "OnLongTouchOKButton", "OnTouchBeganOKButton");


			m_lyt.AddObject( m_top);
			m_lyt.AddObject( m_middle);
			m_lyt.AddObject( m_bottom);
			m_lyt.AddObject( m_text);
			m_lyt.AddObject( m_icon);
			m_lyt.AddObject( m_icon_window);

			m_lyt.AddObject( m_player_stting_btn_ok);

			m_player_stting_btn_ok.visible = false;

			// Off-screen start x that Open uses until moveIn or moveOut changes it.
			m_posX = 960f;
			m_posY = 400f;

			animState 	= WINDOW_ANIM_STATE.NONE;

			m_popupHeight = POPUP_MIN_HEIGHT;

			m_endFrame = 0;
		}

		public void Open (string textid, float popupEndFrame = -1f)
		{
			m_endFrame = popupEndFrame;


			if(textid.Equals("TEXT_ID_02") || textid.Equals("TEXT_ID_03") || textid.Equals("TEXT_ID_04"))
			{
				m_player_stting_btn_ok.visible = false;


			}else{

				m_player_stting_btn_ok.visible = false;

			}


			battleTextS battleText = Data.Instance.get (textid);

			m_popupHeight = POPUP_MIN_HEIGHT;
			if( battleText.text != null)
			{
				// Counts line breaks as the length lost by removing them; 7 breaks give 260 + 30*2
				// = 320.
				int newLineLength = battleText.text.Length - battleText.text.Replace("\n",string.Empty).Length;
				if(newLineLength >= 5)
				{
					int plusNewLineLength = newLineLength - 5;
					m_popupHeight += (30*plusNewLineLength);
				}
			}

			m_top.posX = m_posX;
			m_top.posY = m_posY;
			m_middle.posX = m_top.posX;
			// The middle starts 11 below the top sprite and the bottom follows the middle's
			// height, so the three pieces form one frame.
			m_middle.posY = m_top.posY+11;
			m_middle.sizeHeight = m_popupHeight;
			m_bottom.posX = m_top.posX;
			m_bottom.posY = m_popupHeight+m_top.posY+11;

			m_text.SetText( battleText.text);
			m_text.posX= m_top.posX+180;
			m_text.posY= m_top.posY+100;

			int tempFaseNo = battleText.faceno;
			// A faceno outside 1 to 16 keeps the previous frame.
			if( 1 <= tempFaseNo && tempFaseNo <= 16)
			{
				m_icon.texAnimNo = tempFaseNo;
			}
			m_icon.posX= m_top.posX+35;
			m_icon.posY= m_top.posY+80;
			m_icon_window.posX = m_top.posX+25;
			m_icon_window.posY = m_top.posY+80;

			m_player_stting_btn_ok.posX = m_top.posX + m_top.sizeWidth/2;
			// The OK button is centred horizontally and sits on the bottom edge of the middle
			// section.
			m_player_stting_btn_ok.posY = m_top.posY+m_popupHeight-m_bottom.sizeHeight;

			// The layout joins the base layout on every Open and is removed again in closeMoveOut.
			GmMain.GetBaseLayout().AddObject(m_lyt);
			GmMain.gGmMain.StartCoroutine(openMoveIn());
		}

		public void moveIn()
		{
			// Slides left 200 per call and clamps at centerPosX, so calls after arriving leave it
			// in place.
			m_posX-=200;
			if(this.centerPosX >= m_posX)
			{
				m_posX = this.centerPosX;
			}

			m_top.posX = m_posX;
			m_top.posY = m_posY;
			m_middle.posX = m_top.posX;
			m_middle.posY = m_top.posY+11;
			m_bottom.posX = m_top.posX;
			m_bottom.posY = m_popupHeight+m_top.posY+11;

			m_text.posX= m_top.posX+180;
			m_text.posY= m_top.posY+100;

			m_icon.posX= m_top.posX+35;
			m_icon.posY= m_top.posY+80;
			m_icon_window.posX = m_top.posX+25;
			m_icon_window.posY = m_top.posY+80;

			m_player_stting_btn_ok.posX = m_top.posX + m_top.sizeWidth/2;
			m_player_stting_btn_ok.posY = m_top.posY+m_popupHeight-m_bottom.sizeHeight;
		}

		public void moveOut()
		{
			m_posX+=200;
			// On reaching the 960 start x it clamps there, starts the close coroutine and resets
			// animState.
			if(960 <= m_posX)
			{
				m_posX = 960;
				GmMain.gGmMain.StartCoroutine(closeMoveOut());
				animState = WINDOW_ANIM_STATE.NONE;
			}

			m_top.posX = m_posX;
			m_top.posY = m_posY;
			m_middle.posX = m_top.posX;
			m_middle.posY = m_top.posY+11;
			m_bottom.posX = m_top.posX;
			m_bottom.posY = m_popupHeight+m_top.posY+11;

			m_text.posX= m_top.posX+180;
			m_text.posY= m_top.posY+100;

			m_icon.posX= m_top.posX+35;
			m_icon.posY= m_top.posY+80;
			m_icon_window.posX = m_top.posX+25;
			m_icon_window.posY = m_top.posY+80;

			m_player_stting_btn_ok.posX = m_top.posX + m_top.sizeWidth/2;
			m_player_stting_btn_ok.posY = m_top.posY+m_popupHeight-m_bottom.sizeHeight;
		}

		public void setLayer( GmObjDraw.LAYER layer)
		{
			m_layer 			= layer;
			m_lyt.layer 		= m_layer;
			m_lyt.SetLayerChildAll(m_layer);
		}

		public float centerPosX
		{
			get
			{
				// Horizontal position that centres a 551-wide window on the screen.
				return (GmDefine.SCR_W-551f)/2f;
			}
		}
		public float centerPosY
		{
			get
			{
				return 320;
			}
		}

		public bool touchEnable {
			get { 
				return GmMain.GetBaseLayout().touchEnable;
			}
		}

		public void Close () {
			GmMain.gGmMain.StartCoroutine(closeMoveOut());
		}

		/// <summary>
		/// With APOSTLE_START the counter first waits past 210, keeps counting through the slide,
		/// then waits past 340 in total before setting APOSTLE_END.
		/// </summary>
		IEnumerator openMoveIn(System.Action OnMoveInEnd = null) {
			float frameTime = 0f;
			if( animState == WINDOW_ANIM_STATE.APOSTLE_START)
			{
				while (frameTime <= 210) {
					frameTime += GmDefine.deltaframe;
					yield return 0;
				}
			}
			// Without m_moveInFlag no animation plays, and the wait below ends as soon as the
			// layout reports its animations stopped.
			if(true == m_moveInFlag)
			{
				m_lyt.SetAndPlayAnimObjAll (new GmObjAnimDefault.MoveListener (0.1f, GmDefine.SCR_W, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN), 1);
			}

			while (!m_lyt.IsStopAnimObjAll ()) {
				frameTime += GmDefine.deltaframe;
				yield return 0;
			}

			m_lyt.posX 			= 0;
			if ( OnMoveInEnd != null) {
				OnMoveInEnd ();
			}
			// Touch on these three layouts stays off until closeMoveOut turns it back on.
			User.Main.GetLytMain ().touchEnable	= false;
			User.Main.getLytLower ().touchEnable	= false;
			User.Main.getLytTitle ().touchEnable = false;
			if( animState == WINDOW_ANIM_STATE.APOSTLE_START)
			{
				while (frameTime <= 340) {
					frameTime += GmDefine.deltaframe;
					yield return 0;
				}
				animState = WINDOW_ANIM_STATE.APOSTLE_END;
			}
		}

		IEnumerator closeMoveOut(System.Action OnMoveOutEnd = null) {
			if(true == m_moveOutFlag)
			{
				m_lyt.SetAndPlayAnimObjAll (new GmObjAnimDefault.MoveListener (0.1f, GmDefine.SCR_W, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT), 1);
			}

			while (!m_lyt.IsStopAnimObjAll ()) {
				yield return 0;
			}

			// The layout is parked at the right screen edge and detached so the next Open can add
			// it again.
			m_lyt.posX 			= GmDefine.SCR_W;
			GmMain.GetBaseLayout().RemoveObject(m_lyt);
			m_lyt.parent 		= null;

			if (OnMoveOutEnd != null) {
				OnMoveOutEnd ();
			}
			User.Main.GetLytMain().touchEnable = true;
			User.Main.getLytLower().touchEnable = true;
			User.Main.getLytTitle().touchEnable = true;
		}
			
		/// <summary>
		/// Bound by name to the OK button in the constructor; a long touch does nothing.
		/// </summary>
		void OnLongTouchOKButton (GmObjUIButton touchObj )
		{

		}

		void OnTouchBeganOKButton (GmObjUIButton touchObj)
		{
		}

	}
}
