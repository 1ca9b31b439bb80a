// Stand-in for the Antilatency tracking hardware and its SDK, which are not here: it starts and
// stops, and its position and rotation provider stays inactive.
namespace Garnoria.Devices.Antilatency
{
    public class AntilatencyEnvironment : InactiveDeviceEnvironment
    {
        public AntilatencyEnvironment() : base("Antilatency Environment", new InactivePoseTracker("Antilatency Tracker"))
        {
        }
    }
}
