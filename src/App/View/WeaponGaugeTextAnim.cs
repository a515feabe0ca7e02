/*
 * Shows the gauge percentage in this Text and, while the gauge is full, makes it blink and pulse
 * with LeanTween. Below full the text is transparent and at normal scale. Three subscriptions
 * share the stream and the stored tween id.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;
using DG.Tweening;

namespace UnityGame.App.View
{
    public class WeaponGaugeTextAnim : MonoBehaviour
    {
        [SerializeField]
        float _AnimSec = 1;
        /// <summary>
        /// -1 means no fade tween is recorded. The full-gauge branch stores the id, and the
        /// below-full branch resets it.
        /// </summary>
        int _UniqueId = -1;

        private void Start()
        {
            var rect = gameObject.GetRectTransform();
            var text = gameObject.GetText();

            var game = Singleton<GameController>.Instance;

            game.StreamWeaponGauge
                .Subscribe(
                    v =>
                    {
                        text.text = $"{Mathf.CeilToInt( v * 100 )}";
                    }
                );

            game.StreamWeaponGauge
                .Where( v => v < 1 )
                .Subscribe(
                    _ =>
                    {
                        text.SetColorA( 0 );
                        // Restores normal scale, since the pulse may have been stopped partway
                        // through.
                        rect.SetScale( 1, 1, 1 );

                        // The fade is cancelled by its id and the scale tween by its object, so a
                        // drop below full ends both effects.
                        LeanTween.cancel( _UniqueId );
                        LeanTween.cancel( rect );

                        _UniqueId = -1;
                    }
                );

            game.StreamWeaponGauge
                .Where( v => v >= 1 )
                .Subscribe(
                    _ =>
                    {
                        // Each loop fades alpha from 1 to 0 over _AnimSec and repeats up to 999
                        // times.
                        _UniqueId = LeanTween.value( 1, 0, _AnimSec )
                            .setOnUpdate( v =>
                            {
                                text.SetColorA( v );
                            } )
                            .setLoopCount( 999 )
                            .uniqueId;

                        // The scale grows to 1.5 times over the same duration and loops the same
                        // number of times as the fade.
                        LeanTween.scale( rect, Vector3.one * 1.5f, _AnimSec )
                            .setLoopCount( 999 );
                    }
                );
        }
    }
}
