// Stand-in for UnityEngine's Transform and RectTransform (Unity engine): parent, child order, Find by relative path,
// local/world position and scale along the parent chain (rotation is kept but treated as identity), and the
// RectTransform layout values as plain values (anchoredPosition is localPosition x,y).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		internal Vector3 localScaleValue = Vector3.one;
		internal Quaternion localRotationValue = Quaternion.identity;

		protected Transform()
		{
		}

		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef != null)
					t = t.parentRef;
				return t;
			}
		}

		public int childCount => children.Count;

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		/// <summary>
		/// This stub reads and writes the stored local rotation directly and never combines it with
		/// the parents' rotations. Unity's rotation is the world rotation built from the whole
		/// parent chain, so the two differ whenever a parent is rotated.
		/// </summary>
		public Quaternion rotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 lossyScale
		{
			get { return parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); }
		}

		public Vector3 position
		{
			get { return parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
			set { localPositionValue = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);

		public Vector3 InverseTransformPoint(Vector3 point) => Divide(point - position, lossyScale);

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);

		public void Translate(Vector3 translation) => position = position + translation;

		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentRef)
				return;
			for (Transform t = parent; t != null; t = t.parentRef)
				if (t == this)
					throw new UnityException("Cannot make a transform a child of itself or of its descendants.");
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			List<KeyValuePair<GameObject, bool>> before = EngineHost.CaptureLive(owner);
			AttachRaw(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				localScaleValue = parentRef == null ? worldScale : Divide(worldScale, parentRef.lossyScale);
			}
			EngineHost.ApplyLive(before);
		}

		internal void AttachRaw(Transform parent)
		{
			parentRef?.children.Remove(this);
			parentRef = parent;
			parent?.children.Add(this);
		}

		internal void ReplaceWith(Transform replacement)
		{
			replacement.owner = owner;
			replacement.CopyLocal(this);
			replacement.parentRef = parentRef;
			if (parentRef != null)
				parentRef.children[parentRef.children.IndexOf(this)] = replacement;
			replacement.children = children;
			foreach (Transform child in children)
				child.parentRef = replacement;
			owner.components[owner.components.IndexOf(this)] = replacement;
			owner.transformRef = replacement;
			destroyed = true;
		}

		internal virtual void CopyLocal(Transform source)
		{
			localPositionValue = source.localPositionValue;
			localScaleValue = source.localScaleValue;
			localRotationValue = source.localRotationValue;
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
				throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public void SetSiblingIndex(int index)
		{
			// A transform with no parent keeps its place unchanged here. In Unity, root transforms
			// are reordered among the scene's other root objects.
			if (parentRef == null)
				return;
			parentRef.children.Remove(this);
			parentRef.children.Insert(Math.Max(0, Math.Min(index, parentRef.children.Count)), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				current = current.children.Find(child => child.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public Transform FindChild(string name) => Find(name);

		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		internal override void CopyLocal(Transform source)
		{
			base.CopyLocal(source);
			if (source is RectTransform r)
			{
				sizeDelta = r.sizeDelta;
				offsetMin = r.offsetMin;
				offsetMax = r.offsetMax;
			}
		}
	}
}
