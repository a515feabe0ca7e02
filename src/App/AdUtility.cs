using UnityEngine;

namespace UnityGame.App
{
    /// <summary>
    /// Screen shape checks and scaling for the layout (design space 1080 wide).
    /// </summary>
    public static class AdUtility
    {
        /// <summary>A short screen of 3:2 or wider, like the iPhone 4.</summary>
        public static bool IsIphone4()
        {
            return (float)Screen.height / Screen.width <= 1.5f;
        }

        /// <summary>Screen pixels per density-independent pixel (360 dp wide).</summary>
        public static float GetDensity()
        {
            return Screen.width / 360f;
        }

        /// <summary>Taller than 16:9, like phones with a notch and a home indicator.</summary>
        public static bool IsVerticallyLong()
        {
            return (float)Screen.height / Screen.width > 16f / 9f + 0.01f;
        }

        /// <summary>Screen pixels to the 1080-wide design space.</summary>
        public static float ScalingWidth(float v)
        {
            return v * UnityGame.Utility.Resolution.ScreenW / Screen.width;
        }
    }
}
