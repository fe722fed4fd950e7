/*
 * Builds and runs one weapon icon inside a parent layout. The owner sets the weapon ID, core
 * count, position and size, then calls buildLyt to load the icon layout, attach it to the parent
 * and optionally show the core price. update applies the stored size and, if the weapon is already
 * owned, greys the icon out, turns touch off and removes the price. OnTap passes taps to
 * touchCallback, and finalize detaches the layout so buildLyt can build it again.
 */
using System;
using UnityEngine;
using Common;
using Common.Utility;
using WelteNix;
using User;

namespace GameScene {
    public class LayoutWeaponIcon {
        private int m_coreNum;
        private int m_weaponID;
        private int m_itemID;
        /// <summary>
        /// Null until buildLyt succeeds and again after finalize; most methods return early while
        /// it is null.
        /// </summary>
        GmObjLayout m_lyt;
        GmObjLayout m_lytParent;
        /// <summary>
        /// Holds the image path chosen in buildLyt; it is assigned before LoadFile receives this
        /// object.
        /// </summary>
        protected string WeaponFileName;
        /// <summary>
        /// Kept so that a position set before buildLyt is applied once the layout exists.
        /// </summary>
        private float m_x;
        private float m_y;
        /// <summary>
        /// Stored by setSize and applied only when update calls setSizeRate; both start at zero.
        /// </summary>
        private float m_sizeWidth;
        private float m_sizeHeight;
        
        // 数値
        private LayoutNumber m_numCore;
        
        private GmObjSprite m_icon;	// アイコンスプライト
        private GmObjSprite m_buy;	// アイコンスプライト
        
        // 武器切り替えボタンのコンストラクタ
        // 引数 利用するレイアウトオブジェクト
        public LayoutWeaponIcon(GmObjLayout lytParent) {
            m_lytParent = lytParent;
            m_lyt = null;
            m_weaponID = 0;
            m_coreNum = 0;
            touchCallback = null;
            m_x = 0;
            m_y = 0;
            // Defaults to true, so the price number is built unless the owner turns it off before
            // buildLyt.
            UsePrice = true;
            m_itemID = 0;
        }

        public Action<LayoutWeaponIcon> touchCallback {
            get;
            set;
        }

        public bool UsePrice {
            get;
            set;
        }

		public int coreNum {
            get { return m_coreNum; }
        }

		public int weaponID {
            get { return m_weaponID; }
        }
        
        	public int ItemID {
			get { return m_itemID; }
		}

        public void setPos(float x, float y) {
            m_x = x;
            m_y = y;
            if (m_lyt != null) {
                m_lyt.posX = m_x;
                m_lyt.posY = m_y;
            }
        }

		public void setItemID(int itemID) {
			m_itemID = itemID;
		}

		public void setTouchEnable(bool touchEnable) {
			if (m_lyt == null) {
				return;
			}
			m_lyt.touchEnable = touchEnable;
		}

        /// <summary>
        /// Read only when buildLyt creates the price number, so calling this after the icon is
        /// built does not change the shown price.
        /// </summary>
        public void setCore(int coreNum) {
            m_coreNum = coreNum;
        }

        public void setWeaponID(int weaponid) {
            m_weaponID = weaponid;
        }

