/*
 * Drives the whole Main scene as a player would. Load builds it from MainScene.Build and returns
 * its GameController, and Started also starts a game and waits the 170 frames the tests allow
 * before play. Press holds a key for a single frame and then lets time run, while Eat steers the
 * head into food placed just ahead of it. The tests then check the screen, the score text, the
 * snake's position, the body parts, the food and the printed sound lines. Keys and the touch
 * finger are static and are reset in the constructor.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps one world per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays scene "Main" as the example builds it.
/// </summary>
public class GameTests {

	readonly StringWriter output = new StringWriter();

	public GameTests() {
		Console.SetOut(output);
		Player.keys.Clear();
		// A finger left down by a thumbstick test would keep steering the snake.
		Player.finger = null;
	}

	static GameController Load() {
		SceneManager.AddScene("Main", MainScene.Build);
		SceneManager.LoadScene("Main");
		// Takes the first controller found; the restart test checks that the scene holds just one.
		return Object.FindObjectsOfType<GameController>()[0];
	}

	static GameController Started() {
		GameController game = Load();
		game.StartGame();
		Player.Run(170);
		return game;
	}

	static void Press(KeyCode key, int frames) {
		Player.keys.Add(key);
		// The key is down for the first frame only, and the remaining frames - 1 frames run with
		// it released, so Press(key, 25) advances 25 frames in all.
		Player.Run(1);
		Player.keys.Remove(key);
		Player.Run(frames - 1);
	}

	static Food OnlyFood() => Assert.Single(Object.FindObjectsOfType<Food>());

	static string Score(GameController game) => game.scoreCounter.GetComponent<TMP_Text>().text;

	/// <summary>
	/// Lays the newest food one unit right of the head, steers into it, and lays the next food out of the way.
	/// </summary>
	static void Eat(GameController game) {
		string before = Score(game);
		Object.FindObjectsOfType<Food>().Last().transform.position = game.snake.transform.position + Vector3.right;
		Press(KeyCode.RightArrow, 1);
		// Stops as soon as the score text changes, or after 20 frames if it never does.
		for(int i = 0; i < 20 && Score(game) == before; i++) {
			Player.Run(1);
		}
		// Moves the freshly spawned food to (-6, -3), out of the snake's path, so it is not eaten
		// by accident.
		Object.FindObjectsOfType<Food>().Last().transform.position = new Vector3(-6, -3);
	}

	[Fact]
	public void StartHidesTheScreenShowsTheScoreAndSpawnsOneFoodInTheArena() {
		GameController game = Load();
		Assert.True(game.screen.label.isActiveAndEnabled);
		Assert.False(game.scoreCounter.gameObject.activeInHierarchy);

		game.StartGame();
		Player.Run(170);

		Assert.False(game.screen.label.isActiveAndEnabled);
		Assert.False(game.screen.press.activeInHierarchy);
		Assert.True(game.scoreCounter.gameObject.activeInHierarchy);
		Assert.Equal("start", game.cam.animator.state);
		Vector3 food = OnlyFood().transform.position;
		Assert.InRange(food.x, game.arena.bounds.x.min, game.arena.bounds.x.max);
		Assert.InRange(food.y, game.arena.bounds.y.min, game.arena.bounds.y.max);
	}

	[Fact]
	public void TheExampleRunsTypedLinesAndPrintsTheStatus() {
		// Two typed lines: start with 170 frames, then an unknown command. The first status line
		// is printed after starting, and the last shows x at 0.90, 0.40 further right than after
		// start.
		Console.SetIn(new StringReader("start 170\nbogus RightArrow 5\n"));
		Program.Main();

		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Contains("unknown: bogus", lines);
		Assert.Matches(@"^t=\d+\.\d\d score=0 snake=\(0\.50, 0\.50\) parts=0 food=\(-?\d+\.\d\d, -?\d+\.\d\d\) screen=hidden camera=start$", lines[0]);
		Assert.Contains(" score=0 snake=(0.90, 0.50) parts=0 food=(", lines.Last());
	}

	[Fact]
	public void ArrowKeysSteerTheSnakeAndATurnStraightBackIsRefused() {
		GameController game = Started();
		Transform head = game.snake.transform;
		Assert.Equal(new Vector3(0.5f, 0.5f), head.position);

		// The head moves 0.08 per frame here: 25 frames to the right take x from 0.5 to 2.5.
		Press(KeyCode.RightArrow, 25);
		Assert.Equal(new Vector3(2.5f, 0.5f), head.position);

		// LeftArrow would reverse the snake and is refused, so 10 more frames carry it on to 3.3
		// and the sprite stays unflipped.
		Press(KeyCode.LeftArrow, 10);
		Assert.Equal(new Vector3(3.3f, 0.5f), head.position);
		Assert.False(game.snake.GetComponent<SpriteRenderer>().flipX);

		// UpArrow is a real turn: y goes from 0.5 to 1.3 in 10 frames while x holds.
		Press(KeyCode.UpArrow, 10);
		Assert.Equal(new Vector3(3.3f, 1.3f), head.position);
	}

	[Fact]
	public void TheThumbstickSteersTheSnakeWhileTheFingerIsDown() {
		GameController game = Started();
		Transform head = game.snake.transform;

		// The finger first touches the stick's centre, then moves 100 pixels to the right.
		Player.finger = new Vector3(190, 135);
		Player.Run(1);
		Player.finger = new Vector3(290, 135);
		Player.Run(11);
		Assert.Equal(1.3f, head.position.x, 3);
		Assert.Equal(0.5f, head.position.y, 3);

		// The snake reads the stick as it stood the frame before.
		Player.finger = new Vector3(190, 235);
		Player.Run(10);
		Assert.Equal(1.38f, head.position.x, 3);
		Assert.Equal(1.22f, head.position.y, 3);
	}

	static Vector3 Stick(float x, float y) {
		Player.finger = new Vector3(x, y);
		Player.Run(1);
		// Reads the stick after one frame with the finger at (x, y).
		return new Vector3(ThumbstickController.Instance.HorizontalInput, ThumbstickController.Instance.VerticalInput);
	}

	[Fact]
	public void TheThumbstickGivesTheLongerAxisWithinOneAndRestsInTheDeadZone() {
		Load();
		// The stick's centre is at pixel (190, 135); a unit is 90 pixels, the radius 1, the dead zone 0.2.
		Stick(190, 135);
		Assert.Equal(new Vector3(0, 1), Stick(190, 315));
		Assert.Equal(new Vector3(1, 0), Stick(370, 135));
		// 45 pixels right and 90 up: the longer axis wins, giving (0, 1).
		Assert.Equal(new Vector3(0, 1), Stick(235, 225));
		// Nine pixels each way is 0.1 unit on each axis, inside the 0.2 dead zone, so both inputs
		// are zero and the knob stays centred.
		Assert.Equal(Vector3.zero, Stick(199, 144));
		Assert.Equal(Vector3.zero, ThumbstickController.Instance.stick.localPosition);

		ThumbstickController.Instance.lockDirectional = false;
		// With lockDirectional off both axes pass: 180 pixels right is clamped to 1, and 45 pixels
		// up gives 0.5.
		Assert.Equal(new Vector3(1, 0.5f), Stick(370, 180));
	}

	[Fact]
	public void EatingTwoFoodsScoresGrowsTwoFollowingPartsAndPlaysTheSound() {
		GameController game = Started();
		Food first = OnlyFood();

		Eat(game);
		// Right after the first eat the counter is scaled up to between 1.05 and 1.5; 30 frames
		// after the second eat it must be back at 1.
		Assert.InRange(game.scoreCounter.transform.localScale.x, 1.05f, 1.5f);
		Food second = Object.FindObjectsOfType<Food>().Last();
		Assert.NotSame(first, second);
		Eat(game);
		Player.Run(30);

		Assert.Equal("2", Score(game));
		Assert.Equal(1f, game.scoreCounter.transform.localScale.x, 2);
		Assert.True(first == null);
		Assert.True(second == null);
		Assert.Single(Object.FindObjectsOfType<Food>());
		Bodypart[] parts = Object.FindObjectsOfType<Bodypart>();
		Assert.Equal(2, parts.Length);
		// The parts form a chain: the first follows the head, and the second follows the first.
		Assert.Same(game.snake.transform, parts[0].target);
		Assert.Same(parts[0].transform, parts[1].target);
		Assert.InRange(Vector3.Distance(parts[0].transform.position, game.snake.transform.position), 0f, 0.2f);
		Assert.Equal(0f, parts[1].animator.speed);
		Assert.Equal(2, output.ToString().Split('\n').Count(line => line.StartsWith("sound: food")));
	}

	[Fact]
	public void GameOverComesOnceExplodesDestroysTheBodyAndShowsTheScreen() {
		GameController game = Started();
		Eat(game);
		Assert.Single(Object.FindObjectsOfType<Bodypart>());

		// Puts the head 1.5 units beyond the arena's top bound; two frames are enough for game
		// over to start.
		game.snake.transform.position = new Vector3(0.5f, game.arena.bounds.y.max + 1.5f);
		Player.Run(2);
		Assert.True(game.snake.explosionPrefab.isPlaying);
		Assert.Equal("apocalypse", game.cam.animator.state);
		// Pressing P after game over must not bring a second one, and the gameover sound must be
		// printed just once.
		Press(KeyCode.P, 20);

		Assert.Empty(Object.FindObjectsOfType<Bodypart>());
		Assert.True(game.screen.label.isActiveAndEnabled);
		Assert.True(game.screen.press.activeInHierarchy);
		Assert.Equal(1, output.ToString().Split('\n').Count(line => line.StartsWith("sound: gameover")));
	}

	[Fact]
	public void PauseBeforeTheGameIsInPlayEndsNothing() {
		GameController game = Load();
		game.StartGame();
		// P is pressed at once after StartGame, inside the 170-frame wait, and must end no game.
		Press(KeyCode.P, 170);

		Assert.False(game.snake.explosionPrefab.isPlaying);
		Assert.False(game.screen.label.isActiveAndEnabled);
	}

	[Fact]
	public void RRestartsTheSceneFromScoreZero() {
		GameController game = Started();
		Eat(game);
		Assert.Equal("1", Score(game));

		Press(KeyCode.R, 1);

		// The old controller is destroyed along with its scene, so Unity's == reports it as null.
		Assert.True(game == null);
		GameController next = Object.FindObjectsOfType<GameController>().Single();
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.Equal("0", Score(next));
		Assert.Empty(Object.FindObjectsOfType<Bodypart>());
		next.StartGame();
		Player.Run(170);
		Assert.Equal("0", Score(next));
		Assert.Single(Object.FindObjectsOfType<Food>());
	}

}
