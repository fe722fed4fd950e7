/*
 * Defines a 2D display node in the GmObject tree. Each update it turns its local position, offset
 * and scale into screen results by combining them with the nearest GmObjDraw parent's results.
 * Visibility is inherited the same way, and a child is hidden when its parent has child clipping
 * on and the two rectangles do not overlap. Touch calls travel from a node down to its GmObjDraw
 * children, and began, tap and long touch stop at any node whose anchored rectangle does not
 * contain the point. Animation is driven by an AnimListener: animPlay starts it, and OnUpdate
 * counts down any delay, polls the listener, and restarts or stops by loop count. Hit tests and
 * clipping all use the unscaled original size shifted by the anchor offset.
 */
using UnityEngine;

namespace WelteNix
{
    /**
     * 描画物体のベースクラス
     */
    public class GmObjDraw : GmObject {
        /// <summary>
        /// Loop number meaning repeat forever: OnUpdate restarts the animation after every pass
        /// while animLoopNum equals this.
        /// </summary>
        public const int ANIM_LOOP_INFINITY = 0;

        protected LAYER mLayer;
        /// <summary>
        /// Anchor read by GetClippingOffsetX/Y, and so by every hit test and clip; the constructor
        /// starts it at TOP_LEFT, and the anchor auto-property is stored separately.
        /// </summary>
        protected ANCHOR mAnchor;
        public bool mTouchEnable;
        /// <summary>
        /// Frames left before touchEnable can report true; the touchEnable setter sets it to 1 on a
        /// false-to-true change, and each OnUpdate lowers it by one.
        /// </summary>
        public int mTouchEnableDelay;

        /**
         * アニメのリスナー
         */
        public interface AnimListener 
        {
            /// <summary>
            /// Called by animPlay and again by OnUpdate each time a looping pass restarts.
            /// </summary>
            void OnStart(GmObjDraw thisObj);
            /// <summary>
            /// Polled on every OnUpdate while playing and past the delay; returning true ends the
            /// current pass and triggers the loop-count check.
            /// </summary>
            bool OnUpdate(GmObjDraw thisObj);
            /// <summary>
            /// Called once when the last pass ends, just before animState becomes STOP.
            /// </summary>
            void OnStop(GmObjDraw thisObj);
        }

        /**
         * 描画レイヤ
         */
        public enum LAYER {
            BACK = 0,

            SYS_BACK,		// 最背面(LOAD)
            SYS_BACK_01,		// システム用背面

            USER_00,		// 通常描画1
            USER_01,		// 通常描画2
            USER_02,		// 通常描画3
            USER_03,		// 通常描画4
            USER_04,		// 通常描画5
            USER_05,		// 通常描画6
            USER_06,		// 通常描画7
            USER_07,		// 通常描画8

            USER_POPUP,	// ポップアップ
            USER_POPUP_SCROLL,	// スクロールポップアップ
            SYS_FRONT,		// システム用前面
            FRONT,		// 最前面

            SYS_NOWLOADING,	// 通信中
            SYS_POPUP,		// ポップアップ
            SYS_POPUP_SCROLL,	// スクロールポップアップ

            SYS_MAX
        };

        /**
         * アニメ中の状況
         */
        public enum ANIM_STATE {
            STOP,
            PLAY,
            PAUSE,
        };

        /**
         * アンカーポイント
         */
        public enum ANCHOR {
            TOP_LEFT,
            TOP_CENTER,
            TOP_RIGHT,
            MIDDLE_LEFT,
            MIDDLE_CENTER,
            MIDDLE_RIGHT,
            BOTTOM_LEFT,
            BOTTOM_CENTER,
            BOTTOM_RIGHT,
            TEXTURE_OFFSET,
        };

        #region オブジェクトの情報
        /**
         * 描画レイヤ
         */
        virtual public LAYER layer { get; set; }

        /**
         * 表示フラグ
         */
        public bool visible { get; set; }

        /**
         * 表示フラグ(親子関係のある結果を反映したフラグ)
         */
        public bool resultVisible { get; set; }

        /**
         * 描画フラグ
         */
        public bool isFirstDraw { get; set; }

        /**
         * X座標
         */
        public float posX { get; set; }

        /**
         * Y座標
         */
        public float posY { get; set; }

        /**
         * 後述処理補正位置X
         */
        public float offsetPosX { get; set; }

