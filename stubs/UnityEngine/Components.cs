// Stand-in for the engine's built-in components: GUI elements placed in viewport coordinates,
// cameras, text meshes, renderers, animations, particles, audio, and the Android Java bridge.
// Nothing is drawn or heard; the host prints what is on the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(); }
		public bool HitTest(Vector3 screenPosition) { return Shown && GetScreenRect().Contains(screenPosition); }
		internal bool Shown { get { return enabled && gameObject.activeFlag && !destroyed && gameObject.inScene; } }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// The transform's position is the viewport point and its scale the share of the screen;
		// pixelInset is added in pixels.
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2 + pixelInset.x, p.y * Screen.height - h / 2 + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Vector2 pixelOffset;
		Material ownMaterial;

		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = new Material { name = font != null ? font.name : "Font Material" }); }
			set { ownMaterial = value; }
		}

		// Text is laid out from its upper left corner, about 10 by 20 pixels a character.
		public override Rect GetScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			float w = lines.Max(l => l.Length) * 10, h = lines.Length * 20;
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, top = p.y * Screen.height + pixelOffset.y;
			return new Rect(x, top - h, w, h);
		}
	}

	public class GUILayer : Behaviour
	{
		public GUIElement HitTest(Vector3 screenPosition) { return TopElementAt(screenPosition); }

		// The topmost element is the one nearest the front: the highest z.
		internal static GUIElement TopElementAt(Vector3 screenPosition)
		{
			return Object.FindObjectsOfType(typeof(GUIElement)).Cast<GUIElement>()
				.Where(e => e.HitTest(screenPosition)).OrderByDescending(e => e.transform.position.z).FirstOrDefault();
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// An orthographic camera: the ray starts on the view plane under the pixel and goes
		// forward.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float dx = (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect;
			float dy = (position.y / Screen.height - 0.5f) * 2 * orthographicSize;
			return new Ray(transform.position + transform.rotation * new Vector3(dx, dy, 0), transform.forward);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Renderer : Behaviour { }

	public class Animation : Behaviour
	{
		public string playing;
		public bool Play(string animationName)
		{
			playing = animationName;
			return true;
		}
		public bool isPlaying { get { return playing != null; } }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class AudioListener : Behaviour { }

	/// <summary>Silent: keeps the clip, the settings and where in the clip playing has got to.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1;
		bool playing;
		float startedAt;
		int offset;

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && timeSamples >= clip.samples) playing = false;
				return playing;
			}
		}

		public int timeSamples
		{
			get
			{
				if (!playing || clip == null) return offset;
				long at = offset + (long)((Time.time - startedAt) * clip.frequency);
				return (int)(loop && clip.samples > 0 ? at % clip.samples : Math.Min(at, clip.samples));
			}
			set
			{
				offset = value;
				startedAt = Time.time;
			}
		}

		public void Play()
		{
			if (!playing) startedAt = Time.time;
			playing = true;
		}
		public void Pause()
		{
			offset = timeSamples;
			playing = false;
		}
		public void Stop()
		{
			playing = false;
			offset = 0;
		}
	}

	/// <summary>
	/// Java objects exist only on Android, and the Android-only calls never run here; the bridge
	/// hands back only what the leaderboard stand-in gives: lists (size, get) and entries (fields).
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly Dictionary<string, object> fields;
		readonly IList<object> items;

		public AndroidJavaObject(string className, params object[] args)
		{
			throw new InvalidOperationException("No Java runtime on this platform: " + className);
		}
		public AndroidJavaObject(IList<object> items) { this.items = items; }
		public AndroidJavaObject(Dictionary<string, object> fields) { this.fields = fields; }

		public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }
		public T Call<T>(string methodName, params object[] args)
		{
			if (items != null && methodName == "size") return (T)(object)items.Count;
			if (items != null && methodName == "get") return (T)items[(int)args[0]];
			throw new InvalidOperationException("No Java method " + methodName + " on this platform");
		}
		public T Get<T>(string fieldName) { return (T)fields[fieldName]; }
		public T GetStatic<T>(string fieldName) { return Get<T>(fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
