/*
 * Stores the local clock's hour, minute and second via now_time, and second_time turns them into
 * seconds since midnight (all zero before now_time runs).
 */
using UnityEngine;
using System;
namespace User
{
	public class Heal_Timer
	{
		public Heal_Timer ()
		{
		}
		public int hour
		{
			get;
			set;
		}
		public int minute
		{
			get;
			set;
		}
		public int second
		{
			get;
			set;
		}
		public void now_time()
		{
			DateTime times = DateTime.Now;
			hour = times.Hour;
			minute = times.Minute;
			second = times.Second;
		}
		public int second_time()
		{
			// For example, 01:02:03 gives (1*60+2)*60+3 = 3723.
			return ( hour*60+minute )*60+second;
		}
	}
}
