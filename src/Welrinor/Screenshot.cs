/*
 * Captures the screen in two separate ways. CaptureScreenPixels waits for the end of the frame,
 * copies a screen rectangle into a new texture and passes it to ScreenCaptured listeners. Capture
 * deletes any earlier file at the resolved path, asks Unity to write a screenshot at the end of
 * the frame, and a frame later raises ScreenshotCompleted with the path. The fileName field is
 * shared by Capture, the coroutine and the path helper, so calling Capture again before the
 * coroutine runs changes the name both captures use. OnDestroy detaches every listener of both
 * events.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Singleton used to capture screenshots.
    /// </summary>
    public class Screenshot : WelrinorSingleton<Screenshot>
    {
        /// <summary>
        /// The name used to save the file.
        /// </summary>
        private string fileName;

        public delegate void ScreenshotCompletedDelegate(string filePath);

        public delegate void ScreenCapturedDelegate(Texture2D screenCapture);

        public event ScreenCapturedDelegate ScreenCaptured;

        public event ScreenshotCompletedDelegate ScreenshotCompleted;

        public void CaptureScreen(int border = 0)
        {
            // Uses the full screen, starting at the bottom-left origin that ReadPixels uses.
            CaptureScreenPixels(new Rect(0, 0, Screen.width, Screen.height), border);
        }

        public void CaptureScreenPixels(Rect screenRect, int border = 0)
        {
            WelrinorLog.Dbg("Capturing Screen at: " + screenRect);
            // The coroutine is started by its method name, so renaming
            // CaptureScreenPixelsCoroutine breaks this call at runtime and not at compile time.
            // The string form takes only one argument, which is why the rect and border are packed
            // into a struct.
            StartCoroutine("CaptureScreenPixelsCoroutine", new CaptureScreenInfo { rect = screenRect, border = border });
        }

        private struct CaptureScreenInfo
        {
            public Rect rect;
            public int border;
        }

        //coroutine to capture screenshot
        private IEnumerator CaptureScreenPixelsCoroutine(CaptureScreenInfo captureScreenInfo)
        {
            // ReadPixels must run after rendering has finished for the frame, or it reads an
            // incomplete back buffer.
            yield return new WaitForEndOfFrame();

            // The texture is larger than the rect by the border on every side. A 100x50 rect with
            // border 4 gives a 108x58 texture, and the pixels are written at (4,4), which leaves a
            // 4-pixel margin.
            Texture2D tex = new Texture2D((int)captureScreenInfo.rect.width + (2 * captureScreenInfo.border), (int)captureScreenInfo.rect.height + 2 * captureScreenInfo.border, TextureFormat.ARGB32, false);
            tex.ReadPixels(captureScreenInfo.rect, captureScreenInfo.border, captureScreenInfo.border);
            // Apply uploads the pixels that were read, so the texture can be drawn.
            tex.Apply();

            if (ScreenCaptured != null)
            {
                // A new texture is made on each call and handed to the listeners. Nothing here
                // keeps or destroys it.
                ScreenCaptured(tex);
            }
        }

        public void Capture(string fileName)
        {
            WelrinorLog.Dbg("Capture is called.");
            this.fileName = fileName;
            // Removing the old file means that any file later found at this path came from this
            // capture.
            if (File.Exists(getScreenShotFilePath()))
            {
                WelrinorLog.Dbg("Deleting the file at: " + getScreenShotFilePath());
                File.Delete(getScreenShotFilePath());
            }
            else
            {
                WelrinorLog.Dbg("[not deleting] File does not exists at:  " + getScreenShotFilePath());
            }

            // Also started by name, so the coroutine's method name must stay CaptureCoroutine.
            StartCoroutine("CaptureCoroutine");
        }

        //coroutine to capture screenshot
        private IEnumerator CaptureCoroutine()
        {
            WelrinorLog.Dbg("CaptureCoroutine is called.");
            // Waits one more frame after the capture call, because the file is written
            // asynchronously. ScreenshotCompleted can still fire before the new file exists.
            yield return new WaitForEndOfFrame();
            WelrinorLog.Dbg("CaptureCoroutine screen is getting called.");
            // The editor and device paths differ, as getScreenShotFilePath shows, so the completed
            // event reports the resolved path and not the raw name.
            Application.CaptureScreenshot(fileName);
            yield return null;
            if (ScreenshotCompleted != null)
            {
                ScreenshotCompleted(getScreenShotFilePath());
            }

            WelrinorLog.Dbg("CaptureCoroutine is finished.");
        }

        /// <summary>
        /// On a device the file lies in the persistent data path; in the editor only the file name is used.
        /// </summary>
        /// <returns>The screen shot file path.</returns>
        private string getScreenShotFilePath()
        {
            if (!Application.isEditor)
            {
                return Path.Combine(Application.persistentDataPath, fileName);
            }
            else
            {
                return fileName;
            }
        }

        private void OnDestroy()
        {
            if (ScreenshotCompleted != null)
            {
                // Removes each subscriber in turn and then clears the field, so that listeners on
                // other objects are not kept alive by this singleton.
                foreach (ScreenshotCompletedDelegate scd in ScreenshotCompleted.GetInvocationList())
                {
                    ScreenshotCompleted -= scd;
                }
                ScreenshotCompleted = null;
            }

            if (ScreenCaptured != null)
            {
                foreach (ScreenCapturedDelegate scd in ScreenCaptured.GetInvocationList())
                {
                    ScreenCaptured -= scd;
                }
                ScreenCaptured = null;
            }
        }
    }
}
