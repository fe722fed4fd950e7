using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_card_evolution_materials (進化素材マスタ: the material card of each slot (1-5) of a base card).
	/// </summary>
	public class mst_card_evolution_materials_data
	{
		public int	BaseCardID;
		public int	MaterialNo;
		public int	MaterialsCardID;
	}

	/// <summary>
	/// Access to the master table mst_card_evolution_materials.
	/// </summary>
	public class mst_card_evolution_materials_table : SQLiteMst<mst_card_evolution_materials_data>
	{
		private const int	COLUMN_BASE_CARD_ID = 0;
		private const int	COLUMN_MATERIAL_NO = 1;

		private static mst_card_evolution_materials_table	mInstance = null;

		public static mst_card_evolution_materials_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_card_evolution_materials_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 1;
		}

		// 主キー検索: null when no row has the key
		public mst_card_evolution_materials_data FindFromPrimaryKey( int baseCardID, int materialNo )
		{
			mst_card_evolution_materials_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_BASE_CARD_ID, COLUMN_MATERIAL_NO }, new object[]{ baseCardID, materialNo }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
