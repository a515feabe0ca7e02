/*
 * Drives the title scene through the shared Game helpers and checks the start flow. It covers the
 * reminder notification on pause, the pending cutscene and start texts, the first-play tutorial,
 * the start text waiting for a tap, and a stage clear that ends in a saved advance. Play starts
 * from a state where the start text has already been seen. TapThrough records every line it taps
 * past. Each test boots a fresh save folder through Title, except where the test reloads the same
 * save on purpose.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.Tutorial;
using UnityGame.App.View;
using UnityGame.Core;
using UnityGame.Example;
using Xunit;
using static UnityGame.Tests.Game;

namespace UnityGame.Tests
{
    public class StartTests
    {
        // The title past the start text, with what the example sends on Init.
        internal static void Play(Action<SaveManager.GameData> setup = null)
        {
            Title(s =>
            {
                s.ScenarioFlag.TextId.Add("1_0_Start");
                // Setup runs after the start id is added, so it can extend the flag or replace it
                // entirely.
                setup?.Invoke(s);
            });
            Frames(2);
        }

        // Taps through every text and cutscene shown in the next seconds; returns what they showed.
        internal static List<string> TapThrough()
        {
            var seen = new List<string>();
            // Sixty rounds of two frames bound the loop, so it ends even when no text ever
            // appears.
            for (int i = 0; i < 60; i++)
            {
                // A scenario line takes priority over a cutscene when both exist in the same
                // frame.
                var t = Find("ScenarioLine") ?? Find("Cutscene");
                if (t) { seen.Add(t.GetComponent<Text>().text); Tap(); }
                Frames(2);
            }
            return seen;
        }

        [Fact]
        public void ReminderIsScheduledOnPauseAndCancelledAtStartAndResume()
        {
            // A notification already pending before boot must be cleared on reaching the title.
            Plugins.SendLocalNotification(0, 1, "", "old", 1);
            Title();
            Assert.Empty(Plugins.Notifications);
            EngineHost.Pause(true);
            // Pausing schedules the reminder with the localized notification text under entry 1.
            Assert.Equal(TextData.Get("Text_Notification"), Plugins.Notifications[1]);
            EngineHost.Pause(false);
            Assert.Empty(Plugins.Notifications);
        }

        [Fact]
        public void PendingCutsceneThenStageStartTextThenWaitTap()
        {
            // Title's hook sets EventNo to 0 before calling setup, so this value wins and leaves a
            // cutscene pending.
            Title(s => s.ScenarioFlag.EventNo = 1);
            Assert.Equal(new[] { "Scenario1", "Enemies are closing in on the outskirts.", "Take off and hold them back!" }, TapThrough());
            Assert.Equal(1, Get<CanvasGroup>("StartText").alpha);
            var f = SaveManager.Instance.Game.ScenarioFlag;
            Assert.Equal(new[] { 0, 2 }, new[] { f.EventNo, f.PhaseNo });
            Assert.Equal(new[] { "1_0_Start" }, f.TextId);
            Assert.Empty(EngineHost.Errors);
        }

        // Init texts: a missing cutscene gives the start text; else the phases and bosses (at phases 3, 6) newly reached, each id once.
        [Theory]
        [InlineData(2, 1, 1, null, "1_0_Start")]
        [InlineData(0, 2, 6, "1_0_Boss1_Encounter_Start", "1_0_Boss1_Encounter_Start 1_0_Phase3_Start 1_0_Boss1_Kill_Start 1_0_Boss2_Encounter_Start")]
        [InlineData(0, 5, 5, null, "")]
        public void InitShowsEachTextNewlyReachedOnce(int eventNo, int phaseNo, int progressPhaseNo, string seen, string ids)
        {
            Play(s =>
            {
                // Replacing the flag object drops the start id that Play added, so each row begins
                // from only its own seen id.
                s.ScenarioFlag = new SaveManager.ScenarioFlagData { EventNo = eventNo, PhaseNo = phaseNo };
                s.ProgressPhaseNo = progressPhaseNo;
                if (seen != null) s.ScenarioFlag.TextId.Add(seen);
            });
            TapThrough();
            var f = SaveManager.Instance.Game.ScenarioFlag;
            // Row two: phase 2 rising to 6 passes phase 3, adding Phase3 and Boss1 Kill, and
            // reaches 6, adding Boss2 Encounter. Boss1 Encounter was already seen, so it stays
            // once and first. Row three reaches no new phase, so nothing is added.
            Assert.Equal(ids, string.Join(" ", f.TextId));
            Assert.Equal(0, f.EventNo);
            Assert.Equal(1, Get<CanvasGroup>("StartText").alpha);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void FirstPlayLoadsTheTutorialAndUnloadsItWhenFinished()
        {
            // PlayCount 0 overrides the 1 that Title sets, which makes the tutorial load.
            Title(s => s.PlayCount = 0);
            Assert.Equal(TextData.Get("Text_Tutorial1"), Text("TutorialText"));
            for (int i = 0; i < 3; i++) Tap();
            Frames(2);
            Assert.Null(Find("TutorialText"));
            Assert.False(TutorialManager.IsTutorial);
            Assert.Equal("Enemies are closing in on the outskirts.", Text("ScenarioLine"));
        }

        [Fact]
        public void StartTextShowsOnWaitTapAndTheFirstTapStartsOnePlay()
        {
            Play();
            Assert.Null(Find("TutorialText"));
            var g = Get<CanvasGroup>("StartText");
            Assert.Equal(new[] { "TAP", "START" }, new[] { Text("TextLeft"), Text("TextRight") });
            Assert.Equal(1, g.alpha);
            int plays = 0;
            // Counts only Play statuses sent from here on.
            GameController.Instance.StreamStatus.Where(x => x == GameStatus.Play).Subscribe(_ => plays++);
            Tap();
            // The second tap must not start another play.
            Tap();
            Assert.Equal(1, plays);
            Assert.Equal(0, g.alpha);
        }

        [Fact]
        public void ASecondStartOnTheSameSaveShowsTapStart()
        {
            Play();
            GameController.Instance.SendStatus(GameStatus.GameOver);
            Frames(2);
            // Reloads from disk and boots scenes directly, not through Game.Boot, so the same save
            // folder is reused.
            SaveManager.Reload();
            Scenes.Boot();
            // Just over three seconds is enough to reach the title again.
            EngineHost.Run(3.2f);
            Assert.Equal(2, SaveManager.Instance.Game.ScenarioFlag.PhaseNo);
            Assert.Equal(1, Get<CanvasGroup>("StartText").alpha);
            Assert.Equal(new[] { "TAP", "START" }, new[] { Text("TextLeft"), Text("TextRight") });
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void StageClearFadesEndsThePlayShowsTextAndEndingThenSavesAdvancedFlags()
        {
            Play(s => { s.ProgressStageNo = 2; s.ProgressPhaseNo = 3; });
            var log = new List<object>();
            var g = GameController.Instance;
            // Statuses and events share one log, so the test checks their order against each
            // other.
            g.StreamStatus.Subscribe(x => log.Add(x));
            g.StreamEvent.Subscribe(x => log.Add(x));
            g.SendEvent(GameEvent.StageClear);
            // The run goes just past one second, so the fade to white has finished.
            EngineHost.Run(1.05f);
            Assert.Equal(Color.white, Get<Image>("Fade").color);
            Assert.Equal(new object[] { GameEvent.StageClear, GameStatus.GameOver }, log);
            Assert.Equal(new[] { "The outskirts are safe again.", "Well done, pilot.", "Ending1" }, TapThrough());
            Assert.Equal(GameEvent.StageClearEventFinished, log[^1]);
            Assert.True(Get<Result>("Result").IsShow);
            // Reloads so the flags are read from the written file, not from memory.
            SaveManager.Reload();
            var f = SaveManager.Instance.Game.ScenarioFlag;
            Assert.Equal(new[] { 1, 2, 3 }, new[] { f.Round, f.StageNo, f.PhaseNo });
            Assert.Empty(EngineHost.Errors);
        }
    }
}
