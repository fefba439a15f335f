/*
 * Captures the screen with a watermark camera briefly switched on. Outside the editor, it saves
 * the capture as a PNG and passes it to NativeShare.Share with the text and the store link. The
 * work runs as a coroutine so it can wait for the frame to finish rendering. The optional callback
 * runs afterwards in every case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class TakeScreenshot : MonoBehaviour
{
    public Camera m_watermark;

    public void Screenshot(string text, DisposableAction action)
    {
        StartCoroutine(ProcessScreeShot(text, action));
    }

    IEnumerator ProcessScreeShot(string text, DisposableAction action)
    {
        //Enable water mark rendering
        m_watermark.enabled = true;

        //Wait for the end of the frame
        yield return new WaitForEndOfFrame();

        //Take the screen shot
        Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // ReadPixels copies from the active render target, which after WaitForEndOfFrame holds the
        // finished frame, watermark included.
        image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        image.Apply();

        //We're done. No need for water mark anymore
        m_watermark.enabled = false;

        // In the editor the image is captured but neither saved nor shared. The file name has
        // one-second resolution, so two captures in the same second overwrite each other.
        if (!Application.isEditor)
        {

            //Encode image to PNG
            byte[] dataToSave = image.EncodeToPNG();

            //Label
            string destination = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

            //Write the file
            File.WriteAllBytes(destination, dataToSave);

            NativeShare.Share(text + GameConstants.StoreLink, destination, GameConstants.StoreLink, "Bubbit!");
        }

        // Textures are native objects that garbage collection alone does not free, so the capture
        // is destroyed explicitly.
        Destroy(image);

        if (action != null)
        {
            action.Run();
        }
    }
}
