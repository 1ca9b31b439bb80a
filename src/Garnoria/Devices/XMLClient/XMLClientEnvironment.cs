using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Numerics;

namespace Garnoria.Devices.XMLClient
{
	/// <summary>
	/// The XMLClientEnvironment class represents a camera data environment with one or more position, rotation, and numeric trackers with data for a camera in XML form.
	/// </summary>
	public class XMLClientEnvironment : IDataReceiver, IDisposable
	{
		/// <summary>
		/// The number of trackers in the environment for each tracking type.
		/// </summary>
		const int trackerCount = 1;

		/// <summary>
		/// The time in milliseconds the environment thread sleeps between each loop.
		/// </summary>
		private const int threadTimeout = 1000;

		/// <summary>
		/// The minimum time in milliseconds between two handled data packets.
		/// </summary>
		private const int dataReceivedTimeout = 10;

		/// <summary>
		/// The Garnoria.Net.UDPClient object to receive tracking data.
		/// </summary>
		private Garnoria.Net.UDPClient client;

		/// <summary>
		/// The thread in which the environment checks whether tracking data is still arriving.
		/// </summary>
		private Thread environmentThread;

		/// <summary>
		/// Count of handled messages, increased by the receive handler.
		/// </summary>
		private uint dataReceivedCount;

		/// <summary>
		/// The value of dataReceivedCount at the environment thread's previous check.
		/// </summary>
		private uint dataReceivedEnvironmentThreadCount;

		/// <summary>
		/// Set while a packet is being handled, so overlapping packets are dropped.
		/// </summary>
		private bool isDataReceivedActive;

		private bool isActive;

		private bool isDisposed;


		/// <summary>
		/// Gets or set the unique id of this environment.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Gets or sets the name of this environment.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets the version of this environment.
		/// </summary>
		public string Verison { get; internal set; }

