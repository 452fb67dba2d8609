/*
 * Exposes the most recently awakened component as a static Instance for each type T.
 */
using UnityEngine;

/// <summary>
/// Singleton.
/// </summary>
public class Singleton<T>: MonoBehaviour where T: MonoBehaviour {

	private static T instance;
	public static T Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this as T;
	}
}
