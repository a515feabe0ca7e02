/*
 * Keeps this object's text in step with the coin stream from GameController. Each value is
 * formatted through ToUnit, called with both flags false.
 */
namespace UnityGame.App.View
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityGame.Core;

    public class Coin : MonoBehaviour
    {
        void Awake()
        {
            var text = this.gameObject.GetText();
            var controller = GameController.Instance;
            controller.StreamCoin.Subscribe(coin =>
            {
                text.text = string.Format("{0}", coin.ToUnit(false, false));
            });
        }
    }
}
