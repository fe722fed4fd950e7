/*
 * A single lazily created popup shows a tutorial message. The constructor builds all of its
 * sprites, the text and the OK button once, on one full-screen layout. Open looks up the message
 * by id, grows the middle strip by the number of newlines, places every part relative to the given
 * top-left point, attaches the layout to the base layout and starts the slide-in. Close slides the
 * popup out and detaches it. If Open is called while the popup is still attached, it first closes
 * the popup and then replays Open with the stored id and position. The main, lower and title
 * layouts lose touch once the popup has slid in and get it back after it slides out.
 */
using UnityEngine;
using System;
using WelteNix;
using System.Collections;

namespace Tutorial
{
public class TutorialWindow
{
	// ポップアップ背景の最小高さ
	private const float POPUP_MIN_HEIGHT = 275f;

	/// <summary>
	/// Created only by the Instance getter on first access, since the constructor is private.
	/// </summary>
	private static TutorialWindow instance = null;                 	// TutorialWindowのインスタンス

	private GmObjDraw.LAYER    m_layer;

	private GmObjLayout		m_lyt;									// 全体レイアウト
	private GmObjSprite		m_top;									// ポップアップ上辺
	private GmObjSprite		m_middle;								// ポップアップ背景
	private GmObjSprite		m_bottom;								// ポップアップ下辺
	private GmObjText		m_text;									// メッセージテキスト
	private GmObjSprite		m_icon;									// 表示するキャラアイコン
	private GmObjSprite		m_icon_window;							// アイコンポップアップ

	/// <summary>
	/// The constructor passes this object and the handler names as strings, so OnTapOKButton and
	/// the two other handlers must keep those exact names.
	/// </summary>
	private GmObjUIButton	m_player_stting_btn_ok;					// ok button

	private float			m_popupHeight;							// ポップアップの高さ
	/// <summary>
	/// Kept so that a deferred reopen can replay Open and so the OK callback can report which
	/// message was shown.
	/// </summary>
	private string			m_textid;								// ポップアップ表示メッセージのID

	/// <summary>
	/// Together with m_posY, this stores the last requested top-left point so closeMoveOutAfterOpen
	/// can reopen at the same spot.
	/// </summary>
	private float			m_posX;	
	private float			m_posY;	

	/// <summary>
	/// When a flag is false, no animation is started, but the coroutines still wait on
	/// IsStopAnimObjAll and then snap the layout into place.
	/// </summary>
	private bool			m_moveInFlag;
	private bool			m_moveOutFlag;

	// コンストラクタ
	private TutorialWindow()
	{
		m_textid = null;

		m_layer = GmObjDraw.LAYER.SYS_FRONT;

		// パス・リソース名定義
		string texture_path = "Graphic/Texture/tutorial/" + "window_middle";


		string prefabPath = "Graphic/Prefab/tutorial/tutorial_window";
		string prefabWindow = "Graphic/Texture/tutorial/" + "icon_window";

		string asset_misato = "Graphic/Prefab/tutorial/tutorial_misato_icon";

		m_lyt = new GmObjLayout("tutorial_window", m_layer,0,0,GmDefine.SCR_W,GmDefine.SCR_H);
		m_top = new GmObjSprite("top", prefabPath, null, 0, m_layer, 50, 0, 0, 0, 0,GmObjDraw.ANCHOR.TOP_LEFT,1,true,0, 0);
		m_middle = new GmObjSprite("middle", texture_path, null, 0, m_layer, 50, 0, 0, 0, 0,GmObjDraw.ANCHOR.TOP_LEFT,1,true,0, 0);
		m_bottom = new GmObjSprite("bottom", prefabPath, null, 0, m_layer, 50, 0, 0, 0, 0,GmObjDraw.ANCHOR.TOP_LEFT,1,true,0,0);

		m_text = new GmObjText("tutorial_text", string.Empty, m_layer, 51, 0, 0, 0, 0, 20,GmObjDraw.ANCHOR.TOP_LEFT, GmObjText.ALIGN.LEFT);
		m_icon = new GmObjSprite("icon", asset_misato, null, 0, m_layer, 51, 0, 0, 0, 0,GmObjDraw.ANCHOR.TOP_LEFT,1,true,0, 0);
		m_icon_window=new GmObjSprite("icon_window", prefabWindow, null, 0, m_layer, 52, 0, 0, 0, 0,GmObjDraw.ANCHOR.TOP_LEFT,1,true,0, 0);

		// OKボタン
		m_player_stting_btn_ok	= new GmObjUIButton("player_stting_btn_ok","Graphic/Prefab/common/sys_smallok", null, 0, m_layer, 51, 0, 0, 0, 0, 
														GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, this, "OnTapOKButton", "OnLongTouchOKButton","OnTouchBeganOKButton");

		// ポップアップに含まれるオブジェクトを全体レイアウトに登録
		m_lyt.AddObject(m_top);
		m_lyt.AddObject(m_middle);
		m_lyt.AddObject(m_bottom);
		m_lyt.AddObject(m_text);
		m_lyt.AddObject(m_icon);
		m_lyt.AddObject(m_icon_window);

		m_lyt.AddObject(m_player_stting_btn_ok);

		// アニメーション番号指定
		m_top.texAnimNo = 0;
		// The top and bottom edges come from the same prefab and differ only by animation frame, 0
		// for the top and 2 for the bottom.
		m_bottom.texAnimNo = 2;

		m_popupHeight = POPUP_MIN_HEIGHT;

		TapOKButtonCallback = null;
		// Both slide animations are on by default until a caller turns them off through the
		// setters.
		m_moveInFlag = true;
		m_moveOutFlag = true;
	}

