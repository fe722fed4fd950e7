/*
 * Shows hours, minutes and seconds in ten slots, using the values given to setValue(hour, minute,
 * sec) rather than the base value. Slots 0 and 1 hold seconds, 2 a separator, 3 and 4 minutes, 5 a
 * separator and 6 and 7 hours, while slots 8 and 9 are always hidden.
 */
using UnityEngine;
using WelteNix;

namespace Common
{
		/// <summary>
		/// タイマー用の数値表示（0:00:00～99:59:59）
		/// </summary>
		public class LayoutNumber_Timer : LayoutNumberBase {

				public	const int 	Count	= 10;	// 全部の桁数(調整用)

				private	int	m_hour;
				private	int	m_minute;
				private	int	m_sec;

				//---------------------------------------------
				// 関数.
				//---------------------------------------------
				public	LayoutNumber_Timer() {

						m_hour		= 0;
						m_minute	= 0;
						m_sec		= 0;
				}

				/// <summary>
				/// Clamps hour to 0..99 and minute and second to 0..60, then stores them for the
				/// next OnUpdate.
				/// </summary>
				public void setValue(int hour ,int minute , int sec){

						if (hour < 0) {
								hour	= 0;
						}
						if (hour >= 99) {
								hour	= 99;
						}
						if (minute < 0) {
								minute	= 0;
						}
						if (minute >= 60) {
								minute	= 60;
						}
						if (sec < 0) {
								sec	= 0;
						}
						if (sec >= 60) {
								sec	= 60;
						}

						m_hour		= hour;
						m_minute	= minute;
						m_sec		= sec;
				}

				/// <summary>
				/// 実行処理
				/// </summary>
				protected override void _update() {

						if (m_num.Length < Count) {
								return ;
						}

						// 1桁目を秒にする
						m_num[0].texAnimNo = m_sec / 1	% Count;
						m_num[1].texAnimNo = m_sec / Count	% Count;
						m_num[2].texAnimNo = 11;	// ':' 

						m_num[3].texAnimNo = m_minute / 1	% Count;
						m_num[4].texAnimNo = m_minute / Count	% Count;
						m_num[5].texAnimNo = 11;	// ':' 

						m_num[6].texAnimNo = m_hour / 1	% Count;
						m_num[7].texAnimNo = m_hour / Count	% Count;
						// With no hours, the hour digits and their separator hide, leaving a
						// minutes-and-seconds display.
						if (m_hour <= 0) {	// 時間が0だったら時間を表示しない

							m_num[5].visible	= false;
							m_num[6].visible	= false;
							m_num[7].visible	= false;
						}
						// 不要分のlayOut表示を非表示にする
						m_num[8].visible = false;
						m_num[9].visible = false;


						_setFontPos();
				}
		}
}
