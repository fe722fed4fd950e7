/*
 * Draws a value/maximum pair in eleven slots. Slots 0 to 4 hold the maximum's five low digits,
 * slot 5 holds frame 10, the slash that _setFontPos widens, and slots 6 to 10 hold the value's
 * digits, so with the default right anchor it reads value then maximum. The limit stays at the
 * base 99999, because buildLyt skips numberLimitSet for more than six slots.
 */
using UnityEngine;
using WelteNix;

namespace Common
{
		/// <summary>
		/// 最大値を含んだ表示.
		/// </summary>
		public class LayoutNumber_PerMax : LayoutNumberBase {

				public	const int 	Count	= 11;	// 全部の桁数(調整用)

				//---------------------------------------------
				// 関数.
				//---------------------------------------------
				public	LayoutNumber_PerMax() {

				}

				/// <summary>
				/// 実行処理
				/// </summary>
				protected override void _update() {

						if (m_num.Length < Count) {
								return ;
						}

						// maxValueのTexAnime
						m_num[0].texAnimNo = m_maxValue / 1		% 10;
						m_num[1].texAnimNo = m_maxValue / 10	% 10;
						m_num[2].texAnimNo = m_maxValue / 100	% 10;
						m_num[3].texAnimNo = m_maxValue / 1000	% 10;
						m_num[4].texAnimNo = m_maxValue / 10000	% 10;
						m_num[5].texAnimNo = 10;
						m_num[6].texAnimNo = m_value / 1		% 10;
						m_num[7].texAnimNo = m_value / 10		% 10;
						m_num[8].texAnimNo = m_value / 100		% 10;
						m_num[9].texAnimNo = m_value / 1000		% 10;
						m_num[10].texAnimNo = m_value / 10000	% 10;

						if (m_zeroVisible == false) {

								int c = m_maxValue;
								int cc	= 0;
								while(c > 0) {
										c /= 10;
										cc++;
								}
								for(int i = cc; i < 5; i++) {

										m_num[i].visible	= false;
								}
								m_num[0].visible = true;


								c	= m_value;
								// Starting at 6 makes the count land on the value's slots: value
								// 12 with maximum 300 shows slots 0 to 2 and 6 to 7, reading
								// 12/300.
								cc	= 6;
								while(c > 0) {
									c /= 10;
									cc++;
								}
								for(int i = cc; i < m_num.Length; i++) {

									m_num[i].visible	= false;
								}
								m_num[6].visible = true;
						}

						_setFontPos();

				}
		}
}
