using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Linq;
using System.Globalization;

using LS;

using System.Text;


using System.IO;

public partial class JsonBindingSerializer
{
	/// <summary>
	/// Pairs of characters: each raw character is followed by the letter written after a backslash.
	/// The writer and the reader build their escape maps from this one string in opposite
	/// directions.
	/// </summary>
	private const string RawEscapeData = "\bb\ff\rr\tt\"\"\\\\//\nn";

	public class JsonObjectWriter
	{

		static Dictionary<char, char> Escapes = new Dictionary<char, char>();
		static JsonObjectWriter()
		{
			// Step by 2 because each entry takes two characters; every raw character appears once,
			// so Add never meets a duplicate key.
			for (int i = 0; i < RawEscapeData.Length; i += 2)
				Escapes.Add(RawEscapeData[i], RawEscapeData[i + 1]);
		}

		public readonly TextWriter writer;

		public JsonObjectWriter(TextWriter writer)
		{
			this.writer = writer;
		}

		public void BeginObject()
		{
			writer.Write('{');
		}

		/// <summary>
		/// Escapes only the characters listed in the escape data; every other character, including
		/// any non-ASCII one, is written as it is.
		/// </summary>
		public void WriteString(string str)
		{
			writer.Write('"');
			foreach (char ch in str)
			{
				if (Escapes.ContainsKey(ch))
				{
					writer.Write('\\');
					writer.Write(Escapes[ch]);
				}
				else
					writer.Write(ch);
			}
			writer.Write('"');
		}

		/// <summary>
		/// The key is written without escaping, so it must not contain a quote or a backslash.
		/// </summary>
		public void WriteKey(string key)
		{
			writer.Write("\"{0}\":", key);
		}

		public void EndObject()
		{
			writer.Write('}');
		}

		/// <summary>
		/// The first filter that matches wins, so the order of the filters matters. If no filter
		/// matches, nothing is written, so callers check Supported first.
		/// </summary>
		public void Serialize(Type type, object value)
		{
			if (value == null)
			{
				writer.Write("null");
				return;
			}
			foreach (var filter in filters)
				if (filter.Supported(type))
				{
					filter.Serialize(this, type, value);
					break;
				}
		}


		/// <summary>
		/// Entries are separated by ",\n". Each value is written as a field-by-field object, not
		/// through the filters.
		/// </summary>
		public void WriteObjectDict(Dictionary<string, object> dict, StringBuilder detail = null)
		{
			BeginObject();
			bool first = true;
			foreach (var pair in dict)
			{
				if (first)
					first = false;
				else
					writer.Write(",\n");

				if (detail != null)
					detail.Append(pair.Key).Append(":\n");

				WriteKey(pair.Key);
				WriteObject(pair.Value, detail);
			}
			EndObject();
		}



		/// <summary>
		/// The key and value types are read per entry from the pair's Key and Value getters.
		/// Non-string keys are wrapped in quotes so the key is still a JSON string; ReadDict
		/// expects the same form.
		/// </summary>
		public void WriteDict(object dict)
		{
			BeginObject();
			bool first = true;
			MethodInfo getKey = null, getValue = null;
			Type keyType = null, valueType = null;
			foreach (object kv in dict as IEnumerable)
			{
				if (first)
					first = false;
				else
					writer.Write(',');
				Type typeKV = kv.GetType();
				getKey = typeKV.GetMethod("get_Key");
				getValue = typeKV.GetMethod("get_Value");
				keyType = getKey.ReturnType;
				valueType = getValue.ReturnType;
				object key = getKey.Invoke(kv, new object[] {} );
				object value = getValue.Invoke(kv, new object[] {} );
				if (keyType == typeof (string)) // string specially optimized
				{
					if (value == null)
						throw new FormatException();
					WriteKey(key as string);
				}
				else
				{
					writer.Write('"');
					Serialize(keyType, key);
					writer.Write("\":");
				}
				Serialize(valueType, value);
			}
			EndObject();
		}


		/// <summary>
		/// Passing a Type writes its static fields; any other object writes its instance fields.
		/// DeclaredOnly means fields of base classes are not written.
		/// </summary>
		public void WriteObject(object graph, StringBuilder detail = null)
		{
			if (graph == null)
			{
				writer.Write("null");
				return;
			}				
			FieldInfo[] fields;

			if (graph is Type)
			{
				fields = (graph as Type).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			}
			else
			{
				fields = graph.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			}

				BeginObject();
				bool first = true;
				foreach (FieldInfo field in fields)
					if (!field.IsLiteral && !field.IsNotSerialized && !field.IsSpecialName && !field.IsFamilyOrAssembly &&
						!field.Name.StartsWith("<"))
					{
                        // This field is never written.
                        if (field.Name == "_msg_id") continue;

						if (Supported(field.FieldType))
						{
							// The first flag puts a comma only between fields that are actually
							// written, so skipped fields leave no stray separators.
							if (!first)
								writer.Write(",");
							if (detail != null)
								detail.AppendFormat("\t{0}: {1}\n", field.Name, field.GetValue(graph));
							writer.Write("\"{0}\":", field.Name);
							Serialize(field.FieldType, field.GetValue(graph));
							first = false;
						}
						else
						{
							if (detail != null)
								detail.AppendFormat("\t[ignored] {0}: {1}\n", field.Name, field.GetValue(graph));
							continue;
						}
					}
				EndObject();
		}
	}

