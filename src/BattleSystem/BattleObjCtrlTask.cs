/*
 * Turns raw touch requests into selection, drag and release requests for map objects and battle
 * cards. receiveRequest records the touch position and grants at most one selection, a map object
 * or a card, whichever arrives first. That selection holds until Touch_Rel. While it lasts, update
 * enqueues a move request on every call unless the menu is open. Touch_Rel enqueues the matching
 * released request and clears both flags.
 */
using System;
using UnityEngine;

namespace BattleSystem{
// ユーザのタッチ入力に対応した、マップオブジェクトの移動指令をリクエストにキューイングする
public class BattleObjCtrlTask : Task.BattleTask
{
	// 今回タッチ位置
	float m_touchX=0;
	float m_touchY=0;
	// 前回タッチ位置
	float m_prevX=0;
	float m_prevY=0;
	/// <summary>
	/// Delta between the last two Touch_Move positions. m_touchcnt counts update calls while
	/// touched, and vecX/vecY read 0 until it exceeds 1.
	/// </summary>
	float m_vecX=0;
	float m_vecY=0;
	int m_touchcnt=0;
	bool m_istouch = false;
	// マップオブジェクトを刷すインフラグ。一度セットされると、タッチリリースまで更新しない。
	bool m_isMapObjSelect = false;
	bool m_isCardSelect = false;
	//------------------------------------------------
	// constructor
	//------------------------------------------------
	public BattleObjCtrlTask(){
	}

	//------------------------------------------------
	// property
	//------------------------------------------------

	// 入力後の移動ベクトル
	public float vecX{
		get{
			if(m_touchcnt<=1){
				return 0;
			}
			return m_vecX;
		}
	}

	public float vecY{
		get{
			if(m_touchcnt<=1){
				return 0;
			}
			return m_vecY;
		}
	}

	// 入力座標
	public float touchX{
		get{
			return m_touchX;
		}
	}

	public float touchY{
		get{
			return m_touchY;
		}
	}

	//------------------------------------------------
	// override methods
	//------------------------------------------------
	public override void receiveRequest(RequestParam req){
        switch ( req.reqid ) {
        case ReqID.Touch_Down:
			m_istouch = true;
            break;
        case ReqID.Touch_Move:
			{
			// These casts unbox, so the two values must be boxed floats. The previous position is
			// not reset on Touch_Down, so a touch's first delta is measured from the earlier
			// touch's last point.
			float px = (float)req.param[0];
			float py = (float)req.param[1];
			m_touchX = px;
			m_touchY = py;
			m_vecX = m_touchX-m_prevX;
			m_vecY = m_touchY-m_prevY;
			m_prevX = px;
			m_prevY = py;
			}
            break;
        case ReqID.Touch_Rel:
			m_istouch=false;
			m_touchcnt=0;
			{
			RequestParam p=RequestParam.pop();
			if( m_isMapObjSelect ) {
				p.reqid = ReqID.MapObj_Released;
			}
			if( m_isCardSelect ) {
				p.reqid = ReqID.BatCard_Released;
			}
			m_isMapObjSelect = false;
			m_isCardSelect = false;
			p.enqueueRequest();
			}
            break;
        case ReqID.Touch_Block:
			// マップオブジェクトに触れた。OnceRelに達するまで動かしつづける。
			if( m_isCardSelect ) {
				break;
			}
			if( m_isMapObjSelect ) {
				break;
			}
			// The two checks above keep map and card selection mutually exclusive until the next
			// Touch_Rel.
			m_isMapObjSelect = true;
			{
			// These unboxing casts need boxed ints in the three params.
			int id=(int)req.param[0];
			int x=(int)req.param[1];
			int y=(int)req.param[2];
			RequestParam p=RequestParam.pop();
			p.reqid = ReqID.MapObj_Selected;
            p.pushValue( 0, id );
            p.pushValue( 1, x );
            p.pushValue( 2, y);
			p.enqueueRequest();
			}
            break;
        case ReqID.Touch_BatCard:
			// カードに触れた。OnceRelに達するまでカスタマイズ画面をひらくための選択状態固定をしつづける。
			if( m_isMapObjSelect ) {
				break;
			}
			if( m_isCardSelect ) {
				break;
			}
			m_isCardSelect = true;
			{
			int cardId=(int)req.param[0];
			RequestParam p=RequestParam.pop();
			p.reqid = ReqID.BatCard_Selected;
            p.pushValue( 0, cardId );
			p.enqueueRequest();
			}
            break;
        case ReqID.DebugMode:
            // Turns this task off.
            isActive = false;
            break;
        }
    }

    public override void init(){
		// Selection flags are left as they were.
		m_touchcnt = 0;
		m_istouch = false;
    }

    public override void update(){
		//メニュー操作のときはタッチによるリクエスト生成を行わない。
    	if( BattleMenuTask.isMenuMode() ) {
    		return;
    	}
			
		if(m_istouch) {
		 	m_touchcnt++;	
		}
		// マップブロックをドラッグしていることを送信
		if( m_isMapObjSelect ) {
			RequestParam req= RequestParam.pop();
			req.reqid = ReqID.MapObj_Move;
            req.pushValue( 0, touchX );
            req.pushValue( 1, touchY);
			req.enqueueRequest();
			return;
		}
		// カードをドラッグ移動していることを送信
		if( m_isCardSelect ) {
			RequestParam req= RequestParam.pop();
			req.reqid = ReqID.Nonce;
			// A request goes out on every call. It becomes BatCard_Move only when there was
			// horizontal movement; otherwise it stays Nonce, carrying the same x.
			if( Math.Abs(vecX) > 0 ) {
				// 移動が発生した場合のみ、リクエストする
				req.reqid = ReqID.BatCard_Move;
			}
            req.pushValue( 0, touchX );
			req.enqueueRequest();
			return;
		}
    }

    public override void finalize(){
		Debug.Log("---[BattleObjCtrlTask destroy]---");	
    }

}
}
