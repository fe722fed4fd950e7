/*
 * Tracks the footer menu's six buttons and keeps the current scene's button highlighted. On init
 * and on every update and tap, it looks up the buttons by name in the base layout. Each frame it
 * maps the running scene's name to a button slot and sets that button's texture frame to 1 and all
 * others to 0. Taps are forwarded to the current scene as a number. A static reference to the live
 * instance lets static methods change the highlight or touch state from anywhere. That reference
 * is cleared on release.
 */
using WelteNix;
using UnityEngine;

namespace User
{
    /// <summary>
    /// フッターメニュー用のイベントリスナー
    /// </summary>
    public class LayoutLowerMenuEventListener : GmObject.EventListener
    {
        /// <summary>
        /// フッターメニューのボタン列挙型
        /// </summary>
        public enum LOWER_MENU
        {
            MYPAGE = 0,     // マイページ
            QUEST,          // クエスト
            DECK,           // デッキ / 陣形
            SHOP,           // ショップ /プレゼント
            STONE,          // フレンド / 召喚
            MENU,           // その他 /設定 
        };

        /// <summary>
        /// The live instance used by the static helpers. It is null before OnInit and after
        /// OnRelease, and the static helpers then return at once.
        /// </summary>
        static LayoutLowerMenuEventListener gMe;

        /// <summary>
        /// The last requested slot, set by a tap or by setNextNo.
        /// </summary>
        private int m_nextNo;
        /// <summary>
        /// The last current scene that was a Scene. It stays unchanged on frames where the scene
        /// manager holds another type.
        /// </summary>
        private Scene m_scene;
        private GmObjLayout m_lyt;
        private GmObjButton[] m_choiceButton;
   
		/// <summary>
		/// 初期化関数
		/// </summary>
		/// <param name='thisObj'>
		/// This object.
		/// </param>
        public void OnInit(GmObject thisObj)
        {
			MyDebug.UNUSED_VARIABLE(thisObj);
            gMe = this;

            m_nextNo = 0;
            m_scene = null;
            m_lyt = GmMain.GetBaseLayout();

            // The array has MENU + 1 = 6 slots, one per menu name in _attachMenuButton.
            m_choiceButton = new GmObjButton[(int)LOWER_MENU.MENU+1];
            for (int i = 0; i <m_choiceButton.Length; ++i)
            {
                m_choiceButton[i] = null;
            }
            _attachMenuButton();
        }

		/// <summary>
		/// 更新関数
		/// </summary>
		/// <param name='thisObj'>
		/// This object.
		/// </param>
        public void OnUpdate(GmObject thisObj)
        {

            // The scene is cached only when the current scene is a Scene, so OnTapLowerMenuButton
            // is available on m_scene.
            if (GmMain.GetSceneManager().currentScene is Scene)
            {
                m_scene = GmMain.GetSceneManager().currentScene as Scene;
            }

            if (m_scene != null)
            {
                // The numbers are slots in the menuName order of _attachMenuButton. For example,
                // SCENE_N_QUEST highlights slot 0 (common_quest) and SCENE_ETC_TOP highlights slot
                // 5 (common_other). A scene name not listed here leaves the highlight as it was.
                if (m_scene.name == "SCENE_N_QUEST") { _visibleMenu(0); }
                if (m_scene.name == "SCENE_DECK") { _visibleMenu(1); }
                if (m_scene.name == "SCENE_DECK_CARD_BOX") { _visibleMenu(1); }
				if (m_scene.name == "SCENE_SHOP") { _visibleMenu(2); }
				if (m_scene.name == "SCENE_GACHA_TOP") { _visibleMenu(3); }
				if (m_scene.name == "SCENE_GACHA") { _visibleMenu(3); }
				if (m_scene.name == "SCENE_FRIEND") { _visibleMenu(4); }
				if (m_scene.name == "SCENE_FRIEND_INBOX") { _visibleMenu(4); }
				if (m_scene.name == "SCENE_ETC_TOP") { _visibleMenu(5); }
                // Buttons are looked up again every frame, so buttons added to or replaced in the
                // base layout are picked up on the next update.
                _attachMenuButton();

            }

        }

        /// <summary>
        /// 後処理関数
        /// </summary>
        /// <param name='thisObj'>
        /// This object.
        /// </param>
        public void OnRelease(GmObject thisObj)
        {
            gMe = null;
        }

        /// <summary>
        /// ウィジェットのボタン用コールバック関数
        /// </summary>
        /// <param name='obj'>
        /// オブジェクト
        /// </param>
        public void CallbackLowerMenuButton(GmObject obj)
        {
            // 次の行き先番号を書き換える
            m_nextNo = obj.no;

            // 現在稼動中のシーンへ　行き先番号を通知
            if (m_scene != null)
            {
                // The scene decides what the tapped number means. Without a cached scene, the tap
                // only updates m_nextNo.
                m_scene.OnTapLowerMenuButton(m_nextNo);                
            }

            _attachMenuButton();
        }

        /// <summary>
        /// ボタン取得
        /// </summary>
        private void _attachMenuButton()
        {
            // The six names fill slots 0 to 5 in order. A name that is not found stores null in
            // its slot.
            string[] menuName = {"quest","deck","shop","gacha","friend","other"};
            for (int i = 0; i<(int)LOWER_MENU.MENU+1; ++i)
            {
                m_choiceButton[i] = m_lyt.FindObject("common_" + menuName[i]) as GmObjButton;
            }
        }

        /// <summary>
        /// フッターメニューの表示を切り替える
        /// </summary>
        /// <param name="number"></param>
        private void _visibleMenu(int number)
        {
            // This guard covers calls made before OnInit has created the array.
            if (m_choiceButton == null)
            {
                return;
            }

            // 全ボタンのアニメーションを０に設定する
            for (int i = 0; i < (int)LOWER_MENU.MENU+1; ++i)
            {
                // Every existing button is reset to frame 0 first, so only one button shows frame
                // 1 afterwards.
                if (m_choiceButton[i] != null)
                {
                    m_choiceButton[i].texAnimNo = 0;
                }
            }

            // 指定したボタンのアニメーションを１に設定
            if (number >= 0 && number < m_choiceButton.Length)
            {
                if (m_choiceButton[number] != null)
                {
                    m_choiceButton[number].texAnimNo = 1;
                }
            }
        }

        /// <summary>
        /// フッターメニューを指定したボタンの状態に変更する
        /// </summary>
        /// <param name="next"></param>
        public static void setNextNo(int next)
        {   
            // Calls made while no instance is live are ignored.
            if (gMe == null)
            {
                return;
            }
            // The new number also becomes m_nextNo, as a tap would set it.
            gMe.m_nextNo = next;
            gMe._visibleMenu(gMe.m_nextNo);
        }

        public static void setTouchEnable(int no, bool touchEnable)
        {
            // Like setNextNo, calls without a live instance are ignored. A non-null button is still required in the slot.
            if (gMe == null || no < 0 || no >= gMe.m_choiceButton.Length)
            {
                return;
            }

            gMe.m_choiceButton[no].touchEnable = touchEnable;
            // Alpha is reset to 1 first. Disabling then lowers it to 0.5 and tints the RGB colour
            // to 0.5 each.
            gMe.m_choiceButton[no].alpha = 1f;
            if (!touchEnable)
            {
                gMe.m_choiceButton[no].alpha = 0.5f;

                gMe.m_choiceButton[no].SetColor(0.5f, 0.5f, 0.5f);
            }
        }

    }
}
