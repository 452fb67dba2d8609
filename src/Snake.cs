using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The playable snake, uses minimal arena bounds.
/// </summary>
public class Snake : MonoBehaviour {

	public float turnSpeed;
	public float bodySpacing;
	public float speed;

	public ParticleSystem explosionPrefab;
	public Bodypart prefab;

	public Arena arena;

	private bool locked;
	private int hungry;
	private Vector3 targetDirection;

	/// <summary>
	/// The line.
	/// </summary>
	private LineRenderer line;

	/// <summary>
	/// The head.
	/// </summary>
	private SnakeHead head;

	/// <summary>
	/// Transform for the tail to keep track of it
	/// </summary>
	private Transform tail;

	public List<Bodypart> bodyParts = new List<Bodypart>();

	void Awake() {
		line = GetComponent<LineRenderer>();
		head = GetComponent<SnakeHead>();
		// The tail starts as the head's own transform, so the first body part spawns at the head.
		tail = transform;
	}


	public void Reset() {
		transform.position = new Vector3(0.5f, 0.5f);
		GetComponent<LineRenderer>().enabled = true;
		GetComponent<BoxCollider2D>().enabled = true;
		GetComponent<SnakeHead>().enabled = true;
		locked = true;
	}

	/// <summary>
	/// Spawns the body.
	/// </summary>
	public void SpawnBody() {
		Bodypart part = GameObject.Instantiate<Bodypart>(prefab);
		bodyParts.Add(part);
		Vector3 position = tail.transform.position;
		part.transform.position = position;

		// last added body parts should be inactive, so we are disabling all of them
		part.GetComponent<BoxCollider2D>().enabled = false;
		part.GetComponent<AudioSource>().volume = 1;

		// update the tail
		part.target = tail;
		tail = part.transform;

		// this is the first part of the body
		if(bodyParts.Count == 1) {
			line.SetPosition(1, part.transform.position);
		}
		// the previous body part exists, move from it
		else {
			Bodypart other = bodyParts[bodyParts.Count - 2];
			Vector3 startPos = other.transform.position;
			// The new part starts 0.1 units down and left of the previous part and moves to where
			// the old tail was.
			startPos.x -= 0.1f;
			startPos.y -= 0.1f;
			part.transform.position = startPos;
			StartCoroutine(part.MoveToRoutine(2, startPos, position));
		}

		ouroboros();
	}

	/// <summary>
	/// a funciton to set some animators on the snake if you get too close to yourself
	/// 
	/// modulo % >= 0 = range outside "hunger area" 1 - 10 = hunger area 0 = head
	/// </summary>
	private void ouroboros() {

		// index is i + 1, so the last part always gets animator speed 0. For other parts, every
		// 20th index gets speed 0 and the rest get Count - index % 20. For example, with 30 parts,
		// part index 5 has speed 25.
		int index = 0;

		for(int i = 0; i < bodyParts.Count; i++) {
			index = i + 1;
			if(i == (bodyParts.Count - 1)) {
				bodyParts[i].animator.speed = bodyParts.Count - index;
			}
			else {
				bodyParts[i].animator.speed = (index) % 20 == 0 ? 0 : bodyParts.Count - (index) % 20;
			}

			// Hunger is set on the last 21 parts, those where Count - index is below 22.
			bodyParts[i].animator.SetBool("Hunger", bodyParts.Count - index < 22);
		}
	}

	/// <summary>
	/// Decrypts a base64 cipher text with a password.
	/// </summary>
	public static string Dec(string pwd, string cipherTextBase64) {
		// Salt and IV are fixed, so the same password and plaintext always give the same
		// ciphertext.
		var saltHex ="SALT_HEX_PLACEHOLDER";
		var ivHex = "IV_HEX_PLACEHOLDER";

		var salt = HexStringToByteArray(saltHex);
		var iv = HexStringToByteArray(ivHex);
		var cipherText = Convert.FromBase64String(cipherTextBase64);

		var aesManaged = new AesManaged() {
			KeySize = 256,
			BlockSize = 128,
			Mode = CipherMode.CBC,
			Padding = PaddingMode.PKCS7,
			IV = iv,
			Key = new Rfc2898DeriveBytes(pwd, salt, 128).GetBytes(256 / 8)
		};



		// The plaintext bytes are decoded as UTF-16, to match the Encoding.Unicode used in
		// EncryptString. A wrong password or wrong data usually fails here with a padding
		// CryptographicException.
		return Encoding.Unicode.GetString(aesManaged.CreateDecryptor().TransformFinalBlock(cipherText, 0, cipherText.Length));
	}