        /**
         * 後述処理補正位置Y
         */
        public float offsetPosY { get; set; }

        /**
         * 最終座標X
         */
        public float resultPosX { get; set; }
        public float draw_resultPosX { get; set; }

        /**
         * 最終座標Y
         */
        public float resultPosY { get; set; }
        public float draw_resultPosY { get; set; }

        /**
         * 横幅
         */
        public float sizeWidth { get; set; }
        public float draw_sizeWidth { get; set; }

        /**
         * 高さ
         */
        public float sizeHeight { get; set; }
        public float draw_sizeHeight { get; set; }

        /**
         * 横幅_Original
         */
        public float sizeOrgWidth { get; set; }

        /**
         * 高さ_Original
         */
        public float sizeOrgHeight { get; set; }

        /**
         * 横倍率
         */
        public float scaleX { get; set; }

        /**
         * 縦倍率
         */
        public float scaleY { get; set; }

        /**
         * 横倍率
         */
        public float resultScaleX { get; set; }
        public float draw_resultScaleX { get; set; }

        /**
         * 縦倍率
         */
        public float resultScaleY { get; set; }
        public float draw_resultScaleY { get; set; }

        /**
         * X軸回転角度
         */
        public float rot_x { get; set; }

        /**
         * Y軸回転角度
         */
        public float rot_y { get; set; }

        /**
         * Z軸回転角度
         */
        public float rot_z { get; set; }
        public float draw_rot_x { get; set; }
        public float draw_rot_y { get; set; }
        public float draw_rot_z { get; set; }

        /**
         * 透明度
         */
        public float alpha { get; set; }
        public float draw_alpha { get; set; }

        /**
         * アンカーポイント
         */
        virtual public ANCHOR anchor { get; set; }
		#endregion
		#region タッチイベント処理
        /**
         * リスナー
         */
        public GmInputManager.TouchListener touchListener { get; set; }

        /**
         * リスナーの参照
         */
        public bool touchEnable {
            // Reports false during the one-frame delay; otherwise the stored flag, visible and the
            // inherited enable flag must all be true.
            get {
                if (mTouchEnableDelay > 0) {
                    return (false);
                }
                return ((mTouchEnable) && visible && enable);
            }
            set {
                // Only a false-to-true change starts the delay, so setting true on an already
                // enabled object keeps it touchable at once, and setting false takes effect
                // immediately.
                if ((mTouchEnable == false) && (value)) {
                    mTouchEnableDelay = 1;			// 1フレーム後にはタッチ可能にしておく
                }
                mTouchEnable = value;
            }
        }

        /**
         * リスナーの参照
         */
        public void TouchEnableForce(bool enable)
        {
            // Sets the flag without starting the one-frame delay, but a delay that is already
            // pending still blocks touches until OnUpdate clears it.
            mTouchEnable = enable;
        }
        #endregion

        #region アニメ情報
        /**
         * アニメのリスナー
         */
        public AnimListener animListener { get; set; }

        /**
         * アニメ中の状況
         */
        public ANIM_STATE animState { get; set; }

        /**
         * ループ回数
         */
        public int animLoopNum { get; set; }

        /**
         * 再生済みループ回数
         */
        public int animLoopCount { get; set; }

        /**
         * 現在の再生時間
         */
        public float animCurTime { get; set; }

        /**
         * アニメ有効フラグ
         */
        public bool animEnable { get; set; }

        /**
         * 再生開始までの遅延時間
         */
        public float animDelay { get; set; }
        #endregion

        #region クリッピング判定用定数
        public bool isChildDrawClipping { get; set; }
        #endregion

		/// <summary>
		/// Size is stored as both current and original size, scales start at 1, and animation
		/// starts stopped with no listener; offsets, alpha and the draw_ values keep their default
		/// of 0.
		/// </summary>
		public GmObjDraw( string _name, LAYER _layer, int _pri, float _posX, float _posY, float _width,float _height, bool _visible) : base(_name, _pri, true)
		{
			this.layer = (_layer);
			this.visible = (_visible);
			
			this.posX = (_posX);
			this.posY = (_posY);
			
            rot_x = 0;
            rot_y = 0;
            rot_z = 0;

            resultPosX = resultPosY = 0;
			sizeOrgWidth = sizeWidth = _width;
			sizeOrgHeight = sizeHeight = _height;
			scaleX = scaleY = 1;
			resultScaleX = resultScaleY = 1;
            
            animListener = null;
            touchListener = null;
            animState = ANIM_STATE.STOP;

            animEnable = true;
            // Goes through the setter while the field is still false, so a new object ignores
            // touches until its first OnUpdate clears the delay.
            touchEnable = true;

            mAnchor = ANCHOR.TOP_LEFT;
            isChildDrawClipping = true;

            animLoopCount = 0;
            animDelay = 0;
        }
		
