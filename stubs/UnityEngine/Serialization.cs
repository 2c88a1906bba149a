// Stand-in for the engine's serializer, as Instantiate uses it: public and [SerializeField] fields,
// arrays and lists copied, [Serializable] classes copied by value, references into the copied
// hierarchy pointed at the copies. Every other field keeps its initial value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				// The engine's own components keep all their state; the scripts' follow the rules.
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engineType && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!engineType && !Serializable(f.FieldType)) continue;
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			// Nested lists pass this check and get copied, unlike Unity, whose serializer skips
			// lists or arrays whose elements are themselves lists or arrays.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object Copy(object value, Dictionary<object, object> map)
		{
			// A null field of a [Serializable] class stays null in this stub, unlike Unity, which
			// serializes such a field as a new instance.
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(Copy(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(Copy(item, map));
				return copy;
			}
			if (value is Delegate || !t.IsSerializable) return value;
			object byValue = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(All))
					if (!f.IsNotSerialized) f.SetValue(byValue, Copy(f.GetValue(value), map));
			return byValue;
		}
	}
}
