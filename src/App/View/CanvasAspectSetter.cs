/*
 * On vertically long screens, sets the sibling CanvasScaler to match on width only (0). The
 * component then destroys itself, because the work is needed just once.
 */
namespace UnityGame.App.View
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CanvasAspectSetter : MonoBehaviour
    {
        void Awake()
        {
            if (AdUtility.IsVerticallyLong())
            {
                var canvasScaler = this.GetComponent<CanvasScaler>();
                canvasScaler.matchWidthOrHeight = 0.0f;
            }

            Destroy(this);
        }
    }
}
