// Stand-in for Unity's art, audio, animation and rendering types (Unity engine): blank assets and
// components that keep their state only. Nothing is drawn, played or animated.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>
		/// Both encoders return an empty array and ReadPixels reads nothing, where Unity gives the
		/// encoded image bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		public byte[] EncodeToJPG() { return new byte[0]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class Material : Object
	{
		public Material() { }

		public Material(Material source)
		{
			if (source != null) name = source.name;
		}

		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public void SetFloat(string name, float value) { }
		public void SetTexture(string name, Texture value) { }
		public void SetVector(string name, Vector4 value) { }
	}

	public class AudioClip : Object { }

	public class AnimationClip : Object
	{
		public float length { get { return 1f; } }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
		public float speed { get; set; } = 1f;
		public void Play(string stateName) { }
		public void SetTrigger(string name) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public void Play() { }
		public void Stop() { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Creates a camera when none exists and ignores the MainCamera tag; Unity returns the
		/// first enabled camera tagged MainCamera, or null.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>() ?? new GameObject("Main Camera").AddComponent<Camera>(); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// These three return the point unchanged; Unity converts between the spaces.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 ViewportToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return position; }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}

	public class CanvasRenderer : Component
	{
		private float _alpha = 1f;
		public float GetAlpha() { return _alpha; }
		public void SetAlpha(float alpha) { _alpha = alpha; }
	}

	public class Renderer : Component
	{
		public Material material { get; set; } = new Material();
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		public int maxParticles { get; set; } = 100;
		public bool playOnAwake { get; set; }
		public void Play() { }
		public void Stop() { }
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public struct UICharInfo
	{
		public float charWidth;
	}

	public class TextGenerator
	{
		private readonly Func<string> _text;

		internal TextGenerator(Func<string> text)
		{
			_text = text;
		}

		/// <summary>
		/// Counts only lines split at '\n', with no wrapping as Unity's generator does, and every
		/// character info has zero width.
		/// </summary>
		public int lineCount { get { return (_text() ?? "").Split('\n').Length; } }

		public UICharInfo[] GetCharactersArray()
		{
			return new UICharInfo[(_text() ?? "").Length];
		}
	}
}
