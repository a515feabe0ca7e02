/*
 * Awake turns off Unity logging; Start asks for notification permission and loads the title scene
 * once, after three seconds of real time.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityGame.Core;

namespace UnityGame.App
{
    public class Init : MonoBehaviour
    {
        void Awake()
        {
            Debug.unityLogger.logEnabled = false;
        }

        void Start()
        {
            Plugins.PermitNotification();
            float time = Time.realtimeSinceStartup;
            this.UpdateAsObservable()
                .Where(_ => Time.realtimeSinceStartup - time >= 3.0f)
                .Take(1)
                .Subscribe(_ => SceneManager.LoadScene((int)Scene.TitleScene));
        }
    }
}
