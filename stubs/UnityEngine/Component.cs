// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity engine): the component model, enabled
// with OnEnable/OnDisable, coroutines (StartCoroutine/StopCoroutine) and Invoke/InvokeRepeating/CancelInvoke.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		internal override string GetName() => owner != null ? owner.name : base.GetName();

		internal override void SetName(string value)
		{
			if (owner != null)
				owner.name = value;
			else
				base.SetName(value);
		}

		public T GetComponent<T>() => owner.GetComponent<T>();

		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>(false);
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				if (this is MonoBehaviour script)
					EngineHost.EnabledChanged(script);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && !destroyed && owner != null && owner.Live; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakened;
		internal bool started;
		internal bool enabledState;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = EngineHost.CallMethod(this, methodName, value, value != null);
			IEnumerator routine = result as IEnumerator;
			return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.methodName == methodName);

		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
	}
}
