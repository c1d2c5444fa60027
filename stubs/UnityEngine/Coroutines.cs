// Stand-in for UnityEngine's yield instructions (Unity engine): Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation, resumed by the player loop in EngineHost.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitFor;
		internal int yieldFrame;
		internal float deadline;
		internal Coroutine nested;
		internal bool done;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;

		public bool MoveNext() => keepWaiting;

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitUntil;

		public WaitForSecondsRealtime(float time) => waitUntil = Time.realtimeSinceStartup + time;

		public override bool keepWaiting => Time.realtimeSinceStartup < waitUntil - 1e-5f;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal float progressValue;
		internal bool done;

		internal AsyncOperation()
		{
		}

		public bool isDone => done;
		public bool allowSceneActivation { get; set; } = true;
	}
}
