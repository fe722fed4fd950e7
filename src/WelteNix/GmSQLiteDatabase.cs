/*
 * Wraps a SQLite plugin connection with a registry of table layouts, and builds SQL text for
 * creating, dropping, counting, inserting, updating, selecting and deleting rows. Callers fill
 * tableDefine with TableDefine entries and call Init. They then address tables by logical name or
 * list index, and each operation turns logical column names into mapping names before running its
 * SQL through Command, which opens the connection, runs a single step or a reader callback, and
 * closes again. Open and Close are reference counted through mOpenCount, so nested calls share one
 * connection and one transaction, which is committed when the count drops to zero. Written values
 * pass through GmDefine.EncryptObject and read values through GmDefine.DecryptObject. Select rows
 * are mapped onto objects by reflection, using mCurrentSelectTableDefine, which is set just before
 * each select runs.
 */
using UnityEngine;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace WelteNix
{

	/*
 * 汎用型SQLite用のクラス
 * SQLiteプラグインを使用して任意のコマンドを実行するためのクラス
 * プラグインをラップするためのクラスであり、プラグインのC#版クラスとしては使用しない
 */
public class GmSQLiteDatabase
	{	
		/// <summary>
		/// Column types; columnTypeArray holds boxed values of this enum, and CreateTable turns
		/// each one into a SQL type keyword.
		/// </summary>
		public enum DATA_TYPE {
			STRING,
			INT,
			FLOAT,
			DATETIME,
		};

		// テーブルに定義してある要素の名前と型のクラス
		public class TableDefine{
			/// <summary>
			/// Logical table name, matched by GetTableDefine(string); SQL text uses mappingName
			/// instead.
			/// </summary>
			public string 					name;
			/// <summary>
			/// Name written into SQL; when none is given, the constructor sets it to name.
			/// </summary>
			public string					mappingName;
			public string					disableFlagName;	// このフラグがONの場合はデータ無しと見なす
			/// <summary>
			/// Position in columnNameArray of the column whose name equals disableFlagName; it
			/// stays 0 if no column matches, and select helpers index columnMappingNameArray with
			/// it.
			/// </summary>
			public int						disableFlagNo;
			public bool						temporary;			// temporaryTabele
			/// <summary>
			/// The column arrays are parallel and indexed by column position, so entry i of the
			/// type, default, option and mapping arrays all describe column i of columnNameArray.
			/// </summary>
			public ArrayList				columnTypeArray;	// Type
			public ArrayList				columnNameArray;	// string
			public ArrayList				columnMappingNameArray;	// string
			public ArrayList				columnDefaultArray;	// string
			public ArrayList				columnOptionArray;	// int
			
			// コンストラクタ
			public TableDefine(string _name, string _mappingname, string _disableFlagName, ArrayList typeArray, ArrayList nameArray, ArrayList mappingNameArray, ArrayList defaultArray, ArrayList optionArray, bool _temporary){
				// Each list is copied into a new ArrayList, so later Add or Remove calls on the
				// caller's lists do not change this definition.
				name = _name;
				mappingName = _mappingname;
				disableFlagName = _disableFlagName;
				temporary = _temporary;
				columnTypeArray = new ArrayList ();
				columnNameArray = new ArrayList ();
				columnMappingNameArray = new ArrayList ();
				columnDefaultArray = new ArrayList ();
				columnOptionArray = new ArrayList ();
				
				int i;
				for(i = 0;i < typeArray.Count;i++){
					columnTypeArray.Add(typeArray[i]);
				}
				for(i = 0;i < nameArray.Count;i++){
					columnNameArray.Add(nameArray[i]);
					// With duplicate names the last match wins; a null disableFlagName matches
					// nothing and leaves disableFlagNo at 0.
					if(nameArray[i].Equals(disableFlagName)){
						disableFlagNo = i;
					}
				}
				
				for(i = 0;i < defaultArray.Count;i++){
					columnDefaultArray.Add(defaultArray[i]);
				}
				// The warning is raised because, with no table mapping name, the next branch uses
				// the plain column names and ignores the supplied column mapping names.
				if(string.IsNullOrEmpty(mappingName) == true && mappingNameArray.Count > 0){
					LogWarning("データベーステーブル名["+name+"]にマッピング名がありません");
				}
				// Without a mapping name, both the table and its columns appear in SQL under their
				// own names.
				if(string.IsNullOrEmpty(mappingName) == true){
					mappingName = name;
					for(i = 0;i < nameArray.Count;i++){
						columnMappingNameArray.Add(columnNameArray[i]);
					}
				}
				else{
					if(mappingNameArray.Count == 0){
						for(i = 0;i < nameArray.Count;i++){
							// Generated names append the column index to the table mapping name,
							// e.g. mapping name "T" with three columns gives "T0", "T1", "T2".
							columnMappingNameArray.Add(mappingName+i.ToString());
						}
					}
					else{
						// Given mapping names are copied as they are; lookups index them by column
						// position, so there must be at least one per column name.
						for(i = 0;i < mappingNameArray.Count;i++){
							columnMappingNameArray.Add((string)mappingNameArray[i]);
						}
					}
				}
				for(i = 0;i < optionArray.Count;i++){
					columnOptionArray.Add(optionArray[i]);
				}
			}
			
			/// <summary>
			/// Linear search by logical column name; returns null when not found, while
			/// GetTableMappingColumunName returns string.Empty.
			/// </summary>
			public string GetMappingName(string columName){
				int i;
				int length = columnNameArray.Count;
				for(i = 0;i < length;i++){
					if(((string)columnNameArray[i]).Equals(columName) == true){
						return (string)columnMappingNameArray[i];
					}
				}
				return null;
			}
			
			/// <summary>
			/// Returns 0 (no flags) for an unknown column, so such a column counts as neither NOT
			/// NULL nor primary key; the cast needs option entries to be boxed ints.
			/// </summary>
			public int GetOption(string columName){
				int i;
				int length = columnNameArray.Count;
				for(i = 0;i < length;i++){
					if(((string)columnNameArray[i]).Equals(columName) == true){
						return (int)columnOptionArray[i];
					}
				}
				return 0;
			}
		}
		
		
		/// <summary>
		/// Bit flags combined in columnOptionArray entries, e.g. 3 means NOT NULL plus primary key.
		/// </summary>
		public const int COLUMN_FLAG_NOT_NULL    = 1;	// NOT NULL制約
		public const int COLUMN_FLAG_PRIMARY_KEY = 2;

		protected ArrayList mArg = new ArrayList();
		
		
		/// <summary>
		/// Set by SelectDirect and SelectMinMaxDirect right before their queries, so
		/// SelectResultReaderOne knows which column mapping to apply; it holds only the most recent
		/// select's table.
		/// </summary>
		protected TableDefine mCurrentSelectTableDefine = null;
		
		// +++++++++++ Log表示事前確認用関数 ++++++++++
		public static void Log(System.Object message)
		{
		}
		/// <summary>
		/// The three log helpers have empty bodies, so their calls produce no output; the
		/// Debug.LogWarning calls in Commit and Rollback are separate and do log.
		/// </summary>
		public static void LogWarning(System.Object message)
		{
		}
		public static void LogError(System.Object message)
		{
		}

		// UnityのView画面ログでテーブルデータを吐き出すときに使う
		public string TableDataLog()
		{
			// Builds one "name:count" line per registered table; each CountTable call opens and
			// closes the connection on its own.
			string ret = string.Empty;

			int counti = tableDefine.Count;
			for(int count=0;count < counti;count++)
			{
				TableDefine tmpDefine = tableDefine[count] as TableDefine;
				ret += tmpDefine.name;

				int tableCount = CountTable (tmpDefine.name);
				ret = ret + ":" + tableCount + "\n";
			}
			
			return ret;
		}
		
		bool mIsOpen;
		/// <summary>
		/// Nesting depth of Open calls; only the Close that brings it back to zero commits and
		/// closes.
		/// </summary>
		int mOpenCount;
		// +++++++++++ SQLite swapper  ++++++++++
		public string filePath { get; set; }				// データベースファイルの名前
		/// <summary>
		/// Set by Open from Application.persistentDataPath and filePath.
		/// </summary>
		public string fileFullPath { get; set; }			// データベースファイルの名前(フルパス)
		/// <summary>
		/// Must be filled with TableDefine entries before Init; lookups skip entries that are not
		/// TableDefine.
		/// </summary>
		public ArrayList tableDefine { get; set; }			// データベース構造	

		/// <summary>
		/// Set by the outermost Open; decides whether the final Close commits (or, when forced,
		/// rolls back).
		/// </summary>
		private bool mIsTrans;
		private SQLiteDB mDB;
		/// <summary>
		/// When true, the connection is kept after the last Close, because closing an in-memory
		/// SQLite database discards its contents.
		/// </summary>
		private bool mIsMemory;

		// Updateでエラーがあったかのフラグ
		private bool mIsUpdateError;
		/// <summary>
		/// Reset at the start of every Command and set when a step fails, a reader returns nothing,
		/// or an exception is caught.
		/// </summary>
		private bool mIsCommandError;

		public GmSQLiteDatabase(bool isMemory){
			tableDefine = new ArrayList();
			mIsMemory = isMemory;
		}

		/// <summary>
		/// Matches the logical name, not the mapping name; the first match wins and null is
		/// returned when absent, which makes CreateTable, DropTable, Insert and Update return
		/// without doing anything.
		/// </summary>
		public TableDefine GetTableDefine(string name){
			int i;
			int length = tableDefine.Count;
			for(i = 0;i < length;i++){
				TableDefine tmp = tableDefine[i] as TableDefine;
				if(tmp != null && tmp.name.Equals(name)){
					return tmp;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Plain list indexing: an out-of-range index throws ArgumentOutOfRangeException, and a
		/// non-TableDefine entry gives null.
		/// </summary>
		public TableDefine GetTableDefine(int no){
			return tableDefine[no] as TableDefine;
		}
		
		/// <summary>
		/// Same search as GetTableDefine(string), but matched against mappingName.
		/// </summary>
		public TableDefine GetTableDefineFromMappingName(string mappingName){
			int i;
			int length = tableDefine.Count;
			for(i = 0;i < length;i++){
				TableDefine tmp = tableDefine[i] as TableDefine;
				if(tmp != null && tmp.mappingName.Equals(mappingName)){
					return tmp;
				}
			}
			return null;
		}
		
		/// <summary>
		/// "*" passes through unchanged so select-all column lists keep working; an unknown name
		/// gives string.Empty, which callers treat as "skip this column".
		/// </summary>
		public string GetTableMappingColumunName(TableDefine tableDefOne,string name){
			if(name.Equals("*") == true){
				return name;
			}
			int i;
			int length = tableDefOne.columnNameArray.Count;
			for(i = 0;i < length;i++){
				string tmp = tableDefOne.columnNameArray[i] as string;
				if(tmp != null && tmp.Equals(name)){
					return tableDefOne.columnMappingNameArray[i] as string;
				}
			}
			return string.Empty;
		}

		// columnnoアレイからcolumnnameアレイへ変換
		public string[] ColmunNoArrayToColumnNameArray(TableDefine tableDefine,int[] columnnoArray){
			if(columnnoArray.Length == 0 || tableDefine == null){
				return null;
			}
			int i;
			int length = columnnoArray.Length;
			string[] columnNameArray = new string[length];
			for(i = 0;i < length;i++){
				int tmp = columnnoArray[i];
				if(tmp < 0){
					columnNameArray[i] = "*";
				}
				else{
					columnNameArray[i] = tableDefine.columnNameArray[tmp] as string;
				}
			}
			return columnNameArray;
		}
		// columnnoアレイからcolumnname(マッピングアレイ)アレイへ変換
		public string[] ColmunNoArrayToColumnMappingNameArray(TableDefine tableDefine,int[] columnnoArray){
			if(columnnoArray.Length == 0 || tableDefine == null){
				return null;
			}
			int i;
			int length = columnnoArray.Length;
			string[] columnNameArray = new string[length];
			for(i = 0;i < length;i++){
				int tmp = columnnoArray[i];
				if(tmp < 0){
					columnNameArray[i] = "*";
				}
				else{
					columnNameArray[i] = tableDefine.columnMappingNameArray[tmp] as string;
				}
			}
			return columnNameArray;
		}
		
		/// <summary>
		/// If the connection is already open, this only deepens the nesting count; for an in-memory
		/// database reopened at depth 0 (kept open by CloseBase), it also starts a new transaction
		/// if isTrans asks for one. Nested calls ignore isTrans.
		/// </summary>
		public void Open(bool isTrans)
		{
			if(mIsOpen == true){
				if(mOpenCount == 0 && mIsMemory == true){
					mIsTrans = isTrans;
					if(mIsTrans == true){
						BeginTransaction();
					}
				}
				mOpenCount ++;
				return;
			}
			
			string filepath = string.Empty;
			// filePath must be set before the first Open, since the full path is built from it
			// here.
			filepath += Application.persistentDataPath + "/" + filePath;
			fileFullPath = filepath;

			try{
				mDB = new SQLiteDB();
				if(mDB == null){
					Log("Database Alloc Error");
					return;
				}
				if(mIsMemory == true){
					mDB.OpenInMemory();
				}
				else{
					mDB.Open(fileFullPath);
				}
			}
			catch (Exception ex){
				LogError ("OpenDatabase : Exception : " + ex.Message);
				return;
			}
			// mIsOpen and the count are set only after a successful open; after a caught exception
			// both stay as they were, so the matching Close does nothing.
			mIsTrans = isTrans;
			mIsOpen = true;
			mOpenCount ++;
			// BeginTransaction runs after mIsOpen is set, and its Command call skips Open and
			// Close, so it uses this connection without changing the count.
			if(mIsTrans == true){
				BeginTransaction();
			}
		}
		
		/// <summary>
		/// With force false, this decrements the count and finishes only at zero, committing if a
		/// transaction was begun. Example: Open, Open, Close leaves the count at 1 and returns; a
		/// second Close reaches 0, commits and closes. With force true, the count is zeroed at once
		/// and the transaction is rolled back.
		/// </summary>
		public void CloseBase(bool force){
			if(mIsOpen == true){
				mOpenCount --;
				if(force == false){
					if(mOpenCount > 0){
						return;
					}
				}
				else{
					mOpenCount = 0;
				}
				if(mIsTrans == true)
				{
					if(force == true){
						Rollback();
					}
					else{
						Commit();
					}
				}
				// In-memory databases return here with mDB and mIsOpen kept, so the next Open
				// reuses the same data.
				if(mIsMemory == true){
					return;
				}
				try{
					if(mDB != null){
						mDB.Close();
						mDB = null;
					}
					else{
						// The exception thrown here goes to the catch just below, which logs it
						// and returns with mIsOpen still true.
						throw new Exception("Database not ready!");
					}
				}
				catch (Exception e){
					LogError ("SQLiteAsync : Exception : " + e.Message);
					return;
				}
				mIsOpen = false;
			}
		}
		
		public void Close(){
			CloseBase(false);
		}
		
		public void CloseForce(){
			CloseBase(true);
		}

		public void SetEncoding()
		{
		}

		// トランザクションを開始
		protected void BeginTransaction()
		{
			// Command is called with isOpen false because a nested Open and Close would change the
			// count, and at depth 0 that would commit again from inside CloseBase.
			string tmp = "BEGIN TRANSACTION;";
			
			Command(tmp,false,null,null,false);
		}

		// トランザクションをコミット
		protected void Commit()
		{
			string tmp = "COMMIT;";
			Command(tmp,false,null,null,false);
			Debug.LogWarning("COMMIT!!");
		}

		// トランザクションをロールバック
		protected void Rollback()
		{
			string tmp = "ROLLBACK;";
			Command(tmp,false,null,null,false);
			Debug.LogWarning("ROLLBACK!!");
		}

		private ArrayList Command(string sqlStr,bool isTrans,Func<Type,SQLiteQuery,ArrayList> readerfunc, Type writeObjType)
		{
			// Every public operation runs through this overload, so it opens and closes around
			// each statement; wrapping several operations in an outer Open and Close puts them in
			// one transaction.
			return Command(sqlStr,isTrans,readerfunc,writeObjType,true);
		}

		private ArrayList Command(string sqlStr,bool isTrans,Func<Type,SQLiteQuery,ArrayList> readerfunc, Type writeObjType,bool isOpen)
		{
			// When the debug flag is set, the call returns null before opening anything or
			// resetting the error flags.
			if(GmMain.debugFlag_DatabaseDisable == true){
				return null;
			}
			ArrayList		ret = null;

			MyDebug.UNUSED_VARIABLE(mIsCommandError);
			mIsCommandError = false;
			mIsUpdateError = false;

			try{
				if (isOpen == true)
				{
					// isTrans only has an effect when this Open is the outermost one.
					Open(isTrans);				
				}
				if(readerfunc == null)
				{
					// 更新する時に使う
					SQLiteQuery mQuery = new SQLiteQuery (mDB, sqlStr);
					if(mQuery == null){
						mIsCommandError = true;
					}
					else{
						if(mQuery.Step() == false){
							mIsCommandError = true;
						}
						mQuery.Release ();
					}
				}
				else
				{
					// 対象を取得する時に使う
					SQLiteQuery mQuery = new SQLiteQuery (mDB, sqlStr);
					ret = readerfunc(writeObjType,mQuery);
					// An empty result is also flagged as an error, but the empty list is still
					// returned, so select callers get an empty array rather than null.
					if(ret == null || ret.Count == 0){
						mIsCommandError = true;
					}
					mQuery.Release ();
				}
			}
			catch (Exception e){
				LogWarning(sqlStr);
				LogWarning (e.ToString());
				// After an exception, ret is null unless the reader had already returned; select
				// callers pass that null on.
				mIsCommandError = true;
			}
			finally{
				// Close runs even after an exception, so every Open made here is balanced.
				if(isOpen == true){
					Close ();
				}
			}
			
			return ret;
		}
		
		// 最初に必ず呼び出してください
		public void Init(){
			// A single Open(true) around the loop means each CreateTable only nests inside it, and
			// all CREATE statements commit together at the final Close.
			int i = 0;
			int length = tableDefine.Count;
			Open(true);
			for(i = 0;i < length;i++){
				TableDefine tmp = tableDefine[i] as TableDefine;
				if( tmp != null){
					CreateTable(tmp.name,tmp.columnNameArray,tmp.columnTypeArray,tmp.columnOptionArray);
				}
			}
			Close();
		}
		
		/// <summary>
		/// The type and option arrays come from the arguments, while defaults are read from
		/// tdef.columnDefaultArray at the same index, so all of them must line up by column.
		/// Example: id (INT, option 3) and name (STRING) give "CREATE TABLE IF NOT EXISTS T ('id'
		/// integer NOT NULL ,'name' text ,PRIMARY KEY ('id'));".
		/// </summary>
		public void CreateTable(string tabelename,ArrayList columnNameArray,ArrayList columnTypeArray,ArrayList columnOptionFlagArray)
		{
			TableDefine tdef = GetTableDefine(tabelename);
			if(tdef == null){
				return;
			}
			// Both the table name and the column names are swapped for their mapping names before
			// the SQL is built.
			tabelename = tdef.mappingName;
			
			string sqlStr = "CREATE TABLE IF NOT EXISTS " + tabelename + " (";
			int i;
			int length = columnNameArray.Count;
			string primaryKeyStr = string.Empty;	// プライマリーキーがあれば追加していく
			for(i = 0;i < length;i++){
				string columnname = columnNameArray[i] as string;
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				columnname = GetTableMappingColumunName(tdef,columnname);
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				sqlStr += "'"+columnname + "' ";
				// An entry that is not a boxed DATA_TYPE becomes null, and the column is then
				// written without a type keyword.
				Nullable<DATA_TYPE> type = columnTypeArray[i] as Nullable<DATA_TYPE>;
				if (type != null) {
					switch (type) {
					case DATA_TYPE.STRING:
						sqlStr += "text ";
						break;
					case DATA_TYPE.INT:
						sqlStr += "integer ";
						break;
					case DATA_TYPE.FLOAT:
						sqlStr += "float ";
						break;
					case DATA_TYPE.DATETIME:
						sqlStr += "datatime ";
						break;
					};
				}
				// The default is inserted verbatim with no quoting added, so text defaults must
				// carry their own quotes.
				string defaultData = tdef.columnDefaultArray[i] as string;
				if(string.IsNullOrEmpty(defaultData) == false){
					sqlStr += "DEFAULT " + defaultData + " ";
				}

				// オプション処理
				Nullable<int> columnOption = columnOptionFlagArray[i] as Nullable<int>;
				if((columnOption & COLUMN_FLAG_NOT_NULL) != 0){
					sqlStr += "NOT NULL ";
				}
				if((columnOption & COLUMN_FLAG_PRIMARY_KEY) != 0){
					// Several primary-key columns are joined into one composite key, e.g. "PRIMARY
					// KEY ('a','b')".
					if(string.IsNullOrEmpty(primaryKeyStr) == false){
						primaryKeyStr += ",";
					}
					primaryKeyStr += "'"+columnname + "'";
				}

				if(i < length -1){
					sqlStr += ",";
				}
			}
			if(string.IsNullOrEmpty(primaryKeyStr) == false){
				sqlStr += ",PRIMARY KEY ("+primaryKeyStr+")";
			}
			sqlStr += ");";

			// 通常の処理をする時はisTrans(トランザクション)をtrueにしてください
			Command (sqlStr, true, null, null);
		}
		
		public void CreateTable(TableDefine tableDefine){
			// Uses the definition's own arrays, so column types, options and defaults all come
			// from the same TableDefine.
			CreateTable (tableDefine.name, tableDefine.columnNameArray, tableDefine.columnTypeArray, tableDefine.columnOptionArray);
		}
		
		protected ArrayList TableInfoResultReader(Type type, SQLiteQuery reader)
		{
			ArrayList array = new ArrayList();
			return array;
		}
		
		public void DropTableAll()
		{
			int i;
			for(i = 0;i < tableDefine.Count;i++){
				TableDefine data = GetTableDefine(i);
				if(data != null){
					Open (true);
					DropTable(data.name);
					Close ();
				}
			}
		}
		
		public void DropTable(string tabelename){
			LogWarning(filePath+":"+tabelename+":DropTable");
			// Takes the logical name; an unknown name logs and returns without any SQL.
			TableDefine tdef = GetTableDefine(tabelename);
			if(tdef == null){
				return;
			}
			tabelename = tdef.mappingName;
			
			string sqlStr = "DROP TABLE IF EXISTS " + tabelename + ";";
			
			LogWarning("DropTable="+sqlStr);
			
			// 通常の処理をする時はisTrans(トランザクション)をtrueにしてください
			Command (sqlStr,false,null,null);
		}
		
		// テーブルの内容数を表示
		public int CountTable(string tabelename){
			// Counts only rows whose disable column equals the converted value of 0, when the
			// table has a disable column. The reader is given no type, so it returns the first
			// column of each row, and the count is the first of those.
			TableDefine tdef = GetTableDefine(tabelename);
			if(tdef == null){
				return 0;
			}
			tabelename = tdef.mappingName;
			string sqlStr = "SELECT COUNT(*) FROM '"+tabelename+"'";
			
			if(string.IsNullOrEmpty(tdef.disableFlagName) == false){
				string disableMapName = GetTableMappingColumunName (tdef, tdef.disableFlagName);
				sqlStr += " WHERE " + disableMapName + " = '" + GmDefine.EncryptObject(0) + "'";
			}
			sqlStr = sqlStr + ";";
			ArrayList ret = Command (sqlStr,false,SelectResultReader,null);
			if(ret != null && ret.Count > 0){
				int retno = 0;
				string org = ret[0].ToString();
				if(string.IsNullOrEmpty(sqlStr) == true){
					Nullable<long> data = ret[0] as Nullable<long>;
					retno = (int)data.Value;
				}
				else{
					// The count is parsed from the value's string form; if parsing fails, TryParse
					// leaves 0.
					int.TryParse(org,out retno);
				}
				return retno;
			}
			return 0;
		}
		
		// テーブルの内容数を表示
		public int CountTable(int tabelno){
			TableDefine tdef = GetTableDefine(tabelno);
			return CountTable(tdef.name);
		}
		
		public void Insert(string tabelename,string[] columnNameArray,object[] dataArray){
			Insert (tabelename, columnNameArray, dataArray,false);
		}
		public void Insert(int tabeleno,int[] columnNoArray,object[] dataArray){
			TableDefine tdef = GetTableDefine(tabeleno);
			// Column numbers become logical names rather than mapping names, because Insert maps
			// them itself.
			Insert (tdef.name, ColmunNoArrayToColumnNameArray (tdef,columnNoArray), dataArray,false);
		}
		/// <summary>
		/// isOrReplace true turns on the primary-key lookup below before the insert.
		/// </summary>
		public void InsertOrReplace(string tabelename,string[] columnNameArray,object[] dataArray){
			Insert (tabelename, columnNameArray, dataArray,true);
		}
		public void InsertOrReplace(string tabelename,string[] columnNameArray,object[] dataArray,bool isReplace){
			Insert (tabelename, columnNameArray, dataArray,isReplace);
		}
		public void InsertOrReplace(int tabeleno,int[] columnNoArray,object[] dataArray){
			TableDefine tdef = GetTableDefine(tabeleno);
			Insert (tdef.name, ColmunNoArrayToColumnNameArray (tdef,columnNoArray), dataArray,true);
		}
		// 挿入
		protected void Insert(string tabelename,string[] columnNameArray,object[] dataArray,bool isOrReplace){
			// With isOrReplace, this first collects the primary-key columns among the given ones
			// and checks for an existing row with those key values; if one is found it calls
			// Update. Otherwise it builds an INSERT (OR REPLACE) statement.
			TableDefine tdef = GetTableDefine(tabelename);
			if(tdef == null){
				return;
			}
			
			int length = columnNameArray.Length;
			
			if(isOrReplace){
				// 主キーとなるカラムの抜き出し(今は１つのみ対応)
				bool isPrimaryKeyWhere = false;	// 主キー検索データがあったかのフラグ
				bool isPrimaryKeyDataExit = false;	// 主キーデータ有無
				
				List<string>		primaryMappingColumunName = new List<string>();	// 主キーのマッピングカラム名
				List<object>		primaryData = new List<object>();				// 主キーのデータ
				
				int i;
				for(i = 0;i < length;i++){
					string columnname = columnNameArray[i];
					if(string.IsNullOrEmpty(columnname) == true){
						continue;
					}
					
					// GetOption takes the logical column name, which is why the mapping is applied
					// only afterwards.
					int opton = tdef.GetOption(columnname);
					if((opton & COLUMN_FLAG_PRIMARY_KEY) == 0){
						continue;
					}
					string columnnametmp = GetTableMappingColumunName(tdef,columnname);
					primaryMappingColumunName.Add(columnnametmp);
					primaryData.Add(dataArray[i]);
					isPrimaryKeyWhere = true;
				}
				// 主キーでチェックする
				if(isPrimaryKeyWhere == true && primaryMappingColumunName.Count > 0){
					// Only the first mapped column is selected, which is enough to test whether a
					// matching row exists.
					string[] tmp = new string[1]{tdef.columnMappingNameArray[0] as string};
					Log("tmp.Length ="+ tmp.Length);
					// The lookup includes the disable-column condition, so a row whose disable
					// column is not '0' is not found here; the code then falls through to INSERT
					// OR REPLACE, which replaces that row if the key conflicts.
					object[] selectRecord = SelectWhereDirect(tdef, tmp, primaryMappingColumunName.ToArray(),primaryData.ToArray(), WHERE_TYPE.AND);
					if(selectRecord != null && selectRecord.Length > 0){
						isPrimaryKeyDataExit = true;
					}
				}
				// 同じ主キーがあった場合はUpdateにする
				if(isPrimaryKeyWhere == true && isPrimaryKeyDataExit == true){
					// Update is given the logical table name and the same arrays; it repeats the
					// key lookup itself.
					Update(tabelename,columnNameArray,dataArray);
					if(mIsUpdateError == false){
						return;
					}
				}
			}

			
			tabelename = tdef.mappingName;
			
			// Without isOrReplace this is a plain INSERT; the names are wrapped in single quotes,
			// e.g. "INSERT OR REPLACE INTO 'T' ('id','name') VALUES(...)".
			string sqlStr = "INSERT "+(isOrReplace?"OR REPLACE":string.Empty)+" INTO '" + tabelename + "' (";
			int i2;
			for(i2 = 0;i2 < length;i2++){
				string columnname = columnNameArray[i2];
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				columnname = GetTableMappingColumunName(tdef,columnname);
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				sqlStr += "'"+columnname + "'";
				if(i2 < length -1){
					sqlStr += ",";
				}
			}
			sqlStr += ") ";
			sqlStr += "VALUES(";
			for(i2 = 0;i2 < length;i2++){
				object tmp = null;
				// dataArray[i2] pairs with columnNameArray[i2]; the converted value's string form
				// has each single quote doubled, so a'b is written as 'a''b'.
				tmp = GmDefine.EncryptObject(dataArray[i2]);
				string tmps = tmp.ToString();
				tmps = tmps.Replace("'", "''");
				sqlStr += "'"+tmps + "'";
				if(i2 < length -1){
					sqlStr += ",";
				}
			}
			sqlStr += ")";

			// 通常の処理をする時はisTrans(トランザクション)をtrueにしてください
			Command (sqlStr,true,null,null);
		}

		/// <summary>
		/// SET gets every non-key column, and WHERE gets every primary-key column joined with AND,
		/// e.g. "UPDATE T SET 'name' = '...' WHERE id = '...';", using the same value conversion
		/// and quoting as Insert.
		/// </summary>
		protected void Update(string tabelename,string[] columnNameArray,object[] dataArray)
		{
			TableDefine tdef = GetTableDefine(tabelename);
			if(tdef == null){
				return;
			}
			tabelename = tdef.mappingName;
			
			string sqlStr = "UPDATE " + tabelename + " SET ";
			int i;
			int length = columnNameArray.Length;
			bool isNext = false;
			for(i = 0;i < length;i++){
				string columnname = columnNameArray[i];
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				int option = tdef.GetOption(columnname);
				if((option & COLUMN_FLAG_PRIMARY_KEY) != 0){
					continue;
				}
				columnname = GetTableMappingColumunName(tdef,columnname);
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				object tmp = null;
				tmp = GmDefine.EncryptObject(dataArray[i]);
				// When the conversion yields null, that column is left out of SET, so its stored
				// value stays unchanged.
				if(tmp == null){
					continue;
				}
				 
				if(isNext == false){
					isNext = true;
				}
				else{
					sqlStr += ",";
				}
				
				sqlStr += "'"+columnname + "'" + " = ";
				
				string tmps = tmp.ToString();
				tmps = tmps.Replace("'", "''");
				
				sqlStr += "'" + tmps + "'";
			}
			sqlStr += " WHERE ";
			
			// 主キーで条件を決める
			bool isFirst = false;
			for(i = 0;i < length;i++){
				string columnname = columnNameArray[i];
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				int option = tdef.GetOption(columnname);
				if((option & COLUMN_FLAG_PRIMARY_KEY) == 0){
					continue;
				}
				columnname = GetTableMappingColumunName(tdef,columnname);
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				if(isFirst == true){
					sqlStr += " AND ";
				}
				else{
					isFirst = true;
				}
				object tmp = null;
				tmp = GmDefine.EncryptObject(dataArray[i]);
				sqlStr += columnname + " = '" + tmp.ToString().Replace("'", "''") + "'";
			}
			
			sqlStr += ";";
			
			Log(sqlStr);

			// 通常の処理をする時はisTrans(トランザクション)をtrueにしてください
			Command (sqlStr,true,null,null);
		}
		
		/// <summary>
		/// Column names are inserted without quotes so "*" works, and addstr follows FROM, e.g.
		/// {"a","b"} with "LIMIT 10 OFFSET 0" gives "SELECT a,b FROM 'T' LIMIT 10 OFFSET 0;".
		/// </summary>
		protected string GetSelectBase(TableDefine tableDefine,string[] columnMappingNameArray,string addstr){
			if(tableDefine == null){
				return null;
			}
			string tabelename = tableDefine.mappingName;
			
			string sqlStr = "SELECT ";
			int i;
			int length = columnMappingNameArray.Length;
			for(i = 0;i < length;i++){
				string columnname = columnMappingNameArray[i];
				if(string.IsNullOrEmpty(columnname) == true){
					continue;
				}
				sqlStr += columnname;
				if(i < length -1){
					sqlStr += ",";
				}
			}
			sqlStr += " FROM '"+tabelename+"' "+addstr+";";
			
			return sqlStr;
		}
		
		protected T[] SelectDirect<T>(TableDefine tableDefine,string[] columnMappingNameArray,string addstr){
			// An instance of T is created only to get its runtime type, so T needs a public
			// parameterless constructor; the reader builds one such object per row.
			T tmp = Activator.CreateInstance<T>();
			string sqlStr = GetSelectBase(tableDefine,columnMappingNameArray,addstr);
			
			mCurrentSelectTableDefine = tableDefine;
			ArrayList ret = Command (sqlStr,false,SelectResultReader,tmp.GetType());
			
			if(ret == null){
				return null;
			}
			// ToArray(Type) makes an array whose element type is T, so the cast to T[] holds.
			return (T[])ret.ToArray(tmp.GetType());
		}
		
		/// <summary>
		/// With no type, each row gives only its first column's value, so callers normally ask for
		/// a single column.
		/// </summary>
		protected object[] SelectDirect(TableDefine tableDefine,string[] columnMappingNameArray,string addstr){
			string sqlStr = GetSelectBase(tableDefine,columnMappingNameArray,addstr);
			
			mCurrentSelectTableDefine = tableDefine;
			ArrayList ret = Command (sqlStr,false,SelectResultReader,null);
			
			if(ret == null){
				return null;
			}
			return ret.ToArray();
		}
		
		/// <summary>
		/// Example: limit 10, offset 20 and a disable column mapped to "T3" give "WHERE T3 = '0'
		/// LIMIT 10 OFFSET 20"; tableDefine must not be null.
		/// </summary>
		protected string GetSelectLineAddStr(TableDefine tableDefine,int limit,int offset){
			string addstr = string.Empty;
			// disableフラグがあったらプラスする
			if(string.IsNullOrEmpty(tableDefine.disableFlagName) == false){
				string disableMapName = tableDefine.columnMappingNameArray[tableDefine.disableFlagNo] as string;
				addstr += "WHERE " + disableMapName + " = '0' ";
			}
			addstr += "LIMIT "+ limit.ToString()+" OFFSET "+ offset.ToString();
			return addstr;
		}
		
		/// <summary>
		/// The table is given by logical name, but the columns must already be mapping names.
		/// </summary>
		public T[] SelectLine<T>(string tableName,string[] columnMappingNameArray,int limit,int offset){
			TableDefine tableDefine = GetTableDefine(tableName);
			string addstr = GetSelectLineAddStr(tableDefine,limit,offset);
			return SelectDirect<T>(tableDefine,columnMappingNameArray,addstr);
		}
		
		public T[] SelectLineDirect<T>(TableDefine tableDefine,string[] columnMappingNameArray,int limit,int offset){
			string addstr = GetSelectLineAddStr(tableDefine,limit,offset);
			return SelectDirect<T>(tableDefine,columnMappingNameArray,addstr);
		}

		public T[] SelectLine<T>(int tableno,int[] columnnoArray,int limit,int offset){
			TableDefine tableDefine = GetTableDefine(tableno);
			// Column numbers are turned into mapping names here, because SelectDirect uses them
			// straight in SQL.
			return SelectLineDirect<T>(tableDefine,ColmunNoArrayToColumnMappingNameArray(tableDefine, columnnoArray),limit,offset);
		}
		
		public object[] SelectLine(string tableName,string[] columnMappingNameArray,int limit,int offset){
			TableDefine tableDefine = GetTableDefine(tableName);
			string addstr = GetSelectLineAddStr(tableDefine,limit,offset);
			return SelectDirect(tableDefine,columnMappingNameArray,addstr);
		}
		
		public object[] SelectLineDirect(TableDefine tableDefine,string[] columnMappingNameArray,int limit,int offset){
			string addstr = GetSelectLineAddStr(tableDefine,limit,offset);
			return SelectDirect(tableDefine,columnMappingNameArray,addstr);
		}
		
		public object[] SelectLine(int tableno,int[] columnnoArray,int limit,int offset){
			TableDefine tableDefine = GetTableDefine(tableno);
			return SelectLineDirect(tableDefine,ColmunNoArrayToColumnMappingNameArray(tableDefine, columnnoArray),limit,offset);
			
		}
		
		// 特定の範囲内の値を取得する
		public T[] SelectBetween<T>(int tableno,int[] columnnoArray,int columnno,object startno,object endno){
			// The bounds go into the SQL through ToString, without quotes and without
			// GmDefine.EncryptObject. Example: column 2 mapped to "T2" with bounds 5 and 9 gives
			// "( T2 BETWEEN  5 AND 9)", preceded by the disable condition when the table has one.
			TableDefine tableDefine = GetTableDefine(tableno);
			string addstr = string.Empty;
			if(string.IsNullOrEmpty(tableDefine.disableFlagName) == false){
				string disableMapName = tableDefine.columnMappingNameArray[tableDefine.disableFlagNo] as string;
				addstr += "WHERE (" + disableMapName + " = '0') and ";
			}
			addstr += "( " +  tableDefine.columnMappingNameArray[columnno] + " BETWEEN  " + startno.ToString() + " AND " + endno.ToString() + ")";
			return SelectDirect<T>(tableDefine,ColmunNoArrayToColumnMappingNameArray(tableDefine, columnnoArray),addstr);
		}
		
		
		/// <summary>
		/// Produces e.g. "SELECT MAX(T2) FROM 'T' " with a trailing space, so a WHERE clause can be
		/// appended directly; returns null for an empty column name.
		/// </summary>
		protected string GetSelectMinMaxBase(TableDefine tableDefine,string columnMappingName,bool isMax){
			if(tableDefine == null){
				return null;
			}
			string tabelename = tableDefine.mappingName;
			string sqlStr = "SELECT ";
			
			string max_columnMappingname = columnMappingName;
			if(string.IsNullOrEmpty(max_columnMappingname) == true){
				return null;
			}
			sqlStr += (isMax == true)?"MAX":"MIN";
			sqlStr += "(" + max_columnMappingname + ")";
			sqlStr += " FROM '"+tabelename+"' ";
			
			return sqlStr;
		}
		
		/// <summary>
		/// Runs two queries: first the aggregate, then a fetch of the full rows whose column equals
		/// that value. Ties return several rows, and the result is null if either query fails or
		/// the aggregate gives nothing.
		/// </summary>
		protected T[] SelectMinMaxDirect<T>(TableDefine tableDefine,string columnMappingName, bool isMax, string[] where_columnMappingName, object[] where_data, WHERE_TYPE andor,string equal){
			T tmp = Activator.CreateInstance<T>();
			
			string sqlStr = GetSelectMinMaxBase(tableDefine,columnMappingName,isMax);
			// WHERE区間を生成する
			if(where_columnMappingName != null && where_columnMappingName.Length > 0){
				// The WHERE text built here already includes the disable condition, so the else
				// branch adds it only when there are no other conditions.
				sqlStr += GetSelectWhereAddStr(tableDefine,where_columnMappingName,where_data,andor,equal,true);
			}
			// disableフラグがあったらプラスする
			else if(string.IsNullOrEmpty(tableDefine.disableFlagName) == false){
				string disableMapName = tableDefine.columnMappingNameArray[tableDefine.disableFlagNo] as string;
				sqlStr += " WHERE (" + disableMapName + " = '0') ";
			}
			
			sqlStr = sqlStr + ";";
			
			mCurrentSelectTableDefine = tableDefine;
			Log(sqlStr);
			// No type is passed, so the aggregate comes back as the first column value after
			// GmDefine.DecryptObject.
			ArrayList retMax = Command (sqlStr,false,SelectResultReader,null);
			
			// 抜き出したMAXの値でもう一度検索
			if(retMax == null || retMax.ToArray().Length <= 0){
				return null;
			}
			
			sqlStr = "SELECT *";
			sqlStr += " FROM '"+tableDefine.mappingName+"' ";
			// The second query matches on the column value alone; the value's ToString is inserted
			// without quotes.
			sqlStr += " WHERE " + columnMappingName + " = " + retMax[0].ToString() + ";";
			
			retMax.Clear ();
			retMax = Command(sqlStr,false,SelectResultReader,tmp.GetType());
			
			if(retMax == null){
				return null;
			}
			return (T[])retMax.ToArray(tmp.GetType());
		}
		
		public T[] SelectMax<T>(int tableno,int columnno,int[] where_columnnoArray,object[] where_data,WHERE_TYPE andor,string equal){
			TableDefine tableDefine = GetTableDefine(tableno);
			// A null where_columnnoArray means no extra conditions; equal is the comparison
			// operator for every condition, and null means "=".
			return SelectMinMaxDirect<T>(tableDefine,tableDefine.columnMappingNameArray[columnno] as string,true,where_columnnoArray == null ? null : ColmunNoArrayToColumnMappingNameArray (tableDefine, where_columnnoArray), where_data,andor,equal);
		}

		public T[] SelectMax<T>(int tableno,int columnno){
			// No conditions are given, so only the disable condition applies, if the table has
			// one.
			return SelectMax<T> (tableno, columnno, null, null, WHERE_TYPE.AND, null);
		}

		public T[] SelectMin<T>(int tableno,int columnno,int[] where_columnnoArray,object[] where_data,WHERE_TYPE andor,string equal){
		
			TableDefine tableDefine = GetTableDefine(tableno);
			return SelectMinMaxDirect<T>(tableDefine,tableDefine.columnMappingNameArray[columnno] as string,false,where_columnnoArray == null ? null :  ColmunNoArrayToColumnMappingNameArray (tableDefine, where_columnnoArray), where_data,andor,equal);
		}
		
		public T[] SelectMin<T>(int tableno,int columnno){
			return SelectMin<T> (tableno, columnno, null, null, WHERE_TYPE.AND, null);
		}

		/// <summary>
		/// Chooses the word that joins the conditions in GetSelectWhereAddStr.
		/// </summary>
		public enum WHERE_TYPE{
			AND,
			OR,
		};
		
		/// <summary>
		/// Example: disable column T3 and conditions {T0,T1} with AND and a null equal give "WHERE
		/// T3 = '0' AND T0 = '...' AND T1 = '...'". Each value passes through
		/// GmDefine.EncryptObject and is quoted, and where_data must be at least as long as the
		/// column list.
		/// </summary>
		protected string GetSelectWhereAddStr(TableDefine tableDefine,string[] where_columnMappingName, object[] where_data, WHERE_TYPE andor,string equal,bool isDisableFlag){
			string sqlStr = "WHERE ";
			
			string andorstr = string.Empty;
			if(andor == WHERE_TYPE.AND){
				andorstr = "AND";
			}
			else if(andor == WHERE_TYPE.OR){
				andorstr = "OR";
			}
			
			// 無効フラグがあれば先に入れておく
			if(isDisableFlag == true){
				if(string.IsNullOrEmpty(tableDefine.disableFlagName) == false){
					string disableMapName = tableDefine.columnMappingNameArray[tableDefine.disableFlagNo] as string;
					// "AND " is added only when there are further conditions to follow.
					sqlStr += disableMapName + " = '0' "+(where_columnMappingName.Length > 0 ? "AND "  : string.Empty);
				}
			}
			
			for(int i = 0;i<where_columnMappingName.Length;i++){
				string tmp = where_columnMappingName[i];
				if(string.IsNullOrEmpty(tmp) == true){
					continue;
				}
				object mappingdate = GmDefine.EncryptObject(where_data[i]);
				string mdatestr = mappingdate.ToString().Replace("'", "''");
				
				string equaltmp = equal;
				if(string.IsNullOrEmpty(equal) == true){
					equaltmp = "=";
				}
				
				sqlStr += tmp + " " + equaltmp + " '"+ mdatestr +"'";
				if(i < where_columnMappingName.Length-1){
					sqlStr += " " + andorstr + " ";
				}
			}
			return sqlStr;
		}

		public T[] SelectWhereDirect<T>(TableDefine tableDefine,string[] columnMappingNameArray,string[] where_columnMappingName, object[] where_data,WHERE_TYPE andor){
			// The disable condition is included, so rows marked disabled are never returned.
			string sqlStr = GetSelectWhereAddStr(tableDefine,where_columnMappingName,where_data,andor,null,true);
			
			return SelectDirect<T>(tableDefine,columnMappingNameArray,sqlStr);
		}

		public T[] SelectWhere<T>(int tableno,int[] columnnoArray,int[] where_columnnoArray, object[] where_data,WHERE_TYPE andor){
			TableDefine tableDefine = GetTableDefine(tableno);
			// Both the selected columns and the condition columns are turned from numbers into
			// mapping names.
			return SelectWhereDirect<T>(tableDefine,ColmunNoArrayToColumnMappingNameArray (tableDefine,columnnoArray),ColmunNoArrayToColumnMappingNameArray (tableDefine, where_columnnoArray),where_data,andor);
		}

		public object[] SelectWhereDirect(TableDefine tableDefine,string[] columnMappingNameArray,string[] where_columnMappingName, object[] where_data,WHERE_TYPE andor){
			string sqlStr = GetSelectWhereAddStr(tableDefine,where_columnMappingName,where_data,andor,null,true);
			
			return SelectDirect(tableDefine,columnMappingNameArray,sqlStr);
		}

		public object[] SelectWhere(int tableno,int[] columnnoArray,int[] where_columnnoArray, object[] where_data,WHERE_TYPE andor){
			TableDefine tableDefine = GetTableDefine(tableno);
			return SelectWhereDirect(tableDefine,ColmunNoArrayToColumnMappingNameArray (tableDefine,columnnoArray),ColmunNoArrayToColumnMappingNameArray (tableDefine, where_columnnoArray),where_data,andor);
		}
		/// <summary>
		/// Passes false for the disable flag, so rows match on the given conditions whatever their
		/// disable column holds.
		/// </summary>
		protected void DeleteDirect(TableDefine tableDefine,string[] where_columnMappingName, object[] where_data,WHERE_TYPE andor){
			if(tableDefine == null){
				return;
			}
			string tabelename = tableDefine.mappingName;
			
			string sqlStr = "DELETE FROM " + tabelename + " ";
			// WHERE区間を生成する
			sqlStr +=  GetSelectWhereAddStr(tableDefine,where_columnMappingName,where_data,andor,null,false);
			
			sqlStr = sqlStr + ";";
			
			LogWarning("Delete="+sqlStr);

			// 通常の処理をする時はisTrans(トランザクション)をtrueにしてください
			Command (sqlStr,false,null,null);
		}

		public void Delete(int tableno,int[] where_columnnoArray, object[] where_data,WHERE_TYPE andor){
			TableDefine tableDefine = GetTableDefine(tableno);
			// Condition column numbers are turned into mapping names; a null tableDefine makes
			// DeleteDirect return without running anything.
			DeleteDirect(tableDefine,ColmunNoArrayToColumnMappingNameArray (tableDefine, where_columnnoArray),where_data,andor);
		}
		
		/// <summary>
		/// With a type, each row becomes a new instance filled in by SelectResultReaderOne. Without
		/// one, only the first column is read, as a string for text columns and with GetInteger for
		/// any other type, then passed through GmDefine.DecryptObject.
		/// </summary>
		protected ArrayList SelectResultReader(Type type, SQLiteQuery reader)
		{
			ArrayList array = new ArrayList();
			while ( reader.Step()) {
				if(type != null){
					object obj = Activator.CreateInstance(type);
					SelectResultReaderOne(obj,reader);
					array.Add(obj);
				}
				else{
					string[] names = reader.Names;
					string columnname = names[0];
					int fieldType = reader.GetFieldType(columnname);

					object dataobj = null;
					if(fieldType == SQLiteAPI.TYPE_TEXT)
					{
						dataobj = reader.GetString(columnname);
					}
					else{
						dataobj = reader.GetInteger(columnname);
					}
					object obj = GmDefine.DecryptObject(dataobj);
					array.Add(obj);
				}
			}
			return array;
		}
		
		/// <summary>
		/// Each public instance field is matched by its name through mCurrentSelectTableDefine to a
		/// mapping column name, e.g. a field "name" mapped to "T1" is read from column T1. Fields
		/// with no mapping are skipped.
		/// </summary>
		protected void SelectResultReaderOne(object obj, SQLiteQuery reader)
		{
			if(mCurrentSelectTableDefine == null){
				return;
			}
			Type type = obj.GetType();
			FieldInfo[] fields = type.GetFields();
			int i = 0;
			int length = fields.Length;
			for(i = 0;i < length;i++){
				if (fields [i].IsPublic && !fields [i].IsStatic) {
					// Errors are caught per field, so a missing column or a type mismatch in
					// SetValue leaves only that field at its current value.
					try{
						string columnname = GetTableMappingColumunName(mCurrentSelectTableDefine,fields[i].Name);
						if(string.IsNullOrEmpty(columnname) == true){
							continue;
						}
						
						int fieldType = reader.GetFieldType (columnname);
						object dataobj = null;
						if(fieldType == SQLiteAPI.TYPE_TEXT)
						{
							dataobj = reader.GetString(columnname);
						}
						else{
							dataobj = reader.GetInteger(columnname);
						}
						
						// A null read value leaves the field unchanged.
						if(dataobj != null){
							dataobj = GmDefine.DecryptObject(dataobj);
							fields[i].SetValue(obj,dataobj);
						}
					}
					catch{
					}
				}
			}
		}
		
	}
}
