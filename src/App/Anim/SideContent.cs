using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.App.Anim
{
    /// <summary>
    /// A panel that slides out sideways when its popup closes.
    /// </summary>
    public class SideContent : MonoBehaviour
    {
        [SerializeField]
        private float _Distance = 1080f;

        [SerializeField]
        private float _Sec = 0.3f;

        /// <summary>Slides _Distance to the side over _Sec, then calls onEnd.</summary>
        public void EndAnim(UnityAction onEnd)
        {
            var rect = (RectTransform)transform;
            var start = rect.anchoredPosition;
            LeanTween.move(rect, new Vector3(start.x + _Distance, start.y, 0f), _Sec).setOnComplete(() =>
            {
                onEnd();
                // Back in place for the next open; the popup is closed by now.
                rect.anchoredPosition = start;
            });
        }
    }
}
