using UnityEngine;

public class InputHelper
{
	public static Camera
		MainCamera;

	/// <summary>
	/// Caches Camera.main on first use; a cached camera that gets destroyed is looked up again.
	/// </summary>
	public static Vector3 MousePosition ()
	{
		if (!MainCamera)
			MainCamera = Camera.main;

		// unproject the mouse position from screen to world coord's
		return MainCamera.ScreenToWorldPoint (Input.mousePosition);
	}
}
