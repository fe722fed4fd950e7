/*
 * Shows a value across exactly eleven slots in three-digit groups, putting frame 12 (which
 * _setFontPos drops by 10 units) in slots 3 and 7 between the groups. A build with fewer than
 * Count slots leaves the sprites untouched.
 */
using UnityEngine;
using WelteNix;

namespace Common
{
		/// <summary>
		/// カンマ付きの数値表示.
		/// </summary>
		public class LayoutNumber_Digit : LayoutNumberBase {

				public	const int 	Count	= 11;	// 全部の桁数(調整用)

				//---------------------------------------------
				// 関数.
				//---------------------------------------------
				public	LayoutNumber_Digit() {

						m_limit	= 999999999;	
				}

				/// <summary>
				/// 実行処理
				/// </summary>
				protected override void _update() {

						if (m_num.Length < Count) {
								return ;
						}

						// 数値分動かす（3桁ごとにカンマ）
						m_num[0].texAnimNo	= m_value / 1			% 10;
						m_num[1].texAnimNo	= m_value / 10			% 10;
						m_num[2].texAnimNo	= m_value / 100			% 10;
						m_num[3].texAnimNo	= 12;
						m_num[4].texAnimNo	= m_value / 1000		% 10;
						m_num[5].texAnimNo	= m_value / 10000		% 10;
						m_num[6].texAnimNo	= m_value / 100000		% 10;
						m_num[7].texAnimNo	= 12;
						m_num[8].texAnimNo	= m_value / 1000000		% 10;
						m_num[9].texAnimNo	= m_value / 10000000	% 10;
						m_num[10].texAnimNo	= m_value / 100000000	% 10;

						// ゼロ表示の処理
						if (m_zeroVisible == false) {

								// 必要な桁数
								int c = m_value;
								int cc	= 0;
								while(c > 0) {
										c /= 10;
										cc++;
									// Counts visible slots including separators: when the fourth
									// and seventh digits are counted, cc skips past a comma slot.
									// So 1234 gives cc = 5 and shows slots 0 to 4, while 123 gives
									// 3 and keeps the first comma hidden.
									if (cc % 4 == 0) {
										cc++;
									}
								}
								// 0桁以下は非表示
								for(int i = cc; i < m_num.Length; i++) {

										m_num[i].visible	= false;
								}

								// ０の時は、１桁だす
								m_num[0].visible = true;
						}

						_setFontPos();

				}


		}
}
