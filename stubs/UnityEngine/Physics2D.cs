// Stand-in for UnityEngine's 2D physics queries (Unity engine): Collider2D/BoxCollider2D world bounds,
// Physics2D.RaycastAll against those boxes, OnTriggerEnter2D/Stay2D/Exit2D between overlapping colliders each frame
// and OnMouseDown/OnMouseUp for the collider under the main camera's mouse position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal Bounds? boundsValue;

		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			get { return boundsValue ?? WorldBounds(); }
			// Unity's bounds is read-only; this stub's setter pins a fixed box that replaces the
			// computed one.
			set { boundsValue = value; }
		}

		internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		/// <summary>
		/// Only position and lossy scale are used, so rotation and any offset are ignored; Unity's
		/// bounds enclose the rotated, offset box.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			Vector3 scale = transform.lossyScale;
			Vector3 scaled = new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0f);
			return new Bounds(transform.position, scaled);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics2D
	{
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
		static GameObject mouseTarget;

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity);

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in ActiveColliders())
			{
				Bounds b = c.bounds;
				float enter = 0f, exit = distance;
				if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref enter, ref exit))
					continue;
				hits.Add(new RaycastHit2D { collider = c, distance = enter });
			}
			return hits.OrderBy(hit => hit.distance).ThenBy(hit => hit.transform.position.z).ToArray();
		}

		static bool Slab(float start, float dir, float min, float max, ref float enter, ref float exit)
		{
			if (dir == 0f)
				return start >= min && start <= max;
			float t1 = (min - start) / dir, t2 = (max - start) / dir;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}

		static List<Collider2D> ActiveColliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.Live)
					foreach (Component c in go.components)
						if (c is Collider2D collider && collider.enabled)
							list.Add(collider);
			return list;
		}

		static bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

		internal static void Step()
		{
			List<Collider2D> colliders = ActiveColliders();
			Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
			List<(Collider2D, Collider2D)> order = new List<(Collider2D, Collider2D)>();
			// Every overlapping pair of enabled colliders on different objects gets trigger
			// messages here, whatever isTrigger says and with no Rigidbody2D needed; Unity sends
			// OnCollisionEnter2D and related messages for non-trigger pairs.
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i].bounds, colliders[j].bounds))
					{
						now[(colliders[i], colliders[j])] = true;
						order.Add((colliders[i], colliders[j]));
					}
			Dictionary<(Collider2D, Collider2D), bool> previous = contacts;
			contacts = now;
			foreach ((Collider2D a, Collider2D b) in order)
				Send(a, b, previous.ContainsKey((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach ((Collider2D a, Collider2D b) in previous.Keys)
				if (!now.ContainsKey((a, b)))
					Send(a, b, "OnTriggerExit2D");
			SendMouseEvents();
		}

		static void Send(Collider2D a, Collider2D b, string message)
		{
			if (!a.destroyed && a.gameObject.Live)
				EngineHost.SendCollisionMessage(a.gameObject, message, b);
			if (!b.destroyed && b.gameObject.Live)
				EngineHost.SendCollisionMessage(b.gameObject, message, a);
		}

		static void SendMouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Camera camera = Camera.main;
				RaycastHit2D[] hits = camera != null ? RaycastAll(camera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero) : new RaycastHit2D[0];
				mouseTarget = hits.Length > 0 ? hits[0].collider.gameObject : null;
				if (mouseTarget != null)
					EngineHost.SendMouseMessage(mouseTarget, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && mouseTarget != null)
			{
				GameObject target = mouseTarget;
				mouseTarget = null;
				if (target.Live)
					EngineHost.SendMouseMessage(target, "OnMouseUp");
			}
		}

		internal static void Clear()
		{
			contacts.Clear();
			mouseTarget = null;
		}
	}
}
