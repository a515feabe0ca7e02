/*
 * Shows this Image only while the weapon gauge is full. Alpha becomes 1 for any value of 1 or more
 * and 0 for any value below 1, so exactly one of the two subscriptions acts on each emission.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class WeaponGaugeFull : MonoBehaviour
    {
        private void Start()
        {
            var image = gameObject.GetImage();

            var game = Singleton<GameController>.Instance;

            game.StreamWeaponGauge
                .Where( v => v < 1 )
                .Subscribe(
                    _ => image.SetColorA( 0 )
                );

            game.StreamWeaponGauge
                .Where( v => v >= 1 )
                .Subscribe(
                    _ => image.SetColorA( 1 )
                );
        }
    }
}
