/*
 * Plays the rarity reveal effect for a card. Set Rarity first, then call buildlyt with a parent
 * layout. buildlyt picks the sound object name by rarity, loads the rarity layout, caches its
 * text, star, plate and color sprites, attaches it, and positions the stars and text for that
 * rarity. RarityAnimPlay is then called every frame. It walks three phases (open flash, the rarity
 * animation plus a 120-frame hold, close flash), each advanced by OnAnimEnd, and copies the color
 * sprite's tint onto the other sprites. Stop, Relese and the RarityBGM_ methods end the animation,
 * free sprites and control the sound.
 */
using UnityEngine;
using WelteNix;

namespace Common.Utility
{
	/// <summary>
	/// カードレアリティ演出クラス
	/// </summary>
	public class CardRarityEffect
	{
		//-----------public変数------------------------------
		public int Rarity { 
			get{ return m_rarity;} 
			// Stores the rarity looked up for the assigned value, so the getter returns that
			// result rather than what was assigned. Set it before buildlyt, because BGMInit and
			// RarityFlashInit both read m_rarity.
			set{ m_rarity = GameDocument.Doc.Card_getRarity(value);}
		}
		
		//---------------------------------------------------
		//---------private---------private---------quiz---------
		GmXMLLayout m_loader = null;
		private GmObjLayout m_lyt = null;	// レイアウト.
		private float m_frame;
		private bool m_isAnimEnd;
		/// <summary>
		/// 1 opens, 2 plays the rarity animation and holds, 3 closes, and 0 means finished.
		/// </summary>
		private int m_phase;
		private int m_rarity;
		/// <summary>
		/// Set once the current phase's animation has been started, so each phase starts it only
		/// once. It is cleared on every phase change.
		/// </summary>
		private bool isFirst;
		GmObjSprite[] font;
		GmObjSprite[] star;
		GmObjSprite other;
		GmObjSprite cchanger;
		GmObjSound RarityBGM;
		private string JingleName;
		private string BGMName;
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CardRarityEffect(){}
		
		/// <summary>
		/// レイアウトファイルの構築
		/// </summary>
		public void buildlyt(GmObjLayout parentLayout)
		{
			// Must run before the FindObject below, since it sets BGMName from m_rarity. Rarity 3
			// to 5 selects RareBGM and any other value selects NormalBGM.
			BGMInit();
			m_loader = new GmXMLLayout();
			m_lyt   = m_loader.LoadFile("Layout/Gacha/LayoutCardRarity", ((object)this)) as GmObjLayout;
			if(m_lyt == null){
				Debug.LogError("m_lytが不正です");
				return;
			}
			
			// If no object has that name, RarityBGM stays null, and the RarityBGM_ methods then
			// return early.
			RarityBGM = m_lyt.FindObject( BGMName ) as GmObjSound;		// どのオブジェクト(BGM)を探すか
			
			MyDebug.UNUSED_VARIABLE(JingleName);
			
			RarityObjInit();
			
			// Children take the parent's layer before the layout is added under it.
			m_lyt.SetLayerChildAll(parentLayout.layer);
			parentLayout.AddObject( m_lyt );
			// Runs after RarityObjInit because it moves the star and text sprites cached there.
			RarityFlashInit();
			
			
		}
		
