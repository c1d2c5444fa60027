// Stand-in for UnityEngine's built-in components (Unity engine): Camera (orthographic screen/viewport/world mapping),
// Canvas, Animator (current state and its time), AudioSource (plays for clip.length), ParticleSystem, Renderer and
// SpriteRenderer (bounds from the sprite or set by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float? aspectValue;

		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public float pixelWidth => rect.width * (targetTexture != null ? targetTexture.width : Screen.width);
		public float pixelHeight => rect.height * (targetTexture != null ? targetTexture.height : Screen.height);

		public float aspect
		{
			get { return aspectValue ?? (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
			set { aspectValue = value; }
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					if (!go.Live || go.tag != "MainCamera")
						continue;
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		float OriginX => rect.x * (targetTexture != null ? targetTexture.width : Screen.width);
		float OriginY => rect.y * (targetTexture != null ? targetTexture.height : Screen.height);

		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3((position.x - OriginX) / pixelWidth, (position.y - OriginY) / pixelHeight, position.z);

		public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(OriginX + position.x * pixelWidth, OriginY + position.y * pixelHeight, position.z);

		/// <summary>
		/// This maps as an unrotated orthographic camera looking along +z, so the camera's rotation
		/// and perspective are ignored; Unity's Camera takes both into account.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x * 2f - 1f) * orthographicSize * aspect, eye.y + (position.y * 2f - 1f) * orthographicSize, eye.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(((position.x - eye.x) / (orthographicSize * aspect) + 1f) / 2f, ((position.y - eye.y) / orthographicSize + 1f) / 2f, position.z - eye.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
	}

	public enum RenderMode
	{
		ScreenSpaceCamera = 1
	}

	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName;

		internal AnimatorStateInfo(string stateName, float normalizedTime)
		{
			this.stateName = stateName;
			this.normalizedTime = normalizedTime;
		}

		public float normalizedTime { get; }

		public bool IsName(string name) => !string.IsNullOrEmpty(stateName) && (name == stateName || name == "Base Layer." + stateName);
	}

	public class Animator : Behaviour
	{
		string stateName = "";
		float stateSeconds;
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public float speed { get; set; } = 1f;

		static float Length(string state) => EngineHost.AnimationLengths.TryGetValue(state, out float seconds) && seconds > 0f ? seconds : 1f;

		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (stateName == this.stateName)
					return;
				normalizedTime = 0f;
			}
			this.stateName = stateName;
			stateSeconds = normalizedTime * Length(stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(stateName, stateSeconds / Length(stateName));
		}

		/// <summary>
		/// Bools are only stored here and drive no transitions; in Unity, parameters set this way
		/// feed the controller's transition conditions.
		/// </summary>
		public void SetBool(string name, bool value) => bools[name] = value;

		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

		internal void Advance(float deltaTime)
		{
			if (!enabled || stateName.Length == 0)
				return;
			stateSeconds += deltaTime * speed;
			if (stateSeconds >= Length(stateName) && EngineHost.AnimationTransitions.TryGetValue(stateName, out string next))
			{
				stateSeconds -= Length(stateName);
				stateName = next;
			}
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float time { get; set; }
		public bool isPlaying => playing && clip != null && isActiveAndEnabled && time < clip.length;

		public void Play()
		{
			playing = true;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		internal void Advance(float deltaTime)
		{
			if (!playing || clip == null || !enabled)
				return;
			time += deltaTime * Math.Abs(pitch);
			if (time >= clip.length)
				Stop();
		}
	}

	/// <summary>
	/// Play and Stop do nothing here, whereas Unity's ParticleSystem starts and stops emitting.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class Renderer : Component
	{
		internal Bounds? boundsValue;

		public Bounds bounds
		{
			get { return boundsValue ?? LocalBounds(); }
			set { boundsValue = value; }
		}

		internal virtual Bounds LocalBounds() => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		/// <summary>
		/// The size here is scaled but not rotated, so a rotated sprite keeps its unrotated extent;
		/// Unity's renderer bounds enclose the rotated sprite.
		/// </summary>
		internal override Bounds LocalBounds()
		{
			if (sprite == null)
				return base.LocalBounds();
			Bounds local = sprite.bounds;
			Vector3 scale = transform.lossyScale;
			Vector3 abs = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
			return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, abs));
		}
	}
}
