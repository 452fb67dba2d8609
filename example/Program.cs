using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds scene "Main": what the Unity scene and its prefabs hold.
/// </summary>
public static class MainScene {

	public static void Build() {
		GameObject cameraObject = new GameObject("Main Camera");
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographicSize = 4;
		camera.aspect = 16f / 9f;
		camera.pixelWidth = 1280;
		camera.pixelHeight = 720;
		GameObject home = new GameObject("Home");
		home.transform.position = new Vector3(0, 0, -10);
		CameraRig rig = cameraObject.AddComponent<CameraRig>();
		rig.positions = new[] { home.transform };
		rig.animationDuration = 1;
		rig.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		rig.camera = camera;
		rig.animator = cameraObject.AddComponent<Animator>();

		GameObject audio = new GameObject("Audio");
		audio.AddComponent<GlobalAudio>().mixer = new AudioMixerGroup();
		audio.AddComponent<AudioSource>().clip = AudioClip.Create("music", 44100 * 60, 1, 44100, false);

		Arena arena = new GameObject("Arena").AddComponent<Arena>();
		arena.arenaError = Child(arena.gameObject, "ArenaError");
		arena.arenaError.SetActive(false);

		GameObject head = new GameObject("Snake");
		head.transform.position = new Vector3(0.5f, 0.5f);
		head.AddComponent<SpriteRenderer>();
		head.AddComponent<LineRenderer>();
		head.AddComponent<BoxCollider2D>();
		head.AddComponent<Animator>();
		head.AddComponent<SnakeHead>();
		Snake snake = head.AddComponent<Snake>();
		snake.speed = 4;
		snake.arena = arena;
		snake.explosionPrefab = new GameObject("Explosion").AddComponent<ParticleSystem>();

		GameObject part = Prefab("Bodypart");
		part.AddComponent<SpriteRenderer>();
		part.AddComponent<BoxCollider2D>();
		part.AddComponent<AudioSource>();
		Animator partAnimator = part.AddComponent<Animator>();
		FlashIntensity flash = part.AddComponent<FlashIntensity>();
		snake.prefab = part.AddComponent<Bodypart>();
		snake.prefab.animator = partAnimator;
		snake.prefab.flash = flash;

		GameObject food = Prefab("Food");
		food.tag = "Food";
		food.AddComponent<SpriteRenderer>();
		food.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		Food foodPrefab = food.AddComponent<Food>();
		GameObject burst = Prefab("FoodBurst");
		foodPrefab.ps = burst.AddComponent<ParticleSystem>();
		burst.AddComponent<AutoDestroy>().lifetime = 1;

		GameObject score = new GameObject("Score");
		score.SetActive(false);
		score.AddComponent<TMP_Text>().text = "0";
		ScoreLabel scoreLabel = score.AddComponent<ScoreLabel>();
		scoreLabel.animationSmoothness = 10;
		scoreLabel.scale = 1.5f;

		GameOverScreen screen = new GameObject("Screen").AddComponent<GameOverScreen>();
		screen.label = Child(screen.gameObject, "Title").AddComponent<TMP_Text>();
		screen.label.text = "Snake";
		screen.press = Child(screen.gameObject, "Press");
		screen.press.AddComponent<TMP_Text>().text = "press start";
		screen.press.AddComponent<FlashText>();

		GameObject stick = new GameObject("Thumbstick");
		stick.transform.position = new Vector3(-5, -2.5f);
		ThumbstickController thumbstick = stick.AddComponent<ThumbstickController>();
		thumbstick.cameraRig = rig;
		thumbstick.radius = 1;
		thumbstick.stick = Child(stick, "Stick").transform;
		thumbstick.deadZone = 0.2f;
		thumbstick.lockDirectional = true;

		new GameObject("EventSystem").AddComponent<EventSystem>();

		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.snake = snake;
		game.scoreCounter = scoreLabel;
		game.foodPrefab = foodPrefab;
		game.arena = arena;
		game.cam = rig;
		game.screen = screen;
		game.gameOverFX = AudioClip.Create("gameover", 44100 * 2, 1, 44100, false);
		game.scoreObjects = new[] { score };
	}

	static GameObject Prefab(string name) {
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		child.transform.localPosition = Vector3.zero;
		return child;
	}

}

/// <summary>
/// Loads scene "Main" and plays it from typed lines, printing a status line after each.
/// </summary>
public static class Program {

	public static void Main() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		SceneManager.AddScene("Main", MainScene.Build);
		SceneManager.LoadScene("Main");
		string line;
		while((line = Console.ReadLine()) != null) {
			int frames = 1;
			List<KeyCode> keys = new List<KeyCode>();
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < words.Length; i++) {
				if(words[i] == "start") {
					Game().StartGame();
				}
				else if(words[i] == "touch" && i + 2 < words.Length) {
					Player.finger = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]));
				}
				else if(words[i] == "release") {
					Player.finger = null;
				}
				else if(int.TryParse(words[i], out int count)) {
					frames = count;
				}
				else if(Enum.TryParse(words[i], out KeyCode key)) {
					keys.Add(key);
				}
				else {
					Console.WriteLine("unknown: " + words[i]);
				}
			}
			Player.keys.UnionWith(keys);
			Player.Run(Math.Min(frames, 1));
			Player.keys.ExceptWith(keys);
			Player.Run(frames - 1);
			Console.WriteLine(Status());
		}
	}

	static GameController Game() => UnityEngine.Object.FindObjectsOfType<GameController>()[0];

	/// <summary>
	/// What the screen shows now.
	/// </summary>
	static string Status() {
		GameController game = Game();
		Food[] foods = UnityEngine.Object.FindObjectsOfType<Food>();
		string food = foods.Length == 0 ? "-" : string.Concat(foods.Select(f => Position(f.transform.position)));
		return $"t={Time.time:F2} score={game.scoreCounter.GetComponent<TMP_Text>().text} snake={Position(game.snake.transform.position)}"
			+ $" parts={UnityEngine.Object.FindObjectsOfType<Bodypart>().Length} food={food}"
			+ $" screen={(game.screen.label.isActiveAndEnabled ? "shown" : "hidden")} camera={game.cam.animator.state ?? "-"}";
	}

	static string Position(Vector3 p) => $"({p.x:F2}, {p.y:F2})";

}
