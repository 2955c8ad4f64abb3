/*
 * On Start, waits for the end of that frame, captures the full screen into an ARGB32 texture,
 * encodes it as PNG and writes it to screenshot.png in the persistent data path. FillInClear
 * separately sets every pixel equal to Color.clear to a given colour and returns the same texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateTexture2D : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(SaveScreenShot());
    }
	
    /// <summary>
    /// Fill in transparent pixels
    /// </summary>
    public Texture2D FillInClear(Texture2D tex2D, Color whatToFillWith)
    {
        for (int i = 0; i < tex2D.width; i++)
        {
            for (int j = 0; j < tex2D.height; j++)
            {
                if (tex2D.GetPixel(i, j) == Color.clear)
                {
                    tex2D.SetPixel(i, j, whatToFillWith);
                }
            }
        }

        return tex2D;
    }

    IEnumerator SaveScreenShot()
    {
        // ReadPixels reads the rendered frame, so the capture waits until rendering of the frame
        // is finished.
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        texture.Apply();

        byte[] data = texture.EncodeToPNG();
        Destroy(texture);

        string position = Application.persistentDataPath + "/screenshot.png";

        System.IO.File.WriteAllBytes(position, data);
    }
}
