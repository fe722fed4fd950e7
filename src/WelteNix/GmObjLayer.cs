/*
 * Keeps a per-layer camera in step with a GmObjDraw parent. Each update it takes the parent's
 * truncated screen position minus the base layout's position, plus the parent's cumulative scale,
 * and passes the resulting rectangle to GmMain.LayerCameraSetting only when these differ from the
 * cached values. A zero or negative size turns the layer's camera off instead. UpdateForce sends
 * the same setting without the change check.
 */
namespace WelteNix
{
    /**
     * カメラを持った描画レイヤー
     */
    public class GmObjLayer : GmObject
    {
        /**
         * 描画レイヤ
         */
        public GmObjDraw.LAYER layer {
            get;
            set;
        }

        /**
         * X座標
         */
        public float posX {
            get;
            set;
        }

        /**
         * Y座標
         */
        public float posY {
            get;
            set;
        }

        /**
         * 最終座標X
         */
        public int resultPosX {
            get;
            set;
        }

        /**
         * 最終座標Y
         */
        public int resultPosY {
            get;
            set;
        }

        /**
         * 横幅
         */
        public float sizeWidth {
            get;
            set;
        }

        /**
         * 高さ
         */
        public float sizeHeight {
            get;
            set;
        }

        /**
         * 横倍率
         */
        public float resultScaleX {
            get;
            set;
        }

        /**
         * 縦倍率
         */
        public float resultScaleY {
            get;
            set;
        }

    public GmObjLayer(string _name, GmObjDraw.LAYER _layer, float _posX, float _posY, float _width, float _height) : base(_name, 0, true)
			{
				this.layer = (_layer);
				
				this.posX = (_posX);
				this.posY = (_posY);
			
				sizeWidth = (_width);
				sizeHeight = (_height);
			
				// The cache starts at position -1 and scale 0, so the first OnUpdate with a
				// GmObjDraw parent almost always sends a camera setting.
				resultPosX = -1;
				resultPosY = -1;
				resultScaleX = 0;
				resultScaleY = 0;
			}

        #region OPERATIONS:作成/破棄/更新/描画/TOUCH等
        /**
         * 破棄
         */
        ~GmObjLayer()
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
         * 更新
         */
        override public void OnUpdate()
        {
            // A non-positive width or height disables this layer's camera and skips the rest,
            // leaving the cache as it was.
            if (sizeWidth <= 0 || sizeHeight <= 0) {
                GmMain.LayerCameraEnable(this.layer, false);
                return;
            }

            GmObjDraw objdraw = parent as GmObjDraw;
            if (objdraw != null)
            {

                // Example: parent result (300, 200), layout at (100, 50), parent scale 1.5, posX
                // 10 and width 100 give the camera x = 10*1.5 + 200 = 215 and width 150.
                GmObjLayout layout = GmMain.GetBaseLayout();
                float pos_x = (int)(objdraw.resultPosX);
                float pos_y = (int)(objdraw.resultPosY);
                float scale_x = objdraw.resultScaleX;
                float scale_y = objdraw.resultScaleY;
                pos_x -= layout.posX;
                pos_y -= layout.posY;

                // The comparison uses truncated positions and exact float scales, so a sub-pixel
                // move does not resend the setting.
                if (resultPosX != (int)pos_x || resultPosY != (int)pos_y || resultScaleX != scale_x || resultScaleY != scale_y)
                {

                    this.resultPosX = (int)pos_x;
                    this.resultPosY = (int)pos_y;
                    this.resultScaleX = scale_x;
                    this.resultScaleY = scale_y;

                    // The size uses the resultScale just stored, which equals the parent's current
                    // scale.
                    GmMain.LayerCameraSetting(layer, posX * scale_x + pos_x, posY * scale_y + pos_y, sizeWidth * resultScaleX, sizeHeight * resultScaleY);
                }
            }
        }

        /**
         * 表示座標を更新
         */
        public void UpdateForce()
        {
            // Same computation as OnUpdate, but it always sends the setting and leaves the cache
            // unchanged. The size uses the resultScale cached by the last OnUpdate, while the
            // position uses the parent's current scale.
            if (sizeWidth <= 0 || sizeHeight <= 0) {
                GmMain.LayerCameraEnable(this.layer, false);
                return;
            }

            GmObjDraw objdraw = parent as GmObjDraw;
            if (objdraw != null) {
                GmObjLayout layout = GmMain.GetBaseLayout();
                float pos_x = (int)(objdraw.resultPosX);
                float pos_y = (int)(objdraw.resultPosY);
                float scale_x = objdraw.resultScaleX;
                float scale_y = objdraw.resultScaleY;
                pos_x -= layout.posX;
                pos_y -= layout.posY;
                GmMain.LayerCameraSetting(layer, posX * scale_x + pos_x, posY * scale_y + pos_y, sizeWidth * resultScaleX, sizeHeight * resultScaleY);
            }
        }
        #endregion
    };
}
