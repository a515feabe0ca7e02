/*
 * Shakes this RectTransform around its starting anchored position on every Death event, using a
 * LeanTween shake ease.
 */
namespace UnityGame.App.View
{
    using UniRx;
    using UnityEngine;
    using UnityGame.Core;

    public class DamageShake : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _Amout = Vector2.zero;

        [SerializeField]
        private int _Loop = 1;

        [SerializeField]
        private float _Sec;

        void Start()
        {
            var rect = this.gameObject.GetRectTransform();

            var controller = GameController.Instance;
            // Captured once at Start and used as the rest position for every shake.
            var pos = rect.anchoredPosition;
            controller.StreamEvent.Where(s => s == GameEvent.Death).Subscribe(_ =>
            {
                // Cancelling the running shake and snapping back first means overlapping deaths
                // restart from the rest position instead of drifting.
                LeanTween.cancel(rect);
                rect.anchoredPosition = pos;
                // Moves toward pos + _Amout with a shake ease, repeated _Loop times, each lasting
                // _Sec.
                LeanTween.move(rect, pos + _Amout, _Sec).setLoopCount(_Loop).setEaseShake();
            });
        }
    }
}
