// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the code uses (no rendering,
// physics or sound): Camera (orthographic), Collider/BoxCollider, AudioSource, AudioClip, Texture2D, TextAsset.
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Projection here is always orthographic, sized by orthographicSize and the viewport rect.
	/// Unity's Camera also supports perspective projection when its orthographic flag is off, and
	/// this stub has no such flag.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first live, enabled camera.
		public static Camera main { get { return FindObjectOfType(typeof(Camera)) as Camera; } }

		Rect Pixels { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		float Aspect { get { var p = Pixels; return p.height == 0f ? 1f : p.width / p.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			var p = Pixels;
			return new Vector3(p.x + (v.x / (orthographicSize * Aspect) + 1f) * 0.5f * p.width, p.y + (v.y / orthographicSize + 1f) * 0.5f * p.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			var p = Pixels;
			var local = new Vector3(((position.x - p.x) / p.width * 2f - 1f) * orthographicSize * Aspect, ((position.y - p.y) / p.height * 2f - 1f) * orthographicSize, 0f);
			var rot = transform.rotation;
			return new Ray(transform.position + rot * local, rot * Vector3.forward);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider { }

	// No sound: playing only sets isPlaying (until Stop).
	public sealed class AudioSource : Behaviour
	{
		bool mPlaying;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get { return mPlaying && clip != null; } }
		public void Play() { mPlaying = true; }
		public void Stop() { mPlaying = false; }
	}

	public sealed class AudioClip : Object { }
	public class Texture : Object { }
	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; private set; }
		public int height { get; private set; }
	}

	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { mBytes = bytes; }
		public byte[] bytes { get { return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
	}
}
