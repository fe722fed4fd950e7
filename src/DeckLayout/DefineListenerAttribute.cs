namespace DeckLayout
{
	/// <summary>
	/// Tags a handler with the layout button it serves and the message it answers. Declarative
	/// only: nothing reads it, the layout binds handlers by method name.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class DefineListenerAttribute : System.Attribute
	{
		public string name;
		public string message;
	}
}