		//ここから、オブジェクト処理系
		/// <summary>
		/// オブジェクトの取得処理
		/// </summary>
		private void RarityObjInit()
		{
			// Sprites text0 to text20 fill font[0..20], and star1 to star5 fill star[0..4].
			font = new GmObjSprite[21];
			star = new GmObjSprite[5];
			cchanger = m_lyt.FindObject( "color" ) as GmObjSprite;
			
			//カードのレアリティのエフェクトフォントとプレート.
			for(var ii = 0 ; ii < 21 ; ii++)
			{
				font[ii] = m_lyt.FindObject( "text"+(ii) ) as GmObjSprite;
			}
			for(var ii = 0 ; ii < 5 ; ii++)
			{
				star[ii] = 	m_lyt.FindObject( "star"+(ii+1) ) as GmObjSprite;
			}
			other = m_lyt.FindObject( "plate1" ) as GmObjSprite;
		}
		/// <summary>
		/// フラッシュの位置などの初期化
		/// </summary>
		private void RarityFlashInit()
		{
			m_frame = 0;
			m_phase = 1;
			m_isAnimEnd = false;
			isFirst = false;
			// Rarity 1 to 4 place that many stars. 5 and any other value use the five-star layout.
			// Only text sprites 15 to 18 are moved, and for rarity 1 and 2 none are.
			switch(m_rarity)
			{
			case 1:
				star[0].posX = 380;
				break;
			case 2:
				star[0].posX = 320;
				star[1].posX = 425;
				break;
			case 3:
				star[0].posX = 320;
				star[1].posX = 400;
				star[2].posX = 480;
				font[16].posX = 200;
				font[17].posX = 278;
				font[18].posX = 345;
				break;
			case 4:
				star[0].posX = 285;
				star[1].posX = 350;
				star[2].posX = 420;
				star[3].posX = 490;
				font[15].posX = 128;
				font[16].posX = 200;
				font[17].posX = 278;
				font[18].posX = 345;
				break;
			case 5:
			default:
				star[0].posX = 265;
				star[1].posX = 323;
				star[2].posX = 380;
				star[3].posX = 436;
				star[4].posX = 495;
				font[15].posX = 200;
				font[16].posX = 278;
				font[17].posX = 345;
				font[18].posX = 418;
				break;
			}
			
		}
		//差し色の取得
		private void ColorChenge()
		{
			// The color sprite's current tint is the source copied onto all text, star and plate
			// sprites on every RarityAnimPlay call.
			float r = cchanger.colorR;
			float g = cchanger.colorG;
			float b = cchanger.colorB;
			//color shift
			for(var ii = 0 ; ii < 21 ; ii++)
			{
				font[ii].colorR = r;
				font[ii].colorG = g;
				font[ii].colorB = b;
			}
			for(var ii = 0 ; ii < 5 ; ii++)
			{
				star[ii].colorR = r;
				star[ii].colorG = g;
				star[ii].colorB = b;
				other.colorR = r;
				other.colorG = g;
				other.colorB = b;
			}
		}
		private void BGMInit()
		{
			switch(m_rarity)
			{
			case 1:
			case 2:
			default:
				JingleName = "Normal";
				BGMName = "NormalBGM";
				break;
			case 3:
				JingleName = "Rare";
				BGMName = "RareBGM";
				break;
			case 4:
				JingleName = "SRare";
				BGMName = "RareBGM";
				break;
			case 5:
				JingleName = "SSRare";
				BGMName = "RareBGM";
				break;
			}
		}
		/// <summary>
		/// BGMを止めるやつ
		/// </summary>
		public void Stop()
		{
			// Cuts the open flash and rarity animations and starts the close flash directly,
			// outside the phase sequence in RarityAnimPlay.
			m_lyt.stopAnim( "openFlash" );
			m_lyt.stopAnim( "Rarity"+m_rarity );
			m_lyt.playAnimPlayer( "closeFlash" );
			RarityBGM.Stop();
		}
		/// <summary>
		/// flashのオブジェクトの解放
		/// </summary>
		public void Relese()
		{
			for(var ii = 0 ; ii < 21 ; ii++)
			{
				m_lyt.ReleaseObject(font[ii]);
			}
			for(var ii = 0 ; ii < 5 ; ii++)
			{
				m_lyt.ReleaseObject(star[ii]);
				m_lyt.ReleaseObject(other);
			}
		}
		/// <summary>
		/// BGMが再生しているかを判定
		/// </summary>
		/// <returns><c>true</c>, if BG m_ is play was ised, <c>false</c> otherwise.</returns>
		public bool RarityBGM_isPlay()
		{
			// A missing sound object is reported as still playing.
			if(RarityBGM == null){ return true; }
			return RarityBGM.isPlay;
		}
		/// <summary>
		/// BGMを止める
		/// </summary>
		public void RarityBGM_Stop()
		{
			if(RarityBGM == null){ return ; }
			RarityBGM.Stop();
		}
		/// <summary>
		/// BGMを再生する
		/// </summary>
		public void RarityBGM_play()
		{
			if(RarityBGM == null){ return ; }
			RarityBGM.Play(true);
		}
		//ここまで、オブジェクト処理系
		
		/// <summary>
		/// アップデート
		/// </summary>
		public void RarityAnimPlay()
		{
			// Example for rarity 3: phase 1 starts Colors3 and openFlash. When openFlash ends,
			// OnAnimEnd sets m_isAnimEnd, and the next call moves to phase 2, which starts
			// Rarity3.
			switch(m_phase)
			{
			case 1:
				if(!isFirst){
					m_lyt.playAnimPlayer("Colors"+m_rarity);
					m_lyt.playAnimPlayer( "openFlash", OnAnimEnd );
					Debug.Log("Rarity anim Start !!!");
				}
				
				isFirst = true;
				if(m_isAnimEnd)
				{
					m_phase++;
					isFirst = false;
					m_isAnimEnd = false;
				}
				
				break;
			case 2:
				if(!isFirst){
					m_lyt.playAnimPlayer("Rarity"+m_rarity,OnAnimEnd);
				}
				
				isFirst = true;
				if(m_isAnimEnd)
				{
					// OnAnimEnd zeroed m_frame, so this counts frames after the rarity animation
					// ends. With a deltaframe of 1 the hold lasts 120 calls.
					m_frame += GmDefine.deltaframe;
					if(m_frame >= 120.0f)
					{
						m_phase++;
						isFirst = false;
						m_isAnimEnd = false;
					}
				}
				break;
			case 3:
				if(!isFirst){
					m_lyt.playAnimPlayer("closeFlash", OnAnimEnd );
				}
				
				isFirst = true;
				if(m_isAnimEnd)
				{
					// Phase 0 matches no case, so later calls only recolor until RarityFlashInit
					// sets m_phase back to 1.
					m_phase = 0;
					isFirst = false;
					m_isAnimEnd = false;
				}
				break;
			}
			ColorChenge();//差し色を変えたりしたい時用
		}
		
		/// <summary>
		/// コールバック
		/// </summary>
		/// <param name="animName">anim名.</param>
		public void OnAnimEnd( string animName )
		{
			// Any animation's end sets the flag, since animName is not checked. Zeroing m_frame
			// starts the phase 2 hold from zero.
			m_isAnimEnd = true;
			m_frame = 0.0f;
		}
		
	}
}