	public class JsonObjectReader
	{
		static Dictionary<char, char> Unescapes = new Dictionary<char, char>();
		static JsonObjectReader()
		{
			for (int i = 0; i < RawEscapeData.Length; i += 2)
				Unescapes.Add(RawEscapeData[i + 1], RawEscapeData[i]);
		}
		
		readonly TextReader reader;
		
		public JsonObjectReader(TextReader reader)
		{
			this.reader = reader;
		}


		public void BeginObject()
		{
			AssertToken('{');
		}

		/// <summary>
		/// Reads a bare token up to a delimiter or whitespace without consuming the delimiter. Used
		/// for true/false and for skipping unknown values.
		/// </summary>
		public string ReadLiterial()
		{
			SkipSpace();
			StringBuilder sb = new StringBuilder();
			while(true)
			{
				if (reader.Peek() < 0)
					throw new FormatException("End of input inside a value");
				char ch = (char)reader.Peek();
				if (",}]\" \t\r\n".Contains(ch))
					return sb.ToString();
				sb.Append(ch);
				reader.Read();
			}
		}
		public string ReadString()
		{
			AssertToken('"');

			bool escaping = false;
			StringBuilder sb = new StringBuilder();
			for (; ; )
			{
				if (reader.Peek() < 0)
					throw new FormatException("End of input inside a string");
				char ch = (char)reader.Read();
				if (escaping)
				{
					if(ch == 'u')
					{
						char[] chars = new char[4];
						reader.ReadBlock(chars, 0, 4);
						sb.Append((char)int.Parse(new string(chars),NumberStyles.HexNumber));
					}
					else
						sb.Append(Unescapes[ch]);
					escaping = false;
				}
				else if (ch == '\\')
					escaping = true;
				else if (ch == '"')
					return sb.ToString();
				else
					sb.Append(ch);
			}
		}
		
		/// <summary>
		/// Accepts only digits, '.' and '-'. It does not skip leading whitespace, so Deserialize
		/// skips it first.
		/// </summary>
		public string ReadNumber()
		{
			StringBuilder sb = new StringBuilder();
			for (; ; )
			{
				char ch = (char)reader.Peek();
				if ('0' <= ch && ch <= '9' || ch == '.' || ch == '-')
					sb.Append(ch);
				else
					break;
				reader.Read();
			}
			return sb.ToString();
		}
		
		public string ReadKey()
		{
			string key = ReadString();
			AssertToken(':');
			return key;
		}

		public char ReadChar()
		{
			return (char)reader.Read();
		}

		/// <summary>
		/// This is an iterator: nothing is read, not even '[', until the first MoveNext. The caller
		/// must enumerate it fully before reading anything else from the stream.
		/// </summary>
		public IEnumerator<object> ReadArray(Type subType)
		{
			AssertToken('[');
			bool first = true;
			while (PeekToken() != ']')
			{
				if (first)
					first = false;
				else
					AssertToken(',');

				yield return Deserialize(this, subType);
			}
			AssertToken(']');
		}
		
		/// <summary>
		/// Only a leading 'n' is checked before committing. After that, any text other than "null"
		/// throws FormatException.
		/// </summary>
		public bool ReadNull()
		{
            if (PeekToken() != "null"[0])
				return false;
			for (int i = 0; i < "null".Length; i++)
				if (reader.Read() != "null"[i])
					throw new FormatException();
			return true;
		}
		
		/// <summary>
		/// Keys missing from graphDict are skipped. Entries that never appear in the text and
		/// implement ISaveData get SetupData, so absent save sections start from defaults.
		/// </summary>
		public void ReadObjectDict(Dictionary<string, object> graphDict, StringBuilder detail = null)
		{
			HashSet<string> loadedData = new HashSet<string> ();
			BeginObject();
			bool first = true;
			while (PeekToken() != '}')
			{
				if (first)
					first = false;
				else
					AssertToken(',');
				string key = ReadKey();
				if (graphDict.ContainsKey(key))
				{
					if (detail != null)
						detail.Append(key).AppendLine(": ");
					ReadObject(graphDict[key], detail);
				}
				else
				{
					BypassValue();
				}
				loadedData.Add (key);
			}

			// Consumes the closing '}'; PeekToken has already skipped the whitespace before it.
			reader.Read();

			foreach ( var entryPair in graphDict)
			{
				if ( loadedData.Contains(entryPair.Key) == false )
				{
					if ( entryPair.Value is ISaveData )
						(entryPair.Value as ISaveData).SetupData();
				}
			}
		}


