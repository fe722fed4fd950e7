/*
 * Reveals a rich text's elements one at a time over time, as a talk effect. TalkStart hides every
 * element of mTextList, or shows them all at once when mTalkSpeed is zero or negative. OnUpdate
 * then adds frame time and makes the first N elements visible, where N is elapsed time divided by
 * mTalkSpeed. TalkEnd, or a tap when isDefaultAction is set, shows everything at once.
 * mIsTalkStart is the shared state: it is true while revealing, and IsTalkEnd reports its
 * negation.
 */
using System;
using WelteNix;

namespace WelteNix
{
    public class GmObjTalkText : GmObjRichText
    {
        public bool isDefaultAction{get;set;}
        protected bool mIsTalkStart;
        protected int mTalkCount;
        protected float mTalkSpeed;
        /// <summary>
        /// Seconds since TalkStart; dividing it by mTalkSpeed (seconds per element) gives how many
        /// elements are shown.
        /// </summary>
        protected float mTalkTime;

        public GmObjTalkText(
            string ID,
            string src,
            GmObjDraw.LAYER layer,
            int pri,
            float posX,
            float posY,
            float w,
            float h,
            float size,
            int maxline,
            int maxTextLength,
            GmObjDraw.ANCHOR anchor,
            GmObjText.ALIGN align,
            bool visible,
            bool isLoadClipping,
            float talkSpeed,
            bool talkStart,
            bool isDefaultAction
            )
            : base(ID, src, layer, pri, posX, posY, w, h, size, maxline, maxTextLength, anchor, align, visible, isLoadClipping)
        {
            mTalkCount = 0;
            mTalkSpeed = talkSpeed;
            mTalkTime = 0;
            mIsTalkStart = talkStart;
            // Starting here hides the elements at construction, so the base constructor must
            // already have filled mTextList.
            if (mIsTalkStart)
            {
                TalkStart();
            }
            this.isDefaultAction = isDefaultAction;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!mIsTalkStart) return;

            // A speed of zero or less cannot divide time into steps, so the reveal just stops.
            if (mTalkSpeed <= 0)
            {
                mIsTalkStart = false;
                return;
            }

            mTalkTime += UnityEngine.Time.deltaTime;
            // Example: mTalkSpeed 0.1 and mTalkTime 0.35 give tmpCount 3, so elements 0 to 2
            // become visible.
            int tmpCount = (int)(mTalkTime / mTalkSpeed);
            if (tmpCount != mTalkCount)
            {
                mTalkCount = tmpCount;
                // The clamp keeps the loop inside the list once time runs past the last element.
                if (mTalkCount > mTextList.Count) mTalkCount = mTextList.Count;

                for (int i = 0; i < mTalkCount; i++)
                {
                    GmObjText p = mTextList[i] as GmObjText;
                    p.visible = true;
                }
                // Reaching the full count ends the reveal, so later frames return early at the
                // mIsTalkStart check.
                if (mTalkCount >= mTextList.Count)
                {
                    UnityEngine.Debug.Log("TalkEnd");
                    mIsTalkStart = false;
                }                
            }
        }

        public override void OnTap(float x, float y, GmObjDraw touchObj)
        {
            base.OnTap(x, y, touchObj);

            // When Clipping(x, y) returns true, only the base tap handling runs.
            if (Clipping(x,y)) return;

            if (isDefaultAction)
            {
                TalkEnd();
                UnityEngine.Debug.Log("isDefaultAction TalkEnd");
            }
        }

        public void TalkStart()
        {
            UnityEngine.Debug.Log("TalkStart");
            mTalkTime = 0;
            mIsTalkStart = true;
            bool flag=false;
            // A non-positive speed makes every element visible at once and leaves the reveal not
            // started.
            if (mTalkSpeed <= 0)
            {
                flag = true;
            }
            for (int i = 0; i < mTextList.Count; i++)
            {
                GmObjText p = mTextList[i] as GmObjText;
                p.visible = flag;
            }

            mIsTalkStart = !flag;
        }
        public void TalkEnd()
        {
            // Does nothing once the reveal has already finished.
            if (!mIsTalkStart)return;
            UnityEngine.Debug.Log("TalkEnd");
            for (int i = 0; i < mTextList.Count; i++)
            {
                GmObjText p = mTextList[i] as GmObjText;
                p.visible = true;
            }
            mIsTalkStart = false;
        }

        public bool IsTalkEnd()
        {
            return !mIsTalkStart;
        }
    }
}
