using UnityEngine;

/// <summary>
/// Singleton.
/// </summary>
public class Singleton<T>: MonoBehaviour where T: MonoBehaviour {

	/// <summary>
	/// Nothing in this class assigns the instance field, so Instance stays null unless a subclass
	/// sets it.
	/// </summary>
	private static T instance;
	public static T Instance {
		get {
			return instance;
		}
	}
}
