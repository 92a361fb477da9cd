// Stand-in for the Badge.Plugin package (not served here): the app-icon badge count, kept in memory.
namespace Badge.Plugin
{
    public interface IBadge
    {
        void ClearBadge();
    }

    public static class CrossBadge
    {
        public static IBadge Current { get; } = new Counter();

        class Counter : IBadge
        {
            int _count;
            public void ClearBadge() => _count = 0;
        }
    }
}
