/// <summary>
/// Debug helpers shared by every namespace.
/// </summary>
public static class MyDebug
{
	/// <summary>
	/// Does nothing; passing a variable here marks it as deliberately unused.
	/// </summary>
	public static void UNUSED_VARIABLE(object variable)
	{
	}
}
