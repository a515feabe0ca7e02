/*
 * Keeps this object inside the main camera's view rectangle. The world-space corners are cached in
 * static fields that are shared by every instance. The corners are recomputed whenever the
 * MainCamera-tagged object's float stream emits. Start builds a clamp delegate and stores it in
 * the inherited _Update field.
 */
namespace UnityGame.Utility
{
    using UniRx;
    using UnityEngine;
    using UnityGame.App;
    using UnityGame.Core;

    public class InnerAdjuster : ActionBase
    {
        /// <summary>
        /// Static, so the first instance to start computes the bounds for all, and a camera change
        /// seen by any instance updates everyone.
        /// </summary>
        private static Vector2? _MinPos;
        private static Vector2? _MaxPos;

        private void Start()
        {
            UnityEngine.Events.UnityAction SetupPos = () =>
            {
                _MinPos = Camera.main.ViewportToWorldPoint(Vector2.zero);
                _MaxPos = Camera.main.ViewportToWorldPoint(Vector2.one);
            };

            if (!_MinPos.HasValue || !_MaxPos.HasValue)
            {
                SetupPos();
            }

            // The subscription is tied to this GameObject through AddTo, so it ends when the
            // object is destroyed.
            var go = GameObject.FindGameObjectWithTag("MainCamera");
            if (go != null)
            {
                var observableCamera = go.GetComponent<IObservablePropFloat>();
                if (observableCamera != null)
                {
                    observableCamera.OnStreamPropFloat().Subscribe(_ =>
                    {
                        SetupPos();
                    }).AddTo(this.gameObject);
                }
            }

            Vector2 offset = Vector2.zero;
            // The collider's local radius is used as an inset so the whole circle stays on screen,
            // not just its centre; the transform's scale is not applied.
            var circleCollider = this.GetComponent<CircleCollider2D>();
            if (circleCollider)
            {
                offset.x = offset.y = circleCollider.radius;
            }

            // For example, with bounds from -5 to 5 on x and a radius of 0.5, x is clamped to the
            // range -4.5 to 4.5.
            _Update = () =>
            {
                this.transform.SetPositionX(Mathf.Clamp(this.transform.position.x, _MinPos.Value.x + offset.x, _MaxPos.Value.x - offset.x));
                this.transform.SetPositionY(Mathf.Clamp(this.transform.position.y, _MinPos.Value.y + offset.y, _MaxPos.Value.y - offset.y));
            };
        }
    }
}
