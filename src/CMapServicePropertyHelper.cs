namespace Torrimex.Obdatra.CMapHelper
{
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using CMAPSVCLib;
    using Torrimex.Obdatra.Logging;

    /// <summary>
    /// The enum member names must stay as they are when the assembly is processed for renaming.
    /// </summary>
    [Obfuscation(Feature = "renaming")]
    enum CMAPSVC_CFG_PROPERTIES
    {
        #region Integer Properties

        // Return the host name of the current C-MAP FTP client host
        CMAPSVC_CFG_HOST_NAME = 0,

        // Enumerate all available C-MAP license client hosts
        CMAPSVC_CFG_ENUM_CLIENT_HOSTS_NAMES,

        // Select a C-MAP license server by IP address string, NetBIOS name
        // or host name or - as last resort - specify NULL to let the C-MAP 
        // service configuration module search the network automatically 
        // for C-MAP license servers. Note: Do not use this property to 
        // explicitly establish a client/server connection if negotiated
        // licensing is supported. This is provided automatically from
        // C-MAP service. Negotiated licensing means multiple activations 
        // of the same application are sharing the same available license.
        CMAPSVC_CFG_SELECT_SERVER_HOST,

        // Get a detailed error description if either a call to SetServerHostProperty
        // or SetServerHostNameProperty failed. The property value contains a 
        // C string with format "%d: %s" displaying MDKException::Number() and 
        // MDKException::Msg() of the last exception.
        CMAPSVC_CFG_SELECT_SERVER_HOST_ERRORS,

        // Select a C-MAP license server by NetBIOS name. Do not use this 
        // property to explicitly establish a client/server connection if
        // explicit licensing is supported. This is provided automatically 
        // from C-MAP ICC. Explicit Licencing means multiple activation of the
        // same application requires the licenses to be explicitly marked as
        // shared, and the number of activation does not exceed the total number
        // of licenses available. 
        CMAPSVC_CFG_SELECT_SERVER_HOST_BY_NAME,

        // True if a license server is alive. Calling SetServerHostProperty or
        // SetServerHostByNameProperty ensures isServerAlive equals true unless
        // a new license server could be found (then isSalive equals false or
        // returns an error code).
        CMAPSVC_CFG_IS_SERVER_ALIVE,

        // Number of licenses available. Calling SetServerHostProperty or
        // SetServerHostByNameProperty equals to NumLicensesAvailable whereas
        // it equals to NumLicenses.
        CMAPSVC_CFG_LICENSES_NUMBER_AVAILABLE,

        // Number of licenses. Calling SetServerHostProperty or 
        // SetServerHostByNameProperty equals to NumLicensesAvailable whereas
        // it equals to NumLicenses and returns CMAPSVC_ERR_SERVER_BROKEN if
        // a license server does not support license sharing.
        CMAPSVC_CFG_LICENSES_NUMBER_TOTAL
        #endregion
    }

    /// <summary>
    /// Static wrappers over the C-MAP service configuration COM object. Every get or set creates
    /// its own COM instance and releases it afterwards, so no COM state is kept between calls.
    /// </summary>
    public class CMapServicePropertyHelper
    {
        private static TraceLogFilter Log = new TraceLogFilter("CMap");

        /// <summary>
        /// Gets or sets the Cmap license server.
        /// </summary>
        public static string LicenseServer
        {
            get
            {
                // The service hands back a variant. The cast to string throws if it holds another
                // type, and it gives null if the variant is empty.
                string strPropertyValue = (string)GetPropertyValue(CMAPSVC_CFG_PROPERTIES.CMAPSVC_CFG_SELECT_SERVER_HOST);
                Log.WriteLine(TraceLevel.Verbose, "$CMAP get LicenseServer={0}", strPropertyValue);
                return strPropertyValue;
            }

            set
            {
                Log.WriteLine(TraceLevel.Verbose, "$CMAP set LicenseServer={0}", value);
                SetPropertyValue(CMAPSVC_CFG_PROPERTIES.CMAPSVC_CFG_SELECT_SERVER_HOST, value);
            }
        }

        public static string Host
        {
            get
            {
                string hostName = (string)GetPropertyValue(CMAPSVC_CFG_PROPERTIES.CMAPSVC_CFG_HOST_NAME);
                Log.WriteLine(TraceLevel.Verbose, "$CMAP get Host={0}", hostName);
                return hostName;
            }
        }

        public static bool IsServerAlive
        {
            get
            {
                // Unboxing throws InvalidCastException when the variant is not a boxed bool,
                // including when it is null.
                bool alive = (bool)GetPropertyValue(CMAPSVC_CFG_PROPERTIES.CMAPSVC_CFG_IS_SERVER_ALIVE);
                Log.WriteLine(TraceLevel.Verbose, "$CMAP get IsServerAlive={0}", alive);
                return alive;
            }
        }

        public static int AvailableLicenses
        {
            get
            {
                // The cast must match the boxed type exactly. A boxed short or long from the COM
                // side would throw here instead of converting.
                int licenseAvailable = (int)GetPropertyValue(CMAPSVC_CFG_PROPERTIES.CMAPSVC_CFG_LICENSES_NUMBER_AVAILABLE);
                Log.WriteLine(TraceLevel.Verbose, "$CMAP get AvailableLicenses={0}", licenseAvailable);
                return licenseAvailable;
            }
        }

        public static int TotalLicenses
        {
            get
            {
                int totalLicense = (int)GetPropertyValue(CMAPSVC_CFG_PROPERTIES.CMAPSVC_CFG_LICENSES_NUMBER_TOTAL);
                Log.WriteLine(TraceLevel.Verbose, "$CMAP get TotalLicenses={0}", totalLicense);
                return totalLicense;
            }
        }

        private static object GetPropertyValue(CMAPSVC_CFG_PROPERTIES property)
        {
            // This stays null if the remote call leaves the ref argument untouched. Value-type
            // callers then fail while unboxing it.
            object value = null;

            CMapServiceConfig iccConfig = new CMapServiceConfig();
            try
            {
                ((IGeoProperties)iccConfig).get_PropertyRemote((int)property, ref value);
            }
            finally
            {
                // The release sits in finally so that a COM exception from the property call does
                // not leak the RCW.
                Marshal.ReleaseComObject(iccConfig);
            }

            return value;
        }

        /// <summary>
        /// Reads go through get_PropertyRemote, but writes go through set_Property.
        /// </summary>
        private static void SetPropertyValue(CMAPSVC_CFG_PROPERTIES property, object propertyValue)
        {
            CMapServiceConfig iccConfig = new CMapServiceConfig();
            try
            {
                ((IGeoProperties)iccConfig).set_Property((int)property, propertyValue);
            }
            finally
            {
                Marshal.ReleaseComObject(iccConfig);
            }
        }

    }
}
