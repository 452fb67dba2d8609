using UnityEngine;

/// <summary>
/// The world area an orthographic camera sees, and the grid laid over it.
/// </summary>
public class CameraBounds {

	public struct Range {
		public float min;
		public float max;
	}

	public Range x;
	public Range y;
	public int columns;
	public int rows;

	public CameraBounds(Camera camera) {
		Vector3 center = camera.transform.position;
		float height = camera.orthographicSize;
		float width = height * camera.aspect;
		x.min = center.x - width;
		x.max = center.x + width;
		y.min = center.y - height;
		y.max = center.y + height;
	}

	/// <summary>
	/// Shift the area.
	/// </summary>
	public CameraBounds Move(float dx, float dy) {
		x.min += dx;
		x.max += dx;
		y.min += dy;
		y.max += dy;
		return this;
	}

	/// <summary>
	/// Keep the grid's counts.
	/// </summary>
	public CameraBounds SetCount(int columns, int rows) {
		this.columns = columns;
		this.rows = rows;
		return this;
	}

}
