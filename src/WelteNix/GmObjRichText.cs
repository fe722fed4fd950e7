/*
 * Lays out a string as one GmObjText child per character, so each character can take its own color
 * from $name$ markers. SetText makes two passes over the string: the first creates the children,
 * wraps lines at sizeOrgWidth, applies the line and character limits and records each line's
 * character count and pixel width. The second pass reapplies colors and positions every child from
 * those records using the anchor and alignment. The measured width and height become the object's
 * size, and the per-line records are discarded at the end.
 */
using UnityEngine;
using System.Collections;
using WelteNix;

namespace WelteNix {
//=====================================================================================
// RichText
//	※指定テキストより横幅を広げられないので注意
//	※anchorNone、alignNoneの場合はPlaceのTOP_LEFTに途中で切れた語句が残るので、anchorがnot TOP_LEFT,jaalign not LEFTの場合はGmTextをテキスト数だけ作成して普通に配置
//
//	※プレフィックスの定義(名前は各ファイルで統一すべき)
//	$red$Hello World$reset$	... colorカラー: red, green, blue, white, black, gray, grey, yellow, cyan, magenta, orange, reset defaultcolor

//=====================================================================================
public class GmObjRichText : GmObjText
{
	//--- 定数
	protected float			WORD_SPACE;					// ワード間の幅	※GmTextがやってくれるっぽ
	protected float			LINE_SPACE;					// 行間
	//--- メンバー変数
	protected int			mLineNum;					// 行数
	/// <summary>
	/// Limits checked in SetText's first pass; reaching either stops layout and truncates mText.
	/// </summary>
	protected int			mMaxLine;					// 最大行数(0=infinity)
	protected float			mMaxWidth;					// 最大横幅
	protected float			mMaxHeight;					// 最大縦幅

