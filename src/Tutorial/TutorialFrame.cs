/*
 * Shows tutorial highlight frames as sprites on the engine's base layout, with a repeating alpha
 * animation. Show creates a frame with the image for the requested type, position and layer,
 * builds its sprite and keeps it in a static list. The static Update advances every listed frame's
 * alpha animation, and DeleteAll releases all sprites and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
	public class TutorialFrame
	{
		private WelteNix.GmObjSprite m_sprite;
		
		private string	m_path;
		private WelteNix.Interpolation m_alphaMotion;
		private float m_x;
		private float m_y;
		private int m_state;
		private int m_stateNext;
		private WelteNix.GmObjDraw.LAYER m_layer;
		
		//複数持てるようにエンジン側にフレームを確保するためのリスト
		private static List<TutorialFrame> gFrame = new List<TutorialFrame>();
		
		public TutorialFrame()
		{
			m_layer = WelteNix.GmObjDraw.LAYER.SYS_FRONT;
			m_sprite = null;
			m_path = null;
			m_alphaMotion = new WelteNix.Interpolation();
			m_x = 0f;
			m_y = 0f;
			// Starting at -1 with 0 queued makes the first update treat state 0 as newly entered
			// and start the animation.
			m_state = -1;
			m_stateNext = 0;
		}
		
		//フレームの位置を設定する
		protected void setPos(float x, float y)
		{
			m_x = x;
			m_y = y;
		}
		
		//フレームのメイン画像を設定する
		protected void setPath(string path)
		{
			m_path = path;
		}
		
		protected void setLayer(WelteNix.GmObjDraw.LAYER layer)
		{
			m_layer = layer;
		}
		
		//ソフトを起動している間はフレーム表示用のLytを生成する
		protected void buildLyt()
		{
			//メインの画像表示部
			m_sprite = new WelteNix.GmObjSprite(
				"TutorialFrame",
				m_path,
				null,
				0,
				m_layer,
				128,
				0,
				0,
				0,
				0,
				WelteNix.GmObjDraw.ANCHOR.TOP_LEFT,
				1,
				true,
				0,
				0,
				false,
				false
			);
			m_sprite.posX = m_x;
			m_sprite.posY = m_y;
			
			//ベースレイアウトに情報を追加する
			//これをしないと表示が更新されないぞ
			GmMain.GetBaseLayout().AddObject(m_sprite);
		}
		
		//フレーム表示を更新する
		//Update関数内にて毎回呼ぶのを推奨
		protected void update()
		{
			// State 0 starts the interpolation on entry and waits for it to end. State 1 at once
			// queues 0 again, so the animation restarts and the alpha keeps repeating the same
			// ramp.
			bool isfirst = false;
			if(m_state != m_stateNext)
			{
				m_state = m_stateNext;
				isfirst = true;
			}
			switch(m_state)
			{
			case 0:
				if(isfirst)
				{
					m_alphaMotion.init(0, 1, 1, 0, WelteNix.Interpolation.MOVE_TYPE.LINER , WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
					m_alphaMotion.start();
				}
				if(m_alphaMotion.isEnd())
				{
					m_stateNext = 1;
				}
				break;
			case 1:
				m_stateNext = 0;
				break;
			}
			// The alpha is read before the interpolation advances, so the sprite shows the value
			// from before this update's step.
			m_sprite.alpha = (float)m_alphaMotion.value;
			m_alphaMotion.update();
		}

		protected void finalize()
		{
			// A frame already finalized has no sprite, so a second call does nothing.
			if(m_sprite == null)
			{
				return;
			}
			GmMain.GetBaseLayout().ReleaseObject(m_sprite);
			m_sprite = null;
			m_path = null;
			m_alphaMotion = null;
		}
		
		//SceneEngineから呼びだすならこっちのほうが使いやすいかと
		//ソフト内メモリ上に生成したTutorialFrameインスタンスはメモリで保持されている
		//渡ってきたパラメータによって各パーツを構築した後
		//エンジン側にTutorialFrameを保持している
		//解放する場合はTutorialFrame.DeleteAllを呼ぶ
		
		public static void Show(FrameType type, float x, float y, WelteNix.GmObjDraw.LAYER layer)
		{
			TutorialFrame frame = null;
			
			// Both frame types load from this texture folder, and only the file name differs.
			string path = "Graphic/Texture/tutorial/";
			switch(type)
			{
			case FrameType.Circle:
				frame = new TutorialFrame();
				frame.setPath(path + "tutorial_peas_frame");
				break;
			case FrameType.Box:
				frame = new TutorialFrame();
				frame.setPath(path + "tutorial_card_frame");
				break;
			}
			frame.setPos(x, y);
			frame.setLayer(layer);
			frame.buildLyt();
			
			if(frame != null)
			{
				gFrame.Add(frame);
			}
		}
		
		public static void Show(FrameType type, float x, float y)
		{
			Show(type, x, y, WelteNix.GmObjDraw.LAYER.SYS_FRONT);
		}
		
		public static void DeleteAll()
		{
			foreach(TutorialFrame frame in gFrame)
			{
				frame.finalize();
			}
			// Clearing after finalizing means Update no longer touches the released frames.
			gFrame.Clear();
		}
		
		public static void Update()
		{
			foreach(TutorialFrame frame in gFrame)
			{
				frame.update();
			}
		}
	}
	
}
