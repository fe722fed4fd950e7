/*
 * Builds a GmSQLiteDatabase description from an XML document by hooking the loader's per-element
 * callback. A DATABASE element creates the database object with its memory flag and file path.
 * TABLE elements start a table, and STRING, INT, FLOAT and DATETIME elements each append one
 * column's type, name, optional mapping name, default and option bits to shared per-table lists.
 * Once base.ReadElement returns for a TABLE, those lists are passed to a TableDefine that is added
 * to the database, and the lists are cleared for the next table. Load sets up and tears down this
 * state around base.Load and returns the database that was built.
 */
using System;
using System.Xml;
using System.Collections;

#pragma warning disable 1591

namespace WelteNix
{
	/// <summary>
	/// The column lists below are parallel: each column element adds one entry to the type, name,
	/// option and default lists, in document order.
	/// </summary>
	public class GmXMLDatabase : GmXMLLoader
	{
		//################################################################################
		// Member Variables.
		//================================================================================
		// Protected
		//================================================================================
		protected bool				mIsDatabase;
		/// <summary>
		/// Database being built for the current Load call; each DATABASE element replaces it, so
		/// only the last one is returned.
		/// </summary>
		protected GmSQLiteDatabase	mCurrentDatabase;
		protected string			mCurrentTableName;
		/// <summary>
		/// Null when the TABLE element's mappingName is empty, otherwise that name; reset to
		/// string.Empty once its table is stored.
		/// </summary>
		protected	string			mCurrentTableMappingName;
		protected	string			mCurrentTableDisableFlagName;
		protected	bool			mCurrentTableIsTemporary;
		protected ArrayList			mCurrentTableTypeArray;
		protected ArrayList			mCurrentTableColmunNameArray;
		protected ArrayList			mCurrentTableOptionArray;
		protected ArrayList			mCurrentTableDefaultArray;
		/// <summary>
		/// Gets an entry only for columns with a non-empty mappingName, so its count can be smaller
		/// than the column count and its indexes need not match column indexes.
		/// </summary>
		protected ArrayList			mCurrentTableColmunNameMappingArray;
		//********************************************************************************


		//################################################################################
		// Constructor.
		//********************************************************************************
		public GmXMLDatabase ()
		{
		}
		//********************************************************************************


		//################################################################################
		// Member Function.
		//********************************************************************************
		public override System.Object Load (string str, System.Object callbackObject, int groupID)
		{
			// Reset per call so state from an earlier Load does not reach this document.
			mIsDatabase = false;
			mCurrentDatabase = null;
			mCurrentTableIsTemporary = false;

			// The lists exist only for the duration of base.Load; ReadElement and the Analy
			// methods rely on them being non-null, so they must run from inside Load.
			mCurrentTableTypeArray = new ArrayList ();
			mCurrentTableColmunNameArray = new ArrayList ();
			mCurrentTableColmunNameMappingArray = new ArrayList ();
			mCurrentTableDefaultArray = new ArrayList ();
			mCurrentTableOptionArray = new ArrayList ();

			base.Load (str, callbackObject, groupID);

			mCurrentTableTypeArray.Clear (); 	mCurrentTableTypeArray = null;
			mCurrentTableColmunNameArray.Clear ();	mCurrentTableColmunNameArray = null;
			mCurrentTableColmunNameMappingArray.Clear ();	mCurrentTableColmunNameMappingArray = null;
			mCurrentTableDefaultArray.Clear ();	mCurrentTableDefaultArray = null;
			mCurrentTableOptionArray.Clear ();	mCurrentTableOptionArray = null;

			// Null when the document had no DATABASE element.
			GmSQLiteDatabase result = mCurrentDatabase;
			mCurrentDatabase = null;

			return(result);
		}

