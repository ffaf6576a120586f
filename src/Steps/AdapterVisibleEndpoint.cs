using System;
using System.Threading;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// A generic base class to expose AdapterVisibleEndpoints that are TestStand step types.
    /// </summary>
    /// <typeparam name="T">The concrete TestStand step type that extends this base class.</typeparam>
    public abstract class AdapterVisibleEndpoint<T> where T : AdapterVisibleEndpoint<T>, new()
    {
        /// <summary>
        /// ExecutionAndPublication builds the single instance of T only once, even when threads
        /// race on first access.
        /// </summary>
        private static readonly Lazy<T> lazyInstance = new Lazy<T>(() => new T(), LazyThreadSafetyMode.ExecutionAndPublication);
        protected static Lazy<T> InstanceInitializer => lazyInstance;

        /// <summary>
        /// Create an AdapterVisibleEndpoint
        /// </summary>
        protected AdapterVisibleEndpoint()
        {
        }
    }
}
