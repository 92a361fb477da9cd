// Stand-in for the Plugin.Connectivity package (not served here): the network state, connected until the host
// sets IsConnected to false.
namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; set; }
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static bool IsSupported => true;
        public static IConnectivity Current { get; } = new State();

        class State : IConnectivity
        {
            public bool IsConnected { get; set; } = true;
        }
    }
}
