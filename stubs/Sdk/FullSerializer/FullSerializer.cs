// Stand-in for the FullSerializer JSON library, written from the game's calls (SaveDatabase,
// SerializedLevelDataManager and the [fsObject]/[fsProperty] marks on the saved classes).
// fsData wraps a Newtonsoft JToken. Fields are written: public ones, and any marked [fsProperty]
// (under its name); properties only when marked. Enums are written as names, dictionaries with
// string or enum keys as objects, others as an array of {"Key":…, "Value":…}. No state is kept
// between calls, so one serializer may be used from several threads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public sealed class fsObjectAttribute : Attribute
	{
		public string VersionString;
		public fsMemberSerialization MemberSerialization = fsMemberSerialization.Default;

		public fsObjectAttribute() { }
		public fsObjectAttribute(string versionString) { VersionString = versionString; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : Attribute
	{
		public string Name;

		public fsPropertyAttribute() { }
		public fsPropertyAttribute(string name) { Name = name; }
	}

	public sealed class fsData
	{
		internal readonly JToken Token;

		internal fsData(JToken token) { Token = token; }
	}

	public struct fsResult
	{
		readonly string error;

		internal static readonly fsResult Success = new fsResult();

		fsResult(string error) { this.error = error; }

		internal static fsResult Fail(string message) { return new fsResult(message ?? "failed"); }

		public bool Succeeded { get { return error == null; } }
		public bool Failed { get { return error != null; } }

		public fsResult AssertSuccess()
		{
			if (Failed)
				throw new Exception("FullSerializer: " + error);
			return this;
		}

		// This stand-in raises no warnings, so only a failure throws.
		public fsResult AssertSuccessWithoutWarnings() { return AssertSuccess(); }
	}

	public static class fsJsonParser
	{
		public static fsResult Parse(string input, out fsData data)
		{
			data = null;
			try
			{
				var token = JsonConvert.DeserializeObject<JToken>(input ?? string.Empty,
					new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
				if (token == null)
					return fsResult.Fail("No JSON input");
				data = new fsData(token);
				return fsResult.Success;
			}
			catch (JsonException e)
			{
				return fsResult.Fail(e.Message);
			}
		}
	}

	public static class fsJsonPrinter
	{
		public static string CompressedJson(fsData data) { return data.Token.ToString(Formatting.None); }
	}

	public class fsSerializer
	{
		const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			data = null;
			try
			{
				data = new fsData(Write(instance));
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail(e.Message);
			}
		}

		// A non-null instance is filled in place; a null one is created.
		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			try
			{
				object result = Read(data.Token, typeof(T), instance);
				instance = result == null ? default(T) : (T)result;
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail(e.Message);
			}
		}

		static JToken Write(object value)
		{
			if (value == null)
				return JValue.CreateNull();
			Type type = value.GetType();
			if (type.IsEnum)
				return new JValue(value.ToString());
			if (type.IsPrimitive || value is string || value is decimal)
				return new JValue(value);
			Type[] pair = GenericArgs(type, typeof(IDictionary<,>));
			if (pair != null)
			{
				var dictionary = (IDictionary)value;
				if (IsNameKey(pair[0]))
				{
					var named = new JObject();
					foreach (DictionaryEntry entry in dictionary)
						named[entry.Key.ToString()] = Write(entry.Value);
					return named;
				}
				var entries = new JArray();
				foreach (DictionaryEntry entry in dictionary)
					entries.Add(new JObject { { "Key", Write(entry.Key) }, { "Value", Write(entry.Value) } });
				return entries;
			}
			if (value is IEnumerable)
				return new JArray(((IEnumerable)value).Cast<object>().Select(Write));

			// Objects are written from their runtime type with no "$type" entry, and Read rebuilds
			// the declared type. FullSerializer adds "$type" when the two differ. The "$version"
			// written below is never read back here, while the library uses it to migrate data
			// from an object's previous models.
			var result = new JObject();
			var mark = type.GetCustomAttribute<fsObjectAttribute>();
			if (mark != null && mark.VersionString != null)
				result["$version"] = mark.VersionString;
			foreach (MemberInfo member in Members(type))
				result[NameOf(member)] = Write(GetValue(member, value));
			return result;
		}

		static object Read(JToken token, Type type, object existing)
		{
			if (token == null || token.Type == JTokenType.Null)
				return null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum)
				return Enum.Parse(type, (string)token);
			if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
				return token.ToObject(type);
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				var items = (JArray)token;
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(Read(items[i], element, null), i);
				return array;
			}
			Type[] pair = GenericArgs(type, typeof(IDictionary<,>));
			if (pair != null)
			{
				var dictionary = (IDictionary)New(type);
				if (token is JObject)
				{
					foreach (JProperty property in ((JObject)token).Properties())
						dictionary[Read(new JValue(property.Name), pair[0], null)] = Read(property.Value, pair[1], null);
				}
				else
				{
					foreach (JToken entry in (JArray)token)
						dictionary[Read(entry["Key"], pair[0], null)] = Read(entry["Value"], pair[1], null);
				}
				return dictionary;
			}
			Type[] item = GenericArgs(type, typeof(ICollection<>));
			if (item != null)
			{
				object collection = New(type);
				MethodInfo add = typeof(ICollection<>).MakeGenericType(item).GetMethod("Add");
				foreach (JToken element in (JArray)token)
					add.Invoke(collection, new[] { Read(element, item[0], null) });
				return collection;
			}

			var fields = (JObject)token;
			object result = existing ?? New(type);
			foreach (MemberInfo member in Members(type))
			{
				JToken memberToken;
				if (fields.TryGetValue(NameOf(member), out memberToken))
					SetValue(member, result, Read(memberToken, TypeOf(member), null));
			}
			return result;
		}

		static bool IsNameKey(Type key) { return key == typeof(string) || key.IsEnum; }

		static Type[] GenericArgs(Type type, Type definition)
		{
			Type match = type.GetInterfaces().Concat(new[] { type })
				.FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == definition);
			return match == null ? null : match.GetGenericArguments();
		}

		// Uses the parameterless constructor when there is one (its defaults stand for members the
		// data lacks), otherwise an object with zeroed fields.
		static object New(Type type)
		{
			if (!type.IsValueType && type.GetConstructor(InstanceMembers, null, Type.EmptyTypes, null) == null)
				return RuntimeHelpers.GetUninitializedObject(type);
			return Activator.CreateInstance(type, true);
		}

		/// <summary>
		/// In this stub, properties count only when marked [fsProperty]. FullSerializer by default
		/// also takes public auto-properties.
		/// </summary>
		static IEnumerable<MemberInfo> Members(Type type)
		{
			var mark = type.GetCustomAttribute<fsObjectAttribute>();
			bool optIn = mark != null && mark.MemberSerialization == fsMemberSerialization.OptIn;
			foreach (FieldInfo field in type.GetFields(InstanceMembers))
			{
				if (field.IsDefined(typeof(fsPropertyAttribute)) || (field.IsPublic && !optIn && !field.IsDefined(typeof(NonSerializedAttribute))))
					yield return field;
			}
			foreach (PropertyInfo property in type.GetProperties(InstanceMembers))
			{
				if (property.IsDefined(typeof(fsPropertyAttribute)) && property.CanRead && property.CanWrite
					&& property.GetIndexParameters().Length == 0)
					yield return property;
			}
		}

		static string NameOf(MemberInfo member)
		{
			var mark = member.GetCustomAttribute<fsPropertyAttribute>();
			return mark != null && !string.IsNullOrEmpty(mark.Name) ? mark.Name : member.Name;
		}

		static Type TypeOf(MemberInfo member)
		{
			return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
		}

		static object GetValue(MemberInfo member, object target)
		{
			return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
		}

		static void SetValue(MemberInfo member, object target, object value)
		{
			if (member is FieldInfo)
				((FieldInfo)member).SetValue(target, value);
			else
				((PropertyInfo)member).SetValue(target, value);
		}
	}
}
