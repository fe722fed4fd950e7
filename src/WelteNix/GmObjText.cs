/*
 * Wraps a Unity TextMesh object so that the engine's draw objects can place text on screen.
 * Construction either loads at once through Loadbase or, with isLoadClipping, defers loading until
 * OnUpdate finds the object near the visible area or delayLoadCounter is above 1. Loadbase
 * instantiates the shared Common/TextObject resource unless a bound scene object is used. It then
 * applies alignment, anchor, character size and layer, and pushes mText through SetText. Later
 * OnUpdate calls copy state from an attached GmObjDrawComponent and write position, scale,
 * rotation and color to the transform and material only when they differ from the draw_ copies;
 * they also toggle the renderer with resultVisible. A shadow object, when present, mirrors each
 * change.
 */
using UnityEngine;
using System;

namespace WelteNix
{
    public class GmObjText : GmObjDraw
    {
        /// <summary>
        /// Each color channel has a draw_ copy holding the value last written to the material;
        /// OnUpdate compares the two to skip repeated material writes.
        /// </summary>
        public float colorR { get; set; }
        public float draw_colorR { get; set; }
        public float colorG { get; set; }
        public float draw_colorG { get; set; }
        public float colorB { get; set; }
        public float draw_colorB { get; set; }

        /// <summary>
        /// Loadbase maps these to TextAlignment Center, Left and Right.
        /// </summary>
        public enum ALIGN
        {
            CENTER = 0x00,
            LEFT = 0x01,
            RIGHT = 0x02,
        };

        /// <summary>
        /// True once Loadbase has set up the TextMesh; SetText and GetText leave the mesh untouched
        /// until then.
        /// </summary>
        protected bool mIsLoad;
        /// <summary>
        /// True while loading is deferred and still pending; OnUpdate handles this case before any
        /// drawing.
        /// </summary>
        protected bool mIsLoadReady;
        protected bool mIsLoadClipping;
        protected string mText;
        protected UnityEngine.GameObject mPrefab;

        protected UnityEngine.GameObject mPrefabShadow;

        protected ALIGN mAlign;
        protected float mSize;
        /// <summary>
        /// When set and no prefab is given, Loadbase looks up an existing scene object by name
        /// instead of instantiating one.
        /// </summary>
        private bool mIsBindObject;
        private UnityEngine.Color mColorObj;
        /// <summary>
        /// Scratch vector reused for position and scale in OnUpdate; it is overwritten before each
        /// use.
        /// </summary>
        private UnityEngine.Vector3 mTempVec3;
        /// <summary>
        /// Camera for this object's layer, taken from GmMain.cameraObject when the layer is set or
        /// the object loads.
        /// </summary>
        private UnityEngine.Camera mCamera;
        private GmObjDrawComponent mDrawComponent;

        public GmObjText(
            string ID,
            string src,
            GmObjDraw.LAYER layer,
            int pri,
            float posX,
            float posY,
            float w,
            float h,
            float size,
            GmObjDraw.ANCHOR anchor,
            ALIGN align,
            bool visible = true,
            bool isLoadClipping = false,
            bool isBindObject = false)
            : base(ID, layer, pri, posX, posY, w, h, visible)
        {
            mIsBindObject = isBindObject;
            mText = GmDefine.TextReplace(src);
            mAnchor = anchor;
            mAlign = align;
            mSize = size;

            mColorObj = new UnityEngine.Color();
            mTempVec3 = new UnityEngine.Vector3(0,0,0);

            // Everything starts at 1 (white, opaque) with equal draw_ copies, so OnUpdate writes
            // no material color until a channel changes.
            colorR = draw_colorR = colorG = draw_colorG = colorB = draw_colorB = alpha = draw_alpha = 1.0f;

            mIsLoadClipping = isLoadClipping;

            // Immediate load, or a deferred one that OnUpdate completes later.
            if (!mIsLoadClipping)
            {
                Loadbase();
                mIsLoadReady = false;
            }
            else
            {
                mIsLoadReady = true;
            }
        }

