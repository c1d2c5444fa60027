// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (TextMesh Pro package): plain text and font size.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		public virtual string text { get; set; } = "";
		public float fontSize { get; set; } = 36f;
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