		/**
         * 座標オフセット設定
         */
		public void setOffsetPosition(float x, float y)
		{
			offsetPosX = (x);
			offsetPosY = (y);
		}
		#region OPERATIONS:作成/破棄/更新/描画/TOUCH等
		~GmObjDraw()
		{

		}

        /**
         * 初期化
         */
        override public void OnInit()
        {
            base.OnInit();
        }

        /**
         * フェードイン開始
         */
        virtual public void OnFadeIn()
        {
        }
		
		/**
         * 更新
         */
		override public void OnUpdate()
		{
			// Animation advances only while enabled, with a listener, and in PLAY; in PAUSE or
			// STOP neither the delay nor the pass moves.
			if ( animEnable && animListener !=null ) {
				if (animState == ANIM_STATE.PLAY) {
					// Delay is counted down in seconds of Time.deltaTime and clamped at zero; the
					// listener is not polled on the frame the delay runs out, only from the next
					// one.
					if (animDelay > 0) {
						animDelay -= Time.deltaTime;
						if (0 > animDelay) {
							animDelay = 0;
						}
					}
					else {
						bool bStop = animListener.OnUpdate(this);
						if (bStop) {
							animLoopCount++;
							// Example: animPlay(2) sets the count to 0; the first finished pass
							// makes it 1, which is below 2, so it restarts; the second makes it 2
							// and stops. A loop number of 0 never stops, and a negative one stops
							// after one pass.
							if (animLoopNum == ANIM_LOOP_INFINITY || animLoopCount < animLoopNum) {
								this.animState = ANIM_STATE.PLAY;
								this.animCurTime = 0.0f;

								// animCurTime is reset here and in animPlay, but this class never
								// advances it.
								animListener.OnStart(this);
							} else {
								// OnStop runs while animState is still PLAY, so a listener that
								// checks the state there still sees it playing.
								animListener.OnStop(this);
								this.animState = ANIM_STATE.STOP;
							}
						}
					}
				}
			}
			// Counted down after the animation step, so a delay of 1 set earlier lets touchEnable
			// report true from the end of this update onward.
			if (mTouchEnableDelay > 0) {
				mTouchEnableDelay --;
			}

			int pos_x = 0;
			int pos_y = 0;
			float scale_x = 1.0f;
			float scale_y = 1.0f;

			// Only a GmObjDraw parent contributes position, scale, visibility and clipping; with
			// any other parent, or none, the object sits at its own posX/posY with a parent scale
			// of 1.
			GmObjDraw objdraw = parent as GmObjDraw;
			resultVisible = visible;
			if (objdraw != null) {
				// 親が非表示
				if ((objdraw.resultVisible == false) && (resultVisible == true)) {
					// A hidden parent hides the child whatever its own visible flag says; a
					// visible parent leaves the child's flag as it is.
					resultVisible = false;
				}
			}
			if (objdraw != null) {
				GmObjDraw parentobj = parent as GmObjDraw;
				if (parentobj != null) {
					pos_x = (int)parentobj.resultPosX;
					pos_y = (int)parentobj.resultPosY;
					scale_x = parentobj.resultScaleX;
					scale_y = parentobj.resultScaleY;
				}
			}

            // Local position plus offset is scaled by the parent's cumulative scale, not this
            // object's own, then truncated and added to the parent's truncated result. Example:
            // parent result (100.7, 50), parent scale 2, posX 10, offsetPosX 0.5 gives 100 +
            // (int)21 = 121.
            pos_x = pos_x + (int)((posX + this.offsetPosX) * scale_x);
            pos_y = pos_y + (int)((posY + this.offsetPosY) * scale_y);

			resultPosX = pos_x;
			resultPosY = pos_y;
			// Cumulative scale handed on to children; this object's own scaleX changes its
			// descendants' positions and its resultScale, but not its own resultPos.
			resultScaleX = scale_x * scaleX;
			resultScaleY = scale_y * scaleY;

			if (objdraw != null) {
				// クリップ(非表示)
				if (resultVisible && objdraw.isChildDrawClipping && objdraw.ClippingObj(this)) {
					// Hidden when the parent clips children and the two anchored original-size
					// rectangles do not overlap at all; a partial overlap keeps the child visible.
					resultVisible = false;
				}
			}

			// Runs after the result values are set, so the base update sees this frame's results.
			base.OnUpdate();
		}
		
