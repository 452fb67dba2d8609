using TMPro;
using UnityEngine;

/// <summary>
/// Update is empty, so animationSmoothness and scale have no effect yet.
/// </summary>
public class ScoreLabel : MonoBehaviour {

	public float animationSmoothness;
	public float scale;
	private TMP_Text text;

	void Awake() {
		text = GetComponent<TMP_Text>();
	}

	public void SetScore(int score) {
		// Awake must run first; until then text is null and this throws.
		text.text = score.ToString();
	}

	void Update() {
	}

}
