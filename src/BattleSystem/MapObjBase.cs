/*
 * Base for touchable board objects: it holds a board position and offers a nested MotionPlayer
 * that moves a drawable in a straight line between two points over a set time. The base
 * constructor starts the map at column 0, row 0, which subclasses may replace.
 */
using UnityEngine;

namespace BattleSystem{
////////////////////////////////////////////////////////////////
/*
 * ブロックを扱うクラス.
 */

public class MapObjBase: WelteNix.GmObjTouch
{
	// コンストラクタ.
	public MapObjBase(string prefabName) : base(prefabName)
	{
		m_map = new BattlePuzzleMap(0, 0);
	}

	// マップ情報.
	protected BattlePuzzleMap	m_map;
	public BattlePuzzleMap map {
		get {
			return m_map;
		}
	}

	/*
	 * スライド演出クラス
	 */
	public class MotionPlayer {
		// 演出用変数.
		private float m_time;
		/// <summary>
		/// Seconds elapsed since play; advanced by Time.deltaTime after each position update.
		/// </summary>
		private float m_frametime;
		private WelteNix.GmObjDraw m_thisObj;
		private float m_xstart;
		private float m_ystart;
		private float m_xend;
		private float m_yend;
		private bool m_isActive;

		public MotionPlayer()
		{
			initialize();
		}

		public bool isActive
		{
			get {
				return m_isActive;
			}
		}

		public void initialize()
		{
			m_time = 0.0f;
			m_frametime = 0.0f;
			m_thisObj = null;
			m_xstart = 0.0f;
			m_ystart = 0.0f;
			m_xend = 0.0f;
			m_yend = 0.0f;
			m_isActive = false;
		}

		/// <summary>
		/// Restarts any running motion; the object only moves on the next update call.
		/// </summary>
		public void play(WelteNix.GmObjDraw thisObj, float time,
						 float xstart, float ystart, float xend, float yend)
		{
			m_thisObj = thisObj;
			m_frametime = 0.0f;
			m_time = time;
			m_xstart = xstart;
			m_ystart = ystart;
			m_xend = xend;
			m_yend = yend;
			m_isActive = true;
		}

		public void update()
		{
			if (m_thisObj == null) {
				return;
			}
			if (m_isActive == false) {
				return;
			}

			// A zero or negative duration is treated as one second, so the division below never
			// divides by zero.
			if (m_time <= 0.0f) {
				m_time = 1.0f;
			}
			// Once elapsed time reaches the duration, the object snaps to the end point and the
			// player resets, making isActive false.
			if (m_frametime >= m_time) {
				m_thisObj.posX = m_xend;
				m_thisObj.posY = m_yend;
				initialize();
				return;
			}
			// Example: duration 0.35 and elapsed 0.175 give r = 0.5, the midpoint; the first
			// update draws exactly at the start point.
			float	r = m_frametime / m_time;
			m_thisObj.posX = m_xstart + (m_xend-m_xstart)*r;
			m_thisObj.posY = m_ystart + (m_yend-m_ystart)*r;
			m_frametime += Time.deltaTime;
		}
	};

} // end of class

////////////////////////////////////////////////////////////////
} // end of namespace
