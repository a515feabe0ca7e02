using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.App.Scenario
{
    /// <summary>
    /// The component of the additive scene "ScenarioText": shows the Eventer's TextEventData a
    /// line per tap; the tap after the last line sets TextEventData to null, which closes it.
    /// </summary>
    public class ScenarioText : MonoBehaviour
    {
        [SerializeField]
        private Text _Text = null;

        Eventer _Eventer;
        int _Index;
        int _ShownFrame;
        bool _IsFinished;

        void Start()
        {
            _Eventer = FindObjectOfType<Eventer>();
            Show();
        }

        void Update()
        {
            if (_IsFinished || Time.frameCount == _ShownFrame || !Input.GetMouseButtonDown(0))
            {
                return;
            }
            _Index++;
            Show();
        }

        void Show()
        {
            var lines = _Eventer.TextEventData;
            if (lines != null && _Index < lines.Count)
            {
                _Text.text = lines[_Index];
                _ShownFrame = Time.frameCount;
                return;
            }
            // Finished once: the Eventer may set the next text before this scene is unloaded.
            _IsFinished = true;
            _Eventer.TextEventData = null;
        }
    }
}
