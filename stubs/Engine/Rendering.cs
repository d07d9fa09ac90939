// Stands in for the engine's rendering: cameras, renderers, materials, textures, meshes, GUI (nothing is drawn).
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the engine's cameras, renderers, materials, textures and GUI without drawing
	/// anything. Camera methods map between screen and world using the transform and the view size.
	/// Materials keep their properties in dictionaries, and textures hold their pixels only in a
	/// managed array.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}
		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		// Nothing is drawn.
		public void Render() { }

		// Half extents of the view at one unit in front of the camera (perspective) or of the box (orthographic).
		Vector2 HalfView()
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		Vector2 ScreenToNdc(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector2((p.x - r.x) / r.width * 2f - 1f, (p.y - r.y) / r.height * 2f - 1f);
		}

		// Point in camera space at the given screen position and depth along the view direction.
		Vector3 ScreenToLocal(Vector3 p)
		{
			Vector2 n = ScreenToNdc(p), half = HalfView();
			float k = orthographic ? 1f : p.z;
			return new Vector3(n.x * half.x * k, n.y * half.y * k, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ScreenToLocal(position);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView();
			float k = orthographic ? 1f : local.z;
			Rect r = pixelRect;
			float nx = local.x / (half.x * k), ny = local.y / (half.y * k);
			return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
		}

		// Starts on the near plane, as the engine does.
		public Ray ScreenPointToRay(Vector3 position)
		{
			position.z = nearClipPlane;
			Vector3 origin = ScreenToWorldPoint(position);
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool m_OwnMaterial;

		// The renderer's own copy of its shared material, made on first use.
		public Material material
		{
			get
			{
				if (!m_OwnMaterial || sharedMaterial == null)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					m_OwnMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_OwnMaterial = true; }
		}

		// The mesh's box moved into the world, or a unit box at the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				if (f != null && f.mesh != null)
					return Physics.BoxBounds(transform, f.mesh.bounds.center, f.mesh.bounds.size);
				return Physics.BoxBounds(transform, Vector3.zero, Vector3.one);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return m_Vertices; } set { m_Vertices = value; RecalculateBounds(); } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				bounds.Encapsulate(v);
		}

		/// <summary>
		/// Empty here, whereas the engine reorders the mesh data for rendering.
		/// </summary>
		public void Optimize() { }
	}

	public class Shader : Object
	{
		public int maximumLOD = -1;

		/// <summary>
		/// Unlike the engine, which gives null for a shader name it cannot find, this stub always
		/// returns a new shader with that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }

		public static void WarmupAllShaders() { }
	}

	// Properties are kept by name; nothing reads them but the callers.
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetColor(string name, Color color) { m_Colors[name] = color; }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public void SetTexture(string name, Texture texture) { m_Textures[name] = texture; }
		public void SetTextureScale(string name, Vector2 scale) { m_Scales[name] = scale; }
		public void SetTextureOffset(string name, Vector2 offset) { m_Offsets[name] = offset; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public TextureWrapMode wrapMode;
	}

	// A blank pixel array of its size, rows from the bottom up.
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		/// <summary>
		/// The format and mipmap arguments are ignored here, unlike the engine's texture, which
		/// uses them; every texture in this stub is a plain color array.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Copies from the active render target, which holds nothing drawn: the area becomes blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					m_Pixels[(destY + y) * width + destX + x] = Color.clear;
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (System.Exception) { return false; }
			width = img.Width;
			height = img.Height;
			m_Pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					m_Pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}
	}

	public struct RenderBuffer { }

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public bool useMipMap;
		public bool isPowerOfTwo;
		bool m_Created;

		/// <summary>
		/// The depth and format arguments are ignored here, unlike the engine's render texture,
		/// which keeps them.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			this.width = width;
			this.height = height;
		}

		public RenderBuffer colorBuffer { get { return new RenderBuffer(); } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer(); } }

		public bool IsCreated() { return m_Created; }
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }

		/// <summary>
		/// The engine hands out pooled textures that can be reused, but this stub makes a new one
		/// on every call.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
			rt.Create();
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp) { temp.m_Created = false; }
	}

	// Drawing does nothing.
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, Material mat, int pass = -1) { }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
		/// <summary>
		/// Unlike the engine, this overload leaves RenderTexture.active unchanged.
		/// </summary>
		public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters) { }
	}

	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin;
		public static void Label(Rect position, string text) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public class LightProbes : Object
	{
		public float[] coefficients = new float[0];
	}

	public static class LightmapSettings
	{
		public static LightProbes lightProbes = new LightProbes();
	}
}
