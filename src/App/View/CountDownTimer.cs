using UniRx;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.View
{
    /// <summary>
    /// The play's countdown shown by CountDown: set to _Sec on Init, counting down while the
    /// status is Play (it may pass below zero; the view clamps).
    /// </summary>
    public class CountDownTimer : MonoBehaviour, IObservablePropFloat
    {
        [SerializeField]
        private float _Sec = 60f;

        private Subject<float> _StreamRemain = new Subject<float>();
        private float _Remain;
        private bool _IsPlay;

        public IObservable<float> OnStreamPropFloat()
        {
            return _StreamRemain;
        }

        void Start()
        {
            GameController.Instance.StreamStatus.Subscribe(status =>
            {
                _IsPlay = status == GameStatus.Play;
                if (status == GameStatus.Init)
                {
                    _Remain = _Sec;
                    _StreamRemain.OnNext(_Remain);
                }
            }).AddTo(gameObject);
        }

        void Update()
        {
            if (!_IsPlay)
            {
                return;
            }
            _Remain -= Time.deltaTime;
            _StreamRemain.OnNext(_Remain);
        }
    }
}
