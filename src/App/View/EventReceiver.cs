using UniRx;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.View
{
    /// <summary>
    /// Calls OnReceive of the IReceiveEvent on its object (e.g. a Balloon) whenever
    /// GameController sends _Event while the object is active.
    /// </summary>
    public class EventReceiver : MonoBehaviour
    {
        [SerializeField]
        private GameEvent _Event;

        void Start()
        {
            var receiver = GetComponent<IReceiveEvent>();
            GameController.Instance.StreamEvent
                .Where(e => e == _Event)
                .Where(_ => isActiveAndEnabled && receiver != null)
                .Subscribe(_ => receiver.OnReceive())
                .AddTo(gameObject);
        }
    }
}
