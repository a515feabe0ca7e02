using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityGame.App.Tutorial;
using UnityGame.Core;
using UnityGame.Example;
using Xunit;

// The engine stand-in is one process-wide host, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnityGame.Tests
{
    /// <summary>Starts the program as the example does, in a fresh save folder.</summary>
    public static class Game
    {
        /// <summary>Boots with an empty save folder; the boot scene is loaded.</summary>
        public static void Boot(int w = 1080, int h = 1920)
        {
            var dir = Path.Combine(Path.GetTempPath(), "unitygame-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
            SaveManager.Reload();
            RankingServer.Leaderboard.Clear();
            TutorialManager.IsTutorial = false;
            HuaweiPay.AnswerPaid = false;
            Scenes.Boot(w, h);
        }

        /// <summary>
        /// Boots and reaches the title scene, past the tutorial and with no pending cutscene unless
        /// setup says otherwise; setup edits the save before the scene's scripts start.
        /// </summary>
        public static void Title(Action<SaveManager.GameData> setup = null, int w = 1080, int h = 1920)
        {
            Boot(w, h);
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != "Title") return;
                var save = SaveManager.Instance.Game;
                save.PlayCount = 1;
                save.ScenarioFlag.EventNo = 0;
                setup?.Invoke(save);
            };
            EngineHost.Run(3.1f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }

        public static GameObject Find(string name) { return Scenes.Find(name); }
        public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
        public static string Text(string name) { return Get<Text>(name).text; }
        public static void Frames(int n = 1) { for (int i = 0; i < n; i++) EngineHost.Frame(); }
        public static void Tap() { EngineHost.Tap(); EngineHost.Frame(); }

        /// <summary>Clicks the button of the active object and runs a frame.</summary>
        public static void Click(string name)
        {
            Assert.True(EngineHost.Click(Get<Button>(name)), name + " is not clickable");
            EngineHost.Frame();
        }
    }
}
