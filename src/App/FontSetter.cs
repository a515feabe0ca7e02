/*
 * On Start, sets the font of the Text from GetText to TextData.Font, doing nothing if either the
 * text or the font is null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App
{
    public class FontSetter : MonoBehaviour
    {
        void Start()
        {
            var text = this.gameObject.GetText();
            if (text == null)
            {
                return;
            }

            var font = TextData.Font;
            if (font == null)
            {
                return;
            }

            text.font = font;
        }
    }
}
