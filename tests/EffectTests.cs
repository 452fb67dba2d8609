/*
 * Checks the effect components one at a time. Each test builds a fresh scene through Load, whose
 * callback creates objects and sets public fields before the scene wakes them. The test then
 * advances frames with Player.Run and asserts on positions, alphas, material values or printed
 * lines. Shaking and Alphas sample state after every frame, so they also advance time by the
 * frames they are given. The constructor points the console at a writer for this test and clears
 * held keys, so each test starts with no key down and reads only what it printed itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The components a scene attaches, each in a scene of its own with just the objects it needs.
/// </summary>
public class EffectTests {

	/// <summary>
	/// Collects what one test prints; the audio test compares its split lines exactly, in order.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	Transform camera;

	public EffectTests() {
		Console.SetOut(output);
		// Held keys are static and would otherwise carry over from an earlier test.
		Player.keys.Clear();
	}

	/// <summary>
	/// Loads a scene that build makes, so fields are set before Awake.
	/// </summary>
	static void Load(Action build) {
		// A fresh GUID name on each call keeps scenes built by different tests from sharing a
		// name.
		string name = Guid.NewGuid().ToString();
		SceneManager.AddScene(name, build);
		SceneManager.LoadScene(name);
	}

	void ShakerCamera() {
		// The rest pose is (0, 0, -10) with no rotation; Shaking measures against that same point,
		// so the two must change together.
		camera = new GameObject("Camera").transform;
		camera.position = new Vector3(0, 0, -10);
		camera.gameObject.AddComponent<CameraShaker>();
	}

	/// <summary>
	/// How far the camera strays from its rest pose over the frames.
	/// </summary>
	float Shaking(int frames) {
		float most = 0f;
		for(int i = 0; i < frames; i++) {
			Player.Run(1);
			// Adds the positional offset to the absolute z of the rotation quaternion, so a pure
			// tilt also counts; an offset of 0.1 with a rotation.z of 0.02 gives 0.12. The largest
			// value over all frames is kept, so zero means the camera never moved at all.
			most = Math.Max(most, Vector3.Distance(camera.position, new Vector3(0, 0, -10)) + Math.Abs(camera.rotation.z));
		}
		return most;
	}

	/// <summary>
	/// The text's alpha after each of the frames.
	/// </summary>
	static List<float> Alphas(TMP_Text text, int frames) {
		List<float> alphas = new List<float>();
		for(int i = 0; i < frames; i++) {
			Player.Run(1);
			// Sampled after the frame has run, so the first entry is the alpha after one frame,
			// not the starting one.
			alphas.Add(text.color.a);
		}
		return alphas;
	}

	[Fact]
	public void CameraRigMovesAndTurnsToAPositionOverItsDuration() {
		CameraRig rig = null;
		Transform far = null;
		Load(() => {
			far = new GameObject("Far").transform;
			far.position = new Vector3(4, 2, -10);
			far.eulerAngles = new Vector3(0, 0, 90);
			Transform home = new GameObject("Home").transform;
			rig = new GameObject("Rig").AddComponent<CameraRig>();
			rig.positions = new[] { home, far };
			rig.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		});

		// Heads for positions[1], the Far transform.
		rig.NavigateToPosition(1);
		Player.Run(25);
		// With the linear curve, 25 frames in the rig stands halfway from the origin to Far: half
		// of (4, 2, -10) is (2, 1, -5), and half of a 90° turn about z is 45°, whose quaternion z
		// is sin(π/8) ≈ 0.383, compared to two places.
		Assert.Equal(new Vector3(2, 1, -5), rig.transform.position);
		Assert.Equal(MathF.Sin(MathF.PI / 8), rig.transform.rotation.z, 2);

		// 51 frames in all carries the rig past the end of its move, so it must sit exactly on
		// Far.
		Player.Run(26);
		Assert.Equal(far.position, rig.transform.position);
		Assert.Equal(far.rotation.z, rig.transform.rotation.z, 4);
	}

	[Fact]
	public void ShakeByDistanceShakesHarderNearerThePlayerAndStopsOutOfRange() {
		ShakeByDistance shake = null;
		GameObject player = null;
		Load(() => {
			ShakerCamera();
			player = new GameObject("Player");
			// The quake sits at the origin and the player 20 units away, beyond Distance 8, so no
			// shake at all is expected.
			player.transform.position = new Vector3(20, 0);
			shake = new GameObject("Quake").AddComponent<ShakeByDistance>();
			shake.Player = player;
			shake.Distance = 8;
		});

		Assert.Equal(0f, Shaking(20));
		player.transform.position = new Vector3(6, 0);
		float far = Shaking(100);
		player.transform.position = new Vector3(1, 0);
		float near = Shaking(100);
		// At 6 units the shake must be measurable yet at most half of the shake at 1 unit, so
		// strength must grow as the distance shrinks rather than just switch on within range.
		Assert.InRange(far, 0.01f, near / 2);

		player.transform.position = new Vector3(20, 0);
		// One frame lets the component see the player leave; zero straying right after means no
		// shake may outlast leaving the range.
		Player.Run(1);
		Assert.Equal(0f, Shaking(10));
	}

	[Fact]
	public void ShakeOnKeyPressShakesOnceForEachFrameHorizontalIsHeld() {
		Load(() => {
			ShakerCamera();
			ShakeOnKeyPress shake = new GameObject("Keys").AddComponent<ShakeOnKeyPress>();
			shake.Magnitude = 2;
			shake.Roughness = 4;
			shake.FadeOutTime = 0.2f;
		});

		Assert.Equal(0f, Shaking(5));
		Player.keys.Add(KeyCode.LeftArrow);
		Player.Run(30);
		// A shake from the first frame has faded in and out by now; the later ones shake on.
		Assert.True(Shaking(1) > 0f);
		// After release, 20 frames must be enough for every 0.2 fade-out to end, so no shake begun
		// while the key was held may linger.
		Player.keys.Clear();
		Player.Run(20);
		Assert.Equal(0f, Shaking(5));
	}

	[Fact]
	public void ShakeOnTriggerFadesInWhenAColliderEntersAndOutWhenItLeaves() {
		GameObject mover = null;
		Load(() => {
			ShakerCamera();
			GameObject zone = new GameObject("Zone");
			zone.AddComponent<BoxCollider>();
			zone.AddComponent<ShakeOnTrigger>();
			mover = new GameObject("Mover");
			// At x = 5 the two default unit boxes do not overlap; moving the mover to x = 0.5
			// makes them overlap.
			mover.transform.position = new Vector3(5, 0);
			mover.AddComponent<BoxCollider>();
		});

		Assert.Equal(0f, Shaking(10));
		mover.transform.position = new Vector3(0.5f, 0);
		float fadingIn = Shaking(10);
		float full = Shaking(60);
		// The first ten frames must shake less than the following sixty, which shows a fade-in
		// rather than a full-strength start.
		Assert.InRange(fadingIn, 0.01f, full);

		mover.transform.position = new Vector3(5, 0);
		// 51 frames after the mover leaves, the fade-out must be over.
		Player.Run(51);
		Assert.Equal(0f, Shaking(5));
	}

	[Fact]
	public void FlashInAnimationFlashesItsCountAndEndsVisible() {
		FlashInAnimation flash = null;
		TMP_Text text = null;
		Load(() => {
			GameObject label = new GameObject("Label");
			text = label.AddComponent<TMP_Text>();
			flash = label.AddComponent<FlashInAnimation>();
			flash.flashes = 3;
		});

		Assert.Equal(0f, text.color.a);
		List<float> alphas = Alphas(text, 60);
		// Counts each frame where the alpha drops from exactly 1 to exactly 0; samples 1, 0, 1, 0,
		// 1, 0, 1 hold three such drops. Alphas between 0 and 1 never count.
		int flashes = alphas.Zip(alphas.Skip(1), (before, after) => before == 1f && after == 0f).Count(off => off);
		Assert.Equal(3, flashes);
		Assert.Equal(1f, alphas.Last());
		Assert.False(flash.enabled);
	}

	[Fact]
	public void FlashIntensityRaisesTheIntensityAndEasesItBackAndTints() {
		FlashIntensity flash = null, lineFlash = null;
		SpriteRenderer sprite = null;
		LineRenderer line = null;
		Load(() => {
			GameObject part = new GameObject("Part");
			sprite = part.AddComponent<SpriteRenderer>();
			flash = part.AddComponent<FlashIntensity>();
			GameObject trail = new GameObject("Trail");
			line = trail.AddComponent<LineRenderer>();
			lineFlash = trail.AddComponent<FlashIntensity>();
		});

		flash.Flash();
		// A renderer that is no sprite eases back and turns itself off too.
		lineFlash.Flash();
		// Flash raises _Intensity to 3 at once, before any frame has passed.
		Assert.Equal(3f, sprite.material.GetFloat("_Intensity"));
		Player.Run(1);
		float eased = sprite.material.GetFloat("_Intensity");
		Player.Run(30);
		// After 31 frames the sprite's value is still at least 1 but at least 0.5 below the value
		// after one frame, so it eases back gradually. The line's value is within 0.01 of 1.
		Assert.InRange(sprite.material.GetFloat("_Intensity"), 1f, eased - 0.5f);
		Assert.InRange(line.material.GetFloat("_Intensity"), 1f, 1.01f);
		Assert.False(lineFlash.enabled);

		Color red = new Color(1, 0, 0);
		flash.FlashColor(red);
		lineFlash.FlashColor(red);
		// Five frames after FlashColor(red), the line material, the sprite color and the sprite
		// material must all hold red.
		Player.Run(5);
		Assert.Equal(red, line.material.GetColor("_Color"));
		Assert.Equal(red, sprite.color);
		Assert.Equal(red, sprite.material.GetColor("_Color"));
	}

	[Fact]
	public void FlashTextBlinksItsText() {
		TMP_Text text = null;
		Load(() => {
			GameObject label = new GameObject("Press");
			text = label.AddComponent<TMP_Text>();
			label.AddComponent<FlashText>();
		});

		List<float> alphas = Alphas(text, 200);
		// The first samples are 0, then 1, then 0.8, and no two neighbouring frames in all 200
		// share an alpha, so the text never holds still.
		Assert.Equal(new[] { 0f, 1f, 0.8f }, alphas.Take(3));
		Assert.All(alphas.Zip(alphas.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
	}

	[Fact]
	public void GlobalAudioPlaysOnAFreeSourceKeepsTheMusicApartAndWarnsOnNoClip() {
		GlobalAudio audio = null;
		AudioSource music = null;
		Load(() => {
			audio = new GameObject("Audio").AddComponent<GlobalAudio>();
			music = audio.gameObject.AddComponent<AudioSource>();
			music.clip = AudioClip.Create("music", 44100 * 10, 1, 44100, false);
		});
		AudioClip beep = AudioClip.Create("beep", 44100, 1, 44100, false);

		// The expected console lines show this call printing pitch 1.49 and the next one pitch 1.
		audio.PlayOneShot(beep, 7);
		audio.PlayOneShot(beep);
		// A null clip prints the warning and takes no source, which leaves two FX sources from
		// three calls.
		audio.PlayOneShot(null);
		Assert.False(music.isPlaying);
		// The music source sits on the GlobalAudio object itself; every other source must be one
		// of the two named FX.
		AudioSource[] fx = Object.FindObjectsOfType<AudioSource>().Where(s => s != music).ToArray();
		Assert.Equal(2, fx.Length);
		Assert.All(fx, s => Assert.Equal("FX", s.name));
		Player.Run(60);
		// Sixty frames after the one-second beeps began, the first FX source is free again and
		// GetSource hands it back rather than making another.
		Assert.Same(fx[0], audio.GetSource());

		audio.StartBGMusic();
		Assert.True(music.isPlaying);
		audio.StopBGMusic();
		Assert.False(music.isPlaying);
		// Play starts the music as well, so "sound: music pitch 1" appears twice.
		audio.Play();
		Assert.True(music.isPlaying);
		Assert.Equal(new[] { "sound: beep pitch 1.49", "sound: beep pitch 1", "warning: [Global Audio] Clip is null.", "sound: music pitch 1", "sound: music pitch 1" },
			output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void AutoDestroyRemovesItsObjectLifetimeAfterStart() {
		GameObject burst = null;
		Load(() => {
			burst = new GameObject("Burst");
			burst.AddComponent<AutoDestroy>().lifetime = 0.5f;
		});

		// After 24 frames the 0.5 lifetime has not run out; two frames later the object is gone,
		// and Unity's overloaded == reports a destroyed object as null.
		Player.Run(24);
		Assert.True(burst != null);
		Player.Run(2);
		Assert.True(burst == null);
	}

	[Fact]
	public void ArenaPlayAudioShowsTheErrorOnce() {
		Arena arena = null;
		Load(() => {
			arena = new GameObject("Arena").AddComponent<Arena>();
			arena.arenaError = new GameObject("ArenaError");
			arena.arenaError.SetActive(false);
		});

		// Called twice, yet the error object only has to end up active.
		arena.PlayAudio();
		arena.PlayAudio();
		Assert.True(arena.arenaError.activeInHierarchy);
	}

	[Fact]
	public void HexStringToByteArrayTurnsHexIntoBytes() {
		// Lower- and upper-case hex digits are both accepted, and each pair of digits gives one
		// byte.
		Assert.Equal(new byte[] { 0x0a, 0xff, 0x10 }, Snake.HexStringToByteArray("0aFF10"));
	}

}
