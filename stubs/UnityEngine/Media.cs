// Stand-in for the Unity engine: audio, particles, renderers, materials, textures, sprites, fonts, text assets (state only)
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Unlike Unity, isPlaying stays true after Play until Stop is called, since nothing here
		/// ends a clip; a null clip leaves it false.
		/// </summary>
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Both PlayOneShot overloads do nothing here, while Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip _clip) { }
		internal override void Activated() { if (playOnAwake) Play(); }
		public void PlayOneShot(AudioClip _clip, float _volume) { }
	}

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMax;
			public MinMaxCurve(float _constant) { constantMax = _constant; }
		}
		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
			public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
		}

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		internal bool emissionEnabled = true;
		internal MinMaxCurve emissionRate = new MinMaxCurve(10f);
		[NonSerialized] bool playing;
		[NonSerialized] float playTime;

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// This gives 1 or 0 rather than Unity's count of live particles; playing with emission on
		/// at the default rate of 10 gives 1.
		/// </summary>
		public int particleCount { get { return playing && emissionEnabled && emissionRate.constantMax > 0 ? 1 : 0; } }
		public bool IsAlive() { return playing; }
		public void Play() { playing = true; playTime = 0; }
		public void Stop() { playing = false; }
		internal override void Activated() { if (playOnAwake) Play(); }

		internal override void Advance(float _dt)
		{
			playTime += _dt;
			if (playing && !loop && playTime >= duration)
				playing = false;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material _source)
		{
			name = _source.name;
			color = _source.color;
			mainTexture = _source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;
		// as in Unity, reading material gives this renderer its own copy
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null)
					sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Projector : Behaviour
	{
		public Material material;
		public int ignoreLayers;
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int _width, int _height) { width = _width; height = _height; }
		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap) : this(_width, _height) { }
		/// <summary>
		/// This copies nothing, while Unity reads pixels from the active render target into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect _source, int _destX, int _destY) { }

		// a blank (black) picture of the texture's size
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++)
					z.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, width);
			WriteInt(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void WriteInt(byte[] _b, int _at, int _v)
		{
			_b[_at] = (byte)(_v >> 24);
			_b[_at + 1] = (byte)(_v >> 16);
			_b[_at + 2] = (byte)(_v >> 8);
			_b[_at + 3] = (byte)_v;
		}
		static void Chunk(Stream _s, string _type, byte[] _data)
		{
			byte[] b = new byte[12 + _data.Length];
			WriteInt(b, 0, _data.Length);
			Encoding.ASCII.GetBytes(_type, 0, 4, b, 4);
			_data.CopyTo(b, 8);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + _data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320 : crc >> 1;
			}
			WriteInt(b, 8 + _data.Length, (int)~crc);
			_s.Write(b, 0, b.Length);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int _width, int _height, int _depth) { width = _width; height = _height; }
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Font : Object
	{
		public Material material = new Material();
		public Font(string _name) { name = _name; }
		public void RequestCharactersInTexture(string _characters) { }
	}

	public class TextAsset : Object
	{
		byte[] data;
		public TextAsset(byte[] _bytes) { data = _bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd(); } }
	}
}
