// Stand-in for the Xam.Plugin.Connectivity plugin (not served here): only the members that DRAREZA
// calls. Connected means a network interface other than loopback is up; a host or a test may set
// Current to another IConnectivity.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }

    public class Connectivity : IConnectivity
    {
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(i =>
            i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback);
    }

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; set; } = new Connectivity();
    }
}
