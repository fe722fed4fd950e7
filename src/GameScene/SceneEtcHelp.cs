/*
 * Runs a three-step help flow. The top menu stores the tapped button's number in nextParam[0] and
 * opens the topics scene. The topics scene reads that number, builds one plate per topic inside a
 * scroll, and gets each plate's title from HelpTextData. A tap on a plate stores the topic code in
 * the static SceneEtcHelpMessage.gNumber and switches scenes on the next update. The message scene
 * reads gNumber and shows that entry's title and body. The topic list keeps its scroll position
 * across visits unless the user left through the back button or the lower menu.
 */
using System;
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	//▼▼▼ヘルプトップメニュー
	public class SceneEtcHelp : SceneEtcBase {
		public SceneEtcHelp( string name, int groupID ) : base(name,groupID) {
		}
		public void onTapButton (GmObjButton touchobj)
		{	
			// The topics scene reads this value from nextParam[0] in its OnInit to choose which
			// topic set to list.
			nextParam[ 0 ] = touchobj.no;
			nextScene = "SCENE_ETC_HELP_TOPICS";
		}
	}
	
	//▼▼▼ヘルプトピックス
	
	public class SceneEtcHelpTopics : SceneEtcBase {
		public SceneEtcHelpTopics( string name, int groupID ) : base( name, groupID ) {
			
		}

		public string helpTitle {
			get;
			set;
		}
		public string helpMain {
			get;
			set;
		}

		System.Collections.Generic.List<LayoutHelpTopicsPlate> m_topicsList;

		/// <summary>
		/// Number of topic plates to build; it also serves as the tens digit of each topic's data
		/// code.
		/// </summary>
		int digit_count 	= 0;
		GmObjLayoutScroll scroll; // スクロールオブジェクト

		public override void OnInit()  {
			base.OnInit();
			// Values other than 1 to 3 leave digit_count at 0, so no plates are built and
			// scrollMaxY becomes 33.
			int selectButton = (int) nextParam[0];
		
			digit_count = 0;

			// Clears the previous selection so OnUpdate does not switch scenes at once on
			// re-entry.
			isSelected = false;
			m_ScrollZeroFlag = false;

		
			switch (selectButton) {
				case 1:				//データベース説明選択
					digit_count = 6;
				break;
				case 2:				//ゲーム説明選択
					digit_count = 8;
				break;
				case 3:				//ゲーム説明選択
					digit_count = 3;
				break;				
			}

			m_topicsList = new System.Collections.Generic.List<LayoutHelpTopicsPlate>();
			scroll = layout.FindObject("Scroll_1") as GmObjLayoutScroll;
			
			for(int i = 0; i < digit_count; i++)
			{
				// Example: button 2 gives digit_count 8 and codes 80 to 87; button 1 gives 60 to
				// 65; button 3 gives 30 to 32. These ranges match the cases in HelpTextData.
				int datano		= digit_count*10+i;				//取得するデータの数値

				string textname	= HelpTextData (datano,true);	//タイトルを取得

				LayoutHelpTopicsPlate button_0 = new LayoutHelpTopicsPlate(textname,datano);
				scroll.AddObject( button_0.lyt );
				// Plates stack downward 117 apart, starting at 33; for example, the third plate (i
				// = 2) sits at 267.
				button_0.posY = 33 + 117 * i;
				// Moves every child of the plate onto the scroll's layer so the plate is drawn
				// with the scroll.
				button_0.lyt.SetLayerChildAll( scroll.layer );
				button_0.onTouchCallback = OnTouchTopicButton;
				m_topicsList.Add( button_0 );
			}
			scroll.touchEnable = true;
			// Example: eight topics give 33 + 117 × 8 = 969.
			scroll.scrollMaxY = 33 + 117 * digit_count;
			// Restores the position that OnRelease saved the last time this instance left.
			scroll.scrollY = m_ScrollPosY;
			}
		public override void OnUpdate() {
			base.OnUpdate();
			// OnTouchTopicButton only raises the flag; the scene switch itself happens here in the
			// update.
			if (isSelected) {
				nextScene = "SCENE_ETC_HELP_MESSAGE";		//ヘルプメッセージ　シーン読み込み
			}
		}
		public override void OnRelease() {
			base.OnRelease();
			// After a back or lower-menu exit, the next visit starts at the top. After a topic
			// tap, the current position is kept for the return.
			if (m_ScrollZeroFlag) {
				scroll.scrollY = 0;
			}
			m_ScrollPosY = scroll.scrollY;
			scroll = null;
		}
		public override void OnTapBackButton(GmObjButton touchObj) {
			base.OnTapBackButton(touchObj);
			// Stops touches on the list so no topic can be picked while the scene is leaving.
			scroll.touchEnable = false;
			m_ScrollZeroFlag = true;
		}

		public override void OnTapLowerMenuButton(int NextNo) {
			base.OnTapLowerMenuButton(NextNo);
			m_ScrollZeroFlag = true;
		}


		public void OnTouchTopicButton(int no)
		{
			isSelected = true;
			TopicsNumber = no;
			// The message scene has no other input, so the code is handed over through this static
			// property before the switch.
			SceneEtcHelpMessage.gNumber = no;
		}
		public int TopicsNumber { get; set; }
		public bool isSelected { get; set; }
		bool m_ScrollZeroFlag;
		float m_ScrollPosY;

		/// <summary>
		/// Maps a topic code to a key pair for the information master table. With datatype true it
		/// returns the row's Title; with false it returns Text. Example: 62 gives textnumber 3 and
		/// numbernum 4. Codes outside the cases, or a missing row, return an empty string.
		/// </summary>
		public static string HelpTextData( int number , bool datatype)
		{
			int textnumber = 0;
			int numbernum = 0;
			string strTitle = string.Empty;
			switch (number ) {
			case 30 :
				textnumber = 1;
				numbernum = 6;
				break;
			case 31 :
				textnumber = 2;
				numbernum = 6;
				break;
			case 32 :
				textnumber = 3;
				numbernum = 6;
				break;
			case 60 :
				textnumber = 1;
				numbernum = 4;
				break;
			case 61 :
				textnumber = 2;
				numbernum = 4;
				break;
			case 62 :
				textnumber = 3;
				numbernum = 4;
				break;
			case 63 :
				textnumber = 4;
				numbernum = 4;
				break;
			case 64 :
				textnumber = 5;
				numbernum = 4;
				break;
			case 65 :
				textnumber = 6;
				numbernum = 4;
				break;
			case 80 :
				textnumber = 1;
				numbernum = 5;
				break;
			case 81 :
				textnumber = 2;
				numbernum = 5;
				break;
			case 82 :
				textnumber = 3;
				numbernum = 5;
				break;
			case 83 :
				textnumber = 4;
				numbernum = 5;
				break;
			case 84 :
				textnumber = 5;
				numbernum = 5;
				break;
			case 85 :
				textnumber = 6;
				numbernum = 5;
				break;
			case 86 :
				textnumber = 7;
				numbernum = 5;
				break;
			case 87 :
				textnumber = 8;
				numbernum = 5;
				break;
				
			}
			// Unmatched codes leave both numbers at 0, so no table lookup is made.
			if( numbernum != 0 && textnumber != 0) {
					
					User.SQLiteModule.MstDB.mst_information_data getdata =
						User.SQLiteModule.MstDB.mst_information_table.Instance().FindFromPrimaryKey(textnumber,numbernum);
					if (getdata != null) {
						if(datatype == true)
						{
							return getdata.Title;
						}
						else 
						{
							return getdata.Text;
						}


					}
			}
			return strTitle;
		}

	}
	
	/// <summary>
	/// Wraps one loaded plate layout that holds a button and a title text. If loading or a lookup
	/// fails, the constructor returns early, and lyt may stay null; posY checks for that.
	/// </summary>
	public class LayoutHelpTopicsPlate {
		GmObjButton m_topics;
		GmObjText m_topiname;
		GmObjLayout m_lyt;
		

		public LayoutHelpTopicsPlate( string title, int number )
		{

			GmXMLLayout xmlLoader = new GmXMLLayout();
			m_lyt = xmlLoader.LoadFile ("Layout/Etc/LayoutEtcHelpPlate", this, 0) as GmObjLayout;
			if(m_lyt == null ) {
				Debug.LogWarning("HelpPlate ロード失敗");
				return;
			} 

			
			m_topics = m_lyt.FindObject ("topics") as GmObjButton;
			m_topiname = m_lyt.FindObject ("topiname") as GmObjText;
			
			if ( m_topics == null ) {
				Debug.LogWarning("FindObject 失敗 [m_topics]" );
				return;
			}

			if ( m_topiname == null ) {
				Debug.LogWarning("FindObject 失敗 [m_topiname]" );
				return;
			}
			
			// The button carries the topic's data code, which onTapTopicsButton forwards to the
			// callback.
			m_topics.no = number;
			m_topiname.SetText(title);
		     onTouchCallback=null;
		}
		
	    	public Action<int> onTouchCallback 	{
			get;
			set;
	    }
		public void onTapTopicsButton (GmObjButton touchobj)
		{
			
			if(onTouchCallback != null)
			{
				// Passes the tapped button's code, for example 83, to the owner; in the topics
				// scene, the owner is OnTouchTopicButton.
				onTouchCallback.Invoke(touchobj.no);
			}
		}		
		public GmObjLayout lyt 
		{
			get{ return m_lyt;}
		}
	
		public float posY 
		{
			get { 
				// A plate whose layout failed to load reports 0 and ignores writes.
				if( m_lyt == null ) {
					return 0;
				}
				return m_lyt.posY;
			}
			set { 
				if( m_lyt == null ) {
					return;
				}				
				m_lyt.posY = value;
			}
		}
	
	}
			
	
	public class SceneEtcHelpMessage : SceneEtcBase
	{
		/// <summary>
		/// Set by SceneEtcHelpTopics before it switches to this scene.
		/// </summary>
		public static int gNumber { get; set; }
		public SceneEtcHelpMessage(string name, int groupID) : base( name, groupID )
		{}
		public override void OnInit(){
			base.OnInit();
			// The same code is looked up twice: first for the title, then for the body text.
			string strhelpMain = SceneEtcHelpTopics.HelpTextData(gNumber,true);
			string strhelpText = SceneEtcHelpTopics.HelpTextData(gNumber,false);

			GmObjText obj_text1 = layout.FindObject( "title" )    as GmObjText;
			GmObjText obj_text2 = layout.FindObject( "helpmain" ) as GmObjText;
			
			obj_text1.SetText(strhelpMain);
			obj_text2.SetText(strhelpText);
	    }
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		public void onTapOKButton (GmObjUIButton touchobj)
		{
			prevSceneChange();
		}
	}
}
