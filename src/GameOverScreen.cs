using TMPro;
using UnityEngine;

/// <summary>
/// The title and game over screen: its label and press prompt.
/// </summary>
public class GameOverScreen : MonoBehaviour {

	public TMP_Text label;
	public GameObject press;

	public void Hide() {
		label.enabled = false;
		press.SetActive(false);
	}

	public void Show() {
		label.enabled = true;
		press.SetActive(true);
	}

}