		/**
         * フェードアウト開始
         */
		virtual public void OnFadeOut()
		{}
		
		/**
         * 廃棄
         */
        override public void OnRelease()
        {
            // Listeners are cleared before the base release, so this object's own update and touch
            // paths stop calling them.
            touchListener = null;
            animListener = null;

            base.OnRelease();
        }

        /**
         * 描画
         */
        virtual public void OnGUI()
        {
            // Draws nothing itself; it forwards depth first to GmObjDraw children in list order
            // and skips other GmObject types along with their subtrees.
            for (int i = 0; i < mObjectArray.Count; i++) 
            {
			    GmObjDraw objdraw = mObjectArray[i] as GmObjDraw;
			    if (objdraw != null) 
                {
				    objdraw.OnGUI();
			    }
		    }
        }
		#endregion

        #region クリップ処理
        /**
         * アンカーポイントのオフセット値を計算(Clipping X)
         */
        virtual public float GetClippingOffsetX()
        {
            // Offsets come from the unscaled original width: left anchors give 0, centre anchors
            // minus half, right anchors minus the full width. Example: width 200 with TOP_CENTER
            // gives -100, so the rectangle spans resultPosX-100 to resultPosX+100.
            float offsetX = 0.0f;
            switch (mAnchor)
            {
                case ANCHOR.TOP_LEFT:       offsetX = 0.0f; break;
                case ANCHOR.TOP_CENTER:     offsetX = -sizeOrgWidth * 0.5f; break;
                case ANCHOR.TOP_RIGHT:      offsetX = -sizeOrgWidth; break;
                case ANCHOR.MIDDLE_LEFT:    offsetX = 0.0f; break;
                case ANCHOR.MIDDLE_CENTER:  offsetX = -sizeOrgWidth * 0.5f; break;
                // TEXTURE_OFFSET is centred on both axes, the same as MIDDLE_CENTER.
                case ANCHOR.TEXTURE_OFFSET: offsetX = -sizeOrgWidth * 0.5f; break;
                case ANCHOR.MIDDLE_RIGHT:   offsetX = -sizeOrgWidth; break;
                case ANCHOR.BOTTOM_LEFT:    offsetX = 0.0f; break;
                case ANCHOR.BOTTOM_CENTER:  offsetX = -sizeOrgWidth * 0.5f; break;
                case ANCHOR.BOTTOM_RIGHT:   offsetX = -sizeOrgWidth; break;
            }
            return (offsetX);
        }

        /**
         * アンカーポイントのオフセット値を計算(Clipping Y)
         */
        virtual public float GetClippingOffsetY()
        {
            // Same scheme vertically: top anchors give 0, middle anchors minus half the original
            // height, bottom anchors minus the full height.
            float offsetY = 0.0f;
            switch (mAnchor)
            {
                case ANCHOR.TOP_LEFT:       offsetY = 0.0f; break;
                case ANCHOR.TOP_CENTER:     offsetY = 0.0f; break;
                case ANCHOR.TOP_RIGHT:      offsetY = 0.0f; break;
                case ANCHOR.MIDDLE_LEFT:    offsetY = -sizeOrgHeight * 0.5f; break;
                case ANCHOR.MIDDLE_CENTER:  offsetY = -sizeOrgHeight * 0.5f; break;
                case ANCHOR.TEXTURE_OFFSET: offsetY = -sizeOrgHeight * 0.5f; break;
                case ANCHOR.MIDDLE_RIGHT:   offsetY = -sizeOrgHeight * 0.5f; break;
                case ANCHOR.BOTTOM_LEFT:    offsetY = -sizeOrgHeight; break;
                case ANCHOR.BOTTOM_CENTER:  offsetY = -sizeOrgHeight; break;
                case ANCHOR.BOTTOM_RIGHT:   offsetY = -sizeOrgHeight; break;
            }
            return (offsetY);
        }

