/*
 * Holds a table of type filters that decide whether a type can be written to JSON and how its
 * values are written and read. Each filter pairs a predicate with a write action on
 * JsonObjectWriter and a read function on JsonObjectReader. The array, dictionary, collection and
 * object filters call Supported on their element, value and field types. Their read and write
 * steps go back through the writer and reader for each item, so support and serialization follow
 * the nested structure of the type.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

public partial class JsonBindingSerializer
{
	struct JsonSerializeFilter
	{
		public Func<Type, bool> Supported;
		public Action<JsonObjectWriter, Type, object> Serialize;
		public Func<JsonObjectReader, Type, object> Deserialize;
	}

	public static bool Supported(Type type)
	{
		// A type is supported if at least one filter accepts it.
		return filters.Any(fi => fi.Supported(type));
	}

	/// <summary>
	/// The bool filter comes before the IsPrimitive filter because bool is also primitive, and
	/// Convert.ToString would write it as "True" rather than the JSON literal.
	/// </summary>
	static List<JsonSerializeFilter> filters = new List<JsonSerializeFilter>()
	{
		   new JsonSerializeFilter
		   {
			   Supported = t => t == typeof (bool),
			   Serialize = (w, t, v) => w.writer.Write((bool)v ? "true" : "false"),
			   Deserialize = (r, t) => {
				   // Only the exact lowercase literals are accepted, and anything else throws
				   // FormatException.
				   string main = r.ReadLiterial();
				   if (main == "true")
					   return true;
				   else if (main == "false")
					   return false;
				   else
					   throw new FormatException();
			   }
		   },
		new JsonSerializeFilter
		{
			Supported = t => t.IsPrimitive,
			Serialize = (w, t, v) => w.writer.Write(Convert.ToString(v, CultureInfo.InvariantCulture)),
			Deserialize = (r, t) => {

				// char has its own reader call, and primitives not listed here, such as IntPtr,
				// fall through to the FormatException at the end.
				if (t == typeof(char))
					return r.ReadChar();
				// Parsing uses the invariant culture to match Convert.ToString on the write side,
				// so 1.5 round-trips as "1.5" whatever the machine's decimal separator is.
				if (t == typeof(sbyte))
					return (sbyte.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(byte))
					return (byte.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(short))
					return (short.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(ushort))
					return (ushort.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(int))
					return (int.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(uint))
					return (uint.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(long))
					return (long.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(ulong))
					return (ulong.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(float))
					return (float.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				if (t == typeof(double))
					return (double.Parse(r.ReadNumber(), CultureInfo.InvariantCulture));
				throw new FormatException();
			}
		},
		new JsonSerializeFilter
		{
			Supported = t => t == typeof (string),
			Serialize = (w, t, v) => w.WriteString(v as string),
			Deserialize = (r, t) => r.ReadString()
		},
		new JsonSerializeFilter
		{
			Supported = t => t.IsArray && Supported(t.GetElementType()),
			Serialize = (w, t, v) => {
				// Elements are comma-separated with no whitespace and each is written with the
				// declared element type, so int[]{1,2} becomes [1,2].
				w.writer.Write('[');
				bool first = true;
				Type elementType = t.GetElementType();
				foreach (object item in v as Array)
				{
					if (!first)
						w.writer.Write(',');
					w.Serialize(elementType, item);
					first = false;
				}
				w.writer.Write(']');
			},
			Deserialize = (r, t) => {
				// A JSON null gives a null array, not an empty one.
				if (r.ReadNull())
					return null;
				var elementType = t.GetElementType();
				var enumerator = r.ReadArray(elementType);
				// Items are buffered because the length is unknown until the enumerator ends, then
				// copied into a typed array of exactly that length.
				var list = new System.Collections.ArrayList();
				while (enumerator.MoveNext())
					list.Add(enumerator.Current);
				var array = Array.CreateInstance(elementType, list.Count);
				for (int i = 0; i < list.Count; i++)
					array.SetValue(list[i], i);
				return array;
			}
		},		
		new JsonSerializeFilter
		{
			Supported = t => t.GetInterface(typeof (IDictionary<,>).FullName) != null && (t.GetGenericArguments()[0] == typeof (string) || t.GetGenericArguments()[0].IsPrimitive) && Supported(t.GetGenericArguments()[1]),
			Serialize = (w, t, v) => w.WriteDict(v),
			Deserialize = (r, t) => {
				if (r.ReadNull())
					return null;
				Type[] genTypes = t.GetGenericArguments();
				// Keys are read with the first generic argument, which the filter restricts to
				// string or a primitive type.
				var dict = r.ReadDict(genTypes[0], genTypes[1]);
				// The dictionary type needs a public parameterless constructor and an Add method
				// taking the key and value types, both found by reflection.
				object inv = t.GetConstructor(System.Type.EmptyTypes).Invoke(new object[]{});
				MethodInfo addMethod = t.GetMethod("Add", genTypes);
				var enumerator = dict.GetEnumerator();
				while(enumerator.MoveNext())
					addMethod.Invoke(inv, new object [] { enumerator.Current.Key, enumerator.Current.Value });
				return inv;
			}
		},
		

		new JsonSerializeFilter
		{
			Supported = t => t.GetInterface(typeof (ICollection<>).FullName) != null && Supported(t.GetGenericArguments()[0]),
			Serialize = (w, t, v) => {
				w.writer.Write('[');
				bool first = true;
				// The item type is the first generic argument of the collection type, so a
				// List<int> writes each item as int.
				Type subType = t.GetGenericArguments()[0];
				foreach (object item in v as IEnumerable)
				{
					if (!first)
						w.writer.Write(',');
					w.Serialize(subType, item);
					first = false;
				}
				w.writer.Write(']');
			},
			Deserialize = (r, t) => {
				if (r.ReadNull())
					return null;
				Type[] genTypes = t.GetGenericArguments();
				var subType = r.ReadArray(genTypes[0]);

				// As with dictionaries, a public parameterless constructor and an Add taking the
				// generic argument are required.
				object inv = t.GetConstructor(System.Type.EmptyTypes).Invoke(new object[]{});
				MethodInfo addMethod = t.GetMethod("Add", genTypes);

				while(subType.MoveNext())
					addMethod.Invoke(inv, new object [] { subType.Current });
				return inv;
			}
		},
		new JsonSerializeFilter
		{
			Supported = t => t.IsEnum,
			Serialize = (w, t, v) => w.WriteString (v.ToString ()),
			Deserialize = (r, t) => Enum.Parse(t,r.ReadString())
		},
		new JsonSerializeFilter
		{
			Supported = t => !t.IsArray && ((t.Namespace == "ZaldeZo" && !t.IsEnum) || (t.IsSerializable && t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).All(f => f.IsNotSerialized || Supported(f.FieldType)))),
			Serialize = (w, t, v) => w.WriteObject(v),
			Deserialize = (r, t) => {
				if (r.ReadNull())
					return null;
				// Objects are accepted when they are non-enum types in namespace ZaldeZo, or
				// serializable types whose fields are each NonSerialized or supported. Non-public
				// parameterless constructors are found too, and ReadObject then fills the new
				// instance.
				var ret = t.GetConstructor(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(new object[]{});			
				r.ReadObject(ret);
				return ret;
			}
		}
	};
}