		/// <summary>
		/// Gets or sets a value indicating whether this environment is active.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return isActive;
			}
			internal set
			{
				if (isActive != value)
				{
					isActive = value;
					// The event is raised only when the value actually changes.
					OnStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="IsActive"/> property value changes.
		/// </summary>
		public event EventHandler StateChanged;

		/// <summary>
		/// Gets a list of data providers of this environment.
		/// </summary>
		public List<Garnoria.Data.IDataProvider> DataProviderList { get; internal set; }

		/// <summary>
		/// Gets a list of position trackers of this environment.
		/// </summary>
		public List<XMLClientPositionTracker> PositionTrackerList { get; internal set; }

		/// <summary>
		/// Gets a list of rotation trackers of this environment.
		/// </summary>
		public List<XMLClientRotationTracker> RotationTrackerList { get; internal set; }

		/// <summary>
		/// Gets a list of numeric trackers of this environment.
		/// </summary>
		public List<XMLClientNumericTracker> NumericTrackerList { get; internal set; }

		/// <summary>
		/// Restarted after every handled packet, so it measures the time since the last one.
		/// </summary>
		public Stopwatch DataSyncStopwatch { get; internal set; }

		/// <summary>
		/// Interval between the last two handled packets, set by the receive handler.
		/// </summary>
		public long DataSyncInterval { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether this environment is started.
		/// </summary>
		public bool IsStarted { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="XMLClientEnvironment"/> class.
		/// </summary>
		/// <param name="ipEndPoint">The System.Net.IPEndPoint object encapsulates the IP address and port number to accept tracking data.</param>
		public XMLClientEnvironment(System.Net.IPEndPoint ipEndPoint)
		{
			try
			{
				isDisposed = false;

				client = new Garnoria.Net.UDPClient(ipEndPoint);
				client.DataReceived += Client_DataReceived;

                IsStarted = false;

				PositionTrackerList = new List<XMLClientPositionTracker>();
				RotationTrackerList = new List<XMLClientRotationTracker>();
				NumericTrackerList = new List<XMLClientNumericTracker>();

				// Each index i owns one position tracker, one rotation tracker and two numeric
				// trackers. Zoom is at 2 * i and focus at 2 * i + 1. The message handler only
				// fills index 0 and numerics 0 and 1.
				for (int i = 0; i < trackerCount; i++)
				{
					PositionTrackerList.Add(new XMLClientPositionTracker());
					RotationTrackerList.Add(new XMLClientRotationTracker());
					NumericTrackerList.Add(new XMLClientNumericTracker());
					NumericTrackerList.Add(new XMLClientNumericTracker());
					PositionTrackerList[i].StateChanged += XMLClientEnvironment_StateChanged;
					RotationTrackerList[i].StateChanged += XMLClientEnvironment_StateChanged;
					NumericTrackerList[i * 2].StateChanged += XMLClientEnvironment_StateChanged;
					NumericTrackerList[i * 2 + 1].StateChanged += XMLClientEnvironment_StateChanged;
				}

				// The provider order is position, rotation, then numeric trackers in zoom, focus
				// order.
				DataProviderList = new List<Garnoria.Data.IDataProvider>();
				DataProviderList.AddRange(PositionTrackerList.Select(t => (Garnoria.Data.IDataProvider)t).ToList());
				DataProviderList.AddRange(RotationTrackerList.Select(t => (Garnoria.Data.IDataProvider)t).ToList());
				DataProviderList.AddRange(NumericTrackerList.Select(t => (Garnoria.Data.IDataProvider)t).ToList());

				DataSyncStopwatch = Stopwatch.StartNew();
				// Stays 0 until the first packet has been handled.
				DataSyncInterval = 0L;

				dataReceivedCount = 0U;
				dataReceivedEnvironmentThreadCount = 0U;

				// The thread runs until isDisposed is set. It exits only after its current sleep,
				// so up to one second later.
				environmentThread = new Thread(EnvironmentThreadDelegate);
				environmentThread.IsBackground = true;
				environmentThread.Priority = ThreadPriority.Lowest;
				environmentThread.Start();

				// Runs after the thread has started. isActive is already false here, so no
				// StateChanged is raised.
				Clear();
			}
			catch
			{
				// The instance is disposed and the exception is passed on to the caller.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Clears this object to its empty value.
		/// </summary>
		private void Clear()
		{
			Id = Guid.Empty;
			Name = "XMLClient Environment";
			Verison = "0.0.0";

			for (int i = 0; i < PositionTrackerList.Count; i++)
			{
				PositionTrackerList[i].Clear();
			}

			for (int i = 0; i < RotationTrackerList.Count; i++)
			{
				RotationTrackerList[i].Clear();
			}

			for (int i = 0; i < NumericTrackerList.Count; i++)
			{
				NumericTrackerList[i].Clear();
			}

			isDataReceivedActive = false;

			IsActive = false;
		}

		/// <summary>
		/// Handles the StateChanged events of the position, rotation and numeric trackers.
		/// </summary>
		/// <remarks>
		/// The <see cref="XMLClientEnvironment.StateChanged"/> event is called.
		/// </remarks>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An System.EventArgs object that contains the event data.</param>
		private void XMLClientEnvironment_StateChanged(object sender, EventArgs e)
		{
			// The sender of a tracker's state change becomes this environment, so listeners cannot
			// tell which tracker changed.
			OnStateChanged(e);
		}

		/// <summary>
		/// Handles the DataReceived event of the UDP client.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The Garnoria.Net.DataReceivedEventArgs object that contains the event data.</param>
		private void Client_DataReceived(object sender, Garnoria.Net.DataReceivedEventArgs args)
		{
			// A packet is dropped while another is being handled and within 10 ms of the last
			// handled one, because the stopwatch is restarted after every handled packet. Packets
			// in the first 10 ms after construction are dropped too.
			if (!isDataReceivedActive && DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
			{
				isDataReceivedActive = true;

				try
				{
                    Garnoria.Net.XML.XMLMessage m = Garnoria.Net.XML.XMLMessage.Deserialize(args.Data);
                    if (m != null)
                    {
                        // Identity is assigned only on the first valid message after Clear, so
                        // Stop followed by new data names the sources again. Ids and names come
                        // from the client's address and port.
                        if (Id == Guid.Empty)
                        {
                            Id = Utilities.StringUtilities.NewGuid("XML Client " + client.IPEndPoint.Address.ToString() + "." + client.IPEndPoint.Port.ToString());
                            Name = "XML Client (" + client.IPEndPoint.Port.ToString() + ")";
                            Verison = "1.0.0";

                            PositionTrackerList[0].Id = Utilities.StringUtilities.NewGuid(Id.ToString() + ".position." + 0.ToString());
                            PositionTrackerList[0].Name = Name + " Position";
                            PositionTrackerList[0].Verison = "1.0.0";
                            RotationTrackerList[0].Id = Utilities.StringUtilities.NewGuid(Id.ToString() + ".rotation." + 0.ToString());
                            RotationTrackerList[0].Name = Name + " Rotation";
                            RotationTrackerList[0].Verison = "1.0.0";
                            NumericTrackerList[0].Id = Utilities.StringUtilities.NewGuid(Id.ToString() + ".numeric." + 0.ToString());
                            NumericTrackerList[0].Name = Name + " Zoom";
                            NumericTrackerList[0].Verison = "1.0.0";
                            NumericTrackerList[1].Id = Utilities.StringUtilities.NewGuid(Id.ToString() + ".numeric." + 1.ToString());
                            NumericTrackerList[1].Name = Name + " Focus";
                            NumericTrackerList[1].Verison = "1.0.0";

                            IsActive = true;
                        }

                        float x = 0, y = 0, z = 0, ax = 0, ay = 0, az = 0, zoom = 0, focus = 0;

                        x = m.GetValue<float>(0, "Garnoria", "CameraPosition", "X");
                        y = m.GetValue<float>(0, "Garnoria", "CameraPosition", "Y");
                        z = m.GetValue<float>(0, "Garnoria", "CameraPosition", "Z");
                        ax = m.GetValue<float>(0, "Garnoria", "CameraRotation", "X");
                        ay = m.GetValue<float>(0, "Garnoria", "CameraRotation", "Y");
                        az = m.GetValue<float>(0, "Garnoria", "CameraRotation", "Z");
                        zoom = m.GetValue<float>(0, "Garnoria", "Zoom");
                        focus = m.GetValue<float>(0, "Garnoria", "Focus");

                        Vector3 v = new Vector3(x, y, z);
                        Quaternion q = Utilities.QuaternionUtilities.Euler(ax, ay, az);

                        PositionTrackerList[0].Position = v;
                        PositionTrackerList[0].PositionDataObject.Value = PositionTrackerList[0].Position;
                        PositionTrackerList[0].PositionDataObject.IsActive = true;
                        // DataSyncInterval is in the units computed in the finally block. Dividing
                        // by 1000 turns 16 into 0.016. It still holds the interval before the
                        // previous packet, because the finally block updates it only after this
                        // point.
                        PositionTrackerList[0].SyncInterval = DataSyncInterval / 1000.0f;
                        PositionTrackerList[0].IsActive = true;
                        RotationTrackerList[0].Rotation = q;
                        RotationTrackerList[0].RotationDataObject.Value = RotationTrackerList[0].Rotation;
                        RotationTrackerList[0].RotationDataObject.IsActive = true;
                        RotationTrackerList[0].SyncInterval = DataSyncInterval / 1000.0f;
                        RotationTrackerList[0].IsActive = true;
                        NumericTrackerList[0].Numeric = zoom;
                        NumericTrackerList[0].NumericDataObject.Value = NumericTrackerList[0].Numeric;
                        NumericTrackerList[0].NumericDataObject.IsActive = true;
                        NumericTrackerList[0].SyncInterval = DataSyncInterval / 1000.0f;
                        NumericTrackerList[0].IsActive = true;
                        NumericTrackerList[1].Numeric = focus;
                        NumericTrackerList[1].NumericDataObject.Value = NumericTrackerList[1].Numeric;
                        NumericTrackerList[1].NumericDataObject.IsActive = true;
                        NumericTrackerList[1].SyncInterval = DataSyncInterval / 1000.0f;
                        NumericTrackerList[1].IsActive = true;

                        // Read by the environment thread to detect whether data is still arriving.
                        dataReceivedCount++;
                    }
                    else
                    {
                        for (int i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0.0f;
                            PositionTrackerList[i].IsActive = false;
                        }
                        for (int i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0.0f;
                            RotationTrackerList[i].IsActive = false;
                        }
                        for (int i = 0; i < NumericTrackerList.Count; i++)
                        {
                            NumericTrackerList[i].NumericDataObject.IsActive = false;
                            NumericTrackerList[i].SyncInterval = 0.0f;
                            NumericTrackerList[i].IsActive = false;
						}

						IsActive = false;
					}
                }
				catch
				{
				}
				finally
				{
					// Divides the elapsed ticks by 10000 after adding 3000, so the remainder is
					// rounded up only from 7000 on: 167000 ticks gives 17, 166000 gives 16.
					DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000L) / 10000L;

					DataSyncStopwatch.Restart();

                    // Cleared in finally, so a message that throws does not block every later
                    // packet.
                    isDataReceivedActive = false;
                }
			}
		}

		/// <summary>
		/// Runs the environment thread loop.
		/// </summary>
		private void EnvironmentThreadDelegate()
		{
			do
			{
				try
				{
					Thread.Sleep(threadTimeout);

					// True only if at least one message was handled since the previous check one
					// second earlier. The counter is a uint, so the check that spans its wrap past
					// uint.MaxValue sees no increase.
					IsActive = dataReceivedCount > dataReceivedEnvironmentThreadCount;

					dataReceivedEnvironmentThreadCount = dataReceivedCount;

					if (!IsActive)
					{
						for (int i = 0; i < PositionTrackerList.Count; i++)
						{
							PositionTrackerList[i].PositionDataObject.IsActive = false;
							PositionTrackerList[i].SyncInterval = 0.0f;
							PositionTrackerList[i].IsActive = false;
						}

						for (int i = 0; i < RotationTrackerList.Count; i++)
						{
							RotationTrackerList[i].RotationDataObject.IsActive = false;
							RotationTrackerList[i].SyncInterval = 0.0f;
							RotationTrackerList[i].IsActive = false;
						}

						for (int i = 0; i < NumericTrackerList.Count; i++)
						{
							NumericTrackerList[i].NumericDataObject.IsActive = false;
							NumericTrackerList[i].SyncInterval = 0.0f;
							NumericTrackerList[i].IsActive = false;
						}
					}
				}
				catch
				{
				}
			}
			while (!isDisposed);
		}

		/// <summary>
		/// Starts receiving tracking data.
		/// </summary>
		public void Start()
		{
			try
			{
				IsStarted = true;
				// Reopens the receive gate in case a previous run left it set.
				isDataReceivedActive = false;

				client.Start();
			}
			catch
			{
				// A failed start leaves the environment cleared and inactive, and IsStarted
				// false.
				Stop();
			}
		}

		/// <summary>
		/// Stops receiving tracking data and clears the environment.
		/// </summary>
		public void Stop()
		{
			try
			{
				client.Stop();
			}
			catch
			{
			} 
			finally
			{
				// Resetting Id to Guid.Empty makes the next valid message assign identity and
				// names again.
				Clear();

				IsStarted = false;
			}
		}

		/// <summary>
		/// Raises the <see cref="StateChanged"/> event.
		/// </summary>
		/// <param name="e">An System.EventArgs object that contains the event data.</param>
		public void OnStateChanged(EventArgs e)
		{
			if (StateChanged != null)
			{
				Delegate[] delegateArray = StateChanged.GetInvocationList();
				foreach (var singleDelegate in delegateArray)
				{
					EventHandler eh = singleDelegate as EventHandler;
					// Each handler runs asynchronously on the thread pool. Handlers may run in any
					// order and after the state has changed again. Their exceptions do not reach
					// the caller.
					eh?.BeginInvoke(this, e, null, null);
				}
			}
		}

		/// <summary>
		/// Returns a System.String that represents the current environment.
		/// </summary>
		/// <returns>A System.String that represents the current environment.</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources. false to releases only unmanaged resources.</param>
		protected void Dispose(bool disposing)
		{
			try
			{
				if (!isDisposed)
				{
					if (disposing)
					{
						Stop();
					}

					// Ends the environment thread loop once its current sleep finishes.
					isDisposed = true;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="XMLClientEnvironment"/> class.
		/// </summary>
		~XMLClientEnvironment()
		{
			Dispose(true);
		}
	}
}
