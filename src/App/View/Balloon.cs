/*
 * Fades a CanvasGroup in, holds it visible and fades it out again each time an event is received.
 * _UniqueId always holds the id of the tween currently running, so a later call or a disable can
 * cancel it.
 */
namespace UnityGame.App.View
{
    using UnityEngine;
    using UnityGame.Core;

    public class Balloon : MonoBehaviour, IReceiveEvent
    {
        private const float _AlphaSec = 0.3f;

        [SerializeField]
        private float _ShowSec = 2.0f;

        private CanvasGroup _CanvasGroup;
        private int _UniqueId;

        void Start()
        {
            _CanvasGroup = this.GetComponent<CanvasGroup>();
        }

        void OnDisable()
        {
            // Cancelling and zeroing alpha here makes a re-enabled balloon start hidden instead of
            // resuming halfway through a fade.
            LeanTween.cancel(_UniqueId);
            _CanvasGroup.alpha = 0.0f;
        }

        void IReceiveEvent.OnReceive()
        {
            // Cancelling first lets a repeated event restart the sequence from a fade-in.
            LeanTween.cancel(_UniqueId);
            // The sequence is 0.3 s up to alpha 1, then a wait of _ShowSec, then 0.3 s down to
            // alpha 0, so the default total is 2.6 s.
            _UniqueId = LeanTween.alphaCanvas(_CanvasGroup, 1.0f, _AlphaSec).setOnComplete(() =>
            {
                _UniqueId = LeanTween.alphaCanvas(_CanvasGroup, 0.0f, _AlphaSec).setDelay(this._ShowSec).setOnComplete(() =>
                {
                    _UniqueId = -1;
                }).uniqueId;

            }).uniqueId;
        }
    }
}