        #region 判定用デバイスタイプ
        /// <summary>
        /// Always returns false.
        /// </summary>
        public static bool isIpad()
        {
            return (false);
        }
        #endregion

        #endregion

        #region OPERATIONS:範囲判定メソッド
        /**
         * 画面クリッピングチェック
         */
        virtual public bool Clipping(float x, float y)
        {
			// Returns true when the point lies outside the anchored original-size rectangle. The
			// rectangle is half-open: left and top edges are inside, right and bottom edges
			// outside. Example: resultPosX 100, width 200 and MIDDLE_CENTER cover x from 0 up to
			// 200, so x = 200 is clipped.
			float offsetX = GetClippingOffsetX();
            float offsetY = GetClippingOffsetY();

            if ((resultPosX + offsetX > x) || (resultPosX + offsetX + sizeOrgWidth <= x) || (resultPosY + offsetY > y) || (resultPosY + offsetY + sizeOrgHeight <= y)) {
                return (true);
            }
			return (false);
        }
		/// <summary>
		/// Like Clipping, but the rectangle is resized by rate about its centre: rate 1 gives the
		/// same area, below 1 a smaller hit area. Example: resultPosX 100, width 200, TOP_LEFT,
		/// rate 0.5 gives centre 200 and accepts x from 150 up to, but not including, 250. Each
		/// call writes debug log lines.
		/// </summary>
		public bool ClippingWithRate(float x, float y, float rate) {
            // アンカーポイントによるオフセット値(実寸計算時に利用)
			float offsetX = GetClippingOffsetX();
            float offsetY = GetClippingOffsetY();
			float basex = resultPosX;
			float basey = resultPosY;
			
			// Position plus half the original size, plus the anchor offset below, is the middle of
			// the same rectangle Clipping tests.
			float centerX = basex + sizeOrgWidth / 2;
			float centerY = basey + sizeOrgHeight / 2;
			
			Debug.Log("centerX:" + centerX + " centerY:" + centerY + " offsetx:" + offsetX + " offsety:" + offsetY + " startX:" + basex + " startY:" + basey + " this.sizeOrgWidth:" + sizeOrgWidth + " this.sizeOrgWidth:" + sizeOrgWidth);
			
			centerX += offsetX;
			centerY += offsetY;
			
			float startX = centerX - (sizeOrgWidth * rate / 2);
			float endX = centerX + (sizeOrgWidth * rate / 2);
			
			float startY = centerY - (sizeOrgHeight * rate / 2);
			float endY = centerY + (sizeOrgHeight * rate / 2);
			
			Debug.Log("x:" + x + " y:" + y + " rate:" + rate);
			Debug.Log("AREA SX:" + startX + " AREA EX:" + endX + " AREA SY:" + startY + " AREA EY:" + endY);
			
			 if ( (startX > x) || (endX <= x) || (startY > y) || (endY <= y) ) {
                return (true);
            }
			return (false);
		
		}

        /**
         * サーフェイス座標→描画中心座標に変換(Original親単位での変換)
         */
        virtual public void GetDrawCoordinate(float srcx, float srcy, out float destx, out float desty)
        {
            // アンカーポイントによるオフセット値(実寸計算時に利用)
			float offsetX = GetClippingOffsetX();
            // Converts a surface point to coordinates relative to the anchored rectangle's
            // top-left corner, in unscaled units with no division by scale. Example: resultPos
            // (100, 50) with TOP_LEFT maps point (150, 80) to (50, 30).
            float offsetY = GetClippingOffsetY();

            destx = srcx;
            desty = srcy;

            // リアル座標の算出
            destx = srcx - (resultPosX + offsetX);
            desty = srcy - (resultPosY + offsetY);
        }