		/// <summary>
		/// Lazy like ReadArray: the closing '}' is consumed only when enumeration completes.
		/// </summary>
		public IEnumerable<KeyValuePair<object,object>> ReadDict(Type keyType, Type valueType)
		{
			BeginObject();
			bool first = true;
			while (PeekToken() != '}')
			{
				if (first)
					first = false;
				else
					AssertToken(',');
				object key;
				if (keyType == typeof (string)) // optimize string key case (no need to dynamic deserialization)
					key = ReadKey();
				else
				{
					AssertToken('"');
					key = Deserialize(this, keyType);
					AssertToken('"');
					AssertToken(':');
				}
				object value = Deserialize(this, valueType);
				yield return new KeyValuePair<object,object>(key, value);
			}
			reader.Read();
		}
		
		public void AssertToken(char token)
		{
			char actual = ReadToken();
			if (token != actual)
			{
				string line;
				// Reads up to 11 further characters to give context in the error message.
				char[] buf = new char[11];
				reader.Read(buf, 0, buf.Length);
				line = new string(buf);
				throw new FormatException(string.Format("Assert token '{0}' got '{1}', next: \"{2}\"", token, actual, line));
			}
		}

		public char ReadToken()
		{
			SkipSpace();
			return (char)reader.Read();
		}

		public char PeekToken()
		{
			SkipSpace();
			return (char)reader.Peek();
		}
		
		public void SkipSpace()
		{


			for (; ; )
			{
				char ch = (char)reader.Peek();
				if (" \t\r\n".IndexOf(ch) >= 0)
					reader.Read();
				else
					break;
			}
		}
		
		public void BypassValue()
		{
			switch ( reader.Peek())
			{
				case '"' :
					ReadString();
					break ;
				case '[':
					BypassArray();
					break;
				case '{':
					BypassObject();
					break;
				default:
					ReadLiterial();
					break;
			}
		}
		
		public void BypassArray()
		{
			AssertToken('[');
			bool first = true;
			while (PeekToken() != ']')
			{
				if (first)
					first = false;
				else
					AssertToken(',');
				BypassValue();
			}
			reader.Read();
		}
		
		public void BypassObject()
		{
			BeginObject();
			bool first = true;
			while (PeekToken() != '}')
			{
				if (first)
					first = false;
				else
					AssertToken(',');
				ReadKey();
				BypassValue();
			}
			reader.Read();
		}

		/// <summary>
		/// Unlike WriteObject, this also collects inherited fields. ToDictionary throws
		/// ArgumentException if two of them share a name.
		/// </summary>
		public void ReadObject(object graph, StringBuilder detail = null)
		{
            FieldInfo[] fields;

			if (graph is Type)
			{
				fields = (graph as Type).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			}
			else
			{
                fields = graph.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			}

            Dictionary<string, FieldInfo> fieldsDict = fields.ToDictionary(f => f.Name);

			BeginObject();
			bool first = true;
			while (PeekToken() != '}')
			{
				if (first)
					first = false;
				else
					AssertToken(',');
				string key = ReadKey();

				object value = null;
				// A key is applied only if it names a field whose type has a filter with a
				// Deserialize function; otherwise its value is skipped and a warning is logged.
				if (fieldsDict.ContainsKey(key) && Supported(fieldsDict[key].FieldType) && 
					filters.Any(f => f.Supported(fieldsDict[key].FieldType) && f.Deserialize != null))
				{
					FieldInfo field = fieldsDict[key];
					value = Deserialize(this, field.FieldType);
					field.SetValue(graph, value);
					if (detail != null)
						detail.AppendFormat("\t{0}: {1}\n", key, value);
				}
				else
				{
					BypassValue();
					UnityEngine.Debug.LogWarning(string.Format("NotSupported, k: {0}, v: {1}", key, value));
				}
			}
			reader.Read();
		}

		
		
		/// <summary>
		/// Skips whitespace first because readers such as ReadNumber and ReadChar do not. Throws
		/// FormatException when no filter accepts the type.
		/// </summary>
		public static object Deserialize(JsonObjectReader reader, Type type)
		{
			reader.SkipSpace();
			foreach (var filter in filters)
				if (filter.Supported(type))
					return filter.Deserialize(reader, type);
			throw new FormatException();
		}
	}
}
