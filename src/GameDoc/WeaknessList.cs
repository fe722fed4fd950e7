namespace GameDoc
{
	/*
		◯,× を dam mat と見立てて構造体にする。
	*/
	public struct WeaknessList
	{
        /// <summary>
        /// Flag stored in weak[0] to mark a weakness entry as active.
        /// </summary>
        private const int o		= 1;
		/// <summary>
		/// Flag stored in strong[0] to mark a resistance entry as active.
		/// </summary>
		private const int x		= 0;

		private const int NOT_USE	= -1;
		private const int UNKNOWN	= 0;
		private const int RED		= 1;
		private const int BLUE		= 2;
		private const int GREEN		= 3;
		private const int YELLOW	= 4;
		private const int VIOLET	= 5;

		// ダメージ補正値
		// 弱点：1.25 耐性：0.75
		private const float DAMAGE_RATE_WEAK	= 1.25f;
		private const float DAMAGE_RATE_STRONG	= 0.75f;


		/* ----------------------------------------------- */
		//		相性補正値の構造

		public int attribute;   // dammat を識別する為の属性値

		/// <summary>
		/// Two-element pair: weak[0] is the o flag and weak[1] is the target attribute that takes
		/// extra damage.
		/// </summary>
		public int[] weak;		// 弱点   実行ダメージ補正値 1.25
		/// <summary>
		/// Two-element pair: strong[0] is the x flag and strong[1] is the target attribute that
		/// resists; NOT_USE alone means no resistance.
		/// </summary>
		public int[] strong;   // 耐性   実行ダメージ補正値 0.75
        

		/* ----------------------------------------------- */
		/*		攻撃属性毎の補正値が上記構造体が入った配列 */


		private static readonly WeaknessList[] datalist = new WeaknessList[]
		{
			/* ![0] */	new WeaknessList{ weak = new int[]{ NOT_USE   }, strong = new int[]{ NOT_USE }, },
			/* ![1] */	new WeaknessList{ attribute = RED    , weak = new int[]{ o, VIOLET }, strong = new int[]{ x, GREEN  }, },
			/* ![2] */	new WeaknessList{ attribute = VIOLET , weak = new int[]{ o, GREEN  }, strong = new int[]{ x, RED    }, },
			/* ![3] */	new WeaknessList{ attribute = GREEN  , weak = new int[]{ o, RED    }, strong = new int[]{ x, VIOLET }, },
			/* ![4] */	new WeaknessList{ attribute = YELLOW , weak = new int[]{ o, BLUE   }, strong = new int[]{ NOT_USE}, },
			/* ![5] */	new WeaknessList{ attribute = BLUE   , weak = new int[]{ o, YELLOW }, strong = new int[]{ NOT_USE}, },
		
		};

        
        /* ------------------------------ */
		/* ------------ 比較処理用 */



        /**
		　Attribute 属性値の物を配列から取ってくる */
		private static WeaknessList _get(int Attribute)
		{
			for (int i = 0; i < datalist.Length; i++) {

                // Entry 0 has attribute 0, so an attacker attribute of 0 matches it directly.
                if ( datalist[i].attribute == Attribute ) {
					return datalist[i];
				}
			}
			// データが見つからなかったら ![0] を返す
			return datalist[ 0 ];
		}


		/// <summary>
		/// 実際の計算部分
		/// 弱点だった場合は isJakuten を true にして戻す
		/// </summary>
		/// <param name="Atk">Atk.</param>
		/// <param name="AtkAttr">Atk attr.</param>
		/// <param name="AttrTarget">Attr target.</param>
		/// <param name="isJakuten">If set to <c>true</c> is jakuten.</param>
		
		private static int operation(int Atk, int AtkAttr, int AttrTarget, out bool isJakuten)
		{
			isJakuten = false;

			// 1文あたり int * float で処理すると、誤差が生じるので
			// 一度 double 型にキャスト
			double dAtk = (int)Atk;


			// The fallback entry has single-element arrays, so the NOT_USE checks below must come
			// before any read of index 1.
			WeaknessList temp = _get( AtkAttr );
			// 攻撃する属性と、敵の属性を比較
			if ( temp.weak[0] != NOT_USE && temp.weak[0] == o && temp.weak[ 1 ] == AttrTarget) {
				isJakuten = true;

				// リーダースキル　弱点攻撃
				if (GameDocument.Doc.isWeaknessLeaderSkillExist())
				{
					// A weakness leader skill replaces the 1.25 rate entirely and its result is
					// returned as is.
					return GameDocument.Doc.ExecLeaderSkill_WeaknessAtk((int)dAtk);
				}
				else
				{
					dAtk *= DAMAGE_RATE_WEAK;
				}
			}



            // 打つカードの属性と、敵属性を比較
            if ( temp.strong[ 0 ] != NOT_USE && temp.strong[0] == x && temp.strong[1] == AttrTarget ) {

				// Weak and strong targets differ in every entry, so at most one rate applies, e.g.
				// 100 becomes 125 or 75.
				dAtk *= DAMAGE_RATE_STRONG;
			}
			
			// The cast truncates toward zero, e.g. 99 * 0.75 = 74.25 gives 74.
			Atk = (int)dAtk;
				
			return Atk;
		}


        /// <summary>
        /// 攻撃属性と敵属性の相性を加味したダメージを返す
        /// </summary>
        /// <returns>The dam mat.</returns>
        /// <param name="Atk">Atk.</param>
        /// <param name="AtkAttr">Atk attr.</param>
        /// <param name="AttrTarget">Attr target.</param>
        /// <param name="isJakuten">If set to <c>true</c> is jakuten.</param>
        public static int CalcDamage(
			int Atk, int AtkAttr, int AttrTarget,
			out bool isJakuten)
		{ // 攻撃属性と受けている敵の属性を比較(値を返す)

			return operation( Atk, AtkAttr, AttrTarget, out isJakuten );
		}

        
        /// <summary>
        /// 弱点判定結果を使わない場合の処理
        /// 最終的に　CalcDamage へ
        /// </summary>
        /// <returns>The dam mat.</returns>
        /// <param name="Atk">Atk.</param>
        /// <param name="AtkAttr">Atk attr.</param>
        /// <param name="AttrTarget">Attr target.</param>
        public static int CalcDamage(
			int Atk, int AtkAttr, int AttrTarget)
		{
			bool isJakuten = false;
			return CalcDamage(Atk, AtkAttr, AttrTarget, out isJakuten);
		}

	}

}
