/*
 * Static string helpers built on StringBuilder: joining arrays or argument lists, formatting,
 * replacing, changing case, reversing, inserting, removing, cutting substrings and splitting. Most
 * editing helpers return string.Empty for null or empty input. When an index or length is out of
 * range, they either return the input unchanged or clamp the value, and report the problem through
 * LogDebugManager's error list. getFormatStringValue also builds those error messages for the
 * other methods.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace GameToolsOperator
{
    public class GameStringOperator
    {
        public GameStringOperator()
        {
        }
        /// <summary>
        /// 将自定义字符应用指定字符格式转换之后拼接起来!
        /// </summary>
        public static string getConcatStringValue(byte[] valueStrings,string formatstring)
		{
			StringBuilder _sb = new StringBuilder();
			for (int i = 0, _length = valueStrings.Length; i < _length; i++)
			{
                // Each byte is written with formatstring and the pieces are joined with no
                // separator; with "X2", {0x0A, 0xFF} gives "0AFF".
                _sb = _sb.Append(valueStrings[i].ToString(formatstring));
			}
			return _sb.ToString();
		}
		//读取字符串数组数据并拼接字符串,最后返回拼接好后的字符串
		public static string getConcatStringValue(string[] valueStrings)
		{
			StringBuilder _sb = new StringBuilder();
			for (int i = 0, _length = valueStrings.Length; i < _length; i++)
			{
                // Null elements append nothing, so {"a", null, "b"} gives "ab".
                _sb = _sb.Append(valueStrings[i]);
			}
			return _sb.ToString();
		}
		//读取字符串数组数据并拼接字符串,最后返回拼接好后的字符串
		public static string getConcatStringValue(object[] stringObjects,string formatstring)
		{
			StringBuilder _sb = new StringBuilder();
			for (int i = 0, _length = stringObjects.Length; i < _length; i++)
			{
				object _obj = stringObjects[i];
				// Only boxed doubles are reformatted: the value is parsed back from its own text
				// and written with formatstring, so with "F1" the element 2.0 becomes "2.0". Ints,
				// floats and other objects are appended through their ToString unchanged.
				if (_obj is double)
				{
					double tmp_number = double.Parse(_obj.ToString());
					_sb = _sb.Append(tmp_number.ToString(formatstring));
				}
				else
				{
                    _sb = _sb.Append(stringObjects[i]);
				}
			}
			return _sb.ToString();
		}
		//读取字符串数组数据并拼接字符串,最后返回拼接好后的字符串
		public static string getConcatStringValue(UnityEngine.Object[] stringObjects)
		{
			StringBuilder _sb = new StringBuilder();
			for (int i = 0, _length = stringObjects.Length; i < _length; i++)
			{
                _sb = _sb.Append(stringObjects[i]);
			}
			return _sb.ToString();
		}
		//读取自读那个对象数组数据并拼接字符串,最后返回拼接好后的字符串
		public static string getConcatStringValue(params object[] args)
		{
			StringBuilder _sb = new StringBuilder();
			for (int i = 0, _length = args.Length; i < _length; i++)
			{
				// A single string[] argument binds to the string[] overload above instead of this
				// one, as the calls in SceneTransitManager do.
				_sb = _sb.Append(args[i]);
			}
			return _sb.ToString();
		}
		//event->相当于字符串顺序按照character所规定的规则格式化之后拼接成新的字符串
		public static string getFormatStringValue(string formatValue, params object[] args)
		{
            StringBuilder _sb = new StringBuilder();
			// With no arguments, AppendFormat is never run: the error is logged and formatValue
			// comes back as given, placeholders included, so "a{0}" returns "a{0}".
			if (args.Length > 0)
			{
				return _sb.AppendFormat(formatValue, args).ToString();
			}
            SingletonClass<LogDebugManager>.instance.LogListShowError(
                "StringBuilder-->format arguments cannot be empty!!");
            return formatValue;
		}
		//event->使用stringBuilder中的replace方法,将oldValue的值换成newValue
		public static string getReplaceStringValue(string stringValue, string oldValue,string newValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				// Null and "" both come back as string.Empty, here and in the other editing
				// helpers below.
				return string.Empty;
			}
			
			StringBuilder _sb = new StringBuilder(stringValue);
			// Every occurrence is replaced with ordinal matching; "a-b-c" with "-" and "" gives
			// "abc".
			return _sb.Replace(oldValue,newValue).ToString();
		}
		//event->replace the old value with new value
		public static string getReplaceStringValue(string stringValue, string[] oldValues,string newValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			// Patterns are applied in array order to the running result, so a later pattern can
			// match text produced by an earlier one: "abc" with {"a", "Xb"} and "X" becomes "Xbc",
			// then "Xc".
			for (int i = 0, _length = oldValues.Length; i < _length; i++)
			{
			    _sb = _sb.Replace(oldValues[i],newValue);
			}
			return _sb.ToString();
		}
		
		//event->使用stringBuilder中的replace方法,将oldValue的值换成newValue,从start开始的length个字符替换成功,忽略掉之后的字符
		public static string getReplaceStringValue(string stringValue, string oldValue,string newValue, int start, int length)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			
			StringBuilder _sb = new StringBuilder(stringValue);
			int _length = stringValue.Length;
			// start must index an existing character and length may not exceed the whole string;
			// otherwise the input is returned unchanged after logging. Replacement then touches
			// only the window of length characters from start: "aaaa" with start 1 and length 2,
			// replacing "a" by "b", gives "abba".
			if (start < 0 || start >= _length || length < 0 || length > _length)
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("start={0},length={1}", start, length));
                return stringValue;
			}
			return _sb.Replace(oldValue,newValue,start,length).ToString();
		}
		
		
		//event->使用stringBuilder中的replace方法,将oldValue的值换成newValue
		public static string getReplaceStringValue(string stringValue, char oldValue,char newValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			return _sb.Replace(oldValue,newValue).ToString();
		}
		//event->使用stringBuilder中的replace方法,将oldValue的值换成newValue,从start开始的length个字符替换成功,忽略掉之后的字符
		public static string getReplaceStringValue(string stringValue, char oldValue,char newValue, int start, int length)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			
			StringBuilder _sb = new StringBuilder(stringValue);
			int _length = stringValue.Length;
			// Same bounds rule as the string version; only characters inside the window are
			// swapped, and the length never changes.
			if (start < 0 || start >= _length || length < 0 || length > _length)
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("start={0},length={1}", start, length));
                return stringValue;
			}
			return _sb.Replace(oldValue,newValue,start,length).ToString();
		}
		//event->过滤掉字符串中的空白符,空白符replace为空
		public static string getTrimStringValue(string stringValue)
		{
			// Removes only the space character, both at the ends and inside the text; tabs,
			// newlines and other whitespace stay.
			return getReplaceStringValue(stringValue," ",string.Empty);
		}
		//event->反转掉字符串,并返回反转掉之后的字符串
		public static string getReverseStringValue(string srtingValue)
		{
			if (string.IsNullOrEmpty(srtingValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder();
			// Walks backwards one char at a time: "abc" becomes "cba".
			for (int i = srtingValue.Length - 1; i >= 0; i--)
			{
				_sb.Append(srtingValue[i]);
			}
			return _sb.ToString();
		}
		//event->修改stringvalue中所有小字母为大写字母(或者保持不变),并返回新的字符串
		public static string getUpperStringValue(string srtingValue)
		{
			if (string.IsNullOrEmpty(srtingValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(srtingValue);
			for (int i = 0, _length = _sb.Length; i < _length; i++)
			{
				char _char = _sb[i];
				// Only ASCII a–z are changed, so other characters, including accented letters,
				// stay as they are: "ab-1" gives "AB-1". The lower-case helper below mirrors this
				// for A–Z.
				if (_char >= 'a' && _char <= 'z')
				{
					_sb[i] = char.ToUpper(_char);
				}
			}
			return _sb.ToString();
		}
		//event->更改字符串中的所有英文字母为小写,组成最新的字符串(原有字符串保持不变),并返回该字符串
		public static string getLowerStringValue(string srtingValue)
		{
			if (string.IsNullOrEmpty(srtingValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(srtingValue);
			for (int i = 0, _length = _sb.Length; i < _length; i++)
			{
				char _char = _sb[i];
				if (_char >= 'A' && _char <= 'Z')
				{
					_sb[i] = char.ToLower(_char);
				}
			}
			return _sb.ToString();
		}
		//插入一个字符串之后生成一个新的字符串
		public static string getInsertStringValue(string stringValue, int insertIndex, string insertValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			int _length = stringValue.Length;
			// Out-of-range indexes are clamped rather than rejected. A negative index inserts at
			// the front. An index at or past the end becomes length-1, so for "abc" index 3
			// inserts before "c" and gives "abXc".
			if (insertIndex < 0)
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("insertIndex < 0,insertIndex={0}", insertIndex));
                insertIndex = 0;
			}
			else if (insertIndex >= _length)
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("insertIndex >= _length,insertIndex={0}", insertIndex));
                insertIndex = _length - 1;
			}
			return _sb.Insert(insertIndex, insertValue).ToString();
		}
		
		/// <summary>
		/// 移除指定位置上的字符串信息
		/// </summary>
		/// <param name="stringValue"></param>
		/// <param name="removeIndex"></param>
		/// <param name="removeLength"></param>
		/// <returns></returns>
		public static string getRemoveStringValue(string stringValue, int removeIndex, int removeLength)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			int _length = _sb.Length;
			// The whole span must lie inside the string; if it does not, nothing is removed and
			// the original comes back. "hello" with index 1 and length 3 gives "ho".
			if (removeIndex < 0 || removeIndex >= _length || removeIndex + removeLength > _length)
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("removeIndex={0},removeLength={1}", removeIndex, removeLength));
                return stringValue;
			}
			return _sb.Remove(removeIndex, removeLength).ToString();
		}
		
		//event->移除某个字符从removeIndex开始直到removeString.Length为止
		public static string getRemoveStringValue(string stringValue, int removeIndex)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			int _length = _sb.Length;
			// Clamping happens before logging, so the message shows the adjusted index. An index
			// past the end removes just the last character ("hello" with 9 gives "hell"). A
			// negative index clears the whole string.
			if (removeIndex >= _length)
			{
				removeIndex = _length - 1;
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("removeIndex >= _length,removeIndex={0}", removeIndex));
			}
			else if (removeIndex < 0)
			{
				removeIndex = 0;
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("removeIndex<0,removeIndex={0}", removeIndex));
			}
			// Removes from removeIndex to the end: "hello" with 2 gives "he".
			return _sb.Remove(removeIndex, _length - removeIndex).ToString();
		}
		
		/// <summary>
		/// 从字符串中裁剪指定长度的字符串
		/// </summary>
		/// <param name="stringValue"></param>
		/// <param name="removeLength"></param>
		/// <returns></returns>
		public static string getRemoveStringValueFromStart(string stringValue, int removeLength)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			// A length beyond the string is cut down to it, so the result is empty: "hello" with 3
			// gives "lo", with 10 gives "".
			if (removeLength > _sb.Length)
			{
				removeLength = _sb.Length;
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    "removeLength > removeString.Length");
            }
			return _sb.Remove(0, removeLength).ToString();
		}
		
        //event->从字符串的某个位置开始并截取指定长度的字符串
		public static string getSubstringValue(string stringValue, int subIndex, int needlength)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return string.Empty;
			}
			StringBuilder _sb = new StringBuilder(stringValue);
			// First drops the leading subIndex characters; a negative subIndex is logged and the
			// full string is kept as the starting text.
			if (subIndex >= 0)
			{
				_sb = _sb.Remove(0, subIndex);
			}
			else
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(getFormatStringValue(
                    "need under the condition:subIndex >= 0,removeString:{0}", _sb));
            }
			// From here positions are relative to the trimmed text, so the kept length is simply
			// needlength.
			subIndex = 0;
			int _length0 = subIndex + needlength;
			int _length1 = _sb.Length;
			// Truncates only when needlength is positive and shorter than what remains: "abcdef"
			// with 2 and 3 becomes "cdef", then "cde". If needlength is zero, negative or too
			// large, the remaining text is returned whole, and an error is logged unless
			// needlength equals the remaining length exactly.
			if (needlength > 0 && _length0 < _length1)
			{
				_sb = _sb.Remove(_length0, _length1 - _length0);
			}
			else if (_length0 != _length1)
			{
                SingletonClass<LogDebugManager>.instance.LogListShowError(
                    getFormatStringValue("needlength > 0 && _length0 <= _length1 ,removeString:{0}", _sb));
            }
			return _sb.ToString();
		}
		
		//event->从字符串的subIndex开始直到字符串末尾都不变
		public static string getSubstringValue(string stringValue, int subIndex)
		{
            // Passes exactly the remaining length, so the three-argument version neither truncates
            // nor logs: "abcdef" with 2 gives "cdef".
            return getSubstringValue(stringValue, subIndex, stringValue.Length - subIndex);
		}
		
		//字符串分割
		public static string[] getSplitStringsValue(string stringValue, char charCode)
		{
			// Empty fields between adjacent separators are kept: "a,,b" split on ',' gives three
			// entries.
			return stringValue.Split(charCode);
		}
		
    }
}
