// The host's "call" command: calls a public method or property of a game manager's static
// Instance, as the game's screens do, and prints what it returns (a field is read):
// "call SaveManager.AddOwnedCharacter Chloe", "call SaveManager.MasterVolume 0.5",
// "call SaveManager.GetLevelProgress 0 1". An argument is a number, a word, an enum name, a comma
// list for a list, or comma numbers for a struct (7,0).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Every lookup goes through a type's public static Instance, so only classes that expose one
	/// can be reached, and each member is read from or invoked on that single object.
	/// </summary>
	public static class Calls
	{
		public static void Call(string argument, TextWriter output)
		{
			string[] words = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// The last dot splits type from member, so a namespaced type keeps its inner dots:
			// "SaveManager.MasterVolume" gives dot 11, type "SaveManager", member "MasterVolume".
			// A word with no dot, or one that starts with a dot, yields no type and prints "no".
			int dot = words.Length > 0 ? words[0].LastIndexOf('.') : -1;
			// Types are looked up by full name only in the assembly that holds SaveManager.
			Type type = dot > 0 ? typeof(SaveManager).Assembly.GetType(words[0].Substring(0, dot)) : null;
			PropertyInfo instance = type == null ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
			if (instance == null)
			{
				output.WriteLine("no " + argument);
				return;
			}
			string name = words[0].Substring(dot + 1);
			string[] args = words.Skip(1).ToArray();
			// A public field is only ever read, and only when no arguments follow. With arguments,
			// the same name falls through to properties and methods.
			FieldInfo field = type.GetField(name);
			if (field != null && args.Length == 0)
			{
				output.WriteLine(words[0] + " = " + Format(field.GetValue(instance.GetValue(null))));
				return;
			}
			PropertyInfo property = type.GetProperty(name);
			// A property is read with no arguments and written through its setter otherwise; a
			// missing accessor is null and is skipped below. Methods must accept the argument
			// count: "GetLevelProgress 0 1" fits a method with two required parameters, or one
			// required and one optional. Overloads are tried in GetMethods order, and the first
			// whose arguments all convert is used.
			IEnumerable<MethodInfo> methods = property != null ? new[] { args.Length == 0 ? property.GetMethod : property.SetMethod }
				: type.GetMethods().Where(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
			foreach (MethodInfo method in methods)
			{
				object[] values;
				if (method == null || !TryConvert(args, method.GetParameters(), out values))
					continue;
				// Instance is read again for each call. Static methods get a null target.
				object result = method.Invoke(method.IsStatic ? null : instance.GetValue(null), values);
				// One frame runs before the reply, so the scene has reacted to the call by the
				// time it is printed.
				Engine.Step();
				output.WriteLine(words[0] + (method.ReturnType == typeof(void) ? " done" : " = " + Format(result)));
				return;
			}
			output.WriteLine("no " + argument);
		}

		static bool TryConvert(string[] args, ParameterInfo[] parameters, out object[] values)
		{
			values = new object[parameters.Length];
			try
			{
				for (int i = 0; i < parameters.Length; i++)
					values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : Type.Missing;
				return true;
			}
			catch (Exception)
			{
				// Any conversion failure only means this overload does not fit, and the caller
				// moves on to the next one.
				return false;
			}
		}

		static object Convert(string text, Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, text, true);
			if (type.IsPrimitive || type == typeof(string))
				return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			// Every remaining type is read as comma parts. "1,2,3" becomes a List<int> by
			// converting each part in turn with the element type.
			string[] parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (string part in parts)
					list.Add(Convert(part, type.GetGenericArguments()[0]));
				return list;
			}
			// Any other type is built with the constructor whose parameter count equals the number
			// of parts, so "7,0" needs a two-parameter constructor. First throws when none exists,
			// and TryConvert turns that into a failed match.
			ConstructorInfo constructor = type.GetConstructors().First(c => c.GetParameters().Length == parts.Length);
			return constructor.Invoke(parts.Select((part, i) => Convert(part, constructor.GetParameters()[i].ParameterType)).ToArray());
		}

		// Lists as their items, the game's save records as their fields (unless they name themselves).
		static string Format(object value)
		{
			// The order of checks matters: a string is also IEnumerable, and a dictionary is also
			// IEnumerable, so both are tested before the generic list case.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
			if (value is Component component)
				return component.name + (component.gameObject.activeInHierarchy ? " active" : " inactive");
			if (value is IDictionary dictionary)
				return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(key => Format(key) + ": " + Format(dictionary[key]))) + "}";
			if (value is IEnumerable items)
				return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
			FieldInfo[] fields = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			// A type with no public fields, or one that declares its own ToString, prints as
			// itself rather than field by field.
			if (fields.Length == 0 || value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == value.GetType())
				return value.ToString();
			return "{" + string.Join(" ", fields.Select(field => field.Name + "=" + Format(field.GetValue(value)))) + "}";
		}
	}
}
