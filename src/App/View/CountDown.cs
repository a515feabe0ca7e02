/*
 * Shows a float countdown from a sibling IObservablePropFloat as text with two decimals.
 */
namespace UnityGame.App.View
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityGame.Core;

    public class CountDown : MonoBehaviour
    {
        void Awake()
        {
            var text = this.gameObject.GetText();
            var observable = this.GetComponent<IObservablePropFloat>();
            // Without that sibling component the text is never updated.
            if (observable == null)
            {
                return;
            }

            observable.OnStreamPropFloat().Subscribe(v =>
            {
                // Negative values are clamped, so -0.03 shows "0.00" and 1.5 shows "1.50".
                text.text = string.Format("{0:f2}", Mathf.Max(v, 0f));
            });
        }
    }
}
