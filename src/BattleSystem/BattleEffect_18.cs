/*
 * Plays the battle start banner, a layout animation with the mission number drawn beside its
 * plate, while touch input is off. The quest IDs and title are read from GameDocument when the
 * object is constructed, not at init. When "flash" ends on turn count 0, a simulation animation
 * runs before touch comes back; on other turns touch returns at once. Either path sets isAnimEnd,
 * after which update hides the number and deactivates once more than 0.1 seconds have passed.
 */
using UnityEngine;

namespace BattleSystem
{
	public class BattleEffect_18 : BattleEffectBase
	{
		private int missionNo {
			get;
			set;
		}

		private int titleID {
			get;
			set;
		}

		WelteNix.GmObjLayout	m_lyt;
		WelteNix.GmObjLayout	m_lytVirMiss;

		public string	Title;
		Common.LayoutNumber numMission;
		WelteNix.GmObjSprite	m_missionPlate;

        /// <summary>
        /// アニメーションが終了したか?
        /// </summary>
        /// <value><c>true</c> if this instance is anim end; otherwise, <c>false</c>.</value>
        private bool isAnimEnd { get; set; }

        private float time { get; set; }

        public BattleEffect_18() : base()
		{
			effectID	= EffectID.Effect_18;
			missionNo	= GameDocument.Doc.BatData_getChildQuestID();
			titleID		= GameDocument.Doc.BatData_getQuestID();
			QuestType questType = GameDocument.Doc.BatData_getQuestType();
			Title		= GameDocument.Doc.Title_getTitleName(questType ,titleID);
			m_lyt		= null;
			m_lytVirMiss = null;
			numMission	= null;
			m_missionPlate = null;
            isAnimEnd = false;
		}
		
		void EffectActive(WelteNix.GmObject obj) {
			WelteNix.GmObjSprite sp = obj as WelteNix.GmObjSprite;

			if (sp != null) {
				sp.setActive(true);
			}
		}
		void EffectInactive(WelteNix.GmObject obj) {
			WelteNix.GmObjSprite sp = obj as WelteNix.GmObjSprite;
			
			if (sp != null) {
				sp.setActive(false);
			}
		}

		public override void init() {
			GameScene.SceneBattle.SetTouchEnable(false);

			// The layout and number display are built only on the first init; later calls reuse
			// them and just restart the animation.
			if (m_lyt == null) {
				WelteNix.GmXMLLayout	xml	= new WelteNix.GmXMLLayout();
				m_lyt	= (xml.LoadFile("Layout/Battle/LayoutBattleStartEffect",this, 0) as WelteNix.GmObjLayout);
				
				numMission	= new Common.LayoutNumber();
				numMission.type	= Common.LayoutNumberBase.NumberType.font_num_022;
				numMission.numberLimitFlag	= false;
				numMission.buildLyt(m_lyt, 2);
				numMission.setPri(50);
				numMission.setLayer(m_lyt.layer);
				numMission.zeroVisible	= true;
				
				m_missionPlate = m_lyt.FindObject("plate") as WelteNix.GmObjSprite;
			}
			
            m_lyt.ActionChildAll(0,EffectActive);
            m_lyt.playAnimPlayer("flash",OnAnimEnd);

            time = 0.0f;
            isAnimEnd = false;

            GameScene.SceneBattle.AddObject(m_lyt);
		}

		public override void update()
		{
			// Until the plate and the number exist, update does nothing, including the
			// end-of-animation timer.
			if (m_missionPlate == null) {
				return;
			}
			if (numMission == null) {
				return;
			}

            base.update();

            numMission.setValue(missionNo);
			numMission.OnUpdate();
			
			// The number follows the plate on every update, offset by +170 in x and -15 in y, and
			// fades with it.
			numMission.posX	= m_missionPlate.posX + 170;
			numMission.posY	= m_missionPlate.posY - 15;
            numMission.setAlpha(m_missionPlate.alpha);

            if (this.isAnimEnd) {
                numMission.setAlpha(0.0f);

                // time is checked before it is increased, so the effect ends on the first update
                // after more than 0.1 s of deltaTime has built up since the animation ended.
                if (this.time > 0.1f) {
                    this.active = false;
                }
                this.time += Time.deltaTime;
            }
		}

		public override void finalize()
		{
			base.finalize();
			
			if( m_lyt != null && m_lyt.parent != null) {
				m_lyt.parent = null;
				GameScene.SceneBattle.RemoveObject(m_lyt);
			}
			if( m_lytVirMiss != null && m_lytVirMiss.parent != null) {
				m_lytVirMiss.parent = null;
				GameScene.SceneBattle.RemoveObject(m_lytVirMiss);
			}
		}
		
		public override void release()
		{
			base.release();
			
			// A layout detached by finalize is re-added before ReleaseObject is called on the
			// scene.
			if( m_lyt != null ) {
				if(m_lyt.parent == null){
					GameScene.SceneBattle.AddObject(m_lyt);
				}
				GameScene.SceneBattle.ReleaseObject(m_lyt);
			}
			
			if( m_lytVirMiss != null ) {
				if(m_lytVirMiss.parent == null){
					GameScene.SceneBattle.AddObject(m_lytVirMiss);
				}
				GameScene.SceneBattle.ReleaseObject(m_lytVirMiss);
			}
		}

        public void OnAnimEnd(string name)
        {
            Debug.LogWarning("TurnCount " + GameDocument.Doc.BatData_getTurnCount());

            m_lyt.ActionChildAll(0,EffectInactive);

            // On turn 0, touch stays disabled and isAnimEnd stays false until the simulation
            // animation's callback runs.
            if(GameDocument.Doc.BatData_getTurnCount() == 0){
                BattleEffectTask.PlayAnimSimulation( OnVirMissAnimEnd);
                return;
            }
            GameScene.SceneBattle.SetTouchEnable(true);
            this.isAnimEnd = true;
        }

        public void OnVirMissAnimEnd(string name)
        {
            GameScene.SceneBattle.SetTouchEnable(true);
            this.isAnimEnd = true; // ここで閉じないように
        }
	}
}
