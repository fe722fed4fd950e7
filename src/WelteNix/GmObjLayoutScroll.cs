/*
 * Scrolls a layout's children by moving the layout itself: each update OnUpdate sets the position
 * to the start position minus scrollX/scrollY, and the clipping offsets add the scroll back. Touch
 * handlers turn drag deltas into a per-axis velocity that OnUpdate applies and decays, and on
 * release the strongest recent delta becomes the fling speed. When paging is enabled and no finger
 * is down, OnUpdate instead snaps to the nearest page, then fires a reflection callback once and
 * plays a slide sound. An optional vertical scroll bar made of six sprites is built in OnInit and
 * repositioned by ScrollBarUpdate on every update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

namespace WelteNix
{
// =============================================================================
// スクロール用にレイアウトのスーパークラスを特化
// =============================================================================
public class GmObjLayoutScroll : GmObjLayout
{
	//--- property ---
	// オブジェクト位置のベース
	public float					startPosX { get; set; }
	/// <summary>
	/// Captured from posX/posY in OnInit; OnUpdate recomputes posX/posY from these, so writing posX
	/// directly after OnInit is overwritten on the next update.
	/// </summary>
	public float					startPosY { get; set; }
	// スクロール限界値
	public float					scrollMaxX { get; set; }
	/// <summary>
	/// Total content extent; a zero passed to the constructor becomes the view size in OnInit, and
	/// the scrollable range per axis is 0 to scrollMax minus view size, floored at 0.
	/// </summary>
	public float					scrollMaxY { get; set; }
	// 現在スクロール値
	public float					scrollX { get; set; }
	/// <summary>
	/// Subtracted from the start position, so a larger value moves the content toward smaller
	/// coordinates.
	/// </summary>
	public float					scrollY { get; set; }
	// ページ分割可能に設定
	public bool						pageEnableX { get; set; }
	public bool						pageEnableY { get; set; }
	// 現在ページ
	public int						currentPageX { get; set; }
	/// <summary>
	/// Set only when a page target is chosen after release, by rounding scroll divided by view size
	/// to the nearest whole page.
	/// </summary>
	public int						currentPageY { get; set; }
	// ページが変わった時のイベントコールバック
	public object					eventCallbackObject { get; set; }
	/// <summary>
	/// Looked up by name on eventCallbackObject through reflection, public or not, and invoked with
	/// this layout as its only argument once paging settles.
	/// </summary>
	public string					pageChangeEventCallbackMethodName { get; set; }
	// スクロールバー表示
	public bool						isScrollBarVisible { get; set; }
	public bool						isClipCameraInit { get; set; }
	// スクロールバー座標
	public float					scrollBarPosX { get; set; }
	public float					scrollBarPosY { get; set; }
	/// <summary>
	/// When true, the next touch move ends drag tracking instead of scrolling.
	/// </summary>
	public bool						isScrollLock { get; set; }

	//--- member ---
	private List<Vector2>			mMoveStack;
	/// <summary>
	/// Per-update scroll velocity in pixels; drags set it, and OnUpdate applies it and moves it one
	/// unit toward zero each time. mMoveStack keeps up to the last five drag deltas for
	/// OnTouchEnded.
	/// </summary>
	private float					mMoveX;
	private float					mMoveY;
	private bool					mIsTouch;
	private float					mPrevPosX;
	private float					mPrevPosY;
	// ページ表示用
	private float					mPageToX;
	private float					mPageToY;
	/// <summary>
	/// Cleared on touch begin so a new target page is computed after each release; mPageOK and
	/// mPageMoveSE likewise limit the callback and the sound to once per release.
	/// </summary>
	private bool					mPageToDecided;
	private bool					mPageOK;
	private bool					mPageMoveSE;
	// カメラクリップ用
	public float					mClipCameraX;
	public float					mClipCameraY;
	// スクロールバー用
	protected GmObjSprite[]			mBarSprList;

	/// <summary>
	/// isScrollBarVisible starts false here, so it must be set between construction and OnInit for
	/// the bar sprites to be built.
	/// </summary>
	public GmObjLayoutScroll(string ID, GmObjDraw.LAYER layer, float posX, float posY, float width, float height, float maxX, float maxY, 
									bool _pageEnableX, bool _pageEnableY)
									: base(ID, layer, posX, posY, width, height)
	{
		scrollMaxX = maxX;
		scrollMaxY = maxY;
		// ページ送り用
		pageEnableX = _pageEnableX;
		pageEnableY = _pageEnableY;
		isScrollBarVisible = false;
		isClipCameraInit = false;
		mClipCameraX = 0;
		mClipCameraY = 0;
		mPageMoveSE = false;
		// スクロールロック
		isScrollLock = false;
		scrollBarPosX = 0;
		scrollBarPosY = 0;

		mBarSprList = null;

		mMoveStack = new List<Vector2>();
	}
	public override void OnInit()
	{
		base.OnInit();
		// A zero maximum means the content equals the view size, which leaves that axis no scroll
		// range.
		if(scrollMaxX == 0) {
			scrollMaxX = sizeWidth;
		}
		if(scrollMaxY == 0) {
			scrollMaxY = sizeHeight;
		}
		// Scroll origin; OnUpdate derives the layout position from it.
		startPosX = posX;
		startPosY = posY;

		// レイアウトとして管理している場合はスクロールバーはレイアウトの階層に作成しないとだめ
		// そうでないとスクロールバーまでスクロールしてしまう
		if(isScrollBarVisible) {
			// Slots 0 to 2 hold the track (middle, top and bottom pieces) and slots 3 to 5 the
			// thumb; ScrollBarUpdate relies on this indexing.
			mBarSprList = new GmObjSprite[6];
			// 上下に移動可能の部分かっこ
			mBarSprList[3] = new GmObjSprite(name + "_mater_c", "SystemGraphic/ScrollBar/scroll_mater_c", null, 0, layer, 
												255, 0, 0, 0, 0, ANCHOR.TOP_LEFT, 1.0f, false, 0.0f, 0.0f, true, false);
			AddObject(mBarSprList[3]);
			// 上下に移動可能の部分上
			mBarSprList[4] = new GmObjSprite(name + "_mater_t", "SystemGraphic/ScrollBar/scroll_mater_t", null, 0, layer, 
												255, 0, 0, 0, 0, ANCHOR.TOP_LEFT, 1.0f, false, 0.0f, 0.0f, true, false);
			AddObject(mBarSprList[4]);
			// 上下に移動可能の部分下
			mBarSprList[5] = new GmObjSprite(name + "_mater_u", "SystemGraphic/ScrollBar/scroll_mater_u", null, 0, layer, 
												255, 0, 0, 0, 0, ANCHOR.TOP_LEFT, 1.0f, false, 0.0f, 0.0f, true, false);
			AddObject(mBarSprList[5]);

			// スクロールバー土台かっこ
			mBarSprList[0] = new GmObjSprite(name + "_plate_c", "SystemGraphic/ScrollBar/scroll_plate_c", null, 0, layer, 
												255, 0, 0, 0, 0, ANCHOR.TOP_LEFT, 1.0f, false, 0.0f, 0.0f, true, false);
			AddObject(mBarSprList[0]);
			// スクロールバー土台上
			mBarSprList[1] = new GmObjSprite(name + "_plate_t", "SystemGraphic/ScrollBar/scroll_plate_t", null, 0, layer, 
												255, 0, 0, 0, 0, ANCHOR.TOP_LEFT, 1.0f, false, 0.0f, 0.0f, true, false);
			AddObject(mBarSprList[1]);
			// スクロールバー土台下
			mBarSprList[2] = new GmObjSprite(name + "_plate_u", "SystemGraphic/ScrollBar/scroll_plate_u", null, 0, layer, 
												255, 0, 0, 0, 0, ANCHOR.TOP_LEFT, 1.0f, false, 0.0f, 0.0f, true, false);
			AddObject(mBarSprList[2]);
		}
		// Hides or places the bar before the first update.
		ScrollBarUpdate();
	}
	/// <summary>
	/// Only a vertical bar exists. The sprites are children of the layout, which OnUpdate shifts by
	/// minus scrollX/scrollY, so the scroll values are added back to keep the bar fixed inside the
	/// view.
	/// </summary>
	private void		ScrollBarUpdate()
	{
		bool flg = isScrollBarVisible;
		// Content that fits vertically needs no bar.
		if(scrollMaxY <= sizeHeight) flg = false;

		GmObjSprite spr;
		if(flg == false) {
			if(mBarSprList != null) {
				for(int ii = 0; ii < 6; ++ii) {
					mBarSprList[ii].visible = false;
				}
			}
			return;
		}

		// スクロールバー土台の座標は固定
		int px = (int)(sizeWidth - 16 + scrollX);

		// 土台線
		int plateSizeHeight = (int)sizeHeight - 32;
		// ゲージの長さ
		int gageSizeHeight = (int)(plateSizeHeight * sizeHeight / scrollMaxY);
		// ゲージの位置
		int gagePosY = (int)(plateSizeHeight * scrollY / scrollMaxY);

		// Example: sizeHeight 400 and scrollMaxY 800 give a track of 368, a thumb of 368*400/800 =
		// 184 and, at scrollY 200, a thumb offset of 368*200/800 = 92; the bar sits 16 pixels in
		// from the right edge and starts 16 below the top.
		spr = mBarSprList[0];
		if(spr != null) {
			spr.posX = scrollBarPosX + px;
			spr.posY = scrollBarPosY + scrollY + 16 + 8;
			// The middle piece spans the track between the 8-pixel top and bottom pieces.
			spr.sizeHeight = plateSizeHeight - 16;
			spr.visible = flg;
		}
		spr = mBarSprList[1];
		if(spr != null) {
			spr.posX = scrollBarPosX + px;
			spr.posY = scrollBarPosY + scrollY + 16;
			spr.visible = flg;
		}
		spr = mBarSprList[2];
		if(spr != null) {
			spr.posX = scrollBarPosX + px;
			spr.posY = scrollBarPosY + scrollY + 16 + plateSizeHeight - 8;
			spr.visible = flg;
		}
		spr = mBarSprList[3];
		if(spr != null) {
			spr.posX = scrollBarPosX + px;
			spr.posY = scrollBarPosY + scrollY + 16 + 6 + gagePosY;
			// Thumb body starts 6 below the thumb top and is the thumb height minus 12.
			spr.sizeHeight = gageSizeHeight - 16 + 4;
			spr.visible = flg;
		}
		spr = mBarSprList[4];
		if(spr != null) {
			spr.posX = scrollBarPosX + px;
			spr.posY = scrollBarPosY + scrollY + 16 + gagePosY;
			spr.visible = flg;
		}
		spr = mBarSprList[5];
		if(spr != null) {
			spr.posX = scrollBarPosX + px;
			spr.posY = scrollBarPosY + scrollY + 16 + gageSizeHeight - 8 + gagePosY;
			spr.visible = flg;
		}
	}
	/// <summary>
	/// Drops the bar sprite references before the base release.
	/// </summary>
	public override void		OnRelease()
	{
		mBarSprList = null;
		base.OnRelease();
	}
	public override void		OnUpdate()
	{
		// Paging runs only while no finger is down; during a drag, or with paging off, the else
		// branch applies the drag velocity instead.
		if(mIsTouch == false && (pageEnableX || pageEnableY) == true && true) {	// ページ送り
			// 目標ページが決まっていない
			if(mPageToDecided == false) {
				// 横ページ分割
				if(pageEnableX) {
					// Rounds to the nearest page: scrollX 500 with sizeWidth 320 gives 1.56 and a
					// remainder of 180, which is over half, so 2.56 truncates to page 2 at 640;
					// scrollX 400 gives page 1 at 320.
					float pp = scrollX / sizeWidth;
					float mod = scrollX % sizeWidth;
					if(mod > (sizeWidth / 2)) pp++;
					currentPageX = (int)pp;
					mPageToX = currentPageX * sizeWidth;
				}
				// 縦ページ分割
				if(pageEnableY) {
					float pp = scrollY / sizeHeight;
					float mod = scrollY % sizeHeight;
					if(mod > (sizeHeight / 2)) pp++;
					currentPageY = (int)pp;
					mPageToY = currentPageY * sizeHeight;
				}
				mPageToDecided = true;
			}

			// ok stays true while any axis is still moving, at 40 pixels per update horizontally
			// and 20 vertically, clamped so it lands exactly on the target.
			bool ok = false;
			if(pageEnableX) {
				if(mPageToX > scrollX) {
					scrollX += 40;
					if(mPageToX < scrollX) scrollX = mPageToX;
					ok = true;
				} else if(mPageToX < scrollX) {
					scrollX -= 40;
					if(mPageToX > scrollX) scrollX = mPageToX;
					ok = true;
				}
			}
			if(pageEnableY) {
				if(mPageToY > scrollY) {
					scrollY += 20;
					if(mPageToY < scrollY) scrollY = mPageToY;
					ok = true;
				} else if(mPageToY < scrollY) {
					scrollY -= 20;
					if(mPageToY > scrollY) scrollY = mPageToY;
					ok = true;
				}
			}
			// Once both axes sit on target the callback fires a single time; mPageOK then stays
			// true until the next touch begin.
			if(mPageOK == false && ok == false) {
				// イベントコールバック
				if(eventCallbackObject != null && pageChangeEventCallbackMethodName != null && pageChangeEventCallbackMethodName.Length > 0) {
					Type type = eventCallbackObject.GetType();
					MethodInfo method = type.GetMethod(pageChangeEventCallbackMethodName, 
																BindingFlags.Public | BindingFlags.Instance |
																BindingFlags.NonPublic);
					if(method != null) {
						method.Invoke(eventCallbackObject, new object[]{this});
					} else {
						Debug.Log("Button[" + name + "]のコールバックメソッド[" + pageChangeEventCallbackMethodName + "]は呼び出せませんでした");
					}
				}
				// ok is false inside this branch, so this always sets mPageOK to true.
				mPageOK = (ok ? false : true);
			}
			// The slide sound plays once per release and only when the content is wider than the
			// view, even when paging is vertical.
			if((pageEnableX || pageEnableY) && mPageOK == false && mPageMoveSE == false) {
				if(scrollMaxX > sizeWidth) {
					GmMain.SysSePlay("SLIDE");
					mPageMoveSE = true;
				}
			}

		} else {
			// Fling step: mMoveX 5 moves 5, 4, 3, 2 and 1 pixels over five updates; reaching
			// either end zeroes the velocity at once.
			if(mMoveX != 0) {
				scrollX += mMoveX;
				// Floored at 0 so content smaller than the view stays at scroll 0.
				float max = scrollMaxX - sizeWidth;
				if(max < 0) max = 0;
				if(scrollX < 0) {
					scrollX = 0;
					mMoveX = 0;
				}
				if(scrollX >= max) {
					scrollX = max;
					mMoveX = 0;
				}
				if(mMoveX > 0) {
					mMoveX -= 1;
					if(mMoveX < 0) mMoveX = 0;
				} else if(mMoveX < 0) {
					mMoveX += 1;
					if(mMoveX > 0) mMoveX = 0;
				}
			}
			if(mMoveY != 0) {
				scrollY += mMoveY;
				float max = scrollMaxY - sizeHeight;
				if(max < 0) max = 0;
				if(scrollY < 0) {
					scrollY = 0;
					mMoveY = 0;
				}
				if(scrollY >= max) {
					scrollY = max;
					mMoveY = 0;
				}
				if(mMoveY > 0) {
					mMoveY -= 1;
					if(mMoveY < 0) mMoveY = 0;
				} else if(mMoveY < 0) {
					mMoveY += 1;
					if(mMoveY > 0) mMoveY = 0;
				}
			}
		}

		// Scrolling is done by moving the whole layout opposite to the scroll offset.
		posX = startPosX - scrollX;
		posY = startPosY - scrollY;
		ScrollBarUpdate();

		base.OnUpdate();
	}
	//==========================================================================
	// 縦スクロール制限
	//==========================================================================
	public void			LimitScrollY()
	{
		// Same clamp as the fling branch but leaves velocity alone; useful after scrollY or
		// scrollMaxY is changed directly.
		float max = scrollMaxY - sizeHeight;
		if(max < 0) max = 0;
		if(scrollY < 0) {
			scrollY = 0;
		}
		if(scrollY >= max) {
			scrollY = max;
		}
	}
	// タッチ開始
	public override void		OnTouchBegan(float x, float y, GmObjDraw touchObj)
	{
		// Resets velocity and paging flags so the release after this touch picks a fresh page
		// target and fires the callback and sound again.
		if(touchEnable) {
			mIsTouch = true;
			mPrevPosX = x;
			mPrevPosY = y;
			mMoveX = 0;
			mMoveY = 0;
			mPageToDecided = false;
			mPageOK = false;
			mPageMoveSE = false;
		}
		// The base always receives this layout as the touched object, whatever touchObj was.
		base.OnTouchBegan(x, y, this);
	}
	// タッチ移動
	public override void		OnTouchMoved(float x, float y, GmObjDraw touchObj)
	{
		if(touchEnable) {
			if(mIsTouch) {
				// Ending drag tracking here also lets paging take over on the next update.
				if(isScrollLock) {
					// スクロールロック
					mIsTouch = false;
				} else {
					// Delta is previous minus current, so dragging toward smaller coordinates
					// increases the scroll value.
					float dx = mPrevPosX - x;
					float dy = mPrevPosY - y;

					mMoveX = dx;
					mMoveY = dy;
					mPrevPosX = x;
					mPrevPosY = y;
					mMoveStack.Add(new Vector2(mMoveX, mMoveY));
					if(mMoveStack.Count > 5) {
						mMoveStack.RemoveAt(0);
					}
				}
			}
		}
		base.OnTouchMoved(x, y, this);
	}
	// タッチ終了
	public override void		OnTouchEnded(float x, float y, GmObjDraw touchObj)
	{
		// Runs even when touchEnable is false.
		mIsTouch = false;

		base.OnTouchEnded(x, y, this);

		// Sorts by descending magnitude and takes the first entry per axis, so y deltas 3, -12 and
		// 7 give mMoveY -12; the int cast makes magnitudes less than 1 apart compare equal.
		mMoveStack.Sort((Vector2 src1, Vector2 src2) => {
			return (int)(Math.Abs(src2.y) - Math.Abs(src1.y));
		});
		if(mMoveStack.Count > 0) mMoveY = mMoveStack[0].y;

		mMoveStack.Sort((Vector2 src1, Vector2 src2) => {
			return (int)(Math.Abs(src2.x) - Math.Abs(src1.x));
		});
		if(mMoveStack.Count > 0) mMoveX = mMoveStack[0].x;

		// Cleared so the next drag starts with no history.
		mMoveStack.Clear();
	}
	//===============================================================================================
	// クリッピング用にオフセットを取得( オーバーライド )
	//===============================================================================================
	public override float		GetClippingOffsetX()
	{
		// Adds the scroll offset, matching the shift OnUpdate applies to posX.
		float offset = base.GetClippingOffsetX();
		return offset + scrollX;
	}
	//===============================================================================================
	// クリッピング用にオフセットを取得( オーバーライド )
	//===============================================================================================
	public override float		GetClippingOffsetY()
	{
		// Vertical counterpart of GetClippingOffsetX.
		float offset = base.GetClippingOffsetY();
		return offset + scrollY;
	}
}
}
