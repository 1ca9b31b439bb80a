// Shared part of the stand-ins for device environments whose hardware, SDK or protocol is not here
// (gear and servo lens encoders, Antilatency, HR robot client): an environment with the providers the
// device would feed, which starts and stops but, with no device answering, never becomes active.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using Garnoria.Data;

namespace Garnoria.Devices
{
    public abstract class InactiveDeviceEnvironment : IDataReceiver
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Verison { get; internal set; }
        public bool IsActive { get; internal set; }
        public List<IDataProvider> DataProviderList { get; internal set; }
        public Stopwatch DataSyncStopwatch { get; internal set; }
        public long DataSyncInterval { get; internal set; }

        public event EventHandler StateChanged;

        protected InactiveDeviceEnvironment(string name, params IDataProvider[] providers)
        {
            Name = name;
            Verison = "0.0.0";
            DataProviderList = new List<IDataProvider>(providers);
            DataSyncStopwatch = Stopwatch.StartNew();
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                foreach (EventHandler d in StateChanged.GetInvocationList())
                {
                    d?.BeginInvoke(this, e, null, null);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Zoom or focus provider of a device that never answers.
    /// </summary>
    public class InactiveNumericTracker : IDataProvider<NumericObject>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public float SyncInterval { get; set; }
        public bool IsActive { get { return false; } }
        public NumericObject DataObject { get; } = new NumericObject();

        public event EventHandler StateChanged;

        public InactiveNumericTracker(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Position and rotation provider of a device that never answers.
    /// </summary>
    public class InactivePoseTracker : IDataProvider<PositionObject>, IDataProvider<RotationObject>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public float SyncInterval { get; set; }
        public bool IsActive { get { return false; } }
        PositionObject IDataProvider<PositionObject>.DataObject { get; } = new PositionObject();
        RotationObject IDataProvider<RotationObject>.DataObject { get; } = new RotationObject(Guid.NewGuid(), "Rotation DataObject", false, Quaternion.Identity);

        public event EventHandler StateChanged;

        public InactivePoseTracker(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
