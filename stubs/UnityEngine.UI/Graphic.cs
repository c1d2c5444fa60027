// Stand-in for UnityEngine.UI's Graphic, Image, Text and RawImage (Unity UI): plain fields with Unity's defaults.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class Image : Graphic
	{
		float m_FillAmount = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
		}
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}
}
