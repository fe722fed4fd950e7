/*
 * Scene fade handler for menu screens. On fade-in, it plays a click sound and pops each sprite and
 * text child of the main layout open on the Y axis with staggered delays, while the title layout
 * slides in. Fade-out runs the reverse Y-scale animation and slides the title out. Completion is
 * judged only by the main layout's animations, and both layouts are hidden once fade-out ends.
 * Both start callbacks re-fetch the layouts from Main.
 */
using WelteNix;

namespace User
{
    public class MenuUIFadeListener : GmScene.FadeInOutListener
    {
        GmObjAnimDefault.PlayAnimData m_openImageAnim;
        GmObjAnimDefault.PlayAnimData m_closeImageAnim;
        GmObjAnimDefault.PlayAnimData m_openBtnAnim;
        GmObjAnimDefault.PlayAnimData m_closeBtnAnim;

        GmObjAnimDefault.MoveListener m_moveIn;
        GmObjAnimDefault.MoveListener m_moveOut;
        GmObjAnimDefault.ScaleUpAndAlphaListener m_scaleAndAlpha;

        //SE
        GmObjSound DisplayUI;

        public MenuUIFadeListener()
        {
            MyDebug.UNUSED_VARIABLE(m_scaleAndAlpha);
            // Unlike DefaultFadeListener, the in and out moves use different numbers.
            m_moveIn = new GmObjAnimDefault.MoveListener(0.25f, GmDefine.SCR_W * 1.1f, 0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN);
            m_moveOut = new GmObjAnimDefault.MoveListener(0.3f, GmDefine.SCR_W * 1.8f, 0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT);
            m_scaleAndAlpha = new GmObjAnimDefault.ScaleUpAndAlphaListener(0.2f, 1f, 1f, 1.25f, 1.25f);

            //ボタンアニメーション
            m_openBtnAnim = new GmObjAnimDefault.PlayAnimData();
            // This serves as a template: each child later gets a new PlayAnimData built from it,
            // so per-child latency is set on that new object, not on the template.
            m_openBtnAnim.addMotionData((int)GmObjAnimDefault.MotionTask.ANIM_PARAMETER.SCALE_Y,
                    new GmObjAnimDefault.MotionTask(0f, 5f, 0f, 1f, GmObjAnimDefault.MotionTask.MOVE_TYPE.SIN));
            m_openBtnAnim.totalFrame = 5f;

            //ボタンアニメーション
            m_closeBtnAnim = new GmObjAnimDefault.PlayAnimData();
            m_closeBtnAnim.addMotionData((int)GmObjAnimDefault.MotionTask.ANIM_PARAMETER.SCALE_Y,
                    new GmObjAnimDefault.MotionTask(0f, 5f, 1f, 0f, GmObjAnimDefault.MotionTask.MOVE_TYPE.SIN));
            m_closeBtnAnim.totalFrame = 5f;


            //OPEN
            m_openImageAnim = new GmObjAnimDefault.PlayAnimData();
            m_openImageAnim.addMotionData((int)GmObjAnimDefault.MotionTask.ANIM_PARAMETER.ALPHA,
                    new GmObjAnimDefault.MotionTask(0f, 5f, 0f, 255f, GmObjAnimDefault.MotionTask.MOVE_TYPE.SIN));
            m_openImageAnim.totalFrame = 5f;

            //CLOSE
            m_closeImageAnim = new GmObjAnimDefault.PlayAnimData();
            m_closeImageAnim.addMotionData((int)GmObjAnimDefault.MotionTask.ANIM_PARAMETER.ALPHA,
                    new GmObjAnimDefault.MotionTask(0f, 5f, 255f, 0f, GmObjAnimDefault.MotionTask.MOVE_TYPE.SIN));
            m_closeImageAnim.totalFrame = 5f;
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
            mainLyt = Main.GetLytMain();
            titleLyt = Main.getLytTitle();

            //SE
            DisplayUI = new GmObjSound("Click_002", "Audio/se_menu/Click_002", null, false, GmObjSound.SOUND_TYPE.SE, false);
            mainLyt.AddObject(DisplayUI);
            DisplayUI.Play(true);

            // Only sprites and texts are animated, and any other child is left as it is. Each gets
            // scaleY 0 so it starts collapsed, then receives its own open animation.
            mainLyt.ActionChildAll(0, delegate(GmObject objDraw)
            {
                GmObjSprite battn = objDraw as GmObjSprite;
                GmObjText buttn = objDraw as GmObjText;
                
                if (battn != null)
                {
                    GmObjAnimDefault.PlayAnimData openbtn = new GmObjAnimDefault.PlayAnimData(m_openBtnAnim);
                    battn.scaleY = 0f;
                    // The FIT_XY scale type is set only on sprites. Texts get no scale type
                    // change.
                    battn.scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
                    battn.animListener = openbtn;
                    battn.animPlay(1);
                    // The delay is twice the object's no, so objects with no 0, 1 and 3 start
                    // after 0, 2 and 6.
                    openbtn.latency = 2 * battn.no;
                
                }
                else if (buttn != null)
                {
                    GmObjAnimDefault.PlayAnimData openbtn = new GmObjAnimDefault.PlayAnimData(m_openBtnAnim);
                    buttn.scaleY = 0f;
                    buttn.animListener = openbtn;
                    buttn.animPlay(1);
                    openbtn.latency = 2 * buttn.no;
                }

            });
            // The title slides in with m_moveIn while the main layout's children scale open.
            mainLyt.visible = true;

            titleLyt.SetAndPlayAnimObjAll(m_moveIn, 1);
            titleLyt.visible = true;
        }

        public bool OnFadeIn(GmScene obj)
        {
            UnityEngine.Debug.Log("OnFadeIn");
            // オブジェクトが停止したかどうか調べる
            return mainLyt.IsStopAnimObjAll();
        }

        public void OnFadeOutStart(GmScene obj)
        {
            mainLyt = Main.GetLytMain();
            titleLyt = Main.getLytTitle();

            // This mirrors fade-in: scaleY is set to 1, and a close animation built from
            // m_closeBtnAnim uses the same 2 * no stagger.
            mainLyt.ActionChildAll(0, delegate(GmObject objDraw)
            {
                GmObjSprite battn = objDraw as GmObjSprite;
                GmObjText buttn = objDraw as GmObjText;

                if (battn != null)
                {
                    GmObjAnimDefault.PlayAnimData closebtn = new GmObjAnimDefault.PlayAnimData(m_closeBtnAnim);
                    battn.scaleY = 1f;
                    battn.animListener = closebtn;
                    battn.animPlay(1);
                    closebtn.latency = 2 * battn.no;

                }
                else if (buttn != null)
                {
                    GmObjAnimDefault.PlayAnimData closebtn = new GmObjAnimDefault.PlayAnimData(m_closeBtnAnim);
                    buttn.scaleY = 1f;
                    buttn.animListener = closebtn;
                    buttn.animPlay(1);
                    closebtn.latency = 2 * buttn.no;
                }
            });
            // The main layout stays visible so the closing animations can be seen.
            mainLyt.visible = true;

            titleLyt.SetAndPlayAnimObjAll(m_moveOut, 1);
            titleLyt.visible = true;
        }

        public bool OnFadeOut(GmScene obj)
        {
            // Both layouts are hidden only after the main layout's animations stop. Until then,
            // false keeps the fade polling.
            bool result = mainLyt.IsStopAnimObjAll();
            if (result)
            {
                mainLyt.visible = false;
                titleLyt.visible = false;
                return true;
            }

            return false;
        }
    }
}
