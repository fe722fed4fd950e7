// Stand-in for the Unity engine: cameras, renderers, materials, textures and text meshes. Nothing
// is drawn; sizes, colours and settings are kept as set.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Color = 2, Nothing = 4 }
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public sealed class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public CameraClearFlags clearFlags { get; set; }
		public bool orthographic { get; set; }
		public float near { get; set; } = 0.3f;
		public float far { get; set; } = 1000f;
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }

		/// The object named "Main Camera" that carries an enabled camera.
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.Find("Main Camera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// Orthographic mapping of a screen pixel position into the camera's world space.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float cx = rect.x * Screen.width + w / 2, cy = rect.y * Screen.height + h / 2;
			float halfH = orthographicSize, halfW = h == 0 ? 0 : orthographicSize * w / h;
			Vector3 pos = transform.position;
			return new Vector3(
				pos.x + (w == 0 ? 0 : (p.x - cx) / (w / 2) * halfW),
				pos.y + (h == 0 ? 0 : (p.y - cy) / (h / 2) * halfH),
				pos.z + p.z);
		}
	}

	public class Renderer : Component
	{
		Material mMaterial;

		/// As in the engine, a renderer always has a material to read or tint.
		public Material material
		{
			get { return mMaterial ?? (mMaterial = new Material(Shader.Find("Diffuse"))); }
			set { mMaterial = value; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		/// Text meshes are measured at 4/3 of the character size per character and per line.
		public Bounds bounds
		{
			get
			{
				TextMesh tm = GetComponent<TextMesh>();
				if(tm == null || string.IsNullOrEmpty(tm.text)){ return new Bounds(); }
				string[] lines = tm.text.Split('\n');
				int longest = 0;
				foreach(string l in lines){ longest = Math.Max(longest, l.Length); }
				Vector3 s = transform.lossyScale;
				float unit = tm.characterSize * 4f / 3f;
				return new Bounds(new Vector3(longest * unit * s.x, lines.Length * unit * s.y, 0));
			}
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; private set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; private set; }
		public void SetTexture(string propertyName, Texture texture) { mainTexture = texture; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// Takes the size from a PNG or JPEG header; false for other data.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if(!ImageSize(data, out w, out h)){ return false; }
			width = w;
			height = h;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if(d == null || d.Length < 24){ return false; }
			if(d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if(d[0] != 0xFF || d[1] != 0xD8){ return false; }
			for(int i = 2; i + 9 < d.Length;)
			{
				if(d[i] != 0xFF){ return false; }
				int marker = d[i + 1];
				int len = d[i + 2] << 8 | d[i + 3];
				if(marker >= 0xC0 && marker <= 0xC3)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}
	}

	[RequireComponent(typeof(Renderer))]
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; } = 1f;
	}

	/// Nothing is emitted; a burst plays for one second of game time.
	[RequireComponent(typeof(Renderer))]
	public sealed class ParticleSystem : Component
	{
		float startTime = -1f;
		public bool isPlaying { get { return startTime >= 0 && UnityEngine.Time.time - startTime < 1f; } }
		public void Play() { startTime = UnityEngine.Time.time; }
		public void Stop() { startTime = -1f; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		float startTime;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public void Play() { playing = true; startTime = UnityEngine.Time.time; }
		public void Stop() { playing = false; }
		public float time { get { return playing ? UnityEngine.Time.time - startTime : 0f; } }

		/// Playback is silent; a clip plays for its length, or for ever when it loops.
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || UnityEngine.Time.time - startTime < clip.length); }
		}
	}
}
