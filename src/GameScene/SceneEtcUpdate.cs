/*
 * Shows the update notes stored as information entry (2,2) and sizes the scroll to their line
 * count.
 */
using System;

using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcUpdate : SceneEtcBase {
		public SceneEtcUpdate( string name, int groupID ) : base(name,groupID) {
		}

		public override void OnInit() {
			base.OnInit();
			string update_text = string.Empty;
			User.SQLiteModule.MstDB.mst_information_data getdata = User.SQLiteModule.MstDB.mst_information_table.Instance().FindFromPrimaryKey(2,2);
			if( getdata != null ) {
				GmObjText obj_text = layout.FindObject( "update" ) as GmObjText;
				GmObjText obj_textconntent = layout.FindObject( "update_text" ) as GmObjText;
				update_text = getdata.Text;
				obj_text.SetText( getdata.Title);
				obj_textconntent.SetText(update_text); 
				Debug.Log(update_text);
			}


			GmObjLayoutScroll scroll_2 = layout.FindObject("スクロールレイアウト") as GmObjLayoutScroll; 	//スクロールオブジェクト
			if ( scroll_2 != null ) {
				string[] arr = update_text.Split('\n');
				// Twelve lines fit the view, and each extra line adds 25. Example: 20 lines give 8
				// extra, so scrollMaxY is 400 + 200 = 600. An empty text still splits into one
				// line.
				int linenum = arr.Length - 12;
				if (linenum < 0) {
					linenum = 0;
				}
				scroll_2.scrollBarPosX = -47;
				scroll_2.scrollBarPosY = 75;
				scroll_2.scrollMaxY = 400 + linenum * 25;
			}
		}
	}
}
