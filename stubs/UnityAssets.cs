// Stand-in for the Unity engine's assets, audio and rendering components (Resources, WWW,
// Texture2D, Sprite, AudioClip, AudioSource, Camera, Canvas, SpriteRenderer and kin). Assets are
// read from the game folder's Resources/; images are measured with StbImageSharp and screenshots
// are blank JPEGs written with StbImageWriteSharp. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, string> Index;

		// A bare name finds the file of that name, without extension, anywhere under Resources/.
		public static Object Load(string Path)
		{
			if (Index == null)
			{
				Index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string Root = System.IO.Path.Combine(Player.GameFolder, "Resources");
				if (Directory.Exists(Root))
				{
					string[] Files = Directory.GetFiles(Root, "*", SearchOption.AllDirectories);
					Array.Sort(Files, StringComparer.Ordinal);
					foreach (string F in Files)
					{
						Index.TryAdd(System.IO.Path.GetFileNameWithoutExtension(F), F);
					}
				}
			}
			string File;
			if (Path == null || !Index.TryGetValue(Path, out File))
			{
				return null;
			}
			switch (System.IO.Path.GetExtension(File).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					return Texture2D.Load(File);
				case ".wav":
				case ".ogg":
				case ".mp3":
					return AudioClip.Load(File);
				case ".txt":
					TextAsset T = new TextAsset(System.IO.File.ReadAllText(File));
					T.name = Path;
					return T;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public class TextAsset : Object
	{
		readonly string Text;

		public TextAsset(string text)
		{
			Text = text;
		}

		public string text
		{
			get { return Text; }
		}
	}

	public class Font : Object
	{
		public Font(string Name)
		{
			name = Name;
		}
	}

	public enum TextureFormat
	{
		RGB24, RGBA32
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			Pixels = new Color[width * height];
		}

		// Image files are measured, not decoded: the stand-in never draws them.
		internal static Texture2D Load(string File)
		{
			if (!System.IO.File.Exists(File))
			{
				return null;
			}
			using (FileStream S = System.IO.File.OpenRead(File))
			{
				StbImageSharp.ImageInfo? Info = StbImageSharp.ImageInfo.FromStream(S);
				Texture2D T = Info == null ? new Texture2D(1, 1) : new Texture2D(Info.Value.Width, Info.Value.Height);
				T.name = System.IO.Path.GetFileNameWithoutExtension(File);
				return T;
			}
		}

		// Texture2D.Resize: the new size with its format and mip chain kept, the pixels blank.
		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			Pixels = new Color[width * height];
			return true;
		}

		// Nothing is rendered, so the screen reads back blank.
		public void ReadPixels(Rect Source, int DestX, int DestY, bool RecalculateMipMaps)
		{
			Array.Clear(Pixels, 0, Pixels.Length);
		}

		public void Apply()
		{
		}

		public Color[] GetPixels(int MipLevel)
		{
			return new Color[Math.Max(1, width >> MipLevel) * Math.Max(1, height >> MipLevel)];
		}

		public void SetPixels(Color[] Colors)
		{
			Pixels = Colors;
		}

		public byte[] EncodeToJPG()
		{
			byte[] Data = new byte[width * height * 3];
			for (int i = 0; i < Pixels.Length && i * 3 + 2 < Data.Length; i++)
			{
				Data[i * 3] = (byte)(Pixels[i].r * 255);
				Data[i * 3 + 1] = (byte)(Pixels[i].g * 255);
				Data[i * 3 + 2] = (byte)(Pixels[i].b * 255);
			}
			using (MemoryStream S = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(Data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, S, 75);
				return S.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D Texture, Rect R, Vector2 Pivot)
		{
			Sprite S = new Sprite();
			S.texture = Texture;
			S.rect = R;
			return S;
		}
	}

	// Loads a file:/// image at once.
	public class WWW
	{
		readonly string Path;

		public WWW(string Url)
		{
			Path = Url.StartsWith("file:///") ? Url.Substring(8) : Url;
		}

		public bool isDone
		{
			get { return true; }
		}

		public Texture2D texture
		{
			get { return Texture2D.Load(Path); }
		}
	}

	public class AudioClip : Object
	{
		// Seconds; 0 when the file's length is not known, and such a clip plays until stopped.
		public float length { get; private set; }

		// A WAV knows its length from its header.
		internal static AudioClip Load(string File)
		{
			AudioClip C = new AudioClip();
			C.name = System.IO.Path.GetFileNameWithoutExtension(File);
			byte[] B = System.IO.File.ReadAllBytes(File);
			int ByteRate = 0;
			for (int i = 12; i + 8 <= B.Length; i += 8 + BitConverter.ToInt32(B, i + 4))
			{
				string Id = System.Text.Encoding.ASCII.GetString(B, i, 4);
				if (Id == "fmt " && i + 20 <= B.Length)
				{
					ByteRate = BitConverter.ToInt32(B, i + 16);
				}
				else if (Id == "data" && ByteRate > 0)
				{
					C.length = (float)BitConverter.ToInt32(B, i + 4) / ByteRate;
					break;
				}
			}
			return C;
		}
	}

	public class AudioSource : Behaviour
	{
		internal static List<AudioSource> Playing = new List<AudioSource>();

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public float time { get; set; }

		public bool isPlaying
		{
			get { return !Dead && Playing.Contains(this); }
		}

		public void Play()
		{
			time = 0;
			if (clip != null && !Playing.Contains(this))
			{
				Playing.Add(this);
			}
		}

		public void Stop()
		{
			Playing.Remove(this);
		}

		// Audio plays in real time: a non-looping clip stops once it has played its length.
		internal static void Step(float DeltaTime)
		{
			foreach (AudioSource S in Playing.ToArray())
			{
				float Length = S.clip.length;
				S.time += DeltaTime;
				if (S.Dead || (!S.loop && Length > 0 && S.time >= Length))
				{
					S.time = 0;
					Playing.Remove(S);
				}
				else if (Length > 0 && S.time >= Length)
				{
					S.time -= Length;
				}
			}
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		public float aspect
		{
			get { return Screen.width * rect.width / (Screen.height * rect.height); }
		}
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class CanvasRenderer : Component
	{
		float Alpha = 1f;

		public float GetAlpha()
		{
			return Alpha;
		}

		public void SetAlpha(float alpha)
		{
			Alpha = alpha;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public int sortingOrder { get; set; }
	}
}
