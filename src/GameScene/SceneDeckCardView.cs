/*
 * Shows one card enlarged on its own scene and returns to the previous scene on any tap. The card
 * id comes from the first scene parameter. A nested singleton, CardViewMover, loops between two
 * interpolation states that move a vertical offset from 0 to 25 and back. process() reads that
 * offset through movX and movY and adds it to the card's home position. The mover only advances
 * when its OnUpdate is called, and process() only moves the card after OnInit has built it.
 */
using UnityEngine;

using WelteNix;
using User;

namespace GameScene {
/// <summary>
/// 編成画面（カード全体表示）
/// </summary>
class SceneDeckCardView : Scene ,GmInputManager.TouchListener
{
    /// <summary>
    /// Built in OnInit and null until then, which is why process() checks it before moving the
    /// card.
    /// </summary>
    private DeckLayout.LayoutDeckCard		m_card;				//	カード

    /// <summary>
    /// The card's resting position, set in OnInit; process() adds the mover's offsets to it on each
    /// call.
    /// </summary>
    private float							m_posHomeX;
    private float							m_posHomeY;
    /// <summary>
    /// Last offsets read from CardViewMover, starting at 0 so the first placement is the home
    /// position.
    /// </summary>
    private float							m_posOfsX;
    private float							m_posOfsY;


    //==============================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name">シーン名</param>
    /// <param name="groupID">シーングループID</param>
    public SceneDeckCardView(string name, int groupID) :
        base(name, groupID)
    {

    }

    //==============================================
    /// <summary>
    /// シーン初期化
    /// </summary>
    public override void OnInit() {

        base.OnInit();


        int		cardid	= 0;
        int		attr	= 0;
        string	name	= string.Empty;

        //	パラメータ

        if (nextParam[0] is int) {
            // Any non-int first parameter leaves cardid at 0. SceneDeckDetail.OnTap stores the
            // card id in this slot before switching to this scene.
            cardid = (int)nextParam[0];
        }

        m_posHomeX		= -65.0f;
        m_posHomeY		= 120.0f;
        m_posOfsX		= 0.0f;
        m_posOfsY		= 0.0f;

        //	カード情報
        attr = GameDocument.Doc.Card_getAttribute(cardid);
        name = GameDocument.Doc.Card_getName(cardid);

        //	レイアウト生成
        m_card = new DeckLayout.LayoutDeckCard(layout);
        // Builds the card at the LL size from its id and attribute, using the same card layout
        // class as the detail screen.
        m_card.buildLyt(cardid, attr, DeckLayout.LayoutDeckCard.CardSize.LL);
        m_card.setPos(m_posHomeX, m_posHomeY);

        setVisiblePrevButton(true);
        setTitleText(name);
        setTitleSize(18);

        layout.posY = 30.0f;
        layout.sizeOrgHeight = 610.0f;

        //	タッチリスナー設定
        layout.touchListener = this;

    }

    //==============================================
    /// <summary>
    /// 終了
    /// </summary>
    public override void OnRelease() {

        base.OnRelease();
    }

    //==============================================
    public void process() {

        // The offsets come from the shared CardViewMover singleton, so every reader sees the same
        // values; reading them creates the singleton if it does not exist yet.
        m_posOfsX = CardViewMover.movX;
        m_posOfsY = CardViewMover.movY;

        if (m_card != null) {
            m_card.setPos(m_posHomeX + m_posOfsX, m_posHomeY + m_posOfsY);
        }

    }

    //==============================================
    public override void OnUpdate() {

        base.OnUpdate();
    } 

    //==============================================
    /// <summary>
    /// タッチ開始
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTouchBegan(float x, float y, GmObjDraw touchObj) {
    }

    /// <summary>
    /// タッチ移動
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTouchMoved(float x, float y, GmObjDraw touchObj) {

    }

    /// <summary>
    /// タッチ終了
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTouchEnded(float x, float y, GmObjDraw touchObj) {
    }

    /// <summary>
    /// タップ
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnTap(float x, float y, GmObjDraw touchObj) {

		// A tap anywhere on the layout leaves the scene, since touchObj and the position are not
		// checked.
		prevSceneChange();

    }

    /// <summary>
    /// ロングタッチ
    /// </summary>
    /// <param name="x">経過位置</param>
    /// <param name="y">経過位置</param>
    /// <param name="touchObj">経過</param>
    public void OnLongTouch(float x, float y, GmObjDraw touchObj) {
    }

    /// <summary>
    /// Singleton with a private constructor and a lazily created Instance that drives a looping
    /// up-and-down offset through two interpolations.
    /// </summary>
    public class CardViewMover {

        private CardViewMover() {
            m_interpolationX	= new WelteNix.Interpolation();
            m_interpolationY	= new WelteNix.Interpolation();
            m_isfirst			= false;
            // -1 differs from m_stateNext 0, so the first OnUpdate enters state 0 with m_isfirst
            // true and starts its interpolations.
            m_state				= -1;
            m_stateNext			= 0;
        }
        WelteNix.Interpolation	m_interpolationX;
        WelteNix.Interpolation	m_interpolationY;
        bool					m_isfirst;
        int						m_state;
        int						m_stateNext;

        //==========================================
        // ステート
        //
        void state00() {
            if (m_isfirst) {
                m_interpolationX.init(0.0f, 60.0f, 0.0f, 0.0f, WelteNix.Interpolation.MOVE_TYPE.SIN,WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                // Y goes from 0 to 25 while X stays at 0; state01 swaps the two Y values, so as
                // long as OnUpdate keeps being called the offset runs 0, 25, 0, 25 and so on.
                m_interpolationY.init(0.0f, 60.0f, 0.0f, 25.0f, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                m_interpolationX.start();
                m_interpolationY.start();

            }
            // Both interpolations must finish; the new state is only entered on the next OnUpdate,
            // which then flags it as first.
            if (m_interpolationX.isEnd() && m_interpolationY.isEnd()) {
                m_stateNext = 1;
            }
        }

        void state01() {
            if (m_isfirst) {

                m_interpolationX.init(0.0f, 60.0f, 0.0f, 0.0f, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                m_interpolationY.init(0.0f, 60.0f, 25.0f, 0.0f, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                m_interpolationX.start();
                m_interpolationY.start();
            }
            if (m_interpolationX.isEnd()  && m_interpolationY.isEnd()) {
                m_stateNext = 0;
            }
        }


        //==========================================
        public void OnUpdate() {
            bool isFirst = false;

            // A state change sets m_isfirst for exactly one call, so each state initialises and
            // starts its interpolations once on entry.
            if (m_state != m_stateNext) {
                m_state = m_stateNext;
                isFirst = true;
            }
            m_isfirst = isFirst;

            switch (m_state) {
                case 0:
                    state00();
                    break;

                case 1:
                    state01();
                    break;

                default:
                    break;
            }

            // Updated after the state handler, so a phase started above is already advanced in the
            // same call.
            m_interpolationX.update();
            m_interpolationY.update();
        }

        static CardViewMover	instance;

        public static CardViewMover Instance {
            get {

                // Created on first access and held in the static field from then on.
                if (instance == null) {
                    instance = new CardViewMover();
                }
                return instance;
            }
        }

        public static float movX {
            get {

                // Current interpolated value, cast to float.
                return (float)(Instance.m_interpolationX.value);
            }
        }
        public static float movY {
            get {

                return (float)(Instance.m_interpolationY.value);
            }
        }


    }



}
}
