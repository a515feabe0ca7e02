/*
 * Makes a Text's RectTransform width follow its preferred width after every frame. When enabled,
 * it also shrinks the font size until the text fits _LimitWidth, recomputing only when the text
 * content changes.
 */
namespace UnityGame.Utility
{
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityGame.Core;

    /// <summary>
    /// テキスト調整.
    /// </summary>
    public class TextAdjuster : MonoBehaviour
    {
        [SerializeField]
        private bool _IsLimitWidth = false;

        [SerializeField]
        private float _LimitWidth = 0.0f;

        private void Start()
        {
            var rect = this.gameObject.GetRectTransform();
            var text = this.gameObject.GetText();
            var defaultFontSize = text.fontSize;
            // Snapshot of the starting text, so the first shrink pass happens only after the text
            // differs from this.
            var defaultText = text.text;

            this.gameObject.LateUpdateAsObservable().Subscribe(_ =>
            {
                var size = rect.sizeDelta;
                size.x = text.preferredWidth;
                rect.sizeDelta = size;
            });

            this.gameObject.UpdateAsObservable().Where(_ => _IsLimitWidth).Where(x =>
            {
                return !defaultText.Equals(text.text);
            }).Subscribe(_ =>
            {
                defaultText = text.text;
                // Resetting to the original size first lets shorter new text grow back instead of
                // staying at a previously shrunk size.
                text.fontSize = defaultFontSize;
                // Steps down one point at a time until the preferred width drops below the limit
                // or size 0 is reached. For example, starting at 40 with text still too wide at
                // 38, the loop stops at 37 if that fits.
                for (int i = text.fontSize - 1; i >= 0 && text.preferredWidth >= _LimitWidth; i--)
                {
                    text.fontSize = i;
                }
            });
        }
    }
}
