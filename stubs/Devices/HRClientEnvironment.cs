// Stand-in for the Hyundai Robotics robot-arm client, whose wire format is not here: it names
// itself after the controller's end point, starts and stops, and its position and rotation provider
// stays inactive.
using System.Net;

namespace Garnoria.Devices.HRClient
{
    public class HRClientEnvironment : InactiveDeviceEnvironment
    {
        public HRClientEnvironment(IPEndPoint ipEndPoint) : base(string.Format("HR Client ({0})", ipEndPoint), new InactivePoseTracker("HR Client Tracker"))
        {
        }
    }
}
