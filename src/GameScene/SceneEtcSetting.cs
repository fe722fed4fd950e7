/*
 * Sound on/off settings screen. OnInit finds the four toggle buttons and calls OnUpdate once, so
 * the correct frames show right away. Each OnUpdate sets the button frames from GmDefine.BGM_ONOFF
 * and SE_ONOFF. The tap handlers change those flags and save them to PlayerPrefs as 0 or 1, and
 * the next update redraws the buttons.
 */
using WelteNix;
using User;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
  public class SceneEtcSetting : SceneEtcBase
  {
		public SceneEtcSetting(string name, int groupID) : base(name, groupID)
		{
			
		}
		GmObjButton m_bgm_on;
		GmObjButton m_bgm_off;
		GmObjButton m_se_on;
		GmObjButton m_se_off;
		
		public override void OnInit()
		{
    	base.OnInit();
			m_bgm_on  = layout.FindObject("BGMON" ) as GmObjButton;
			m_bgm_off = layout.FindObject("BGMOFF") as GmObjButton;
			m_se_on   = layout.FindObject("SEON"  ) as GmObjButton;
			m_se_off  = layout.FindObject("SEOFF" ) as GmObjButton;
			OnUpdate();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			// If any of the four buttons is missing, the whole refresh is skipped and a warning is
			// logged.
			if (m_bgm_on == null)
			{
				Debug.LogWarning("m_bgm_on  null");
				return;
			}
			if (m_bgm_off == null)
			{
				Debug.LogWarning("m_bgm_off null");
				return;
			}
			if (m_se_on == null)
			{
				Debug.LogWarning("m_se_on   null");
				return;
			}
			if (m_se_off == null)
			{
				Debug.LogWarning("m_se_off  null");
				return;
			}
			// Starts from the "on" state, with frame 1 on the ON button and frame 0 on the OFF
			// button, then swaps the frames below for each flag that is false.
			m_bgm_on.texAnimNo = 1;
			m_bgm_off.texAnimNo = 0;

			m_se_on.texAnimNo = 1;
			m_se_off.texAnimNo = 0;

			if (GmDefine.BGM_ONOFF == false)
			{
				m_bgm_on.texAnimNo = 0;
				m_bgm_off.texAnimNo = 1;
			}
			
			if (GmDefine.SE_ONOFF == false)
			{
				m_se_on.texAnimNo = 0;
				m_se_off.texAnimNo = 1;
			}
		}
		public void BGMOFF(GmObjButton touchObj)
		{
			GmDefine.BGM_ONOFF = false;
			// Stored as 0 or 1 under the same key name and saved right away.
			PlayerPrefs.SetInt("BGM_ONOFF", 0);
    	PlayerPrefs.Save();
		}
		
		public void BGMON(GmObjButton touchObj)
		{
			GmDefine.BGM_ONOFF = true;
			PlayerPrefs.SetInt("BGM_ONOFF", 1);
    	PlayerPrefs.Save();
		}
		
		public void SEOFF(GmObjButton touchObj)
		{
			GmDefine.SE_ONOFF = false;
			PlayerPrefs.SetInt("SE_ONOFF", 0);
    		PlayerPrefs.Save();
		}
		
		public void SEON(GmObjButton touchObj)
		{
			GmDefine.SE_ONOFF = true;
			PlayerPrefs.SetInt("SE_ONOFF", 1);
    	PlayerPrefs.Save();
		}
  }
}
