namespace Torrimex.Obdatra.CMapHelper.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using Xunit;

    /// <summary>
    /// The tool's three jobs and the rules they rest on. The tests share the C-MAP service
    /// stand-in's state, so they stay in this one class and run one after another.
    /// </summary>
    public class CMapHelperTests
    {
        /// <summary>
        /// The folder that the tests' App.config names as CMAPIDFilePath.
        /// </summary>
        private const string IDFolder = "CMapData";

        private static string RunMain(params string[] args)
        {
            // Console.Out is swapped for a StringWriter so Main's output comes back as a string;
            // the finally puts the original writer back even when Main throws, so later tests
            // don't write into a stale buffer.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Program.Main(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void NoArgumentReportsHostAndLicenses()
        {
            Assert.Equal(
                "Host \"" + Dns.GetHostName() + "\" not alive" + Environment.NewLine +
                "Licenses available=0 total=0" + Environment.NewLine,
                RunMain());
        }

        [Fact]
        public void ServerArgumentIsStoredThenReported()
        {
            string output = RunMain("10.0.0.5");

            Assert.Equal("10.0.0.5", CMapServicePropertyHelper.LicenseServer);
            Assert.Contains("Licenses available=0 total=0", output);
        }

        public static IEnumerable<object[]> Servers()
        {
            // Picks the first IPv4 non-loopback address of any interface; First throws when the
            // machine has none, which fails the theory's data source.
            IPAddress interfaceAddress = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(u => u.Address)
                .First(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            // Local names and addresses, in any letter case, are expected to be stored as empty; a
            // foreign address and a plain host name are expected to be kept as given.
            yield return new object[] { "LocalHost", "" };
            yield return new object[] { Environment.MachineName.ToUpperInvariant(), "" };
            yield return new object[] { "127.0.0.1", "" };
            yield return new object[] { interfaceAddress.ToString(), "" };
            yield return new object[] { "198.51.100.7", "198.51.100.7" };
            yield return new object[] { "chartserver", "chartserver" };
        }

        [Theory]
        [MemberData(nameof(Servers))]
        public void LocalServerIsStoredEmptyAndOtherKept(string server, string stored)
        {
            CmapLicenseServerHelper.LicenseServer = server;

            Assert.Equal(stored, CMapServicePropertyHelper.LicenseServer);
        }

        [Fact]
        public void DataBaseVersionIsReadFromIDFileInSubfolder()
        {
            // The ID file lies one folder below IDFolder, so the lookup is expected to search
            // subfolders and return the IssueNumber value, 42.
            Directory.CreateDirectory(Path.Combine(IDFolder, "World"));
            File.WriteAllLines(Path.Combine(IDFolder, "World", "WORLD._ID"), new[] { "Name=World", "IssueNumber=42" });
            try
            {
                Assert.Equal("42", CMAPDatabaseHelper.GetDataBaseVersion());
            }
            finally
            {
                // Removing the folder leaves no IDFolder behind, so the missing-folder test sees
                // the same state whichever order the two run in.
                Directory.Delete(IDFolder, true);
            }
        }

        [Fact]
        public void DataBaseVersionOfMissingFolderIsEmpty()
        {
            Assert.Equal("", CMAPDatabaseHelper.GetDataBaseVersion());
        }
    }
}
