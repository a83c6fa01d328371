/*
 * Caps the frame rate at 30 and draws a smoothed frame time and FPS in yellow at the top-left of
 * the screen.
 */
using UnityEngine;

public sealed class FPS : MonoBehaviour
{
	private float deltaTime = 0.0f;

	void Awake()
	{
		Application.targetFrameRate = 30;
	}

	void Update()
	{
		// Exponential moving average: each frame moves the estimate 10% toward the latest delta,
		// which damps jitter.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		// Integer math: on a 1000-pixel-tall screen the rect is 20 pixels high and the font is 40.
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 50;
		style.normal.textColor = new Color (1.0f, 1.0f, 0.0f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
