using System;
using System.Collections.Generic;
using System.Diagnostics;
using Garnoria.Data;

namespace Garnoria.Devices
{
    /// <summary>
    /// A device environment: receives data from one device and publishes it through its providers.
    /// </summary>
    public interface IDataReceiver
    {
        Guid Id { get; }
        string Name { get; }
        string Verison { get; }
        bool IsActive { get; }
        List<IDataProvider> DataProviderList { get; }
        Stopwatch DataSyncStopwatch { get; }
        /// <summary>
        /// Milliseconds between the last two data syncs.
        /// </summary>
        long DataSyncInterval { get; }

        event EventHandler StateChanged;

        void Start();
        void Stop();
    }
}
