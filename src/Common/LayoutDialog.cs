/*
 * Scrolling text dialog in three sizes. buildLyt loads the S, M or L layout under the parent and
 * finds its scroll, clip layer, title and text; for M it moves them to fixed positions. setText
 * fills the title and body and sets the scroll range from the body's line count, and finalizeLyt
 * releases the layout. sizeType must be set before buildLyt, because the layout path is chosen
 * from it.
 */
using UnityEngine;
using System;

namespace Common
{
	public class LayoutDialog
	{
		public enum SIZE{
			S,
			M,
			L,
		}
		public SIZE sizeType{
			get;
			set;
		}
		WelteNix.GmObjLayout m_lytParent;
		WelteNix.GmObjLayout m_lyt;
		WelteNix.GmObjLayoutScroll m_scroll;
		WelteNix.GmObjLayer m_layer;
		WelteNix.GmObjText m_text;
		WelteNix.GmObjText m_title;
		public LayoutDialog(WelteNix.GmObjLayout lytParent)
		{
			m_lytParent = lytParent;
			sizeType = SIZE.S;
			m_text = null;
			m_layer = null;
			m_scroll = null;
			m_lyt = null;
			m_title = null;
		}
		public void buildLyt()
		{
			if (m_lytParent == null) {
				return;	
			}
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout ();
			string path = string.Empty;
			switch (sizeType) {
			case SIZE.S:
				path = "Layout/Common/Dialog/Dialog_S";
				break;
			case SIZE.M:
				path = "Layout/Common/Dialog/Dialog_M";
				break;
			case SIZE.L:
				path = "Layout/Common/Dialog/Dialog_L";
				break;
			default:
				break;
			}
			m_lyt = loader.LoadFile (path, this) as WelteNix.GmObjLayout;

			m_scroll = m_lyt.FindObject<WelteNix.GmObjLayoutScroll>("scroll");
			m_layer = m_lyt.FindObject<WelteNix.GmObjLayer>("clip_layer");
			m_title = m_lyt.FindObject<WelteNix.GmObjText> ("title");
			m_text = m_lyt.FindObject<WelteNix.GmObjText> ("text");
			
			// OnInit runs after the lookups and before the layout is added to the parent.
			m_lyt.OnInit ();
			
			m_lytParent.AddObject (m_lyt);

			switch (sizeType) {
			case SIZE.S:
				break;
			case SIZE.M:
				m_layer.posX = 0;
				m_layer.posY = 95;
				m_layer.sizeWidth = 610;
				m_layer.sizeHeight = 345;
				m_scroll.sizeHeight = 345;
				m_title.posX = 320;
				m_title.posY = 130;
				m_text.posX = 320;
				m_text.posY = 180;
				break;
			default:
				break;
			}
		}
		public void finalizeLyt()
		{
			if (m_lytParent == null) {
				return;	
			}
			m_lytParent.ReleaseObject (m_lyt);
			m_lyt = null;
			m_scroll = null;
			m_layer = null;
			m_title = null;
			m_text = null;
		}
		public void setText( string title , string text)
		{
			if (m_lyt == null) {
				return;	
			}
			m_title.SetText (title);
			m_text.SetText (text);
			// The count is the number of pieces between newlines, so an empty body counts 1 and a
			// null body 0.
			int lineCnt = getLineCount (text);
			if (lineCnt < 0) {
				lineCnt = 0;
			}
			float layerY = m_layer.sizeHeight;
			float textY = 0;
			int maxLineNum = 0;
			// Only S sets values; for M and L the layer height stays as built and scrollMaxY is
			// lineCnt * 30.
			switch (sizeType) 
			{
			case SIZE.S:
				layerY = 160;
				textY = 180;
				maxLineNum = 7;
				break;
			}
			

			// For S with 10 lines, the range is 180 + (10 - 7) * 30 = 270; with 2 lines it is 180
			// - 150 = 30.
			m_scroll.scrollMaxY = textY + (lineCnt - maxLineNum) * 30;
			m_layer.sizeHeight = layerY;
		}
		/// <summary>
		/// A trailing newline adds a count: "a\n" splits into two pieces and gives 2.
		/// </summary>
		public static int getLineCount( string text )
		{
			if( text == null ){
				return 0;
			}
			string[] splitStr = text.Split('\n');
			if (splitStr == null) {
				return 0;	
			}
			return splitStr.Length;
		}
	}
}
