/*
 * Plays a round, ends it with GameOver or StageClear, and checks the result screen: coin count-up,
 * the retry scenario texts and flags, the store-page prompt and the ranking panel. End sets the
 * score before GameOver so the result and ranking read that score, then waits two frames for the
 * screen to open. The ranking test posts other scores first so the player's score lands between
 * them.
 */
using System.Linq;
using RankingServer;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.View;
using UnityGame.Core;
using Xunit;
using static UnityGame.Tests.Game;
using static UnityGame.Tests.StartTests;

namespace UnityGame.Tests
{
    public class ResultTests
    {
        static GameController G => GameController.Instance;
        static CommonPopup Popup => Get<CommonPopup>("CommonPopup");

        static void End(int score = 0)
        {
            G.SendScore(new CustomInteger(score));
            G.SendStatus(GameStatus.GameOver);
            Frames(2);
        }

        [Fact]
        public void ResultOpensWhenAPlayEndsCountsCoinsUpAndRetryStartsOnePlay()
        {
            Play();
            G.SendTotalCoin(new CustomInteger(1000));
            G.SendCoin(new CustomInteger(200));
            End();
            var r = Get<Result>("Result");
            Assert.True(r.IsShow);
            // The total starts at 800, the 1000 less the 200 gained, and counts up to 1000 within
            // 2.6 s.
            Assert.Equal(new[] { "200", "800" }, new[] { Text("TextAddCoin"), Text("TextTotalCoin") });
            EngineHost.Run(2.6f);
            Assert.Equal("1000", Text("TextTotalCoin"));
            G.SendCoin(new CustomInteger(50));
            // Present re-reads the coins: 50 gained gives 950.
            UIManager.Instance.SendEvent(UIEvent.Present);
            Assert.Equal(new[] { "50", "950" }, new[] { Text("TextAddCoin"), Text("TextTotalCoin") });
            int inits = 0;
            G.StreamStatus.Where(x => x == GameStatus.Init).Subscribe(_ => inits++);
            Click("ButtonDecide");
            // Calling OnDecide after the click must not start a second play; inits stays 1.
            r.OnDecide();
            Frames(3);
            Assert.Equal(1, inits);
            Assert.False(r.IsShow);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ResultShowsTheRetryTextsOfThePlayThenResultEventEnd()
        {
            Play();
            int ends = 0;
            UIManager.Instance.StreamEvent.Where(x => x == UIEvent.ResultEventEnd).Subscribe(_ => ends++);
            // The flags checked below show this gives the phase-3 retry text and both first-boss
            // retry texts after 1_0_Start.
            G.SendPhaseGauge(new PhaseGauge.Data { CurrentPhaseIndex = 3, BossPhaseIndex = { 2, 4 } });
            End();
            Assert.Equal("The heavy ships were too much.", Text("ScenarioLine"));
            // No ResultEventEnd comes until every scenario line is tapped through.
            Assert.Equal(0, ends);
            TapThrough();
            Assert.Equal(1, ends);
            var f = SaveManager.Instance.Game.ScenarioFlag;
            Assert.Equal("1_0_Start 1_0_Phase3_Retry 1_0_Boss1_Encounter_Retry 1_0_Boss1_Kill_Retry", string.Join(" ", f.TextId));
            Assert.Equal(2, f.PhaseNo);
        }

        [Fact]
        public void ReviewAsksTwiceAfterTheThirdPlayThenOpensTheStorePage()
        {
            // PlayCount 2 makes this the third play, which opens the prompt.
            Play(s => s.PlayCount = 2);
            End();
            Assert.Equal(TextData.Get("Text_Review1"), Popup.GetComponentInChildren<Text>().text);
            Press(0);
            Assert.Equal(TextData.Get("Text_Review2"), Popup.GetComponentInChildren<Text>().text);
            // Yes on both steps opens the store page and stores IsReview, which keeps the prompt
            // from opening again.
            Press(0);
            Assert.Equal("0000000000", Plugins.LastReviewPage);
            Assert.True(SaveManager.Instance.Config.IsReview);
            Assert.False(Popup.IsShow);
        }

        static void Press(int button)
        {
            // The popup button at that index must take the click; two frames let the popup react.
            Assert.True(EngineHost.Click(Popup.GetComponentsInChildren<Button>()[button]));
            Frames(2);
        }

        // Stage 1 of round 0 cleared, the third play, the first boss beaten; never once reviewed.
        [Theory]
        [InlineData(true, 1, 0, 1, false, true)]
        [InlineData(true, 1, 1, 1, false, false)]
        [InlineData(false, 2, 0, 1, false, true)]
        [InlineData(false, 3, 0, 1, false, false)]
        [InlineData(false, 1, 0, 4, false, true)]
        [InlineData(false, 1, 0, 4, true, false)]
        public void ReviewPromptOnlyWhenAConditionHolds(bool clear, int plays, int round, int phase, bool reviewed, bool shown)
        {
            // PlayCount is the plays before this one, so 2 is the third play; with no clear only
            // that or phase 4 prompts, and round 1 or an earlier yes prompts none.
            Play(s => { s.PlayCount = plays; s.ProgressRound = round; });
            SaveManager.Instance.Config.IsReview = reviewed;
            SaveManager.Instance.Game.ProgressPhaseNo = phase;
            if (clear) G.SendEvent(GameEvent.StageClear); else G.SendStatus(GameStatus.GameOver);
            Frames(2);
            // ResultEventEnd is sent directly so the prompt check runs without tapping through
            // texts.
            UIManager.Instance.SendEvent(UIEvent.ResultEventEnd);
            Assert.Equal(shown, Popup.IsShow);
        }

        [Fact]
        public void RankingPostsAtGameOverFlagsABetterRankAndListsMyRow()
        {
            Play(s => s.Rank = 3);
            // With 500 and 100 posted, 300 ranks second, better than the saved rank 3, so RankUp
            // shows.
            Leaderboard.Post("a", 500);
            Leaderboard.Post("b", 100);
            End(300);
            var up = Find("Ranking").FindEx("RankUp");
            Assert.True(up.activeSelf);
            Click("ButtonRanking");
            Assert.False(up.activeSelf);
            Assert.Equal("No. 2", Text("TextMyRank"));
            Assert.Equal("300", Text("TextMyScore"));
            var texts = Find("Content").GetComponentsInChildren<Text>();
            Assert.Equal("No. 1 500 No. 2 300 No. 3 100", string.Join(" ", texts.Select(t => t.text)));
            // Only my row, No. 2 300, shares the colour of TextMyRank.
            Assert.Equal("No. 2 300", string.Join(" ", texts.Where(t => t.color.Equals(Get<Text>("TextMyRank").color)).Select(t => t.text)));
            bool back = false;
            UIManager.Instance.StreamEvent.Where(x => x == UIEvent.ReturnResult).Subscribe(_ => back = true);
            // Closing the ranking sends ReturnResult and shows the result screen again.
            Click("ButtonClose");
            Assert.True(back);
            Assert.False(Get<UnityGame.App.View.Ranking>("Ranking").IsShow);
            Assert.True(Get<Result>("Result").IsShow);
        }
    }
}
