// Stand-in for the message bus library's tracing (NationalInstruments.Skyline.MessageBus, .Interfaces):
// a logger writes each line, with its service and trace point, to Logs/trace.log under the application
// data directory, where a run can read it.
using System;
using System.IO;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.MessageBus.Interfaces
{
    public interface ITraceLogger
    {
        TracePoint MakeTracePoint(string name);

        void Log(TracePoint tracePoint, string message);

        void Error(string message);
    }
}

namespace NationalInstruments.Skyline.MessageBus
{
    public class TracePoint
    {
        internal TracePoint(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class TraceLogger : ITraceLogger
    {
        private static readonly object _lock = new object();

        public TraceLogger(string serviceName)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }

        /// <summary>
        /// The file every logger writes to.
        /// </summary>
        public static string LogFile => Path.Combine(SkylinePathConstants.ApplicationDataDirectory, "Logs", "trace.log");

        public TracePoint MakeTracePoint(string name) => new TracePoint(name);

        public void Log(TracePoint tracePoint, string message) => Write(tracePoint.Name, message);

        public void Error(string message) => Write("Error", message);

        private void Write(string level, string message)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, $"{DateTime.UtcNow:o} [{level}] {ServiceName}: {message}{Environment.NewLine}");
            }
        }
    }
}
