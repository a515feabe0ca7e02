/*
 * Fills this object's Image in proportion to the weapon gauge by copying each emitted value
 * straight into fillAmount, where 0 is empty and 1 is full.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class WeaponGauge : MonoBehaviour
    {
        private void Start()
        {
            var image = gameObject.GetImage();

            var game = Singleton<GameController>.Instance;

            game.StreamWeaponGauge
                .Subscribe(
                    v => image.fillAmount = v
                );
        }
    }
}
