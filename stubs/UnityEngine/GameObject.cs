// Stand-in for UnityEngine.GameObject (Unity engine): name, tag, layer, active state with the script life cycle,
// components (AddComponent/GetComponent...), GameObject.Find by name or path and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		string tagValue = "Untagged";

		/// <summary>
		/// This is a plain field, so any value is kept; Unity's layer property rejects values
		/// outside 0 to 31 with an error.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, typeof(Transform))
		{
		}

		public GameObject(string name, params Type[] components) : this(name, Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
		{
			foreach (Type type in components)
				if (!typeof(Transform).IsAssignableFrom(type))
					AddComponent(type);
		}

		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			transformRef = (Transform)Activator.CreateInstance(transformType, true);
			transformRef.owner = this;
			components.Add(transformRef);
			EngineHost.Register(this);
		}

		public Transform transform => transformRef;
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;

		public string tag
		{
			get { return tagValue; }
			// Any string is accepted as a tag in this stub, unlike Unity, which throws when the
			// tag is not defined in the project's tag list.
			set { tagValue = value; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformRef; t != null; t = t.parentRef)
					if (!t.owner.activeSelfValue)
						return false;
				return true;
			}
		}

		internal bool Live
		{
			get { return !destroyed && activeInHierarchy && !transformRef.root.owner.isAsset; }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			List<KeyValuePair<GameObject, bool>> before = EngineHost.CaptureLive(this);
			activeSelfValue = value;
			EngineHost.ApplyLive(before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transformRef is RectTransform))
					transformRef.ReplaceWith(new RectTransform());
				return transformRef;
			}
			// The DisallowMultipleComponent attribute is not checked in this stub, so a second
			// copy is added, unlike Unity, which refuses it and returns null.
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			Component component = AddComponentRaw(componentType);
			if (component is MonoBehaviour script)
				EngineHost.ActivateScript(script);
			return component;
		}

		internal Component AddComponentRaw(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.owner = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T match && !c.destroyed)
					return match;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T match && !c.destroyed)
					found.Add(match);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transformRef, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.owner.activeInHierarchy)
				return;
			found.AddRange(t.owner.GetComponents<T>());
			foreach (Transform child in t.children)
				Collect(child, includeInactive, found);
		}

		public void SendMessage(string methodName) => EngineHost.SendMessage(this, methodName, null, false);

		public void SendMessage(string methodName, object value) => EngineHost.SendMessage(this, methodName, value, true);

		public static GameObject Find(string name)
		{
			bool anchored = name.StartsWith("/");
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
						continue;
					Transform t = go.transformRef.parentRef;
					int i = parts.Length - 2;
					for (; i >= 0 && t != null && t.name == parts[i]; i--)
						t = t.parentRef;
					if (i < 0 && (t == null || (pass == 1 && !anchored)))
						return go;
				}
			}
			return null;
		}
	}
}
