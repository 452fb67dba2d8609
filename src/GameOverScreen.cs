using TMPro;
using UnityEngine;

/// <summary>
/// Hide and Show have empty bodies, so calling them does nothing yet.
/// </summary>
public class GameOverScreen : MonoBehaviour {

	public TMP_Text label;
	public GameObject press;

	public void Hide() {
	}

	public void Show() {
	}

}
