/*
 * Builds the plate for one special or event quest title and shows a countdown to that title's end.
 * It reads the title's name and its new, cleared and event flags from GameDocument.Doc, loads the
 * special plate layout, and reads the end time from the mst_special_quest_table master data. The
 * end time is fetched once in the constructor, and OnUpdate turns the gap between it and
 * DateTime.Now into text such as 残り 3日 in the limitdate text object. Event titles get a different
 * button image path, a hidden title and badges, and a white, shifted date text.
 */
using System;
using System.Collections.Generic;
using WelteNix;
using User;
using User.SQLiteModule;
using User.SQLiteModule.MstDB;


namespace Common
{
	public class LayoutSpecialQuest : LayoutQuestBase
	{
		protected string							m_buttonFilePath;

		private int									m_id;
		/// <summary>
		/// Non-zero marks an event title. It is set only for the Tutorial, Normal and Special
		/// types, so any other type keeps the default 0.
		/// </summary>
		private int									m_eventFlag;
		private int									m_eventId;

		protected GmObjText						m_limitDateText = null;
		public GmObjText limitDateText {
			get;
			set;
		}
		
		private DateTime						m_endDate;
		
		
		public LayoutSpecialQuest( QuestType type, int id )
		{
			m_type	= type;
			m_id	= id;

			switch( m_type ) {
			case QuestType.Tutorial:
			case QuestType.Normal:
			case QuestType.Special:
				m_title		= GameDocument.Doc.Title_getTitleName( m_type, m_id );
				m_isNew		= GameDocument.Doc.Title_isNew( m_type, m_id );
				m_isClear	= GameDocument.Doc.Title_isClear(  m_type, m_id );
				m_eventFlag	= GameDocument.Doc.Title_isEvent( m_type, m_id );
				break;
			}

			m_buttonFilePath = "Graphic/Prefab/quest/quest_Questplate";

			if( m_type == QuestType.Special && m_eventFlag != 0 ) {
				// Event special titles use an image path built by appending the id; for example,
				// id 12 gives a path ending in quest_plateE12.
				m_buttonFilePath = "Graphic/Png/menu_ui/quest/quest_plateE"+m_id;
			}

			GmXMLLayout	xml = new GmXMLLayout();
			m_lyt = xml.LoadFile( "Layout/Common/LayoutQuestSpecialPlate", this, 0 ) as GmObjLayout;
			if( m_lyt == null ) {
	            UnityEngine.Debug.LogWarning( "QuestPlate ロード失敗" );
				return;
			}

			m_objButton		= m_lyt.FindObject( "quest" ) as GmObjButton;
			m_objTitle		= m_lyt.FindObject( "quename" ) as GmObjText;
			m_objNew		= m_lyt.FindObject( "new" ) as GmObjSprite;
			m_objClear		= m_lyt.FindObject( "clear" ) as GmObjSprite;
			m_limitDateText = m_lyt.FindObject( "limitdate" ) as GmObjText;

			// The limit-date text defaults to R 1, G 1, B 0.6; event plates switch it to white and
			// shift it by +5 on posX and -32 on posY.
			m_limitDateText.colorR = 1.0f;
			m_limitDateText.colorB = 0.6f;
			m_limitDateText.colorG = 1.0f;
			
			if( m_eventFlag != 0 ) {
				m_limitDateText.colorR = 1.0f;
				m_limitDateText.colorB = 1.0f;
				m_limitDateText.colorG = 1.0f;		
				m_limitDateText.posX += 5.0f;
				m_limitDateText.posY -= 32.0f;
			}
			
			if( m_objButton == null ) {
	            UnityEngine.Debug.LogWarning( "FindObject 失敗 [m_objButton]" );
				return;
			}
			if( m_objClear == null ) {
	            UnityEngine.Debug.LogWarning( "FindObject 失敗 [m_objClear]" );
				return;
			}
			if( m_objNew == null ) {
	            UnityEngine.Debug.LogWarning( "FindObject 失敗 [m_objNew]" );
				return;
			}
			if( m_objTitle == null ) {
	            UnityEngine.Debug.LogWarning( "FindObject 失敗 [m_objTitle]" );
				return;
			}
			m_objClear.visible = false;
			m_objNew.visible = false;
			m_objTitle.SetText( m_title );
			
			if( m_type == QuestType.Special ) {

				m_objButton.texAnimNo = 1;
			}
			
			if( m_isNew ) {
				m_objNew.visible = true;
			}
			if( m_isClear ) {
				m_objClear.visible = true;
			}
			// Only a positive flag moves the button to x -235 and hides the title and badges,
			// while the date-text change above tests for any non-zero value.
			if( m_eventFlag > 0 ) {
				m_objButton.posX = -235.0f;
				m_objTitle.visible = false;
				m_objNew.visible = false;
				m_objClear.visible = false;
			}
			
			// The end time is read once here, and OnUpdate only recomputes the remaining time
			// against it.
			m_endDate = this.getEndDateTime();
			
			OnUpdate();
		}


		public QuestType questType {
			get { return m_type; }
		}

		public void SetDateTimeText( String text )
		{
			m_limitDateText.SetText( text );
		}

		/// <summary>
		/// Reports the time left in the largest whole unit, truncating the remainder. For example,
		/// 9000 s gives 150 min, then hour 2, and returns 残り2時間, while 90 s gives 残り 1分. A limit in
		/// the past gives 残り 0秒.
		/// </summary>
		private String getRemainTime( DateTime limit, DateTime now )
		{
			TimeSpan span = limit - now;
			
			// The cast truncates toward zero, so a limit less than one second past gives sec 0
			// rather than a negative value.
			int sec = (int)(span.TotalSeconds);
			int min = 0;
			int hour = 0;
			int day = 0;
			
			if( sec < 0 ) {
				return "残り 0秒";
			}
			
			if( sec < 60 ) {
				return "残り " + sec +"秒";
			}
			
			min = sec / 60;
			
			if( min < 60 ) {
				return "残り " + min +"分";
			}
			
			hour = min / 60;
			
			if( hour < 24 ) {
				return "残り" + hour +"時間";
			}
			
			day = hour / 24;
			
			return "残り " + day +"日";
		}
		
		
		/// <summary>
		/// Declared with new, so it hides the base method: calls made through a LayoutQuestBase
		/// reference run the base version and do not refresh the countdown.
		/// </summary>
		public new void OnUpdate()
		{
			base.OnUpdate();
			
			// End dates after the year 2050 clear the text instead of showing a countdown.
			if( m_endDate.Year <= 2050 ) {
				String text = this.getRemainTime( m_endDate, DateTime.Now );
				
				this.SetDateTimeText( text );
			}
			else {
				this.SetDateTimeText( string.Empty );
			}
		}

		/// <summary>
		/// Returns the EndDt of the first row whose SpecialQuestID equals m_id. ParseExact throws a
		/// FormatException if that string does not match the pattern exactly.
		/// </summary>
		private DateTime getEndDateTime()
		{
			List<mst_special_quest_data> db  = mst_special_quest_table.Instance().Data;
			foreach( mst_special_quest_data dao in db ) {
				if( dao.SpecialQuestID == m_id ) {
					String	eDt = dao.EndDt;
					
					DateTime end = DateTime.ParseExact( eDt, "yyyy-MM-dd HH:mm:ss", null );
				
					return end;
				}
			}
			
			// With no matching row the end time is the construction time, so the plate soon shows
			// 残り 0秒.
			return DateTime.Now;
		}

		public int id {
			get {
				return m_id;
			}
		}
	}
}
