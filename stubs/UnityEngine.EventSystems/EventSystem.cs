// Stand-in for UnityEngine.EventSystems (Unity UI): EventSystem (current = the last enabled one, selected object),
// the pointer down/up handler interfaces and PointerEventData.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(system => system == null);
				return systems.Count > 0 ? systems[systems.Count - 1] : null;
			}
			set
			{
				systems.Remove(value);
				if (value != null)
					systems.Add(value);
			}
		}

		public GameObject currentSelectedGameObject { get; set; }

		protected virtual void OnEnable()
		{
			current = this;
		}

		protected virtual void OnDisable()
		{
			systems.Remove(this);
		}
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	/// <summary>
	/// Pointer data holds no position or button here, unlike Unity's PointerEventData.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}
}
