// Stand-in of the Unity engine (UnityEngine): cameras, renderers, materials, textures and the GUI
// elements. Nothing is drawn; what would be drawn is kept so that it can be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Nothing = 4 }
	public enum RenderTextureFormat { RGB565 = 4 }

	public class Shader : Object { }

	public class Material : Object {
		public Shader shader;
		Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			values = new Dictionary<string, object>(source.values);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string key, Color c) { values[key] = c; }
		internal Color GetColor(string key) { object v; return values.TryGetValue(key, out v) ? (Color)v : Color.white; }
		public void SetTexture(string key, Texture t) { values[key] = t; }
		public void SetFloat(string key, float f) { values[key] = f; }
		public void SetTextureOffset(string key, Vector2 offset) { values[key + "_Offset"] = offset; }
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		public Color GetPixel(int x, int y) {
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color c) {
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c;
		}

		// Nothing is drawn, so what is read from the screen or a render texture is black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
			}
		}

		/// <summary>
		/// Empty in this stub; Unity's Apply uploads the pixels set on the CPU to the texture's GPU
		/// copy.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					raw.WriteByte(Byte(c.r)); raw.WriteByte(Byte(c.g)); raw.WriteByte(Byte(c.b)); raw.WriteByte(Byte(c.a));
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, width);
			BigEndian(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float f) { return (byte)Mathf.Clamp((int)Math.Round(f * 255), 0, 255); }

		static void BigEndian(byte[] b, int at, int v) {
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;
		/// <summary>
		/// The depth is ignored here, and so is the format in the overload below, while Unity
		/// allocates the texture's buffers from them.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
	}

	public static class Graphics {
		/// <summary>
		/// Copies nothing in this stub, so dest keeps whatever it held; Unity's Blit renders source
		/// into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public static class RenderSettings {
		public static bool fog;
		public static Color fogColor;
		public static float fogStartDistance;
		public static float fogEndDistance = 300;
	}

	public class Mesh : Object { }

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		bool instanced;

		public Material material {
			get {
				if (!instanced && sharedMaterial != null) {
					sharedMaterial = new Material(sharedMaterial);
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}

		/// <summary>
		/// Here visible means the transform's position lies in the main camera's view; Unity tests
		/// the renderer's bounds against every camera, the scene view included.
		/// </summary>
		public bool isVisible {
			get {
				Camera c = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || c == null) return false;
				Vector3 v = c.WorldToViewportPoint(transform.position);
				return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
			}
		}

		internal override void Cloned(Dictionary<Object, Object> map) { instanced = false; }
	}

	public class LineRenderer : Renderer {
		internal Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
	}

	public class TrailRenderer : Renderer {
		public float time;
	}

	public struct Particle { }

	// Particles are not simulated: nothing would be drawn.
	public class ParticleSystem : Component {
		public void Emit(int count) { }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { }
		public void Play() { }
		public void Stop() { }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		internal Shader replacementShader;

		public static Camera main {
			get {
				foreach (GameObject go in World.objects) {
					Camera c = go.camera;
					if (c != null && c.enabled && go.CompareTag("MainCamera") && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public void CopyFrom(Camera other) {
			fieldOfView = other.fieldOfView;
			rect = other.rect;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		// Calls the render messages of this camera's behaviours; nothing is drawn.
		public void Render() {
			RenderTexture source = new RenderTexture(Screen.width, Screen.height, 0);
			World.SendToObject(gameObject, "OnRenderImage", source, targetTexture);
			World.SendToObject(gameObject, "OnPostRender");
		}

		/// <summary>
		/// The tag is ignored here; Unity uses it to choose which objects are drawn with the
		/// replacement shader.
		/// </summary>
		public void SetReplacementShader(Shader shader, string tag) { replacementShader = shader; }
		public void ResetReplacementShader() { replacementShader = null; }

		float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>
		/// The ray starts at the camera's position here, while Unity starts it on the near clip
		/// plane; the camera's rect is ignored as well.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray(transform.position, transform.rotation * Direction(p, 1));
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			return transform.position + transform.rotation * Direction(p, p.z);
		}

		Vector3 Direction(Vector3 p, float z) {
			float u = p.x / Screen.width * 2 - 1, v = p.y / Screen.height * 2 - 1;
			return new Vector3(u * TanHalf * aspect * z, v * TanHalf * z, z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (Math.Abs(l.z) < 1e-6f) return new Vector3(0.5f, 0.5f, 0);
			return new Vector3(l.x / (l.z * TanHalf * aspect) * 0.5f + 0.5f, l.y / (l.z * TanHalf) * 0.5f + 0.5f, l.z);
		}
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// The rectangle on the screen; enabled does not matter, as in the engine.
		public Rect GetScreenRect() {
			Vector3 p = transform.position, s = transform.lossyScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2 + pixelInset.x, p.y * Screen.height - h / 2 + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUIText : Behaviour {
		public string text = "";
		public int fontSize;
		public Color color = Color.white;
	}
}
