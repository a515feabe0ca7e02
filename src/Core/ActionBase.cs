using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core
{
    /// <summary>
    /// Runs the action set in _Update every frame, and single actions one frame later.
    /// </summary>
    public class ActionBase : MonoBehaviour
    {
        protected UnityAction _Update;

        protected virtual void Update() { _Update?.Invoke(); }

        protected void NextFrameAction(UnityAction action)
        {
            Observable.ReturnUnit().DelayFrame(1).Subscribe(_ => action());
        }
    }
}
