/*
 * Wraps one shared System.Random that is seeded through Init, or on first use without Init, from
 * the whole seconds of Time.time.
 */
using System;

namespace WelteNix {
	using UnityEngine;
	
	public class GmRand {
		protected static System.Random mRand;
		protected static int mSeed;

		public GmRand()
		{
		}

		public static void Init( int seed )
		{
			mRand = new System.Random(seed);
			mSeed = seed;
		}

		public static int Next( int max )
		{
			if( mRand == null ){
				mSeed = (int)Time.time;
				Init(mSeed);
			}

			// The result is 0..max-1; a max of 0 throws DivideByZeroException.
			return mRand.Next() % max;
		}

		public static int Next( int min, int max )
		{
			if( mRand == null ){
				mSeed = (int)Time.time;
				Init(mSeed);
			}
			
			return mRand.Next(min, max);
		}

		public static int GetSeed()
		{
			return mSeed;
		}
	}
}
