/*
 * Runs a two-step onboarding screen: a terms-of-use panel is shown first, and the name-entry
 * widgets stay hidden until the player agrees. m_state drives the flow: OnUpdate starts ShowTOU at
 * 0 and CloseTOU at 2, and OnTapAgree moves the value to 2. CloseTOU slides the panel out,
 * releases it, then reveals the name widgets and switches the title. The OK tap stores the entered
 * name and either shows a popup for an empty name or sends it to a server word check. A successful
 * check moves to the character-entry scene.
 */
using UnityEngine;
using System.Collections;
using User;
using WelteNix;

namespace GameScene
{
    // <summary>
    /// 名前入力シーン.
    /// </summary>
    class SceneEntryName : Scene, GmInputManager.TouchListener
    {
        /// <summary>
        /// Name edit field. CloseTOU looks it up again, and OnTapButton reads it both for the
        /// stored user name and for the request parameter.
        /// </summary>
        GmObjEditText m_Text;
        /// <summary>
        /// Terms-of-use panel, loaded apart from the scene layout and added directly to the base
        /// layout; CloseTOU releases it after its slide-out animation.
        /// </summary>
        GmObjLayout m_tou;
        /// <summary>
        /// Phase value: 0 show pending, 1 shown, 2 agree tapped, 3 closing or closed. Each
        /// coroutine sets the next value before its first yield, so each coroutine starts only
        /// once.
        /// </summary>
        int m_state;
        /// <summary>
        /// While true, OnUpdate greys the OK button every frame; NoNameDialogOpen sets it and
        /// OnTapWarningOK clears it.
        /// </summary>
        bool m_NoName; // true = 名前が未入力

        public SceneEntryName(string name, int groupID)
            : base(name, groupID)
        {
        }

        public override void OnPreInit()
        {
            base.OnPreInit();
            Debug.Log("SceneName : " + name);
        }

        public override void OnInit()
        {
            base.OnInit();
            Debug.LogError(("SceneEntryName Start!!!!!!!!!!!!!"));

            GmXMLLayout l_xml_layout = new GmXMLLayout();

            // The layout file is loaded only when the base scene has not already supplied a
            // layout.
            if (layout == null)
            {
                layout = l_xml_layout.LoadFile("Layout/OP/LayoutEntryName", this, 0) as GmObjLayout;
            }

            // These lookups are used without null checks, so the layout must contain objects with
            // these names and types.
            GmObjSprite l_bg3 = layout.FindObject("bg3") as GmObjSprite;
            GmObjSprite l_setting_name = layout.FindObject("setting_name") as GmObjSprite;
            GmObjSprite l_dialog = layout.FindObject("dialog") as GmObjSprite;
            GmObjUIButton l_ok_btn = layout.FindObject("ok_btn") as GmObjUIButton;
            m_Text = layout.FindObject("editName") as GmObjEditText;
            m_Text.mIsForEdit = true;

            // Every name-entry widget stays hidden until CloseTOU shows them after the terms are
            // accepted.
            l_bg3.visible = false;
            l_setting_name.visible = false;
            l_dialog.visible = false;
            l_ok_btn.visible = false;
            m_Text.visible = false;

            {
                m_Text.SetText(string.Empty);
            }

            // リリース用処理
            if (GmMain.IsRelease)
            {
                m_Text.SetText(string.Empty);
            }

            GmMain.GetBaseLayout().AddObject(layout);

            fadeOutListener = GmMain.GetWhiteFadeListener();
            
            // The panel is loaded with the same XML loader and this scene as owner, but it is kept
            // apart from layout.
            m_tou = l_xml_layout.LoadFile("Layout/Etc/LayoutEtcTermsofuse", this, 0) as GmObjLayout;
            m_tou.visible = false;
            m_tou.SetLayerChildAll(GmObjDraw.LAYER.USER_01);
            // Moves the panel 280 units along Y from its position in the layout file.
            m_tou.posY += 280.0f;
            // BaseLayoutに追加
            GmMain.GetBaseLayout().AddObject(m_tou);

            // スクロールオブジェクトの設定
            GmObjLayoutScroll l_Scroll = m_tou.FindObject("スクロールレイアウト") as GmObjLayoutScroll;
            GmObjLayer l_layer = m_tou.FindObject("DialogClipping") as GmObjLayer;
            // Scroll children are drawn on the clipping layer USER_02, a different layer from the
            // USER_01 used for the rest of the panel.
            l_layer.layer = GmObjDraw.LAYER.USER_02;
            l_Scroll.SetLayerChildAll(l_layer.layer);
            l_Scroll.OnInit();
            // Touch関連
            GmMain.GetBaseLayout().touchListener = this;
            // The title first shows the terms-of-use key; CloseTOU rebuilds it with the name-entry
            // key at the same position.
            buildTitle("SCENE_ETC_TERMSOFUSE");
            setVisiblePrevButton(false);
            setPosTitle(0.0f, 90.0f);
            m_state = 0;
            m_NoName = false;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (m_NoName)
            {
                ButtonOKColor();
            }
            switch (m_state)
            {
                case 0:
                    GmMain.gGmMain.StartCoroutine(ShowTOU());
                    break;
                case 2:
                    GmMain.gGmMain.StartCoroutine(CloseTOU());
                    break;
            }
        }
        IEnumerator ShowTOU()
        {
            // In Unity, StartCoroutine runs the body up to the first yield before returning, so
            // m_state is already 1 on the next OnUpdate and no second coroutine starts.
            m_state = 1;
            m_tou.visible = true;

            m_tou.SetAndPlayAnimObjAll(new GmObjAnimDefault.MoveListener(0.1f, 640.0f, 0.0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN), 1);

            // Waits one frame at a time until every animation on the panel has stopped; m_state
            // stays 1 until the agree tap.
            while (!m_tou.IsStopAnimObjAll())
            {
                yield return 0;
            }
        }

