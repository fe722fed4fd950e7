/*
 * Card-over warning popup: Show loads its layout onto the base layout, writes the number of cards
 * above the limit into Text1, turns touch off on the main and lower layouts, and slides the
 * children in. A button touch or Close runs the slide-out coroutine, which releases the layout,
 * turns touch back on and passes the button's number, or -1 from Close, to touchCallback. isActive
 * is true from a load until that release.
 */
using System;
using System.Collections;
using WelteNix;

namespace Common
{
	// カードオーバー警告
	public class DialogCardOver
	{
		GmObjLayout m_lyt;
		
		public Action<int> touchCallback = null;
		
		public DialogCardOver ()
		{
			m_lyt = null;
		}

		public void Show()
		{
			GmXMLLayout loader = new GmXMLLayout ();

			GmObjLayout baseLyt = null;
			GmObjText text = null;

			baseLyt = GmMain.GetBaseLayout ();
			if (baseLyt == null) {
				return;
			}

			// Showing again while a dialog is up drops the old layout first, so only one copy sits
			// on the base layout.
			if (m_lyt != null) {
				baseLyt.ReleaseObject(m_lyt);
				m_lyt = null;
			}
			m_lyt = loader.LoadFile ("Layout/Common/LayoutDialogCardOver", this) as GmObjLayout;
			text = m_lyt.FindObject("Text1") as GmObjText;
			{
				int cardNum = GameDocument.Doc.getCardNum();
				int cardMax = GameDocument.Doc.getCardMax();
				// Text1's own content is used as the format string; for example, 105 cards with a
				// limit of 100 gives 5.
				int cnt = cardNum - cardMax;
				if (text != null) {
					text.SetText(string.Format(text.GetText(), cnt));
				}
			}
			
			// Main touch stays off until a close completes.
			User.Main.GetLytMain().touchEnable = false;

			baseLyt.AddObject (m_lyt);
			
			AdBannerObserver.HideCoraboBanner();
			
			GmMain.gGmMain.StartCoroutine(ShowAction());
		}
		
		public bool isActive{
			get{
				if (m_lyt == null) {
					return false;
				}
				return true;
			}
		}

		System.Collections.IEnumerator ShowAction()
		{
			User.Main.getLytLower().touchEnable = false;
			// Every child except the one named Black gets this IN move, so Black stays where it is
			// while the rest slide.
			GmObjAnimDefault.MoveListener move = new GmObjAnimDefault.MoveListener (0.1f, 640, 0,  GmObjAnimDefault.MoveListener.MOVE_TYPE.IN);
			m_lyt.ActionChildAll (0, (GmObject obj) => {
				if (obj.name == "Black") {
					return;	
				}
				GmObjSprite spr = obj as GmObjSprite;
				if( spr != null ){
					spr.animListener = move;
					spr.animPlay(1);
				}
				GmObjText text = obj as GmObjText;
				if( text != null ){
					text.animListener = move;
					text.animPlay(1);
				}
			});
			
			// Waits one frame at a time until every animation under the layout has stopped, and
			// only then gives touch back to the lower layout.
			while (!m_lyt.IsStopAnimObjAll()) {
				yield return null;
			}
			User.Main.getLytLower().touchEnable = true;
		}
		
		void Release(){
			if (m_lyt != null) {
				GmMain.GetBaseLayout ().ReleaseObject (m_lyt);
				m_lyt = null;
			}
		}

		System.Collections.IEnumerator CloseAction(int no)
		{
			GmObjAnimDefault.MoveListener move = new GmObjAnimDefault.MoveListener (0.1f, 640, 0, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT);
			m_lyt.ActionChildAll (0, (GmObject obj) => {
				if (obj.name == "Black") {
					return;	
				}
				GmObjSprite spr = obj as GmObjSprite;
				if( spr != null ){
					spr.animListener = move;
					spr.animPlay(1);
				}
				GmObjText text = obj as GmObjText;
				if( text != null ){
					text.animListener = move;
					text.animPlay(1);
				}
			});
			
			while (!m_lyt.IsStopAnimObjAll()) {
				yield return null;
			}
			
			// Release happens before touch is restored and the callback runs, so the callback
			// already sees isActive as false.
			Release ();

			User.Main.GetLytMain().touchEnable = true;
			User.Main.getLytLower().touchEnable = true;
			if (touchCallback != null) {
				touchCallback(no);
			}
        }
		
		public void Close(){
			GmMain.gGmMain.StartCoroutine (CloseAction (-1));
		}
        /// <summary>
        /// OKボタン
        /// </summary>
        /// <param name="touchObj">Touch object.</param>
        public void OnTouchCallback( GmObjUIButton touchObj ) {
            // The touched button's no value is what touchCallback receives.
            GmMain.gGmMain.StartCoroutine(CloseAction(touchObj.no));
        }

	}

}
