/*
 * Console entry point for C-MAP licensing. An optional first argument becomes the license server,
 * with local names and addresses cleared to empty, and this restarts the service. It then reads
 * the license counts, host and liveness from the C-MAP service configuration and prints them.
 */
namespace Torrimex.Obdatra.CMapHelper
{
    using System;

    public class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                if (args.Length > 0)
                {
                    // They passed in the license server to use....
                    CmapLicenseServerHelper.LicenseServer = args[0];
                }

                // Each getter creates and releases its own COM configuration object, so these are
                // separate queries.
                int avail = CMapServicePropertyHelper.AvailableLicenses;
                string host = CMapServicePropertyHelper.Host;
                bool alive = CMapServicePropertyHelper.IsServerAlive;
                string licenseServer = CMapServicePropertyHelper.LicenseServer;
                int total = CMapServicePropertyHelper.TotalLicenses;

                // Report the results.
                Console.WriteLine("Host \"{0}\" {1}", host, alive ? "alive" : "not alive");
                Console.WriteLine("Licenses available={0} total={1}", avail, total);
            }
            catch (Exception ex)
            {
                // Failures only print the message, and Main still returns normally.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
