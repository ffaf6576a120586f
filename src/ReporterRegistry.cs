using System.Collections.Concurrent;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Registry that maintains a mapping between test socket index and its associated reporter
    /// </summary>
    public class ReporterRegistry
    {
        private static volatile ReporterRegistry _instance;

        /// <summary>
        /// Concurrent, as parallel sockets register and unregister their reporters at once.
        /// </summary>
        private ConcurrentDictionary<int, Reporter> _registry;

        internal event OnRegistrationChangedHandler OnRegistrationChanged;

        private ReporterRegistry()
        {
            _registry = new ConcurrentDictionary<int, Reporter>();
        }

        /// <summary>
        /// ReporterRegistry singleton instance
        /// </summary>
        public static ReporterRegistry Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ReporterRegistry();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the associated reporter
        /// </summary>
        /// <param name="socket">Socket index for test</param>
        /// <returns>Reporter</returns>
        public Reporter GetSocketReporter(int socket)
        {
            Reporter reporter;
            // Returns null for an unregistered socket.
            _registry.TryGetValue(socket, out reporter);
            return reporter;
        }

        internal void RegisterReporter(Reporter reporter)
        {
            if (reporter != null)
            {
                // Registering another reporter for the same socket replaces the old one.
                _registry[reporter.Socket] = reporter;
                OnRegistrationChanged?.Invoke(reporter.Socket);
            }
        }

        internal void UnregisterReporter(Reporter reporter)
        {
            // Dereferences the reporter before any null check, so a null argument throws here.
            if (_registry.ContainsKey(reporter.Socket))
            {
                // Handlers run while the reporter is still in the registry, so they can still look
                // it up.
                OnRegistrationChanged?.Invoke(reporter.Socket);
                _registry.TryRemove(reporter.Socket, out _);
            }
        }

        private static object _lock = new object();
    }
}
