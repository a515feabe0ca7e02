/*
 * Shows the HUD CanvasGroup instantly when the game enters Init. When the game reaches GameOver,
 * the HUD fades out over half a second.
 */
namespace UnityGame.App.View
{
    using UniRx;
    using UnityEngine;
    using UnityGame.Core;

    public class CanvasHud : MonoBehaviour
    {
        void Awake()
        {
            var canvas = this.GetComponent<CanvasGroup>();
            var controller = GameController.Instance;
            controller.StreamStatus.Where(s => s == GameStatus.Init).Subscribe(_ =>
            {
                // Set instantly so that a restart also cancels the visual result of any earlier
                // fade-out.
                canvas.alpha = 1f;
            });

            controller.StreamStatus.Where(s => s == GameStatus.GameOver).Subscribe(_ =>
            {
                LeanTween.alphaCanvas(canvas, 0f, 0.5f);
            });
        }
    }
}
