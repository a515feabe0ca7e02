/*
 * Records the actual screen size at startup and fixes the frame rate at 30. ScreenW and ScreenH
 * are the design size that other code compares against DefaultWidth and DefaultHeight.
 */
namespace UnityGame.Utility
{
    using UnityEngine;

    public class Resolution : MonoBehaviour
    {
        private const int FrameRate = 30;    // fps
        public const float ScreenW = 1080.0f;    //デザインサイズ
        public const float ScreenH = 1920.0f;    //デザインサイズ
        /// <summary>
        /// Initialised when the static fields are first touched; Awake overwrites them with the
        /// size current at that point.
        /// </summary>
        public static int DefaultWidth { get; set; } = Screen.width;
        public static int DefaultHeight { get; set; } = Screen.height;

        void Awake()
        {
            DefaultWidth = Screen.width;
            DefaultHeight = Screen.height;

            // In Unity, targetFrameRate is ignored while vSync is on, so vSync must be turned off
            // first.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = FrameRate;
        }
    }
}
