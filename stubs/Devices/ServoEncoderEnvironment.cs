// Stand-in for the servo lens encoder hardware (zoom and focus), whose transport is not here: it
// starts and stops, and its zoom and focus providers stay inactive.
namespace Garnoria.Devices.ServoEncoder
{
    public class ServoEncoderEnvironment : InactiveDeviceEnvironment
    {
        public ServoEncoderEnvironment() : base("Servo Encoder Environment", new InactiveNumericTracker("Servo Encoder Zoom"), new InactiveNumericTracker("Servo Encoder Focus"))
        {
        }
    }
}
