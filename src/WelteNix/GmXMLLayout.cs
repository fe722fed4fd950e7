/*
 * Builds a tree of drawable layout objects from layout XML elements. Each element name picks a
 * creator method, which reads attributes as strings, converts them through StringAnalyze with
 * typed defaults, and constructs a layout, sprite, text, sound, layer region or animation object.
 * ReadElement pushes each new layout onto gListLayout before the base class visits that element's
 * children, and pops it afterwards, so the last list entry is the parent for everything created
 * inside it. Load resets the per-load state, runs the base loader and hands back the single
 * top-level layout, then drops its references to the callback and parameter objects. A nested
 * layout file is read by a separate GmXMLLayout instance, and a coroutine attaches it to its
 * parent once that loader reports it has finished or failed.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

namespace WelteNix
{
	/// <summary>
	/// XMLレイアウトローダー
	/// </summary>
	public class GmXMLLayout : GmXMLLoader
	{
		/// <summary>
		/// レイアウト収集リスト
		/// </summary>
		private ArrayList gListLayout;
		/// <summary>
		/// デバック用タブ数
		/// </summary>
		private int gDebugTabNum;
		/// <summary>
		/// 最上位のレイアウトオブジェクト
		/// </summary>
		private GmObjLayout gTopLayout;
		/// <summary>
		/// コールバックオブジェクト（ボタンを押した際などに使う。）
		/// </summary>
		private object gCallbackObject;
		/// <summary>
		/// 親レイアウトのレイヤー情報
		/// </summary>
		private GmObjDraw.LAYER gParentLayer = GmObjDraw.LAYER.USER_00;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GmXMLLayout()
		: base()
		{
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="str"></param>
		/// <param name="callbackObject"></param>
		/// <param name="groupID"></param>
		/// <returns></returns>
		public override object Load( string str, object callbackObject, int groupID )
		{
			// Resets the nesting counter and the top-level layout so that a result from an earlier
			// call on this instance cannot be returned again.
			gDebugTabNum = 0;
			gTopLayout = null;
			// A callback object already stored in gCallbackObject is kept, as the five-argument
			// LoadFile stores one before loading. callbackObject only fills the field when it is
			// still null.
			if( gCallbackObject == null )
			{
				gCallbackObject = callbackObject;
			}
			// The open-layout list must exist before parsing starts, because ReadElement and every
			// creator method index into it to find the current parent.
			gListLayout = new ArrayList();
			// Parsing happens inside this call. CreateLayout stores a top-level layout in
			// gTopLayout during parsing, and that is what is returned below.
			base.Load( str, callbackObject, groupID );

			// Once parsing is done, every per-load reference is released, including the base
			// class's gParamObject and the callback object. The built tree is first moved into
			// _ret so it survives the reset, and the next load starts with a null callback.
			gListLayout.Clear();
			gListLayout = null;
			GmObjLayout _ret = gTopLayout;
			gTopLayout = null;
			gParamObject = null;
			gCallbackObject = null;
			// This is null when the document had no top-level Layout or ScrollLayout element.
			return _ret;
		}
		
		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="url">URL</param>
		/// <param name="paramaObject">コールバックオブジェクト</param>
		/// <param name="groupID">グループID</param>
		/// <returns></returns>
		public object LoadFile( string filename, string url, object paramaObject, object callbackObject, int groupID )
		{
			// The callback is stored before delegating because the four-argument call carries
			// none. When Load later runs on this instance, it sees a non-null gCallbackObject and
			// keeps this value.
			gCallbackObject = callbackObject;
			return this.LoadFile( filename, url, paramaObject, groupID );
		}

		/// <summary>
		/// 要素を再帰的に読み込み
		/// </summary>
		/// <param name="element"></param>
		protected override void ReadElement( XmlElement element )
		{
			// Element names are matched exactly with CompareTo == 0, so a name differing only in
			// letter case falls through to the undefined-element log.
			string name = element.Name;
			GmObjLayout lyt = null;
			if( name.CompareTo( "Layout" ) == 0 )
			{
				// Only the two layout branches assign lyt, so only Layout and ScrollLayout
				// elements become parents for their child elements. The second argument 0 builds a
				// plain GmObjLayout and 1 builds a GmObjLayoutScroll.
				lyt = CreateLayout( element, 0 );
			}
			else if( name.CompareTo( "ScrollLayout" ) == 0 )
			{
				lyt = CreateLayout( element, 1 );
			}
            else if (name.CompareTo("Image") == 0)
            {
                // Five sprite element names share CreateImage, and the ImageType argument decides
                // which sprite class it constructs.
                this.CreateImage(element, ImageType.Image);
            }
            else if (name.CompareTo("Button") == 0)
            {
                this.CreateImage(element, ImageType.Button);
            }
            else if (name.CompareTo("AnimButton") == 0)
            {
                this.CreateImage(element, ImageType.AnimButton);
            }
            else if (name.CompareTo("UIButton") == 0)
            {
                this.CreateImage(element, ImageType.UIButton);
            }
            else if (name.CompareTo("Touch") == 0)
            {
                this.CreateImage(element, ImageType.TouchObj);
            }
            else if (name.CompareTo("PlayAnimData") == 0)
            {
                // CreateAnimData reads its own motion child elements and registers the result
                // through the static GmObjLayout.AddAnimation, so it does not need an enclosing
                // layout.
                this.CreateAnimData(element);
            }
            else if (name.CompareTo("m_DataPosX") == 0
                || name.CompareTo("m_DataPosY") == 0
                || name.CompareTo("m_DataRotX") == 0
                || name.CompareTo("m_DataRotY") == 0
                || name.CompareTo("m_DataRotZ") == 0
                || name.CompareTo("m_DataRot") == 0
                || name.CompareTo("m_DataScale") == 0
                || name.CompareTo("m_DataAlpha") == 0
                || name.CompareTo("m_DataR") == 0
                || name.CompareTo("m_DataG") == 0
                || name.CompareTo("m_DataB") == 0)
            {

            }
            else if (name.CompareTo("AnimPlayer") == 0)
            {
                // CreateAnimPlayer reads its Anim child elements itself and attaches the player to
                // the innermost open layout.
                this.CreateAnimPlayer(element);
            }
            else
            {
                // Anim elements reach ReadElement as children of AnimPlayer through the recursion
                // below, and this empty branch keeps them from being logged as undefined. The same
                // applies to the m_Data names listed above, which are children of PlayAnimData.
                if (name.CompareTo("Anim") == 0)
                {

                }
                else if (name.CompareTo("Text") == 0)
                {
                    // The three flags are, in order, edit text, rich text and talk text. Each
                    // element name sets at most one of them, and plain Text sets none.
                    this.CreateText(element, false, false, false);
                }
                else if (name.CompareTo("RichText") == 0)
                {
                    this.CreateText(element, false, true, false);
                }
                else if (name.CompareTo("EditText") == 0)
                {
                    this.CreateText(element, true, false, false);
                }
                else if (name.CompareTo("TalkText") == 0)
                {
                    this.CreateText(element, false, false, true);
                }
                else if (name.CompareTo("Sound") == 0)
                {
                    this.CreateSound(element);
                }
                else if (name.CompareTo("LayerSetting") == 0)
                {
                    // LayerSetting adds a named layer region to the enclosing layout instead of
                    // creating a drawable.
                    this.SettingLayer(element);
				}
				else if (name.CompareTo("loadLayoutXML") == 0) {
					// loadLayoutXML starts reading another layout file and attaches its result
					// asynchronously, so the nested content is not present when this call returns.
					this.LoadLayoutXML(element);
				}
				else
				{
					// An unknown element is only logged. Its children are still visited by the
					// base call below and can still create objects in the current layout.
					Debug.Log( "要素[" + name + "]は未定義です" );
				}
            }

			// gDebugTabNum counts the nesting depth and is changed only here, one step up before
			// the children are visited and one step down after.
			gDebugTabNum ++;
			// Pushing the new layout before the children are read makes it their parent, and
			// popping it afterwards restores the enclosing layout. For example, in Layout A
			// containing Layout B with an Image, followed by a Text, the Image goes into B and the
			// Text into A.
			if (lyt != null)
			{
				gListLayout.Add(lyt);
			}
			
			// The base class processes this element's children here, each through ReadElement
			// again, while any layout created above is still the last list entry.
			base.ReadElement( element );

			if (lyt != null)
			{
				// Remove deletes the first matching reference. Each layout is a freshly
				// constructed object, so this removes exactly the entry added above.
				gListLayout.Remove(lyt);
			}
			gDebugTabNum --;
		}

		/// <summary>
		/// レイヤー設定
		/// </summary>
		/// <param name="element"></param>
		private void SettingLayer( XmlElement element )
		{
			string name = element.Name;
			GmObjLayout lyt = null;
			// A layer region needs an enclosing layout. Outside any layout the element is logged
			// and ignored.
			if( gListLayout.Count > 0 )
			{
				lyt = gListLayout[gListLayout.Count-1] as GmObjLayout;
			}
			else
			{
				Debug.Log( "レイアウト外にオブジェクト[" + name + "]は生成できません。" );
				return;
			}

			string stname = "";
			string stlayer = "";
			string stx = "";
			string sty = "";
			string stw = "";
			string sth = "";
			stname = element.GetAttribute( "name" );
			stlayer = element.GetAttribute( "layer" );
			stx = element.GetAttribute( "x" );
			sty = element.GetAttribute( "y" );
			stw = element.GetAttribute( "w" );
			sth = element.GetAttribute( "h" );
			
			GmObjDraw.LAYER layer = GmObjDraw.LAYER.USER_00;
			// Each nullable local holds a default value, which is passed to StringAnalyze as the
			// fallback argument. The result is cast back with as.
			int? x = 0;
			int? y = 0;
			int? w = 0;
			int? h = 0;


			// StringIDを取り出す
			x = StringAnalyze( stx, ANALY_TYPE.INT, x ) as int?;
			y = StringAnalyze( sty, ANALY_TYPE.INT, y ) as int?;

			// Width and height accept the keyword fill, which takes the screen size from
			// GmDefine.SCR_W or SCR_H. An empty attribute keeps 0, and any other text goes through
			// StringAnalyze. CreateLayout and CreateImage follow the same rule.
			if( stw.Length > 0 )
			{
				if( stw.CompareTo( "fill" ) == 0 )
				{
					w = (int)GmDefine.SCR_W;
				}
				else
				{
					w = StringAnalyze( stw, ANALY_TYPE.INT, w ) as int?;
				}
			}
			if( sth.Length > 0 )
			{
				if( sth.CompareTo( "fill" ) == 0 )
				{
					h = (int)GmDefine.SCR_H;
				}
				else
				{
					h = StringAnalyze( sth, ANALY_TYPE.INT, h ) as int?;
				}
			}
			// The enclosing layout's layer is what the keyword parent resolves to. An empty layer
			// attribute gives USER_00, not the parent's layer.
			layer = StringAnalyLayer( stlayer, lyt.layer );
			stname = StringAnalyze( stname, ANALY_TYPE.STRING, stname ) as string;

			// The region is added to the enclosing layout like any other child object.
			GmObjLayer objlyr = new GmObjLayer(stname, layer, x.Value, y.Value, w.Value, h.Value );
			
			if (lyt != null)
			{
				lyt.AddObject(objlyr);
			}
		}

		/// <summary>
		/// レイアウト生成。
		/// </summary>
		/// <param name="element"></param>
		private GmObjLayout CreateLayout( XmlElement element, int type )
		{
			// 親レイアウト
			GmObjLayout lytParent = null;
			// The innermost open layout becomes the parent. With no open layout, the new layout
			// becomes the top level, but only once per load. A second top-level layout is logged
			// and null is returned, so ReadElement pushes nothing, and that element's children
			// then find no open layout and are not created.
			if( gListLayout.Count > 0 )
			{
				lytParent = gListLayout[gListLayout.Count-1] as GmObjLayout;
			}
			else if( gTopLayout != null )
			{
				Debug.Log("１つのファイルで２つ以上のトップレイアウトは無効です。");
				return null;
			}

			// Xmlアトリビュート
			string stname = "";
			string stno = "";
			string stlayer = "";
			string stx = "";
			string sty = "";
			string stw = "";
			string sth = "";
			string stalpha = "";
			string stscaX = "";
			string stscaY = "";
			string stmaxx = "";
			string stmaxy = "";
			string stpage = "";
			string stpageX = "";
			string stpageY = "";
			string stvisible = "";
			string sttouchEnable = "";
			string stbarVisible = "";
			string stdrawClippingEnable = "";
			string stOnPageChange = "";
			stname = element.GetAttribute( "name" );
			stno = element.GetAttribute( "no" );
			stlayer = element.GetAttribute( "layer" );
			stx = element.GetAttribute( "x" );
			sty = element.GetAttribute( "y" );
			stw = element.GetAttribute( "w" );
			sth = element.GetAttribute( "h" );
			stalpha = element.GetAttribute( "alpha" );
			stscaX = element.GetAttribute( "scaX" );
			stscaY = element.GetAttribute( "scaY" );
			stmaxx = element.GetAttribute( "maxx" );
			stmaxy = element.GetAttribute( "maxy" );
			stpage = element.GetAttribute( "page" );
			stpageX = element.GetAttribute( "pageX" );
			stpageY = element.GetAttribute( "pageY" );
			stvisible = element.GetAttribute( "visible" );
			sttouchEnable = element.GetAttribute( "touchEnable" );
			stbarVisible = element.GetAttribute( "barVisible" );
			stdrawClippingEnable = element.GetAttribute( "drawClippingEnable" );
			stOnPageChange = element.GetAttribute( "OnPageChange" );

			MyDebug.UNUSED_VARIABLE( stalpha );

			GmObjDraw.LAYER layer = GmObjDraw.LAYER.USER_00;
			int? no = 0;
			int? x = 0;
			int? y = 0;
			int? w = 0;
			int? h = 0;
			int? maxx = 0;
			int? maxy = 0;
			float? scaX = 1.0f;
			float? scaY = 1.0f;
			bool? pageX = false;
			bool? pageY = false;
			bool? visible = true;
			bool? touchEnable = true;
			bool? barVisible = false;
			bool? drawClippingEnable = false;

			// StringIDを取り出す
			no = StringAnalyze( stno, ANALY_TYPE.INT, no ) as int?;
			// For a nested file's top-level layout there is no lytParent, so the keyword parent
			// resolves to gParentLayer, which LoadLayoutXML sets through SetParentLayer.
			layer = StringAnalyLayer( stlayer, lytParent != null ? lytParent.layer : gParentLayer );
			x = StringAnalyze( stx, ANALY_TYPE.INT, x ) as int?;
			y = StringAnalyze( sty, ANALY_TYPE.INT, y ) as int?;
			// Scales default to 1.0 and the maximum extents default to 0. The maximum extents are
			// passed only to the scroll layout.
			scaX = StringAnalyze( stscaX, ANALY_TYPE.FLOAT, scaX ) as float?;
			scaY = StringAnalyze( stscaY, ANALY_TYPE.FLOAT, scaY ) as float?;
			maxx = StringAnalyze( stmaxx, ANALY_TYPE.INT, maxx ) as int?;
			maxy = StringAnalyze( stmaxy, ANALY_TYPE.INT, maxy ) as int?;
			// A non-empty page attribute sets paging on both axes at once, and pageX and pageY are
			// then not read at all.
			if( !string.IsNullOrEmpty( stpage ) )
			{
				pageX = pageY = StringAnalyze( stpage, ANALY_TYPE.BOOL, pageX ) as bool?;
			}
			else
			{
				pageX = StringAnalyze( stpageX, ANALY_TYPE.BOOL, pageX ) as bool?;
				pageY = StringAnalyze( stpageY, ANALY_TYPE.BOOL, pageY ) as bool?;
			}
			touchEnable = StringAnalyze( sttouchEnable, ANALY_TYPE.BOOL, touchEnable ) as bool?;
			barVisible = StringAnalyze( stbarVisible, ANALY_TYPE.BOOL, barVisible ) as bool?;
			drawClippingEnable = StringAnalyze( stdrawClippingEnable, ANALY_TYPE.BOOL, drawClippingEnable ) as bool?;
			if( stw.Length > 0 )
			{
				if( stw.CompareTo( "fill" ) == 0 )
				{
					w = (int)GmDefine.SCR_W;
				}
				else
				{
					w = StringAnalyze( stw, ANALY_TYPE.INT, w ) as int?;
				}
			}
			if( sth.Length > 0 )
			{
				if( sth.CompareTo( "fill" ) == 0 )
				{
					h = (int)GmDefine.SCR_H;
				}
				else
				{
					h = StringAnalyze( sth, ANALY_TYPE.INT, h ) as int?;
				}
			}
			visible = StringAnalyze( stvisible, ANALY_TYPE.BOOL, visible ) as bool?;
			

			// 新しいレイアウトを確保
			GmObjLayout lyt = null;
			stname = StringAnalyze( stname, ANALY_TYPE.STRING, stname ) as string;
			// Type 1 builds a scroll layout, which also receives the scroll extents and the paging
			// flags. Every other type builds a plain layout.
			if (type == 1)
			{
				lyt = new GmObjLayoutScroll(stname, layer, x.Value, y.Value, w.Value, h.Value, maxx.Value, maxy.Value, pageX.Value, pageY.Value);
				GmObjLayoutScroll scrollLyt = lyt as GmObjLayoutScroll;
                if (scrollLyt != null)
                {
                    // The page-change handler is stored as a method name string, and its target is
                    // gParamObject, not gCallbackObject as used for buttons.
                    scrollLyt.eventCallbackObject = this.gParamObject;
                    scrollLyt.pageChangeEventCallbackMethodName = stOnPageChange;
                    scrollLyt.isScrollBarVisible = barVisible.Value;
                }
			}
			else
			{
				lyt = new GmObjLayout(stname, layer, x.Value, y.Value, w.Value, h.Value);
			}
			// These settings are applied to both layout kinds after construction. gGroupID is the
			// group ID passed to this load, and it lets the layout be grouped with the other
			// objects from the same file.
			lyt.scaleX = scaX.Value;
			lyt.scaleY = scaY.Value;
			lyt.visible = visible.Value;
			lyt.touchEnable = touchEnable.Value;
			lyt.groupID = gGroupID;
			lyt.no = no.Value;
			lyt.isChildDrawClipping = drawClippingEnable.Value;

			// リストに追加
			if( lytParent != null )
			{
				// Nested layouts become children of the enclosing layout.
				lytParent.AddObject( lyt );
			}
			else
			{
				// A layout with no parent is remembered as the result that Load returns.
				gTopLayout = lyt;
			}

			return lyt;
		}

		/// <summary>
		/// スプライト生成
		/// </summary>
		/// <param name="element"></param>
		private GmObject CreateImage( XmlElement element, ImageType type )
		{
			// 親レイアウト
			string name = element.Name;
			GmObjLayout lytParent = null;
			// Sprites need an enclosing layout. Outside one, the element is logged and null is
			// returned before any attribute is read.
			if( gListLayout.Count > 0 )
			{
				lytParent = gListLayout[gListLayout.Count-1] as GmObjLayout;
			}
			else
			{
				Debug.Log( "レイアウト外にオブジェクト[" + name + "]は生成できません。" );
				return null;
			}

			// Xmlアトリビュート
			string stname = "";
			string stno = "";
			string stsrc = "";
			string sturl = "";
			string stanimno = "";
			string stanimframe = "";
			string stanimSpeed = "";
			string stpri = "";
			string stvisible = "";
			string stx = "";
			string sty = "";
			string stw = "";
			string sth = "";
			string stscaX = "";
			string stscaY = "";
			string stR = "";
			string stG = "";
			string stB = "";
			string strotx = "";
			string sroty = "";
			string srotz = "";
			string stalpha = "";
			string stanchor = "";
			string stcolor = "";
			string stscaleType = "";
			string stOnTapCallback = "";
			string stOnLongTouchCallback = "";
			string stOnTouchBeganCallback = "";
			string stOnTapPlaySound = "";
			string stOnLongTouchPlaySound = "";
			string stOnTapPlaySoundUrl = "";
			string stOnLongTouchPlaySoundUrl = "";
			string stnextSceneName = "";
			string sttouchEnable = "";
			string sttapEnable = "";
			string stlongTouchEnable = "";
			string sttexW = "";
			string sttexH = "";
			string stisLoadClipping = "";
			string stIsSysSePlay = "";
			stname = element.GetAttribute( "name" );
			stno = element.GetAttribute( "no" );
			stsrc = element.GetAttribute( "src" );
			sturl = element.GetAttribute( "url" );
			stanimno = element.GetAttribute( "animno" );
			stanimframe = element.GetAttribute( "animFrame" );
			// animFrame and animSpeed also accept the all-lowercase spellings. The camel-case
			// attribute wins when it is non-empty.
			if( string.IsNullOrEmpty( stanimframe ) )
			{
				stanimframe = element.GetAttribute( "animframe" );
			}
			stanimSpeed = element.GetAttribute( "animSpeed" );
			if( string.IsNullOrEmpty( stanimSpeed ) )
			{
				stanimSpeed = element.GetAttribute( "animspeed" );
			}
			stpri = element.GetAttribute( "pri" );
			stvisible = element.GetAttribute( "visible" );
			stx = element.GetAttribute( "x" );
			sty = element.GetAttribute( "y" );
			stw = element.GetAttribute( "w" );
			sth = element.GetAttribute( "h" );
			stscaX = element.GetAttribute( "scaX" );
			stscaY = element.GetAttribute( "scaY" );
			stR = element.GetAttribute( "r" );
			stG = element.GetAttribute( "g" );
			stB = element.GetAttribute( "b" );
			strotx = element.GetAttribute( "rot_x" );
			sroty = element.GetAttribute( "rot_y" );
			srotz = element.GetAttribute( "rot_z" );
			stalpha = element.GetAttribute( "alpha" );
			stanchor = element.GetAttribute( "anchor" );
			stcolor = element.GetAttribute( "color" );
			stscaleType = element.GetAttribute( "scaleType" );
			stOnTapCallback = element.GetAttribute( "OnTapCallback" );
			stOnLongTouchCallback = element.GetAttribute( "OnLongTouchCallback" );
			stOnTouchBeganCallback = element.GetAttribute( "OnTouchBeganCallback" );
			stOnTapPlaySound = element.GetAttribute( "OnTapPlaySound" );
			stOnLongTouchPlaySound = element.GetAttribute( "OnLongTouchPlaySound" );
			stOnTapPlaySoundUrl = element.GetAttribute( "OnTapPlaySoundUrl" );
			stOnLongTouchPlaySoundUrl = element.GetAttribute( "OnLongTouchPlaySoundUrl" );
			stnextSceneName = element.GetAttribute( "nextSceneName" );
			sttouchEnable = element.GetAttribute( "touchEnable" );
			sttapEnable = element.GetAttribute( "tapEnable" );
			stlongTouchEnable = element.GetAttribute( "longTouchEnable" );
			sttexW = element.GetAttribute( "texW" );
			sttexH = element.GetAttribute( "texH" );
			stisLoadClipping = element.GetAttribute( "isLoadClipping" );
			stIsSysSePlay = element.GetAttribute( "isSysSePlay" );

			// Sprites take the enclosing layout's layer, because this method reads no layer
			// attribute.
			GmObjDraw.LAYER layer = lytParent != null ? lytParent.layer : GmObjDraw.LAYER.BACK;
			int? x = 0;
			int? y = 0;
			int? w = 0;
			int? h = 0;
			int? no = 0;
			int? animno = 0;
			// animFrame defaults to -1, while animno, pri and the positions default to 0.
			int? animframe = -1;
			float? animSpeed = 1.0f;
			int? pri = 0;
			float? scaX = 1.0f;
			float? scaY = 1.0f;
			// When no r, g, b or color attribute is given, sprites are tinted 0.5 on each channel,
			// unlike text, which defaults to 1.0.
			float? colorR = 0.5f;
			float? colorG = 0.5f;
			float? colorB = 0.5f;
			float? rot_x = 0.0f;
			float? rot_y = 0.0f;
			float? rot_z = 0.0f;
			float? alpha = 1f;
			bool? visible = true;
			bool? touchEnable = true;
			bool? tapEnable = true;
			bool? longTouchEnable = true;
			int? texW = 0;
			int? texH = 0;
			bool? isLoadClipping = false;
			GmObjSound tapEventSound = null;
			GmObjSound longTouchEventSound = null;
			bool? isSysSe = false;
			// scaleType starts as FIT_X, and any value other than fitX, fitY or fitXY leaves it
			// there. anchor starts as MIDDLE_CENTER.
			GmObjSprite.SCALE_TYPE scaleType = GmObjSprite.SCALE_TYPE.FIT_X;
			GmObjDraw.ANCHOR anchor = GmObjDraw.ANCHOR.MIDDLE_CENTER;

			// StringIDを取り出す
			no = StringAnalyze( stno, ANALY_TYPE.INT, no ) as int?;
			animno = StringAnalyze( stanimno, ANALY_TYPE.INT, animno ) as int?;
			animframe = StringAnalyze( stanimframe, ANALY_TYPE.INT, animframe ) as int?;
			animSpeed = StringAnalyze( stanimSpeed, ANALY_TYPE.FLOAT, animSpeed ) as float?;
			pri = StringAnalyze( stpri, ANALY_TYPE.INT, pri ) as int?;
            colorR = StringAnalyze(stR, ANALY_TYPE.FLOAT, colorR) as float?;
            colorG = StringAnalyze(stG, ANALY_TYPE.FLOAT, colorG) as float?;
            colorB = StringAnalyze(stB, ANALY_TYPE.FLOAT, colorB) as float?;
			scaX = StringAnalyze( stscaX, ANALY_TYPE.FLOAT, scaX ) as float?;
			scaY = StringAnalyze( stscaY, ANALY_TYPE.FLOAT, scaY ) as float?;
			rot_x = StringAnalyze( strotx, ANALY_TYPE.FLOAT, rot_x ) as float?;
			rot_y = StringAnalyze( sroty, ANALY_TYPE.FLOAT, rot_y ) as float?;
			rot_z = StringAnalyze( srotz, ANALY_TYPE.FLOAT, rot_z ) as float?;
			isSysSe = StringAnalyze( stIsSysSePlay, ANALY_TYPE.BOOL, isSysSe ) as bool?;
			alpha = StringAnalyze( stalpha, ANALY_TYPE.FLOAT, alpha ) as float?;
			visible = StringAnalyze( stvisible, ANALY_TYPE.BOOL, visible ) as bool?;
			isLoadClipping = StringAnalyze( stisLoadClipping, ANALY_TYPE.BOOL, isLoadClipping ) as bool?;
			touchEnable = StringAnalyze( sttouchEnable, ANALY_TYPE.BOOL, touchEnable ) as bool?;
			tapEnable = StringAnalyze( sttapEnable, ANALY_TYPE.BOOL, tapEnable ) as bool?;
			longTouchEnable = StringAnalyze( stlongTouchEnable, ANALY_TYPE.BOOL, longTouchEnable ) as bool?;
			// An unknown or empty anchor string keeps the MIDDLE_CENTER default passed in.
			anchor = StringAnalyAnchor( stanchor, anchor );
			x = StringAnalyze( stx, ANALY_TYPE.INT, x ) as int?;
			y = StringAnalyze( sty, ANALY_TYPE.INT, y ) as int?;
			texW = StringAnalyze( sttexW, ANALY_TYPE.INT, texW ) as int?;
			texH = StringAnalyze( sttexH, ANALY_TYPE.INT, texH ) as int?;

			if( stw.Length > 0 )
			{
				if( stw.CompareTo( "fill" ) == 0 )
				{
					w = (int)GmDefine.SCR_W;
				}
				else
				{
					w = StringAnalyze( stw, ANALY_TYPE.INT, w ) as int?;
				}
			}
			if( sth.Length > 0 )
			{
				if( sth.CompareTo( "fill" ) == 0 )
				{
					h = (int)GmDefine.SCR_H;
				}
				else
				{
					h = StringAnalyze( sth, ANALY_TYPE.INT, h ) as int?;
				}
			}
			// An empty scaleType attribute skips the keyword checks entirely.
			if( stscaleType.Length > 0 )
			{
				if( stscaleType.CompareTo( "fitX" ) == 0 )
				{
					scaleType = GmObjSprite.SCALE_TYPE.FIT_X;
				}
				else if( stscaleType.CompareTo( "fitY" ) == 0 )
				{
					scaleType = GmObjSprite.SCALE_TYPE.FIT_Y;
				}
				else if( stscaleType.CompareTo( "fitXY" ) == 0 )
				{
					scaleType = GmObjSprite.SCALE_TYPE.FIT_XY;
				}
			}
			// The tap sound and the long-touch sound are resolved before the sprite is built. An
			// empty attribute selects a system default sound, NONE selects no sound, and any other
			// name builds or looks up a sound object.
			stOnTapPlaySound = StringAnalyze( stOnTapPlaySound, ANALY_TYPE.STRING, stOnTapPlaySound ) as string;
			stOnTapPlaySoundUrl = StringAnalyze( stOnTapPlaySoundUrl, ANALY_TYPE.STRING, stOnTapPlaySoundUrl ) as string;
			tapEventSound = this.AnalyStringObjSound( stOnTapPlaySound, stOnTapPlaySoundUrl, false );
			
			stOnLongTouchPlaySound = StringAnalyze( stOnLongTouchPlaySound, ANALY_TYPE.STRING, stOnLongTouchPlaySound ) as string;
			stOnLongTouchPlaySoundUrl = StringAnalyze( stOnLongTouchPlaySoundUrl, ANALY_TYPE.STRING, stOnLongTouchPlaySoundUrl ) as string;
			// The last argument true makes an empty attribute select the long-touch default
			// instead of the tap default.
			longTouchEventSound = this.AnalyStringObjSound( stOnLongTouchPlaySound, stOnLongTouchPlaySoundUrl, true );

			GmObjSprite spr = null;

			stname = StringAnalyze( stname, ANALY_TYPE.STRING, stname ) as string;
			stsrc = StringAnalyze( stsrc, ANALY_TYPE.STRING, stsrc ) as string;
			sturl = StringAnalyze( sturl, ANALY_TYPE.STRING, sturl ) as string;
            // All five ImageType values have a case. Each case constructs a different sprite class
            // from the same parsed attributes.
            switch (type)
            {
                case ImageType.Image  :
                    // A plain image has no callbacks, and its position and size are passed as
                    // floats.
                    spr = new GmObjSprite(stname, stsrc, sturl, animno.Value, layer, pri.Value, (float)x.Value, (float)y.Value, (float)w.Value, (float)h.Value, anchor, alpha.Value, visible.Value, (float)texW.Value, (float)texH.Value, isLoadClipping.Value, false);
                    break;
                case ImageType.Button:
                    stnextSceneName = StringAnalyze(stnextSceneName, ANALY_TYPE.STRING, stnextSceneName) as string;
                    // Button callbacks target gCallbackObject when one is set, otherwise
                    // gParamObject. The callback method names are passed as raw attribute text,
                    // while nextSceneName goes through StringAnalyze first.
                    spr = new GmObjButton(stname, stsrc, sturl, animno.Value, layer, pri.Value, x.Value, y.Value, w.Value, h.Value, anchor, alpha.Value, visible.Value, gCallbackObject != null ? gCallbackObject : gParamObject, stOnTapCallback, stOnLongTouchCallback, stOnTouchBeganCallback, stnextSceneName, texW.Value, texH.Value, isLoadClipping.Value);
                    GmObjButton btn = spr as GmObjButton;
                    if (btn != null)
                    {
                        btn.tapEnable = tapEnable.Value;
                        btn.longTouchEnable = longTouchEnable.Value;
                        btn.tapEventPlaySound = tapEventSound;
                        btn.longTouchEventPlaySound = longTouchEventSound;
                        // isSysSePlay is copied to isPlayDisSE for both button kinds only.
                        btn.isPlayDisSE = isSysSe.Value;
                    }
                    break;
                case ImageType.UIButton:
                    stnextSceneName = StringAnalyze(stnextSceneName, ANALY_TYPE.STRING, stnextSceneName) as string;
                    // UIButton receives the same arguments and post-settings as Button, but its
                    // type is GmObjUIButton.
                    spr = new GmObjUIButton(stname, stsrc, sturl, animno.Value, layer, pri.Value, x.Value, y.Value, w.Value, h.Value, anchor, alpha.Value, visible.Value, gCallbackObject != null ? gCallbackObject : gParamObject, stOnTapCallback, stOnLongTouchCallback, stOnTouchBeganCallback, stnextSceneName, texW.Value, texH.Value, isLoadClipping.Value);
                    GmObjUIButton uibtn = spr as GmObjUIButton;
                    if (uibtn != null)
                    {
                        uibtn.tapEnable = tapEnable.Value;
                        uibtn.longTouchEnable = longTouchEnable.Value;
                        uibtn.tapEventPlaySound = tapEventSound;
                        uibtn.longTouchEventPlaySound = longTouchEventSound;
                        uibtn.isPlayDisSE = isSysSe.Value;
                    }
                    break;
                case ImageType.AnimButton :
                    stnextSceneName = StringAnalyze( stnextSceneName, ANALY_TYPE.STRING, stnextSceneName ) as string;
                    // AnimButton takes no touch-began callback, and after construction only the
                    // tap flag and the tap sound are applied to it.
                    spr = new GmObjAnimButton(stname, stsrc, sturl, animno.Value, layer, pri.Value, x.Value, y.Value, w.Value, h.Value, anchor, alpha.Value, visible.Value, gCallbackObject != null ? gCallbackObject : gParamObject, stOnTapCallback, stOnLongTouchCallback, stnextSceneName, (float)texW.Value, (float)texH.Value, isLoadClipping.Value);
					GmObjAnimButton animBtn = spr as GmObjAnimButton;
					if( animBtn != null )
					{
						animBtn.tapEnable = tapEnable.Value;
						animBtn.tapEventPlaySound = tapEventSound;
					}
                    break;
                case ImageType.TouchObj:
                    // A Touch object takes the same three callbacks as a button but no scene name.
                    // After construction only the tap settings are applied to it.
                    spr = new GmObjTouch(stname, stsrc, sturl, animno.Value, layer, pri.Value, x.Value, y.Value, w.Value, h.Value, anchor, alpha.Value, visible.Value, gCallbackObject != null ? gCallbackObject : gParamObject, stOnTapCallback, stOnLongTouchCallback, stOnTouchBeganCallback, (float)texW.Value, (float)texH.Value, isLoadClipping.Value);
					GmObjTouch touchObj = spr as GmObjTouch;
					if( touchObj != null )
					{
						touchObj.tapEnable = tapEnable.Value;
						touchObj.tapEventPlaySound = tapEventSound;
					}
                    break;
            }
			if (spr != null)
			{
				spr.no = no.Value;
				// A non-empty color name replaces the r, g and b values. GetColorNameToColor
				// returns white for a name it does not know, so a misspelled color gives white,
				// not the r, g, b values.
				if (stcolor != null && stcolor.Length > 0) {
					Color color = GetColorNameToColor(stcolor);
					colorR = color.r;
					colorG = color.g;
					colorB = color.b;
				}
				spr.scaleX = scaX.Value;
				spr.scaleY = scaY.Value;
                spr.SetColor(colorR.Value, colorG.Value, colorB.Value);
				spr.scaleType = scaleType;
				// These common properties are applied after construction, so they overwrite
				// whatever each constructor set for them.
				spr.groupID = gGroupID;
				spr.touchEnable = touchEnable.Value;
				spr.texAnimFrame = animframe.Value;
				spr.texAnimSpeed = animSpeed.Value;
				spr.rot_x = rot_x.Value;
				spr.rot_y = rot_y.Value;
				spr.rot_z = rot_z.Value;
			}

			// リストに追加
			if( lytParent != null )
			{
				// lytParent is non-null here because the empty-list case returned earlier.
				lytParent.AddObject( spr );
			}

			return spr;
		}

        /// <summary>
        /// アニメーションデータを生成
        /// </summary>
        /// <param name="element"></param>
        private GmObjAnimDefault.PlayAnimData CreateAnimData(XmlElement element)
        {
            // The animation data is not added to any layout. It is registered through the static
            // GmObjLayout.AddAnimation, which is why no enclosing layout is checked.
            GmObjAnimDefault.PlayAnimData container = new GmObjAnimDefault.PlayAnimData();
            string stFrame = element.GetAttribute("totalFrame");
            // The attribute is Name with a capital N, and its value is used as is, without
            // StringAnalyze.
            string stName = element.GetAttribute("Name");
            string stLoopFlag = element.GetAttribute("loopFlag");

            float? totalFrame = 0.0f;
            string name = null;
            bool? loopFlag = false;

            // StringIDを取り出す
            totalFrame = StringAnalyze(stFrame, GmXMLLoader.ANALY_TYPE.FLOAT, totalFrame) as float?;
            name = stName;
            loopFlag = StringAnalyze(stLoopFlag, GmXMLLoader.ANALY_TYPE.BOOL, loopFlag) as bool?;

            // 子の要素を走査
            foreach (object obj in element)
            {
                // Enumerating an XmlElement yields every child node, including text and comments,
                // so non-element nodes are skipped here.
                XmlElement childElement = obj as XmlElement;

                if (childElement == null)
                {
                    continue;
                }

                // オブジェクトごとのルールをコード化。
                int editDataType = -1;
                // Each child name maps to a track index from 0 to 13. m_DataRotZ and m_DataRot
                // both map to 5. Any other name keeps -1, is logged, and the child is skipped.
                if (childElement.Name.Equals("m_DataPosX_Ofs")) { editDataType = 0; }
                if (childElement.Name.Equals("m_DataPosY_Ofs")) { editDataType = 1; }
                if (childElement.Name.Equals("m_DataScale")) { editDataType = 2; }
                if (childElement.Name.Equals("m_DataRotX")) { editDataType = 3; }
                if (childElement.Name.Equals("m_DataRotY")) { editDataType = 4; }
                if (childElement.Name.Equals("m_DataRotZ")) { editDataType = 5; }
                if (childElement.Name.Equals("m_DataRot")) { editDataType = 5; }
                if (childElement.Name.Equals("m_DataAlpha")) { editDataType = 6; }
                if (childElement.Name.Equals("m_DataR")) { editDataType = 7; }
                if (childElement.Name.Equals("m_DataG")) { editDataType = 8; }
                if (childElement.Name.Equals("m_DataB")) { editDataType = 9; }
                if (childElement.Name.Equals("m_DataScaleX")) { editDataType = 10; }
                if (childElement.Name.Equals("m_DataScaleY")) { editDataType = 11; }
                if (childElement.Name.Equals("m_DataPosX")) { editDataType = 12; }
                if (childElement.Name.Equals("m_DataPosY")) { editDataType = 13; }

                if (editDataType < 0)
                {
                    Debug.Log("不正なエレメント : " + childElement.Name);
                    continue;
                }

                string stMotType = childElement.GetAttribute("m_motType");
                string stStartFrame = childElement.GetAttribute("m_startFrame");
                string stEndFrame = childElement.GetAttribute("m_endFrame");
                string stStartValue = childElement.GetAttribute("m_start");
                string stEndValue = childElement.GetAttribute("m_end");

                GmObjAnimDefault.MotionTask.MOVE_TYPE motType = GmObjAnimDefault.MotionTask.MOVE_TYPE.LINER;
                int iMotType = 0;
                float startFrame = 0;
                float endFrame = 0;
                float startValue = 0;
                float endValue = 0;

                // TryParse leaves 0 in the target when the text is not a number, so a missing
                // frame or value attribute reads as 0. float.TryParse uses the current culture's
                // number format.
                int.TryParse(stMotType, out iMotType);
                float.TryParse(stStartFrame, out startFrame);
                float.TryParse(stEndFrame, out endFrame);
                float.TryParse(stStartValue, out startValue);
                float.TryParse(stEndValue, out endValue);

                // Keyword names override the numeric parse. For example, m_motType="sqr" fails
                // int.TryParse, leaving 0, and is then set to 2, giving SQR. "3" parses directly
                // to SIN.
                if (stMotType.Equals("liner")) { iMotType = 0; }
                if (stMotType.Equals("sqrt")) { iMotType = 1; }
                if (stMotType.Equals("sqr")) { iMotType = 2; }
                if (stMotType.Equals("sin")) { iMotType = 3; }

                switch (iMotType)
                {
                    case 0:
                        motType = GmObjAnimDefault.MotionTask.MOVE_TYPE.LINER;
                        break;
                    case 1:
                        motType = GmObjAnimDefault.MotionTask.MOVE_TYPE.SQRT;
                        break;
                    case 2:
                        motType = GmObjAnimDefault.MotionTask.MOVE_TYPE.SQR;
                        break;
                    case 3:
                        motType = GmObjAnimDefault.MotionTask.MOVE_TYPE.SIN;
                        break;
                    // A number outside 0 to 3 logs a warning and keeps the LINER motion type set
                    // above. The motion is still added.
                    default:
                        Debug.LogWarning("アプリ内で定義されていないモーションタイプです。");
                        break;
                }

                // One MotionTask is added per valid child, under its track index.
                container.addMotionData(editDataType, new GmObjAnimDefault.MotionTask(startFrame, endFrame, startValue, endValue, motType));
            }

            container.totalFrame = totalFrame.Value;
            container.name = name;
            container.loopflag = loopFlag.Value;
            // The container is also returned to ReadElement, which does not use the return value.
            GmObjLayout.AddAnimation(container);
            return container;
        }

        /// <summary>
        /// Builds an animation player from an AnimPlayer element and its Anim children, and
        /// attaches it to the innermost open layout.
        /// </summary>
        private void CreateAnimPlayer(XmlElement element)
        {
            // 親レイアウト取得
            string name = element.Name;
            GmObjLayout lytParent = null;
            // Without an enclosing layout the element is logged as a warning and ignored.
            if (gListLayout.Count <= 0)
            {
                Debug.LogWarning("レイアウト外にオブジェクト[" + name + "]は生成できません。");
                return;
            }
            
            // 最後に登録したレイアウトを親レイアウトとして扱う
            lytParent = gListLayout[gListLayout.Count - 1] as GmObjLayout;

            // These attributes are used as raw text or parsed with TryParse, not through
            // StringAnalyze, so a missing totalFrame becomes 0.
            string stName = element.GetAttribute("name");
            string stId = element.GetAttribute("id");
            string stLayoutName = element.GetAttribute("layoutName");
            string stTotalFrame = element.GetAttribute("totalFrame");

            string strName = null;
            int iNum = 0;
            string strLyrName = null;
            float fRange = 0;

            strName = stName;
            int.TryParse(stId, out iNum);
            strLyrName = stLayoutName;
            float.TryParse(stTotalFrame, out fRange);

            // The player is filled in completely before it is attached to the layout at the end.
            Animation.GmObjAnimPlayer newPlayer = new Animation.GmObjAnimPlayer();
            newPlayer.name = strName;
            newPlayer.layoutName = strLyrName;
            newPlayer.totalFrame = fRange;

            // 子の要素を走査
            foreach (object obj in element)
            {
                XmlElement childElement = obj as XmlElement;

                if (childElement == null)
                {
                    continue;
                }

                // Only child elements named Anim become entries. Any other child is ignored
                // without a log.
                if (!childElement.Name.Equals("Anim"))
                {
                    continue;
                }

                string stObjectName = childElement.GetAttribute("object");
                string stAnimationName = childElement.GetAttribute("animName");
                string stStartFrame = childElement.GetAttribute("startFrame");
                string stLayout = childElement.GetAttribute("layout");

                string strObjName = stObjectName;
                string strAnimName = stAnimationName;
                float start = 0f;
                // A missing or non-numeric startFrame gives 0.
                float.TryParse(stStartFrame, out start);
                string strLayout = stLayout;

                // Each entry names an animation, the object it drives and a layout name. All three
                // are raw attribute text.
                Animation.GmObjAnimPlayer.AnimBase animObject = new Animation.GmObjAnimPlayer.AnimBase(strAnimName, strObjName, strLayout, start);
                newPlayer.addAnimation(animObject);
            }
            // lytParent is the innermost open layout, which was checked to exist at the start of
            // this method.
            lytParent.addAnimPlayer(newPlayer);
        }

		/// <summary>
		/// テキスト生成
		/// </summary>
		/// <param name="element"></param>
		private GmObject CreateText( XmlElement element, bool isEditText, bool isRichText, bool isTalkText )
		{
			// 親レイアウト
			string name = element.Name;
			GmObjLayout lytParent = null;
			// Text needs an enclosing layout. Outside one, the element is logged and null is
			// returned.
			if( gListLayout.Count > 0 )
			{
				lytParent = gListLayout[gListLayout.Count-1] as GmObjLayout;
			}
			else
			{
				Debug.Log( "レイアウト外にオブジェクト[" + name + "]は生成できません。" );
				return null;
			}

			// Xmlアトリビュート
			string strName = "";
			string strNo = "";
			string strSrc = "";
			string strPri = "";
			string stVisible = "";
			string strPosX = "";
			string strPosY = "";
			string strW = "";
			string strH = "";
			string strRotX = "";
			string strRotY = "";
			string strRotZ = "";
			string strSize = "";
			string strAlign = "";
			string strAnchor = "";
			string strColorR = "";
			string strColorG = "";
			string strColorB = "";
			string strColor = "";
			string strTouchEnable = "";
			string strMaxLine = "";
			string strMaxTextLength = "";
			string strIsMultiLine = "";
			string strIsLoadClipping = "";
			string strTalkSpeed = "";
			string strTalkStart = "";
			string strIsTalkDefaultAction = "";
			strName = element.GetAttribute( "name" );
			strNo = element.GetAttribute( "no" );
			strSrc = element.GetAttribute( "src" );
			strPri = element.GetAttribute( "pri" );
			stVisible = element.GetAttribute( "visible" );
			strPosX = element.GetAttribute( "x" );
			strPosY = element.GetAttribute( "y" );
			strW = element.GetAttribute( "w" );
			strH = element.GetAttribute( "h" );
			strRotX = element.GetAttribute( "rot_x" );
			strRotY = element.GetAttribute( "rot_y" );
			strRotZ = element.GetAttribute( "rot_z" );
			strSize = element.GetAttribute( "size" );
			strAlign = element.GetAttribute( "align" );
			strAnchor = element.GetAttribute( "anchor" );
			strColorR = element.GetAttribute( "r" );
			strColorG = element.GetAttribute( "g" );
			strColorB = element.GetAttribute( "b" );
			strColor = element.GetAttribute( "color" );
			strTouchEnable = element.GetAttribute( "touchEnable" );
			strMaxLine = element.GetAttribute( "maxLine" );
			strMaxTextLength = element.GetAttribute( "maxTextLength" );
			strIsMultiLine = element.GetAttribute( "isMultiLine" );
			strIsLoadClipping = element.GetAttribute( "isLoadClipping" );
			strTalkSpeed = element.GetAttribute( "talkSpeed" );
			strTalkStart = element.GetAttribute( "talkStart" );
			strIsTalkDefaultAction = element.GetAttribute( "isTalkDefaultAction" );

			// Text takes the enclosing layout's layer, because this method reads no layer
			// attribute.
			GmObjDraw.LAYER layer = lytParent != null ? lytParent.layer : GmObjDraw.LAYER.BACK;
			int? no = 0;
			int? pri = 0;
			bool? visible = true;
			int? posX = 0;
			int? posY = 0;
			int? w = 0;
			int? h = 0;
			int? maxLine = 0;
			int? maxTextLength = 0;
			// Defaults are size 20, centered alignment, a TOP_CENTER anchor, white color, no
			// rotation, visible and touchable.
			float? fSize = 20.0f;
			GmObjText.ALIGN align = GmObjText.ALIGN.CENTER;
			GmObjDraw.ANCHOR anchor = GmObjDraw.ANCHOR.TOP_CENTER;
			float? rotateX = 0.0f;
			float? rotateY = 0.0f;
			float? rotateZ = 0.0f;
			float? colorR = 1.0f;
			float? colorG = 1.0f;
			float? colorB = 1.0f;
			bool? isMultiLine = false;
			bool? isLoadClipping = false;
			bool? touchEnable = true;
			float? talkSpeed = 0;
			bool? talkStart = false;
			bool? isTalkDefaultAction = false;

			// StringIDを取り出す
			no = StringAnalyze( strNo, ANALY_TYPE.INT, no ) as int?;
			pri = StringAnalyze( strPri, ANALY_TYPE.INT, pri ) as int?;
			visible = StringAnalyze( stVisible, ANALY_TYPE.BOOL, visible ) as bool?;
			talkSpeed = StringAnalyze( strTalkSpeed, ANALY_TYPE.FLOAT, talkSpeed ) as float?;
			isTalkDefaultAction = StringAnalyze(strIsTalkDefaultAction, ANALY_TYPE.BOOL, isTalkDefaultAction) as bool?;

			// An alignment other than center, left or right keeps CENTER.
			if( strAlign.Length > 0 )
			{
				if( strAlign.CompareTo( "center" ) == 0 )
				{
					align = GmObjText.ALIGN.CENTER;
				}
				else if( strAlign.CompareTo( "left" ) == 0 )
				{
					align = GmObjText.ALIGN.LEFT;
				}
				else if( strAlign.CompareTo( "right" ) == 0 )
				{
					align = GmObjText.ALIGN.RIGHT;
				}
			}
			anchor = StringAnalyAnchor( strAnchor, anchor );
			

			posX = StringAnalyze( strPosX, ANALY_TYPE.INT, posX ) as int?;
			posY = StringAnalyze( strPosY, ANALY_TYPE.INT, posY ) as int?;
			// Unlike sprites and layouts, text width and height do not accept the fill keyword and
			// go straight through StringAnalyze.
			w = StringAnalyze( strW, ANALY_TYPE.INT, w ) as int?;
			h = StringAnalyze( strH, ANALY_TYPE.INT, h ) as int?;
			maxLine = StringAnalyze( strMaxLine, ANALY_TYPE.INT, maxLine ) as int?;
			maxTextLength = StringAnalyze( strMaxTextLength, ANALY_TYPE.INT, maxTextLength ) as int?;
			colorR = StringAnalyze( strColorR, ANALY_TYPE.FLOAT, colorR ) as float?;
			colorG = StringAnalyze( strColorG, ANALY_TYPE.FLOAT, colorG ) as float?;
			colorB = StringAnalyze( strColorB, ANALY_TYPE.FLOAT, colorB ) as float?;
			rotateX = StringAnalyze( strRotX, ANALY_TYPE.FLOAT, rotateX ) as float?;
			rotateY = StringAnalyze( strRotY, ANALY_TYPE.FLOAT, rotateY ) as float?;
			rotateZ = StringAnalyze( strRotZ, ANALY_TYPE.FLOAT, rotateZ ) as float?;
			isMultiLine = StringAnalyze( strIsMultiLine, ANALY_TYPE.BOOL, isMultiLine ) as bool?;
			isLoadClipping = StringAnalyze( strIsLoadClipping, ANALY_TYPE.BOOL, isLoadClipping ) as bool?;
			touchEnable = StringAnalyze( strTouchEnable, ANALY_TYPE.BOOL, touchEnable ) as bool?;
			talkStart = StringAnalyze(strTalkStart, ANALY_TYPE.BOOL, talkStart) as bool?;
			// Size keywords map to fixed sizes in steps of 2, from sss at 18 to lll at 34. For
			// example, m gives 26 and ll gives 32. Any other text is parsed as a float, with the
			// default 20 as the fallback.
			if( strSize != null && strSize.Length > 0 )
			{
				if( strSize.Equals( "sss" ) )
				{
					fSize = 18.0f;
				}
				else if( strSize.Equals( "ss" ) )
				{
					fSize = 20.0f;
				}
				else if( strSize.Equals( "s" ) )
				{
					fSize = 22.0f;
				}
				else if( strSize.Equals( "sm" ) )
				{
					fSize = 24.0f;
				}
				else if( strSize.Equals( "m" ) )
				{
					fSize = 26.0f;
				}
				else if( strSize.Equals( "ml" ) )
				{
					fSize = 28.0f;
				}
				else if( strSize.Equals( "l" ) )
				{
					fSize = 30.0f;
				}
				else if( strSize.Equals( "ll" ) )
				{
					fSize = 32.0f;
				}
				else if( strSize.Equals( "lll" ) )
				{
					fSize = 34.0f;
				}
				else
				{
					fSize = StringAnalyze( strSize, ANALY_TYPE.FLOAT, fSize ) as float?;
				}
			}
			
			GmObjText obj = null;

			strName = StringAnalyze( strName, ANALY_TYPE.STRING, strName ) as string;
			strSrc = StringAnalyze( strSrc, ANALY_TYPE.STRING, strSrc ) as string;
			// Precedence is edit text, then rich text, then talk text, then plain text.
			// ReadElement never sets more than one flag.
			if( !isEditText )
			{
				if( !isRichText )
				{
					if( !isTalkText )
					{
						// Plain text takes float positions and size, while the other kinds take
						// ints. Every kind starts with empty text, which SetText fills below.
						obj = new GmObjText(strName, string.Empty, layer, pri.Value, (float)posX.Value, (float)posY.Value, (float)w.Value, (float)h.Value, fSize.Value, anchor, align, visible.Value, isLoadClipping.Value, false );
					}
					else
					{
						// Talk text additionally takes the speed, the auto-start flag and the
						// default-action flag read above.
						obj = new GmObjTalkText( strName, string.Empty, layer, pri.Value, posX.Value, posY.Value, w.Value, h.Value, fSize.Value, maxLine.Value, maxTextLength.Value, anchor, align, visible.Value, false, talkSpeed.Value, talkStart.Value, isTalkDefaultAction.Value );
					}
				}
				else
				{
					obj = new GmObjRichText( strName, string.Empty, layer, pri.Value, posX.Value, posY.Value, w.Value, h.Value, fSize.Value, maxLine.Value, maxTextLength.Value, anchor, align, visible.Value, false );
				}
			}
			else
			{
				// Only edit text uses isMultiLine.
				obj = new GmObjEditText( strName, string.Empty, layer, pri.Value, posX.Value, posY.Value, w.Value, h.Value, fSize.Value, maxLine.Value, maxTextLength.Value, anchor, align, visible.Value, false, isMultiLine.Value );
			}
			obj.groupID = gGroupID;
			obj.no = no.Value;
			// The color is built from r, g and b, then fully replaced by a named color when one is
			// given. An unknown name gives white.
			Color col = new Color(colorR.Value, colorG.Value, colorB.Value);
			if( strColor != null && strColor.Length > 0 )
			{
				col = GetColorNameToColor( strColor );
			}
			obj.colorR = col.r;
			obj.colorG = col.g;
			obj.colorB = col.b;
			obj.rot_x = rotateX.Value;
			obj.rot_y = rotateY.Value;
			obj.rot_z = rotateZ.Value;
			// The src attribute, after StringAnalyze, is the text that is displayed, not a file
			// reference.
			obj.SetText( strSrc );
			obj.touchEnable = touchEnable.Value;

			// リストに追加
			if( lytParent != null )
			{
				lytParent.AddObject( obj );
			}
			return obj;
		}

		/// <summary>
		/// サウンド生成
		/// </summary>
		/// <param name="element"></param>
		private GmObject CreateSound( XmlElement element )
		{
			// 親レイアウト
			string name = element.Name;
			GmObjLayout lytParent = null;
			// A sound needs an enclosing layout. Outside one, the element is logged and null is
			// returned.
			if( gListLayout.Count > 0 )
			{
				lytParent = gListLayout[gListLayout.Count-1] as GmObjLayout;
			}
			else
			{
				Debug.Log( "レイアウト外にオブジェクト[" + name + "]は生成できません。" );
				return null;
			}

			// Xmlアトリビュート
			string strname = "";
			string strno = "";
			string strsrc = "";
			string strurl = "";
			string strloop = "";
			strname = element.GetAttribute( "name" );
			strno = element.GetAttribute( "no" );
			strsrc = element.GetAttribute( "src" );
			strurl = element.GetAttribute( "url" );
			strloop = element.GetAttribute( "loop" );
			bool? loopflag = false;
			int? no = 0;
			
			// StringIDを取り出す
			no = StringAnalyze( strno, ANALY_TYPE.INT, no ) as int?;
			loopflag = StringAnalyze( strloop, ANALY_TYPE.BOOL, loopflag ) as bool?;
			
			GmObjSound sound = null;

			strname = StringAnalyze( strname, ANALY_TYPE.STRING, strname ) as string;
			strsrc = StringAnalyze( strsrc, ANALY_TYPE.STRING, strsrc ) as string;
			strurl = StringAnalyze( strurl, ANALY_TYPE.STRING, strurl ) as string;
			// Layout sounds are always created with the SE sound type. The loop flag is the only
			// behavior attribute read.
			sound = new GmObjSound( strname, strsrc, strurl, (bool)loopflag, GmObjSound.SOUND_TYPE.SE, false );
			// The group ID and no are applied after construction, as for the other object kinds.
			sound.groupID = gGroupID;
			sound.no = no.Value;

			// リストに追加
			if( lytParent != null )
			{
				// The sound becomes a child of the layout, which allows AnalyStringObjSound to
				// find it by name when this layout is the system sound layout.
				lytParent.AddObject( sound );
			}
			return sound;
		}

		/// <summary>
		/// XMLレイアウトを読み込み
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		private void LoadLayoutXML( XmlElement element )
		{
			// 親レイアウト
			string name = element.Name;
			// src is the file name of the nested layout. group becomes the nested load's group ID,
			// and x and y its position.
			string strName = element.GetAttribute( "src" );
			string strURL = element.GetAttribute( "url" );
			string strObject = element.GetAttribute( "object" );
			string strGroup = element.GetAttribute( "group" );
			string strPosX = element.GetAttribute( "x" );
			string strPosY = element.GetAttribute( "y" );

			GmObjLayout parent = null;
			int? group = 0;
			int? posX = 0;
			int? posY = 0;
			group = StringAnalyze( strGroup, ANALY_TYPE.INT, group ) as int?;
			posX = StringAnalyze( strPosX, ANALY_TYPE.INT, posX ) as int?;
			posY = StringAnalyze( strPosY, ANALY_TYPE.INT, posY ) as int?;

			// The nested file needs an enclosing layout to attach to. Outside one, the element is
			// logged and ignored.
			if( gListLayout.Count > 0 )
			{
				parent = gListLayout[gListLayout.Count-1] as GmObjLayout;
			}
			else
			{
				Debug.Log( "レイアウト外にオブジェクト[" + name + "]は生成できません。" );
				return;
			}

			// XMLを読み込む
			GmXMLLayout xml = new GmXMLLayout();
			// The parameter object for the nested load defaults to this loader's gParamObject. A
			// non-empty object attribute is resolved through StringAnalyze, and when that yields
			// null it is logged and the default is kept.
			object obj = gParamObject;
			if( strObject != null && strObject.Length > 0 )
			{
				object ret = StringAnalyze( strObject, ANALY_TYPE.OBJ, strObject );
				if( ret != null )
				{
					obj = ret;
				}
				else
				{
					Debug.Log( "object[" + strObject + "]は見つかりませんでした" );
				}
			}
			strName = StringAnalyze( strName, ANALY_TYPE.STRING, strName ) as string;
			strURL = StringAnalyze( strURL, ANALY_TYPE.STRING, strURL ) as string;
			// This makes the keyword parent in the nested file's top-level layout resolve to the
			// enclosing layout's layer.
			xml.SetParentLayer( parent.layer );
			// The current callback object is passed on, so buttons in the nested file call back on
			// the same object as buttons in this file.
			xml.LoadFile( strName, strURL, obj, gCallbackObject, group.Value );
			// The result is attached by the coroutine, not here. The nested layout may therefore
			// join parent after siblings that follow it in this file.
			GmMain.gGmMain.StartCoroutine( this.InnerLoadWaitLayoutXML( strName, xml, parent, posX.Value, posY.Value ) );
		}
		/// <summary>
		/// Waits for the nested loader, then attaches its top-level layout to parent and moves it
		/// to the requested position.
		/// </summary>
		private IEnumerator InnerLoadWaitLayoutXML( string src, GmXMLLayout loader, GmObjLayout parent, int x, int y )
		{
			// Checks once per frame, because yield return 0 resumes the coroutine on the next
			// frame. The loop ends on either an error or a completed load.
			while(true)
			{
				if (loader.isError)
				{
					break;
				}
				else if (loader.isLoad)
				{
					break;
				}
				
				yield return 0;
			}

			// returnObject is null after an error or when the nested file had no top-level layout,
			// and that case is only logged.
			if (loader.returnObject != null)
			{
				GmObjLayout newLyt = loader.returnObject as GmObjLayout;
				parent.AddObject(newLyt);
				// The position is set after AddObject and overwrites the x and y that the nested
				// file gave its top-level layout.
				newLyt.posX = x;
				newLyt.posY = y;
				Debug.Log("LoadLayoutXML[" + src + "]を読み込みました。");
			}
			else
			{
				Debug.Log("LoadLayoutXML[" + src + "]を読み込みませんでした。");
			}
		}

		/// <summary>
		/// 色の名前から色を取得
		/// </summary>
		/// <param name="colorName"></param>
		/// <returns></returns>
		private Color GetColorNameToColor( string colorName )
		{
			// Names are matched exactly, including the two spellings gray and grey. Orange is
			// built as (1, 0.5, 0). Any other name returns white.
			if( colorName.Equals( "white" ) )
			{
				return Color.white;
			}
			else if( colorName.Equals( "black" ) )
			{
				return Color.black;
			}
			else if( colorName.Equals( "gray" ) )
			{
				return Color.gray;
			}
			else if( colorName.Equals( "grey" ) )
			{
				return Color.grey;
			}
			else if( colorName.Equals( "red" ) )
			{
				return Color.red;
			}
			else if( colorName.Equals( "green" ) )
			{
				return Color.green;
			}
			else if( colorName.Equals( "blue" ) )
			{
				return Color.blue;
			}
			else if( colorName.Equals( "magenta" ) )
			{
				return Color.magenta;
			}
			else if( colorName.Equals( "yellow" ) )
			{
				return Color.yellow;
			}
			else if( colorName.Equals( "cyan" ) )
			{
				return Color.cyan;
			}
			else if( colorName.Equals( "orange" ) )
			{
				Color orange = new Color(1.0f, 0.5f, 0.0f);
				return orange;
			}
			
			return Color.white;
		}

		/// <summary>
		/// 文字列をレイヤーと解析
		/// </summary>
		/// <param name="strlayer"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		private GmObjDraw.LAYER StringAnalyLayer( string strlayer, GmObjDraw.LAYER parent )
		{
			// An empty string gives USER_00, not the parent's layer. Only the explicit keyword
			// parent returns the layer passed in.
			GmObjDraw.LAYER layer = GmObjDraw.LAYER.USER_00;
			if( strlayer.Length > 0 )
			{
				if( strlayer.CompareTo( "front" ) == 0 )
				{
					layer = GmObjDraw.LAYER.FRONT;
				}
				else if( strlayer.CompareTo( "back" ) == 0 )
				{
					layer = GmObjDraw.LAYER.BACK;
				}
				else if( strlayer.CompareTo( "sys_front" ) == 0 )
				{
					layer = GmObjDraw.LAYER.SYS_FRONT;
				}
				else if( strlayer.CompareTo( "sys_back" ) == 0 )
				{
					layer = GmObjDraw.LAYER.SYS_BACK;
				}
				else if( strlayer.CompareTo( "sys_back_01" ) == 0 )
				{
					layer = GmObjDraw.LAYER.SYS_BACK_01;
				}
				else if( strlayer.CompareTo( "parent" ) == 0 )
				{
					layer = parent;
				}
				else if( strlayer.CompareTo( "popup" ) == 0 )
				{
					layer = GmObjDraw.LAYER.USER_POPUP;
				}
				else if( strlayer.CompareTo( "popup_scroll" ) == 0 )
				{
					layer = GmObjDraw.LAYER.USER_POPUP_SCROLL;
				}
                else if (strlayer.CompareTo("sys_nowloading") == 0)
                {
                    layer = GmObjDraw.LAYER.SYS_NOWLOADING;
                }
				else if( strlayer.CompareTo( "sys_popup" ) == 0 )
				{
					layer = GmObjDraw.LAYER.SYS_POPUP;
				}
				else if( strlayer.CompareTo( "sys_popup_scroll" ) == 0 )
				{
					layer = GmObjDraw.LAYER.SYS_POPUP_SCROLL;
				}
				else
				{
					int? userLayer = 0;
					// A string that is not a keyword is parsed as an int and offset by 3 into the
					// enum. For example, "2" becomes (LAYER)5.
					userLayer = StringAnalyze( strlayer, ANALY_TYPE.INT, userLayer ) as int?;
					layer = (GmObjDraw.LAYER)(userLayer.Value + 3);
				}
			}
			return layer;
		}

		/// <summary>
		/// アンカーデータの解析
		/// </summary>
		/// <param name="stranchor"></param>
		/// <param name="anchorDefault"></param>
		/// <returns></returns>
		private GmObjDraw.ANCHOR StringAnalyAnchor( string stranchor, GmObjDraw.ANCHOR anchorDefault )
		{
			// An empty or unknown anchor string returns anchorDefault unchanged, so each caller
			// chooses its own default.
			GmObjDraw.ANCHOR anchor = anchorDefault;
			if( stranchor.Length > 0 )
			{
				// アンカー位置
				if( stranchor.CompareTo( "top_left" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.TOP_LEFT;
				}
				else if( stranchor.CompareTo( "top_center" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.TOP_CENTER;
				}
				else if( stranchor.CompareTo( "top_right" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.TOP_RIGHT;
				}
				else if( stranchor.CompareTo( "middle_left" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.MIDDLE_LEFT;
				}
				else if( stranchor.CompareTo( "middle_center" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.MIDDLE_CENTER;
				}
				else if( stranchor.CompareTo( "middle_right" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.MIDDLE_RIGHT;
				}
				else if( stranchor.CompareTo( "bottom_left" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.BOTTOM_LEFT;
				}
				else if( stranchor.CompareTo( "bottom_center" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.BOTTOM_CENTER;
				}
				else if( stranchor.CompareTo( "bottom_right" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.BOTTOM_RIGHT;
				}
				else if( stranchor.CompareTo( "texture_offset" ) == 0 )
				{
					anchor = GmObjDraw.ANCHOR.TEXTURE_OFFSET;
				}
			}
			return anchor;
		}

		/// <summary>
		/// レイヤー設定
		/// </summary>
		/// <param name="layer"></param>
		public void SetParentLayer( GmObjDraw.LAYER layer )
		{
			// This must be called before loading, because CreateLayout reads gParentLayer when the
			// top-level layout's layer attribute is parent. LoadLayoutXML calls it on the nested
			// loader first.
			gParentLayer = layer;
		}

		/// <summary>
		/// Resolves a sound attribute and its url into a sound object. An empty attribute picks the
		/// system default tap or long-touch sound, NONE gives null, a name of the form
		/// system-name.sound looks up that sound in the system sound layout, and anything else
		/// creates a new SE sound.
		/// </summary>
		protected GmObjSound AnalyStringObjSound( string str, string url, bool isLongTouch )
		{
			if( !string.IsNullOrEmpty( str ) )
			{
				// NONE is checked before StringAnalyze, so it must appear literally in the
				// attribute.
				if( str.Equals("NONE") )
				{
					return null;
				}
				
				str = StringAnalyze( str, ANALY_TYPE.STRING, str ) as string;
				// The name is split at dots. For example, system-name.tap gives two parts, and a
				// plain name like click gives one part.
				string[] sp = str.Split(new char[]{'.'});
				if( sp.Length > 0 )
				{
					// When the first part equals GmDefine.SYSTEM_SOUND_NAME, the second part is
					// looked up by name in the system sound layout. If that layout or sound is
					// missing, the method falls through and returns null.
					if( sp.Length >= 2 && sp[0].Equals( GmDefine.SYSTEM_SOUND_NAME ) )
					{
						GmObjLayout layout = GmMain.GetSystemSoundLayout();
						if( layout != null )
						{
							GmObjSound sound = layout.FindObject( sp[1] ) as GmObjSound;
							if( sound != null )
							{
								return sound;
							}
						}
					}
					else
					{
						// Only the text before the first dot is used as the sound source, so
						// click.wav gives click. The url is passed on unchanged.
						string soundName = sp[0];
						soundName = StringAnalyze( soundName, ANALY_TYPE.STRING, soundName ) as string;
						return new GmObjSound( string.Empty, soundName, url, false, GmObjSound.SOUND_TYPE.SE, false);
					}
				}
			}
			else
			{
				// With no attribute, the system sound layout supplies the default. isLongTouch
				// picks between the tap default and the long-touch default.
				GmObjLayout layout = GmMain.GetSystemSoundLayout();
				if( layout != null )
				{
					GmObjSound sound = null;
					if( !isLongTouch )
					{
						sound = layout.FindObject( GmDefine.SYSTEM_SOUND_BUTTONONTAPDEFAULT ) as GmObjSound;
					}
					else
					{
						sound = layout.FindObject( GmDefine.SYSTEM_SOUND_BUTTONONLONGTOUCHDEFAULT ) as GmObjSound;
					}
					if( sound != null )
					{
						return sound;
					}
				}
			}
			// This is reached when no system sound is found.
			return null;
		}

        /// <summary>
        /// Selects which sprite class CreateImage builds. ReadElement maps the Image, Button,
        /// AnimButton, UIButton and Touch element names onto these values.
        /// </summary>
        public enum ImageType
        {
            Image,
            Button,
            TouchObj,
            AnimButton,
            UIButton,
        }
	}
}
