// Stand-in for the lens gear encoder hardware (zoom and focus), whose transport is not here: it starts
// and stops, and its zoom and focus providers stay inactive.
namespace Garnoria.Devices.GearEncoder
{
    public class GearEncoderEnvironment : InactiveDeviceEnvironment
    {
        public GearEncoderEnvironment() : base("Gear Encoder Environment", new InactiveNumericTracker("Gear Encoder Zoom"), new InactiveNumericTracker("Gear Encoder Focus"))
        {
        }
    }
}
