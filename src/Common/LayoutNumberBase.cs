/*
 * Renders a number as a row of digit sprites inside a loaded layout. Set the font type first,
 * because buildLyt reads it; buildLyt then loads the layout, takes the sprite named OBJ_NAME as
 * slot 0, clones it into the remaining slots and attaches the layout to a parent. Each frame
 * OnUpdate clamps the stored values, marks every slot visible and calls the virtual _update;
 * derived classes use that hook to pick frames, hide unused slots and call _setFontPos to place
 * and colour what is shown. Slot 0 is the lowest position, and finalizeLyt detaches the layout
 * from its parent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WelteNix;

namespace Common
{
		/// <summary>
		/// レイアウト数字表示クラス
		/// </summary>
		public class LayoutNumberBase {

				/// <summary>
				/// Chooses how _setFontPos lays out visible slots. Right puts slot 0 at x 0 and
				/// grows leftward, and Left puts the highest visible slot at x 0 and grows
				/// rightward. Center does the same as Left and then shifts everything back by half
				/// the total width.
				/// </summary>
				public enum FontAnchor {

						Right	,
						Left	,
						Center	,
				};
				/// <summary>
				/// Each member selects one font prefab path in buildLyt's switch; the suffixes skip
				/// some numbers, so a member's integer value does not equal its suffix.
				/// </summary>
				public enum NumberType {

						font_num_001	,
						font_num_002	,
						font_num_003	,
						font_num_004	,
						font_num_005	,
						font_num_006	,
						font_num_007	,
						font_num_008	,
						font_num_009	,
						font_num_010	,
						font_num_011	,
						font_num_012	,
						font_num_013	,
						font_num_014	,
						font_num_015	,
						font_num_016	,
						font_num_018	,
						font_num_019	,
						font_num_022	,
						font_num_023	,
						font_num_024	,
						font_num_025	,
						font_num_026	,
						font_num_027	,
						font_num_028	,
						font_num_029	,
						font_num_030	,
						font_num_031	,
						font_num_100	,
				};

				//---------------------------------------------
				// 変数.
				//---------------------------------------------
				protected	string						m_sprite_src;
				/// <summary>
				/// Value shown by the single-number displays; OnUpdate clamps it to m_limit when
				/// numberLimitFlag is set, and to 0 from below when the display is not signed.
				/// </summary>
				protected	int							m_value;
				/// <summary>
				/// Second number used by the value/maximum display; setValue(value, maxValue) sets
				/// it, and OnUpdate keeps it between 0 and m_limit.
				/// </summary>
				protected	int							m_maxValue;
				/// <summary>
				/// Largest value OnUpdate lets through while numberLimitFlag is on; constructors
				/// set it, and buildLyt lowers it to 10^slots - 1 for six or fewer slots.
				/// </summary>
				protected	int							m_limit;
				protected	NumberType					m_type;
				protected	GmObjLayout					m_lyt;
				protected	GmObjLayout					m_lytParent;
				protected	GmXMLLayout					m_loader;
				/// <summary>
				/// One sprite per display slot, index 0 being the least significant; it is null
				/// until buildLyt runs, and several members index it with only an m_lyt check or
				/// with no check at all.
				/// </summary>
				protected	GmObjSprite[]				m_num			= null;
				protected	bool						m_zeroVisible;			// ゼロ表示するか
				/// <summary>
				/// Set only by signed displays; when it is false, OnUpdate raises negative values
				/// to 0 before _update runs.
				/// </summary>
				protected	bool						m_isSigned;
				/// <summary>
				/// Gate for OnUpdate; when false, the update returns before touching any sprite.
				/// </summary>
				private		bool						m_visible;

				/// <summary>
				/// Called from _setFontPos for each visible slot after that slot's position and
				/// colour are set, so a handler receiving the slot index and sprite can adjust it
				/// last.
				/// </summary>
				public	Action<int,GmObjSprite>			NumberFindEvent;

				/// <summary>
				/// If buildLyt cannot find an object with this name, it logs an error and stops
				/// before attaching the layout.
				/// </summary>
				private		static	readonly	string	OBJ_NAME		= "Num";	// Loaderファイルで指定した名前と同じ物

				/// <summary>
				/// Colour written to each visible slot by _setFontPos every frame; each channel
				/// defaults to 0.5.
				/// </summary>
				public	float	colorR			{ get; set; }
				public	float	colorG			{ get; set; }
				public	float	colorB			{ get; set; }
				/// <summary>
				/// Scales the step between slots in _setFontPos: step = (int)(sizeWidth * scaleX *
				/// marginRate), so width 24, scale 1 and rate 0.9 give 21.
				/// </summary>
				public	float	marginRate		{ get; set; }

				//----------------------------------------------------------
				public	GmObjLayout		lyt					{ get { return m_lyt; } }						// レイアウトを取ってくる用(座標変換用)

				/// <summary>
				/// When true, OnUpdate clamps value and maxValue to m_limit, and setValue(value,
				/// maxValue) clamps value to maxValue.
				/// </summary>
				public	bool	numberLimitFlag				{ get; set; }
				/// <summary>
				/// Sets the limit to the largest number the slots can hold, 10^n - 1 (four slots
				/// give 9999). With more than six slots it leaves the constructor's limit in place.
				/// </summary>
				private void numberLimitSet() {

						int d = 1;
						if (m_num.Length > 6) {

								return;	
						}
						for(int i = 0; i < m_num.Length; i++) {

								d *= 10;
						}
						m_limit = d - 1;

				}
				public FontAnchor	fontAnchor		{ get; set; }

				//===========================================


				public	LayoutNumberBase() {

						m_value					= 0;
						m_maxValue				= 0;
						// Default limit; a derived constructor runs after this one and can replace
						// it.
						m_limit					= 99999;
						// Default font; set type before buildLyt, which reads this value only
						// once.
						m_type					= NumberType.font_num_002;
						m_lyt					= null;
						m_loader				= new GmXMLLayout();
						m_num					= null;
						m_zeroVisible			= false;

						numberLimitFlag			= true;
						colorR					= 0.5f;
						colorG					= 0.5f;
						colorB					= 0.5f;

						fontAnchor				= FontAnchor.Right;

						m_visible				= true;

						marginRate				= 1.0f;

						NumberFindEvent			= null;

				}

				/// <summary>
				/// Setting false hides every slot at once. Setting true only sets the flag, and the
				/// slots reappear on the next OnUpdate, which marks them visible again.
				/// </summary>
				public bool visible {

						get { return m_visible; }
						set {

								m_visible	= value;

								if (!m_visible) {

										for(int i = 0; i < m_num.Length; i++) {

												m_num[i].visible = false;

										}
								}
						}
				}

				/// <summary>
				/// Toggles the slot sprites directly, but OnUpdate overwrites this each frame from
				/// each slot's visible flag.
				/// </summary>
				public void	setActive(bool active) {

						if (m_num == null) {
								return;
						}
						for(int i = 0; i < m_num.Length; i++) {

								m_num[i].setActive(active);

						}
				}

				/// <summary>
				/// valueの取得
				/// </summary>
				public int value {

						get { return m_value; }

				}

				/// <summary>
				/// layerの設定
				/// </summary>
				/// <param name="layer">Layer.</param>
				public void setLayer(GmObjDraw.LAYER layer){

						if (m_lyt == null) {
								return;
						}
						m_lyt.SetLayerChildAll(layer);
				}

				/// <summary>
				/// layerの取得
				/// </summary>
				/// <returns>The layer.</returns>
				public GmObjDraw.LAYER layer {

						get {

								if (m_lyt == null) {

										// Before a layout exists, the layer reads as FRONT.
										return GmObjDraw.LAYER.FRONT;
								}
								return m_lyt.layer;

						}

				}

				/// <summary>
				/// 位置指定を行う.
				/// </summary>
				/// <param name="x">The x coordinate.</param>
				/// <param name="y">The y coordinate.</param>
				public void setPos(float x ,float y){

						if (m_lyt == null) {
								return;
						}
						m_lyt.posX		= x;
						m_lyt.posY		= y;
				}
				
				/// <summary>
				/// Offsets are kept apart from posX and posY, which _setFontPos rewrites each
				/// frame, so offsets set here persist across frames.
				/// </summary>
				public void setOfsPos(float offsetPosX, float offsetPosY) {

						if (m_lyt == null) {
								return;
						}
						for(int i = 0; i < m_num.Length; i++) {

								m_num[i].offsetPosX	= offsetPosX;
								m_num[i].offsetPosY	= offsetPosY;
						}
				}
				public void setOfsPos(int index, float offsetPosX, float offsetPosY) {

						if (m_lyt == null) {
								return;
						}
						// An out-of-range index is ignored.
						if (index < 0 || index >= m_num.Length) {
								return;
						}
						m_num[index].offsetPosX	= offsetPosX;
						m_num[index].offsetPosY	= offsetPosY;
					
				}

				/// <summary>
				/// アルファ値設定
				/// </summary>
				/// <param name="alpha">Alpha.</param>
				public void setAlpha(float alpha){

						if (m_lyt == null) {
								return;
						}

						for(int i=0; i < m_num.Length; i++){
								m_num[i].alpha	= alpha; 
						}
				}

				/// <summary>
				/// 全桁のNo設定
				/// </summary>
				/// <param name="no">No.</param>
				public void setNo(int no){

						if (m_lyt == null) {
								return;
						}
						for(int i=0; i < m_num.Length; i++){
								m_num[i].no	= no; 
						}
				}

				public int getNumLength() {

						return(m_num.Length);
				}

				/// <summary>
				/// The listener is stored on the slot before playback starts, so it is in place for
				/// that run; an out-of-range index is ignored.
				/// </summary>
				public void animPlay(int index, GmObjDraw.AnimListener animListener) {

						if (index < 0 || index >= m_num.Length) {

								return;
						}
						m_num[index].animListener	= animListener;
						m_num[index].animPlay(1);

				}

				public	void	setOfsPosX(int index, float ofsPosX) {

						if (index < 0 || index >= m_num.Length) {
								
								return;
						}
						m_num[index].offsetPosX	= ofsPosX;

				}
				public	void	setOfsPosY(int index, float ofsPosY) {

						if (index < 0 || index >= m_num.Length) {
								
								return;
						}
						m_num[index].offsetPosY	= ofsPosY;

				}
				public	void	playAnim(GmObjDraw.AnimListener animListener, int delaycnt) {

						// The coroutine runs on the main game object, so slots start one after
						// another across frames instead of all at once.
						GmMain.gGmMain.StartCoroutine(_animCoroutine(animListener, delaycnt));

				}

				/// <summary>
				/// Starts slot i on frame delaycnt * i: slot 0 plays immediately, and slot i waits
				/// until cnt reaches a multiple of delaycnt * i, which first happens at delaycnt *
				/// i. With delaycnt 2 the slots start on frames 0, 2, 4 and 6; with 0 they start
				/// one per frame.
				/// </summary>
				IEnumerator _animCoroutine(GmObjDraw.AnimListener animListener, int delaycnt) {

						int		cnt	= 0;
						for(int i = 0; i < m_num.Length; ) {

								// The zero test starts slot 0 at once and also avoids taking a
								// modulo by zero when delaycnt is 0.
								if (delaycnt * i == 0 || cnt % (delaycnt * i) == 0) {

										m_num[i].animListener	= animListener;
										m_num[i].animPlay(1);
										i++;
								}
								cnt++;

								// Yielding waits one frame before the next check.
								yield return 0;
						}

				}

				/// <summary>
				/// xPosの取得
				/// </summary>
				/// <returns>The x position.</returns>
				public	float	posX {

						get {

								if (m_lyt == null) {
										return 0.0f;
								}
								return m_lyt.posX;
						}
						set {
								if (m_lyt == null) {
										return;
								}
								m_lyt.posX = value;

						}
				}



				/// <summary>
				/// LAYOUTの横幅を取得
				/// </summary>
				/// <returns>The width.</returns>
				public	float	sizeWidth {
					
						// Reports slot 0's width, the size of one character rather than of the
						// whole row; it is 0 before the build or when there are no slots.
						get {
								if (m_lyt == null) {
										return 0.0f;
								}
								if (m_num.Length <= 0) {
										return(0.0f);
								}
								return(m_num[0].sizeWidth);
						}

				}



				/// <summary>
				/// LAYOUTの縦幅を取得
				/// </summary>
				/// <returns>The height.</returns>
				public	float	sizeHeight {
					
						get {
								if (m_lyt == null) {
										return 0.0f;
								}
								if (m_num.Length <= 0) {
										return(0.0f);
								}
								return(m_num[0].sizeHeight);
						}

				}



				/// <summary>
				/// yPosの取得
				/// </summary>
				/// <returns>The y position.</returns>
				public	float	posY {

						get {
								if (m_lyt == null) {
										return 0.0f;
								}
								return m_lyt.posY;
						}
						set {
								if (m_lyt == null) {
										return;
								}
								m_lyt.posY = value;
						}
				}

				/// <summary>
				/// 全体のアニメを設定
				/// </summary>
				/// <returns>The animation.</returns>
				public	GmObjDraw.AnimListener animListener {

						set {

								if (m_lyt == null) {

										return;
								}
								// Sets this listener on every animated object in the layout and
								// plays them.
								m_lyt.SetAndPlayAnimObjAll(value, 1);
						}
				}

				/// <summary>
				/// アニメが終了判定
				/// </summary>
				/// <value><c>true</c> if this instance is animatione nd; otherwise, <c>false</c>.</value>
				public	bool	isAnimEnd{

						get{

								// アニメが無い可能性がある（あんまり良くない）
								if(m_lyt == null) {

										// With no layout, nothing can be playing, so the animation
										// counts as finished.
										return true;
								}
								return m_lyt.IsStopAnimObjAll();
						}
				}

				/// <summary>
				/// 指定桁のサイズに拡大率を掛ける
				/// </summary>
				/// <param name="ExRate">Ex rate.</param>
				public	void	setSizeRate(int index, float ExRate) {

						// Multiplies the current size, so repeated calls compound: two calls with
						// 2 give four times the original size.
						if (index < 0 || index >= m_num.Length) {
								
								return;
						}
						if (m_num[index] == null) {

								return;
						}

						m_num[index].sizeWidth		*=	ExRate;
						m_num[index].sizeHeight		*=	ExRate;

				}

				public	void	setScaleXY(int index, float scaleXY) {

						if (index < 0 || index >= m_num.Length) {

								return;
						}
						if (m_num[index] == null) {

								return;
						}
						m_num[index].scaleX		= scaleXY;
						m_num[index].scaleY		= scaleXY;

				}

				/// <summary>
				/// Scaling also widens the spacing, because _setFontPos multiplies each width by
				/// scaleX.
				/// </summary>
				public	void	setScaleXY(float scaleXY) {

						for(int i = 0; i < m_num.Length; i++) {

								m_num[i].scaleX		= scaleXY;
								m_num[i].scaleY		= scaleXY;

						}

				}

				/// <summary>
				/// ゼロを表示するか
				/// </summary>
				/// <value><c>true</c> if zero visible; otherwise, <c>false</c>.</value>
				public	bool	zeroVisible			{ get { return m_zeroVisible; } set { m_zeroVisible = value; } }

				/// <summary>
				/// フォント種設定
				/// </summary>
				/// <param name="type">Type.</param>
				public	NumberType	type	{ set { m_type = value; } }

				/// <summary>
				/// LayoutのBuild
				/// </summary>
				public	void buildLyt(GmObjLayout parentLayout, int digit_count) {

						// A null parent, a non-positive digit count or an already built layout
						// leaves the object unchanged. Because finalizeLyt does not clear m_lyt,
						// an instance whose layout loaded never builds again.
						if (parentLayout == null) {

								Debug.Log("レイアウトが設定されていません");
								return;
						}
						if (digit_count <= 0) {

								return;
						}
						if (m_lyt != null) {

							return;
						}


						m_lytParent	= parentLayout;
						// Allocated before loading, so after a failed load m_num exists with null
						// entries, and OnUpdate still returns early because m_lyt is null.
						m_num		= new GmObjSprite[digit_count];

						// Picks the prefab path for the chosen font and keeps it in m_sprite_src.
						switch (m_type) {
						case NumberType.font_num_001: 	m_sprite_src = "Graphic/Prefab/font/num_001"; break;
						case NumberType.font_num_002: 	m_sprite_src = "Graphic/Prefab/font/num_002"; break;
						case NumberType.font_num_003: 	m_sprite_src = "Graphic/Prefab/font/num_003"; break;
						case NumberType.font_num_004: 	m_sprite_src = "Graphic/Prefab/font/num_004"; break;
						case NumberType.font_num_005: 	m_sprite_src = "Graphic/Prefab/font/num_005"; break;
						case NumberType.font_num_006: 	m_sprite_src = "Graphic/Prefab/font/num_006"; break;
						case NumberType.font_num_007: 	m_sprite_src = "Graphic/Prefab/font/num_007"; break;
						case NumberType.font_num_008: 	m_sprite_src = "Graphic/Prefab/font/num_008"; break;
						case NumberType.font_num_009: 	m_sprite_src = "Graphic/Prefab/font/num_009"; break; 	
						case NumberType.font_num_010: 	m_sprite_src = "Graphic/Prefab/font/num_010"; break; 	
						case NumberType.font_num_011: 	m_sprite_src = "Graphic/Prefab/font/num_011"; break; 	
						case NumberType.font_num_012: 	m_sprite_src = "Graphic/Prefab/font/num_012"; break;
						case NumberType.font_num_013: 	m_sprite_src = "Graphic/Prefab/font/num_013"; break;
						case NumberType.font_num_014: 	m_sprite_src = "Graphic/Prefab/font/num_014"; break;
						case NumberType.font_num_015: 	m_sprite_src = "Graphic/Prefab/font/num_015"; break;
						case NumberType.font_num_016: 	m_sprite_src = "Graphic/Prefab/font/num_016"; break;
						case NumberType.font_num_018: 	m_sprite_src = "Graphic/Prefab/font/num_018"; break;
						case NumberType.font_num_019: 	m_sprite_src = "Graphic/Prefab/font/num_019"; break;
						case NumberType.font_num_022: 	m_sprite_src = "Graphic/Prefab/font/num_022"; break;
						case NumberType.font_num_023: 	m_sprite_src = "Graphic/Prefab/font/num_023"; break;
						case NumberType.font_num_024: 	m_sprite_src = "Graphic/Prefab/font/num_024"; break;
						case NumberType.font_num_025: 	m_sprite_src = "Graphic/Prefab/font/num_025"; break;
						case NumberType.font_num_026: 	m_sprite_src = "Graphic/Prefab/font/num_026"; break;
						case NumberType.font_num_027: 	m_sprite_src = "Graphic/Prefab/font/num_027"; break;
						case NumberType.font_num_028: 	m_sprite_src = "Graphic/Prefab/font/num_028"; break;
						case NumberType.font_num_029: 	m_sprite_src = "Graphic/Prefab/font/num_029"; break;
						case NumberType.font_num_030: 	m_sprite_src = "Graphic/Prefab/font/num_030"; break;
						case NumberType.font_num_031: 	m_sprite_src = "Graphic/Prefab/font/num_031"; break;
						case NumberType.font_num_100: 	m_sprite_src = "Graphic/Prefab/font/num_100"; break;
						}
				
					
						// Loads the shared number layout; the font type is used here only in the
						// error text.
						m_lyt	= m_loader.LoadFile("Layout/Common/LayoutNumber", this, 0)	as GmObjLayout;
						if (m_lyt == null) {

								Debug.LogError("m_lytが不正です : [m_type " + m_type + "]");
								return ;
						}

						// Slot 0 is the sprite from the layout file. If it is missing, the layout
						// stays loaded but is never added to the parent, and OnUpdate logs the
						// null slot every frame.
						m_num[0]	= m_lyt.FindObject(OBJ_NAME)	as GmObjSprite;
						if (m_num[0] == null ) {

								Debug.LogError("GmObjSprite[" + OBJ_NAME + "]は存在していません");
								return ;
						}

						// Clone生成( m_num[] の要素数分作る )
						for(int i = 1; i < m_num.Length; i++) {

								// Each extra slot copies slot 0's name, texture, frame, layer,
								// priority, position, size, anchor, alpha and visibility, then
								// joins the same layout, so all slots share one template.
								GmObjSprite	objSprite	= m_num[0];
								m_num[i] = new GmObjSprite( 
										objSprite.name, objSprite.fileName, objSprite.url, objSprite.texAnimNo, objSprite.layer, objSprite.pri, objSprite.posX, objSprite.posY, 
										objSprite.sizeOrgWidth, objSprite.sizeOrgHeight, objSprite.Anchor, objSprite.alpha, objSprite.visible,
										objSprite.textureWidth, objSprite.textureHeight, false, false );
								m_lyt.AddObject(m_num[i]);
						}

						// Children take the parent's layer before the layout is attached to the
						// parent.
						m_lyt.SetLayerChildAll(parentLayout.layer);
						parentLayout.AddObject(m_lyt);

						// リミット計算
						numberLimitSet();
				}

				/// <summary>
				/// Releases the layout from its parent; m_lyt and m_num stay set, so this object
				/// still holds the sprites afterwards.
				/// </summary>
				public	void	finalizeLyt() {

						if (m_lytParent == null) {

								return;
						}
						if (m_lyt == null) {

								return;
						}
						m_lytParent.ReleaseObject(m_lyt);
				}

				/// <summary>
				/// 値の設定(Tap系)
				/// </summary>
				/// <param name="value">Value.</param>
				/// <param name="maxValue">Max value.</param>
				public	void	setValue(int value, int maxValue) {

						m_value		= value;
						m_maxValue	= maxValue;

						// Example: setValue(120, 99) stores 99 while numberLimitFlag is on; with
						// the flag off, 120 is kept.
						if (numberLimitFlag && m_value >= maxValue) {

								m_value	= m_maxValue;	// 値が最大値を超えたらMAX値で表示
						}

				}
				/// <summary>
				/// Leaves maxValue as it was.
				/// </summary>
				public	void	setValue(int value) {

						m_value		= value;

				}

				public void setcolor( float r, float g ,float b ){

						colorR	= r;
						colorG	= g;
						colorB	= b;

				}

				/// <summary>
				/// Hook for derived displays: set frames and hide unused slots after OnUpdate has
				/// made every slot visible, then call _setFontPos.
				/// </summary>
				protected virtual void _update() {

				}

				/// <summary>
				/// 実行処理
				/// </summary>
				public	void	OnUpdate() {

						// Call this once per frame after buildLyt; it returns early when hidden,
						// unbuilt or without slots.
						if (m_visible == false) {
								return;
						}

						if (m_lyt == null) {
								return;
						}
						if (m_num == null) {
								return;
						}
						

						// 自動で値を変更させない場合は、maxValue と value を自動設定
						if (numberLimitFlag && m_maxValue >= m_limit) {

						 		// Clamps to the limit set by the constructor or numberLimitSet;
						 		// for example, 123456 with four slots becomes 9999.
						 		m_maxValue	= m_limit;
						 }
						 if (numberLimitFlag && m_value >= m_limit) {

						 	m_value	= m_limit;
						 }

						 // チェック
						 if (m_maxValue < 0) {
						 	m_maxValue	= 0;
						 }
						 // Unsigned displays never show negatives, so -5 becomes 0.
						 if (m_isSigned == false && m_value < 0) {
						 	m_value = 0;
						 }

						 // 全部 visible にする
						 for(int i = 0; i < m_num.Length; i++) {

						 		// A missing slot, such as after the template lookup failed, stops
						 		// the update with an error each frame.
						 		if (m_num[i] == null) {
										Debug.LogError("m_num[" + i + "]番目がnullになっていますよ");
										return;
								}
								// Resetting every slot to visible each frame means _update only
								// has to hide slots, and a slot hidden last frame reappears when
								// the value grows.
								m_num[i].visible	= true;
						 }

						 // Derived classes pick frames, hide slots and position them here.
						 _update();

						 // 数字全体を非表示
						 if (visible == false) {

						 		for(int i = 0; i < m_num.Length; i++) {

										m_num[i].visible	= false;

								}
						 }


						 // Pushes each slot's visible flag into its active state, so hidden slots
						 // are deactivated rather than only flagged.
						 for(int i = 0; i < m_num.Length; i++) {

								Boolean	isVisible	= true;
								if (m_num[i].visible == false) {

										isVisible = false;
								}
								m_num[i].setActive(isVisible);
						 }
				}


				/// <summary>
				/// フォントの表示設定
				/// </summary>
				protected	void	_setFontPos() {

						int		visCount	= 0;				// 割り算用(揃い調整)
						int			posXSize	= 0;				// 表示する分の横幅
						float 		offsetPosX	= 0.0f;				// X表示
						float 		offsetPosY	= 0.0f;				// Y表示

						// アンカー.
						switch (fontAnchor) {

						case FontAnchor.Right: 	{
	
								// Starts with slot 0 at x 0 and steps left by each slot's width,
								// so the lowest digit sits at the anchor and higher digits extend
								// to the left.
								for(int i = 0; i < m_num.Length; i++) {

										if (m_num[i].visible == false) {

												continue;
										}
										offsetPosY	= 0.0f;
										posXSize	= (int) (m_num[i].sizeWidth * m_num[i].scaleX * marginRate);

										// Frame 10 moves this slot and every later one right by a
										// quarter width, since offsetPosX keeps the shift; only
										// the Right anchor does this.
										if (m_num[i].texAnimNo == 10) {

												// '/'用オフセット
												offsetPosX	+= m_num[i].sizeWidth / 4.0f;	

										}
										// offsetPosY is reset for each slot, so the 10-unit drop
										// for frame 12 affects only that slot.
										if (m_num[i].texAnimNo == 12) {

												// ','用オフセット
												offsetPosY	+= 10.0f;	

										}

										m_num[i].posX			= offsetPosX;
										m_num[i].posY			= offsetPosY;

										m_num[i].colorR			= colorR;
										m_num[i].colorG			= colorG;
										m_num[i].colorB			= colorB;

										if (NumberFindEvent != null) {

												NumberFindEvent(i, m_num[i]);
										}

										visCount++;

										offsetPosX 	-= posXSize;
								}
						}
						break;

						case FontAnchor.Left: 	{
								
								// Walks from the highest slot down, so the most significant
								// visible slot sits at x 0 and lower ones step to the right.
								for(int i=m_num.Length-1; i >= 0; i--){

										if (m_num[i].visible == false) {
												
												continue;
										}
										offsetPosY = 0.0f;
										posXSize	= (int) (m_num[i].sizeWidth * m_num[i].scaleX * marginRate);

										if (m_num[i].texAnimNo == 12) {

																			
												// ','用オフセット
												offsetPosY	+= 10.0f;	

										}

										m_num[i].posX			= offsetPosX;
										m_num[i].posY			= offsetPosY;
										m_num[i].colorR			= colorR;
										m_num[i].colorG			= colorG;
										m_num[i].colorB			= colorB;

										if (NumberFindEvent != null) {

												NumberFindEvent(i, m_num[i]);
										}

										visCount++;

										offsetPosX 	+= posXSize;
								}
						}
						break;

						case FontAnchor.Center: {

								int	width	= 0;
								// Places slots as the Left anchor does while summing their steps
								// into width.
								for(int i=m_num.Length-1; i >= 0; i--){

										if (m_num[i].visible == false) {
												
												continue;
										}
										offsetPosY = 0.0f;
										posXSize	= (int) (m_num[i].sizeWidth * m_num[i].scaleX * marginRate);

										if (m_num[i].texAnimNo == 12) {

																			
												// ','用オフセット
												offsetPosY	+= 10.0f;	

										}

										m_num[i].posX			= offsetPosX;
										m_num[i].posY			= offsetPosY;
										m_num[i].colorR			= colorR;
										m_num[i].colorG			= colorG;
										m_num[i].colorB			= colorB;

										if (NumberFindEvent != null) {

												NumberFindEvent(i, m_num[i]);
										}

										visCount++;

										offsetPosX 	+= posXSize;
										width		+= posXSize;
								}

								// Integer halving: three slots of width 20 sit at 0, 20 and 40,
								// total 60, and after the shift by 30 they sit at -30, -10 and 10.
								width	/= 2;
								for(int i=m_num.Length-1; i >= 0; i--){

										if (m_num[i].visible == false) {
												
												continue;
										}
										m_num[i].posX	-= width;
								}

						} 
							break; 
						}

				}

				/// <summary>
				/// Sets the draw priority on every slot.
				/// </summary>
				public	void	setPri(int pri) {

						for(int i = 0; i < m_num.Length; i++) {

								m_num[i].pri = pri;
						}

				}

		}
}
