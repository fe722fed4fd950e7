/*
 * Tweens a double between a start and an end value over a time window, one step per update call.
 * init stores the parameters but leaves the tween inactive; start arms it and resets its clock to
 * 0. Each update computes the value for the current clock, then advances the clock by a frame
 * delta, the real delta time or 1, depending on the calc type. The call that reaches the end time
 * sets the end value, disables the tween and returns true; isEnd reports true whenever it is
 * inactive.
 */
using UnityEngine;

namespace WelteNix
{
	public class Interpolation
	{
		public enum MOVE_TYPE{LINER, SQR, SQRT, SIN, SIN2};
	
		private bool m_enable;
		private float m_frametime;
		private float m_startTime;
		private float m_endTime;
		private double m_startValue;
		private double m_endValue;
		private double m_value;
		private MOVE_TYPE m_motType;
		private GmObjAnimDefault.CalcType m_calcType;
		public Interpolation()
		{
		}
		public double value{get{return m_value;}}
		
		public void setCalcType(GmObjAnimDefault.CalcType type)
		{
			m_calcType = type;
		}
		
		public void init(float startTime, float endTime, float startValue, float endValue, MOVE_TYPE motType, GmObjAnimDefault.CalcType type = GmObjAnimDefault.CalcType.DeltaFrame)
		{
			m_startTime = startTime;
			m_endTime = endTime;
			m_startValue = startValue;
			m_endValue = endValue;
			m_value = startValue;
			m_motType = motType;
			m_enable = false;
			m_frametime = 0;
			m_calcType = type;
		}
		
		public void start()
		{
			m_enable = true;
			m_frametime = 0;
			m_value = m_startValue;
		}
		
		public bool isEnd()
		{
			if(m_enable == false)
			{
				return true;
			}
			
			return false;
		}
		
		public virtual bool update()
		{
			if(m_enable == false)
			{
				return false;
			}
			
			double value = 0f;
			
			float range = m_endTime - m_startTime;
			
			float time = m_frametime - m_startTime;
			
			bool lastFlag = false;
			// lastFlag is set before a non-positive range is replaced by 1, so a zero-length
			// window ends on the first update with the end value.
			if(time >= range)
			{
				lastFlag = true;
			}
			
			if(range <= 0)
			{
				range = 1;
			}
			//率算出
			float rate = time / range;
			if(rate > 1)
			{
				rate = 1;
			}
			if(rate < 0)
			{
				rate = 0;
			}
			//移動タイプ別
			switch(m_motType)
			{
			case MOVE_TYPE.SQRT://ルート
				rate = (float)System.Math.Sqrt(rate);
				break;
			case MOVE_TYPE.SQR://two乗
				rate = rate * rate;
				break;
			case MOVE_TYPE.SIN://sin四分範囲
				// SIN and SIN2 use the unclamped time/range. SIN2 peaks at the midpoint, e.g. time
				// 5 of range 10 gives sin(pi/2) = 1.
				rate = (float)System.Math.Sin(Mathf.PI / 2 * (time / range));
				break;
			case MOVE_TYPE.SIN2://sin二分範囲
				rate = (float)System.Math.Sin(Mathf.PI * (time / range));
				break;
			}
			
			value = m_startValue + (m_endValue - m_startValue) * rate;
			
			if(lastFlag)
			{
				value = m_endValue;
			}
			
			m_value = value;
			// The clock advances after the value is computed, so with a start time of 0 the first
			// update gives the start value. With start time 0, end time 10 and one unit per call,
			// the end is reached on the eleventh call.
			switch(m_calcType)
			{
				case GmObjAnimDefault.CalcType.DeltaFrame:
					m_frametime += GmDefine.deltaframe;
					break;
				case GmObjAnimDefault.CalcType.DeltaTime:
					m_frametime += Time.deltaTime;
					break;
				case GmObjAnimDefault.CalcType.GameLoopFrameCount:
					m_frametime += 1;
					break;
			}
			if(lastFlag)
			{
				m_enable = false;
				return true;
			}
			
			return false;
		}
	}
}
