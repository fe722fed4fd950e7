/*
 * Parses XML text into whatever a subclass builds and resolves attribute-style strings into typed
 * values. LoadFile either reads a TextAsset from Resources synchronously, reusing a one-entry
 * static text cache, or starts a coroutine that waits for an asset bundle and reads the text from
 * it. Both paths hand the text to Load, which stores the callback object and group id in fields
 * and then walks the element tree through the overridable ReadElement. Subclasses call
 * StringAnalyze while reading; it uses those fields to resolve "#" database references, "@"
 * reflected members and plain literals. Callers of the asynchronous path poll isLoad and isError
 * and then read returnObject.
 */
using UnityEngine;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace WelteNix
{
	public class GmXMLLoader
	{
		/// <summary>
		/// Static count of loads in flight, shared by all instances: raised when a load starts and
		/// lowered when it ends, so it is zero when nothing is pending.
		/// </summary>
		public static int loadFileCount = 0;
		/// <summary>
		/// Static failure flags shared by all loaders; errorMessage is only filled from a download
		/// error, while the other failure paths set just the flags.
		/// </summary>
		public static bool error = false;
		public static string errorMessage = string.Empty;
		protected object gParamObject = null;
		protected int gGroupID = 0;
		
		/// <summary>
		/// Per-instance status for the asynchronous path: isLoad and returnObject are set once the
		/// coroutine finishes, isError on any of its failures.
		/// </summary>
		public bool isLoad = false;
		public bool isError = false;
		public object returnObject = null;
		/// <summary>
		/// One-entry static cache of the last text loaded synchronously, keyed by url and filename;
		/// the asset bundle path neither reads nor updates it.
		/// </summary>
		public static string cacheURL = null;
		public static string cacheFileName = null;
		public static string cacheString = null;
		
		/// <summary>
		/// Returns the parsed result at once when url is null or empty; otherwise it starts a
		/// coroutine and returns null, and the result later appears in returnObject.
		/// </summary>
		public object LoadFile( string filename, string url, object callbackObject, int groupID )
		{
			if( string.IsNullOrEmpty( url ) )
			{
				bool loadCacheFlag = false;
				// A cache hit needs the same filename and, when a cached url exists, the same url
				// too. Example: LoadFile("a") twice reuses the stored text the second time, and
				// LoadFile("b") then replaces the entry.
				if( cacheURL != null )
				{
					if( cacheURL.Equals( url ) && cacheFileName != null && cacheFileName.Equals( filename ) )
					{
						loadCacheFlag = true;
					}
				}
				else
				{
					if( cacheFileName != null && cacheFileName.Equals( filename ) )
					{
						loadCacheFlag = true;
					}
				}
				
				string str = null;
				// A hit whose cached text is null still falls through to Resources.Load.
				if( !loadCacheFlag || cacheString == null )
				{
					TextAsset obj = null;
					obj = Resources.Load(filename) as TextAsset;
					if(obj == null)
					{
						Debug.Log("ファイル["+filename+"]が見つかりませんでした");
						return null;
					}
					str = obj.ToString();
				}
				else
				{
					str = cacheString;
				}

				// Raised and lowered around the parse so the count stays balanced on this
				// synchronous path; an exception from Load leaves it raised and skips the cache
				// update.
				loadFileCount++;
				returnObject = Load( str, callbackObject, groupID );
				isLoad = true;

				loadFileCount--;
				
				// The cache is only replaced after a successful parse.
				cacheURL = url;
				cacheFileName = filename;
				cacheString = str;
				
				return returnObject;
			}
			else
			{
				// Status is reset before the coroutine starts so that pollers do not see the
				// result of an earlier load.
				isLoad = false;
				returnObject = null;
				loadFileCount++;
				
				// The coroutine runs on the shared GmMain instance, so this loader does not have
				// to be a MonoBehaviour.
				GmMain.gGmMain.StartCoroutine( LoadFileBase( filename, url, callbackObject, groupID ) );
			}
			
			return null;
		}

		/// <summary>
		/// Convenience overload that always takes the synchronous Resources path.
		/// </summary>
		public object LoadFile( string filename, object callbackObject = null, int groupID = 0 )
		{
			return LoadFile( filename, null, callbackObject, groupID );
		}

		/// <summary>
		/// Every yield break in the coroutine lowers loadFileCount once, matching the increment
		/// made in LoadFile before it started.
		/// </summary>
		protected IEnumerator LoadFileBase( string filename, string url, object callbackObject, int groupID )
		{
			AssetBundle assetBundle = null;

			GmAssetBundleManager.AssetBundleData assetBundleData = GmAssetBundleManager.LoadAssetBundle( url );
			if( assetBundleData == null )
			{
				Debug.Log( "assetBundleData none" );
				loadFileCount--;
				isError = true;
				yield break;
			}
			// Waits one frame per iteration until the bundle reports either an error or a finished
			// download.
			while( true )
			{
				if( assetBundleData.isError == true )
				{
					error = true;
					errorMessage = assetBundleData.errorMessage;
					Debug.Log( "WWW error="+assetBundleData.errorMessage );
					loadFileCount--;
					isError = true;
					yield break;
				}
				
				if( assetBundleData.isDownload == true )
				{
					break;
				}
				yield return 0;
			}
			assetBundle = assetBundleData.assetBundle;
			
			// A finished download with no bundle counts as loaded, not as an error, so
			// returnObject stays null while isLoad becomes true.
			if( assetBundle == null )
			{
				Debug.Log( "assetBundleData already unload" );
				isLoad = true;
				loadFileCount--;
				yield break;
			}
			else
			{
				Debug.Log( "assetBundleData load ok" );
			}

			TextAsset correctionData = assetBundle.Load( filename ) as TextAsset;
			if( correctionData == null )
			{
				loadFileCount--;
				error = true;
				isError = true;
				yield break;
			}
			// Only XmlException is caught here; it sets both error flags like the other failures.
			try
			{
				returnObject = Load( correctionData.ToString(), callbackObject, groupID );
			}
			catch( XmlException e )
			{
				Debug.Log( e.Message );
				loadFileCount--;
				error = true;
				isError = true;
				yield break;
			}
			isLoad = true;

			loadFileCount--;
			yield break;
		}
		
		/// <summary>
		/// Base version parses the text and returns null; subclasses override it to return what
		/// they build.
		/// </summary>
		public virtual object Load( string str, object callbackObject, int groupID )
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities.
			doc.XmlResolver = null;
			// Stored for the duration of the walk so StringAnalyze, called from subclass
			// ReadElement overrides, can reach the callback object and group id.
			gParamObject = callbackObject;
			gGroupID = groupID;
			doc.LoadXml(str);
			ReadElement(doc.DocumentElement);
			// Only the callback object is cleared afterwards; gGroupID keeps the last value.
			gParamObject = null;
			return null;
		}
		
		/// <summary>
		/// Default walk visits child elements depth-first and ignores every other node type;
		/// overrides read attributes and may call the base to recurse.
		/// </summary>
		protected virtual void ReadElement(XmlElement element)
		{
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement childElement = node as XmlElement;
				if(childElement != null)
				{
					ReadElement(childElement);
					continue;
				}
			}
		}
		
		/// <summary>
		/// OBJ is only honoured on the "@" path; the "#" and literal paths return null for it.
		/// </summary>
		protected enum ANALY_TYPE
		{
			STRING = 0,
			INT = 1,
			FLOAT = 2,
			BOOL = 3,
			OBJ = 4,
		}
		/// <summary>
		/// Dispatches on the first character: "#" reads from a database, "@" reads a field or
		/// property by reflection, anything else is parsed as a literal.
		/// </summary>
		protected virtual object StringAnalyze(string src, ANALY_TYPE analytype, object defaultValue)
		{
			bool failed = false;
			object returnValue = src;
			if(string.IsNullOrEmpty( src ))
			{
				return defaultValue;
			}
			if(src[0] == '#')
			{
				//データベース向けの指定
				int direct = 1;
				bool acquirementColumn = false;
				// A doubled "#" makes the method return a mapped column name instead of a row
				// value.
				if( src[1] == '#' )
				{
					direct = 2;
					acquirementColumn = true;
				}
				// The first dot ends the database name. Example: "#m.item[3].name" gives cilonNum
				// 2, so databaseName is "m" and the master database is chosen.
				int cilonNum = src.IndexOf( '.' );
				if( cilonNum == -1 )
				{
					return defaultValue;
				}
				string databaseName = src.Substring( direct, cilonNum - direct );
				GmSQLiteDatabase db = null;
				if( databaseName.Equals( "u" ) || databaseName.Equals( "user" ) )
				{
					db = GmMain.GetUserDatabase();
				}
				else if( databaseName.Equals( "m" ) || databaseName.Equals( "master" ) )
				{
					db = GmMain.GetMasterDatabase();
				}
				else if( databaseName.Equals( "e" ) || databaseName.Equals( "ex" ) )
				{
					db = GmMain.GetExDatabase();
				}
				else
				{
					Debug.Log( "データベース指定["+databaseName+"]は未定義です" );
					return defaultValue;
				}
				
				int columnPos = src.LastIndexOf( '.' );
				
				// With a single dot such as "#m.item", the text after it is a table name and its
				// mappingName is returned.
				if( columnPos == -1 || cilonNum == columnPos )
				{
					//カラム指定なし
					string tableName = src.Substring( columnPos + 1, src.Length - columnPos - 1 );
					GmSQLiteDatabase.TableDefine define = db.GetTableDefine( tableName );
					if( define != null )
					{
						return define.mappingName;
					}
					return defaultValue;
				}
				
				string key = string.Empty;
				string columm = string.Empty;
				// With brackets the key ends at "[" and the number inside, parsed recursively as
				// INT, picks the row; without them the key runs to the last dot and the row is 0.
				// Example: "#m.item[3].name" gives key "item", pos 3 and column "name".
				int keyBlockPos = src.IndexOf( '[' );
				int? pos = 0;
				if( keyBlockPos != -1 )
				{
					int endKeyPos = src.IndexOf( ']' );
					string posStr = src.Substring( keyBlockPos + 1, endKeyPos - (keyBlockPos + 1) );
					pos = StringAnalyze( posStr, ANALY_TYPE.INT, pos ) as int?;
					key = src.Substring( cilonNum + 1, keyBlockPos - (cilonNum + 1) );
				}
				else
				{
					key = src.Substring( cilonNum + 1, columnPos - (cilonNum + 1) );
					pos = 0;
				}
				columm = src.Substring( columnPos + 1, src.Length - columnPos - 1 );
				
				// In the "##" form no row is read; an unknown table yields an empty string.
				if( acquirementColumn == true )
				{
					string mappingColumnName = string.Empty;
					GmSQLiteDatabase.TableDefine define = db.GetTableDefine( key );
					if( define != null )
					{
						mappingColumnName = db.GetTableMappingColumunName( define, columm );
					}
					return mappingColumnName;
				}
				
				// The column name is mapped through the table definition before the select, and
				// the parsed row number is passed as the last argument.
				GmSQLiteDatabase.TableDefine define1 = db.GetTableDefine( key );
				string[] columns = new string[]{ db.GetTableMappingColumunName( define1, columm ) };
				object[] param = db.SelectLine( key, columns, 1, pos.Value );
				// Each type returns its zero value when no row comes back or the value is of
				// another type.
				if( analytype == ANALY_TYPE.INT )
				{
					if( param == null || param.Length == 0)
					{
						return 0;
					}
					int? d = param[0] as int?;
					if( d.HasValue == true )
					{
						return d;
					}
					return 0;
				}
				else if( analytype == ANALY_TYPE.FLOAT )
				{
					if( param == null || param.Length == 0)
					{
						return 0.0f;
					}
					float? d = param[0] as float?;
					if( d.HasValue == true )
					{
						return d;
					}
					return 0.0f;
				}
				else if( analytype == ANALY_TYPE.BOOL )
				{
					if( param == null || param.Length == 0)
					{
						return false;
					}
					bool? d = param[0] as bool?;
					if( d.HasValue == true )
					{
						return d;
					}
					return false;
				}
				else if( analytype == ANALY_TYPE.STRING )
				{
					if( param == null || param.Length == 0)
					{
						return string.Empty;
					}
					// A value that is neither a string nor an int gives an empty string, because
					// ToString of an empty int? is "".
					string s = param[0] as string;
					if( s != null )
					{
						return s;
					}
					int? d = param[0] as int?;
					return d.ToString();
				}
				return null;
			}
			else if(src[0] == '@')
			{
				//値を直接取りに行く指定
				int posGen = src.IndexOf('[');
				int? pos = 0;
				// The number is taken from "[" up to the final character, which is assumed to be
				// "]". Example: "@list[2]" gives posStr "2" and member name "list".
				if(posGen != -1)
				{
					string posStr = src.Substring(posGen+1, src.Length-posGen-2);
					pos = StringAnalyze(posStr, ANALY_TYPE.INT, pos) as int?;
					src = src.Substring(1,posGen-1);
				}
				else
				{
					src = src.Substring(1,src.Length-1);
				}

				object gameobj = gParamObject;
				// A dotted name splits at the last dot into a type name and a member name;
				// Type.GetType only finds a type by a plain name in the calling assembly or the
				// core library.
				int classCloonPos = src.LastIndexOf('.');
				//classが明確に指定されている場合
				System.Type type = null;
				if(classCloonPos != -1)
				{
					string classStr = src.Substring(classCloonPos+1, src.Length-classCloonPos-1);
					string tStr = src.Substring(0,classCloonPos);
					type = System.Type.GetType(tStr);
					if(type == null)
					{
						Debug.Log("class["+tStr+"]は見つかりませんでした");
						return defaultValue;
					}
					src = classStr;
					// The member is then read with a null target, which suits static members.
					gameobj = null;
				}
				else
				{
					type = gameobj.GetType();
				}
				// A field is looked up first, and a property only when no field of that name
				// exists; both public and non-public, instance and static members are searched.
				FieldInfo fi = type.GetField( src, BindingFlags.GetField | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				PropertyInfo pi = null;
				if( fi == null )
				{
					pi = type.GetProperty( src, BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				}
				
				if( fi != null || pi != null )
				{
					// Without brackets the member value itself is read; on a type mismatch each
					// type falls back to null, an empty string, 0.0f, false or 0.
					if(posGen == -1)
					{
						if(analytype == ANALY_TYPE.OBJ)
						{
							if( fi != null )
							{
								returnValue = fi.GetValue( gameobj );
							}
							else if( pi != null && pi.GetGetMethod() != null )
							{
								returnValue = pi.GetGetMethod().Invoke( gameobj, null );
							}
							if(returnValue == null)
							{
								Debug.Log( gameobj+"は見つかりませんでした" );
								returnValue = null;
							}
						}
						else if(analytype == ANALY_TYPE.STRING)
						{
							string returnStr;
							if( fi != null )
							{
								returnStr = fi.GetValue( gameobj ) as string;
							}
							else
							{
								returnStr = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									returnStr = pi.GetGetMethod().Invoke( gameobj, null ) as string;
								}
							}
							if(returnStr != null)
							{
								returnValue = returnStr;
							}
							else
							{
								// A string read also accepts an int member and converts it to
								// text.
								int? temp;
								if( fi != null )
								{
									temp = fi.GetValue( gameobj ) as int?;
								}
								else
								{
									temp = null;
									if( pi != null && pi.GetGetMethod() != null )
									{
										temp = pi.GetGetMethod().Invoke( gameobj, null ) as int?;
									}
								}
								if(temp.HasValue == true)
								{
									returnValue = temp.ToString();
								}
								else
								{
									Debug.Log( gameobj + "は見つかりませんでした" );
									returnValue = string.Empty;
								}
							}
						}
						else if(analytype == ANALY_TYPE.FLOAT)
						{
							float? temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as float?;
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as float?;
								}
							}
							returnValue = temp;
							if(returnValue == null)
							{
								Debug.Log( gameobj+"は見つかりませんでした" );
								returnValue = 0.0f;
							}
						}
						else if(analytype == ANALY_TYPE.BOOL)
						{
							bool? temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as bool?;
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as bool?;
								}
							}
							returnValue = temp;
							if(returnValue == null)
							{
								Debug.Log( gameobj+"は見つかりませんでした" );
								returnValue = false;
							}
						}
						else
						{
							int? temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as int?;
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as int?;
								}
							}
							returnValue = temp;
							if(returnValue == null)
							{
								Debug.Log( gameobj+"は見つかりませんでした" );
								returnValue = 0;
							}
						}
					}
					else
					{
						// With brackets the member must be an array of the requested type and the
						// index must be within its length.
						int posVal = pos.Value;
						if(analytype == ANALY_TYPE.OBJ)
						{
							object[] temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as object[];
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as object[];
								}
							}
							if( temp != null && temp.Length > posVal)
							{
								returnValue = temp[ posVal ];
							}
							else
							{
								Debug.Log( "["+gameobj+"]から["+src+"]は見つかりませんでした" );
								returnValue = null;
							}
						}
						else if(analytype == ANALY_TYPE.STRING)
						{
							string[] stemp;
							if( fi != null )
							{
								stemp = fi.GetValue( gameobj ) as string[];
							}
							else
							{
								stemp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									stemp = pi.GetGetMethod().Invoke( gameobj, null ) as string[];
								}
							}
							if( stemp != null && stemp.Length > posVal)
							{
								returnValue = stemp[ posVal ];
							}
							else
							{
								// A string array read falls back to an int array, converting the
								// chosen element to text.
								int[] itemp;
								if( fi != null )
								{
									itemp = fi.GetValue( gameobj ) as int[];
								}
								else
								{
									itemp = null;
									if( pi != null && pi.GetGetMethod() != null )
									{
										itemp = pi.GetGetMethod().Invoke( gameobj, null ) as int[];
									}
								}
								if( itemp != null && itemp.Length > posVal)
								{
									returnValue = itemp[ posVal ].ToString();
								}
								else
								{
									Debug.Log("["+gameobj+"]から["+src+"]は見つかりませんでした");
									returnValue = string.Empty;
								}
							}
						}
						else if(analytype == ANALY_TYPE.FLOAT)
						{
							float[] temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as float[];
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as float[];
								}
							}
							if( temp != null && temp.Length > posVal)
							{
								returnValue = temp[ posVal ];
							}
							else
							{
								Debug.Log("["+gameobj+"]から["+src+"]は見つかりませんでした");
								returnValue = 0.0f;
							}
						}
						else if(analytype == ANALY_TYPE.BOOL)
						{
							bool[] temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as bool[];
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as bool[];
								}
							}
							if( temp != null && temp.Length > posVal)
							{
								returnValue = temp[ posVal ];
							}
							else
							{
								Debug.Log("["+gameobj+"]から["+src+"]は見つかりませんでした");
								returnValue = true;
							}
						}
						else
						{
							int[] temp;
							if( fi != null )
							{
								temp = fi.GetValue( gameobj ) as int[];
							}
							else
							{
								temp = null;
								if( pi != null && pi.GetGetMethod() != null )
								{
									temp = pi.GetGetMethod().Invoke( gameobj, null ) as int[];
								}
							}
							if( temp != null && temp.Length > posVal)
							{
								returnValue = temp[ posVal ];
							}
							else
							{
								Debug.Log("["+gameobj+"]から["+src+"]は見つかりませんでした");
								returnValue = 0;
							}
						}
					}
				}
				else
				{
					// No field or property matched, so the default value is returned below.
					failed = true;
				}
			}
			else
			{
				// The literal "GroupID" stands for the current group id in every type (for BOOL,
				// whether it is non-zero). Text that does not parse yields 0, 0.0f or false, not
				// defaultValue.
				if(analytype == ANALY_TYPE.INT)
				{
					if(src.CompareTo("GroupID") == 0)
					{
						return gGroupID;
					}
					int v = 0;
					int.TryParse(src,out v);
					return v;
				}
				else if(analytype == ANALY_TYPE.FLOAT)
				{
					if(src.CompareTo("GroupID") == 0)
					{
						return (float)gGroupID;
					}
					float v = 0.0f;
					float.TryParse(src,out v);
					return v;
				}
				else if(analytype == ANALY_TYPE.BOOL)
				{
					if(src.CompareTo("GroupID") == 0)
					{
						return gGroupID != 0;
					}
					bool v = false;
					bool.TryParse(src,out v);
					return v;
				}
				else if(analytype == ANALY_TYPE.STRING)
				{
					if(src.CompareTo("GroupID") == 0)
					{
						return gGroupID.ToString();
					}
					return src;
				}
				return null;
			}
			if(failed)
			{
				returnValue = defaultValue;
				if(src != null && src.Length > 0)
				{
					Debug.Log("Field["+src+"]は見つかりませんでした");
				}
			}
			return returnValue;
		}
	}
}
