// Stand-in for the Unity engine's built-in components and services (UnityEngine): camera, renderers,
// animator, particles, sound, colliders, Resources and Debug. Only what src/ and the example call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine {

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
	}

	/// <summary>
	/// Orthographic: the screen shows orthographicSize world units above and below the camera.
	/// </summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;
		public int pixelWidth = 1280;
		public int pixelHeight = 720;

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (orthographicSize * aspect) * pixelWidth / 2f + pixelWidth / 2f, (p.y - c.y) / orthographicSize * pixelHeight / 2f + pixelHeight / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / pixelWidth * 2f - 1f) * orthographicSize * aspect, c.y + (p.y / pixelHeight * 2f - 1f) * orthographicSize, c.z + p.z);
		}
	}

	public class Material {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color GetColor(string name) => colors.TryGetValue(name, out Color color) ? color : Color.white;
		public void SetColor(string name, Color color) => colors[name] = color;
		public float GetFloat(string name) => floats.GetValueOrDefault(name);
		public void SetFloat(string name, float value) => floats[name] = value;
	}

	public class Renderer : Behaviour {
		Material own;

		public Material material => own ??= new Material();
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
		public bool flipX;
	}

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools;
		public float speed = 1f;

		/// <summary>
		/// The state last played; null before any.
		/// </summary>
		public string state { get; private set; }

		public void Play(string stateName) => state = stateName;
		public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>
	/// Plays on the machine's speaker: prints the clip and pitch.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public int priority = 128;
		public AudioMixerGroup outputAudioMixerGroup;
		float until = -1f;

		public bool isPlaying => Time.time < until;

		public void Play() => PlayOneShot(clip);

		public void PlayOneShot(AudioClip sound) {
			Console.WriteLine($"sound: {sound.name} pitch {pitch:0.##}");
			until = Time.time + sound.length;
		}

		public void Stop() => until = -1f;
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collider : Behaviour {
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
	}

	public static class Resources {
		// Finds Resources/path.* beside the program; a .wav file loads as an AudioClip as long as its sound.
		public static T Load<T>(string path) where T : Object {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
			if(file == null || typeof(T) != typeof(AudioClip)) {
				return null;
			}
			// A PCM wave file: its bytes a second at 28, the size of its sound data at 40.
			byte[] wave = File.ReadAllBytes(file);
			return AudioClip.Create(Path.GetFileName(path), BitConverter.ToInt32(wave, 40), 1, BitConverter.ToInt32(wave, 28), false) as T;
		}
	}
}
