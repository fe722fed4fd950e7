/*
 * Extends the plain digit display to negative values. Zero and positive values take the inherited
 * path. A negative value is written as the digits of its magnitude, with frame 11 placed in the
 * slot just above the highest digit.
 */
using UnityEngine;
using System;
using WelteNix;

namespace Common
{
		/// <summary>
		/// マイナス値対応の数値表示.
		/// </summary>
		public class LayoutNumberSigned : LayoutNumber {

				public	const int 	Count	= 9;	// 全部の桁数(調整用)

				//---------------------------------------------
				// 関数.
				//---------------------------------------------
				public	LayoutNumberSigned() {

						m_limit	= 999999999;	
						m_isSigned	= true;

				}

				/// <summary>
				/// 実行処理
				/// </summary>
				protected override void _update() {

						// 正の値の時は、基本処理へ行く
						if (m_value >= 0) {

								base._update();
								return ;
						}

						// 以下は、マイナス値の処理

						// 必要な桁数計算
						int c	= 0;
						int cc	= -m_value;
						while(cc > 0) {
								cc /= 10;
								c++;
						}
						// Adds one slot for the sign: -25 gives c = 3, so slots 0 and 1 get 5 and
						// 2, and slot 2 gets frame 11.
						c++;

						// ゼロ表示
						if (m_zeroVisible == false) {

								for(int i = c; i < m_num.Length; i++) {

										m_num[i].visible	= false;
								}
						}
						// '-'の記号表示
						m_num[c-1].texAnimNo	= 11;

						// マイナス値を正の値に変換
						Int32	calcValue		= 1;
						Int32	calcVal1		= -m_value;

						// 数値表示
						for(int i = 0; i < c - 1; i++) {

								m_num[i].texAnimNo	= ( calcVal1 / calcValue ) % 10;
								calcValue	*= 10;
						}

						_setFontPos();

				}

		}


}
