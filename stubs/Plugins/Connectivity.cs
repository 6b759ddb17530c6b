// Stands in for Plugin.Connectivity (Xam.Plugin.Connectivity). A small replacement written from
// the app's callers: only IsConnected, answered by the machine's network interfaces.

using System;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Tells whether the device can reach a network.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    /// <summary>
    /// Gives the connectivity of this machine. The setter lets tests put the app offline;
    /// setting null brings back the machine's own answer.
    /// </summary>
    public static class CrossConnectivity
    {
        private static readonly IConnectivity machine = new NetworkInterfaceConnectivity();

        private static volatile IConnectivity current;

        public static IConnectivity Current
        {
            get { return current ?? machine; }
            set { current = value; }
        }
    }

    /// <summary>
    /// Connected when some network interface is up and is neither loopback nor a tunnel.
    /// </summary>
    internal sealed class NetworkInterfaceConnectivity : IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                try
                {
                    foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (item.OperationalStatus == OperationalStatus.Up
                            && item.NetworkInterfaceType != NetworkInterfaceType.Loopback
                            && item.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                        {
                            return true;
                        }
                    }
                }
                catch (NetworkInformationException)
                {
                }
                catch (PlatformNotSupportedException)
                {
                }

                return false;
            }
        }
    }
}