	/// <summary>
	/// インスタンス
	/// </summary>
	public static TutorialWindow Instance {
		get {
			if( instance == null ) {
				instance = new TutorialWindow();
			}
			return instance;
		}
	}

	/// <summary>
	/// OKボタンタップ時のコールバック登録用プロパティ
	/// </summary>                                               
	public System.Action<string> TapOKButtonCallback { set; get; }

	/// <summary>
	/// MOVEIN動作フラグ
	/// </summary>
	public bool moveInFlag { set { m_moveInFlag = value; } }

	/// <summary>
	/// MOVEOUT動作フラグ
	/// </summary>
	public bool moveOutFlag { set { m_moveOutFlag = value; } }


	public void Open( string textid, float posX, float posY )
	{
		m_textid = textid;
		m_posX = posX;
		m_posY = posY;

		// 他のチュートリアルポップアップが出ていたら、一旦消してから表示する
		if( this.m_lyt.parent!=null){
			// A popup is already attached, so it is slid out first. The callback reopens it with
			// the id and position just stored, and nothing is laid out on this call.
			GmMain.gGmMain.StartCoroutine(closeMoveOut(this.closeMoveOutAfterOpen));
			return;
		}

		// チュートリアルデータを引っ張ってくる
		var temp = Data.Instance.get(textid);

		// ポップアップ高さの設定
		UnityEngine.Debug.Log( "textid : " + textid );
		// The height is reset on every call so growth from a longer earlier message does not carry
		// over.
		m_popupHeight = POPUP_MIN_HEIGHT;

		// 文字列中の\nの総数を取ってくる
		int newlineNum = temp.text.Length - temp.text.Replace("\n", string.Empty).Length;

		// 改行が入っていたら、変数分ポップアップボックスを大きくする
		if (newlineNum >= 5) {
			// Up to 5 newlines keeps the base height. For example, 7 newlines gives addHeight 2,
			// so the height is 275 + 60 = 335.
			int addHeight = newlineNum - 5;
			m_popupHeight += (30 * addHeight);
		}

		// 上辺位置を設定
		m_top.posX = m_posX;
		m_top.posY = m_posY;

		// 背景位置をセットする
		m_middle.posX = m_top.posX;
		m_middle.posY = m_top.posY + 11;

		// 背景の高さをセット
		m_middle.sizeHeight = m_popupHeight;

		// 下辺位置をセットする
		m_bottom.posX = m_top.posX;
		// With the default height of 275 and posY 320, the bottom edge lands at 320 + 275 + 10 =
		// 605.
		m_bottom.posY = m_popupHeight + m_top.posY + 10;

		// メッセージの設定
		m_text.SetText( temp.text );

		// メッセージテキストの位置をセットする
		m_text.posX = m_top.posX + 180;
		m_text.posY = m_top.posY + 50;

		// 人物アイコン差し込み
		int face=temp.faceno;
		// A face number outside 1 to 16 leaves texAnimNo unchanged, so the icon from the previous
		// popup stays.
		if( face >= 1 && face <= 16 )
		{
			m_icon.texAnimNo = face;
		}

		// キャラアイコンの位置をセットする
		m_icon.posX = m_top.posX + 35;
		m_icon.posY = m_top.posY + 40;

		// アイコン枠の位置をセットする
		m_icon_window.posX = m_top.posX + 25;
		m_icon_window.posY = m_top.posY + 40;

		// OKボタンの位置をセットする
		m_player_stting_btn_ok.posX = GmDefine.SCR_W / 2;
		// The button is centred on the screen whatever posX is. Its height offset depends on the
		// bottom sprite's size, so the bottom sprite must exist before this line runs.
		m_player_stting_btn_ok.posY = m_top.posY + m_popupHeight - (m_bottom.sizeHeight + 20);

		// 自分を最前面に登録し、画面内へ移動させる
		GmMain.GetBaseLayout().AddObject( m_lyt );
		// The layout is attached before the slide-in starts, which also makes m_lyt.parent
		// non-null for the next Open's check.
		GmMain.gGmMain.StartCoroutine(openMoveIn());
	}