        /// <summary>
        /// Binds to an existing GameObject: priority 1, position and size zero, visible,
        /// TEXTURE_OFFSET anchor, centered, size 16, loaded at once.
        /// </summary>
        public GmObjText(string ID, string src, GmObjDraw.LAYER layer, GameObject srcObject)
            : base(ID, layer, 1, 0, 0, 0, 0, true)
        {
            mPrefab = srcObject;
            mIsBindObject = true;
            mText = GmDefine.TextReplace(src);
            // The anchor setter calls setAnchor, and TEXTURE_OFFSET has no case there, so the
            // TextMesh keeps its own anchor.
            anchor = GmObjDraw.ANCHOR.TEXTURE_OFFSET;
            mAnchor = anchor;
            mAlign = GmObjText.ALIGN.CENTER;
            mSize = 16;

            mColorObj = new UnityEngine.Color();
            mTempVec3 = new UnityEngine.Vector3(0, 0, 0);

            colorR = draw_colorR = colorG = draw_colorG = colorB = draw_colorB = alpha = draw_alpha = 1.0f;

            mIsLoadClipping = false;

            // mIsLoadClipping was just set to false, so this always takes the load branch.
            if (!mIsLoadClipping)
            {
                Loadbase();
                mIsLoadReady = false;
            }
            else
            {
                mIsLoadReady = true;
            }
        }

        /// <summary>
        /// The Unity layer is the engine layer plus 8, so engine layer 2 becomes Unity layer 10;
        /// setting the layer also turns on that layer's camera through GmMain. It has no effect on
        /// Unity objects before a prefab exists.
        /// </summary>
        public override GmObjDraw.LAYER layer
        {
            set
            {
                mLayer = value;
                if (mPrefab != null)
                {
                    mPrefab.layer = (int)mLayer + 8;
                    if (mPrefabShadow != null)
                    {
                        mPrefabShadow.layer = (int)mLayer + 8;
                    }

                    GameObject obj = GmMain.cameraObject[(int)layer];
                    mCamera = obj != null ? obj.GetComponent<Camera>() : null;
                    if (mCamera != null && !mCamera.enabled)
                    {
                        GmMain.LayerCameraEnable(layer, true);
                    }
                }
            }
            get
            {
                return mLayer;
            }
        }

