/*
 * Loads a GameObject from Resources by a path given at construction and instantiates one copy of
 * it. On each OnUpdate while visible, it maps the object's layout position, priority, scale and
 * colour onto that copy through the layer's camera, or the main camera if that camera is missing
 * or disabled. Each value is compared with its draw_ copy, so the transform and material are
 * written only when a value has changed or on the first draw after loading. Hiding switches the
 * copy off, and OnRelease destroys it. The text helpers read the text and size of a TextMesh if
 * the prefab carries one.
 */
using UnityEngine;

namespace WelteNix
{
    /// <summary>
    /// Draws a prefab loaded from Resources by path, placed and scaled like GmObjText.
    /// </summary>
    public class GmObjPref : GmObjDraw
    {
        public enum ALIGN
        {
            CENTER = 0x00,
            LEFT = 0x01,
            RIGHT = 0x02,
        };


        /// <summary>
        /// Resources path read by Loadbase; it is set only in the constructor.
        /// </summary>
        private string mFilePath;
        protected bool mIsLoad;
        protected bool mIsLoadReady;
        protected bool mIsLoadClipping;
        protected UnityEngine.GameObject mPrefab;
        private UnityEngine.Color mColorObj;
        /// <summary>
        /// Scratch vector that holds a screen position and then a scale within one OnUpdate, so
        /// each step rewrites all three components before using it.
        /// </summary>
        private UnityEngine.Vector3 mTempVec3;
        
        /// <summary>
        /// Every instance has the same ID and sits on the SYS_FRONT layer at priority 0.
        /// </summary>
        public GmObjPref(string filepath)
            : base("GmObjPref", GmObjDraw.LAYER.SYS_FRONT, 0, 0, 0, 0, 0, true)
        {
            mFilePath = filepath;
            mAnchor = anchor;

            mColorObj = new UnityEngine.Color();
            mTempVec3 = new UnityEngine.Vector3(0,0,0);

            // Drawn colours start equal to the target colours, so nothing reaches the material
            // until a value moves away from 1.
            colorR = draw_colorR = colorG = draw_colorG = colorB = draw_colorB = alpha = draw_alpha = 1.0f;

            // Load clipping is always off here, so the prefab is loaded in the constructor.
            mIsLoadClipping = false;

            if (!mIsLoadClipping)
            {
                Loadbase();
                // Cleared after the load so OnUpdate skips its load-area test and goes straight to
                // drawing.
                mIsLoadReady = false;
            }
            else
            {
                mIsLoadReady = true;
            }
        }

        public UnityEngine.GameObject prefab
        {
            get
            {
                return mPrefab;
            }
        }

        public float colorR { get; set; }
        public float draw_colorR { get; set; }
        public float colorG { get; set; }
        public float draw_colorG { get; set; }
        public float colorB { get; set; }
        public float draw_colorB { get; set; }

        public override GmObjDraw.LAYER layer
        {
            set
            {
                mLayer = value;
                if (mPrefab != null)
                {
                    // The Unity layer is the draw layer plus 8; before loading, only mLayer is
                    // stored and Loadbase applies it later.
                    mPrefab.layer = (int)mLayer + 8;
                }
            }
            get
            {
                return mLayer;
            }
        }

