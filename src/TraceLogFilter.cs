namespace Torrimex.Obdatra.Logging
{
    using System.Diagnostics;

    /// <summary>
    /// A named filter on System.Diagnostics tracing. Its level is the TraceSwitch of the same name
    /// from the config.
    /// </summary>
    public class TraceLogFilter
    {
        /// <summary>
        /// The filter named "Default".
        /// </summary>
        public static readonly TraceLogFilter Default = new TraceLogFilter("Default");

        private readonly string name;
        private readonly TraceSwitch traceSwitch;

        public TraceLogFilter(string name)
        {
            this.name = name;
            this.traceSwitch = new TraceSwitch(name, name);
        }

        /// <summary>
        /// Writes the formatted message through Trace, with the name as category, when the level
        /// admits it.
        /// </summary>
        public void WriteLine(TraceLevel level, string format, params object[] args)
        {
            if (level <= traceSwitch.Level)
            {
                Trace.WriteLine(string.Format(format, args), name);
            }
        }
    }
}
