/*
 * Draws a smoothed frame time and frame rate in the top-left corner while the FPS preference is
 * on.
 */
using UnityEngine;

public class FPSMeter : MonoBehaviour {

    float deltaTime;

	// Update is called once per frame
	void Update ()
    {
        // Exponential average: each frame moves the value 10% toward the new delta, which damps
        // spikes.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;	
	}

    void OnGUI()
    {
        if (GamePreferences.preferences != null && GamePreferences.preferences.isFpsOn)
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            // The label height and font size are both 2% of the screen height.
            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
