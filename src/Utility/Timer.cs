/*
 * One-shot countdown component that invokes a callback once its time runs out. It then removes
 * either itself or its whole GameObject. The static Set helpers attach it and call Call in the
 * same step, so the time and callback are in place before the first Update.
 */
namespace UnityGame.Utility
{
    using UnityEngine;
    using UnityEngine.Events;

    public class Timer : MonoBehaviour
    {
        private float _Timer;
        private UnityAction _Callback;
        private bool _IsDestroyGo;

        void Start()
        {

        }

        void Update()
        {
            _Timer -= Time.deltaTime;
            // Runs on the first frame where the remaining time reaches zero or less. A zero or
            // negative sec therefore fires on the next Update.
            if (_Timer <= 0)
            {
                _Callback();

                // The callback runs before destruction, and the destroy stops further Updates, so
                // it fires exactly once.
                if(_IsDestroyGo)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    Destroy(this);
                }
            }
        }

        public void Call(float sec, UnityAction cb, bool isDestroyGo)
        {
            _Timer = sec;
            _Callback = cb;
            _IsDestroyGo = isDestroyGo;
        }

        public static void Set(float sec, UnityAction cb)
        {
            // Uses a fresh host object that is destroyed along with the timer.
            var go = new GameObject();
            var timer = go.AddComponent<Timer>();
            timer.Call(sec, cb, true);
        }

        public static void Set(GameObject go, float sec, UnityAction cb)
        {
            // Attaches to an existing object and later removes only the Timer component, leaving
            // the object alive.
            var timer = go.AddComponent<Timer>();
            timer.Call(sec, cb, false);
        }
    }
}
