// Stand-in for the Umeng analytics SDK (Umeng.GA): a plain stand-in that reports nothing.
namespace Umeng
{
    /// <summary>Analytics events.</summary>
    public static class GA
    {
        public enum PaySource { HW }

        public static void Pay(double cash, PaySource source, string item, int amount, double price) { }
    }
}
