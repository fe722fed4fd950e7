using UnityEngine;
using WelteNix;

namespace Common.Utility
{
	/// <summary>
	/// 進化時のキラキラアニメーション.
	/// </summary>
	public class GlitterEffect
	{
		private GmObjSprite[] m_Glitter;	// キラキラ
		private int m_GlitterObjMax;		// キラキラの数
		/// <summary>
		/// True means sprites rise and keep their starting Y; false means they stay put and scale
		/// from their no value.
		/// </summary>
		private bool m_GlitterType;			// キラキラをタイプ別にするためのやつ
		private int m_count;				// キラキラ カウント
		private bool m_LoopFlag;			// スタートしたか否か
		private bool m_exeFlag;				// SE用フラグ
		private float[] m_trueGlitterPos;	// 中央座標取得用
		
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GlitterEffect( int digit_count, bool glit_type = false )
		{
			// Must not exceed the number of sprites named objname0, objname1 and so on in the
			// layout, or FindObject gives null.
			m_GlitterObjMax = digit_count;					// キラキラオブジェクトの数
			
			m_GlitterType = glit_type;						// キラキラオブジェクトのタイプ別（falsを指定すれば移動しない、trueなら移動する）

			m_Glitter = new GmObjSprite[ m_GlitterObjMax ];	// 大きさを決める

			if(m_GlitterType)
			{
				m_trueGlitterPos = new float[ m_GlitterObjMax ];// 指定した時のみ中央座標を持つ
			}
			m_LoopFlag = false;
			m_exeFlag = false;
		}
		/// <summary>
		/// キラキラオブジェクトの作成.
		/// </summary>
		public void buildlyt( GmObjLayout lyt, string objname )
		{
			for ( int ii = 0; ii < m_GlitterObjMax; ii++ )
			{
				// Sprites are found by name plus index, for example glitter0 to glitter23.
				m_Glitter[ii]	= lyt.FindObject( (objname + ii)) as GmObjSprite;	// 見つける

				if(m_GlitterType)
				{
					m_trueGlitterPos[ii] = m_Glitter[ii].posY;						// 中心座標格納
				}
				if(!m_GlitterType)
				{
					// ここから、画面一面に爆発するようなエフェクトの際に付けると良い
					m_Glitter[ii].scaleX = m_Glitter[ii].no/10;				// scaleX変換
					m_Glitter[ii].scaleY = m_Glitter[ii].no/10;				// scaleY変換
					// ここまで、画面一面に爆発するようなエフェクトの際に付けると良い
				}
				// no must be reset after its value is read as the scale, since OnUpdate uses no as
				// the started flag.
				m_Glitter[ii].no 		= 0;									// 強制的に0にする
			}
		}
		
		//-------------------------------------------------
		// 更新(キラキラが生きてる限り回す)
		//-------------------------------------------------
		/// <summary>
		///  フレーム更新.
		/// </summary>
		public void OnUpdate( )
		{
			for ( int ii = 0; ii < m_GlitterObjMax; ii++ )
			{
				// まだキラキラした動作が行われていない時、キラキラした動作を行う
				if( (m_Glitter[ii].alpha != 0) && (m_Glitter[ii].no < 1) )
				{
					m_Glitter[ii].no=1;										// noに１を代入
					m_Glitter[ii].texAnimPlay( 0 );							// キラキラアニメーションスタート
					// The sound flag is raised once per run and only when sprite 0 is visible.
					if(m_Glitter[0].visible && !m_LoopFlag)
					{
						m_LoopFlag = true;									// 一度スタートしたなら二度目以降は動かすな
						m_exeFlag = true;									// 祝福SE OK
					}
				}
				//　キラキラが生きている間に行う動作
				else if(m_Glitter[ii].no > 0)
				{
					if(m_GlitterType)
					{
						// Moving sprites rise 5 units per frame while alive.
						m_Glitter[ii].posY	-= 5;								// Y座標の位置変換
					}
					//キラキラが死んだ時に行う動作
					if(m_Glitter[ii].alpha == 0)								// キラ消滅
					{
						m_Glitter[ii].no = 0;									// 初期化
						m_LoopFlag = false;
						m_exeFlag = false;										// 祝福SE NO
					}
				}
			}
		}

		/// <summary>
		/// 祝福SEを鳴らすフラグを返す.
		/// </summary>
		/// <returns><c>true</c>, if OK was SEed, <c>false</c> otherwise.</returns>
		public bool GetSoundPlayFlag()
		{
			if(!m_exeFlag)
			{
				return false;
			}

			// いっかい読んだらfalseにして返す.
			m_exeFlag = false;
			return true;
		}
		
		//-------------------------------------------------
		// 指定
		//-------------------------------------------------
		//進化するとき:
		
