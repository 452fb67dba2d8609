using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages the game state and gameplay loop.
/// </summary>
public class GameController: MonoBehaviour {

	private enum State {
		Start,
		Game,
		End,
	}

	public Snake snake;
	public ScoreLabel scoreCounter;
	public Food foodPrefab;
	public Arena arena;
	public CameraRig cam;

	public GameOverScreen screen;

	public AudioClip gameOverFX;

	public Animator decorations;
	public GameObject[] scoreObjects; 

	private static GameController instance;

	public static GameController Instance {
		get {
			return instance;
		}
	}

	public const float ArenaSize = 5.2f;

	private int score;
	private State state;

	/// <summary>
	/// Grab a reference to this instance and set up the arena bounds.
	/// </summary>
	// Use this for initialization
	void Start() {
		instance = this;

		score = 0;
		state = State.Start;

		arena.SetSize(new CameraBounds(cam.camera).Move(0, 0).SetCount(49, 28));
	}

	/// <summary>
	/// Start the game.
	/// </summary>
	public void StartGame() {
		StartCoroutine(StartRoutine());
	}

	/// <summary>
	/// Hide the screen, play the start animation, reset the snake
	/// and spawn the first food.
	/// </summary>
	IEnumerator StartRoutine() {

		screen.Hide();

		cam.animator.Play("start");

		// The waits here run in sequence: the snake is reset about 2.4 seconds after the start
		// animation begins, and the score objects appear about 0.9 seconds after that.
		yield return new WaitForSeconds(2.417f);

		snake.Reset();

		yield return new WaitForSeconds(0.9f);

		foreach(var g in scoreObjects) {
			g.SetActive(true);
		}

		// The state is set to Game only after all the waits, so it still reads Start during the
		// intro.
		state = State.Game;

		SpawnFood();
	}

	public void CollideWithArena() {
		StartCoroutine(GameOverRoutine());
	}

	public void Pause() {
		StartCoroutine(GameOverRoutine());
	}

	/// <summary>
	/// Shakes the camera, plays the explosion and destroys the snake.
	/// </summary>
	IEnumerator GameOverRoutine() {
		// Only a game in play ends, and only once.
		if(state != State.Game) {
			yield break;
		}
		state = State.End;

		GlobalAudio.Instance.PlayOneShot(gameOverFX);

		// Camera shake
		cam.animator.Play("apocalypse");

		// Explosion FX
		snake.explosionPrefab.Play();
		// The effect starts before it is moved to the snake, so its first frame may come from its
		// old position.
		snake.explosionPrefab.transform.position = snake.transform.position;

		//Destroy Snake
		yield return StartCoroutine(snake.DestroyBodyRoutine());

		screen.Show();
	}

	public void Eat() {
		score++;
		scoreCounter.SetScore(score);
	}

	public void SpawnFood() {

		// Look for open position
		for(int i = 0; i < 100; i++) {
			// Random.Range with float bounds is inclusive, so x and y fall between min + 1 and max
			// - 1.
			Vector3 pos = new Vector3(
				UnityEngine.Random.Range(arena.bounds.x.min + 1, arena.bounds.x.max - 1),
				UnityEngine.Random.Range(arena.bounds.y.min + 1, arena.bounds.y.max - 1),
				0);

			// Validate bounds.
			if(pos.y > arena.bounds.y.min && pos.y < arena.bounds.y.max && pos.x > (arena.bounds.x.min + 4) && pos.x < arena.bounds.x.max) {

				// A spawn point must be more than 1.2 units from the snake's head. Body parts are
				// not tested.
				if(Vector3.Distance(pos, snake.transform.position) > 1.2f) {
					Food food = UnityEngine.Object.Instantiate(foodPrefab);
					food.transform.position = pos;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	public void Update() {

		// check for resetting game
		if(Input.GetKeyDown(KeyCode.R)) {
			string currentSceneName = SceneManager.GetActiveScene().name;
			SceneManager.LoadScene(currentSceneName);
		}
	}

	/// <summary>
	/// Reset the game to play levels one by one
	/// </summary>
	private void ResetGame() {
		// This loads the scene at build index 0, whereas R reloads the active scene.
		SceneManager.LoadScene(0);
	}

	public void SelfCollision() {
		StartCoroutine(GameOverRoutine());
	}

}
