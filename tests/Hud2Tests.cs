/*
 * Drives the in-game HUD through GameController's send methods and the engine clock, then reads
 * named components back to check the weapon gauge, boss gauge, HUD fade, damage shake and boss
 * balloon. Each test starts from Title, pushes one kind of event or value, advances time with Run
 * or whole frames with Frames, and asserts on alpha, fill, text, position or scale. Click on a
 * Button gives a bool that the tests treat as whether the click was taken.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.View;
using UnityGame.Core;
using Xunit;
using static UnityEngine.EngineHost;
using static UnityGame.Tests.Game;

namespace UnityGame.Tests
{
    public class Hud2Tests
    {
        static GameController G => GameController.Instance;
        static float X(string n) => Get<RectTransform>(n).anchoredPosition.x;
        static void Eq<T>(T a, T b) => Assert.Equal(a, b);

        [Fact]
        public void SpecialGaugeShowsAndFiresOneAttackPerFullGauge()
        {
            Title();
            int n = 0;
            G.StreamEvent.Where(e => e == GameEvent.SpecialAttack).Subscribe(_ => n++);
            var anim = Get<Text>("WeaponGaugeTextAnim");
            // A fill of 0.421 must read 43, not 42, so the shown percent is not rounded to
            // nearest.
            G.SendWeaponGauge(0.421f);
            Eq(0.421f, Get<Image>("WeaponGauge").fillAmount);
            Eq(0, Get<Image>("WeaponGaugeFull").color.a);
            Eq("43", Text("WeaponGaugeText"));
            // Below a full gauge the special button must refuse the click.
            Assert.False(Click(Get<Button>("ButtonSpecial")));
            G.SendWeaponGauge(1);
            Eq(1, Get<Image>("WeaponGaugeFull").color.a);
            Eq("100", anim.text);
            Eq(0, X("WeaponGaugeText"));
            // Half a second into the full state the animated text must be near half alpha and
            // scaled 1.2 to 1.3.
            Run(0.5f);
            Assert.InRange(anim.color.a, 0.4f, 0.6f);
            Assert.InRange(anim.transform.localScale.x, 1.2f, 1.3f);
            Click("ButtonSpecial");
            // Once fired, the button refuses again until the gauge refills, so n counts one
            // attack.
            Assert.False(Click(Get<Button>("ButtonSpecial")));
            Eq(1, n);
            G.SendWeaponGauge(0.5f);
            Frames(3);
            Eq(0, anim.color.a);
            Eq(1, anim.transform.localScale.x);
            // Dropping below full stops the pulse and moves the text back from 0 to -120.
            Eq(-120, X("WeaponGaugeText"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void BossGaugeFillsThenFollowsVitalityAndHidesOnInit()
        {
            Title();
            var group = Get<CanvasGroup>("BossGauge");
            var slider = Get<Slider>("Slider");
            G.SendEvent(GameEvent.StageBoss);
            Eq(1, group.alpha);
            // 0.25 s into the fill the slider is still between 0.4 and 0.6, not at the 0.3 sent;
            // at 0.55 s it takes 0.3 directly.
            Run(0.25f);
            G.SendBossVitality(0.3f);
            Assert.InRange(slider.value, 0.4f, 0.6f);
            Run(0.3f);
            G.SendBossVitality(0.3f);
            Eq(0.3f, slider.value);
            G.SendStatus(GameStatus.Retry);
            Frames(2);
            Eq(0, group.alpha + slider.value);
        }

        [Fact]
        public void HudFadesAtGameOverAndIsRestoredOnInit()
        {
            Title();
            var hud = Get<CanvasGroup>("CanvasHud");
            G.SendStatus(GameStatus.GameOver);
            Run(0.55f);
            Eq(0, hud.alpha);
            G.SendStatus(GameStatus.Retry);
            Frames(2);
            Eq(1, hud.alpha);
        }

        [Fact]
        public void DeathPlaysTheDamageScreenAndShakesAboutItsPlace()
        {
            Title();
            G.SendEvent(GameEvent.Death);
            Assert.True(Get<Animator>("DamageScreen").GetCurrentAnimatorStateInfo(0).IsName("Damage"));
            Run(0.05f);
            // 0.05 s into the shake the offset is 15 to 20; a second Death during it still ends at
            // 0 a second later.
            Assert.InRange(X("DamageShake"), 15, 20);
            G.SendEvent(GameEvent.Death);
            Run(1);
            Eq(0, X("DamageShake"));
        }

        [Fact]
        public void BalloonShowsOnBossForItsTimeRestartsAndStopsWhenHidden()
        {
            Title();
            var balloon = Get<CanvasGroup>("Balloon");
            G.SendEvent(GameEvent.StageBoss);
            Run(0.3f);
            Eq(1, balloon.alpha);
            // Sent at 0 and again at 2.2 s, the balloon is up 2.2 s after the restart and gone 2.7
            // s after it; only the restart keeps it up at 4.4 s.
            Run(1.9f);
            G.SendEvent(GameEvent.StageBoss);
            Run(2.2f);
            Eq(1, balloon.alpha);
            Run(0.5f);
            Eq(0, balloon.alpha);
            G.SendEvent(GameEvent.StageBoss);
            Run(0.1f);
            // Deactivated mid-show, the balloon must not come back up for a later StageBoss.
            Find("Balloon").SetActive(false);
            G.SendEvent(GameEvent.StageBoss);
            Run(0.5f);
            Eq(0, balloon.alpha);
        }
    }
}
