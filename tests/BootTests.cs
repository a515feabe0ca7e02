/*
 * Checks start-up: notifications permitted, a 30 fps target, Boot giving way to Title only after
 * three seconds, and the Splash object gone about a second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityGame.App;
using UnityGame.Core;
using Xunit;

namespace UnityGame.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootLoadsTheTitleAfterThreeSecondsAndTheSplashGoes()
        {
            Game.Boot();
            Assert.True(Plugins.IsNotificationPermitted);
            Assert.Equal(30, Application.targetFrameRate);
            // 2.9 seconds stays just short of the switch; 0.2 more, 3.1 in all, crosses it.
            EngineHost.Run(2.9f);
            Assert.Equal("Boot", SceneManager.GetActiveScene().name);
            EngineHost.Run(0.2f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.NotNull(Game.Find("Splash"));
            EngineHost.Run(1);
            Assert.Null(Game.Find("Splash"));
            Assert.Empty(EngineHost.Errors);
        }
    }
}
