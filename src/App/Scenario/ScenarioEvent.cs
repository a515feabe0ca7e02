using UnityEngine;
using UnityEngine.SceneManagement;
using UnityGame.Core;

namespace UnityGame.App.Scenario
{
    /// <summary>
    /// The component of the additive scene "ScenarioEvent": plays the cutscene scene
    /// EventPrefix + EventNo (e.g. "Scenario1", "Ending1") until a tap, then unloads it and sends
    /// ScenarioFinished once.
    /// </summary>
    public class ScenarioEvent : MonoBehaviour
    {
        public static int EventNo;
        public static string EventPrefix;

        string _SceneName;
        int _StartFrame;
        bool _IsFinished;

        /// <summary>True when the cutscene scene prefix + no is in the build list.</summary>
        public static bool IsExistScenario(int no, string prefix)
        {
            return SceneUtility.GetBuildIndexByScenePath(prefix + no) >= 0;
        }

        void Start()
        {
            _SceneName = EventPrefix + EventNo;
            _StartFrame = Time.frameCount;
            SceneManager.LoadScene(_SceneName, LoadSceneMode.Additive);
        }

        void Update()
        {
            // A tap in the frame of Start belongs to whatever opened the cutscene.
            if (_IsFinished || Time.frameCount == _StartFrame || !Input.GetMouseButtonDown(0))
            {
                return;
            }
            _IsFinished = true;
            SceneManager.UnloadSceneAsync(_SceneName);
            GameController.Instance.SendEvent(GameEvent.ScenarioFinished);
        }
    }
}
