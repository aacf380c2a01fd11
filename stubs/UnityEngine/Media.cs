// Stand-in for the engine's media and rendering types (textures, sprites, audio, animator, camera, webcam, screenshots, effects): plain values, nothing drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Font : Object { }

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}

	public enum TextureFormat { ARGB32 }

	// Pixels are kept as RGBA bytes, made only when first written (until then every pixel is clear).
	public class Texture2D : Texture
	{
		byte[] rgba;

		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		public Color GetPixel(int x, int y)
		{
			if (rgba == null || width <= 0 || height <= 0) return new Color(0f, 0f, 0f, 0f);
			int i = Index(x, y);
			return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			if (rgba == null) rgba = new byte[width * height * 4];
			int i = Index(x, y);
			rgba[i] = Byte(color.r); rgba[i + 1] = Byte(color.g); rgba[i + 2] = Byte(color.b); rgba[i + 3] = Byte(color.a);
		}

		public void Apply() { }

		int Index(int x, int y) => ((Mathf.Clamp(y, 0, height - 1) * width) + Mathf.Clamp(x, 0, width - 1)) * 4;
		static byte Byte(float v) => (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);

		// Takes the size from a PNG or JPEG header; the pixels become clear (the picture is not decoded).
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				w = BigEndian(data, 16); h = BigEndian(data, 20);
			}
			else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
				{
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xC3) { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; break; }
					i += 2 + ((data[i + 2] << 8) | data[i + 3]);
				}
			}
			if (w <= 0 || h <= 0) return false;
			width = w; height = h; rgba = null;
			return true;
		}

		static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

		// A real PNG (8-bit RGBA, rows stored bottom row last as in an image file) of the texture's pixels.
		public byte[] EncodeToPNG()
		{
			int rowBytes = width * 4 + 1;
			byte[] raw = new byte[rowBytes * height];
			if (rgba != null)
				for (int y = 0; y < height; y++)
					Buffer.BlockCopy(rgba, (height - 1 - y) * width * 4, raw, y * rowBytes + 1, width * 4);
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var header = new byte[13];
			PutBigEndian(header, 0, width); PutBigEndian(header, 4, height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutBigEndian(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length], len = new byte[4], crc = new byte[4];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Buffer.BlockCopy(data, 0, body, 4, data.Length);
			PutBigEndian(len, 0, data.Length);
			PutBigEndian(crc, 0, (int)Crc32(body));
			s.Write(len, 0, 4); s.Write(body, 0, body.Length); s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class AudioClip : Object
	{
		// Seconds; a placeholder clip lasts one second.
		public float length { get; set; } = 1f;
	}

	// A clip "plays" from Play for its length in simulated time, or until stopped when looping.
	public class AudioSource : Behaviour
	{
		float startTime;
		bool started;
		float volumeLevel = 1f;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get => volumeLevel; set => volumeLevel = Mathf.Clamp01(value); }

		public bool isPlaying =>
			started && clip != null && (loop || Time.time - startTime < clip.length);

		public void Play()
		{
			started = clip != null; startTime = Time.time;
		}

		public void Stop() { started = false; }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	// Keeps its parameters; each change starts a new state lasting one second of simulated time.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		float stateStart;

		void Change(string name, object value)
		{
			if (parameters.TryGetValue(name, out object old) && Equals(old, value)) return;
			parameters[name] = value;
			stateStart = Time.time;
		}

		public void SetBool(string name, bool value) => Change(name, value);
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = Time.time - stateStart };
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Renderer : Component { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
	}

	public struct WebCamDevice
	{
		internal WebCamDevice(string name, bool front) { this.name = name; isFrontFacing = front; }
		public string name { get; }
		public bool isFrontFacing { get; }
	}

	// The phone's two cameras: the back one first. While playing the texture has its frame size; blank frames.
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices => new[] { new WebCamDevice("Back Camera", false), new WebCamDevice("Front Camera", true) };

		public WebCamTexture() { }
		public WebCamTexture(string deviceName) { this.deviceName = deviceName; }

		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }
		public int videoRotationAngle { get; set; }
		public override int width { get => isPlaying ? 1280 : 16; set { } }
		public override int height { get => isPlaying ? 720 : 16; set { } }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// The screen holds nothing drawn, so a capture is a blank picture of the screen's size.
	public static class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
		{
			int s = Math.Max(1, superSize);
			return new Texture2D(Screen.width * s, Screen.height * s);
		}

		// A relative name is taken under the data folder, as on a phone.
		public static void CaptureScreenshot(string filename, int superSize = 1)
		{
			string path = Path.Combine(Application.persistentDataPath, filename);
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, CaptureScreenshotAsTexture(superSize).EncodeToPNG());
		}
	}
}
