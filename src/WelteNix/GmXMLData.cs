/*
 * Reads an XML file into fields of an object or class by reflection. Inside each Data element,
 * Int, String, IntArray and StringArray children are matched to fields by their name attribute and
 * set from their text. The target is the parameter object when one is given; otherwise it is the
 * static fields of the class named by the Data element's className. The three load methods differ
 * only in the flag they set. That flag decides whether array fields are filled in place, freshly
 * allocated, or cleared and set to null.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;
using UnityEngine;

namespace WelteNix{
	/// <summary>
	/// マスターにデータをロードする為のクラス
	/// </summary>
	public class GmXMLData : GmXMLLoader
	{
		// 読み込みフラグ
		// LOADONLY ... 読み込みのみ実施 
		// CREATE   ... 子要素のメモリ確保が必要な場合
		// RELEASE  ... 子要素のメモリを解放する必要がある場合
		protected enum LOAD_FLAG
		{
			LOADONLY,	// 読み込み
			CREATE,     // 生成
			RELEASE,    // 破棄
		}
		/// <summary>
		/// Set by the load methods before loading and read by Analy when it handles array fields.
		/// </summary>
		protected LOAD_FLAG mLoadFlag;


		/// <summary>
		/// データタイプ
		/// </summary>
		protected enum LOAD_TYPE
		{
			INT,
			STRING,
			ARRAY_INT,
			ARRAY_STRING,
		}

		/// <summary>
		/// mIsData is true only while a Data element and its children are being read; mClassName
		/// holds that element's className.
		/// </summary>
		private bool mIsData;			//データ情報
		private string mClassName;		//クラス名


		public GmXMLData()
		{
		}

		/// <summary>
		/// xmlをロードしdataオブジェクトを返す
		/// </summary>
		/// <returns>data object</returns>
		/// <param name="filename">Filename.ファイル名</param>
		/// <param name="callbackObject">Callback object.</param>
		/// <param name="groupID">Group I.</param>
		public object LoadFile(string filename, object callbackObject, int groupID)
		{
			mLoadFlag = LOAD_FLAG.LOADONLY;

			base.LoadFile(filename, callbackObject, groupID);

			// The result is always null; the loaded values end up in the target fields instead.
			return null;
		}

		public object LoadFileCreate(string filename, object callbackObject, int groupID)
		{
			mLoadFlag = LOAD_FLAG.CREATE;

			base.LoadFile(filename, callbackObject, groupID);

			return null;
		}
		public object LoadFileRelease(string filename, object callbackObject, int groupID)
		{
			mLoadFlag = LOAD_FLAG.RELEASE;

			base.LoadFile(filename, callbackObject, groupID);

			return null;
		}


		/// <summary>
		/// 子要素読み込み処理
		/// </summary>
		/// <param name="element">Element.</param>
		protected override void ReadElement(XmlElement element)
		{
			bool IsReadChild = false;

			string strTag = element.Name;

			// A Data element opens a block. Its className is only checked here, with a log message
			// when no type matches; Analy looks the type up again.
			if (strTag.CompareTo("Data") == 0) {
				// クラスの設定
				mIsData = IsReadChild = true;
				mClassName = element.GetAttribute("className");
				if (mClassName != null && mClassName.Length > 0) {
					Type t = Type.GetType(mClassName);
					if (t == null) {
						Debug.Log("class[" + mClassName + "]は見つかりません");
					}
				}
			}

			// Outside a Data block the element returns before base.ReadElement, so its children
			// are not visited here either.
			if (!mIsData) return;


			if (!IsReadChild) {

				if (strTag.CompareTo("Int") == 0) {
					Analy(element, LOAD_TYPE.INT);
				} else if (strTag.CompareTo("String") == 0) {
					Analy(element, LOAD_TYPE.STRING);
				} else if (strTag.CompareTo("IntArray") == 0) {
					Analy(element, LOAD_TYPE.ARRAY_INT);
				} else if (strTag.CompareTo("StringArray") == 0) {
					Analy(element, LOAD_TYPE.ARRAY_STRING);
				} else {
					Debug.Log("要素[" + strTag + "]は未定義です");
				}
			}

			// 子要素データ読み取りを
			base.ReadElement(element);

			// The block ends once the Data element's children have been read, so value tags after
			// it are ignored.
			if (IsReadChild) {
				// データ情報終了
				mIsData = false;
			}
		}

		/// <summary>
		/// データ解析
		/// </summary>
		/// <param name="element">Element.</param>
		/// <param name="loadType">Load type.</param>
		private void Analy(XmlElement element,LOAD_TYPE loadType)
		{
			string strText = element.InnerText;
			string strName = element.GetAttribute("name");

			Type t = null;
			// t2 is the object passed to SetValue: the parameter object, or null so that static
			// fields on the className type are set.
			System.Object t2 = gParamObject;
			if (gParamObject == null) {
				// クラス名から取得
				if (mClassName != null && mClassName.Length > 0) {
					t = Type.GetType(mClassName);
					if (t == null) return;
					t2 = null;
				} else {
					return;
				}
			} else {
				t = gParamObject.GetType();
			}
			
			// フィールド情報取得
			FieldInfo fi = t.GetField(strName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetField);
			
			if (fi != null) {
				switch (loadType) {
				case LOAD_TYPE.INT:
				{
					int value = 0;
					// Text that fails to parse leaves 0; for example, "abc" stores 0.
					int.TryParse(strText, out value);
					fi.SetValue(t2, value);
					
					break;
				}
				case LOAD_TYPE.STRING:
				{
					// 文字列配列
					string[] strValue = getStringValueArray(strText);
					// Only the first quoted value is stored; text with no quoted value leaves the
					// field unchanged.
					if (strValue != null && strValue.Length > 0) {
						fi.SetValue(t2, strValue[0]);
					}
					break;
				}
                case LOAD_TYPE.ARRAY_INT: {
                    // 整数配列
                    int[] intValue = getIntValueArray(strText);
                    if (intValue != null && intValue.Length > 0) {
                        int[] ary = null;
                        // CREATE allocates an array sized to the parsed values. The other modes
                        // reuse the array already in the field, and a null field gets no values
                        // written.
                        if (mLoadFlag == LOAD_FLAG.CREATE) {
                            // 生成
                            ary = new int[intValue.Length];
                        } else {
                            // 取得
                            ary = fi.GetValue(t2) as int[];
                        }
                        if (mLoadFlag != LOAD_FLAG.RELEASE && ary != null) {
                            // 読み取り書き込み
                            for (int i = 0; i < intValue.Length; i++) {
                                ary[i] = intValue[i];
                            }
                        }
                        // RELEASE zeroes the existing array's elements and then sets the field to
                        // null.
                        if (mLoadFlag != LOAD_FLAG.RELEASE) {
                            fi.SetValue(t2, ary);

                        } else {
                            // 破棄
                            for (int i = 0; ary != null && i < ary.Length; i++) {
                                ary[i] = 0;
                            }
                            fi.SetValue(t2, null);
                        }
                    }
                    break;
                }
                case LOAD_TYPE.ARRAY_STRING:
				{
					// 文字列配列
					string[] strValue = getStringValueArray(strText);
					// In RELEASE mode too, the text must contain at least one quoted value, or the
					// field is left as it is.
					if (strValue != null && strValue.Length > 0) {
						string[] ary = null;
						if (mLoadFlag == LOAD_FLAG.CREATE) {
							// 生成
							ary = new string[strValue.Length];
						} else {
							// 取得
							ary = fi.GetValue(t2) as string[];
						}
						if (mLoadFlag != LOAD_FLAG.RELEASE && ary != null) {
							// 読み取り書き込み
							for (int i = 0; i < strValue.Length; i++) {
								ary[i] = strValue[i];
							}
						}
						if (mLoadFlag != LOAD_FLAG.RELEASE) {
							fi.SetValue(t2, ary);
						} else {
							// 破棄
							for (int i = 0; ary != null && i < ary.Length; i++) {
								ary[i] = null;
							}
							fi.SetValue(t2, null);
						}
					}
					break;
				}
				}
			} else {
				Debug.Log("Field[" + strName + "]は見つかりませんでした");
				
			}

		}

		/// <summary>
		/// 文字列配列を取得
		/// </summary>
		/// <returns>The string value array.</returns>
		/// <param name="src">Source.</param>
		private string[] getStringValueArray(string src)
		{
			// 要素
			ArrayList list = new ArrayList();

			// カンマで分離
			string[] strArray = src.Split(',');
			for (int i = 0; i < strArray.Length; i++) {
				string	str = strArray[i];
				// "の前後が参照すれば可能
				int		start = str.IndexOf('"');
				// The text between the first two double quotes of each comma-separated piece is
				// kept, so "a", "b" gives [a, b]. A quoted value containing a comma is split
				// apart, and both halves are logged and dropped.
				int		end = str.IndexOf('"', start + 1);

				if (start == -1 || end == -1) {
					Debug.Log("文字列[" + str + "]は\"\"で囲まれていません");
				} else {

					str = str.Substring(start + 1, end - start - 1);
					// 保持
					list.Add(str);
				}
			}

			// 出力配列存在する場合
			if (list.Count > 0) {
				// 結果配列出力準備
				string[] strResult = new string[list.Count];

				for (int i = 0; i < list.Count; i++) {
					strResult[i] = list[i] as string;
				}
				return strResult;
			}
			// Null when no piece had a pair of quotes.
			return null;
		}
		/// <summary>
		/// 整数配列取得
		/// </summary>
		/// <returns>The int value array.</returns>
		/// <param name="src">Source.</param>
		private int[] getIntValueArray(string src)
		{
			// 要素
			ArrayList list = new ArrayList();

			// カンマで分離
            string[] strArray = src.Split(',');
			for (int i = 0; i < strArray.Length; i++) {
				int outValue = 0;
                // Every piece is kept, with 0 for a piece that fails to parse, so "1,x,3" gives
                // [1, 0, 3]. Because Split always returns at least one piece, the result is never
                // null here.
                int.TryParse(strArray[i], out outValue);

				// 保持
					list.Add(outValue);
			}
			
			// 出力配列存在する場合
			if (list.Count > 0) {
				// 結果配列出力準備
				int[] intResult = new int[list.Count];
				
				for (int i = 0; i < list.Count; i++) {
					intResult[i] = (int)list[i];
				}
				return intResult;
			}
			return null;
		}
	}
}