        /// <summary>
        /// Returns true when obj's anchored original-size rectangle does not overlap this one;
        /// OnUpdate uses it to hide a child. The left/top tests are strict and the right/bottom
        /// tests are not, so a child whose right edge exactly meets this object's left edge still
        /// counts as overlapping, while one starting exactly at this object's right edge is
        /// clipped.
        /// </summary>
        virtual public bool ClippingObj(GmObjDraw obj)
        {
			float offsetX = GetClippingOffsetX();
            float offsetY = GetClippingOffsetY();
            // 基礎座標の計算
            float basex = resultPosX;
            float basey = resultPosY;
            // スケールの基礎値を含む値に変換
            float sizex = sizeOrgWidth;
            // Unscaled sizes are used on both sides, so a scaled node is tested at its original
            // size.
            float sizey = sizeOrgHeight;
            // アンカーポイントを含む値に変換
            basex += offsetX;
            basey += offsetY;


			float offsetObjX = obj.GetClippingOffsetX();
            float offsetObjY = obj.GetClippingOffsetY();
            // 基礎座標の計算
            float basex_obj = obj.resultPosX;
            float basey_obj = obj.resultPosY;
            // スケールの基礎値を含む値に変換
            float sizex_obj = obj.sizeOrgWidth;
            float sizey_obj = obj.sizeOrgHeight;
            // アンカーポイントを含む値に変換
            basex_obj += offsetObjX;
            basey_obj += offsetObjY;
        
	
			if ( (basex > basex_obj+sizex_obj) || (basex+sizex <= basex_obj) || (basey > basey_obj+sizey_obj) || (basey+sizey <= basey_obj) ) {
                return (true);
            }
			return (false);
		}
		
		#endregion

        #region イベント処理
        /**
         * タッチ開始処理
         */
        virtual public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
        {
            // touchEnable includes the one-frame delay, visibility and the enable flag, so a
            // freshly enabled or hidden node ignores the touch along with its whole subtree.
            if (!touchEnable) {
                return;
            }

			// Points outside this node's own rectangle stop here, so children lying outside their
			// parent's rectangle never get a began event.
			if (this.Clipping(x,y)) {
                return;
            }
			
            if (touchListener != null) {
                // The listener receives the touchObj passed in, while each child is called with
                // itself as touchObj; this node's listener fires before any child's.
                touchListener.OnTouchBegan(x, y, touchObj);
            }			



		    for (int i = 0; i < mObjectArray.Count; i++)
            {
			    GmObjDraw objdraw = mObjectArray[i] as GmObjDraw;
			    if (objdraw != null)
                {
				    objdraw.OnTouchBegan(x, y, objdraw);
			    }
		    }
        }

        /**
         * タッチ移動中処理
         */
        virtual public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
        {
            // Unlike began, tap and long touch, moved has no rectangle check, so a drag that
            // leaves the node still reaches its listener and every enabled descendant.
            if (!touchEnable) {
                return;
            }

            if (touchListener != null) {
                touchListener.OnTouchMoved(x, y, touchObj);
            }

		    for (int i = 0; i < mObjectArray.Count; i++)
            {
			    GmObjDraw objdraw = mObjectArray[i] as GmObjDraw;
			    if (objdraw != null)
                {
				    objdraw.OnTouchMoved(x, y, objdraw);
			    }
		    }
        }

        /**
         * タッチ処理終了
         */
        virtual public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
        {
            // Ended also skips the rectangle check, so a release outside the node is still
            // delivered to its listener and descendants.
            if (!touchEnable) {
                return;
            }

            if (touchListener != null) {
                touchListener.OnTouchEnded(x, y, touchObj);
            }			
		
		    for (int i = 0; i < mObjectArray.Count; i++)
            {
			    GmObjDraw objdraw = mObjectArray[i] as GmObjDraw;
			    if (objdraw != null)
                {
				    objdraw.OnTouchEnded(x, y, objdraw);
			    }
		    }
        }

        /// <summary>
        /// Tap takes the same path as OnTouchBegan: enable check, rectangle check, own listener,
        /// then GmObjDraw children in list order.
        /// </summary>
        virtual public void OnTap(float x, float y, GmObjDraw touchObj) {

            if (!touchEnable) {
                return;
            }

            if (Clipping(x, y)) {
                return;
            }

            if (touchListener != null) {
                touchListener.OnTap(x, y, touchObj);
            }

            for (int i = 0; i < mObjectArray.Count; i++) {
                GmObjDraw objdraw = mObjectArray[i] as GmObjDraw;
                if (objdraw != null) {
                    objdraw.OnTap(x, y, objdraw);
                }
            }
        }

