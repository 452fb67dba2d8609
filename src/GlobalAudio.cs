using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// GlobalAudio manages the creation and retrieving of AudioSources to avoid a 
/// large number of audio sources living and dying and not being reused.
/// </summary>
public class GlobalAudio: MonoBehaviour {

	/// <summary>
	/// the fx mixer group 
	/// </summary>
	public AudioMixerGroup mixer;

	/// <summary>
	/// static instance of the singleton
	/// </summary>
	private static GlobalAudio instance;
	public static GlobalAudio Instance {
		// This returns null until Awake has run, so callers in another Awake may see null.
		get {
			return instance;
		}
	}

	/// <summary>
	/// Max numot audiosources to be created
	/// </summary>
	private int numberOfSources;

	/// <summary>
	/// set up the semitones we will be randomizing
	/// </summary>
	public static int[] pentatonicSemitones = new int[] { -12, -2, 0, 7, 12 };

	/// <summary>
	/// sources list
	/// </summary>
	private List<AudioSource> sources;

	/// <summary>
	/// set up the variation controller 
	/// </summary> 
	private int prevPentatonicSemitone;

	/// <summary>
	/// The music source
	/// </summary>
	private AudioSource bgMusic;

	/// <summary>
	/// cache the instance on awake
	/// </summary>
	void Awake() {
		// The last instance to wake replaces any earlier one.
		instance = this;
		bgMusic = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Stops the background music.
	/// </summary>
	public void StopBGMusic() {
		bgMusic.Stop();
	}

	/// <summary>
	/// Starts the background music.
	/// </summary>
	public void StartBGMusic() {
		bgMusic.Play();
	}

	/// <summary>
	/// Play the selected audio source
	/// </summary>
	public void Play() {
		bgMusic.Play();
	}

	/// <summary>
	/// Player one shot 
	/// </summary>
	/// <param name="clip">Clip.</param>

	public void PlayOneShot(AudioClip clip, int semitoneVariation = 0) {

		if(clip == null) {
			Debug.LogWarning("[Global Audio] Clip is null.");
			return;
		}

		var source = GetSource();
		// 1.059 is roughly one equal-tempered semitone: 7 semitones gives 1.059^7 ≈ 1.49 pitch,
		// and -12 gives about 0.50.
		source.pitch = Mathf.Pow(1.059f, semitoneVariation);
		source.PlayOneShot(clip);
	}

	/// <summary>
	/// Gets the source.
	/// </summary>
	/// <returns>The source.</returns>
	public AudioSource GetSource() {

		// ref to return
		AudioSource source = null;

		// loops through sources..
		AudioSource[] existing = FindObjectsOfType<AudioSource>();

		foreach(var s in existing) {
			// the music source (bgMusic) is never handed out
			if(s != bgMusic && !s.isPlaying) {
				source = s;
				break;
			}
		}

		// creates a new source if we can't find one
		if(source == null) {

			GameObject g = new GameObject("FX");
			g.transform.SetParent(transform);
			source = g.AddComponent<AudioSource>();
			source.outputAudioMixerGroup = mixer;
			source.pitch = 1f;
		}

		// Reused sources keep their mixer group but have pitch, priority and volume reset here.
		// Priority 255 is the lowest priority in Unity.
		source.pitch = 1f;
		source.priority = 255;
		source.volume = 1;

		return source;
	}

}
