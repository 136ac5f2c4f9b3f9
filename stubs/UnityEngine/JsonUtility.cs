// Stand-in for the Unity engine: JsonUtility over public and [SerializeField] fields (no properties), handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's JsonUtility by running Newtonsoft.Json with a resolver that sees only the
	/// fields the engine would serialize, base-class fields first. After each read, it fills null
	/// list, array and serializable-class fields with new instances.
	/// </summary>
	public static class JsonUtility
	{
		private class FieldsOnlyResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				// Base-class fields first, each class's in declaration order.
				return SerializedFields(objectType).OrderBy(f => Depth(f.DeclaringType)).Cast<MemberInfo>().ToList();
			}

			private static int Depth(Type t)
			{
				int depth = 0;
				for (; t != null; t = t.BaseType)
					depth++;
				return depth;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}
		}

		private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnlyResolver(),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		// The fields the engine serializes: public or [SerializeField], not [NonSerialized], not readonly.
		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			HashSet<string> names = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (f.IsNotSerialized || f.IsInitOnly || f.IsDefined(typeof(CompilerGeneratedAttribute), false))
						continue;
					if (names.Add(f.Name))
						yield return f;
				}
			}
		}

		private static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
		}

		// As the engine does, a field of a serializable class, list or array type is never left null:
		// it gets a new instance (an empty list or array), down to the engine's depth of 10.
		private static void FillDefaults(object obj, int depth)
		{
			if (obj == null || depth > 10)
				return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(obj);
				if (value == null)
				{
					if (ft.IsArray && ft.GetArrayRank() == 1)
						value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						value = Activator.CreateInstance(ft);
					else if (IsSerializableClass(ft))
						value = Activator.CreateInstance(ft);
					else
						continue;
					f.SetValue(obj, value);
				}
				if (value is System.Collections.IList)
				{
					foreach (object item in (System.Collections.IList)value)
					{
						if (item != null && IsSerializableClass(item.GetType()))
							FillDefaults(item, depth + 1);
					}
				}
				else if (IsSerializableClass(ft))
				{
					FillDefaults(value, depth + 1);
				}
			}
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			// Unity's FromJson throws for types derived from UnityEngine.Object; this stub hands
			// any type to Newtonsoft.
			object result = JsonConvert.DeserializeObject(json, type, s_settings);
			FillDefaults(result, 0);
			return result;
		}

		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			return JsonConvert.SerializeObject(obj, Formatting.None, s_settings);
		}
	}
}
