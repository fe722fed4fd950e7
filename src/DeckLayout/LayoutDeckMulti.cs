/*
 * Button bar for the deck screen with OK and Reset. It loads its layout onto a parent, records the
 * last pressed button through touch listeners, and hands it to the owner through btnId and
 * isSelected. OnUpdate puts the choice back to Nonce, so the owner polls before updating on each
 * frame. setTouchEnable only toggles touch, while setButtonEnable also grays the buttons out when
 * disabling.
 */
using System;
using UnityEngine;
using WelteNix;

namespace DeckLayout
{
    /// <summary>
    /// デッキ画面ボタンレイアウトクラス.
    /// </summary>
    public  class LayoutDeckMulti
    {
        public enum BtnID
        {
            Nonce,          // 待機中
            OK,
            Reset,
        }

        private GmObjLayout m_lyt;

        private BtnID m_btnId;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="layout">親レイアウト</param>
        public LayoutDeckMulti(GmObjLayout layout)
        {
            // With no parent nothing is loaded. setPos and setVisible then do nothing, and the
            // button setters cannot be used.
            if (layout == null) { return; }
            GmXMLLayout xml = new GmXMLLayout();
            m_lyt = xml.LoadFile("Layout/Deck/LayoutDeckMulti", this) as GmObjLayout;
            if (m_lyt != null)
            {
                //レイアウトリンク
                layout.AddObject(m_lyt);
                
            }

            m_btnId = BtnID.Nonce;

        }

        public BtnID btnId { get { return m_btnId; } }

        public bool isSelected()
        {
            if (m_btnId == BtnID.Nonce)
            {
                return false;
            }
            return true;
        }
        public void setPos(float x, float y)
        {
            if (m_lyt == null) { return; }
            m_lyt.posX = x;
            m_lyt.posY = y;
        }

        public void setVisible(Boolean visible)
        {
            if (m_lyt == null) { return; }
            m_lyt.visible = visible;
        }

        [DefineListener(name="deck_ok",message="onTouch")]
        public void onOKButton(GmObjUIButton touchObj)
        {
            // Only records the press; a second touch before OnUpdate overwrites the choice.
            m_btnId = BtnID.OK;
            Debug.Log("OK");

        }
        [DefineListener(name = "deck_reset", message = "onTouch")]
        public void onResetButton(GmObjUIButton touchObj)
        {
            m_btnId = BtnID.Reset;
        }

        /// <summary>
        /// タッチ可不可を設定する.
        /// </summary>
        /// <param name="touchEnable"></param>
        public void setTouchEnable(Boolean touchEnable)
        {
            //OKボタンがタッチ可か不可かを設定する
            GmObjUIButton ui = m_lyt.FindObject("deck_ok") as GmObjUIButton;
            // Both buttons are looked up by name and used without a null check, so both must exist
            // in the loaded layout.
            ui.touchEnable = touchEnable;

            //リセットボタンがタッチ可か不可かを設定する
            ui = m_lyt.FindObject("deck_reset") as GmObjUIButton;
            ui.touchEnable = touchEnable;
            return;
        }

        /// <summary>
        /// ボタンが押せるか押せないかを設定する.
        /// </summary>
        /// <param name="flag"></param>
        public void setButtonEnable(Boolean flag)
        {
            //OKボタンがタッチ可か不可かを設定する
            GmObjUIButton ui = m_lyt.FindObject("deck_ok") as GmObjUIButton;
            ui.touchEnable = flag;

            //押せない状態ならグレーアウトさせる
            if (flag == false)
            {
                // Only disabling changes the color, setting all channels to 0.3; enabling leaves
                // the button's current color as it is.
                ui.colorR = 0.3f;
                ui.colorG = 0.3f;
                ui.colorB = 0.3f;
            }

            //リセットボタンがタッチ可か不可かを設定する
            ui = m_lyt.FindObject("deck_reset") as GmObjUIButton;
            ui.touchEnable = flag;

            //押せない状態ならグレーアウトさせる
            if (flag == false)
            {
                ui.colorR = 0.3f;
                ui.colorG = 0.3f;
                ui.colorB = 0.3f;
            }
        }
        /// <summary>
        /// ↓で流す.
        /// </summary>
        public void OnUpdate()
        {
            // The check only guards the write. After this call the choice is always Nonce, which
            // limits a press to the single poll before it.
            if (m_btnId != BtnID.Nonce)
            {
                m_btnId = BtnID.Nonce;
            }
        }
    }
}
