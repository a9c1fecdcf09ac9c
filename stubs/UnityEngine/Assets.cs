// Stands in for Unity's assets and their components: blank art (Texture2D, Sprite, AudioClip, Material), TextAsset,
// Resources.Load, Renderer/TrailRenderer, ParticleSystem (plays for its duration), AudioSource, AudioListener, GUI.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public partial class Texture : Object
	{
		public int width = 1, height = 1;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public partial class Texture2D : Texture
	{
		internal byte[] mBytes;
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public bool LoadImage(byte[] data)
		{
			mBytes = data;
			if (data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return data != null;
		}
		// the bytes it was loaded from; a blank texture encodes as a 1x1 transparent PNG
		public byte[] EncodeToPNG() { return mBytes ?? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="); }
		public void Apply() { }
		public Color GetPixel(int x, int y) { return Color.clear; }
		public void SetPixel(int x, int y, Color c) { }
	}

	public partial class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r }; }
	}

	public partial class AudioClip : Object
	{
		public float length = 1f;
	}

	public partial class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public partial class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material m) { shader = m.shader; color = m.color; mainTexture = m.mainTexture; renderQueue = m.renderQueue; name = m.name; }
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
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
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
			if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
				return Engine.Blank(type == typeof(Texture) ? typeof(Texture2D) : type, Path.GetFileName(path));
			return null;
		}
		static string[] Dirs()
		{
			return new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Engine).Assembly.Location) }
				.Select(d => Path.Combine(d, "Resources")).Distinct().ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { mDone = true }; }
		public static void UnloadAsset(Object o) { }
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material((Shader)null);
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials { get { return new[] { sharedMaterial }; } set { sharedMaterial = value.FirstOrDefault(); } }
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class TrailRenderer : Renderer
	{
		public float time = 5f, startWidth = 1f, endWidth = 1f;
	}

	public partial class ParticleSystem : Component
	{
		public float duration = 1f, startDelay, startLifetime = 1f, startSpeed = 5f, startSize = 1f, playbackSpeed = 1f, emissionRate = 10f;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public Color startColor = Color.white;
		float mStart = -1f;
		bool mPaused;

		void Awake() { if (playOnAwake) Play(); }
		void OnEnable() { if (playOnAwake && mStart < 0) Play(); }
		public bool isPlaying { get { return mStart >= 0 && !mPaused && gameObject.activeInHierarchy && (loop || Time.time - mStart < startDelay + duration); } }
		public bool isStopped { get { return !isPlaying && !mPaused; } }
		public bool isPaused { get { return mPaused; } }
		public float time { get { return mStart < 0 ? 0 : Mathf.Repeat(Time.time - mStart, duration); } }
		public int particleCount { get { return isPlaying ? 1 : 0; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!mPaused || mStart < 0) mStart = Time.time;
			mPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			mStart = -1f; mPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Pause() { mPaused = true; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this).ToArray(); }
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panStereo;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		public int priority = 128;
		float mStart = -1f;
		public float time { get { return mStart < 0 ? 0 : Time.unscaledTime - mStart; } }
		public bool isPlaying { get { return mStart >= 0 && clip != null && (loop || Time.unscaledTime - mStart < clip.length / Math.Max(Math.Abs(pitch), 0.01f)); } }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		public void Play() { mStart = Time.unscaledTime; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { mStart = -1f; }
		public void Pause() { mStart = -1f; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}

	public partial class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public static partial class GUI
	{
		public static Color backgroundColor = Color.white, color = Color.white;
		public static bool Button(Rect r, string text) { return false; }
		public static void Label(Rect r, string text) { }
	}
}