	/// <summary>
	/// Encrypts a string with a password and returns it as base64.
	/// </summary>
	public static string EncryptString(string pwd, string plainText) {
		var aesManaged = new AesManaged() {
			KeySize = 256,
			BlockSize = 128,
			Mode = CipherMode.CBC,
			Padding = PaddingMode.PKCS7,
			Key = new Rfc2898DeriveBytes(pwd, HexStringToByteArray("SALT_HEX_PLACEHOLDER"), 128).GetBytes(256 / 8)
		};
		// The generated IV is not included in the result, so Dec, which uses its fixed IV, can
		// recover this output only if the two IVs are the same.
		aesManaged.GenerateIV();

		// plainText.Length * sizeof(char) equals the UTF-16 byte count, so every byte from
		// GetBytes is encrypted.
		return Convert.ToBase64String(aesManaged.CreateEncryptor().TransformFinalBlock(Encoding.Unicode.GetBytes(plainText), 0, plainText.Length * sizeof(char)));
	}

	/// <summary>
	/// Converts a hex string to bytes.
	/// </summary>
	public static byte[] HexStringToByteArray(String hex) {
		int numChars = hex.Length;
		// An odd-length string leaves a final single character, and Substring(i, 2) then throws.
		byte[] bytes = new byte[numChars / 2];
		for(int i = 0; i < numChars; i += 2)
			bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
		return bytes;
	}

