// Stand-in for the Unity engine (not Unity itself): renderers, materials, particles, sprites and textures.
// Nothing is drawn: they keep the values the game sets and reads (colours, positions, play state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) => name.GetHashCode();
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; m_Values = new Dictionary<string, object>(source.m_Values); }
		internal Material() { }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => (Texture)(m_Values.TryGetValue("_MainTex", out var t) ? t : null); set => m_Values["_MainTex"] = value; }
		public Vector2 mainTextureOffset { get => m_Values.TryGetValue("_Offset", out var v) ? (Vector2)v : Vector2.zero; set => m_Values["_Offset"] = value; }
		public void SetColor(string n, Color c) => m_Values[n] = c;
		public Color GetColor(string n) => m_Values.TryGetValue(n, out var v) ? (Color)v : Color.white;
		public void SetFloat(string n, float f) => m_Values[n] = f;
		public float GetFloat(string n) => m_Values.TryGetValue(n, out var v) ? (float)v : 0f;
		public void SetInt(string n, int i) => m_Values[n] = (float)i;
		public void SetTexture(string n, Texture t) => m_Values[n] = t;
		public void SetVector(string n, Vector4 v) => m_Values[n] = v;
		public void SetTextureOffset(string n, Vector2 o) => m_Values[n + "_Offset"] = o;
		public bool HasProperty(string n) => true;
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public void SetColor(string n, Color c) => m_Values[n] = c;
		public void SetFloat(string n, float f) => m_Values[n] = f;
		public Color GetColor(string n) => m_Values.TryGetValue(n, out var v) ? (Color)v : Color.white;
		public float GetFloat(string n) => m_Values.TryGetValue(n, out var v) ? (float)v : 0f;
		public void Clear() => m_Values.Clear();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		internal MaterialPropertyBlock m_Block;
		public int sortingOrder;
		public string sortingLayerName;
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material sharedMaterial { get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null; set => sharedMaterials = new[] { value }; }
		// As in Unity, reading .material gives this renderer its own copy.
		public Material material
		{
			get { if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() }; if (!m_Own) { sharedMaterials[0] = new Material(sharedMaterials[0]); m_Own = true; } return sharedMaterials[0]; }
			set { sharedMaterial = value; m_Own = false; }
		}
		bool m_Own;
		public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public void SetPropertyBlock(MaterialPropertyBlock b) => m_Block = b;
		public void GetPropertyBlock(MaterialPropertyBlock b) { }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX, flipY; }
	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public bool useWorldSpace = true;
		public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
		public int numPositions { get => positionCount; set => positionCount = value; }
		public void SetVertexCount(int n) => positionCount = n;
		public void SetPosition(int i, Vector3 p) => m_Positions[i] = p;
		public Vector3 GetPosition(int i) => m_Positions[i];
		public void SetPositions(Vector3[] p) { m_Positions = (Vector3[])p.Clone(); }
		public void SetWidth(float s, float e) { startWidth = s; endWidth = e; }
		public void SetColors(Color s, Color e) { startColor = s; endColor = e; }
	}
	public class TrailRenderer : Renderer
	{
		public float time = 1, startWidth = 1, endWidth = 1, widthMultiplier = 1;
		public bool emitting = true;
		public void Clear() { }
	}

	public class ParticleSystem : Component
	{
		public struct Particle { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float remainingLifetime { get; set; } public float lifetime { get => remainingLifetime; set => remainingLifetime = value; } public float startLifetime { get; set; } public Color32 startColor { get; set; } public float startSize { get; set; } }
		public struct EmissionModule { internal ParticleSystem m_System; public bool enabled { get => m_System.m_Emitting; set => m_System.m_Emitting = value; } }
		public struct MainModule { internal ParticleSystem m_System; public float simulationSpeed { get => m_System.m_Speed; set => m_System.m_Speed = value; } public bool loop { get => m_System.loop; set => m_System.loop = value; } public int maxParticles { get => m_System.maxParticles; set => m_System.maxParticles = value; } public bool useUnscaledTime { get; set; } }
		internal bool m_Playing, m_Emitting = true;
		internal float m_Speed = 1;
		Particle[] m_Particles = new Particle[0];
		public bool playOnAwake = true;
		public bool loop = true;
		public int maxParticles = 100;
		public float duration = 1;
		public float startLifetime = 1, startSpeed = 1, startSize = 1;
		public Color startColor = Color.white;
		public float playbackSpeed { get => m_Speed; set => m_Speed = value; }
		public bool isPlaying => m_Playing;
		public bool isStopped => !m_Playing;
		public bool isEmitting => m_Playing && m_Emitting;
		public int particleCount => m_Particles.Length;
		public EmissionModule emission => new EmissionModule { m_System = this };
		public MainModule main => new MainModule { m_System = this };
		public bool enableEmission { get => m_Emitting; set => m_Emitting = value; }
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Playing = true; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Playing = false; }
		public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_Playing = false; }
		public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_Particles = new Particle[0]; }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public bool IsAlive(bool withChildren = true) => m_Playing;
		public void Emit(int count) { Array.Resize(ref m_Particles, Math.Min(maxParticles, m_Particles.Length + count)); }
		public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, m_Particles.Length); Array.Copy(m_Particles, particles, n); return n; }
		public void SetParticles(Particle[] particles, int size) { m_Particles = new Particle[size]; Array.Copy(particles, m_Particles, size); }
		ParticleSystem[] Systems(bool withChildren) => withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; m_Pixels = new Color[width * height]; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void SetPixel(int x, int y, Color c) => m_Pixels[y * width + x] = c;
		public Color GetPixel(int x, int y) => m_Pixels[y * width + x];
		public Color[] GetPixels() => (Color[])m_Pixels.Clone();
		// A PNG file, written by the BigGustave package: 8-bit RGB rows from the top.
		public byte[] EncodeToPNG()
		{
			var png = BigGustave.PngBuilder.Create(width, height, false);
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) { Color32 c = m_Pixels[y * width + x]; png.SetPixel(c.r, c.g, c.b, x, height - 1 - y); }
			return png.Save();
		}
		public byte[] EncodeToJPG() => EncodeToPNG();
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
	}
	public class TextAsset : Object
	{
		public string text { get; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
	}
	public class Mesh : Object { }
	public class LightProbeGroup : Behaviour { public Vector3[] probePositions = new Vector3[0]; }
	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1; }
}