        protected void Loadbase()
        {
            // Loaded by path on every call, with no shared cache like the one GmObjText uses.
            UnityEngine.GameObject t = (UnityEngine.GameObject)UnityEngine.Resources.Load(mFilePath);
            // On a failed load, mPrefab stays null and mIsLoad stays false, so OnUpdate returns
            // early every frame and the text getters return empty or 0.
            if (t == null)
            {
                UnityEngine.Debug.Log("Prefabが読み込めませんでした。");
                return;
            }

            {
                // This writes the rotation onto the loaded resource itself, not only onto the new
                // instance.
                t.transform.localRotation = new Quaternion(0, 0, 0, 0);

                // The copy is created at (-1, 0, 0) with the template's now-zeroed rotation, and
                // its scale is then reset to 1.
                mPrefab = UnityEngine.Object.Instantiate(t, new Vector3(-1, 0, 0), t.transform.localRotation) as UnityEngine.GameObject;
                mPrefab.transform.localScale = new Vector3(1, 1, 1);
                UnityEngine.Vector3 pos = new Vector3(0,0, -1);
                // Screen point (0, 0) at depth -1, taken through the main camera, parks the copy
                // until OnUpdate places it.
                mPrefab.transform.position = Camera.main.ScreenToWorldPoint(pos);

                mIsLoad = true;
                // Clearing isFirstDraw makes the next visible update set position, scale and
                // rotation in full.
                isFirstDraw = false;
                mPrefab.layer = (int)layer + 8;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (mIsLoadReady)
            {
                // The position is measured from the base layout's origin before the load-area
                // test.
                int tmpx = (int)resultPosX;
                int tmpy = (int)resultPosY;
                GmObjLayout layout = GmMain.GetBaseLayout();
                tmpx -= (int)layout.posX;
                tmpy -= (int)layout.posY;

                // The load area is a quarter screen past each edge, narrower horizontally than for
                // GmObjText, and there is no forced delayed load.
                if (resultVisible && (tmpx >= -GmDefine.SCR_W/4) && (tmpx < GmDefine.SCR_W + GmDefine.SCR_W/4) && 
                    (tmpy >= -GmDefine.SCR_H/4) && (tmpy < GmDefine.SCR_H+GmDefine.SCR_H/4 ))
                {
                    Loadbase();
                    mIsLoadReady = false;
                }
                return;
            }

            if (mIsLoad == false) return;

            if (mPrefab == null) return;

            if (resultVisible)
            {
                // Position is recomputed only when it or the priority has changed, or on the first
                // draw after a load; mResultPri keeps the last priority used.
                if (isFirstDraw==false || resultPosX != draw_resultPosX || resultPosY != draw_resultPosY || mResultPri != pri)
                {
                    mResultPri = pri;
                    draw_resultPosX = resultPosX;
                    draw_resultPosY = resultPosY;

                    float rateX = GmDefine.SCR_RATE_X;
                    float rateY = GmDefine.SCR_RATE_Y;
                    float calcx = (float)resultPosX * rateX;
                    float calcy = (float)resultPosY * rateY;

                    mTempVec3.x = calcx;
	                // Layout y grows downward but screen y grows upward, so y is flipped against
	                // Screen.height.
	                mTempVec3.y = Screen.height - calcy;
	                // Distance from the camera comes from priority: pri equal to MAX_PRI gives 1
	                // and pri 0 gives MAX_PRI + 1, so a higher priority sits nearer.
	                mTempVec3.z = MAX_PRI - pri +1;

                    // The layer's enum value indexes GmMain.cameraObject to pick that layer's
                    // camera.
                    GameObject obj = GmMain.cameraObject[(int)layer];
                    Camera cameraObject;

                    cameraObject = obj != null ? obj.GetComponent<Camera>() : null;
                    // A layer camera that is missing or disabled falls back to the main camera; it
                    // is never switched on here.
                    if (cameraObject != null && cameraObject.enabled)
                    {

                    }
                    else
                    {
                        cameraObject = UnityEngine.Camera.main;
                    }
                    mPrefab.transform.position = cameraObject.ScreenToWorldPoint(mTempVec3);
                }

                if (isFirstDraw == false || resultScaleX != draw_resultScaleX || resultScaleY != draw_resultScaleY)
                {
                    draw_resultScaleX = resultScaleX;
                    draw_resultScaleY = resultScaleY;

                    float rateX = GmDefine.SCR_RATE_X;
                    float rateY = GmDefine.SCR_RATE_Y;
                    // Scale is the layout scale times the screen rate on each axis, with z fixed
                    // at 1.
                    mTempVec3.x = rateX * resultScaleX;
                    mTempVec3.y = rateY * resultScaleY;
                    mTempVec3.z = 1;

                    mPrefab.transform.localScale = mTempVec3;
                }
 
                if (isFirstDraw == false)
                {
                    // Rotation is applied only on the first draw after loading; later rot changes
                    // are not picked up.
                    mPrefab.transform.localRotation = Quaternion.Euler(new Vector3(rot_x, rot_y, rot_z));
                }

                // A change in any of RGB or alpha rewrites the whole material colour.
                if (colorR != draw_colorR || colorG != draw_colorG || colorB != draw_colorB || alpha != draw_alpha)
                {
                    draw_colorR = colorR;
                    draw_colorG = colorG;
                    draw_colorB = colorB;
                    draw_alpha = alpha;
   
                    mColorObj.r = colorR;
                    mColorObj.g = colorG;
                    mColorObj.b = colorB;
                    // Unlike GmObjText, alpha reaches the material.
                    mColorObj.a = alpha;
                    // Reading renderer.material gives this copy its own material instance, so
                    // other objects that use the asset keep their colour.
                    mPrefab.renderer.material.color = mColorObj;

                }                

                // Showing switches the renderer back on and reactivates the whole hierarchy; it
                // runs only when the renderer was off, so steady visible frames skip it.
                if (mPrefab.renderer.enabled == false)
                {
                    bool flag = true;
                    mPrefab.renderer.enabled = flag;
                    mPrefab.SetActiveRecursively(flag);
                }

                if (isFirstDraw==false)
                {
                    // Set at the end of the visible pass, so the first-draw steps run once per
                    // load.
                    isFirstDraw = true;
                }
            }
            else
            {
                // Hiding happens once; later hidden frames find the renderer already off and do
                // nothing.
                if (mPrefab.renderer.enabled)
                {
                    mPrefab.renderer.enabled = false;
                    mPrefab.SetActiveRecursively(false);
                }

            }
        }

        public override void OnRelease()
        {
            if (mPrefab != null)
            {
                // The copy is destroyed before the base release; with mPrefab null afterwards,
                // prefab returns null and the size getters return 0.
                UnityEngine.Object.Destroy(mPrefab);
            }
            mPrefab = null;

            base.OnRelease();
        }

        //---以下はtextMesh関連の関数------

        public virtual string GetText()
        {
            if (mIsLoad == false) return string.Empty;
            if (mPrefab == null) return string.Empty;

            UnityEngine.TextMesh tm;

            // The text comes from a TextMesh on the copy, looked up by its type name.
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

            // World width is converted back to layout units through SCR_W and a fixed 0.75; for
            // example, a width of 0.5 with SCR_W of 640 gives 240.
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

            // Height is converted the same way, through SCR_H and a fixed 0.5.
            return tm.renderer.bounds.size.y * GmDefine.SCR_H * 0.5f;
        }

        public virtual float GetLineMaxWidth()
        {
            // This is the width of the whole TextMesh bounds, not of a single line.
            return GetTextWidth();
        }
        public virtual float GetMaxHeight()
        {
            return GetTextHeight();
        }
        public override GmObjDraw.ANCHOR anchor
        {
            get
            {
                return mAnchor;
            }
        }

    }
}
