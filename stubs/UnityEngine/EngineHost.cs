// Stand-in for Unity's player loop and scene manager (Unity engine), driven by tests and the example through this
// host API: scenes and resources registered by the host, Frame/Run/RunUntil, host input, the script life cycle
// (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy), coroutines, Invoke timers, Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly string[] DefaultScenes = { "Splash", "MainMenu", "LoadingScene", "Level" };
		public static List<string> BuildScenes = new List<string>(DefaultScenes);
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitCalled;
		public static bool DevelopmentBuild;	// a release build unless the host says otherwise
		public static int ScreenWidth = 1920;
		public static int ScreenHeight = 1080;
		public static float Dpi = 320f;
		/// <summary>
		/// Unity's persistentDataPath stays the same for the app from one run to the next, but this
		/// default is a new temporary folder for each process.
		/// </summary>
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", Environment.ProcessId.ToString());
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
		public static string ApplicationIdentifier = "com.zenvirix.hiddenobjects";
		public static List<string> Logs = new List<string>();
		public static Dictionary<string, float> AnimationLengths = new Dictionary<string, float>();
		public static Dictionary<string, string> AnimationTransitions = new Dictionary<string, string>();	// state -> the state it goes on to when it ends (the controller's exit-time transition)

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Object> bundleAssets = new Dictionary<string, Object>();
		internal static string activeScene = DefaultScenes[0];
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		static string pendingLoad;
		static int deferDepth;
		static bool inFrame;

		sealed class InvokeTimer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float rate;
			public bool cancelled;
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			resources.Clear();
			bundleAssets.Clear();
			scenes.Clear();
			deferred.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			asyncLoads.Clear();
			pendingLoad = null;
			deferDepth = 0;
			inFrame = false;
			BuildScenes = new List<string>(DefaultScenes);
			activeScene = DefaultScenes[0];
			OpenedUrls.Clear();
			QuitCalled = false;
			DevelopmentBuild = false;
			ScreenWidth = 1920;
			ScreenHeight = 1080;
			Dpi = 320f;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			ApplicationIdentifier = "com.zenvirix.hiddenobjects";
			Logs.Clear();
			Debug.logger.logEnabled = true;
			AnimationLengths.Clear();
			AnimationTransitions.Clear();
			AndroidActivity.Calls.Clear();
			ZenvirixCMSBinding.Messages.Clear();
			PlayerPrefs.Clear();
			Resources.cache.Clear();
			Caching.CleanCache();
			AssetBundle.loaded.Clear();
			Physics2D.Clear();
			SceneManager.Clear();
			Time.Reset();
			Input.Reset();
		}

		public static void RegisterScene(string name, Action layout) => scenes[name] = layout;

		public static void RegisterResource(string path, Object asset) => resources[path] = AsAsset(asset);

		public static void RegisterBundleAsset(string bundleName, string assetName, Object asset) => bundleAssets[BundleKey(bundleName, assetName)] = AsAsset(asset);

		internal static string BundleKey(string bundleName, string assetName) => (bundleName + "|" + Path.GetFileNameWithoutExtension(assetName)).ToLowerInvariant();

		public static AudioClip CreateAudioClip(string name, float lengthSeconds) => AudioClip.Create(name, (int)Math.Round(lengthSeconds * 44100), 1, 44100, false);

		static T Deferred<T>(Func<T> build)
		{
			deferDepth++;
			try
			{
				return build();
			}
			finally
			{
				deferDepth--;
			}
		}

		public static void Build(Action layout)
		{
			Deferred<object>(() =>
			{
				layout();
				return null;
			});
			FlushDeferred();
		}

		public static T Prefab<T>(Func<T> build) where T : Object => (T)AsAsset(Deferred(build));

		static Object AsAsset(Object asset)
		{
			GameObject root = (asset as GameObject ?? (asset as Component)?.gameObject)?.transform.root.gameObject;
			if (root != null)
			{
				List<KeyValuePair<GameObject, bool>> before = CaptureLive(root);
				root.isAsset = true;
				ApplyLive(before);
			}
			FlushDeferred();
			return asset;
		}

		static void FlushDeferred()
		{
			if (deferDepth > 0)
				return;
			while (deferred.Count > 0)
			{
				MonoBehaviour[] batch = deferred.ToArray();
				deferred.Clear();
				foreach (MonoBehaviour script in batch)
					ActivateScript(script);
			}
		}

		public static void LoadScene(string name)
		{
			pendingLoad = null;
			foreach (GameObject go in SceneObjects())
				if (go.transformRef.parentRef == null && !go.keepOnLoad && !go.destroyed)
					DestroyNow(go);
			activeScene = name;
			if (scenes.TryGetValue(name, out Action layout))
				Build(layout);
			SceneManager.RaiseSceneLoaded(SceneManager.GetActiveScene());
		}

		internal static void RequestLoad(string name) => pendingLoad = name;

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { sceneName = name };
			asyncLoads.Add(operation);
			return operation;
		}

		public static void Frame(float deltaTime = 0.02f)
		{
			if (inFrame)
				throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
			inFrame = true;
			try
			{
				WWW.WaitForPending(deltaTime);
				Time.Advance(deltaTime);
				foreach (MonoBehaviour script in LiveScripts())
					if (!script.started && script.awakened && script.isActiveAndEnabled)
						StartScript(script);
				// Physics steps exactly once per frame, between Start and Update, whatever the
				// frame length, whereas Unity runs zero or more fixed steps of Time.fixedDeltaTime
				// before Update.
				Physics2D.Step();
				foreach (MonoBehaviour script in LiveScripts())
				{
					if (!script.awakened || !script.isActiveAndEnabled)
						continue;
					if (!script.started)
						StartScript(script);
					if (script.isActiveAndEnabled)
						Call(script, "Update");
				}
				RunInvokes();
				RunCoroutines(false);
				foreach (GameObject go in SceneObjects())
					if (go.Live)
						foreach (Component c in go.components.ToArray())
							if (c is Animator animator)
								animator.Advance(Time.deltaTime);
							else if (c is AudioSource source)
								source.Advance(Time.unscaledDeltaTime);
				foreach (MonoBehaviour script in LiveScripts())
					if (script.started && script.isActiveAndEnabled)
						Call(script, "LateUpdate");
				RunCoroutines(true);
				foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
				{
					if (Time.time < entry.Value - 1e-5f)
						continue;
					destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
				ProcessLoads();
			}
			finally
			{
				Input.EndFrame();
				inFrame = false;
			}
		}

		public static void Run(float seconds, float step = 0.02f)
		{
			for (float elapsed = 0f; elapsed < seconds - 1e-5f; elapsed += step)
				Frame(step);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds, float step = 0.02f)
		{
			for (float elapsed = 0f; !done(); elapsed += step)
			{
				if (elapsed >= maxSeconds - 1e-5f)
					return false;
				Frame(step);
			}
			return true;
		}

		public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);

		public static void MouseDown(Vector3 position, int button = 0) => Input.Mouse(position, button, true);

		public static void MouseUp(Vector3 position, int button = 0) => Input.Mouse(position, button, false);

		public static void MouseMove(Vector3 position) => Input.mousePositionValue = position;

		public static void KeyDown(KeyCode key) => Input.Key(key, true);

		public static void KeyUp(KeyCode key) => Input.Key(key, false);

		public static void ApplicationPause(bool paused)
		{
			MethodInfo method;
			foreach (MonoBehaviour script in LiveScripts())
				if (script.isActiveAndEnabled && (method = FindMethod(script.GetType(), "OnApplicationPause", 1)) != null)
					Invoke(method, script, new object[] { paused });
		}

		public static void LoadPlayerPrefs() => PlayerPrefs.Load();

		internal static void ProcessLoads()
		{
			if (pendingLoad != null)
				LoadScene(pendingLoad);
			foreach (AsyncOperation operation in asyncLoads.ToArray())
			{
				// Progress rises by a fixed 0.45 each frame: 0.45 on the first frame, 0.9 on the
				// second, and the scene switches on the third if activation is allowed. Unity's
				// progress follows the real load instead.
				if (operation.progressValue < 0.9f)
					operation.progressValue = Math.Min(0.9f, operation.progressValue + 0.45f);
				else if (operation.allowSceneActivation)
				{
					asyncLoads.Remove(operation);
					LoadScene(operation.sceneName);
					operation.progressValue = 1f;
					operation.done = true;
				}
			}
		}

		internal static void Register(GameObject go) => objects.Add(go);

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.transformRef.parentRef == null && !go.isAsset && !go.destroyed)
					AddTree(go, list);
			return list;
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transformRef.children)
				AddTree(child.owner, list);
		}

		internal static List<MonoBehaviour> LiveScripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.Live)
					foreach (Component c in go.components)
						if (c is MonoBehaviour script)
							list.Add(script);
			return list;
		}

		internal static List<KeyValuePair<GameObject, bool>> CaptureLive(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			AddTree(go, tree);
			return tree.ConvertAll(g => new KeyValuePair<GameObject, bool>(g, g.Live));
		}

		internal static void ApplyLive(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (KeyValuePair<GameObject, bool> entry in before)
			{
				bool now = entry.Key.Live;
				if (now == entry.Value)
					continue;
				foreach (Component c in entry.Key.components.ToArray())
				{
					if (!(c is MonoBehaviour script))
						continue;
					if (now)
						ActivateScript(script);
					else
					{
						DisableScript(script);
						StopCoroutines(script, co => true);
					}
				}
			}
		}

		internal static void ActivateScript(MonoBehaviour script)
		{
			if (deferDepth > 0)
			{
				deferred.Add(script);
				return;
			}
			if (script.destroyed || !script.owner.Live)
				return;
			if (!script.awakened)
			{
				script.awakened = true;
				Call(script, "Awake");
				if (script.destroyed || !script.owner.Live)
					return;
			}
			if (script.enabledValue && !script.enabledState)
			{
				script.enabledState = true;
				Call(script, "OnEnable");
			}
		}

		static void DisableScript(MonoBehaviour script)
		{
			if (!script.enabledState)
				return;
			script.enabledState = false;
			Call(script, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour script)
		{
			if (script.enabledValue)
				ActivateScript(script);
			else
				DisableScript(script);
		}

		static void StartScript(MonoBehaviour script)
		{
			script.started = true;
			if (Call(script, "Start") is IEnumerator routine)
				StartCoroutine(script, routine, null);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		/// <summary>
		/// An exception from a script's method comes out unwrapped and ends the whole Frame call,
		/// so later scripts miss that frame's step. Unity logs such an exception and goes on with
		/// the other scripts.
		/// </summary>
		static object Invoke(MethodInfo method, object target, object[] args) => method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

		static object Call(MonoBehaviour script, string name)
		{
			MethodInfo method = FindMethod(script.GetType(), name, 0);
			return method == null ? null : Invoke(method, script, null);
		}

		internal static object CallMethod(MonoBehaviour script, string name, object arg, bool hasArg)
		{
			MethodInfo method = hasArg ? FindMethod(script.GetType(), name, 1) : null;
			if (method != null)
				return Invoke(method, script, new[] { arg });
			method = FindMethod(script.GetType(), name, 0);
			if (method == null)
			{
				Debug.LogError("Method " + script.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			return Invoke(method, script, null);
		}

		/// <summary>
		/// Scripts without the method are skipped silently, even when no script has it, whereas
		/// Unity's SendMessage by default logs an error that the message has no receiver.
		/// </summary>
		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
		{
			if (!go.Live)
				return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour script) || script.destroyed)
					continue;
				MethodInfo method = hasArg ? FindMethod(c.GetType(), name, 1) : null;
				if (method != null && (arg == null || method.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
					Invoke(method, script, new[] { arg });
				else if ((method = FindMethod(c.GetType(), name, 0)) != null)
					Invoke(method, script, null);
			}
		}

		internal static void SendCollisionMessage(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray())
			{
				MethodInfo method;
				if (c is MonoBehaviour script && !script.destroyed && (method = FindMethod(c.GetType(), name, 1)) != null)
					Invoke(method, script, new[] { arg });
			}
		}

		internal static void SendMouseMessage(GameObject go, string name)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour script && script.isActiveAndEnabled)
					Call(script, name);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (owner.destroyed || !owner.owner.Live)
			{
				// This is logged as a warning here, whereas Unity reports this message as an
				// error.
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine coroutine)
		{
			bool more;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch
			{
				coroutine.done = true;
				// The exception is passed on to whoever called Step, which ends the frame in
				// progress. Unity logs it, ends only that coroutine and carries on with the frame.
				throw;
			}
			if (coroutine.done)
				return;
			if (!more)
			{
				coroutine.done = true;
				return;
			}
			object wait = coroutine.routine.Current;
			coroutine.waitFor = wait;
			coroutine.yieldFrame = Time.frameCount;
			coroutine.nested = null;
			if (wait is WaitForSeconds seconds)
				coroutine.deadline = Time.time + seconds.seconds;
			else if (wait is IEnumerator inner && !(wait is CustomYieldInstruction))
				coroutine.waitFor = coroutine.nested = StartCoroutine(coroutine.owner, inner, null);
		}

		static bool Ready(Coroutine coroutine, bool endOfFrame)
		{
			object wait = coroutine.waitFor;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || Time.frameCount <= coroutine.yieldFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= coroutine.deadline - 1e-5f;
			if (wait is Coroutine other)
				return other.done;
			if (wait is CustomYieldInstruction custom)
				return !custom.keepWaiting;
			if (wait is AsyncOperation operation)
				return operation.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.done)
					continue;
				if (coroutine.owner.destroyed || !coroutine.owner.owner.Live)
					Stop(coroutine);
				else if (Ready(coroutine, endOfFrame))
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Stop(Coroutine coroutine)
		{
			coroutine.done = true;
			if (coroutine.nested != null)
				Stop(coroutine.nested);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (coroutine.owner == (object)owner && !coroutine.done && match(coroutine))
					Stop(coroutine);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) => invokes.Add(new InvokeTimer { owner = owner, method = method, due = Time.time + time, rate = rate });

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeTimer timer in invokes)
				if (timer.owner == (object)owner && (method == null || timer.method == method))
					timer.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer timer in invokes.ToArray())
			{
				if (timer.cancelled || timer.owner.destroyed)
				{
					timer.cancelled = true;
					continue;
				}
				if (Time.time < timer.due - 1e-5f)
					continue;
				if (timer.rate > 0f)
					timer.due += timer.rate;
				else
					timer.cancelled = true;
				CallMethod(timer.owner, timer.method, null, false);
			}
			invokes.RemoveAll(t => t.cancelled);
		}

		internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				AddTree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour script)
							DisableScript(script);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour script && script.awakened && !script.destroyed)
							Call(script, "OnDestroy");
				go.transformRef.parentRef?.children.Remove(go.transformRef);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
						Forget(c);
				}
				objects.RemoveAll(o => o.destroyed);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component component)
			{
				if (component is MonoBehaviour script)
				{
					DisableScript(script);
					if (script.awakened)
						Call(script, "OnDestroy");
				}
				component.owner.components.Remove(component);
				Forget(component);
			}
			else
				obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour script)
			{
				StopCoroutines(script, co => true);
				CancelInvoke(script, null);
			}
		}
	}
}
