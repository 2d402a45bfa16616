// Stand-in for the Unity engine (a host program, not rebuilt): textures, sprites, materials, audio, camera, physics,
// canvas, animator. Nothing is drawn or heard: these keep what is written to them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		protected int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public class Texture2D : Texture {
		public TextureFormat format { get; private set; }
		public Texture2D(int w, int h) : this(w, h, TextureFormat.RGBA32, true) { }
		public Texture2D(int w, int h, TextureFormat f, bool mipmap) { this.w = w; this.h = h; format = f; }

		// Takes the size from a PNG or JPEG header; the pixels themselves are not kept.
		public bool LoadImage(byte[] data) {
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				w = BE(data, 16); h = BE(data, 20); format = TextureFormat.ARGB32;
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 8 < data.Length;) {
				if (data[i] != 0xFF) return false;
				int m = data[i + 1];
				if (m == 0xFF) { i++; continue; }
				if (m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
					h = data[i + 5] << 8 | data[i + 6]; w = data[i + 7] << 8 | data[i + 8]; format = TextureFormat.RGB24;
					return true;
				}
				i += 2 + (data[i + 2] << 8 | data[i + 3]);
			}
			return false;
		}

		// A fully transparent RGBA PNG of the texture's size.
		public byte[] EncodeToPNG() {
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			byte[] ihdr = new byte[13];
			PutBE(ihdr, 0, w); PutBE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true)) {
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++) z.Write(row);
			}
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static int BE(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
		static void PutBE(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] buf = new byte[8 + data.Length + 4];
			PutBE(buf, 0, data.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, buf, 8, data.Length);
			if (crcTable == null) {
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
				crcTable = t;
			}
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
			PutBE(buf, 8 + data.Length, (int)(crc ^ 0xFFFFFFFF));
			s.Write(buf);
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		/// <summary>
		/// Only the texture is kept: the rect and pivot arguments are dropped, while a Unity sprite
		/// keeps both.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Material() { }
		public Material(Material source) { if (source != null) foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public Color GetColor(string name) { Color c; colors.TryGetValue(name, out c); return c; }
	}

	public class MeshFilter : Component { }
	public class Collider : Component { }

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}
	public struct RaycastHit { public Collider collider { get; set; } public float distance { get; set; } }
	// No 3D world here: nothing is ever hit.
	public static class Physics {
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
	}

	// A screen-aligned camera: screen points map straight to the world plane of the UI.
	public class Camera : Behaviour {
		/// <summary>
		/// Returns the first Camera found, whatever its tag, while Unity's Camera.main looks only
		/// for an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, transform.position.z), new Vector3(0, 0, 1)); }
		public Vector3 ScreenToViewportPoint(Vector3 pos) { return new Vector3(pos.x / Screen.width, pos.y / Screen.height, pos.z); }
	}

	public static class RectTransformUtility {
		public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos) {
			return cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), new Vector3(0, 0, 1));
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			Vector3 p = rect.position, s = rect.lossyScale;
			// The camera and the rect's rotation are ignored and the result is always true, while
			// Unity casts a ray through the camera and returns false when it misses the rect's
			// plane.
			localPoint = new Vector2((screenPoint.x - p.x) / s.x, (screenPoint.y - p.y) / s.y);
			return true;
		}
	}

	public class AudioClip : Object {
		public float length { get; set; }
	}

	// Plays nothing; keeps the playing state, and PlayOneShot records each clip in oneShots.
	public class AudioSource : Behaviour {
		[SerializeField] float vol = 1f;
		[field: SerializeField] public AudioClip clip { get; set; }
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public bool isPlaying { get; private set; }
		public int timeSamples { get; set; }
		public List<AudioClip> oneShots { get; private set; } = new List<AudioClip>();
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
	}

	public static class AudioListener {
		public static float volume { get; set; } = 1f;
	}

	public class GUIText : Behaviour {
		[field: SerializeField] public string text { get; set; }
	}

	// Nothing to lay out or draw.
	public class Canvas : Behaviour {
		public static void ForceUpdateCanvases() { }
	}

	public class Animator : Behaviour {
		public string playedState { get; private set; }
		public void Play(string stateName) { playedState = stateName; }
	}
}
