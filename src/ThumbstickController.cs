/*
 * Turns a mouse or touch drag into a virtual thumbstick reading. A press that lands within radius
 * screen pixels of the stick base and not over UI moves the base to the finger. While the press is
 * held, the finger's world offset from the base moves the knob, clamped to radius, and sets input,
 * scaled to at most ±1 per axis. HorizontalInput and VerticalInput read that input. Releasing the
 * press recentres the knob and zeroes the input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ThumbstickController: Singleton<ThumbstickController> {

	public CameraRig cameraRig;

	public float radius;
	public Transform stick;
	private Vector3 input;

	public float HorizontalInput {
		get {
			return input.x;
		}
	}
	public float VerticalInput {
		get {
			return input.y;
		}
	}
	public float deadZone;
	public bool lockDirectional;

	void Start() {
	}

	void Update() {

		if(!EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0)) {

			Vector2 middle = cameraRig.camera.WorldToScreenPoint(transform.position);
			float d = Vector3.Distance(Input.mousePosition, middle);

			if(d <= radius) {
				transform.position = cameraRig.camera.ScreenToWorldPoint(Input.mousePosition);
				// Moving the base starts the new press from a zero reading.
				input = Vector3.zero;
			}
		}

		if(Input.GetMouseButton(0)) {

			Vector2 originWorld = transform.position;
			Vector2 fingerWorld = cameraRig.camera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 offset = fingerWorld - originWorld;

			bool xDead = Mathf.Abs(offset.x) < deadZone;
			bool yDead = Mathf.Abs(offset.y) < deadZone;

			// The stick and the input move only when at least one axis is past the dead zone, else they
			// rest at the centre.
			if(!xDead || !yDead) {

				Vector2 clampedOffset = Vector3.ClampMagnitude(offset, radius);
				stick.localPosition = clampedOffset;

				if(lockDirectional) {
					// Only the longer axis counts, its offset divided by the radius and clamped to ±1.
					if(Mathf.Abs(offset.x) < Mathf.Abs(offset.y)) {
						// With radius 2, an offset of (0.5, -3) gives y = -1.5, which is clamped
						// to -1, so input becomes (0, -1).
						Vector3 temp = new Vector3(0, offset.y / radius);
						temp.y = Mathf.Clamp(temp.y, -1f, 1f);
						input = temp;
						Debug.Log("Y: " + temp);
					}
					else {
						// Equal axes fall here, so an exact diagonal counts as horizontal.
						Vector3 temp = new Vector3(offset.x / radius, 0f);
						temp.x = Mathf.Clamp(temp.x, -1f, 1f);
						input = temp;
						Debug.Log("X: " + temp);
					}
				}
				else {
					Vector3 temp = new Vector3(offset.x / radius, offset.y / radius);
					temp.x = Mathf.Clamp(temp.x, -1f, 1f);
					temp.y = Mathf.Clamp(temp.y, -1f, 1f);
					input = temp;
					Debug.Log("Both:" + temp);
				}
			}
			else {
				stick.localPosition = Vector3.zero;
				input = Vector3.zero;
			}
		}
		else {
			stick.transform.localPosition = Vector3.zero;
			input = Vector3.zero;
		}
	}
}
