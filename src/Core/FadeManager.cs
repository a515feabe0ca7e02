using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core
{
    /// <summary>
    /// Fades a full-screen overlay: In goes from the colour to clear, Out from clear to the colour.
    /// </summary>
    public class FadeManager : Singleton<FadeManager>
    {
        [SerializeField]
        private Image _Overlay = null;

        private int _TweenId = -1;

        public void BlackIn(float sec) { Fade(Color.black, 1f, 0f, sec); }
        public void BlackOut(float sec) { Fade(Color.black, 0f, 1f, sec); }
        public void WhiteIn(float sec) { Fade(Color.white, 1f, 0f, sec); }
        public void WhiteOut(float sec) { Fade(Color.white, 0f, 1f, sec); }

        private void Fade(Color color, float from, float to, float sec)
        {
            LeanTween.cancel(_TweenId);
            color.a = from;
            _Overlay.color = color;
            _TweenId = LeanTween.value(from, to, sec).setOnUpdate((float v) => _Overlay.SetColorA(v)).uniqueId;
        }
    }
}
