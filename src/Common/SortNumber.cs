/*
 * Holds one global sort mode that card icons read to pick their displayed number.
 */
namespace Common
{
	/// <summary>
	/// ソートの方法決め
	/// </summary>
	public class SortNumber
	{

		public SortNumber()
		{
			
		}

		public static int SortNum {
			get; set;
		}
				
	}
	
}