        /// <summary>
        /// Long touch uses the same enable and rectangle checks as tap.
        /// </summary>
        virtual public void OnLongTouch(float x, float y, GmObjDraw touchObj) {
            if (!touchEnable) {
                return;
            }

            if (Clipping(x, y)) {
                return;
            }

            if (touchListener != null) {
                touchListener.OnLongTouch(x, y, touchObj);
            }

            for (int i = 0; i < mObjectArray.Count; i++) {
              GmObjDraw objdraw = mObjectArray[i] as GmObjDraw;
                if (objdraw != null) {
                    objdraw.OnLongTouch(x, y, objdraw);
                }
            }
        }
		#endregion

        #region アニメ処理
        /**
         * アニメの再生
         */
        public void animPlay(int loopNum)
        {
            // Without animEnable or a listener this does nothing and leaves state, loop count and
            // time as they were, so the listener must be set first.
            if (!animEnable || animListener == null) {
                return;
            }

            // アニメ再生
            this.animState = ANIM_STATE.PLAY;
            // OnStart fires at once, even when a delay is pending; only the listener's OnUpdate
            // polling waits for the delay.
            this.animLoopNum = loopNum;
            this.animLoopCount = 0;
            this.animCurTime = 0.0f;

            // 再生コールバック
            animListener.OnStart(this);
        }

        /**
         * アニメの再生
         */
        public void animPlay(int loopNum, float delay) {
            // The delay is stored before the enable check, so it stays set even when animPlay
            // returns early and applies to a later start.
            animDelay = delay;
            animPlay(loopNum);
        }

        /**
         * アニメのポーズ
         */
        public void animPause()
        {
            // Only PLAY moves to PAUSE; while paused, OnUpdate neither counts the delay down nor
            // polls the listener.
            if (this.animState == ANIM_STATE.PLAY) {
                this.animState = ANIM_STATE.PAUSE;
            }
        }

        /**
         * アニメの再開
         */
        public void animConitnue()
        {
            // Only PAUSE returns to PLAY; loop count, time and remaining delay are kept, and
            // OnStart is not called.
            if (this.animState == ANIM_STATE.PAUSE) {
                this.animState = ANIM_STATE.PLAY;
            }
        }
        #endregion

        #region リスト処理
        /**
         * リスト全体のアニメ設定＆再生
         */
        public void SetAndPlayAnimObjAll(AnimListener listener, int loopNum)
        {
            // Applies depth first to descendants only, leaving this object's own listener and
            // state untouched. Every GmObjDraw descendant gets the same listener instance; passing
            // null clears their listeners, and animPlay then does nothing for them. Recursion
            // stops at children that are not GmObjDraw.
            for (int i = 0; i < mObjectArray.Count; ++i) 
            {
			    GmObject obj = mObjectArray[i] as GmObject;
                if (obj is GmObjDraw) 
                {
                    GmObjDraw objdraw = obj as GmObjDraw;

                    // イベント設定
                    objdraw.animListener = object.ReferenceEquals(listener, null) ? null : listener;

                    // アニメ再生
                    objdraw.animPlay(loopNum);

                    // 全オブジェクトのアニメ再生
                    objdraw.SetAndPlayAnimObjAll(listener, loopNum);
			    }
		    }
     }

        /**
         * リスト全体のアニメ完了チェック
         */
        public bool IsStopAnimObjAll()
        {
            // True when no GmObjDraw descendant is in PLAY. PAUSE counts as stopped, an empty list
            // gives true, and this object's own state is not checked. Subtrees under children that
            // are not GmObjDraw are not searched.
            for (int i = 0; i < mObjectArray.Count; ++i) {
                GmObject obj = mObjectArray[i] as GmObject;
                if (obj is GmObjDraw) {
                    GmObjDraw objdraw = obj as GmObjDraw;

                    if (objdraw.animState == ANIM_STATE.PLAY) {
                        return (false);
                    } else {
                        if (!objdraw.IsStopAnimObjAll()) {
                            return (false);
                        }
                    }
                }
            }
            return (true);
        }
        #endregion

        /// <summary>
        /// Sets this node and each GmObjDraw descendant through the virtual layer setter, so
        /// overrides run for each; children below nodes that are not GmObjDraw keep their layers.
        /// </summary>
        public void SetLayerChildAll(LAYER layer)
        {
            this.layer = layer;
            for (int i = 0; i < mObjectArray.Count; ++i)
            {
                GmObjDraw obj = mObjectArray[i] as GmObjDraw;
                if (obj != null)
                {
                    obj.SetLayerChildAll(layer);
                }
            }
        }
    };
}
