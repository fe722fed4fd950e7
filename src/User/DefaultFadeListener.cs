/*
 * Fade handler that slides the main and title layouts in and out with a pair of move animations.
 * Each start callback re-fetches both layouts from Main and starts the animation on both. The
 * polling callbacks report completion only from the main layout's animation state. Fade-in also
 * plays a click sound that is attached to the main layout. After fade-out finishes, both layouts
 * are hidden.
 */
using WelteNix;

namespace User
{
    public class DefaultFadeListener : GmScene.FadeInOutListener
    {
        GmObjAnimDefault.MoveListener m_moveIn;
        GmObjAnimDefault.MoveListener m_moveOut;

        //SE
        GmObjSound DisplayUI;

        public DefaultFadeListener()
        {
            // The in and out listeners share the same numbers and differ only in the IN or OUT
            // move type.
            m_moveIn = new GmObjAnimDefault.MoveListener(0.2f, GmDefine.SCR_W * 1.5f, 0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN);
            m_moveOut = new GmObjAnimDefault.MoveListener(0.2f, GmDefine.SCR_W * 1.5f, 0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT);
        }

        private GmObjLayout mainLyt
        {
            get;
            set;
        }

        private GmObjLayout titleLyt
        {
            get;
            set;
        }

        public void OnFadeInStart(GmScene obj)
        {
            // The layouts are looked up again on every fade start, so later calls use whichever
            // layouts Main returns at that time.
            mainLyt = Main.GetLytMain();
            titleLyt = Main.getLytTitle();
            mainLyt.SetAndPlayAnimObjAll(m_moveIn, 1);
            titleLyt.SetAndPlayAnimObjAll(m_moveIn, 1);
            mainLyt.visible = true;
            titleLyt.visible = true;

            //SE
            DisplayUI = new GmObjSound("Click_002", "Audio/se_menu/Click_002", null, false, GmObjSound.SOUND_TYPE.SE, false);
            mainLyt.AddObject(DisplayUI);
            DisplayUI.Play(true);
        }

        public bool OnFadeIn(GmScene obj)
        {
            // Only the main layout is checked. The title layout's animation is assumed to end with
            // it, since both use the same listener.
            return mainLyt.IsStopAnimObjAll();
        }

        public void OnFadeOutStart(GmScene obj)
        {
            mainLyt = Main.GetLytMain();
            titleLyt = Main.getLytTitle();

            mainLyt.SetAndPlayAnimObjAll(m_moveOut, 1);
            titleLyt.SetAndPlayAnimObjAll(m_moveOut, 1);
            // Both layouts stay visible while they slide out, and they are hidden only once
            // OnFadeOut sees the animation stop.
            mainLyt.visible = true;
            titleLyt.visible = true;
        }

        public bool OnFadeOut(GmScene obj)
        {
            bool result = mainLyt.IsStopAnimObjAll();
            if (result)
            {
                // When the animation has stopped, both layouts are hidden and true ends the fade.
                // Until then, false keeps it polling.
                mainLyt.visible = false;
                titleLyt.visible = false;
                return true;
            }

            return false;
        }
    }
}
