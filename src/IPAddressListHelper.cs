namespace Torrimex.Toolkit.NetworkTools
{
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Helpers over the IP addresses of this machine.
    /// </summary>
    public class IPAddressListHelper
    {
        /// <summary>
        /// Tells whether the address is a loopback address or an address of one of this machine's
        /// network interfaces.
        /// </summary>
        public static bool IsLocalIpAddress(IPAddress address)
        {
            return IPAddress.IsLoopback(address) ||
                NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Any(u => u.Address.Equals(address));
        }
    }
}