        IEnumerator CloseTOU()
        {
            m_state = 3;
            m_tou.visible = true;
            // Same move parameters as ShowTOU, but in the OUT direction.
            m_tou.SetAndPlayAnimObjAll(new GmObjAnimDefault.MoveListener(0.1f, 640.0f, 0.0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT), 1);

            while (!m_tou.IsStopAnimObjAll())
            {
                // Touch on the panel stays disabled on every frame of the slide-out.
                m_tou.touchEnable = false;
                yield return 0;
            }
            m_tou.Release();
            // Waits five more frames after the release before looking up and showing the name
            // widgets.
            for (int i = 0; i < 5; i++)
            {
                yield return (0);
            }
            GmObjSprite l_bg3 = layout.FindObject("bg3") as GmObjSprite;
            GmObjSprite l_setting_name = layout.FindObject("setting_name") as GmObjSprite;
            GmObjSprite l_dialog = layout.FindObject("dialog") as GmObjSprite;
            GmObjUIButton l_ok_btn = layout.FindObject("ok_btn") as GmObjUIButton;
            m_Text = layout.FindObject("editName") as GmObjEditText;

            l_bg3.visible = true;
            l_setting_name.visible = true;
            l_dialog.visible = true;
            l_ok_btn.visible = true;
            m_Text.visible = true;

			{
				// Sets a fixed non-empty name, which the release branch below replaces with an
				// empty string.
				m_Text.SetText("ヤマノ");
			}

            // リリース用処理
            if (GmMain.IsRelease)
            {
                m_Text.SetText(string.Empty);
            }
            buildTitle("SCENE_ENTRY_NAME");
            setVisiblePrevButton(false);
            setPosTitle(0.0f, 90.0f);
        }