	/// <summary>
	/// レイヤーを指定する
	/// </summary>
	public void setLayer(GmObjDraw.LAYER layer)
	{
		m_layer = layer;
		// The layout and every child are moved, so all the popup's parts stay on one layer.
		m_lyt.layer = m_layer;
		m_lyt.SetLayerChildAll (m_layer);
	}

	/// <summary>
	/// TutorialWindowを中央に持ってくる
	/// </summary>
	public float centerPosX{ get { return (GmDefine.SCR_W - 551) / 2; } }
	public float centerPosY{ get { return 320; } }
	
	/// <summary>
	/// ポップアップを開く
	/// </summary>
	/// <param name="textid">表示するメッセージの文字列ID</param>
	public void Open( string textid ) { this.Open (textid, centerPosX, centerPosY); }

	/// <summary>
	/// タッチ有効フラグ取得
	/// </summary>	
	public bool touchEnable { get { return GmMain.GetBaseLayout().touchEnable; } }

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void Close()
	{
		// No callback is passed, so the popup just leaves, and touch comes back on the main
		// layouts when the slide-out finishes.
		GmMain.gGmMain.StartCoroutine(closeMoveOut());
	}

	/// <summary>
	/// 上から降りてくる動きを抜き出したコルーチン
	/// </summary>
	private IEnumerator openMoveIn(Action OnMoveInEnd = null){
		if( m_moveInFlag ){
			m_lyt.SetAndPlayAnimObjAll( new GmObjAnimDefault.MoveListener(0.1F,GmDefine.SCR_W,0,GmObjAnimDefault.MoveListener.MOVE_TYPE.IN),1 );
		}
		// Waits one frame at a time until every child animation has stopped.
		while(!m_lyt.IsStopAnimObjAll()){
			yield return 0;
		}
		// Snaps to 0 so the resting position does not depend on where the animation ended.
		m_lyt.posX=0;
		if (OnMoveInEnd != null) {
			OnMoveInEnd();
		}
		// Touch on the underlying screens is turned off only after the slide-in ends, so during
		// the popup only its own button takes input.
		User.Main.GetLytMain().touchEnable=false;
		User.Main.getLytLower().touchEnable=false;
		User.Main.getLytTitle().touchEnable=false;
	}
	/// <summary>
	/// 消えていく動きを抜き出したコルーチン
	/// </summary>
	private IEnumerator closeMoveOut(Action OnMoveOutEnd = null){
		if( m_moveOutFlag ){
			m_lyt.SetAndPlayAnimObjAll( new GmObjAnimDefault.MoveListener(0.1F,GmDefine.SCR_W,0,GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT),1 );
		}
		while(!m_lyt.IsStopAnimObjAll()){
			yield return 0;
		}
		// Parks the layout off screen and clears its parent so that Open treats the popup as
		// closed.
		m_lyt.posX=GmDefine.SCR_W;
		GmMain.GetBaseLayout().RemoveObject( m_lyt );
		m_lyt.parent=null;
		// On the reopen path this callback starts the next Open before touch is re-enabled below.
		// The new slide-in turns touch off again when it ends.
		if (OnMoveOutEnd != null) {
			OnMoveOutEnd();
		}
		User.Main.GetLytMain().touchEnable=true;
		User.Main.getLytLower().touchEnable=true;
		User.Main.getLytTitle().touchEnable=true;
	}

	/// <summary>
	/// openを同時に呼ぶと重なったり端末によって落ちたりしてしまうので、
	/// open前にclose用のコールバックとして使う
	/// </summary>
	private void closeMoveOutAfterOpen(){
		// By now m_lyt.parent is null, so this call takes the normal layout path instead of
		// closing again.
		this.Open (this.m_textid, this.m_posX, this.m_posY);
	}

	/// <summary>
	/// OKボタンタップ時
	/// </summary>
	private void OnTapOKButton( GmObjUIButton touchObj )
	{
		// TapOKButtonCallbackが設定されていたら呼び出す
		if( TapOKButtonCallback != null )
		{
			// Passes the id of the message being shown, so one callback can tell popups apart. The
			// popup does not close itself here.
			TapOKButtonCallback( m_textid );
		}
	}

	/// <summary>
	/// OKボタン長押し時
	/// </summary>
	private void OnLongTouchOKButton( GmObjUIButton touchObj ){}
	/// <summary>
	/// OKボタンタッチ（押している間は連続で呼ばれる
	/// </summary>
	private void OnTouchBeganOKButton( GmObjUIButton touchObj ){}

	}
}
