namespace Torrimex.Obdatra.Common
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceProcess;

    /// <summary>
    /// Finds, starts and restarts Windows services.
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// How long Start waits for the service to run.
        /// </summary>
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Gets the installed service whose service name or display name is the name.
        /// </summary>
        /// <returns>The service, or null if none is installed under that name</returns>
        public static ServiceController GetService(string name)
        {
            ServiceController[] services;
            try
            {
                services = ServiceController.GetServices();
            }
            catch (NotImplementedException)
            {
                // Mono off Windows has no service control manager, so no service is installed.
                return null;
            }
            return services.FirstOrDefault(s =>
                String.Compare(s.ServiceName, name, true) == 0 ||
                String.Compare(s.DisplayName, name, true) == 0);
        }

        /// <summary>
        /// Starts the service and waits until it runs.
        /// </summary>
        public static void Start(ServiceController controller)
        {
            controller.Start();
            controller.WaitForStatus(ServiceControllerStatus.Running, DefaultTimeout);
        }

        /// <summary>
        /// Stops the service, waits until it and its process have stopped, then starts it and
        /// waits until it runs.
        /// </summary>
        public static void Restart(ServiceController controller, TimeSpan timeout, Process process)
        {
            controller.Stop();
            controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            if (!process.WaitForExit((int)timeout.TotalMilliseconds))
            {
                throw new System.ServiceProcess.TimeoutException("The service process did not exit.");
            }
            controller.Start();
            controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
        }
    }
}
