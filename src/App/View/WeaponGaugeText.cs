/*
 * Shows the weapon gauge as a percentage in this Text and moves it sideways. Below full it sits at
 * its authored anchored x, and at full it moves to x = 0.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;
using DG.Tweening;

namespace UnityGame.App.View
{
    public class WeaponGaugeText : MonoBehaviour
    {
        private void Start()
        {
            var rect = gameObject.GetRectTransform();
            float defaultPosX = rect.anchoredPosition.x;
            var text = gameObject.GetText();

            var game = Singleton<GameController>.Instance;

            game.StreamWeaponGauge
                .Subscribe(
                    v =>
                    {
                        // Rounded up, so 0.991 shows 100 and 0.001 shows 1.
                        text.text = $"{Mathf.CeilToInt( v * 100 )}";

                        rect.SetAnchoredPositionX( ( v < 1 ) ? defaultPosX : 0 );
                    }
                );
        }
    }
}
