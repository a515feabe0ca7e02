/*
 * Checks the number-format, rank, scenario-text and save rules directly; only the save test starts
 * the title scene.
 */
using System;
using System.Linq;
using UnityGame.App;
using UnityGame.Core;
using Xunit;

namespace UnityGame.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Short form keeps three significant digits (1234 gives 1.23K, 123456789 gives 123M); the
        /// long form drops to whole units with commas only when asked; past T come two-letter
        /// units, aa at 1e15 and ab at 1e18, so 2.5e16 is 25.0aa.
        /// </summary>
        [Theory]
        [InlineData(999, true, false, "999")]
        [InlineData(1234, true, false, "1.23K")]
        [InlineData(-12345, true, false, "-12.3K")]
        [InlineData(123456789, true, false, "123M")]
        [InlineData(9999, false, true, "9,999")]
        [InlineData(12345678, false, true, "12M")]
        [InlineData(1234567, false, false, "1234K")]
        [InlineData(1.5e15, false, false, "1500T")]
        [InlineData(2.5e16, true, false, "25.0aa")]
        [InlineData(1e18, true, false, "1.00ab")]
        public void ToUnitFormats(double value, bool isShort, bool isComma, string text)
        {
            Assert.Equal(text, new CustomInteger(value).ToUnit(isShort, isComma));
        }

        [Fact]
        public void RanksKeepTheScoreOrderAndGiveBackSevenDigits()
        {
            var values = new[] { 0, 9999999, 1e7, 12345678, 99999999, 1e8, 3.5e20, 1e200 }.Select(v => new CustomInteger(v)).ToList();
            var ranks = values.Select(v => v.ToRank()).ToList();
            // Sorted and deduplicated ranks equal the ranks as given, so they rise strictly with
            // the score.
            Assert.Equal(ranks.OrderBy(r => r).Distinct(), ranks);
            Assert.Equal(9999999, CustomInteger.FromRank(9999999).Value);
            // 12345678 comes back as 12345670: only its first seven digits survive.
            Assert.Equal(12345670, CustomInteger.FromRank(ranks[3]).Value);
            // The short text of each value listed is unchanged by the round trip through a rank.
            Assert.Equal(values.Select(v => v.ToUnit(true, false)), ranks.Select(r => CustomInteger.FromRank(r).ToUnit(true, false)));
        }

        [Fact]
        public void ScenarioTextsAreKeyedByStageRoundAndIdElseNull()
        {
            var hit = TextData.GetScenario(1, 0, "Clear");
            Assert.Equal(new[] { "The outskirts are safe again.", "Well done, pilot." }, hit.Param0);
            Assert.Equal("1_0_Clear", hit.Param1);
            // A missing key gives null text but still the built key.
            var miss = TextData.GetScenario(1, 1, "Clear");
            Assert.Null(miss.Param0);
            Assert.Equal("1_1_Clear", miss.Param1);
            Assert.Null(TextData.GetScenario(2, 0, "Start").Param0);
        }

        [Fact]
        public void NoSaveFileGivesANewGameAndSaveThenReloadKeepsTheData()
        {
            Game.Title();
            var save = SaveManager.Instance;
            var g = save.Game;
            Assert.True(Guid.TryParse(g.Guid, out _));
            Assert.Equal(new[] { 1, 2, 3 }, g.WeaponList.Select(w => w.No));
            g.Score = new CustomInteger(5e12);
            g.ScenarioFlag.TextId.Add("1_0_Start");
            g.huaweiPayChecks.Add(new SaveManager.HuaweiPayCheck { reqId = "r1" });
            save.Config.IsReview = true;
            save.Save();
            SaveManager.Reload();
            var r = save.Game;
            // Reload replaces the GameData object but keeps its fields.
            Assert.NotSame(g, r);
            Assert.Equal(g.Guid, r.Guid);
            Assert.Equal(5e12, r.Score.Value);
            Assert.Equal(new[] { "1_0_Start" }, r.ScenarioFlag.TextId);
            Assert.Equal("r1", r.huaweiPayChecks.Single().reqId);
            Assert.True(save.Config.IsReview);
        }
    }
}