	/// <summary>
	/// Children in string order, without markers or newlines; the second pass walks it with its own
	/// counter jj.
	/// </summary>
	protected ArrayList		mTextList;					// 文字リスト
	protected ArrayList		mLineWidth;					// スペース除く改行文字の幅リスト
	protected int			mMaxTextLength;				// 最大文字数(0=infinity)
	/// <summary>
	/// Boxed ints, one entry per line, read back as int? in the second pass.
	/// </summary>
	protected ArrayList		mLineCount;					// 行の組み合わせ数
	//------------------------------------------------------------------------------------
	// コンストラクタ
	//------------------------------------------------------------------------------------
	public GmObjRichText(string ID, string src, GmObjDraw.LAYER layer, int pri, float posX, float posY, float w, float h, float size, 
							int maxline, int maxTextLength, GmObjDraw.ANCHOR anchor, 
							ALIGN align, bool visible, bool isLoadClipping) 
	: base(ID, "", layer, pri, posX, posY, w, h, size, anchor, 
		align, visible, isLoadClipping, false)
	{
		// Lists must exist before SetText, which returns early while they are null.
		mTextList = new ArrayList();
		mLineWidth = new ArrayList();
		mLineCount = new ArrayList();
		// Set before SetText, which uses it for line advance and empty-line height.
		mSize = size;
		mMaxLine = maxline;
		mMaxWidth = 0;
		mMaxHeight = 0;
		WORD_SPACE = 0;
		LINE_SPACE = 20;

		// The parent's own mesh shows nothing; only the per-character children draw.
		TextMesh tm = mPrefab.GetComponent("TextMesh") as TextMesh;
		tm.text = "";
		
		mMaxTextLength = maxTextLength;

		SetText(src);
	}
	//------------------------------------------------------------------------------------
	// property
	//------------------------------------------------------------------------------------
	// システムで使用するアンカー
	public override ANCHOR		anchor
	{
		// Only stores the value; children are placed TOP_LEFT and the anchor is applied as offsets
		// inside SetText, so a change shows after the next SetText.
		get {
			return mAnchor;
		}
		set {
			mAnchor = value;
		}
	}
	//------------------------------------------------------------------------------------
	// 文字列取得
	//------------------------------------------------------------------------------------
	public override string GetText()
	{
		// Returns the laid-out portion, which can be shorter than the string passed to SetText.
		if(mIsLoad == false || mPrefab == null) return "";
		return mText;
	}
	//------------------------------------------------------------------------------------
	// 文字列設定
	//------------------------------------------------------------------------------------
	public override void SetText(string src)
	{
		// Also returns early after OnRelease, which nulls the lists.
		if(mIsLoad == false || mPrefab == null || mTextList == null) return;

		base.SetText("");

		int ii = 0;
		int jj = 0;
		float xx = 0;
		float yy = 0;
		float maxLineY = 0;
		int lindex = 0;

		// Old children and line records are discarded so each call rebuilds from scratch.
		ReleaseObjectAll();
		mTextList.Clear();
		mLineWidth.Clear();
		mLineCount.Clear();
		mMaxWidth = 0;
		mMaxHeight = 0;
		mLineNum = 0;
		mText = "";
		if(string.IsNullOrEmpty(src)) return;

		// Markers and limits apply to the string as returned by GmDefine.TextReplace.
		src = GmDefine.TextReplace(src);
		mText = src;

		// Characters placed so far, checked against mMaxTextLength.
		int tl = 0;
		while(true){
			// Reaching the end closes the last line, even an empty one.
			if(src.Length <= ii) {
				if(xx > mMaxWidth) {
					mMaxWidth = xx;
				}
				mLineCount.Add(lindex);
				mLineWidth.Add((int)xx);
				mLineNum++;
				break;
			}

			string s = src.Substring(ii, 1);

			//---- プレフィックスを持っている場合は無視
			if(s.Equals("$")) {
				// A $ with a later $ starts a marker, and the span through the closing $ makes no
				// child; a $ with no closing $ is drawn as a character.
				int n = src.IndexOf("$", ii + 1);
				if(n > 0) {
					ii += (n - ii) + 1;
					continue;
				}
			}

			if(s.Equals("\n") == false) {
				// テキスト作成
				GmObjText objtext = new GmObjText(name + "_" + ii, s, layer, pri, 0, 0, 0, 0, mSize, 
					ANCHOR.TOP_LEFT, mAlign, visible, mIsLoadClipping, false);

				// 行ワードオーバーチェック
				if(sizeOrgWidth > 0 && (xx + objtext.GetTextWidth()) >= sizeOrgWidth) {
					// 横に改行
					if(xx > mMaxWidth) {
						mMaxWidth = xx;
					}
					// Wraps when a character would reach or pass sizeOrgWidth: with width 100, xx
					// 90 and a 10-wide glyph, the glyph starts the next line. No wrapping happens
					// while sizeOrgWidth is 0.
					mLineCount.Add(lindex);
					mLineWidth.Add((int)xx);
					xx = 0;
					yy += ((maxLineY == 0) ? mSize : maxLineY + LINE_SPACE) / 2;
					maxLineY = 0;
					lindex = 0;
					mLineNum++;
					// Reaching mMaxLine stops before this character, so it and everything after
					// are cut from mText.
					if(mMaxLine > 0 && mMaxLine <= mLineNum) {
						break;
					}
				}

				mTextList.Add(objtext);
				AddObject(objtext);
				lindex++;

				xx += objtext.GetTextWidth();
				float y = objtext.GetTextHeight();
				if(maxLineY < y) {
					maxLineY = y;
				}

				if(xx > mMaxWidth) {
					mMaxWidth = xx;
				}
				tl++;
				// ii is advanced before the break so the last placed character stays in mText.
				if(mMaxTextLength > 0 && mMaxTextLength <= tl) {
					// 改行
					if(xx > mMaxWidth) {
						mMaxWidth = xx;
					}
					mLineCount.Add(lindex);
					mLineWidth.Add((int)xx);
					mLineNum++;
					ii++;
					break;
				}

			} else {
				// 改行
				mLineCount.Add(lindex);
				mLineWidth.Add((int)xx);
				xx = 0;
				yy += ((maxLineY == 0) ? mSize : maxLineY + LINE_SPACE) / 2;
				maxLineY = 0;
				lindex = 0;
				mLineNum++;
				if(mMaxLine > 0 && mMaxLine <= mLineNum) {
					break;
				}
			}
			ii++;
		}
		// The second pass walks this shortened string, so it meets exactly the characters the
		// first pass placed.
		mText = src = src.Substring(0, ii);

		// 最大縦
		mMaxHeight = (int)(yy + ((maxLineY == 0) ? mSize : maxLineY + 1));
		// 表示上の幅、高さ
		sizeWidth = mMaxWidth;
		// With no width given, the first SetText fixes sizeOrgWidth to the measured width, and
		// later calls then wrap at it.
		if(sizeOrgWidth == 0) {
			sizeOrgWidth = mMaxWidth;
		}
		// mMaxHeight is the last line's start plus its tallest glyph plus 1, or plus mSize when
		// that line is empty.
		sizeHeight = mMaxHeight;
		if(sizeOrgHeight == 0) {
			sizeOrgHeight = mMaxHeight;
		}

		// 再配置
		ii = 0;
		// Base color saved so a reset marker can restore it; orange is set channel by channel to
		// 1, 0.5 and 0, and unknown marker names leave the color unchanged.
		float r = colorR;
		float g = colorG;
		float b = colorB;
		Color clr = new Color(r, g, b);
		xx = 0;
		yy = 0;
		maxLineY = 0;
		int addx = 0;
		int addy = 0;

		// アンカー設定
		if(mAnchor == ANCHOR.TOP_CENTER || mAnchor == ANCHOR.MIDDLE_CENTER || mAnchor == ANCHOR.BOTTOM_CENTER) {
			// Center anchors shift left by half the widest line and right anchors by all of it;
			// vertical anchors use sizeOrgHeight.
			addx = (int)(-mMaxWidth / 2);
		} else if(mAnchor == ANCHOR.TOP_RIGHT || mAnchor == ANCHOR.MIDDLE_RIGHT || mAnchor == ANCHOR.BOTTOM_RIGHT) {
			addx = (int)(-mMaxWidth);
		}
	
		if(mAnchor == ANCHOR.MIDDLE_LEFT || mAnchor == ANCHOR.MIDDLE_CENTER || mAnchor == ANCHOR.MIDDLE_RIGHT) {
			addy = -(int)sizeOrgHeight / 2;
		} else if(mAnchor == ANCHOR.BOTTOM_LEFT || mAnchor == ANCHOR.BOTTOM_CENTER || mAnchor == ANCHOR.BOTTOM_RIGHT) {
			addy = -(int)sizeOrgHeight;
		}

		// テキストの描画定義を行単位で区切る（左端に合わせる必要がある為）
		int count = 0;
		lindex = 0;
		while(true){
			if(src.Length <= ii) break;

			string s = src.Substring(ii, 1);

			//---- プレフィックスを持っている場合
			if(s.Equals("$")) {
				//---- 色定義
				int n = src.IndexOf("$", ii + 1);
				if(n > 0) {
					string s2 = src.Substring(ii + 1, n - ii - 1);
					if(s2.Equals("red")) {
						clr = Color.red;
					} else if(s2.Equals("green")) {
						clr = Color.green;
					} else if(s2.Equals("blue")) {
						clr = Color.blue;
					} else if(s2.Equals("white")) {
						clr = Color.white;
					} else if(s2.Equals("black")) {
						clr = Color.black;
					} else if(s2.Equals("gray")) {
						clr = Color.gray;
					} else if(s2.Equals("grey")) {
						clr = Color.grey;
					} else if(s2.Equals("yellow")) {
						clr = Color.yellow;
					} else if(s2.Equals("cyan")) {
						clr = Color.cyan;
					} else if(s2.Equals("magenta")) {
						clr = Color.magenta;
					} else if(s2.Equals("orange")) {
						clr.r = 1.0f;
						clr.g = 0.5f;
						clr.b = 0.0f;
					} else if(s2.Equals("reset")) {
						clr.r = r;
						clr.g = g;
						clr.b = b;
					}
					ii += (n - ii) + 1;
					continue;
				}
			}

			if(s.Equals("\n") == false) {
				// 行の最大文字数を越えた場合に次の行へ
				int? linemax = mLineCount[lindex] as int?;
				if(linemax != null) {
					if(count >= linemax) {
						xx = 0;
						yy += ((maxLineY == 0) ? mSize : maxLineY + LINE_SPACE) / 2;
						maxLineY = 0;
						count = 0;
						lindex++;
						if(mLineCount.Count <= lindex) break;
					}
				}

				// jj advances once per non-newline character, in step with the order children were
				// added in the first pass.
				GmObjText objtext = mTextList[jj] as GmObjText;
				if(objtext != null) {
					objtext.posX = xx + addx;
					// 行長で改行
					int? w = mLineWidth[lindex] as int?;
					if(mAlign == ALIGN.LEFT) {
					} else if(mAlign == ALIGN.CENTER) {
						objtext.posX += (mMaxWidth / 2) - (w.Value / 2);
					} else if(mAlign == ALIGN.RIGHT) {
						objtext.posX += mMaxWidth - w.Value;
					}

					objtext.posY = yy + addy;
					objtext.colorR = clr.r;
					objtext.colorG = clr.g;
					objtext.colorB = clr.b;
					float y = objtext.GetTextHeight();
					if(maxLineY < y) {
						maxLineY = y;
					}
					count++;

					xx += objtext.GetTextWidth();
				}
				jj++;
			} else {
				xx = 0;
				yy += ((maxLineY == 0) ? mSize : maxLineY + LINE_SPACE) / 2;
				maxLineY = 0;
				count = 0;
				lindex++;
				if(mLineCount.Count <= lindex) break;
			}

			ii++;
		}
		
		// Records are only needed during layout.
		mLineWidth.Clear();
		mLineCount.Clear();
	}
	//------------------------------------------------------------------------------------
	// 更新
	//------------------------------------------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
	}
	//------------------------------------------------------------------------------------
	// 破棄前処理
	//------------------------------------------------------------------------------------
	public override void OnRelease()
	{
		// After this, SetText returns immediately because the lists are null.
		base.OnRelease();

		if(mTextList != null) {
			mTextList.Clear();
		}
		mTextList = null;
		if(mLineWidth != null) {
			mLineWidth.Clear();
		}
		mLineWidth = null;
		if(mLineCount != null) {
			mLineCount.Clear();
		}
		mLineCount = null;
	}
	//------------------------------------------------------------------------------------
	// 改行コードを含まない文字列での横ピクセルを取得
	//------------------------------------------------------------------------------------
	public override float GetLineMaxWidth()
	{
		// Width of the widest line from the last SetText.
		return mMaxWidth;
	}
	//------------------------------------------------------------------------------------
	// 最大の高さを取得
	//------------------------------------------------------------------------------------
	public override float GetMaxHeight()
	{
		return mMaxHeight;
	}
}
}
