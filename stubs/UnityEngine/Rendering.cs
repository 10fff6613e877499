// Stand-in for the Unity engine (not Unity itself): renderers, materials, particles, sprites and textures.
// Nothing is drawn: they keep the values the game sets and reads (material colours, particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader in this stub, unlike Unity, where Shader.Find gives null for
		/// a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; m_Values = new Dictionary<string, object>(source.m_Values); }
		internal Material() { }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string n, Color c) => m_Values[n] = c;
		public Color GetColor(string n) => m_Values.TryGetValue(n, out var v) ? (Color)v : Color.white;
		public void SetFloat(string n, float f) => m_Values[n] = f;
		/// <summary>
		/// True only for names already set on this material, whereas Unity's HasProperty asks the
		/// material's shader.
		/// </summary>
		public bool HasProperty(string n) => m_Values.ContainsKey(n);
	}

	public sealed class MaterialPropertyBlock
	{
		/// <summary>
		/// The values are dropped in this stub, unlike Unity, where the block keeps them for the
		/// renderer it is set on.
		/// </summary>
		public void SetColor(string n, Color c) { }
		public void SetFloat(string n, float f) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		public Material sharedMaterial { get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null; set => sharedMaterials = new[] { value }; }
		// As in Unity, reading .material gives this renderer its own copy.
		public Material material
		{
			get { if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() }; if (!m_Own) { sharedMaterials[0] = new Material(sharedMaterials[0]); m_Own = true; } return sharedMaterials[0]; }
			set { sharedMaterial = value; m_Own = false; }
		}
		bool m_Own;
		/// <summary>
		/// Unlike Unity, which also gives the renderer its own copies of the materials when this is
		/// read, only the array is copied here and its materials stay shared.
		/// </summary>
		public Material[] materials { get => (Material[])sharedMaterials.Clone(); set => sharedMaterials = value; }	// as in Unity, a copy of the array
		public void SetPropertyBlock(MaterialPropertyBlock b) { }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public void SetPosition(int i, Vector3 p) { }
	}
	public class TrailRenderer : Renderer
	{
		public float time = 1;
	}

	public class ParticleSystem : Component
	{
		public struct Particle { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float remainingLifetime { get; set; } public float lifetime { get => remainingLifetime; set => remainingLifetime = value; } }
		Particle[] m_Particles = new Particle[0];
		public int maxParticles = 100;
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public bool IsAlive(bool withChildren = true) => m_Particles.Length > 0;
		public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, m_Particles.Length); Array.Copy(m_Particles, particles, n); return n; }
		public void SetParticles(Particle[] particles, int size) { m_Particles = new Particle[size]; Array.Copy(particles, m_Particles, size); }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public enum TextureFormat { RGB24 = 3 }
	public class Texture2D : Texture
	{
		public TextureFormat format { get; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// A PNG file, written by the BigGustave package: the stand-in draws nothing and ReadPixels reads nothing, so it is blank
		public byte[] EncodeToPNG() => BigGustave.PngBuilder.Create(width, height, false).Save();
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
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
	}
	public class LightProbeGroup : Behaviour { }
}
