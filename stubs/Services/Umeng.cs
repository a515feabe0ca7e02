// Stand-in for the Umeng analytics SDK (Umeng.GA): events are kept in process instead of sent.
using System.Collections.Generic;

namespace Umeng
{
    /// <summary>Analytics events.</summary>
    public static class GA
    {
        public enum PaySource { HW }

        private static readonly List<string> _Events = new List<string>();

        /// <summary>The events reported so far, one line each.</summary>
        public static IList<string> Events { get { return _Events.AsReadOnly(); } }

        public static void Pay(double cash, PaySource source, string item, int amount, double price)
        {
            _Events.Add(string.Format("Pay {0} {1} {2} x{3} at {4}", cash, source, item, amount, price));
        }
    }
}
