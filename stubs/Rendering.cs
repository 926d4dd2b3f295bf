// Stand-in for the engine (UnityEngine), not the engine itself: cameras with their projection, and
// the renderers, materials, textures and particle systems as plain value holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Color backgroundColor;
		public int cullingMask = -1;
		public bool hdr, isOrthoGraphic;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return Host.All<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera")); } }

		float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// The mapping is always perspective, because isOrthoGraphic is never read. In Unity, an
		/// orthographic camera maps screen points without scaling by depth.
		/// </summary>
		Vector3 View(Vector3 screen, float depth)
		{
			return new Vector3((screen.x / Screen.width * 2f - 1f) * Tan * Aspect * depth, (screen.y / Screen.height * 2f - 1f) * Tan * depth, depth);
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.rotation * View(position, 1f)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * View(position, position.z); }
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((v.x / (v.z * Tan * Aspect) + 1f) * 0.5f * Screen.width, (v.y / (v.z * Tan) + 1f) * 0.5f * Screen.height, v.z);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		T Get<T>(string name, T fallback) { return values.TryGetValue(name, out object v) ? (T)v : fallback; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetColor(string name, Color value) { values[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetFloat(string name, float value) { values[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, new Vector4()); }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTexture(string name, Texture value) { values[name] = value; }
	}

	public class Renderer : Component
	{
		Material ownMaterial;
		/// <summary>
		/// Gives a new empty material on first access, not a copy of a shared material as Unity
		/// does.
		/// </summary>
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		readonly int width;
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void Apply() { }
	}

	public class RenderTexture : Texture { }

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public int particleCount;
		public bool isStopped;

		public void Emit(int count) { particleCount += count; }
		public void Stop() { isStopped = true; }
	}

	public class GUISkin : Object { }
}
