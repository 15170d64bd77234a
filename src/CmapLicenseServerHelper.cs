namespace Torrimex.Obdatra.CMapHelper
{
    using System;
    using System.Net;
    using Torrimex.Toolkit.NetworkTools;

    /// <summary>
    /// Write-only entry point for choosing the license server. It normalises the value before
    /// storing it, then restarts the service so the new setting takes effect.
    /// </summary>
    public class CmapLicenseServerHelper
    {
        /// <summary>
        /// Sets the C-MAP license server.
        /// </summary>
        public static string LicenseServer
        {
            set
            {
                IPAddress ipAddress;
                //convert "localhost" to "" since "localhost" or IP address of local machine could represent another machine that is not the local machine
                //chnage "<machine name>" to "" signifies local machine which can be accessed by a service account that is not logged in the machine.
                if (IPAddress.TryParse(value, out ipAddress))
                {
                    // A parsed IP address that belongs to this machine is stored as empty, the
                    // same as "localhost" and the machine name below.
                    if (IPAddressListHelper.IsLocalIpAddress(ipAddress))
                    {
                        value = String.Empty;
                    }
                }
                else
                {
                    // The comparisons ignore case, so "LOCALHOST" and a lower-case machine name
                    // are also stored as empty.
                    if (String.Compare(value, "localhost", true) == 0 ||
                        String.Compare(value, Environment.MachineName, true) == 0)
                    {
                        value = String.Empty;
                    }
                }
                CMapServicePropertyHelper.LicenseServer = value;
                // The restart comes after the property is stored so that the service starts with
                // the new server.
                CmapServiceHelper.Restart();
            }
        }
    }
}
