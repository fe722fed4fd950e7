/*
 * Builds one quest plate for a mission. It reads the mission's title, new and cleared flags,
 * energy cost and battle count from GameDocument.Doc, loads the plate layout, fills in the title
 * text and badges, and lays two right-anchored number displays over it for energy and battle
 * count. setNo and OnUpdate pass the plate's number and the per-frame update on to the base class,
 * the layout sprites and both number displays.
 */
using WelteNix;
using User;


namespace Common
{
	public class LayoutChildQuest : LayoutQuestBase
	{
		protected string			m_buttonFilePath;
		private	int					m_titleID;
		private	int					m_missionNo;
		private LayoutNumber		m_numEnergy;
		private LayoutNumber		m_numMission;

		public int MissionNo {
			get { return this.m_missionNo; }
		}

		public LayoutChildQuest( QuestType type, int titleID, int missionNo )
		{
			m_type			= type;
			m_titleID		= titleID;
			m_missionNo		= missionNo;

			// These stay 0 for any quest type outside the three handled below, so such a plate
			// shows zero energy and zero battles.
			int energynum = 0;
			int battlenum = 0;
			switch( m_type ) {
			case QuestType.Tutorial:
			case QuestType.Normal:
			case QuestType.Special:
				m_title			= GameDocument.Doc.Mission_getTitle( m_type, m_titleID, m_missionNo );
				m_isNew			= GameDocument.Doc.Mission_isNew( m_type, m_titleID, m_missionNo );
				m_isClear		= GameDocument.Doc.Mission_isClear( m_type, m_titleID, m_missionNo );
				break;
			}

			m_buttonFilePath = "Graphic/Prefab/quest/quest_Questplate";

			switch( m_type ) {
			case QuestType.Tutorial:
			case QuestType.Normal:
			case QuestType.Special:
				energynum = GameDocument.Doc.Mission_getEnergy( m_type, m_titleID, m_missionNo );
				battlenum = GameDocument.Doc.Mission_getBattleCount( m_type, m_titleID, m_missionNo );
				break;
			}

			GmXMLLayout	xml = new GmXMLLayout();
			// A failed load or a missing child object ends the constructor early, before the
			// number displays are built.
			m_lyt = xml.LoadFile( "Layout/Common/LayoutChildQuestPlate", this, 0 ) as GmObjLayout;
			if( m_lyt == null ) {
	            UnityEngine.Debug.LogWarning( "QuestPlate ロード失敗" );
				return;
			}

			m_objButton		= m_lyt.FindObject( "quest" ) as GmObjButton;
			m_objTitle		= m_lyt.FindObject( "quename" ) as GmObjText;
			m_objNew		= m_lyt.FindObject( "new" ) as GmObjSprite;
			m_objClear		= m_lyt.FindObject( "clear" ) as GmObjSprite;
			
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
			// Both badges start hidden and are shown only when the stored flags for this mission
			// are set.
			m_objClear.visible = false;
			m_objNew.visible = false;
			m_objTitle.SetText( m_title );
			
			if( m_type == QuestType.Special ) {

				// Special missions switch the button to texture animation frame 1; the other types
				// keep the layout's default frame.
				m_objButton.texAnimNo = 1;
			}

			if( m_isNew ) {
				m_objNew.visible = true;
			}
			if( m_isClear ) {
				m_objClear.visible = true;
			}

			// Energy at y 35 and battle count at y 65 share x 515 and right anchoring, so their
			// last digits line up in one column 30 units apart.
			m_numEnergy = new LayoutNumber();
			m_numMission = new LayoutNumber();
			m_numEnergy.fontAnchor = LayoutNumberBase.FontAnchor.Right;
			m_numMission.fontAnchor = LayoutNumberBase.FontAnchor.Right;
			m_numEnergy.type = LayoutNumberBase.NumberType.font_num_008;
			m_numMission.type = LayoutNumberBase.NumberType.font_num_008;
			m_numEnergy.buildLyt( m_lyt, 8 );
			m_numMission.buildLyt( m_lyt, 8 );
			m_numEnergy.setPos( 515,  35 );
			m_numMission.setPos( 515, 65 );
			m_numEnergy.setcolor( 0.50f, 0.2666666667f, 0.01176470588f );
			m_numMission.setcolor( 0.05686274510f, 0.3666666667f, 0.4196078432f );
			m_numEnergy.setValue( energynum );
			m_numMission.setValue( battlenum );

			MyDebug.UNUSED_VARIABLE( m_titleID );

			// One update now puts the numbers in place before the first frame is drawn.
			OnUpdate();
		}
		
		public override void setNo( int no )
		{
			// The base class gets the number first; if the energy or mission sprite is missing,
			// the method returns before the number displays are touched.
			base.setNo( no );
			GmObjSprite m_objEnergy = m_lyt.FindObject( "energy" ) as GmObjSprite;
			GmObjSprite m_objMission = m_lyt.FindObject( "mission" ) as GmObjSprite;
			if( m_objEnergy == null ) {
				return;
			}
			if( m_objMission == null ) {
				return;
			}
			m_objEnergy.no = no;
			m_objMission.no = no;

			m_numEnergy.setNo( no );
			m_numMission.setNo( no );
		}
		
		public override void OnUpdate()
		{
			// The base update runs first, then both number displays update.
			base.OnUpdate();
			m_numEnergy.OnUpdate();
			m_numMission.OnUpdate();
		}
	}
}
