namespace User
{
	/// <summary>
	/// Per-frame hook for developer commands, called from Main.OnUpdate.
	/// </summary>
	public class DebugCommand
	{
		private static DebugCommand instance = null;

		private DebugCommand()
		{
		}

		public static DebugCommand Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new DebugCommand();
				}
				return instance;
			}
		}

		/// <summary>
		/// Does nothing: no command is bound, and debug keys read through the global Debug shim
		/// never fire (its GetKeyDown always returns false).
		/// </summary>
		public void OnUpdate()
		{
		}
	}
}