		//********************************************************************************
		override protected void ReadElement (XmlElement element)
		{
			//--------------------------------
			//	DATABASE要素
			//--------------------------------
			bool databaseFlag = false;

			//--------------------------------
			//	TABLE要素
			//--------------------------------
			bool tableFlag = false;

			// The two flags are local, so each call only ends the table or database it opened
			// itself.
			string elementName;

			//--------------------------------
			//	取得.
			//--------------------------------
			elementName = element.Name;

			//--------------------------------
			//	DATABASE要素.
			//--------------------------------
			if (elementName.Equals ("DATABASE")) {
				//--------------------------------
				//	DATABASE要素.
				//--------------------------------
				mIsDatabase = databaseFlag = true;

				//--------------------------------
				//	解析.
				//--------------------------------
				AnalyDatabase (element);
			}

			// Elements outside a DATABASE element return here without calling base.ReadElement.
			if (!mIsDatabase) {
				return;
			}

			// The DATABASE element itself is never treated as a table or column; element names not
			// matched below are still passed to base.ReadElement.
			if (!databaseFlag) {
				//--------------------------------
				//	TABLE要素.
				//--------------------------------
				if (elementName.Equals ("TABLE")) {
					//--------------------------------
					//	TABLE要素.
					//--------------------------------
					tableFlag = true;

					//--------------------------------
					//	解析.
					//--------------------------------
					AnalyTable (element);
				} else {
					//--------------------------------
					//	解析.
					//--------------------------------
					if (elementName.Equals ("STRING")) {
						//--------------------------------
						//	解析.
						//--------------------------------
						AnalyValue (element, GmSQLiteDatabase.DATA_TYPE.STRING);
					} else if (elementName.Equals ("INT")) {
						//--------------------------------
						//	解析.
						//--------------------------------
						AnalyValue (element, GmSQLiteDatabase.DATA_TYPE.INT);
					} else if (elementName.Equals ("FLOAT")) {
						//--------------------------------
						//	解析.
						//--------------------------------
						AnalyValue (element, GmSQLiteDatabase.DATA_TYPE.FLOAT);
					} else if (elementName.Equals ("DATETIME")) {
						//--------------------------------
						//	解析.
						//--------------------------------
						AnalyValue (element, GmSQLiteDatabase.DATA_TYPE.DATETIME);
					}
				}
			}

			// The table is assembled only after this returns, so its columns must already be in
			// the lists by then.
			base.ReadElement (element);

			if (tableFlag) {
				GmSQLiteDatabase.TableDefine tableDefine;

				string  tableName				= mCurrentTableName;
				string	tableMappingName		= mCurrentTableMappingName;
				string	tableDisableFlagName	= mCurrentTableDisableFlagName;

				// The table name is not reset afterwards and is overwritten by the next TABLE
				// element.
				tableDefine = new GmSQLiteDatabase.TableDefine (tableName, tableMappingName, tableDisableFlagName, mCurrentTableTypeArray, mCurrentTableColmunNameArray, mCurrentTableColmunNameMappingArray, mCurrentTableDefaultArray, mCurrentTableOptionArray, mCurrentTableIsTemporary);

				//--------------------------------
				//	ArrayListをクリアする.
				//--------------------------------
				mCurrentTableTypeArray.Clear ();
				mCurrentTableColmunNameArray.Clear ();
				mCurrentTableColmunNameMappingArray.Clear ();
				mCurrentTableDefaultArray.Clear ();
				mCurrentTableOptionArray.Clear ();

				// Not null here: tableFlag is only set while mIsDatabase is true, which follows
				// creation of the database in AnalyDatabase.
				mCurrentDatabase.tableDefine.Add (tableDefine);

				// Reset to string.Empty rather than null, unlike the null AnalyTable stores for an
				// empty mappingName.
				mCurrentTableMappingName = string.Empty;
				mCurrentTableDisableFlagName = string.Empty;
				mCurrentTableIsTemporary = false;

				tableFlag = false;
			}

			if (databaseFlag) {
				// Clearing mIsDatabase after the DATABASE element's base.ReadElement returns makes
				// later TABLE and column elements be ignored.
				mIsDatabase = databaseFlag = false;
			}
		}

		private void	AnalyDatabase (XmlElement element)
		{
			string src;
			string memory;

			//--------------------------------
			//	ファイルパス.
			//--------------------------------
			src = element.GetAttribute ("src");

			//--------------------------------
			//	メモリーデータベース?
			//--------------------------------
			memory = element.GetAttribute ("memory");
			{
				// Starts as false before being passed to StringAnalyze; if StringAnalyze returns
				// anything other than a bool, the as-cast gives null and .Value throws.
				bool? booleanCheck = false;
				booleanCheck = StringAnalyze (memory, ANALY_TYPE.BOOL, booleanCheck) as bool?;
				mCurrentDatabase = new GmSQLiteDatabase (booleanCheck.Value);
			}

			// The database object is created before its file path is set.
			src = StringAnalyze (src, ANALY_TYPE.STRING, src) as string;

			mCurrentDatabase.filePath = src;
		}

