using TMPro;
using UnityEngine;

/// <summary>
/// The score: pops to scale when it changes and eases back at animationSmoothness.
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
		transform.localScale = Vector3.one * scale;
	}

	void Update() {
		transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * animationSmoothness);
	}

}
