/*
 * Shows the special quests as entries in a scroll view. The mission data is fetched again only if
 * at least 15 minutes have passed or the clock hour has changed. OnPostFadeIn either starts that
 * request and locks touch, or builds the list straight away. After a successful request, the
 * handler runs Quest_Update and then initLyt. OnUpdate polls each entry's isSelected flag to pick
 * the quest for the next scene. OnRelease saves the scroll position, and initLyt puts it back when
 * the list is built again.
 */
using System;
using System.Collections.Generic;

using Common;

namespace GameScene
{	
	class SceneSQuest : User.Scene, WelteNix.GmInputManager.TouchListener
	{
		int								m_questNum; 			//　有効なクエスト数
		List<LayoutSpecialQuest>		m_questList;			//　クエストリスト
		WelteNix.GmObjLayoutScroll		scroll;					//　クエストリストスクロール
		float m_ScrollPosY;
		DateTime m_lastTime;
		DateTime m_nowTime;
		bool m_isRequest;
		
		const int	WWWID_MISSION_SPECIAL = 1;
		WelteNix.GmObjLayout m_lyt;
		public SceneSQuest( string name, int groupID ) : base(name, groupID)
		{
			// Starting 15 minutes in the past makes the first OnPreInit pass the 15-minute test,
			// so the first entry always sends the request.
			m_lastTime = DateTime.Now.AddMinutes( -15 );
		}
		public override void OnPreInit()
		{
			base.OnPreInit ();
			Debug.Log("sceneName : " + name);
			User.Main.SetVisibleLower( true );
			User.Main.SetVisibleUpper( true );
			
			fadeInListener		= new User.MenuUIFadeListener();
			fadeOutListener	= new User.MenuUIFadeListener();
			
			m_ScrollPosY = 0f;
			
			m_isRequest = false;
			
			m_nowTime = DateTime.Now;
			// Example: a last request at 10:50 and entry at 10:58 is only 8 minutes apart, but the
			// hour changed, so a request is sent. Entries at 10:10 and then 10:20 pass neither
			// test, so the list is built from the data already held.
			if( (m_nowTime - m_lastTime).TotalMinutes >= 15 )
			{
				m_lastTime	= DateTime.Now;
				m_isRequest = true;
			}
			else
			{
				if( m_lastTime.Hour != DateTime.Now.Hour )
				{
					m_lastTime	= DateTime.Now;
					m_isRequest = true;
				}
			}
			
		}
		
		public override void OnInit()
		{
			base.OnInit();
			
			AdBannerObserver.ShowBanner(150);
			//　リストの初期化
			m_questList = new List<LayoutSpecialQuest>();
			
			//　スクロール取得

			scroll = layout.FindObject( "Scroll" ) as WelteNix.GmObjLayoutScroll;
			// Zero until initLyt works out the real extent once the quest data is ready.
			scroll.scrollMaxY = 0;
			
			bool isEvent = GameDocument.Doc.Title_isEventOpen( QuestType.Special );
			if( isEvent )
			{
				WelteNix.GmObjLayer layer = layout.FindObject("LayerSetting") as WelteNix.GmObjLayer;
				layer.sizeHeight = 321;
				scroll.sizeHeight = 321;
			}
		}
		public void initLyt()
		{
			Debug.Log ("initLytinitLytinitLytinitLytinitLytinitLyt");
			m_questNum = GameDocument.Doc.Title_getTitleNum( QuestType.Special );
			
			//　レイアウトにタッチできるように
			layout.touchEnable = true;
			layout.touchListener = this;
			
			bool isEvent = GameDocument.Doc.Title_isEventOpen( QuestType.Special );
			


			int eventNum = GameDocument.Doc.Title_isEventQuestNum();
			
			// This is the total list height: 140 per event quest, 110 per other quest, plus 30.
			// Example: 5 quests, 2 of them events, gives 30+280+330=640.
			int posY = 30+eventNum * 140 + ( m_questNum - eventNum ) * 110;
			
			for( int i = 0; i < m_questNum; ++i )
			{
				int questID = GameDocument.Doc.Title_getTitleID( QuestType.Special, i );
				LayoutSpecialQuest q = new LayoutSpecialQuest( QuestType.Special, questID );
				q.setNo( i + 3 );
				scroll.AddObject( q.lyt );
				
				q.lyt.SetLayerChildAll( scroll.layer );
				
				q.posX = 45;
				// Without events, index 0 gets the largest posY and the last entry gets 30, with a
				// step of 110.
				q.posY = 30 + 110 * ( m_questNum - 1 ) - ( 110 ) * i;
				
				if( isEvent )
				{
					// With events, each entry is placed relative to the previous one's posY. A
					// normal entry moves 110 (30-140), and an event entry moves 140 with posX 40.
					// Example from 640: normal gives 530, event gives 500.
					q.posY = 30 + ( posY - 140 );
					if( GameDocument.Doc.Title_isEvent( QuestType.Special, questID ) > 0 )
					{
						q.posX = 40;
						q.posY = 30 + ( posY - 170 );
					}
					posY = (int)q.posY;
				}
				
				
				//リストに加える
				m_questList.Add( q );
			}
			
			// Example: 5 quests give 550. With 2 events the next branch gives 610, and adding the
			// 60 margin makes 670.
			scroll.scrollMaxY = 110 * m_questNum;
			
			if( isEvent )
			{
				scroll.scrollMaxY = eventNum * 140 + ( m_questNum - eventNum ) * 110;
			}
			
			if( isEvent )
			{
				WelteNix.GmObjButton btn = layout.FindObject( "EventCheck" ) as WelteNix.GmObjButton;
				btn.visible = true;
			}
			
			scroll.scrollMaxY = scroll.scrollMaxY+60;
			// Restores the position OnRelease saved; it is 0 after OnPreInit.
			scroll.scrollY = m_ScrollPosY;
		}
		