        /// <summary>
        /// Needs mPrefab to be set; after the component is removed, OnUpdate stops taking position,
        /// priority and color from it.
        /// </summary>
        public void RemoveDrawComponent()
        {
            GmObjDrawComponent component = mPrefab.GetComponent<GmObjDrawComponent>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component);
            }

        }
        /// <summary>
        /// Sets fields after construction; only the r, g and b of col are copied, and alpha is left
        /// alone.
        /// </summary>
        public void PostInit(int no, int groupID, Color col, float rot, bool touchEnable)
        {
            this.no = no;
            this.groupID = groupID;
            this.colorR = col.r;
            this.colorG = col.g;
            this.colorB = col.b;
            this.rot_z = rot;
            this.touchEnable = touchEnable;
        }

        /// <summary>
        /// Prototype text object shared by every instance; the first Loadbase call loads it and
        /// later calls reuse it.
        /// </summary>
        private static UnityEngine.GameObject gTextObject = null;
        private static Vector3 gDefaultPosition = new Vector3(-1, 0, 0);
        private static Vector3 gDefaultLocalPosition = new Vector3(0, 0, -1);
        private static Vector3 gDefaultScale = new Vector3(1, 1, 1);
        private static Quaternion gDefuleLocalRotation = new Quaternion(0, 0, 0, 0);

        protected void Loadbase()
        {
            if (mIsBindObject && mPrefab == null)
            {
                mPrefab = UnityEngine.GameObject.Find(name);
            }

            if (gTextObject == null)
            {
                gTextObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("Common/TextObject");
            }

            UnityEngine.GameObject t = gTextObject;
            // If the resource is missing, mIsLoad stays false, so OnUpdate returns early for this
            // object from then on.
            if (t == null)
            {
                UnityEngine.Debug.Log("TextObjectが読み込めませんでした。");
                return;
            }

            {
                UnityEngine.TextMesh tm;
                UnityEngine.TextMesh tm2=null;

                t.transform.localRotation = gDefuleLocalRotation;
                mPrefabShadow = null;

                // Instantiates only when no bound object was given or found by name.
                if (mPrefab == null)
                {
                    mPrefab = UnityEngine.Object.Instantiate(t, gDefaultPosition, t.transform.localRotation) as UnityEngine.GameObject;
                }
                tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;
                if (mPrefabShadow != null)
                {
                    tm2 = mPrefabShadow.GetComponent("TextMesh") as UnityEngine.TextMesh;
                }

                switch (mAlign)
                {
                    case ALIGN.CENTER:
          	            tm.alignment = UnityEngine.TextAlignment.Center;
                        break;
                    case ALIGN.LEFT:
          	            tm.alignment = UnityEngine.TextAlignment.Left;
                        break;
                    case ALIGN.RIGHT:
          	            tm.alignment = UnityEngine.TextAlignment.Right;
                        break;
                }

                if (tm2!=null)
                {
                    tm2.alignment = tm.alignment;
                }

                // The anchor stored earlier is applied now that mPrefab exists, because calls
                // before loading only recorded it.
                setAnchor(mAnchor);

                // A size of 0 means the default of 20; the value is divided by GmDefine.SCR_W, so
                // if SCR_W were 640, size 16 would give a characterSize of 0.025.
                if (mSize == 0)
                {
                    tm.characterSize = 20.0f / GmDefine.SCR_W;
                }
                else
                {
                    tm.characterSize = mSize / GmDefine.SCR_W;
                }
                if (tm2!=null)
                {
                    tm2.characterSize = tm.characterSize;
                }

                mPrefab.transform.localScale = gDefaultScale;
                // Parks the object at a fixed screen point of the main camera until the first
                // visible OnUpdate places it.
                mPrefab.transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(gDefaultLocalPosition);
                if (mPrefabShadow != null)
                {
                    mPrefabShadow.transform.localScale = mPrefab.transform.localScale;
                    mPrefabShadow.transform.position = mPrefab.transform.position;
                    mPrefabShadow.renderer.material.color = UnityEngine.Color.red;
                }

                mIsLoad = true;
                // Clearing isFirstDraw makes the next visible OnUpdate write position, scale and
                // rotation even if nothing changed.
                isFirstDraw = false;
                mPrefab.layer = (int)layer + 8;

                GameObject obj = GmMain.cameraObject[(int)layer];
                mCamera = obj != null ? obj.GetComponent<Camera>() : null;
                if (mCamera != null && !mCamera.enabled)
                {
                    mCamera.enabled = true;
                }
                // mText was stored earlier and can now reach the TextMesh, since mIsLoad is true.
                SetText(mText);
            }
        }

        /// <summary>
        /// Stores the size even before loading, so a later Loadbase uses it; the same zero-means-20
        /// rule applies.
        /// </summary>
        public void setCharacterSize(int size)
        {
            mSize = size;
            if (mPrefab == null) return;

                UnityEngine.TextMesh tm;
                UnityEngine.TextMesh tm2=null;
                tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;
                if (mPrefabShadow != null)
                {
                    tm2 = mPrefabShadow.GetComponent("TextMesh") as UnityEngine.TextMesh;
                }
                if (mSize == 0)
                {
                    tm.characterSize = 20.0f / GmDefine.SCR_W;
                }
                else
                {
                    tm.characterSize = mSize / GmDefine.SCR_W;
                }
                if (tm2!=null)
                {
                    tm2.characterSize = tm.characterSize;
                }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        /// <summary>
        /// Static, so it is shared by every text object. When it is above 1, the next pending
        /// object to update loads wherever it is and resets the counter to 0.
        /// </summary>
        public static int delayLoadCounter { get; set;}

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Own priority plus any priority offset from the draw component.
            int tmppri = pri;
            if (mPrefab != null)
            {
                mDrawComponent = mPrefab.GetComponent<GmObjDrawComponent>();
                // An attached GmObjDrawComponent overrides position, priority offset and color on
                // every frame.
                if (mDrawComponent != null)
                {
                    posX = mDrawComponent.PosX;
                    posY = mDrawComponent.PosY;
                    tmppri += mDrawComponent.Pri;
                    colorR = mDrawComponent.ColorR;
                    colorG = mDrawComponent.ColorG;
                    colorB = mDrawComponent.ColorB;
                    alpha = mDrawComponent.Alpha;
                }
            }

            if (mIsLoadReady)
            {
                // Position relative to the base layout, used only for the load window test.
                int tmpx = (int)resultPosX;
                int tmpy = (int)resultPosY;
                GmObjLayout layout = GmMain.GetBaseLayout();
                tmpx -= (int)layout.posX;
                tmpy -= (int)layout.posY;

                // The window spans x from -SCR_W up to 2*SCR_W and y from -SCR_H/4 up to
                // 5*SCR_H/4; with SCR_H 960, y runs from -240 to 1200.
                if ((resultVisible && (tmpx >= -GmDefine.SCR_W) && (tmpx < GmDefine.SCR_W + GmDefine.SCR_W) && 
                    (tmpy >= -GmDefine.SCR_H/4) && (tmpy < GmDefine.SCR_H+GmDefine.SCR_H/4 ))
                    || (delayLoadCounter > 1))
                {
                    delayLoadCounter = 0;
                    Loadbase();
                    mIsLoadReady = false;
                }
                // Returns whether or not it loaded, so drawing starts on a later frame.
                return;
            }

            if (mIsLoad == false) return;

            if (mPrefab == null) return;

            if (resultVisible)
            {
                
                Camera cameraObject = mCamera;
                if (cameraObject != null)
                {
                    // Keeps this layer's camera enabled while the text is visible.
                    if (!cameraObject.enabled)
                    {
                        cameraObject.enabled = true;
                    }
                }
                

                if (isFirstDraw==false || resultPosX != draw_resultPosX || resultPosY != draw_resultPosY || mResultPri != tmppri)
                {
                    mResultPri = tmppri;
                    draw_resultPosX = resultPosX;
                    draw_resultPosY = resultPosY;
              
                    float rateX = GmDefine.SCR_RATE_X;
                    float rateY = GmDefine.SCR_RATE_Y;
                    // Logical coordinates are scaled to the screen, and y is flipped because Unity
                    // screen space grows upward. z becomes the distance from the camera, so a
                    // higher tmppri puts the text nearer.
                    float calcx = (float)resultPosX * rateX;
                    float calcy = (float)resultPosY * rateY;

                    mTempVec3.x = calcx;
	                mTempVec3.y = UnityEngine.Screen.height - calcy;
	                mTempVec3.z = GmObjText.MAX_PRI - tmppri +1;

                    if (cameraObject != null)
                    {

                    }
                    else
                    {
                        // Falls back to the main camera when the layer has no camera.
                        cameraObject = UnityEngine.Camera.main;
                    }
                    mPrefab.transform.position = cameraObject.ScreenToWorldPoint(mTempVec3);
 
                    if (mPrefabShadow != null)
                    {
                        // The shadow sits 3 logical pixels right and 2 down from the text.
                        mTempVec3.x += 3 * rateX;
                        mTempVec3.y -= 2 * rateY;
                        mPrefabShadow.layer = (int)layer + 8;
                    mPrefabShadow.transform.position = cameraObject.ScreenToWorldPoint(mTempVec3);
                    }
                }

                // Scale is the resolved scale times the screen rate, with z fixed at 1.
                if (isFirstDraw==false || resultScaleX != draw_resultScaleX || resultScaleY != draw_resultScaleY)
                {
                    draw_resultScaleX = resultScaleX;
                    draw_resultScaleY = resultScaleY;

                    float rateX = GmDefine.SCR_RATE_X;
                    float rateY = GmDefine.SCR_RATE_Y;
                    mTempVec3.x = rateX * resultScaleX;
                    mTempVec3.y = rateY * resultScaleY;
                    mTempVec3.z = 1;

                    mPrefab.transform.localScale = mTempVec3;

                    if (mPrefabShadow != null)
                    {
                        mPrefabShadow.transform.localScale = mPrefab.transform.localScale;
                    }
                }
 
                // Euler angles in degrees, written only when a rotation value changes or on the
                // first draw.
                if (isFirstDraw == false || rot_x != draw_rot_x || rot_y != draw_rot_y || rot_z != draw_rot_z)
                {
                    draw_rot_x = rot_x;
                    draw_rot_y = rot_y;
                    draw_rot_z = rot_z;
                    mPrefab.transform.localRotation = Quaternion.Euler(new Vector3(rot_x, rot_y, rot_z));
                    if (mPrefabShadow != null)
                    {
                        mPrefabShadow.transform.localRotation = mPrefab.transform.localRotation;
                    }
                }

                

                // Unlike position, scale and rotation, color ignores isFirstDraw and is written
                // only on a change; material alpha is always set to 1.
                if (colorR != draw_colorR || colorG != draw_colorG || colorB != draw_colorB)
                {
                    draw_colorR = colorR;
                    draw_colorG = colorG;
                    draw_colorB = colorB;
                    draw_alpha = alpha;
   
                    mColorObj.r = colorR;
                    mColorObj.g = colorG;
                    mColorObj.b = colorB;
                    mColorObj.a = 1.0f;
                    mPrefab.renderer.material.color = mColorObj;

                }                

                // Re-enables the renderer and children when the object becomes visible again.
                if (mPrefab.renderer.enabled == false)
                {
                    bool flag = true;
                    mPrefab.renderer.enabled = flag;
                    mPrefab.SetActiveRecursively(flag);
                    if (mPrefabShadow != null)
                    {
                        mPrefabShadow.renderer.enabled = flag;
                        mPrefabShadow.SetActiveRecursively(flag);
                    }
                }

                if (isFirstDraw==false)
                {
                    isFirstDraw = true;
                }
            }
            else
            {
                // Hides the renderer and deactivates the hierarchy once, when resultVisible turns
                // false.
                if (mPrefab.renderer.enabled)
                {
                    mPrefab.renderer.enabled = false;
                    mPrefab.SetActiveRecursively(false);
                    if (mPrefabShadow!=null)
                    {
                        mPrefabShadow.renderer.enabled = false;
                        mPrefabShadow.SetActiveRecursively(false);
                    }
                }

            }
        }

        /// <summary>
        /// Destroys the prefab, including a bound scene object, and the shadow, clears both
        /// references, then runs base release.
        /// </summary>
        public override void OnRelease()
        {
            if (mPrefab != null)
            {
                UnityEngine.Object.Destroy(mPrefab);
            }
            mPrefab = null;
            if (mPrefabShadow != null)
            {
                UnityEngine.Object.Destroy(mPrefabShadow);
            }
            mPrefabShadow = null;

            base.OnRelease();
        }


        //---以下はtextMesh関連の関数------

        public virtual void SetText(string str)
        {
            // mText is stored even before loading so that Loadbase can apply it later;
            // GmDefine.TextReplace runs on each display.
            mText = str;

            if (mIsLoad == false) return;
            if (mPrefab == null) return;

            str = GmDefine.TextReplace(str);

            UnityEngine.TextMesh tm;

            tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;

            tm.text = str;

            if (mPrefabShadow != null)
            {
                tm = mPrefabShadow.GetComponent("TextMesh") as UnityEngine.TextMesh;
                tm.text = str;
            }
        }

        public virtual string GetText()
        {
            // Returns empty before loading, even when mText holds a value.
            if (mIsLoad == false) return string.Empty;
            if (mPrefab == null) return string.Empty;

            UnityEngine.TextMesh tm;

            tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;

            return tm.text;
        }

        public float GetTextWidth()
        {
            if (mPrefab == null)
            {
                return 0.0f;
            }

            UnityEngine.TextMesh tm;

            tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;

            // World-space bounds width scaled by SCR_W and a fixed factor; the height below uses
            // SCR_H and its own factor.
            return tm.renderer.bounds.size.x * GmDefine.SCR_W * 0.75f;
        }

        public float GetTextHeight()
        {
            if (mPrefab == null)
            {
                return 0.0f;
            }

            UnityEngine.TextMesh tm;

            tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;

            return tm.renderer.bounds.size.y * GmDefine.SCR_H * 0.5f;
        }

        /// <summary>
        /// Virtual so subclasses can report a different measure; here it is just the single mesh
        /// width.
        /// </summary>
        public virtual float GetLineMaxWidth()
        {
            return GetTextWidth();
        }
        public virtual float GetMaxHeight()
        {
            return GetTextHeight();
        }

        public override GmObjDraw.ANCHOR anchor
        {
            set
            {
                setAnchor(value);
            }
            get
            {
                return mAnchor;
            }
        }

        /// <summary>
        /// Only stores mAlign, which Loadbase applies; with update, the text is cleared and then
        /// resent through SetText.
        /// </summary>
        public void setAlign(ALIGN align, bool update)
        {
            mAlign = align;

            if (update)
            {
                string tmptext = mText;
                mText = string.Empty;
                SetText(tmptext);
            }
        }

        /// <summary>
        /// Always records the anchor, but changes the TextMesh only once mPrefab exists. ANCHOR
        /// values without a case, such as TEXTURE_OFFSET, leave the mesh anchor unchanged.
        /// </summary>
        protected void setAnchor(ANCHOR anchor)
        {
            mAnchor = anchor;

            if (mPrefab == null) return;
            UnityEngine.TextMesh tm;
            UnityEngine.TextMesh tm2=null;

            tm = mPrefab.GetComponent("TextMesh") as UnityEngine.TextMesh;
            if (mPrefabShadow != null)
            {
                tm2 = mPrefabShadow.GetComponent("TextMesh") as UnityEngine.TextMesh;
            }
            switch (mAnchor)
            {
                case GmObjText.ANCHOR.TOP_LEFT:
  	                tm.anchor = UnityEngine.TextAnchor.UpperLeft;
                    break;
                case GmObjText.ANCHOR.TOP_CENTER:
  	                tm.anchor = UnityEngine.TextAnchor.UpperCenter;
                    break;
                case GmObjText.ANCHOR.TOP_RIGHT:
  	                tm.anchor = UnityEngine.TextAnchor.UpperRight;
                    break;
                case GmObjText.ANCHOR.MIDDLE_LEFT:
  	                tm.anchor = UnityEngine.TextAnchor.MiddleLeft;
                    break;
                case GmObjText.ANCHOR.MIDDLE_CENTER:
  	                tm.anchor = UnityEngine.TextAnchor.MiddleCenter;
                    break;
                case GmObjText.ANCHOR.MIDDLE_RIGHT:
  	                tm.anchor = UnityEngine.TextAnchor.MiddleRight;
                    break;
                case GmObjText.ANCHOR.BOTTOM_LEFT:
  	                tm.anchor = UnityEngine.TextAnchor.LowerLeft;
                    break;
                case GmObjText.ANCHOR.BOTTOM_CENTER:
  	                tm.anchor = UnityEngine.TextAnchor.LowerCenter;
                    break;
                case GmObjText.ANCHOR.BOTTOM_RIGHT:
  	                tm.anchor = UnityEngine.TextAnchor.LowerRight;
                    break;
            }
            if (tm2 != null)
            {
                tm2.anchor = tm.anchor;
            }


        }

    }
}
