/*
 * Checks the HUD's number and stage texts and the play countdown from the title scene onward.
 */
using UnityEngine;
using UnityGame.App;
using UnityGame.Core;
using Xunit;
using static UnityGame.Tests.Game;

namespace UnityGame.Tests
{
    public class HudTests
    {
        [Fact]
        public void HudShowsScoreCoinsAndAClampedStageName()
        {
            Title();
            var g = GameController.Instance;
            g.SendScore(new CustomInteger(1234567));
            // A null score is ignored, so 1234567 stays and reads 1,234K with commas.
            g.SendScore(null);
            g.SendCoin(new CustomInteger(12345));
            g.SendTotalCoin(new CustomInteger(9876));
            Assert.Equal(new[] { "1,234K", "12K", "9,876" }, new[] { Text("Score"), Text("Coin"), Text("TotalCoin") });
            // Indexes are clamped: -3 gives stage 1, 9 gives the last, stage 7, and 3 gives stage
            // 4.
            foreach (var (index, name) in new[] { (-3, "Stage 1 Outskirts"), (3, "Stage 4 Skyway"), (9, "Stage 7 Final Front") })
            {
                g.SendStageIndex(index);
                Assert.Equal(name, Text("StageName"));
            }
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void CountDownShowsTwoDecimalsAndNeverGoesBelowZero()
        {
            Title();
            Assert.Equal("60.00", Text("CountDown"));
            GameController.Instance.SendStatus(GameStatus.Play);
            EngineHost.Run(0.5f);
            Assert.Equal("59.50", Text("CountDown"));
            // 60 more seconds would reach -0.5; the text stops at 0.00.
            EngineHost.Run(60);
            Assert.Equal("0.00", Text("CountDown"));
        }
    }
}
