/*
 * Moves a point along a spiral toward a target. Init stores the target and start positions, a
 * starting radius 100 units short of their distance, the start angle, and a per-frame radius
 * shrink. Each Update places the point on the circle of the current radius around the target, then
 * turns the angle by mRotation degrees and shrinks the radius, both scaled by deltaframe and
 * frameSpeed. Call PreInit first to set the defaults; Rotation can then override the turn rate.
 */
using UnityEngine;
using System;
using WelteNix;

namespace Common.Utility
{
	/// <summary>
	/// 引き寄せられるアニメーション.
	/// </summary>
	public class CircleMotion 
	{
		//倍速再生フレーム
		public float frameSpeed{get;set;}

		//ターゲット座標.
		private float m_toX;
		private float m_toY;
		
		//自座標.
		private float m_posX;
		private float m_posY;
		// 座標を返す.
		public double posX{get{return m_posX;}}
		public double posY{get{return m_posY;}}

		private double mDistance;		// 距離.
		private double mDistanceRate;	// 次の位置までの距離.
		private double mDegree;			// 角度.
		private int mEndFrame;			// 終了フレーム数.
		private double mRotation;		// 回転数.
		public double Rotation{ set{ mRotation = value; } }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CircleMotion()
		{
		}
		
		//-------------------------------------------------
		// 初期化.
		//-------------------------------------------------
		public void PreInit()
		{
			mDistance		= 0;
			mDistanceRate	= 0;
			mDegree			= 0;
			mRotation		= 10;
			frameSpeed		= 1;//スピードの初期値
		}
		/// <summary>
		/// 初期化用.
		/// </summary>
		public void Init(ref GmObjSprite mCardDataOwn, ref GmObjSprite mMaterialCard, int frame)
		{
			mEndFrame	= frame;
			
			m_toX	= mCardDataOwn.posX;
			m_toY	= mCardDataOwn.posY;
			
			m_posX	= mMaterialCard.posX;
			m_posY	= mMaterialCard.posY;
			
			Vector2 v1 = new Vector2((float)m_toX, (float)m_toY);
			Vector2 v2 = new Vector2((float)m_posX, (float)m_posY);
			mDistance		= Vector2.Distance(v1, v2);
			// Example: a start point 300 units from the target gives a radius of 200, and with
			// frame 20 a shrink of 10 per frame.
			mDistance		-= 100;		// クリックできない範囲分マイナスしておく.
			mDistanceRate	= mDistance/(double)frame;
			
			// The angle of the start point as seen from the target, converted to degrees, so the
			// spiral begins in that direction.
			mDegree	 = Math.Atan2( m_posY - m_toY, m_posX - m_toX ) / (Math.PI / 180.0);

		}

		/// <summary>
		/// アップデート用.
		/// </summary>
		/// <param name="frame">Frame.</param>
		public void Update(int frame)
		{
			// Once the frame count reaches mEndFrame, the point snaps onto the target.
			if(frame >= mEndFrame)
			{
				m_posX = m_toX;
				m_posY = m_toY;
				return;
			}

			// 角度と距離から移動位置を求める.
			float sin = (float)(mDistance * Math.Cos(Math.PI/180 * mDegree));
			float cos = (float)(mDistance * Math.Sin(Math.PI/180 * mDegree));
			m_posX = m_toX + sin;
			m_posY = m_toY + cos;

			mDegree		+= mRotation * ( GmDefine.deltaframe * frameSpeed );
			mDistance	-= mDistanceRate * ( GmDefine.deltaframe * frameSpeed );

		}
		
	}
}
