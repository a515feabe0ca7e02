/*
 * Moves this object's RectTransform to a vertical anchored position once at start, unless
 * AdUtility.IsIphone4 returns true. The serialized OffsetY is multiplied by a density factor and
 * then by a ratio of design size to actual screen size. On vertically long screens the ratio uses
 * width instead, and a scaled 102 is added on top.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class AnchorFooter : MonoBehaviour
    {
        [SerializeField]
        private float OffsetY = 250;

        void Start()
        {
            if (AdUtility.IsIphone4() == false)
            {
                var offset = AdUtility.GetDensity() * OffsetY;
                // ScreenH is the 1920 design height and DefaultHeight is the real pixel height, so
                // a 960-pixel-tall screen gives a scale of 2.
                var scale = UnityGame.Utility.Resolution.ScreenH / UnityGame.Utility.Resolution.DefaultHeight;
                var posY = scale * offset;

                if (AdUtility.IsVerticallyLong())
                {
                    // Recomputes from the original offset, which replaces the height-based result
                    // rather than adding to it.
                    scale = UnityGame.Utility.Resolution.ScreenW / UnityGame.Utility.Resolution.DefaultWidth;
                    posY = scale * offset;
                    posY += AdUtility.ScalingWidth(102);    // Home Indicator

                }

                var rect = this.gameObject.GetRectTransform();
                rect.SetAnchoredPositionY(posY);
            }
        }
    }
}
