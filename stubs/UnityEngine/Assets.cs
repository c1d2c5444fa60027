// Stand-in for UnityEngine's asset types (Unity engine): TextAsset, Texture, Texture2D, RenderTexture, Sprite,
// ImageConversion.LoadImage (size read from the PNG/JPEG header), AudioClip and RuntimeAnimatorController.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(string text) => data = Encoding.UTF8.GetBytes(text ?? "");

		internal TextAsset(byte[] bytes) => data = bytes;

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString() => text;
	}

	public class Texture : Object
	{
		internal int widthValue;
		internal int heightValue;

		public int width => widthValue;
		public int height => heightValue;
	}

	public sealed class Texture2D : Texture
	{
		internal byte[] imageData;

		public Texture2D(int width, int height)
		{
			widthValue = width;
			heightValue = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			widthValue = width;
			heightValue = height;
		}
	}

	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

		/// <summary>
		/// Here any non-empty data returns true and only the size is read, and the old size is kept
		/// when no PNG or JPEG size is found; Unity decodes the pixels and returns false for data
		/// it cannot load.
		/// </summary>
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0)
				return false;
			tex.imageData = data;
			if (ReadSize(data, out int width, out int height))
			{
				tex.widthValue = width;
				tex.heightValue = height;
			}
			return true;
		}

		static int BigEndian(byte[] d, int at, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
				value = (value << 8) | d[at + i];
			return value;
		}

		static bool ReadSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = BigEndian(d, 16, 4);
				height = BigEndian(d, 20, 4);
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 9 < d.Length)
			{
				byte marker = d[i + 1];
				if (d[i] != 0xFF || marker == 0xFF)
					i++;
				else if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = BigEndian(d, i + 5, 2);
					width = BigEndian(d, i + 7, 2);
					return true;
				}
				else if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
					i += 2;
				else
					i += 2 + BigEndian(d, i + 2, 2);
			}
			return false;
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D textureValue;
		Rect rectValue;
		Vector2 pivotValue;
		float pixelsPerUnitValue;

		Sprite()
		{
		}

		public Texture2D texture => textureValue;
		public Rect textureRect => rectValue;

		public Bounds bounds
		{
			get
			{
				Vector2 size = rectValue.size / pixelsPerUnitValue;
				Vector2 center = new Vector2(rectValue.width / 2f - pivotValue.x, rectValue.height / 2f - pivotValue.y) / pixelsPerUnitValue;
				return new Bounds(center, new Vector3(size.x, size.y, 0f));
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite
			{
				textureValue = texture,
				rectValue = rect,
				pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				pixelsPerUnitValue = pixelsPerUnit,
				name = texture != null ? texture.name : ""
			};
		}
	}

	public sealed class AudioClip : Object
	{
		int samplesValue;
		int frequencyValue;

		AudioClip()
		{
		}

		public float length => frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samplesValue = lengthSamples, frequencyValue = frequency };
	}

	public class RuntimeAnimatorController : Object
	{
		protected RuntimeAnimatorController()
		{
		}
	}
}
