/*
 * Shows the notice stored as information entry (2,1) and sizes its scroll area to the text.
 * Without that row, both texts stay unset and the scroll keeps its base height.
 */
using System;
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	
  public class SceneEtcNotice : SceneEtcBase
  {
		public SceneEtcNotice(string name, int groupID) : base(name, groupID)
		{
		}
		
		public override void OnInit()
		{
			base.OnInit();
			string nortice_text = string.Empty;
			User.SQLiteModule.MstDB.mst_information_data getdata = User.SQLiteModule.MstDB.mst_information_table.Instance().FindFromPrimaryKey(2,1);
			if( getdata != null ) {
				GmObjText obj_text = layout.FindObject( "notice" ) as GmObjText;
				GmObjText obj_textcontent = layout.FindObject( "notice_text" ) as GmObjText;
				obj_text.SetText( getdata.Title);
				obj_textcontent.SetText( getdata.Text);	
				nortice_text = getdata.Text;
			}
			GmObjLayoutScroll scroll_1 = layout.FindObject("スクロールレイアウト") as GmObjLayoutScroll; 	//スクロールオブジェクト
			if ( scroll_1 != null ) {
				// The first 10 lines fit the view, and each extra line adds 25. Example: 14 lines
				// give 4 extra lines, so scrollMaxY is 345 + 100 = 445.
				int linenum = GetLineNum(nortice_text) - 10;
				if (linenum < 0) {
					linenum = 0;
				}
				scroll_1.scrollBarPosY = 95;
				scroll_1.scrollMaxY = 345 + linenum * 25;
			}
    }
		
		/// <summary>
		/// Counts the pieces the text splits into on '\n'. Null gives 0, and an empty string gives
		/// 1.
		/// </summary>
		public static int GetLineNum(string Text)
		{
			if (Text == null) {
				return 0;
			}
			string[] arr = Text.Split('\n');

			if (arr == null) {
				return 0;
			}
			return arr.Length;
		}

		public void OnTapClose (GmObjUIButton touchobj)
		{
			prevSceneChange();
		}
	}
}