		/// <summary>
		/// Records the table-level attributes that ReadElement later passes to TableDefine.
		/// </summary>
		private void	AnalyTable (XmlElement element)
		{
			string	name;
			string	mappingName;
			string	temporary;
			string	disableFlagName;

			//--------------------------------
			//	名前.
			//--------------------------------
			name = element.GetAttribute ("name");
			name = StringAnalyze (name, ANALY_TYPE.STRING, name) as string;
			mCurrentTableName = name;

			//--------------------------------
			//	マッピング名.
			//--------------------------------
			mappingName = element.GetAttribute ("mappingName");
			mappingName = StringAnalyze (mappingName, ANALY_TYPE.STRING, mappingName) as string;
			if(string.IsNullOrEmpty(mappingName)) {
				mCurrentTableMappingName = null;
			} else {
				mCurrentTableMappingName = mappingName;
			}

			//--------------------------------
			//	無効化ビット名.
			//--------------------------------
			disableFlagName = element.GetAttribute ("disableFlagName");
			disableFlagName = StringAnalyze (disableFlagName, ANALY_TYPE.STRING, disableFlagName) as string;
			mCurrentTableDisableFlagName = disableFlagName;

			//--------------------------------
			//	一時テーブル?
			//--------------------------------
			temporary = element.GetAttribute ("temporary");
			{
				// Starts as false before being passed to StringAnalyze.
				bool? booleanCheck = false;
				booleanCheck = StringAnalyze (temporary, ANALY_TYPE.BOOL, booleanCheck) as bool?;
				mCurrentTableIsTemporary = booleanCheck.Value;
			}
		}

		/// <summary>
		/// Appends one column to the current table; the type, name, option and default lists always
		/// grow together.
		/// </summary>
		private void	AnalyValue (XmlElement element, GmSQLiteDatabase.DATA_TYPE type)
		{
			string	name;
			string	notNull;
			string	primaryKey;
			string	defaultStr;

			//--------------------------------
			//	名前.
			//--------------------------------
			name = element.GetAttribute ("name");
			notNull = element.GetAttribute ("not_null");
			primaryKey = element.GetAttribute ("primary");
			defaultStr = element.GetAttribute ("default");


			//--------------------------------
			//	型.
			//--------------------------------
			mCurrentTableTypeArray.Add (type);

			//--------------------------------
			//	名前.
			//--------------------------------
			name = StringAnalyze (name, ANALY_TYPE.STRING, name) as string;
			mCurrentTableColmunNameArray.Add (name);

			//--------------------------------
			//	マッピング名.
			//--------------------------------
			{
				string mappingName;
				mappingName = element.GetAttribute ("mappingName");
				mappingName = StringAnalyze (mappingName, ANALY_TYPE.STRING, mappingName) as string;
				// An empty or missing mapping name adds nothing, which is why this list can fall
				// out of step with the others.
				if(!string.IsNullOrEmpty(mappingName)) {
					mCurrentTableColmunNameMappingArray.Add (mappingName);
				}
			}

			//--------------------------------
			//	初期値.
			//--------------------------------
			bool? notNullFlag = true;
			bool? primaryFlag = false;
			Int32? optionFlag = 0;

			notNullFlag = StringAnalyze (notNull, ANALY_TYPE.BOOL, notNullFlag) as bool?;
			primaryFlag = StringAnalyze (primaryKey, ANALY_TYPE.BOOL, primaryFlag) as bool?;
			defaultStr = StringAnalyze (defaultStr, ANALY_TYPE.STRING, defaultStr) as string;

			// Bit 1 marks not null, unless GmMain.debugFlag_DatabaseNotNullDisable is set; bit 2
			// marks primary key. Example: not null and primary with the debug flag off gives 1 | 2
			// = 3; with the debug flag on it gives 2.
			if (notNullFlag.Value) {
				if (!GmMain.debugFlag_DatabaseNotNullDisable) {
					optionFlag |= 1;
				}
			}
			if (primaryFlag.Value) {
				optionFlag |= 2;
			}

			// Boxed Int32 values are stored, matched by index to the column names.
			mCurrentTableOptionArray.Add (optionFlag);
			mCurrentTableDefaultArray.Add (defaultStr);
		}
		//********************************************************************************

	}
}

#pragma warning restore
