/*
 * Turns comma- or tab-separated text into an array of new T objects by reflection. Parse cleans
 * the text, splits it into lines, takes the first line as column names and hands every later line
 * to ParseLine, which pairs each cell with its header and lets a fresh CSVRow fill one T through
 * SetField. Header names are matched to public instance fields of T without regard to case, and
 * each cell is converted by that field's type. Finished rows collect in _rowList, which every
 * Parse call replaces with a new list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Master.Util
{
	public class CSVObject<T> where T : new()
	{
		/// <summary>
		/// Either character ends a cell, so one line may mix commas and tabs, and no cell can hold
		/// either one.
		/// </summary>
		char[] delimiter = new char[] { ',', '\t' };
		List<T> _rowList = null;

		/// <summary>
		/// CSVテキストをアイテムに変換する
		/// </summary>
		/// <param name="csvText">本文</param>
		/// <returns>T</returns>
		public T[] Parse(string csvText)
		{
			// Removing CR makes CRLF text split like LF text, and the appended newline leaves an
			// empty last entry: "id,name\n1,a" splits into "id,name", "1,a" and "".
			string data = csvText.Trim(' ', '\r', '\n').Replace("\r", string.Empty) + "\n";

			// Every double quote is dropped, not honored, so a quoted cell holding a comma still
			// splits there and then fails the cell count check.
			data = data.Replace("\"", string.Empty);

			string[] lines = data.Split('\n');
			string[] headerElements = lines[0].Split(delimiter);

			_rowList = new List<T>();
			for (int i = 1; i < lines.Length; i++)
			{
				ParseLine(lines[i], headerElements);
			}
			return _rowList.ToArray();
		}

		/// <summary>
		/// 一行分のCSV本文をアイテムに変換する
		/// </summary>
		/// <param name="line">本文・行分</param>
		/// <param name="headerElements">ヘッダー行</param>
		void ParseLine(string line, string[] headerElements)
		{
			// Skips blank lines, including the empty entry that the appended newline always leaves
			// at the end.
			if (string.IsNullOrEmpty(line)) return;

			string[] elements = line.Split(delimiter);
			// A row with more or fewer cells than the header is logged with both counts and
			// dropped, never padded.
			if (elements.Length != headerElements.Length)
			{
				Debug.LogWarning(string.Format("can't load: {0}", line));
				Debug.LogWarning(elements.Length + ":" + headerElements.Length);
				return;
			}

			List<KeyValuePair<string, string>> row = new List<KeyValuePair<string, string>>();

			for (var i = 0; i < elements.Length; i++)
			{
				row.Add(new KeyValuePair<string, string>(headerElements[i], elements[i]));
			}

			CSVRow<T> csvRow = new CSVRow<T>();
			csvRow.Parse(row);
			this._rowList.Add(csvRow.Item);
		}

		class CSVRow<T> where T : new()
		{
			private T _item;

			public CSVRow()
			{
				this._item = new T();
			}

			public T Item
			{
				get { return _item; }
			}

			/// <summary>
			/// アイテムのパラメータを更新
			/// </summary>
			/// <param name="param">パラメータセット</param>
			public void Parse(List<KeyValuePair<string, string>> param)
			{
				foreach (var keyValuePair in param)
				{
					SetField(keyValuePair.Key, keyValuePair.Value);
				}
			}

			/// <summary>
			/// 特定のパラメータを設定
			/// </summary>
			/// <param name="key">パラ名</param>
			/// <param name="value">値</param>
			private void SetField(string key, string value)
			{
				// An empty cell leaves the field at whatever new T() gave it.
				if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
				{
					return;
				}
				FieldInfo field = _item.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (field == null)
				{
					Debug.LogError("Invalid parameter : " + key + "@" + _item.GetType().ToString());
					return;
				}

				Type type = field.FieldType;

				if (type == typeof(int))
				{
					// In an int column "NULL" becomes -1, while other text that does not parse is
					// logged and stored as 1.
					if (value == "NULL")
					{
						value = "-1";
					}
					int number;
					if (Int32.TryParse(value, out number))
					{
						field.SetValue(_item, number);
					}
					else
					{
						Debug.LogWarning(typeof(T) + "." + key + " => " + value + "がintにコンバートできませんでした");
						field.SetValue(_item, 1);
					}

				}
				else if (type == typeof(string))
				{
					if ("NULL" == value) value = null;
					// A literal backslash followed by n in the text becomes a real line break.
					if (value != null) value = value.Replace("\\n", "\n");
					field.SetValue(_item, value);
				}
				else if (type == typeof(double))
				{
					// Unlike int, these Parse calls throw on bad text, aborting the whole table.
					// Decimals are read with a point separator whatever the current culture.
					field.SetValue(_item, double.Parse(value, CultureInfo.InvariantCulture));
				}
				else if (type == typeof(float))
				{
					field.SetValue(_item, float.Parse(value, CultureInfo.InvariantCulture));
				}
				else if (type == typeof(uint))
				{
					// Unlike int, bad text here throws, and uint and long are read with the
					// current culture.
					field.SetValue(_item, uint.Parse(value));
				}
				else if (type == typeof(long))
				{
					field.SetValue(_item, long.Parse(value));
				}
				else if (type == typeof(bool))
				{
					bool flag = false;
					// Only the exact text "True" gives true; "true" or "1" give false.
					if (value == "True") flag = true;
					field.SetValue(_item, flag);
				}
				else if (type == typeof(List<string>))
				{
					// The list must already exist on the new T; a header that repeats a field name
					// appends one value per column, so "tag,tag" with "a,b" yields a list holding
					// a and b.
					var list = field.GetValue(_item) as List<string>;
					list.Add(value);
				}
				else if (type == typeof(List<int>))
				{
					var list = field.GetValue(_item) as List<int>;
					list.Add(int.Parse(value));
				}
				else if (type == typeof(List<float>))
				{
					var list = field.GetValue(_item) as List<float>;
					list.Add(float.Parse(value, CultureInfo.InvariantCulture));
				}
				else if (type.IsEnum)
				{
					// Enum.Parse matches member names case-sensitively and also accepts numeric
					// text.
					var obj = Enum.Parse(type, value);
					field.SetValue(_item, obj);
				}
				else if (type == typeof(DateTime))
				{
					var obj = DateTime.Parse(value);
					field.SetValue(_item, obj);
				}
				else
				{
					Debug.LogError("Unknown parameter : " + key + " " + type.Name);
				}
			}
		}
	}
}
