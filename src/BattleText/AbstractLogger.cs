/*
 * Sends static Log calls to one replaceable logger. DefaultLogger, a lazily built singleton that
 * passes each message to Debug.LogWarning, is used until setInterface supplies another.
 */
using UnityEngine;

using WelteNix;

namespace BattleText
{
	// [AbstractLogger]
	// Logger
	public abstract class AbstractLogger
	{
		private static AbstractLogger gLogger = DefaultLogger.Instance;
		public static void setInterface( AbstractLogger logger )
		{
			// A null argument is ignored, so this method can never clear the current logger.
			if( logger == null ) return;
			gLogger = logger;
		}

		public static void Log( string msg )
		{
			if( gLogger != null )
			{
				gLogger.log( msg );
			}
		}
		
		protected abstract void log( string msg );	// [I/F]
		
		// Default Logger
		public class DefaultLogger : AbstractLogger
		{
			private static DefaultLogger instance;
			private DefaultLogger() { }
			public static DefaultLogger Instance
			{
				get
				{
					if( instance == null )
					{
						instance = new DefaultLogger();
					}
					return instance;
				}
			}
			
			protected override void log( string msg )
			{
				Debug.LogWarning( msg );
			}
			
		}
	}
	
}
