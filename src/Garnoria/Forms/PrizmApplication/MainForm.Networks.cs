/*
 * Handles the Networks-tab controls for streaming clients 1 and 2 and the recording client 3, plus
 * the dashboard Record toggle. Each Update handler reads its text boxes or combo boxes, defaults
 * and clamps any numeric input, and stores the result in the shared per-client arrays at that
 * client's index. It then writes the values under Streaming/ClientN in appConfig, saves, and
 * either refreshes the tab button state or reloads the status bar before logging to the
 * calibration console. KeyDown handlers send Enter in a text box to the matching Update handler.
 * Preset buttons fill the axis and scale controls and then run the axes and scale handlers. The
 * Record toggle flips isDataRecordActive at once; four seconds later, on the UI thread, it writes
 * any buffered frames to a .vcr JSON file, clears the buffer and restores the button colours.
 */
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.UWP;
using Garnoria.Devices.URClient;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Utilities;
using Garnoria.Net.XML;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Network 1 (transform algorithms and stream data protocols)

        //  Networks tab -> Network1 Image Transform -> Update button
        private void btnNetwork1ImageTransformUpdate_Click(Object sender, EventArgs e)
        {
            // Applies the expand factor and lens mode for client index 1: it parses and normalises
            // the factor, stores both values in the shared arrays, writes them under
            // Streaming/Client1/Image, saves, then refreshes the tab button. Any exception is
            // logged to the console rather than leaving the click handler.
            try
            {
                Single tempImageExpandFactor;
                // Unparsable text falls back to 0, which is also the value the tab refresh treats
                // as the default expand factor.
                if (!StringUtilities.TryParseFloat( this.txtNetwork1ImageTransformExpand.Text, out tempImageExpandFactor ))
                    tempImageExpandFactor = 0.000000f;
                // WinForms reports SelectedIndex as -1 when no lens item is selected, and that -1
                // is stored and saved unchanged.
                this.clientLensDistortionModeArray[1] = this.cbNetwork1ImageTransformLens.SelectedIndex;
                // Clamps the factor into the range 0 to 1: for example "1.5" becomes 1 and "-0.2"
                // becomes 0.
                tempImageExpandFactor = Math.Max( Math.Min( tempImageExpandFactor, 1.000000f ), 0.000000f );
                // Rounds to six decimal places before the value is shown, stored and saved, so all
                // three hold the same number.
                tempImageExpandFactor = SingleUtilities.Round( tempImageExpandFactor, 6 );
                // Writing the normalised value back shows the user the value that was actually
                // applied, not what they typed.
                this.txtNetwork1ImageTransformExpand.Text = SingleUtilities.ToFloatString( tempImageExpandFactor );
                this.clientImageExpandFactorArray[1] = tempImageExpandFactor;
                // Config keys follow Streaming/ClientN/Section/Name, where N is the same index
                // used for the per-client arrays.
                this.appConfig.SetValue( this.clientImageExpandFactorArray[1],"Streaming","Client1","Image","ExpandFactor" );
                this.appConfig.SetValue( this.clientLensDistortionModeArray[1],"Streaming","Client1","Image","LensDistortion" );
                this.appConfig.Save();
                // Runs after the arrays are updated, because the refresh reads them to choose the
                // tab button state.
                this.btnNetwork1Tab_Refresh();
                // Array index 1 appears as streaming client (2) in the console text; this call
                // passes no colour argument, unlike the Data handler.
                this.txtCalibrationConsole_AppendText(String.Format( "Streaming client (2) Image Expand: {0:F4}",tempImageExpandFactor ),String.Format( "Streaming client (2) Image Lens distortion: {0}",this.cbNetwork1ImageTransformLens.SelectedItem ));
            }
            catch(Exception e1)
            {
                // Errors from parsing, config writes or saving end up on the calibration console.
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network1 Data -> Update button
        private void btnNetwork1DataUpdate_Click(Object sender, EventArgs e)
        {
            // Applies the camera id and protocol for client index 1. It reloads the status bar
            // instead of refreshing the tab button, because neither value is part of the tab
            // refresh check.
            try
            {
                Int32 tempCameraId;
                // Unparsable text defaults to camera id 1, while a parsed negative is clamped to 0
                // below: "abc" gives 1 and "-3" gives 0.
                if (!Int32.TryParse( this.txtNetwork1DataCameraId.Text, out tempCameraId ))
                    tempCameraId = 1;
                tempCameraId = Math.Max( tempCameraId, 0 );
                this.txtNetwork1DataCameraId.Text = tempCameraId.ToString();
                this.clientCameraIdArray[1] = tempCameraId;
                // The protocol is stored as the combo's index, so an empty selection saves -1.
                this.clientProtocolModeArray[1] = this.cbNetwork1DataProtocol.SelectedIndex;
                // The status bar is reloaded before the config is saved, so it already shows the
                // new values if saving throws.
                this.MainForm_StatusBarLoad();
                this.appConfig.SetValue( this.clientCameraIdArray[1],"Streaming","Client1","Data","CameraId" );
                this.appConfig.SetValue( this.clientProtocolModeArray[1],"Streaming","Client1","Data","Protocol" );
                this.appConfig.Save();
                // Logged in green, one console line per value.
                this.txtCalibrationConsole_AppendText( this.green500Color, String.Format( "Streaming client (2) Data Camera id: {0}",tempCameraId ),String.Format( "Streaming client (2) Data Protocol: {0}",this.cbNetwork1DataProtocol.SelectedItem ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network1 UDP -> UDP Client IP Adress textBox or UDP Client Port textBox
        private void txtNetwork1UDP_KeyDown(Object sender, KeyEventArgs e)
        {
            // Lets Enter in either the IP address or the port text box apply the UDP settings
            // without clicking Update.
            try
            {
                // Only Enter coming from a TextBox triggers the update; every other key passes
                // through untouched.
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // The update handler is called directly with a null sender, which it never
                    // reads.
                    this.btnNetwork1UDPUpdate_Click( null,EventArgs.Empty );
                    // Marking the key handled and suppressing KeyPress stops the TextBox from also
                    // processing Enter.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network1 Scale -> TrackingPosition or TrackingRotation textBox
        private void txtNetwork1Scale_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter in either the position or rotation scale box runs the same scale update, so
            // both boxes are applied together.
            try
            {
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Called with a null sender; the handler reads only the text boxes.
                    this.btnNetwork1ScaleUpdate_Click( null,EventArgs.Empty );
                    // Handled plus SuppressKeyPress keeps Enter from reaching the TextBox after
                    // the update has run.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network1 Image Transform -> Expand textBox
        private void txtNetwork1ImageTransformExpand_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter in the expand box applies the expand factor and the currently selected lens
            // mode together.
            try
            {
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Invokes the Image Transform update directly, as if its button had been
                    // clicked.
                    this.btnNetwork1ImageTransformUpdate_Click( null,EventArgs.Empty );
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network1 Data -> Camera id textBox
        private void txtNetwork1DataCameraId_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter in the camera id box applies the camera id and the current protocol selection
            // together.
            try
            {
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Routed to the Data update handler with a null sender.
                    this.btnNetwork1DataUpdate_Click( null,EventArgs.Empty );
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Refresh button with color that reflects Network 1 (settings are not default)
        private void btnNetwork1Tab_Refresh()
        {
            try
            {
                if (this.client1IPAddress.ToString() == "0.0.0.0")
                {
                    this.btnNetwork1Tab.Tag = false;
                }
                else if ((this.clientAxesPositionXModeArray[1] == 0) && (this.clientAxesPositionYModeArray[1] == 1) && (this.clientAxesPositionZModeArray[1] == 2) && (this.clientAxesRotationXModeArray[1] == 0) && (this.clientAxesRotationYModeArray[1] == 1) && (this.clientAxesRotationZModeArray[1] == 2) && (this.clientScalePositionXArray[1] == 1.000000f) && (this.clientScalePositionYArray[1] == 1.000000f) && (this.clientScalePositionZArray[1] == 1.000000f) && (this.clientScaleRotationXArray[1] == 1.000000f) && (this.clientScaleRotationYArray[1] == 1.000000f) && (this.clientScaleRotationZArray[1] == 1.000000f) && (this.clientImageExpandFactorArray[1] == 0.000000f) && (this.clientLensDistortionModeArray[1] == 0))
                {
                    // The defaults are the identity axis order (X=0, Y=1, Z=2 for both position
                    // and rotation), all six scales equal to 1, expand factor 0 and lens mode 0,
                    // compared as exact float values.
                    this.btnNetwork1Tab.Tag = null;
                }
                else
                {
                    // A single setting that differs from its default, such as a position scale of
                    // 2 or a swapped axis, lands here.
                    this.btnNetwork1Tab.Tag = true;
                }
                // Invalidate queues a repaint of the tab button after its Tag changes.
                this.btnNetwork1Tab.Invalidate();
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        #endregion

        #region Network 2 (transform algorithms and stream data protocols)

        //  Networks tab -> Network2 UDP -> Update button
        private void btnNetwork2UDPUpdate_Click(Object sender, EventArgs e)
        {
            // Applies the UDP destination for client index 2. It parses the address and port,
            // writes the normalised text back, points client2UDPserver at the new endpoint,
            // reloads the status bar, saves both values and refreshes the tab button.
            try
            {
                IPAddress tempIPAddress;
                if (!IPAddress.TryParse( this.txtNetwork2UDPIPAddress.Text.Replace(',','.'),out tempIPAddress ))
                    tempIPAddress = IPAddress.Parse( "0.0.0.0" );
                this.client2IPAddress = tempIPAddress;
                this.txtNetwork2UDPIPAddress.Text = this.client2IPAddress.ToString();

                Int32 tempPort;
                // Unparsable port text falls back to 7003; negatives are clamped to 0 below, and
                // there is no upper clamp in this handler.
                if (!Int32.TryParse( this.txtNetwork2UDPPort.Text,out tempPort ))
                    tempPort = 7003;
                tempPort = Math.Max( tempPort, 0 );
                this.client2Port = tempPort;
                this.txtNetwork2UDPPort.Text = this.client2Port.ToString();
                // The IPEndPoint constructor throws for ports above 65535, and the catch below
                // logs that; by then the address, port fields and both text boxes have already
                // been updated.
                this.client2UDPserver.IPEndPoint = new IPEndPoint( this.client2IPAddress,this.client2Port );
                this.MainForm_StatusBarLoad();
                // The address is saved as its string form, and the port as a number.
                this.appConfig.SetValue( this.client2IPAddress.ToString(),"Streaming","Client2","UDPClient","IPAddress" );
                this.appConfig.SetValue( this.client2Port,"Streaming","Client2","UDPClient","Port" );
                this.appConfig.Save();
                this.btnNetwork2Tab_Refresh();
                this.txtCalibrationConsole_AppendText((this.client2IPAddress.ToString() == "0.0.0.0") ? this.blue500Color : this.green500Color,String.Format( "Streaming client (3) UDP client: {0}:{1}",tempIPAddress,tempPort ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        /*
          Networks tab -> Network2 Data Transform -> Preset comboBox
          Btn + PositionX PositionY PositionZ RotationX RotationY RotationZ, comboBox + PositionScale Rotation textBox
         */

        private void btnNetwork2DataTransform_Click(Object sender, EventArgs e)
        {
            // The preset index is checked against the title list, but the axis and scale preset
            // lists are read with the same index, so they must be parallel to it with at least as
            // many entries.
            if (this.cbNetwork2DataTransformPreset.SelectedIndex >= 0 && this.cbNetwork2DataTransformPreset.SelectedIndex < this.dataTransformTitlePresetList.Count)
            {
                // Setting SelectedIndex on each axis combo only changes the controls; nothing is
                // stored until the axes update runs below.
                this.cbNetwork2AxesTransformPositionX.SelectedIndex = this.dataTransformAxesPositionXPresetList[this.cbNetwork2DataTransformPreset.SelectedIndex];
                this.cbNetwork2AxesTransformPositionY.SelectedIndex = this.dataTransformAxesPositionYPresetList[this.cbNetwork2DataTransformPreset.SelectedIndex];
                this.cbNetwork2AxesTransformPositionZ.SelectedIndex = this.dataTransformAxesPositionZPresetList[this.cbNetwork2DataTransformPreset.SelectedIndex];
                this.cbNetwork2AxesTransformRotationX.SelectedIndex = this.dataTransformAxesRotationXPresetList[this.cbNetwork2DataTransformPreset.SelectedIndex];
                this.cbNetwork2AxesTransformRotationY.SelectedIndex = this.dataTransformAxesRotationYPresetList[this.cbNetwork2DataTransformPreset.SelectedIndex];
                this.cbNetwork2AxesTransformRotationZ.SelectedIndex = this.dataTransformAxesRotationZPresetList[this.cbNetwork2DataTransformPreset.SelectedIndex];
                // Scale presets travel through the text boxes as strings and are parsed, clamped
                // and rounded again by the scale update called below.
                this.txtNetwork2ScalePosition.Text = this.dataTransformPositionScalePresetList[this.cbNetwork2DataTransformPreset.SelectedIndex].ToString();
                this.txtNetwork2ScaleRotation.Text = this.dataTransformRotationScalePresetList[this.cbNetwork2DataTransformPreset.SelectedIndex].ToString();
            }
            // The preset combo is put back on its first entry after each click, whether or not a
            // preset was applied.
            if (this.cbNetwork2DataTransformPreset.Items.Count > 0) this.cbNetwork2DataTransformPreset.SelectedIndex = 0;
            // Both updates run even when no preset was applied, so the current control values are
            // saved either way; axes are stored first, then scales, and each handler refreshes the
            // tab button.
            this.btnNetwork2AxesTransformUpdate_Click( null,EventArgs.Empty );
            this.btnNetwork2ScaleUpdate_Click( null,EventArgs.Empty );
        }

        //  Networks tab -> Network2 Axes Transform -> Update button
        private void btnNetwork2AxesTransformUpdate_Click(Object sender, EventArgs e)
        {
            // Copies the six axis-mapping combo indices into the arrays at index 2 and saves each
            // one under Streaming/Client2/Axes. There are no range checks, so an unselected combo
            // stores -1.
            try
            {
                this.clientAxesPositionXModeArray[2] = this.cbNetwork2AxesTransformPositionX.SelectedIndex;
                this.clientAxesPositionYModeArray[2] = this.cbNetwork2AxesTransformPositionY.SelectedIndex;
                this.clientAxesPositionZModeArray[2] = this.cbNetwork2AxesTransformPositionZ.SelectedIndex;
                this.clientAxesRotationXModeArray[2] = this.cbNetwork2AxesTransformRotationX.SelectedIndex;
                this.clientAxesRotationYModeArray[2] = this.cbNetwork2AxesTransformRotationY.SelectedIndex;
                this.clientAxesRotationZModeArray[2] = this.cbNetwork2AxesTransformRotationZ.SelectedIndex;
                // Each axis is its own config key; the keys are all written before a single Save
                // call.
                this.appConfig.SetValue( this.clientAxesPositionXModeArray[2],"Streaming","Client2","Axes","PositionX" );
                this.appConfig.SetValue( this.clientAxesPositionYModeArray[2],"Streaming","Client2","Axes","PositionY" );
                this.appConfig.SetValue( this.clientAxesPositionZModeArray[2],"Streaming","Client2","Axes","PositionZ" );
                this.appConfig.SetValue( this.clientAxesRotationXModeArray[2],"Streaming","Client2","Axes","RotationX" );
                this.appConfig.SetValue( this.clientAxesRotationYModeArray[2],"Streaming","Client2","Axes","RotationY" );
                this.appConfig.SetValue( this.clientAxesRotationZModeArray[2],"Streaming","Client2","Axes","RotationZ" );
                this.appConfig.Save();
                // The refresh reports null only while the mapping is still the 0/1/2 identity
                // order and every other setting is default.
                this.btnNetwork2Tab_Refresh();
                this.txtCalibrationConsole_AppendText(String.Format( "Streaming client (3) Axes Position: {0}    {1}    {2}",this.cbNetwork2AxesTransformPositionX.SelectedItem,this.cbNetwork2AxesTransformPositionY.SelectedItem,this.cbNetwork2AxesTransformPositionZ.SelectedItem ),String.Format( "Streaming client (3) Axes Rotation: {0}    {1}    {2}",this.cbNetwork2AxesTransformRotationX.SelectedItem,this.cbNetwork2AxesTransformRotationY.SelectedItem,this.cbNetwork2AxesTransformRotationZ.SelectedItem ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 Scale -> Update button
        private void btnNetwork2ScaleUpdate_Click(Object sender, EventArgs e)
        {
            // Parses one position scale and one rotation scale and copies each to all three axes
            // of client index 2, so after this handler runs the X, Y and Z entries of each kind
            // are equal.
            try
            {
                Single tempTrackingPositionScale;
                // Unparsable text falls back to 1, the identity scale the tab refresh checks for.
                if (!StringUtilities.TryParseFloat( this.txtNetwork2ScalePosition.Text,out tempTrackingPositionScale ))
                    tempTrackingPositionScale = 1.000000f;
                Single tempTrackingRotationScale;
                if (!StringUtilities.TryParseFloat( this.txtNetwork2ScaleRotation.Text,out tempTrackingRotationScale ))
                    tempTrackingRotationScale = 1.000000f;
                // Negatives are clamped to 0 with no upper bound: "-2" gives 0 and "250" stays
                // 250.
                tempTrackingPositionScale = Math.Max( tempTrackingPositionScale, 0.000000f );
                tempTrackingRotationScale = Math.Max( tempTrackingRotationScale, 0.000000f );
                // Rounded to six decimals before being shown, stored and saved.
                tempTrackingPositionScale = SingleUtilities.Round( tempTrackingPositionScale, 6 );
                tempTrackingRotationScale = SingleUtilities.Round( tempTrackingRotationScale, 6 );
                this.txtNetwork2ScalePosition.Text = SingleUtilities.ToFloatString( tempTrackingPositionScale );
                this.txtNetwork2ScaleRotation.Text = SingleUtilities.ToFloatString( tempTrackingRotationScale );
                // The arrays have a slot per axis, but this UI writes one shared value into X, Y
                // and Z.
                this.clientScalePositionXArray[2] = tempTrackingPositionScale;
                this.clientScalePositionYArray[2] = tempTrackingPositionScale;
                this.clientScalePositionZArray[2] = tempTrackingPositionScale;
                this.clientScaleRotationXArray[2] = tempTrackingRotationScale;
                this.clientScaleRotationYArray[2] = tempTrackingRotationScale;
                this.clientScaleRotationZArray[2] = tempTrackingRotationScale;
                // Six separate scale keys are saved for the client even though only two distinct
                // values exist.
                this.appConfig.SetValue( this.clientScalePositionXArray[2],"Streaming","Client2","Scale","PositionX" );
                this.appConfig.SetValue( this.clientScalePositionYArray[2],"Streaming","Client2","Scale","PositionY" );
                this.appConfig.SetValue( this.clientScalePositionZArray[2],"Streaming","Client2","Scale","PositionZ" );
                this.appConfig.SetValue( this.clientScaleRotationXArray[2],"Streaming","Client2","Scale","RotationX" );
                this.appConfig.SetValue( this.clientScaleRotationYArray[2],"Streaming","Client2","Scale","RotationY" );
                this.appConfig.SetValue( this.clientScaleRotationZArray[2],"Streaming","Client2","Scale","RotationZ" );
                this.appConfig.Save();
                this.btnNetwork2Tab_Refresh();
                // Logged with four decimals, although six are kept in memory and in the config.
                this.txtCalibrationConsole_AppendText(String.Format( "Streaming client (3) Scale Position: {0:F4}",tempTrackingPositionScale ),String.Format( "Streaming client (3) Scale Rotation: {0:F4}",tempTrackingRotationScale ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 Image Transform -> Update button
        private void btnNetwork2ImageTransformUpdate_Click(Object sender, EventArgs e)
        {
            // Follows the same parse, clamp, round, store and save steps as the client 1 image
            // handler, but uses index 2 and the Client2 config section.
            try
            {
                Single tempImageExpandFactor;
                // Unparsable text gives 0, the default expand factor.
                if (!StringUtilities.TryParseFloat( this.txtNetwork2ImageTransformExpand.Text, out tempImageExpandFactor ))
                    tempImageExpandFactor = 0.000000f;
                this.clientLensDistortionModeArray[2] = this.cbNetwork2ImageTransformLens.SelectedIndex;
                // Clamped to the range 0 to 1, so "3" becomes 1.
                tempImageExpandFactor = Math.Max( Math.Min( tempImageExpandFactor, 1.000000f ), 0.000000f );
                tempImageExpandFactor = SingleUtilities.Round( tempImageExpandFactor, 6 );
                this.txtNetwork2ImageTransformExpand.Text = SingleUtilities.ToFloatString( tempImageExpandFactor );
                this.clientImageExpandFactorArray[2] = tempImageExpandFactor;
                this.appConfig.SetValue( this.clientImageExpandFactorArray[2],"Streaming","Client2","Image","ExpandFactor" );
                this.appConfig.SetValue( this.clientLensDistortionModeArray[2],"Streaming","Client2","Image","LensDistortion" );
                this.appConfig.Save();
                // The refresh sees the new factor and lens mode because both are stored before
                // this call.
                this.btnNetwork2Tab_Refresh();
                // Array index 2 is labelled streaming client (3) in the console.
                this.txtCalibrationConsole_AppendText(String.Format( "Streaming client (3) Image Expand: {0:F4}",tempImageExpandFactor ),String.Format( "Streaming client (3) Image Lens distortion: {0}",this.cbNetwork2ImageTransformLens.SelectedItem ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 Data -> Update  button
        private void btnNetwork2DataUpdate_Click(Object sender, EventArgs e)
        {
            // Same camera id and protocol handling as client 1, applied to index 2 and the Client2
            // Data section.
            try
            {
                Int32 tempCameraId;
                // "abc" gives 1, and "-5" gives 0 after the clamp below.
                if (!Int32.TryParse( this.txtNetwork2DataCameraId.Text, out tempCameraId ))
                    tempCameraId = 1;
                tempCameraId = Math.Max( tempCameraId, 0 );
                this.txtNetwork2DataCameraId.Text = tempCameraId.ToString();
                this.clientCameraIdArray[2] = tempCameraId;
                // An empty protocol selection stores -1.
                this.clientProtocolModeArray[2] = this.cbNetwork2DataProtocol.SelectedIndex;
                // Reloaded before saving, as in the client 1 Data handler.
                this.MainForm_StatusBarLoad();
                this.appConfig.SetValue( this.clientCameraIdArray[2],"Streaming","Client2","Data","CameraId" );
                this.appConfig.SetValue( this.clientProtocolModeArray[2],"Streaming","Client2","Data","Protocol" );
                this.appConfig.Save();
                this.txtCalibrationConsole_AppendText( this.green500Color, String.Format( "Streaming client (3) Data Camera id: {0}",tempCameraId ),String.Format( "Streaming client (3) Data Protocol: {0}",this.cbNetwork2DataProtocol.SelectedItem ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 UDP -> UDP Client IP Adress textBox or UDP Client Port textBox
        private void txtNetwork2UDP_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter in either the IP address box or the port box applies the client 2 UDP
            // endpoint.
            try
            {
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Runs the UDP update, which re-reads both text boxes and so applies address
                    // and port together.
                    this.btnNetwork2UDPUpdate_Click( null,EventArgs.Empty );
                    // Stops Enter from being processed again by the TextBox.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 Scale -> TrackingPosition or TrackingRotation textBox
        private void txtNetwork2Scale_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in either scale box applies both scales to all three axes of client index
                // 2.
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Called directly with a null sender; only the text boxes are read.
                    this.btnNetwork2ScaleUpdate_Click( null,EventArgs.Empty );
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 Image Transform -> Expand textBox
        private void txtNetwork2ImageTransformExpand_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the expand box applies the factor together with the current lens
                // selection.
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Runs the client 2 Image Transform update with a null sender.
                    this.btnNetwork2ImageTransformUpdate_Click( null,EventArgs.Empty );
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network2 Data -> Camera id textBox
        private void txtNetwork2DataCameraId_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the camera id box applies the id and the selected protocol.
                if ((sender is TextBox) && (e.KeyCode == Keys.Return))
                {
                    // Runs the client 2 Data update with a null sender.
                    this.btnNetwork2DataUpdate_Click( null,EventArgs.Empty );
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Refresh button with color that reflects Network 2 (settings are not default)
        private void btnNetwork2Tab_Refresh()
        {
            // Same three-state Tag logic as the client 1 refresh, reading array index 2 and
            // client2IPAddress.
            try
            {
                // An unset address wins over everything else and gives false.
                if (this.client2IPAddress.ToString() == "0.0.0.0")
                {
                    this.btnNetwork2Tab.Tag = false;
                }
                else if ((this.clientAxesPositionXModeArray[2] == 0) && (this.clientAxesPositionYModeArray[2] == 1) && (this.clientAxesPositionZModeArray[2] == 2) && (this.clientAxesRotationXModeArray[2] == 0) && (this.clientAxesRotationYModeArray[2] == 1) && (this.clientAxesRotationZModeArray[2] == 2) && (this.clientScalePositionXArray[2] == 1.000000f) && (this.clientScalePositionYArray[2] == 1.000000f) && (this.clientScalePositionZArray[2] == 1.000000f) && (this.clientScaleRotationXArray[2] == 1.000000f) && (this.clientScaleRotationYArray[2] == 1.000000f) && (this.clientScaleRotationZArray[2] == 1.000000f) && (this.clientImageExpandFactorArray[2] == 0.000000f) && (this.clientLensDistortionModeArray[2] == 0))
                {
                    // null means every transform and image setting for index 2 is at its default.
                    this.btnNetwork2Tab.Tag = null;
                }
                else
                {
                    // true means the address is set and at least one setting differs from its
                    // default.
                    this.btnNetwork2Tab.Tag = true;
                }
                // Queues a repaint so the button is redrawn after its Tag changes.
                this.btnNetwork2Tab.Invalidate();
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        #endregion
        #region Network 3 (record)
        
        /*
          Dashboard tab -> Record part -> Record Update button
         */
        private void btnDataRecordUpdate_Click(Object sender, EventArgs e)
        {
            // Toggles recording. The handler greys the related buttons, flips isDataRecordActive
            // at once, and defers saving and the UI restore by four seconds; while the Record
            // button is grey, further clicks do nothing.
            try
            {
                // The grey back colour works as the busy flag; the delayed block sets it back to
                // red or blue, which lets clicks through again.
                if (this.btnDataRecordUpdate.BackColor != this.grey600Color)
                {
                    this.UseWaitCursor = true;
                    this.btnDevicesManagementRefresh.BackColor = this.grey600Color;
                    this.btnApplicationRestart.BackColor = this.grey600Color;
                    this.btnDataTransferUpdate.BackColor = this.grey600Color;
                    this.btnDataRecordUpdate.BackColor = this.grey600Color;
                    this.btnLensDistortionCalibrationAdd.BackColor = this.grey600Color;
                    this.btnLensAlignmentCalibrationAdd.BackColor = this.grey600Color;
                    // The flag flips straight away, before the delay, so the deferred block reads
                    // the new state when it runs.
                    this.isDataRecordActive = !this.isDataRecordActive;
                    if (this.isDataRecordActive)
                    {
                        // The UTC start time becomes the file's CreateDateTime, and its Ticks are
                        // part of the file name.
                        this.dataRecordCreateDateTime = DateTime.UtcNow;
                        this.txtCalibrationConsole_AppendText( this.green500Color, String.Format( "Recording start!" ));
                    }
                    else
                    {
                        this.txtCalibrationConsole_AppendText( this.green500Color, String.Format( "Recording stop!" ));
                    }
                    // Moves focus off the Record button.
                    this.btnTrackingTab.Focus();
                    // ContinueWith runs on a thread-pool thread after about four seconds, so all
                    // control access below goes through Invoke.
                    Task.Delay( 4000 ).ContinueWith((t) =>
                    {
                        try
                        {
                            // Invoke blocks the continuation until the UI-thread work finishes,
                            // and an exception thrown inside it comes back through Invoke to the
                            // outer catch.
                            this.Invoke((MethodInvoker)(() =>
                            {
                                // Only a stop writes a file; after a start, the block only
                                // restores the buttons.
                                if (!this.isDataRecordActive)
                                {
                                    try
                                    {
                                        // No file is written when no frames were buffered.
                                        if (this.dataStreamByteArrayList.Count > 0)
                                        {
                                            this.txtCalibrationConsole_AppendText( this.green500Color, String.Format( "Recording file saving..." ));
                                            JSONMessage targetObject = new JSONMessage();
                                            // FileInfo/FileVersion is fixed at "1.0" and
                                            // Description is left empty.
                                            targetObject.SetValue<String>( "1.0",new String[]{"FileInfo","FileVersion"});
                                            targetObject.SetValue<DateTime>( this.dataRecordCreateDateTime,new String[]{"FileInfo","CreateDateTime"});
                                            targetObject.SetValue<String>( "",new String[]{"FileInfo","Description"});
                                            // Each buffered byte array is decoded as UTF-8 JSON;
                                            // if one frame fails to parse, the whole save stops
                                            // and goes to the catch below.
                                            List<JSONMessage> tempList = this.dataStreamByteArrayList.Select( (u) => JSONMessage.Deserialize( u, System.Text.Encoding.UTF8 )).ToList();
                                            // The parsed frames are stored in buffer order as the
                                            // Data array.
                                            targetObject.SetValue<JSONMessage[]>( tempList.ToArray(),new String[]{"Data"});
                                            // A frame without Garnoria/FrameTimecode falls back to
                                            // "00:00:00:00" rather than failing.
                                            String tempTimecodeBegin = tempList[ 0 ].GetValue<String>( "00:00:00:00",new String[]{"Garnoria","FrameTimecode"});
                                            // The end timecode is read from the last frame, with
                                            // the same fallback.
                                            String tempTimecodeEnd = tempList[ tempList.Count - 1 ].GetValue<String>( "00:00:00:00",new String[]{"Garnoria","FrameTimecode"});
                                            // Colons become underscores: frames from 01:00:00:00
                                            // to 01:00:10:12, started at ticks T, give
                                            // "01_00_00_00 - 01_00_10_12 - T.vcr".
                                            String tempFileName = String.Format( "{0} - {1} - {2}.vcr",tempTimecodeBegin.Replace(':','_'),tempTimecodeEnd.Replace(':','_'),this.dataRecordCreateDateTime.Ticks );
                                            // The recordings folder is created on the first save
                                            // if it does not exist.
                                            if (!Directory.Exists( this.projectRecordingsPath ))
                                                Directory.CreateDirectory( this.projectRecordingsPath );
                                            // The path is joined with a backslash and the whole
                                            // JSON document is written in one call, replacing any
                                            // file with the same name.
                                            File.WriteAllText( String.Format( "{0}\\{1}",this.projectRecordingsPath,tempFileName ),targetObject.ToString());
                                            // The console shows the file as
                                            // projectName\Recordings\name together with the number
                                            // of buffered frames.
                                            this.txtCalibrationConsole_AppendText( this.green500Color, String.Format( "Recording file saved!" ), String.Format( "[{0}\\Recordings\\{1}]",this.projectName,tempFileName ), String.Format( "Total number of frames: {0}",this.dataStreamByteArrayList.Count ));
                                        }
                                    }
                                    catch(Exception exception)
                                    {
                                        // A failed save is logged here, so the UI restore below
                                        // still runs.
                                        this.txtCalibrationConsole_AppendExceptionMessage( exception );
                                    }
                                    finally
                                    {
                                        // The buffer is emptied in finally, so the frames are
                                        // dropped whether the save succeeded or threw.
                                        this.dataStreamByteArrayList.Clear();
                                    }
                                }
                                // Everything from here runs after both a start and a stop.
                                this.UseWaitCursor = false;
                                this.Cursor = Cursors.Default;
                                // The label comes from appDictionary using the padded keys "
                                // Stop" and "     Start", so those entries must exist with their
                                // leading spaces.
                                this.btnDataRecordUpdate.Text = (this.isDataRecordActive ? this.appDictionary["     Stop"] : this.appDictionary["     Start"]);
                                // The status icon is red while recording, otherwise green while
                                // streaming, otherwise blue.
                                this.lblStatusBar.Image = (this.isDataRecordActive ? this.red8x8Bitmap : (this.isDataStreamActive ? this.green8x8Bitmap : this.blue8x8Bitmap));
                                // The data transfer button's colours follow isDataStreamActive:
                                // red shades while streaming, blue shades otherwise.
                                this.btnDataTransferUpdate.BackColor = (this.isDataStreamActive ? this.red700Color : this.blue700Color);
                                this.btnDataTransferUpdate.FlatAppearance.BorderColor = (this.isDataStreamActive ? this.red700Color : this.blue700Color);
                                this.btnDataTransferUpdate.FlatAppearance.MouseDownBackColor = (this.isDataStreamActive ? this.red500Color : this.blue500Color);
                                this.btnDataTransferUpdate.FlatAppearance.MouseOverBackColor = (this.isDataStreamActive ? this.red600Color : this.blue600Color);
                                // The Record button turns red while recording and blue when idle;
                                // leaving grey here reopens the guard at the top of the handler.
                                this.btnDataRecordUpdate.BackColor = (this.isDataRecordActive ? this.red700Color : this.blue700Color);
                                this.btnDataRecordUpdate.FlatAppearance.BorderColor = (this.isDataRecordActive ? this.red700Color : this.blue700Color);
                                this.btnDataRecordUpdate.FlatAppearance.MouseDownBackColor = (this.isDataRecordActive ? this.red500Color : this.blue500Color);
                                this.btnDataRecordUpdate.FlatAppearance.MouseOverBackColor = (this.isDataRecordActive ? this.red600Color : this.blue600Color);
                                // The other buttons greyed at the start go back to blue in every
                                // case.
                                this.btnDevicesManagementRefresh.BackColor = this.blue700Color;
                                this.btnApplicationRestart.BackColor = this.blue700Color;
                                this.btnLensDistortionCalibrationAdd.BackColor = this.blue700Color;
                                this.btnLensAlignmentCalibrationAdd.BackColor = this.blue700Color;
                                this.btnTrackingTab.Focus();
                            } ));
                        }
                        catch(Exception exception)
                        {
                            // Exceptions that escape Invoke are caught here, on the thread-pool
                            // thread.
                            this.txtCalibrationConsole_AppendExceptionMessage( exception );
                        }
                    } );
                }
            }
            catch(Exception e1)
            {
                // Catches errors raised before the delay is scheduled, such as while greying
                // buttons or writing to the console.
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        #endregion
        #region Network 3 (transform algorithms)

        /*
          Networks tab -> Network3 Data Transform -> Preset comboBox
          Btn + PositionX PositionY PositionZ RotationX RotationY RotationZ, comboBox + PositionScale Rotation textBox
         */
        private void btnNetwork3DataTransform_Click(Object sender, EventArgs e)
        {
            // Same preset application as for client 2, but it targets the Network3 controls and
            // then saves through the client 3 axes and scale handlers.
            if (this.cbNetwork3DataTransformPreset.SelectedIndex >= 0 && this.cbNetwork3DataTransformPreset.SelectedIndex < this.dataTransformTitlePresetList.Count)
            {
                // The per-axis preset lists are read with the preset combo's index, so they must
                // line up with the title list.
                this.cbNetwork3AxesTransformPositionX.SelectedIndex = this.dataTransformAxesPositionXPresetList[this.cbNetwork3DataTransformPreset.SelectedIndex];
                this.cbNetwork3AxesTransformPositionY.SelectedIndex = this.dataTransformAxesPositionYPresetList[this.cbNetwork3DataTransformPreset.SelectedIndex];
                this.cbNetwork3AxesTransformPositionZ.SelectedIndex = this.dataTransformAxesPositionZPresetList[this.cbNetwork3DataTransformPreset.SelectedIndex];
                this.cbNetwork3AxesTransformRotationX.SelectedIndex = this.dataTransformAxesRotationXPresetList[this.cbNetwork3DataTransformPreset.SelectedIndex];
                this.cbNetwork3AxesTransformRotationY.SelectedIndex = this.dataTransformAxesRotationYPresetList[this.cbNetwork3DataTransformPreset.SelectedIndex];
                this.cbNetwork3AxesTransformRotationZ.SelectedIndex = this.dataTransformAxesRotationZPresetList[this.cbNetwork3DataTransformPreset.SelectedIndex];
                // Scale presets are written as text and re-parsed by the scale update below.
                this.txtNetwork3ScalePosition.Text = this.dataTransformPositionScalePresetList[this.cbNetwork3DataTransformPreset.SelectedIndex].ToString();
                this.txtNetwork3ScaleRotation.Text = this.dataTransformRotationScalePresetList[this.cbNetwork3DataTransformPreset.SelectedIndex].ToString();
            }
            // Resets the preset combo to its first entry after every click.
            if (this.cbNetwork3DataTransformPreset.Items.Count > 0) this.cbNetwork3DataTransformPreset.SelectedIndex = 0;
            // Runs axes then scale, so the chosen or current values are saved under Client3 either
            // way.
            this.btnNetwork3AxesTransformUpdate_Click( null,EventArgs.Empty );
            this.btnNetwork3ScaleUpdate_Click( null,EventArgs.Empty );
        }

        //  Networks tab -> Network3 Axes Transform -> Update button
        private void btnNetwork3AxesTransformUpdate_Click(Object sender, EventArgs e)
        {
            // Stores the six axis mappings at index 3 and saves them under Streaming/Client3/Axes;
            // the console calls this client the recording client.
            try
            {
                // An unselected combo stores -1, with no range check.
                this.clientAxesPositionXModeArray[3] = this.cbNetwork3AxesTransformPositionX.SelectedIndex;
                this.clientAxesPositionYModeArray[3] = this.cbNetwork3AxesTransformPositionY.SelectedIndex;
                this.clientAxesPositionZModeArray[3] = this.cbNetwork3AxesTransformPositionZ.SelectedIndex;
                this.clientAxesRotationXModeArray[3] = this.cbNetwork3AxesTransformRotationX.SelectedIndex;
                this.clientAxesRotationYModeArray[3] = this.cbNetwork3AxesTransformRotationY.SelectedIndex;
                this.clientAxesRotationZModeArray[3] = this.cbNetwork3AxesTransformRotationZ.SelectedIndex;
                this.appConfig.SetValue( this.clientAxesPositionXModeArray[3],"Streaming","Client3","Axes","PositionX" );
                this.appConfig.SetValue( this.clientAxesPositionYModeArray[3],"Streaming","Client3","Axes","PositionY" );
                this.appConfig.SetValue( this.clientAxesPositionZModeArray[3],"Streaming","Client3","Axes","PositionZ" );
                this.appConfig.SetValue( this.clientAxesRotationXModeArray[3],"Streaming","Client3","Axes","RotationX" );
                this.appConfig.SetValue( this.clientAxesRotationYModeArray[3],"Streaming","Client3","Axes","RotationY" );
                this.appConfig.SetValue( this.clientAxesRotationZModeArray[3],"Streaming","Client3","Axes","RotationZ" );
                this.appConfig.Save();
                // Refreshes the client 3 tab button once the new mapping is stored.
                this.btnNetwork3Tab_Refresh();
                this.txtCalibrationConsole_AppendText(String.Format( "Recording client Axes Position: {0}    {1}    {2}",this.cbNetwork3AxesTransformPositionX.SelectedItem,this.cbNetwork3AxesTransformPositionY.SelectedItem,this.cbNetwork3AxesTransformPositionZ.SelectedItem ),String.Format( "Recording client Axes Rotation: {0}    {1}    {2}",this.cbNetwork3AxesTransformRotationX.SelectedItem,this.cbNetwork3AxesTransformRotationY.SelectedItem,this.cbNetwork3AxesTransformRotationZ.SelectedItem ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        //  Networks tab -> Network3 Scale -> Update button
        private void btnNetwork3ScaleUpdate_Click(Object sender, EventArgs e)
        {
            // Uses the same rules as the client 2 scale handler: unparsable text gives 1,
            // negatives give 0, values are rounded to six decimals, and each value is copied to
            // all three axes at index 3.
            try
            {
                Single tempTrackingPositionScale;
                // Unparsable position text falls back to the identity scale 1.
                if (!StringUtilities.TryParseFloat( this.txtNetwork3ScalePosition.Text,out tempTrackingPositionScale ))
                    tempTrackingPositionScale = 1.000000f;
                Single tempTrackingRotationScale;
                if (!StringUtilities.TryParseFloat( this.txtNetwork3ScaleRotation.Text,out tempTrackingRotationScale ))
                    tempTrackingRotationScale = 1.000000f;
                // Clamped at 0 from below only, so "-0.5" gives 0 and large values pass through.
                tempTrackingPositionScale = Math.Max( tempTrackingPositionScale, 0.000000f );
                tempTrackingRotationScale = Math.Max( tempTrackingRotationScale, 0.000000f );
                tempTrackingPositionScale = SingleUtilities.Round( tempTrackingPositionScale, 6 );
                tempTrackingRotationScale = SingleUtilities.Round( tempTrackingRotationScale, 6 );
                this.txtNetwork3ScalePosition.Text = SingleUtilities.ToFloatString( tempTrackingPositionScale );
                this.txtNetwork3ScaleRotation.Text = SingleUtilities.ToFloatString( tempTrackingRotationScale );
                // X, Y and Z share one value, and each is saved as its own key below.
                this.clientScalePositionXArray[3] = tempTrackingPositionScale;
                this.clientScalePositionYArray[3] = tempTrackingPositionScale;
                this.clientScalePositionZArray[3] = tempTrackingPositionScale;
                this.clientScaleRotationXArray[3] = tempTrackingRotationScale;
                this.clientScaleRotationYArray[3] = tempTrackingRotationScale;
                this.clientScaleRotationZArray[3] = tempTrackingRotationScale;
                this.appConfig.SetValue( this.clientScalePositionXArray[3],"Streaming","Client3","Scale","PositionX" );
                this.appConfig.SetValue( this.clientScalePositionYArray[3],"Streaming","Client3","Scale","PositionY" );
                this.appConfig.SetValue( this.clientScalePositionZArray[3],"Streaming","Client3","Scale","PositionZ" );
                this.appConfig.SetValue( this.clientScaleRotationXArray[3],"Streaming","Client3","Scale","RotationX" );
                this.appConfig.SetValue( this.clientScaleRotationYArray[3],"Streaming","Client3","Scale","RotationY" );
                this.appConfig.SetValue( this.clientScaleRotationZArray[3],"Streaming","Client3","Scale","RotationZ" );
                this.appConfig.Save();
                this.btnNetwork3Tab_Refresh();
                // Logged with four decimals under the recording client label.
                this.txtCalibrationConsole_AppendText(String.Format( "Recording client Scale Position: {0:F4}",tempTrackingPositionScale ),String.Format( "Recording client Scale Rotation: {0:F4}",tempTrackingRotationScale ));
            }
            catch(Exception e1)
            {
                this.txtCalibrationConsole_AppendExceptionMessage( e1 );
            }
        }

        #endregion
    }
}
