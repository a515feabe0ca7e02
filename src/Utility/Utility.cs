/*
 * Small shared helpers: two- and three-value mutable holders, concrete UnityEvent subclasses, and
 * a static Utility class. Utility offers random integers from one shared System.Random,
 * Unix-millisecond conversion and a persistent-data path builder.
 */
namespace UnityGame.Utility
{
    using System;

    public class Param2<T1, T2>
    {
        public Param2(T1 t1, T2 t2)
        {
            this.Param0 = t1;
            this.Param1 = t2;
        }

        public T1 Param0 { get; set; }
        public T2 Param1 { get; set; }
    }

    public class Param3<T1, T2, T3>
    {
        public Param3(T1 t1, T2 t2, T3 t3)
        {
            this.Param0 = t1;
            this.Param1 = t2;
            this.Param2 = t3;
        }

        public T1 Param0 { get; set; }
        public T2 Param1 { get; set; }
        public T3 Param2 { get; set; }
    }

    /// <summary>
    /// UnityEvent&lt;T&gt; is abstract, so a concrete subclass is needed to instantiate it or show
    /// it in the inspector.
    /// </summary>
    public class Event<T> : UnityEngine.Events.UnityEvent<T> { }
    public class Event : UnityEngine.Events.UnityEvent { }

    public static class Utility
    {
        #region
        public const float ClickInterval = 0.1f;

        public static void Nothing() {}

        #region ランダム
        /// <summary>
        /// One generator is created at class load and shared by every caller.
        /// </summary>
        private static System.Random _Random = new System.Random();

        public static int GetRandom(int end)
        {
            // Returns a value from 0 up to end-1; end must not be negative.
            return _Random.Next(end);
        }

        public static int GetRandom(int start, int end)
        {
            // start is inclusive and end exclusive, so GetRandom(1, 7) yields 1 to 6; end below
            // start throws.
            return _Random.Next(start, end);
        }
        #endregion

        #region DateTimeのExtension
        private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static long UnixMilliseconds(DateTime time)
        {
            // Converts to UTC first; a time of Unspecified kind is treated as local by
            // ToUniversalTime. For example, 1970-01-01 00:00:01 UTC gives 1000.
            DateTime utc = time.ToUniversalTime();
            return (long)(utc - UNIX_EPOCH).TotalMilliseconds;
        }
        #endregion

        #region パス
        public static string GetPath(string path)
        {
            // For example, "save.dat" becomes the persistent data path followed by "/save.dat".
            return UnityEngine.Application.persistentDataPath + "/" + path;
        }
        #endregion

        #region 解析
        public static void AnalyticsStart()
        {
        }

        public static void AnalyticsEvent(string category, string action, string label = "", long value = 0)
        {
        }
        #endregion
        #endregion
    }
}