        public void OnTapAgree(GmObjUIButton touchObj)
        {
            Debug.Log("OnTapAgree");
            // The next OnUpdate sees 2 and starts CloseTOU.
            m_state = 2;
        }
        /// <summary>
        /// リリース時のオーバーライド用メソッド.
        /// </summary>
        public override void OnRelease()
        {
            base.OnRelease();

            // BaseLayoutから個々のシーンレイアウトを登録解除
            GmMain.GetBaseLayout().ReleaseObject("EntryName");

            // そしてBaseLayout自体を登録解除
            GmMain.GetBaseLayout().ReleaseObject("BaseLayout");
            // Touch関連
            GmMain.GetBaseLayout().touchListener = null;
        }



        public void OnTapButton(GmObjUIButton touchObj)
        {
            // The name is written to GameDocument before the empty check, so an empty entry is
            // also stored.
            Debug.LogWarning("名前登録 : " + m_Text.GetText());
            GameDocument.Doc.setUserName(m_Text.GetText());
            //名前が空だったら
            if (m_Text.GetText() == string.Empty)
            {
                // An empty name opens an OK popup and sends no request.
                PopUpOpen(GmScene.POPUP_TYPE.OK, 1, 260, string.Empty, "\n名前を入力してください", string.Empty);
                return;
            }

            // The name is the request's only parameter; the base scene handles failure, and
            // OnWWWSuccess handles success.
            wwwParamList.Add(m_Text.GetText());
            WWWStart("WWW/System/WWW_isNgWord", this, 0);          
        }

        public override void OnWWWSuccess(int wwwNo)
        {
            base.OnWWWSuccess(wwwNo);
            // Does not check wwwNo; the only request this scene sends is the word check.
            nextScene = "SCENE_ENTRY_CHARA";
        }
        /// <summary>
        /// 名前入力確認ダイアログの表示.
        /// </summary>
        void NoNameDialogOpen()
        {
            // Shows the confirmation dialog, then locks the OK button at normal scale and the text
            // field, so only the dialog takes input.
            m_NoName = true;
            GmObjLayout l_NoDialog = layout.FindObject("NoNameDialog") as GmObjLayout;
            l_NoDialog.visible = true;

            GmObjUIButton l_ok_btn = layout.FindObject("ok_btn") as GmObjUIButton;//OKボタン
            l_ok_btn.touchEnable = false;
            l_ok_btn.scaleX = 1.0f;
            l_ok_btn.scaleY = 1.0f;
            
            m_Text.touchEnable = false;
        }
        /// <summary>
        /// 確認ダイアログオープン中のOKボタン色変更
        /// </summary>
        void ButtonOKColor()
        {
            GmObjUIButton l_ok_btn = layout.FindObject("ok_btn") as GmObjUIButton;//OKボタン
            // Calls SetColor only when the red channel is not exactly 0.5, which avoids setting
            // the colour again on every frame.
            if (l_ok_btn.colorR != 0.5f)
            {
                l_ok_btn.SetColor(0.5f, 0.5f, 0.5f);
            }
        }
        /// <summary>
        /// 名前入力確認ダイアログのOKボタン.
        /// </summary>
        /// <param name="touchObj"></param>
        public void OnTapWarningOK(GmObjUIButton touchObj) 
        {
            // Undoes the dialog and the input locks of NoNameDialogOpen; it does not change the
            // button's colour or scale.
            m_NoName = false;
            GmObjLayout l_NoDialog = layout.FindObject("NoNameDialog") as GmObjLayout;
            l_NoDialog.visible = false;

            GmObjUIButton l_ok_btn = layout.FindObject("ok_btn") as GmObjUIButton;//OKボタン
            l_ok_btn.touchEnable = true;

            m_Text.touchEnable = true;
        }


        // ここから Touch関連
        public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
        {
        }
        /// <summary>
        /// Each touch callback here has an empty body, so touch events sent to this listener have
        /// no effect.
        /// </summary>
        public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
        {
        }
        public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
        {
        }
        public void OnTap(float x, float y, GmObjDraw touchObj)
        {
        }
        public void OnLongTouch(float x, float y, GmObjDraw touchObj)
        {
        }
    }
}
