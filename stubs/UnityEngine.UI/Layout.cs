// Stand-in for UnityEngine.UI's ScrollRect, LayoutElement, GridLayoutGroup and GraphicRaycaster (Unity UI):
// plain settings with Unity's defaults; no layout is computed.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
	}

	public class LayoutElement : MonoBehaviour
	{
		public float minWidth { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { FixedColumnCount = 1, FixedRowCount = 2 }

		int m_ConstraintCount = 2;

		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
		public Axis startAxis { get; set; }
		public Constraint constraint { get; set; }

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = System.Math.Max(1, value); }
		}
	}

	/// <summary>
	/// This class is empty here, whereas Unity's GraphicRaycaster hit-tests the canvas's graphics
	/// for pointer events.
	/// </summary>
	public class GraphicRaycaster : MonoBehaviour
	{
	}
}
