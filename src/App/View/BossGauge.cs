/*
 * Drives a boss health slider from three GameController streams. Init hides the gauge and empties
 * it. A StageBoss event shows the gauge and animates the bar from 0 to 1 over _SlideSec. Vitality
 * values come from a third stream and are applied only when that fill animation is not running.
 */
namespace UnityGame.App.View
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityGame.Core;

    public class BossGauge : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _CanvasGroup;

        [SerializeField]
        private Slider _Slider;

        [SerializeField]
        private float _SlideSec = 0.5f;

        void Start()
        {
            var controller = GameController.Instance;
            controller.StreamStatus.Where(s => s == GameStatus.Init).Subscribe(_ =>
            {
                _CanvasGroup.alpha = 0f;
                _Slider.value = 0f;
            });

            // Captured by both the StageBoss and vitality subscriptions, so vitality updates that
            // arrive during the intro fill are dropped and cannot fight the tween.
            var isAnim = false;
            controller.StreamEvent.Where(ge => ge == GameEvent.StageBoss).Subscribe(_ =>
            {
                isAnim = true;
                _CanvasGroup.alpha = 1f;
                _Slider.value = 0f;
                LeanTween.value(0f, 1.0f, _SlideSec).setOnUpdate((float v) =>
                {
                    _Slider.value = v;
                }).setOnComplete(() =>
                {
                    isAnim = false;
                });
            });

            // The slider keeps its default 0–1 range here, so vitality values are written straight
            // in as a fraction.
            controller.StreamBossVitality.Where(_ => !isAnim).Subscribe(v =>
            {
                _Slider.value = v;
            });
        }
    }
}
