using UnityEngine;

/// <summary>
/// The snake's head: faces its sprite the way the snake turns.
/// </summary>
public class SnakeHead: MonoBehaviour {

	public bool flip;

	/// <summary>
	/// Face the sprite left when flip is set, else right.
	/// </summary>
	public void Turn() {
		GetComponent<SpriteRenderer>().flipX = flip;
	}

}
