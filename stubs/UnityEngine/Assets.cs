// Stands in for Unity's assets and their components: blank art (Texture2D, Sprite, AudioClip, Material), TextAsset,
// Resources.Load, Renderer/TrailRenderer, ParticleSystem (plays when its object becomes active, for its duration), AudioSource, GUI.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public partial class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public partial class Texture2D : Texture
	{
		internal byte[] mBytes;
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			mBytes = data;
			// Only a PNG's width and height are taken from its header, and the pixels are not
			// decoded; other data leaves the size as it was, unlike Unity, which decodes PNG and
			// JPG images.
			if (data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return data != null;
		}
		// the bytes it was loaded from; a blank texture encodes as a 1x1 transparent PNG
		public byte[] EncodeToPNG() { return mBytes ?? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="); }
	}

	public partial class Sprite : Object
	{
	}

	public partial class AudioClip : Object
	{
		public float length = 1f;
	}

	public partial class Shader : Object
	{
	}

	public partial class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
	}

	public partial class TextAsset : Object
	{
		internal byte[] mBytes = new byte[0];
		public byte[] bytes { get { return mBytes; } }
		public string text { get { using (var r = new StreamReader(new MemoryStream(mBytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	public static partial class Resources
	{
		// a file under Resources/ (path without extension), a prefab from the start's table, or blank art
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)) && Engine.Prefabs.ContainsKey(path)) return Engine.LoadPrefab(path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = Dirs().Select(d => Path.Combine(d, Path.GetDirectoryName(path) ?? ""))
					.Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d))
					.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
				if (file != null) return new TextAsset { name = Path.GetFileName(path), mBytes = File.ReadAllBytes(file) };
			}
			// Missing art comes back as a blank object named after the path, where Unity returns
			// null for a path with no asset.
			if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
				return Engine.Blank(type == typeof(Texture) ? typeof(Texture2D) : type, Path.GetFileName(path));
			return null;
		}
		static string[] Dirs()
		{
			return new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Engine).Assembly.Location) }
				.Select(d => Path.Combine(d, "Resources")).Distinct().ToArray();
		}
	}

	public partial class Renderer : Component
	{
		public Material sharedMaterial = new Material((Shader)null);
	}
	public partial class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public partial class ParticleSystem : Component
	{
		public float duration = 1f, startDelay;
		public bool loop = true;
		float mStart = -1f;

		void Awake() { Play(); }
		void OnEnable() { Play(); }
		public bool isPlaying { get { return mStart >= 0 && gameObject.activeInHierarchy && (loop || Time.time - mStart < startDelay + duration); } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			mStart = Time.time;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this).ToArray(); }
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		float mStart = -1f;
		public bool isPlaying { get { return mStart >= 0 && clip != null && (loop || Time.unscaledTime - mStart < clip.length / Math.Max(Math.Abs(pitch), 0.01f)); } }
		void OnEnable() { if (clip != null) Play(); }
		public void Play() { mStart = Time.unscaledTime; }
		public void Stop() { mStart = -1f; }
	}

	public static partial class GUI
	{
		public static Color backgroundColor = Color.white;
		/// <summary>
		/// Always false in this stub; Unity returns true in the frame the button is clicked.
		/// </summary>
		public static bool Button(Rect r, string text) { return false; }
	}
}
