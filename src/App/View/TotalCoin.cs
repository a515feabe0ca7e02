/*
 * Keeps this object's Text showing the controller's total coin count, formatted with ToUnit and
 * updated on every emission of the total-coin stream.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class TotalCoin : MonoBehaviour
    {
        private void Awake()
        {
            var text = gameObject.GetText();

            Singleton<GameController>
                .Instance
                .StreamTotalCoin
                .Subscribe(
                    coin => text.text = $"{coin.ToUnit()}"
                );
        }
    }
}
