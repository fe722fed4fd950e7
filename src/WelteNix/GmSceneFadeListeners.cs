/*
 * Two fade listeners that GmScene calls once to start and then once per frame for fade-in and
 * fade-out until a call returns true. WhiteFadeListener fades a full-screen white sprite that it
 * adds to the base layout. NowLoadingFadeListener fades every drawable child of the
 * "SYS_NOWLOADING" layout, opening it via the scene manager when fade-out starts and closing it
 * when fade-in ends.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace WelteNix
{
    public class WhiteFadeListener : GmScene.FadeInOutListener
    {

        public WhiteFadeListener(float endTime)
        {
            // The sprite is created and added to the base layout at construction and stays there
            // until the listener is finalized.
            mSpr = new GmObjSprite("__SYS_FADE_WHITE__", "SystemGraphic/white", null, 0, GmObjDraw.LAYER.SYS_POPUP_SCROLL,
                                            255, 0.0f, 0.0f, GmDefine.SCR_W, GmDefine.SCR_H, GmObjDraw.ANCHOR.TOP_LEFT, 0, false, 0.0f, 0.0f, false, false);
            mEndTime = endTime;
            GmObjLayout baseLyt = GmMain.GetBaseLayout();
            baseLyt.AddObject(mSpr);
        }
        ~WhiteFadeListener()
        {
            mSpr.RemoveParentRelease();
            mSpr = null;
        }

        public void OnFadeInStart(GmScene obj)
        {
            mSpr.visible = true;
            mSpr.alpha = 0;
            mTimer = 0;
        }
        public bool OnFadeIn(GmScene obj)
        {
            Debug.Log("OnFadeIn");
            // Fade-in advances by a fixed 1/FPS per call. With endTime 0.5 and FPS 30 the first
            // call gives alpha 1 - 0.0333/0.5, about 0.93.
            mTimer += 1.0f / GmDefine.FPS;
            if (mTimer >= mEndTime)
            {
                mSpr.alpha = 0;
                mSpr.visible = false;
                return true;
            }
            mSpr.alpha = 1 - 1 * mTimer / mEndTime;
            return false;
        }
        public void OnFadeOutStart(GmScene obj)
        {
            mSpr.visible = true;
            mSpr.alpha = 1;
            mTimer = 0;
        }
        public bool OnFadeOut(GmScene obj)
        {
            Debug.Log("OnFadeOut");
            // Fade-out advances by real frame time, unlike fade-in, and ends with the sprite fully
            // opaque and visible.
            mTimer += Time.deltaTime;
            if (mTimer >= mEndTime)
            {
                mSpr.alpha = 1;
                mSpr.visible = true;
                return true;
            }

            mSpr.alpha = 1 * mTimer / mEndTime;
            return false;
        }

        private GmObjSprite mSpr;
        private float mEndTime;
        private float mTimer;
    }

    public class NowLoadingFadeListener : GmScene.FadeInOutListener
    {
        public NowLoadingFadeListener(float endTime)
        {
            mEndTime = endTime;
            mAlpha = 0;
        }
        ~NowLoadingFadeListener()
        {
        }
        public void OnFadeInStart(GmScene obj)
        {
            mTimer = 0;
        }
            
        public bool OnFadeIn(GmScene obj)
        {
            // Alpha runs from 1 down to 0 and is applied before the timer advances, so the first
            // call shows full opacity.
            mAlpha = 1 - 1 * mTimer / mEndTime;
            GmObjLayout mGmNcObjLayoutNowLoading = GmMain.GetBaseLayout().FindObject("SYS_NOWLOADING") as GmObjLayout;
            if (mGmNcObjLayoutNowLoading != null)
            {
                mGmNcObjLayoutNowLoading.ActionChildAll(-1, ActionAlpha);
            }
            mTimer += 1.0f / GmDefine.FPS;
            if (mTimer >= mEndTime)
            {
                // At the end alpha is set back to 1 and applied, so children are left opaque when
                // the layout is closed.
                mAlpha = 1;
                if (mGmNcObjLayoutNowLoading != null)
                {
                    mGmNcObjLayoutNowLoading.ActionChildAll(-1, ActionAlpha);
                }
                GmMain.GetSceneManager().NowLoadingClose();
                return true;
            }
            return false;
        }
        public void OnFadeOutStart(GmScene obj)
        {
            // The loading layout is opened here so that OnFadeOut can find it by name.
            GmMain.GetSceneManager().NowLoadingOpen();
            mAlpha = 0;
            mTimer = 0;
        }
        public bool OnFadeOut(GmScene obj)
        {
            mAlpha = 1 * mTimer / mEndTime;
            GmObjLayout mGmNcObjLayoutNowLoading = GmMain.GetBaseLayout().FindObject("SYS_NOWLOADING") as GmObjLayout;
            if (mGmNcObjLayoutNowLoading != null)
            {
                mGmNcObjLayoutNowLoading.ActionChildAll(-1, ActionAlpha);
            }
            mTimer += Time.deltaTime;
            if (mTimer >= mEndTime)
            {
                mAlpha = 1;
                if (mGmNcObjLayoutNowLoading != null)
                {
                    mGmNcObjLayoutNowLoading.ActionChildAll(-1, ActionAlpha);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only drawable objects take the alpha; other children are left unchanged.
        /// </summary>
        void ActionAlpha(GmObject obj)
        {
            if (obj is GmObjDraw)
            {
                GmObjDraw objDraw = obj as GmObjDraw;
                objDraw.alpha = mAlpha;
            }
        }

        private float mEndTime;
        private float mAlpha;
        private float mTimer;
    }
}
