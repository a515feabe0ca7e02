/*
 * Checks the utility helpers on a freshly booted host: the ID counter restarting on Retry, the
 * object pool, one-shot timers, and the random, time and path helpers. IdentificationManager is
 * found in the title scene, so that test needs Title; the others only Boot.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityGame.App;
using UnityGame.Core;
using UnityGame.Utility;
using Xunit;
using static UnityGame.Tests.Game;

namespace UnityGame.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void IdsCountFromOneAndRestartOnInit()
        {
            Title();
            var ids = Get<IdentificationManager>("IdentificationManager");
            Assert.Equal(1, ids.GetID());
            Assert.Equal(2, ids.GetID());
            // Retry restarts the counter at 1.
            GameController.Instance.SendStatus(GameStatus.Retry);
            Frames(2);
            Assert.Equal(1, ids.GetID());
        }

        [Fact]
        public void PoolerReusesCreatesOnlyWhenAllowedAndDestroysAfterDestroy()
        {
            Boot();
            var parent = new GameObject().transform;
            var pool = new Pooler(new GameObject(), parent, 1);
            var a = pool.Get(true);
            Assert.True(a.activeSelf);
            // With one object out, Get(true) gives null, while Get() below still yields one.
            Assert.Null(pool.Get(true));
            var b = pool.Get();
            // Detaching b shows that Free puts it back under the pool's parent.
            b.transform.SetParent(null);
            pool.Free(b);
            Assert.False(b.activeSelf);
            Assert.Same(parent, b.transform.parent);
            pool.Destroy();
            // After the pool is destroyed, a freed object is destroyed at the end of the frame.
            // Unity objects that have been destroyed compare as false.
            pool.Free(a);
            Frames();
            Assert.False(a || b);
        }

        [Fact]
        public void TimerFiresOnceThenRemovesItsObjectOrItself()
        {
            Boot();
            int n = 0;
            var go = new GameObject();
            // The baseline count shows that neither timer leaves an object behind.
            var count = EngineHost.Objects.Count();
            Timer.Set(0.5f, () => n++);
            Timer.Set(go, 0.5f, () => n += 10);
            // At 0.45 seconds the 0.5-second timers have not fired.
            EngineHost.Run(0.45f);
            Assert.Equal(0, n);
            EngineHost.Run(1);
            // The total of 1 plus 10 proves each timer fired exactly once.
            Assert.Equal(11, n);
            Assert.Equal(count, EngineHost.Objects.Count());
            Assert.True(go && !go.GetComponent<Timer>());
        }

        [Fact]
        public void UtilityRandomRangesEpochMillisecondsAndPath()
        {
            Boot();
            // GetRandom(1, 4) gives 1 to 3 and GetRandom(3) gives 0 to 2, so 300 draws should hit
            // all nine pairs.
            var r = Enumerable.Range(0, 300).Select(_ => Utility.Utility.GetRandom(1, 4) * 10 + Utility.Utility.GetRandom(3)).Distinct();
            Assert.Equal(new[] { 10, 11, 12, 20, 21, 22, 30, 31, 32 }, r.OrderBy(x => x));
            var t = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The input is converted to local time, so the result must not depend on the time
            // zone.
            Assert.Equal(1577836800000, Utility.Utility.UnixMilliseconds(t.ToLocalTime()));
            Assert.Equal(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") + "/save.xml", Utility.Utility.GetPath("save.xml"));
        }
    }
}