		public override void OnPostFadeIn()
		{
			base.OnPostFadeIn();
			
			if( m_isRequest )
			{
				WWWStart( "WWW/Quest/WWW_MissionSpecial", WWWID_MISSION_SPECIAL, false );
				// While the request runs, only the base layout accepts touch. OnWWWSuccess turns
				// the main and lower layouts back on. After a failure they stay locked while the
				// request is sent again.
				GmMain.GetBaseLayout().touchEnable = true;
				
				User.Main.GetLytMain().touchEnable = false;
				User.Main.getLytLower().touchEnable = false;
			}
			else
			{
				initLyt();
			}
		}
		
		public override void OnWWWSuccess( int wwwNo )
		{
			base.OnWWWSuccess( wwwNo );
			
			GmMain.GetBaseLayout().touchEnable = true;
			User.Main.GetLytMain().touchEnable = true;
			User.Main.getLytLower().touchEnable = true;
			
			switch( wwwNo )
			{
			//ミッション通信成功
			case WWWID_MISSION_SPECIAL:
				
				GameDocument.Doc.Quest_Update();
				initLyt();
				
				break;
			}
		}
		
		public override void OnWWWFailure( int wwwNo, int errNo )
		{
			base.OnWWWFailure( wwwNo, errNo );
			
			switch( wwwNo )
			{
			//ミッション通信失敗
			case WWWID_MISSION_SPECIAL:
				// Every failure sends the same request again, with no limit.
				WWWStart( "WWW/Quest/WWW_MissionSpecial", WWWID_MISSION_SPECIAL , false);
				
				break;
				
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();

			// Every entry is checked each frame. If more than one is selected, the last one in the
			// list sets the quest, because it overwrites the earlier values.
			foreach( LayoutSpecialQuest quest in m_questList )
			{
				if( quest.isSelected )
				{
					// The quest ID is passed to SCENE_CS_QUEST through nextParam[0], and is also
					// stored in the battle data and buff selection.
					nextParam[0] = quest.id;
					
					nextScene = "SCENE_CS_QUEST";
					GameDocument.Doc.BatData_setQuestID( quest.id );
					GameDocument.Doc.BatData_setQuestType( QuestType.Special );
					GameDocument.Doc.Buff_setSelectQuestID( QuestType.Special, quest.id );
				}
				
				quest.OnUpdate();
			}
		}
		
		public void OnTapEventCheck( WelteNix.GmObject touchObj )
		{
			// The EventCheck button that leads here is made visible only when an event is open, in
			// initLyt.
			nextScene = "SCENE_EVENTQUEST_CHECK";
		}
		
		public override void OnRelease()
		{
			base.OnRelease();
			AdBannerObserver.HideBanner();
			//ScrollPosY保持
			m_ScrollPosY = scroll.scrollY;
			
			scroll = null;
			m_questList = null;
		}
		
		//　ゲームフィールドタップ時　" GmMain.cs "　からコール
		public void OnTouchBegan( float x, float y, WelteNix.GmObjDraw touchObj )
		{}
		//　スワイプ開始( 画面がタッチされている時 )　
		public void OnTouchMoved( float x, float y, WelteNix.GmObjDraw touchObj )
		{}
		//　ゲームフィールドリリース時
		public void OnTouchEnded( float x, float y, WelteNix.GmObjDraw touchObj )
		{}
		//　タップ( タッチから 0.2秒以内にリリースされた時 )
		public void OnTap( float x, float y, WelteNix.GmObjDraw touchObj )
		{}
		//　ロングタッチ( タッチしてる間に呼出 )
		public void OnLongTouch( float x, float y, WelteNix.GmObjDraw touchObj )
		{}
	}
}