        // レイアウトオブジェクトを生成
        public void buildLyt() {
            // Returns without effect when there is no parent or the icon is already built, so
            // repeated calls create only one layout.
            if (m_lytParent == null) {
                return;
            }
            if (m_lyt != null) {
                return;
            }
            
            // Weapon IDs of zero or below are rejected with a warning and a Debug.Break call
            // before any lookup.
            if (m_weaponID <= 0) {
                Debug.LogWarning("不正な武器IDです[weaponid " + m_weaponID + "]");
                Debug.Break ();
                return;
            }
            
            //武器IDから画像IDに変換
            int imgID = GameDocument.Doc.Weapon_GetWeaponImgID(m_weaponID);
            
            // Example: image ID 7 gives weapon_007; for weapons whose type is 1, the getEvaNo
            // value is appended as two digits, so 7 and 3 give weapon_007_03.
            string WeaponFileName_All = string.Format("Graphic/Png/menu_ui/deck/weapon/weapon_{0:D3}", imgID);
            //武器タイプ
            if (GameDocument.Doc.Weapon_isType(m_weaponID) == 1) {
                int val = GameDocument.Doc.getEvaNo();
                WeaponFileName_All = string.Format("Graphic/Png/menu_ui/deck/weapon/weapon_{0:D3}_{1:D2}", imgID, val);
            }
            // Layout オブジェクト生成
            GmXMLLayout lytLoader = new GmXMLLayout();
            
            WeaponFileName = WeaponFileName_All;
            m_lyt = lytLoader.LoadFile("Layout/Common/LayoutWeaponIcon", this) as GmObjLayout;
            
            // If loading fails, m_lyt stays null, so a later buildLyt call will try again.
            if (m_lyt == null) {
                
                return;
            }

            // 呼出し元にオブジェクトを渡す
            m_lytParent.AddObject(m_lyt);
            
            m_lyt.SetLayerChildAll(m_lytParent.layer);
            // 座標をセット
            m_lyt.posX = m_x;
            m_lyt.posY = m_y;


            

            m_icon = m_lyt.FindObject("Icon") as GmObjSprite;
            
            m_buy = m_lyt.FindObject("orBuy") as GmObjSprite;

            m_buy.visible = false;
            
            // スキル数値部分アクセス
            if (!UsePrice) {
                m_lyt.ReleaseObject("Price");
            }
            else {
                m_numCore = new LayoutNumber();
                m_numCore.type = LayoutNumberBase.NumberType.font_num_019;
                m_numCore.buildLyt(m_lyt, 3);
                m_numCore.marginRate = 0.8f;
                m_numCore.setValue(m_coreNum);
                m_numCore.setPos(48, 87);
                m_numCore.OnUpdate();
            }
            
        }

        /// <summary>
        /// Gives the Icon and orBuy sprites the same original and current size, so the owned marker
        /// always matches the icon; does nothing before buildLyt.
        /// </summary>
        private void setSizeRate(float sizeWidth, float sizeHeight) {
            if (m_lyt == null) {
                return;
            }
            
            GmObjSprite icon = m_lyt.FindObject("Icon") as GmObjSprite;
            if (icon != null) {
                icon.sizeOrgWidth = m_buy.sizeOrgWidth = sizeWidth;
                icon.sizeOrgHeight = m_buy.sizeOrgHeight =  sizeHeight;
                icon.sizeWidth = m_buy.sizeWidth = sizeWidth;
                icon.sizeHeight = m_buy.sizeHeight =  sizeHeight;
            }
        }

        // サイズを変更
        public void setSize(float w, float h) {
            m_sizeWidth = w;
            m_sizeHeight = h;
        }

        // 解放処理
        public void finalize() {
            if (m_lytParent == null) {
                return;
            }
            if (m_lyt == null) {
                return;
            }
            m_lytParent.ReleaseObject(m_lyt);
            
            m_lyt = null;
        }

        /// <summary>
        /// Passes this icon to touchCallback when one is set, so a single handler can tell which
        /// icon was tapped.
        /// </summary>
        public void OnTap(GmObjButton touchObj) {
            if (touchCallback != null) {
                touchCallback(this);
            }
        }

        /// <summary>
        /// 武器情報の更新
        /// </summary>
        public void update() {
            // The size is applied on every update, so call setSize first; with the zero defaults
            // the sprites are given zero size.
            setSizeRate(m_sizeWidth, m_sizeHeight);
            
            // 武器が所持されていたらグレーアウトする
            if (GameDocument.Doc.Weapon_isExist(weaponID)) {
                setTouchEnable(false);
                if (m_icon != null) {
                    m_icon.colorR = 0.25f;
                    m_icon.colorG = 0.25f;
                    m_icon.colorB = 0.25f;
                    m_buy.visible = true;
                    
                    if (m_numCore != null) {
                        m_numCore.visible = false;
                    }
                    
                    m_lyt.ReleaseObject("Price");
                }
            }
        }
        
        public void OnTouchBegan (GmObjButton touchObj)
        {
        }
        
        public void OnLongTouch (GmObjButton touchObj)
        {
        }
        
    }
}
