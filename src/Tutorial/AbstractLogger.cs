/*
 * Routes log text through one swappable static logger. Log forwards each message to whichever
 * subclass setInterface last installed, starting with a lazily created default that writes each
 * message as a Unity warning.
 */
namespace Tutorial
{
	public abstract class AbstractLogger
	{
		//実装するログ用インターフェース
		private static AbstractLogger gLogger = DefaultLogger.Instance;
		
		public static void setInterface(AbstractLogger logger)
		{
			// A null argument is ignored, so the previous logger stays active.
			if(logger == null)
			{
				return;
			}
			gLogger = logger;
		}
		
		public static void Log(string msg)
		{
			if(gLogger != null)
			{
				gLogger.log(msg);
			}
		}
		
		public class DefaultLogger : AbstractLogger
		{
			private static DefaultLogger instance;
			
			public static DefaultLogger Instance
			{
				get 
				{
					if(instance == null)
					{
						instance = new DefaultLogger();
					}
					
					return instance;
				}
			}
			
			private DefaultLogger()
			{
			}
			
			protected override void log(string msg)
			{
				UnityEngine.Debug.LogWarning(msg);
			}
		}
		protected AbstractLogger()
		{
		}
		
		protected abstract void log(string msg);
	}

}
