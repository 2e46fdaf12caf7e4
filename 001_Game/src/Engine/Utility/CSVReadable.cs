/*
 * Turns a delimited text table into a list of row objects of type T. Parse strips quotes and
 * carriage returns, splits the text into lines and takes the first line as the header. Each later
 * line is split on commas or tabs, paired column by column with the header names and handed to a
 * new T. CSVRow.Parse then assigns each pair through reflection to the instance property with the
 * header's name, converting the text according to the property's type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Engine.Utility
{
    public class CSVReadable<T> : ICSVReadable where T : CSVRow, new()
    {
        /// <summary>
        /// Either character separates fields, so comma files, tab files or a mix parse the same
        /// way.
        /// </summary>
        static char[] delimiter = new char[] { ',', '\t' };

        public List<T> rowList { get; protected set; }

        public CSVReadable()
        {
            rowList = new List<T>();
        }

        /// <summary>
        /// Each call starts a fresh row list, so parsing twice does not accumulate rows.
        /// </summary>
        public virtual void Parse(string csvText)
        {
            // ２重引用符やCR、最後の改行をトリム
            string read = csvText.Trim(' ', '\r', '\n').Replace("\r", string.Empty).Replace("\"", string.Empty) + "\n";

            // This local shadows the rowList property; the property is reset below and filled by
            // ParseLine.
            var rowList = read.Split('\n');

            var headerElements = rowList[0].Split(delimiter);

            this. rowList = new List<T>();
            for (int i = 1; i < rowList.Length; i++)
            {
                ParseLine(rowList[i], headerElements);
            }
        }

        void ParseLine(string line, string[] headerElements)
        {
            var elements = line.Split(delimiter);

            // 空行に反応しないように
            if (elements.Length == 1)
            {
                // A line with no separator, such as a blank line or the empty entry after the
                // appended final newline, is skipped silently.
                return;
            }

            // Field count must equal header count: with a three-column header, the line "1,2" logs
            // a warning with "2:3" and is skipped.
            if (elements.Length != headerElements.Length)
            {
                Debug.LogWarning(string.Format("can't load: {0}", line));
                Debug.LogWarning(elements.Length + ":" + headerElements.Length);
                return;
            }

            List<KeyValuePair<string, string>> param = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < elements.Length; i++)
            {
                param.Add(new KeyValuePair<string, string>(headerElements[i], elements[i]));
            }

            // T's parameterless constructor runs first, so the defaults it sets stay for empty or
            // unmatched fields.
            T row = new T();
            row.Parse(param);
            rowList.Add(row);
        }
    }

    public class CSVRow
    {
        public CSVRow()
        {
        }

        /// <summary>
        /// Pairs are applied in column order; a repeated column name overwrites a scalar property
        /// but appends to a list property.
        /// </summary>
        public void Parse(List<KeyValuePair<string, string>> param)
        {
            foreach (var p in param)
            {
                SetField(p.Key, p.Value);
            }
        }

        void SetField(string key, string value)
        {
            // An empty value leaves the property at its current value.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return;
            }
            // The header text must match a property name exactly; a column with no such property
            // is ignored.
            var info = GetType().GetProperty(key, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (info == null)
                return;

            Type type = info.PropertyType;
            if (type == typeof(int))
            {
                // "NULL" is read as -1; other text that does not parse logs a warning and stores
                // 1.
                if (value == "NULL")
                {
                    value = "-1";
                }
                int result;
                if (int.TryParse(value, out result))
                {
                    info.SetValue(this, result, null);
                }
                else
                {
                    Debug.LogWarning(GetType() + "." + key + " => " + value + "がintにコンバートできませんでした");
                    info.SetValue(this, 1, null);
                }
            }
            else if (type == typeof(string))
            {
                // "NULL" becomes a null string.
                if (value == "NULL")
                {
                    value = null;
                }
                info.SetValue(this, value, null);
            }
            else if (type == typeof(double))
            {
                // double.Parse and the list parsers below throw on bad input; decimals are read
                // with the invariant culture.
                info.SetValue(this, double.Parse(value, System.Globalization.CultureInfo.InvariantCulture), null);
            }
            else if (type == typeof(float))
            {
                // Any number style is accepted in the invariant culture, so "1.5" parses whatever
                // the device locale; failure logs a warning.
                float result;
                if (float.TryParse(value,
                                    System.Globalization.NumberStyles.Any,
                                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out result))
                {
                    info.SetValue(this, result, null);
                }
                else
                {
                    Debug.LogWarning(GetType() + "." + key + " => " + value + "がfloatにコンバートできませんでした");
                    info.SetValue(this, 1, null);
                }
            }
            else if (type == typeof(bool))
            {
                bool result = false;
                // Only the number 1 gives true: "0" or "2" give false, and non-numeric text such
                // as "true" makes int.Parse throw.
                if (int.Parse(value) == 1)
                {
                    result = true;
                }

                info.SetValue(this, result, null);
            }
            else if (type == typeof(List<string>))
            {
                // The property must already hold a list, set by the row's constructor or
                // initializer, since the value is added to whatever GetValue returns.
                List<string> genericList = info.GetValue(this, null) as List<string>;
                genericList.Add(value);
            }
            else if (type == typeof(List<int>))
            {
                List<int> genericList = info.GetValue(this, null) as List<int>;
                genericList.Add(int.Parse(value));
            }
            else if (type == typeof(List<float>))
            {
                List<float> genericList = info.GetValue(this, null) as List<float>;
                genericList.Add(float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                // Other property types are left unchanged after the error log.
                Debug.LogError("Unknown parameter : " + key);
            }
        }
    }
}
