using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.Tutorial
{
    /// <summary>
    /// The component of the additive scene "Tutorial" (first play only): shows its steps a tap
    /// each, then sends TutorialFinished and starts the first play with Init.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        /// <summary>True from the tutorial's Awake until its last step is tapped.</summary>
        public static bool IsTutorial;

        [SerializeField]
        private Text _Text = null;

        [SerializeField]
        private List<string> _StepTextIds = new List<string>();

        int _Step;
        int _ShownFrame;

        void Awake()
        {
            IsTutorial = true;
        }

        void Start()
        {
            Show();
        }

        void Update()
        {
            if (!IsTutorial || Time.frameCount == _ShownFrame || !Input.GetMouseButtonDown(0))
            {
                return;
            }
            _Step++;
            Show();
        }

        void Show()
        {
            if (_Step < _StepTextIds.Count)
            {
                _Text.text = TextData.Get(_StepTextIds[_Step]);
                _ShownFrame = Time.frameCount;
                return;
            }
            var game = GameController.Instance;
            // Sent while IsTutorial is still true: the Eventer unloads this scene only then.
            game.SendEvent(GameEvent.TutorialFinished);
            IsTutorial = false;
            // The Eventer skipped Init during the tutorial; this one shows its texts.
            game.SendStatus(GameStatus.Init);
        }
    }
}