		/// <summary>
		/// キラキラの中央座標を指定.
		/// </summary>
		private void PosReset_evolve( )
		{
			// Each row is x, y and scale times ten. Integer division makes 15 give scale 1 and 20
			// give 2. The table has 24 rows, so m_GlitterObjMax above 24 would index past the end.
			int[,] list = new int[,] { { 330		, 400		, 10},	//p0
				{ 370		, 360		, 15},	//p1
				{ 440		, 380		, 10},	//p2
				{ 440		, 250		, 10},	//p3
				{ 350		, 250		, 10},	//p4
				{ 370		, 490		, 10},	//p5
				{ 420		, 460		, 20},	//p6
				{ 480		, 450		, 15},	//p7
				{ 470		, 490		, 10},	//p8
				{ 540		, 320		, 15},	//p9
				{ 550		, 360		, 20},	//p10
				{ 420		, 590		, 10},	//p11
				{ 160		, 550		, 10},	//p12
				{ 200		, 460		, 10},	//p13
				{ 190		, 360		, 10},	//p14
				{ 80		, 430		, 10},	//p15
				{ 100		, 400		, 15},	//p16
				{ 160		, 300		, 20},	//p17
				{ 140		, 200		, 10},	//p18
				{ 150		, 230		, 10},	//p19
				{ 120		, 120		, 10},	//p20
				{ 150		, 80		, 10},	//p21
				{ 240		, 120		, 10},	//p22
				{ 450		, 50		, 10}};	//p23
			
			for ( int ii = 0; ii < m_GlitterObjMax; ii++ )
			{
				m_Glitter[ii].posX	= list[ii, 0];								// 中心x座標入れる
				m_Glitter[ii].posY	= list[ii, 1];								// 中心y座標入れる
				m_Glitter[ii].scaleX = list[ii, 2] /10;					// scaleX変換
				m_Glitter[ii].scaleY = list[ii, 2] /10;					// scaleY変換
			}
		}
		//PosReset_evolEND

		//クリアした時:
		/// <summary>
		/// バンザイの位置を座標指定
		/// </summary>
		public void PosReset_Clear( )
		{
			int[,] list = new int[,] { { 320	, 562		, 25},	//p0
				{ 280		, 480		, 25},	//p1
				{ 405		, 475		, 25},	//p2
				{ 320		, 435		, 25},	//p3
				{ 510		, 785		, 25},	//p4
				{ 390		, 796		, 25},	//p5
				{ 430		, 902		, 30},	//p6
				{ 430		, 752		, 25},	//p7
				{ 450		, 275		, 25},	//p8
				{ 585		, 305		, 25},	//p9
				{ 505		, 480		, 30},	//p10
				{ 595		, 382		, 25},	//p11
				{ 70		, 515		, 25},	//p12
				{ 155		, 353		, 25},	//p13
				{ 15		, 315		, 25},	//p14
				{ 140		, 135		, 25}};	//p15
			
			// Always sets 16 sprites, so the effect needs at least 16 glitter objects.
			for ( int ii = 0; ii < 16; ii++ )
			{
				m_Glitter[ii].posX	= list[ii, 0];								// 中心x座標入れる
				m_Glitter[ii].posY	= list[ii, 1];								// 中心y座標入れる
				m_Glitter[ii].scaleX = list[ii, 2] /10;					// scaleX変換
				m_Glitter[ii].scaleY = list[ii, 2] /10;					// scaleY変換
			}
		}
		//PosReset_ClearEND
		
		//-------------------------------------------------
		// 動き
		//-------------------------------------------------
		/// <summary>
		/// 小さく広がる進化キラキラ？
		/// </summary>
		public void GlitterEvolve( )
		{
			if( m_Glitter[ 0 ].visible )											//visibleが生きてる間
			{
				m_count++;															//フレーム進行
			}
			// The count only rises while sprite 0 is visible. From frame 23 on, positions are
			// reset every call.
			if( m_count >= 23 )														//一定フレーム経過後
			{
				PosReset_evolve( );													//指定座標にもどす
			}
		}
		//GlitterEvolveEND
		
		/// <summary>
		/// Evolveのがくって動いて欲しくないので追加  白いのY座標いじるの止める
		/// </summary>
		public void WhiteGlitter_Pos( )
		{
			// Only moving glitter stores starting Y values; others have nothing to restore.
			if(m_trueGlitterPos == null)
			{
				return;
			}
			for ( int ii = 0; ii < m_GlitterObjMax; ii++ )
			{
				m_Glitter[ii].posY	= m_trueGlitterPos[ii];					// もともとのＹ座標でおいて動いてないように見せる
			}
		}
		//-------------------
		// アップデート動き : ここまで
		//-------------------
	}
}
