/*
 * UI helpers: colors from 0–255 channels, sprites from textures, the rectangle of a RectTransform
 * in world or screen space, a rotation that only turns around z, and the sprite an Image is
 * actually showing. GetWorldRect and GetScreenRect share the same corner logic, using Unity's
 * corner order of bottom-left, top-left, top-right, bottom-right. GetScreenRect first projects the
 * corners through a camera.
 */
using UnityEngine;

namespace Welrinor
{
    public static class WelrinorUILib
    {
        private const int MAX = 255;

        public static Color newColor(int r, int g, int b)
        {
            // Divides each channel by 255, so (255, 128, 0) becomes (1, about 0.502, 0), with
            // alpha left at 1.
            return new Color((r / (float)MAX), (g / (float)MAX), (b / (float)MAX));
        }

        public static Sprite SpriteFromTexture2d(Texture2D image)
        {
            // Uses the whole texture, a centered pivot and 100 pixels per world unit.
            return Sprite.Create(image, new Rect(0f, 0f, image.width, image.height), new Vector2(0.5f, 0.5f), 100);
        }


        public static Sprite SpriteFromTexture2d(Texture2D image, Rect rect)
        {
            Debug.Log("image.size=" + image.width + " , " + image.height);
            Debug.Log("Rect.size=" + rect.ToString());
            return Sprite.Create(image, rect, new Vector2(0.5f, 0.5f), 100);
        }

        public static Rect GetWorldRect(RectTransform rt, bool invertY = false)
        {
            Vector3[] worldCorners = new Vector3[4];
            rt.GetWorldCorners(worldCorners);

            // Width runs from bottom-left to bottom-right and height from bottom-left to top-left.
            // A mirrored or rotated transform can make either negative, which is logged and then
            // made positive.
            float width = worldCorners[3].x - worldCorners[0].x;
            float height = worldCorners[1].y - worldCorners[0].y;

            if (width < 0 || height < 0)
            {
                WelrinorLog.Error(string.Format("Width {0} , height {1} is invalid in WelrinorUILib.getScreenRect", width, height));
                width = Mathf.Abs(width);
                height = Mathf.Abs(height);
            }

            float x = worldCorners[0].x;
            // y is the top edge. With invertY it becomes the distance from the top of the screen,
            // so the rect has a top-left origin. For example, a top at 900 on a 1080-pixel screen
            // gives 180.
            float y = worldCorners[1].y;
            if (invertY)
            {
                y = Screen.height - y;
            }
            return new Rect(x, y, width, height);
        }

        public static Rect GetScreenRect(RectTransform rt, bool invertY = true, Camera camera = null)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }

            Vector3[] worldCorners = new Vector3[4];
            rt.GetWorldCorners(worldCorners);
            for (int i = 0; i < worldCorners.Length; i++)
            {
                // Each corner is turned into pixel coordinates, and width and height are then
                // measured in pixels.
                worldCorners[i] = camera.WorldToScreenPoint(worldCorners[i]);
            }

            float width = worldCorners[3].x - worldCorners[0].x;
            float height = worldCorners[1].y - worldCorners[0].y;

            if (width < 0 || height < 0)
            {
                WelrinorLog.Error(string.Format("Width {0} , height {1} is invalid in WelrinorUILib.getScreenRect", width, height));
                width = Mathf.Abs(width);
                height = Mathf.Abs(height);
            }

            float x = worldCorners[0].x;
            float y = worldCorners[1].y;
            if (invertY)
            {
                y = Screen.height - y;
            }
            return new Rect(x, y, width, height);
        }

        public static Quaternion Get2DLookAt(Transform transform, Vector3 lookAt)
        {
            Quaternion target = Quaternion.LookRotation(lookAt - transform.position, transform.TransformDirection(Vector3.up));
            // Keeps only the z and w parts, so the rotation turns only around the z axis, as 2D
            // sprites need.
            return new Quaternion(0, 0, target.z, target.w);
        }

        public static Sprite GetImageSprite(UnityEngine.UI.Image img)
        {
            // An Image shows overrideSprite when it is set, so this returns the sprite actually
            // shown.
            if (img.overrideSprite != null)
            {
                return img.overrideSprite; 
            }
            else
            {
                return img.sprite;
            }
        }
    }
}