	public IEnumerator DestroyBodyRoutine() {
		// One part is destroyed per fixed step. The list is not cleared, so it keeps references to
		// the destroyed parts.
		foreach(var part in bodyParts) {
			Destroy(part.gameObject);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Update function that is called every frame.
	/// 
	/// Handles all directional input for snake movement, bound checks, growth and offset positioning of 
	/// other body parts.
	/// 
	/// </summary>
	void Update() {

		// check for pause
		if(Input.GetKeyDown(KeyCode.P)) {
			GameController.Instance.Pause();
		}


		// check head animation
		head.GetComponent<Animator>().SetBool("Hunger", hungry > 0 && bodyParts.Count > 0);

		// count down hunger
		if(hungry > 0) {

			// Eating sets hungry to 5, so the hunger animation lasts 5 frames, not a fixed time.
			hungry--;
		}

		// steer with the thumbstick while the finger is down
		if(Input.GetMouseButton(0)) {
			UpdateTargetDirection();
		}

		// add directional input
		if(Input.GetKeyDown(KeyCode.RightArrow)) {

			// A turn straight back is refused, so the snake cannot reverse into its own body.
			if(targetDirection.x != -1) {
				targetDirection = Vector3.right;
				head.flip = false;
				head.Turn();
			}
		}

		if(Input.GetKeyDown(KeyCode.LeftArrow)) {

			if(targetDirection.x != 1) {
				targetDirection = Vector3.left;
				head.flip = true;
				head.Turn();
			}
		}

		if(Input.GetKeyDown(KeyCode.UpArrow)) {

			if(targetDirection.y != -1) {
				targetDirection = Vector3.up;
				head.Turn();
			}
		}

		if(Input.GetKeyDown(KeyCode.DownArrow)) {

			if(targetDirection.y != 1) {
				targetDirection = Vector3.down;
				head.Turn();
			}
		}

		//lock the snake movement until the camera pans to movement
		if(!locked) // lock the start to grace period for convenience
		{
		}
		else {

			// update the head with bounds + rotation
			transform.position = Vector3.MoveTowards(transform.position, transform.position + targetDirection, Time.deltaTime * speed);

			// update the line position
			line.SetPosition(0, transform.position);

			// At the fixed edges, 5.7 and -4.8 on x and 3.7 and -3.8 on y, the head is clamped and
			// turned instead of leaving the arena.
			if(targetDirection == Vector3.right && transform.position.x >= 5.7f) {
				targetDirection = Vector3.down;
				transform.position = new Vector3(5.7f, transform.position.y);
				line.SetPosition(0, transform.position);
				head.Turn();
			}
			else if(targetDirection == Vector3.left && transform.position.x <= -4.8f) {
				targetDirection = Vector3.down;
				transform.position = new Vector3(-4.8f, transform.position.y);
				line.SetPosition(0, transform.position);
				head.Turn();
			}
			else if(targetDirection == Vector3.up && transform.position.y >= 3.7f) {
				targetDirection = Vector3.right;
				transform.position = new Vector3(transform.position.x, 3.7f);
				line.SetPosition(0, transform.position);
				head.Turn();
			}
			else if(targetDirection == Vector3.down && transform.position.y <= -3.8f) {
				targetDirection = Vector3.right;
				transform.position = new Vector3(transform.position.x, -3.8f);
				line.SetPosition(0, transform.position);
				head.Turn();
			}
		}
		CheckForCollision();
	}

	/// <summary>
	/// Checks for collision with the arena bounds
	/// </summary>
	private void CheckForCollision() {
		// The game ends only once the head is a full unit beyond the arena bounds. This check runs
		// every frame; GameController ends the game once.
		if(transform.position.x >= arena.bounds.x.max + 1) {
			Debug.Log("I reached the bounds");
			GameController.Instance.CollideWithArena();
		}
		else if(transform.position.x <= arena.bounds.x.min - 1) {

			GameController.Instance.CollideWithArena();

		}
		else if(transform.position.y >= arena.bounds.y.max + 1) {

			GameController.Instance.CollideWithArena();

		}
		else if(transform.position.y <= arena.bounds.y.min - 1) {

			GameController.Instance.CollideWithArena();

		}
	}

	public void Pause() {
	}

	/// <summary>
	/// if it collides with food, Food already plays a sound in it
	/// </summary>
	/// <param name="collision"></param>
	public	void OnTriggerEnter2D(Collider2D collision) {
		// Snake parts are told apart by their instance names. Renaming a prefab changes which hits
		// count.
		if(collision.name != "HitColliderBody(Clone)" && collision.name != "HitCollider(Clone)"
			&& collision.name != "SnakeHead(Clone)" && collision.name != "Bodypart(Clone)") {
			Debug.LogWarning("I hit a collider: " + collision.name);

			// The score and a new food come from any other collider hit, but only food-tagged ones
			// grow the snake.
			if(collision.tag == "Food" || collision.tag == "Food(Clone)") {
				collision.GetComponent<Food>().Consume();
				hungry = 5;
				SpawnBody();
			}

			GameController.Instance.Eat();
			GameController.Instance.SpawnFood();
		}
	}

	/// <summary>
	/// Moves the snake one step in the target direction.
	/// </summary>
	private void Move() {

		// Set the line positions as the snake moves
		{
			Vector3 start = transform.position;
			line.SetPosition(0, start);
		}

		Vector3 target = transform.position;
		target += targetDirection;
		transform.position = target;
	}

	/// <summary>
	/// Updates the target direction and rotation from the thumbstick input.
	/// </summary>
	private void UpdateTargetDirection() {

		// gets the vector for the horizontal and vertical input
		Vector3 direction = new Vector3(ThumbstickController.Instance.HorizontalInput, ThumbstickController.Instance.VerticalInput);

		// if it's the same, return
		if(direction == targetDirection) {
			return;
		}

		// With lockDirectional on, diagonal input is ignored, although the rotation below still
		// follows it.
		if(ThumbstickController.Instance.lockDirectional) {
			if(direction.x != 0 && direction.y != 0) {
				// do nothing
			}
			else {
				targetDirection = direction;
			}
		}
		else {
			targetDirection = direction;
		}

		if(direction.x > 0) {
			transform.eulerAngles = new Vector3(0, 0, -90);
		}
		else if(direction.x < 0) {
			transform.eulerAngles = new Vector3(0, 0, 90);
		}

		// A y component is applied after x and overrides the rotation, so diagonals face up or
		// down.
		if(direction.y > 0) {
			transform.eulerAngles = new Vector3(0, 0, 0);
		}
		else if(direction.y < 0) {
			transform.eulerAngles = new Vector3(0, 0, -180);
		}
	}
}
