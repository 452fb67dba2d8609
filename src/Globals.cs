/// <summary>
/// Values shared by the game's scripts.
/// </summary>
public static class Globals {

	/// <summary>
	/// How fast a body part closes on its target, in units a second.
	/// </summary>
	public static float speedProximity = 5f;

}
