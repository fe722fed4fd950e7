/*
 * Toggles background music and sound effects during battle. init finds the four on/off buttons and
 * calls update once, so their frames match the current flags straight away; update repeats the
 * check on each later call. Each button handler sets the global flag and saves it to PlayerPrefs
 * as 1 or 0, and the next update redraws the buttons.
 */
namespace BattleSystem
{
	public class BattleMenuSoundSetting : MenuSceneBase
	{
		public BattleMenuSoundSetting()
		{
		}

		WelteNix.GmObjButton m_bgm_on;
		WelteNix.GmObjButton m_bgm_off;
		WelteNix.GmObjButton m_se_on;
		WelteNix.GmObjButton m_se_off;

		public override void init()
		{
			
			base.init();

			UnityEngine.Debug.Log("BattleMenuSoundSetting Init");

			// レイアウトの読み込み
			WelteNix.GmXMLLayout loader = new WelteNix.GmXMLLayout();
			layout = loader.LoadFile("Layout/Battle/Menu/LayoutBattleMenuSoundSetting", this, 0) as WelteNix.GmObjLayout;

			GameScene.SceneBattle.AddObject( layout );


			//	サウンドON/OFF状態でテクスチャアニメ番号を変える
			m_bgm_on = layout.FindObject("BGMON") as WelteNix.GmObjButton;
			m_bgm_off = layout.FindObject("BGMOFF") as WelteNix.GmObjButton;
			m_se_on = layout.FindObject("SEON") as WelteNix.GmObjButton;
			m_se_off = layout.FindObject("SEOFF") as WelteNix.GmObjButton;

			update();
		}

		public override void update()
		{
			base.update();
			
			// If any of the four buttons is missing from the layout, a warning is logged and no
			// frames are changed.
			if( m_bgm_on == null )
			{
				UnityEngine.Debug.LogWarning ("m_bgm_on  null");
				return;
			}
			if( m_bgm_off == null )
			{
				UnityEngine.Debug.LogWarning ("m_bgm_off null");
				return;
			}

			if( m_se_on == null )
			{
				UnityEngine.Debug.LogWarning ("m_se_on   null");
				return;
			}
			
			if( m_se_off == null )
			{
				UnityEngine.Debug.LogWarning ("m_se_off  null");
				return;
			}

			// Starts from both settings on: each on button shows frame 1 and each off button shows
			// frame 0.
			m_bgm_on.texAnimNo = 1;
			m_bgm_off.texAnimNo = 0;
			m_se_on.texAnimNo = 1;
			m_se_off.texAnimNo = 0;
			
			// A false flag swaps the pair, so the off button shows frame 1.
			if(WelteNix.GmDefine.BGM_ONOFF == false)
			{
				m_bgm_on.texAnimNo = 0;
				m_bgm_off.texAnimNo = 1;
			}
			
			if(WelteNix.GmDefine.SE_ONOFF == false)
			 {
				m_se_on.texAnimNo = 0;
			 	m_se_off.texAnimNo = 1;
			 }
		}

		public void BGMOFF(WelteNix.GmObjButton touchObj)
		{
			WelteNix.GmDefine.BGM_ONOFF = false;
			// Saved under a key named like the flag; Save writes PlayerPrefs to storage right
			// away, so the choice persists across restarts.
			UnityEngine.PlayerPrefs.SetInt("BGM_ONOFF", 0);
			UnityEngine.PlayerPrefs.Save();

		}

		public void BGMON(WelteNix.GmObjButton touchObj)
		{
			WelteNix.GmDefine.BGM_ONOFF = true;
			UnityEngine.PlayerPrefs.SetInt("BGM_ONOFF", 1);
			UnityEngine.PlayerPrefs.Save();

		}

		public void SEOFF(WelteNix.GmObjButton touchObj)
		{
			WelteNix.GmDefine.SE_ONOFF = false;
			UnityEngine.PlayerPrefs.SetInt("SE_ONOFF", 0);
			UnityEngine.PlayerPrefs.Save();

		}

		public void SEON(WelteNix.GmObjButton touchObj)
		{
			WelteNix.GmDefine.SE_ONOFF = true;
			UnityEngine.PlayerPrefs.SetInt("SE_ONOFF", 1);
			UnityEngine.PlayerPrefs.Save();
		}
		
		public override void finalize()
		{
			UnityEngine.Debug.Log("BattleMenuSoundSetting Finalize");
			
			base.finalize();
			
			GameScene.SceneBattle.ReleaseObject( layout );
		}

		public void OnBack(WelteNix.GmObjButton touchObj)
		{
			BattleMenuTask.notifyNextMenu(BattleMenuTask.MenuSceneName.HomeMenu);
		}
	}
}
