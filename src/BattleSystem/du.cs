namespace BattleSystem
{
	/// <summary>
	/// A (column, row) pair of the puzzle field, e.g. the initial block list of BattleMapObjTask.
	/// </summary>
	public class du<T1, T2>
	{
		public du(T1 column, T2 row)
		{
			this.column	= column;
			this.row	= row;
		}

		public T1 column { get; private set; }
		public T2 row { get; private set; }
	}
}
