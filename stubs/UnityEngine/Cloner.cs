// Stand-in for Unity's Object.Instantiate copying (Unity engine): a deep copy of a GameObject hierarchy with its
// components' fields; references into the copied hierarchy are remapped, arrays/lists and plain serializable objects
// are copied, other Objects stay shared (delegates to copied Objects are retargeted, like persistent calls); the
// copy's scripts then wake up as Unity's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);

		internal static Object Instantiate(Object original, Transform parent, Vector3 position, Quaternion rotation) => Instantiate(original, parent, true, position, rotation);

		static Object Instantiate(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				Object asset = original.ShallowCopy();
				map[original] = asset;
				CopyFields(original, asset, original.GetType(), typeof(Object), map);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			List<Component[]> pairs = new List<Component[]>();
			GameObject copy = CopyTree(source, map, pairs);
			copy.name = source.name + "(Clone)";
			foreach (Component[] pair in pairs)
			{
				if (pair[0] is Behaviour behaviour)
					((Behaviour)pair[1]).enabledValue = behaviour.enabledValue;
				CopyFields(pair[0], pair[1], pair[0].GetType(), BaseOf(pair[0]), map);
			}
			copy.activeSelfValue = false;
			List<KeyValuePair<GameObject, bool>> before = EngineHost.CaptureLive(copy);
			copy.activeSelfValue = source.activeSelfValue;
			copy.transformRef.AttachRaw(parent);
			if (place)
			{
				// The rotation is set as a local rotation here, while Unity's Instantiate treats
				// the given position and rotation as world-space values even when a parent is
				// given.
				copy.transformRef.position = position;
				copy.transformRef.localRotationValue = rotation;
			}
			EngineHost.ApplyLive(before);
			return (Object)map[original];
		}

		static Type BaseOf(Component c)
		{
			if (c is MonoBehaviour)
				return typeof(MonoBehaviour);
			return c is Behaviour ? typeof(Behaviour) : typeof(Component);
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component[]> pairs)
		{
			GameObject copy = new GameObject(source.name, source.transformRef.GetType());
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			copy.transformRef.CopyLocal(source.transformRef);
			map[source] = copy;
			map[source.transformRef] = copy.transformRef;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component made = copy.AddComponentRaw(c.GetType());
				map[c] = made;
				pairs.Add(new[] { c, made });
			}
			foreach (Transform child in source.transformRef.children)
				CopyTree(child.owner, map, pairs).transformRef.AttachRaw(copy.transformRef);
			return copy;
		}

		/// <summary>
		/// Every instance field without [NonSerialized] is copied here, including private fields
		/// and dictionaries. Unity's Instantiate carries over only the fields its serializer
		/// handles, such as public or [SerializeField] ones.
		/// </summary>
		static FieldInfo[] Fields(Type type, Type stop)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
					return cached;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false))
							list.Add(f);
				return fieldCache[type] = list.ToArray();
			}
		}

		static void CopyFields(object from, object to, Type type, Type stop, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(type, stop))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			if (value is Object obj)
				return map.TryGetValue(obj, out object mapped) ? mapped : obj;
			Type type = value.GetType();
			if (value is Delegate del)
			{
				Delegate result = null;
				foreach (Delegate single in del.GetInvocationList())
					result = Delegate.Combine(result, single.Target is Object target && map.TryGetValue(target, out object moved)
						? Delegate.CreateDelegate(single.GetType(), moved, single.Method) : single);
				return result;
			}
			if (type.IsPrimitive || type.IsEnum || value is string || value is MemberInfo || value is Pointer)
				return value;
			if (type.IsValueType)
			{
				if (type.Assembly != typeof(Object).Assembly && !IsSystem(type))
					CopyFields(value, value, type, null, map);
				return value;
			}
			if (map.TryGetValue(value, out object done))
				return done;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (array.Rank == 1 && !type.GetElementType().IsPrimitive)
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type, ((IList)value).Count);
				map[value] = list;
				foreach (object item in (IList)value)
					list.Add(Remap(item, map));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
				map[value] = dictionary;
				foreach (DictionaryEntry entry in (IDictionary)value)
					dictionary[Remap(entry.Key, map)] = Remap(entry.Value, map);
				return dictionary;
			}
			if (IsSystem(type) || type.IsDefined(typeof(CompilerGeneratedAttribute), false))
				return value;
			object deep = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			map[value] = deep;
			CopyFields(value, deep, type, null, map);
			return deep;
		}

		static bool IsSystem(Type type)
		{
			string ns = type.Namespace ?? "";
			return type.Assembly == typeof(object).Assembly || ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.");
		}
	}
}
