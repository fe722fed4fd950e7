/*
 * Shows a non-negative integer as one sprite per decimal digit, with slot 0 holding the ones
 * digit. It then hides leading-zero slots and leaves positioning to _setFontPos.
 */
using UnityEngine;
using System;
using WelteNix;

namespace Common
{
		/// <summary>
		/// 数値表示クラス
		/// </summary>
		public class LayoutNumber: LayoutNumberBase {

				//---------------------------------------------
				// 関数.
				//---------------------------------------------
				public LayoutNumber() {

					// Replaces the base constructor's 99999; buildLyt later lowers it to 10^slots
					// - 1 when six or fewer slots are built.
					m_limit	= 999999999;	
				}

				/// <summary>
				/// 実行処理
				/// </summary>
				protected override void _update() {

						// 数値分動かす（1からセットした桁数まで）
						Int32	calcValue	= 1;
						for(int i = 0; i < m_num.Length; i++) {

								// Example: 407 across five slots gives frames 7, 0, 4, 0, 0.
								m_num[i].texAnimNo	= m_value / calcValue	% 10;
								calcValue	*= 10;

						}

						// ゼロ表示の処理
						if (m_zeroVisible == false) {

								// 必要な桁数
								int c = m_value;
								// cc counts decimal digits (407 gives 3, so slots 3 and 4 hide);
								// zero gives 0, which is why slot 0 is forced visible afterwards.
								int cc	= 0;
								while(c > 0) {
										c /= 10;
										cc++;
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
