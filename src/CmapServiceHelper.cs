/*
 * Brings the "C-Map Service" Windows service up after its configuration changes. If the service is
 * registered it is restarted when a "cmapsvc" process is running, or started otherwise; if it is
 * not registered, an error is logged and nothing else happens.
 */
namespace Torrimex.Obdatra.CMapHelper
{
    using System.Diagnostics;
    using System.ServiceProcess;
    using Torrimex.Obdatra.Common;
    using Torrimex.Obdatra.Logging;

    public class CmapServiceHelper
    {
        public static void Restart()
        {
            ServiceController controller = ServiceHelper.GetService("C-Map Service");
            if (controller == null)
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Error, "C-Map Service Not Found");
                return;
            }

            Process[] procs = Process.GetProcessesByName("cmapsvc");
            try
            {
                // We check to see if there is any process.
                bool isProcessRunning = procs.Length > 0 && !procs[0].HasExited;
                if (!isProcessRunning)
                {
                    ServiceHelper.Start(controller);
                }
                else
                {
                    ServiceHelper.Restart(controller, ServiceHelper.DefaultTimeout, procs[0]);
                }
            }
            finally
            {
                // The controller is closed even if the start or restart throws; in that case the
                // success message below is not logged.
                controller.Close();
            }

            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "C-Map Service Restarted");
        }
    }
}
