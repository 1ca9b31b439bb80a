/*
 * Builds the main window for one project and brings it to the point where its background threads
 * can run. The constructor derives the application and project folder paths, loads the project
 * settings, license, dictionary and layout, then fills the filter chains from saved values. It
 * then creates the enabled device environments into shared provider lists whose index 0 is an
 * empty device, fills the device combo boxes from those lists, and restores the group box layout
 * of every panel. The data and view threads start last, after everything they read has been built.
 * Any exception is written to the calibration console instead of leaving the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Emulator;
using Garnoria.Net;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Opens the main window for the project folder projectName under My Documents\Garnoria\
        /// ProjectData, which ProjectForm has created with its sub-folders and settings file.
        /// </summary>
        public MainForm(string projectName)
        {
            // Nothing is rethrown from this block. If one step fails, the exception goes to the
            // calibration console and the window still opens, but every step after the failing
            // line is skipped, the threads included.
            try
            {
                // Timer, culture and priority are already set for the process by the license and
                // project windows.
                SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED | ES_AWAYMODE_REQUIRED);

                // The folder paths are derived once here and kept in fields. Later code reads
                // these fields instead of building paths again.
                this.projectName = projectName;
                applicationPath = Path.GetDirectoryName(Application.ExecutablePath);
                // The application folders sit beside the executable. The project folders sit under
                // My Documents.
                applicationDataTransformPath = string.Format("{0}\\DataTransform", applicationPath);
                applicationLaserRangefinderPath = string.Format("{0}\\LaserRangefinder", applicationPath);
                // SpecialFolder.Personal is the user's Documents folder, which the class summary
                // calls My Documents.
                myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                myDocumentsGarnoriaPath = string.Format("{0}\\Garnoria", myDocumentsPath);
                myDocumentsGarnoriaProjectDataPath = string.Format("{0}\\Garnoria\\ProjectData", myDocumentsPath);
                // projectName is inserted as it stands, so it must be a single folder name. For
                // example, "Studio" gives "<Documents>\Garnoria\ProjectData\Studio", and each
                // sub-folder below hangs off that path.
                projectPath = string.Format("{0}\\{1}", myDocumentsGarnoriaProjectDataPath, projectName);
                projectCalibrationDataPath = string.Format("{0}\\CalibrationData", projectPath);
                projectCalibrationDataAutoSavePath = string.Format("{0}\\CalibrationData\\AutoSave", projectPath);
                projectDataTransformPath = string.Format("{0}\\DataTransform", projectPath);
                projectLaserRangefinderPath = string.Format("{0}\\LaserRangefinder", projectPath);
                projectRecordingsPath = string.Format("{0}\\Recordings", projectPath);

                // The settings file is kept per project inside the project folder. It must be
                // opened before the filter chains and MainForm_ConfigurationLoad read values from
                // it.
                appConfig = new ApplicationConfiguration(string.Format("{0}\\Garnoria Prizm.app.config", projectPath));
                // The dictionary and the license are shared single instances, not copies owned by
                // this window.
                appDictionary = ApplicationDictionary.Instance;
                appLicense = ApplicationLicense.Instance;
                // The product type is read once. Here it only decides the demo suffix in the
                // title.
                appProductType = appLicense.ProductType;
                // The layout must exist before the panel loop below reads each group box's saved
                // Visible value.
                appLayout = new ApplicationLayout();

                // The bitmaps are taken from the embedded resources. colorbars1920x1080Bitmap must
                // be set before MainForm_DevicesLoad, which hands it to the emulator.
                red8x8Bitmap = Properties.Resources.red8x8;
                green8x8Bitmap = Properties.Resources.green8x8;
                blue8x8Bitmap = Properties.Resources.blue8x8;
                black1920x1080Bitmap = Properties.Resources.black1920x1080;
                colorbars1920x1080Bitmap = Properties.Resources.colorbars1920x1080;

                // The controls exist only after InitializeComponent, and ConfigurationComponent sets
                // the colours, pens and fonts the paint handlers need. Tooltips are read from the
                // designer's string Tags before any tab refresh puts a bool there.
                InitializeComponent();
                ConfigurationComponent();
                // The demo suffix is looked up through appDictionary, so it appears in the current
                // language. Every product type other than D gets an empty suffix and only the
                // version shows.
                Text = string.Format("Garnoria Prizm {0}{1}", Application.ProductVersion, appProductType == ApplicationProductType.D ? appDictionary[" (demo mode)"] : string.Empty);
                // The consoles and the threads marshal onto the UI thread with Invoke, which needs the
                // window handle.
                CreateHandle();
                MainForm_ButtonToolTipLoad();

                // Filter order is fixed: the update handlers cast each slot to its filter type.
                zoomEncoderNumericFilterSet.DataFilterList.AddRange(EncoderNumericFilterList("ZoomEncoder"));
                focusEncoderNumericFilterSet.DataFilterList.AddRange(EncoderNumericFilterList("FocusEncoder"));
                // The camera tracking position chain runs Median, Kalman, Average, Lerp, Delay.
                // The rotation chain below reads the very same CameraTracking keys, so one saved
                // setting drives both position and rotation.
                cameraTrackingPositionFilterSet.DataFilterList.Add(new MedianPositionFilter(appConfig.GetValue(0, "Devices", "CameraTracking", "MedianFilter", "Amount")));
                cameraTrackingPositionFilterSet.DataFilterList.Add(new KalmanPositionFilter(appConfig.GetValue(0f, "Devices", "CameraTracking", "KalmanFilter", "Q"), appConfig.GetValue(0f, "Devices", "CameraTracking", "KalmanFilter", "R")));
                cameraTrackingPositionFilterSet.DataFilterList.Add(new AveragePositionFilter(appConfig.GetValue(0, "Devices", "CameraTracking", "AverageFilter", "Amount")));
                cameraTrackingPositionFilterSet.DataFilterList.Add(new LerpPositionFilter(appConfig.GetValue(0f, "Devices", "CameraTracking", "LerpFilter", "Amount")));
                cameraTrackingPositionFilterSet.DataFilterList.Add(new DelayPositionFilter(appConfig.GetValue(0f, "Devices", "CameraTracking", "DelayFilter", "Delay")));
                // The rotation chain uses Slerp in the slot where the position chain has Lerp, and
                // reads the same "LerpFilter" Amount key. The slot order matches the position
                // chain.
                cameraTrackingRotationFilterSet.DataFilterList.Add(new MedianRotationFilter(appConfig.GetValue(0, "Devices", "CameraTracking", "MedianFilter", "Amount")));
                cameraTrackingRotationFilterSet.DataFilterList.Add(new KalmanRotationFilter(appConfig.GetValue(0f, "Devices", "CameraTracking", "KalmanFilter", "Q"), appConfig.GetValue(0f, "Devices", "CameraTracking", "KalmanFilter", "R")));
                cameraTrackingRotationFilterSet.DataFilterList.Add(new AverageRotationFilter(appConfig.GetValue(0, "Devices", "CameraTracking", "AverageFilter", "Amount")));
                cameraTrackingRotationFilterSet.DataFilterList.Add(new SlerpRotationFilter(appConfig.GetValue(0f, "Devices", "CameraTracking", "LerpFilter", "Amount")));
                cameraTrackingRotationFilterSet.DataFilterList.Add(new DelayRotationFilter(appConfig.GetValue(0f, "Devices", "CameraTracking", "DelayFilter", "Delay")));
                // The video delay is read with an int default of 0, while the tracking delays use
                // float defaults.
                videoInputFrameCaptureFilterSet.DataFilterList.Add(new DelayDataFilter<Bitmap>(appConfig.GetValue(0, "Devices", "VideoInput", "DelayFilter", "Delay")));
                // The streaming sets hold only two slots, Average then Lerp or Slerp, and read the
                // Streaming section rather than Devices.
                cameraSettingsPositionFilterSet.DataFilterList.Add(new AveragePositionFilter(appConfig.GetValue(0, "Streaming", "CameraSettings", "AverageFilter", "Amount")));
                cameraSettingsPositionFilterSet.DataFilterList.Add(new LerpPositionFilter(appConfig.GetValue(0f, "Streaming", "CameraSettings", "LerpFilter", "Amount")));
                cameraSettingsRotationFilterSet.DataFilterList.Add(new AverageRotationFilter(appConfig.GetValue(0, "Streaming", "CameraSettings", "AverageFilter", "Amount")));
                cameraSettingsRotationFilterSet.DataFilterList.Add(new SlerpRotationFilter(appConfig.GetValue(0f, "Streaming", "CameraSettings", "LerpFilter", "Amount")));
                zoomSettingsNumericFilterSet.DataFilterList.Add(new AverageNumericFilter(appConfig.GetValue(0, "Streaming", "ZoomSettings", "AverageFilter", "Amount")));
                zoomSettingsNumericFilterSet.DataFilterList.Add(new LerpNumericFilter(appConfig.GetValue(0f, "Streaming", "ZoomSettings", "LerpFilter", "Amount")));
                // The distortion filters read the same ZoomSettings keys as the zoom numeric
                // filters, so both follow one pair of saved values.
                zoomSettingsDistortionFilterSet.DataFilterList.Add(new AverageDistortionFilter(appConfig.GetValue(0, "Streaming", "ZoomSettings", "AverageFilter", "Amount")));
                zoomSettingsDistortionFilterSet.DataFilterList.Add(new LerpDistortionFilter(appConfig.GetValue(0f, "Streaming", "ZoomSettings", "LerpFilter", "Amount")));
                focusSettingsNumericFilterSet.DataFilterList.Add(new AverageNumericFilter(appConfig.GetValue(0, "Streaming", "FocusSettings", "AverageFilter", "Amount")));
                focusSettingsNumericFilterSet.DataFilterList.Add(new LerpNumericFilter(appConfig.GetValue(0f, "Streaming", "FocusSettings", "LerpFilter", "Amount")));

                // An empty calibration, as Reset makes, until the settings open the saved file.
                cameraCalibration = new CameraCalibration();
                // This runs after the filter sets are filled and the empty calibration exists, and
                // before the devices and UDP servers are created.
                MainForm_ConfigurationLoad();

                // No setting limits how many target points the alignment searches take.
                lensAlignmentSearchPositionMinCount = cameraAlignmentSearchPositionMinCount = environmentAlignmentSearchPositionMinCount = 0;
                // With a minimum of 0 and a maximum of int.MaxValue, the count of points taken is
                // bounded only by how many points are available.
                lensAlignmentSearchPositionMaxCount = cameraAlignmentSearchPositionMaxCount = environmentAlignmentSearchPositionMaxCount = int.MaxValue;

                // The calibration handlers index the layout slots directly.
                btnTrackingToolLayoutDataClear_Click(null, EventArgs.Empty);
                btnTrackingOffsetLayoutDataClear_Click(null, EventArgs.Empty);
                btnInitialPositionLayoutDataClear_Click(null, EventArgs.Empty);
                // Ten slots are pre-filled, and slot i of the three lists describes the same
                // camera position. Identity is used for rotation because a default Quaternion is
                // all zeros and does not describe a rotation.
                for (int i = 0; i < 10; i++)
                {
                    cameraPositionTargetPointList.Add(Vector3.Zero);
                    cameraPositionTrackerPositionList.Add(Vector3.Zero);
                    cameraPositionTrackerRotationList.Add(Quaternion.Identity);
                }

                // The devices are created after the configuration load and before the combo box
                // refresh, which lists what they add to the provider lists.
                MainForm_DevicesLoad();

                // One UDP server is created for each of the three client endpoints. It is built
                // from address and port fields that are already set by this point.
                client0UDPserver = new UDPServer(new IPEndPoint(client0IPAddress, client0Port));
                client1UDPserver = new UDPServer(new IPEndPoint(client1IPAddress, client1Port));
                client2UDPserver = new UDPServer(new IPEndPoint(client2IPAddress, client2Port));

                // Each refresh fills its combo box from the provider lists built by
                // MainForm_DevicesLoad. Index 0 of each list is the empty device, which shows as
                // "None".
                cbZoomEncoderDevice_Refresh();
                cbFocusEncoderDevice_Refresh();
                cbCameraTrackingDevice_Refresh();
                cbCameraTrackingToolOffsetPreset_Refresh();
                cbNetworkDataTransformPreset_Refresh();

                // Every panel goes through the same three steps: load the group box locations,
                // restore each box's visibility, then lay the panel out again.
                foreach (ExtendedPanel panel in new ExtendedPanel[] { pnlZoomEncoder, pnlFocusEncoder, pnlCameraTracking, pnlVideoInput, pnlReferenceInput, pnlConfiguration, pnlTargetPoints, pnlSpacePoints, pnlLensDistortion, pnlLensAlignment, pnlLensAdjustment, pnlCameraPosition, pnlCameraReposition, pnlCameraAlignment, pnlCameraAdjustment, pnlFocusPosition, pnlFocusAdjustment, pnlEnvironmentPosition, pnlEnvironmentAdjustment, pnlEnvironmentAlignment, pnlEnvironmentReadjustment, pnlFileInfo, pnlTrackingTool, pnlTrackingOffset, pnlCalibrationCharts, pnlNetwork0, pnlNetwork1, pnlNetwork2, pnlNetwork3, pnlCameraSettings, pnlZoomSettings, pnlFocusSettings })
                {
                    // Locations are loaded before visibility is changed.
                    // MainForm_GroupBoxLocationReload then runs once the visibility is set.
                    MainForm_GroupBoxLocationLoad(panel);

                    // Group boxes folded in an earlier run are folded again.
                    List<ExtendedGroupBox> groupBoxList = new List<ExtendedGroupBox>();
                    // MainForm_GetControls collects the panel's ExtendedGroupBox controls into the
                    // list passed in.
                    MainForm_GetControls(groupBoxList, panel);
                    // Unnamed group boxes are skipped because their name could not key a layout
                    // entry. With a default of true, a box that has no saved entry stays unfolded.
                    foreach (ExtendedGroupBox groupBox in groupBoxList.Where(t => t.Name != string.Empty))
                    {
                        groupBox.IsVisible = appLayout.GetValue(true, groupBox.Name, "Visible");
                    }
                    // The panel is laid out again after the visibility changes above.
                    MainForm_GroupBoxLocationReload(panel);
                }

                // The status bar and the dictionary are loaded after the panel layout and before
                // the threads start.
                MainForm_StatusBarLoad();
                MainForm_DictionaryLoad();

                // Background threads, so they end with the program.
                dataThread = new Thread(DataThreadDelegate) { IsBackground = true };
                viewThread = new Thread(ViewThreadDelegate) { IsBackground = true };
                // The threads start last, so every list, filter, device and server they read
                // already exists.
                dataThread.Start();
                viewThread.Start();
            }
            catch (Exception exception)
            {
                // The exception is shown in the calibration console, and the constructor then
                // returns normally.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// The zoom or focus encoder filters in the order the update handlers index them: Linear,
        /// Clamp, Median, Kalman, Average, Lerp, Delay, with the project's saved values.
        /// </summary>
        private IDataFilter<float>[] EncoderNumericFilterList(string encoder)
        {
            // Each filter reads from the key path "Devices", encoder, filter name, value name. For
            // example, encoder "ZoomEncoder" reads the clamp bounds from
            // Devices/ZoomEncoder/ClampFilter/Minimum and Maximum. With no saved values, Linear
            // gets an empty array, Clamp gets 0 to 1, and the rest get 0.
            return new IDataFilter<float>[]
            {
                new LinearNumericFilter(appConfig.GetValue(new float[0], "Devices", encoder, "LinearFilter", "Data")),
                new ClampNumericFilter(appConfig.GetValue(0f, "Devices", encoder, "ClampFilter", "Minimum"), appConfig.GetValue(1f, "Devices", encoder, "ClampFilter", "Maximum")),
                new MedianNumericFilter(appConfig.GetValue(0, "Devices", encoder, "MedianFilter", "Amount")),
                new KalmanNumericFilter(appConfig.GetValue(0f, "Devices", encoder, "KalmanFilter", "Q"), appConfig.GetValue(0f, "Devices", encoder, "KalmanFilter", "R")),
                new AverageNumericFilter(appConfig.GetValue(0, "Devices", encoder, "AverageFilter", "Amount")),
                new LerpNumericFilter(appConfig.GetValue(0f, "Devices", encoder, "LerpFilter", "Amount")),
                new DelayNumericFilter(appConfig.GetValue(0f, "Devices", encoder, "DelayFilter", "Delay"))
            };
        }

        /// <summary>
        /// Creates the device environments the saved device settings enable, subscribes their
        /// events, and lists their trackers after the empty device at index 0. Position and
        /// rotation trackers are added in pairs, so both tracking lists keep the same index for
        /// one device. The devices are started by the data thread (btnDevicesManagementRefresh).
        /// </summary>
        private void MainForm_DevicesLoad()
        {
            // The network clients receive on their port from any sender: no setting names an address.
            FreeDClientIPAddress0 = FreeDClientIPAddress1 = MoSysClientIPAddress = StypeClientIPAddress = OSCClientIPAddress = JSONClientIPAddress = XMLClientIPAddress = IPAddress.Any;

            // One EmptyDataProvider instance is placed at index 0 of all three lists. Each list
            // sees that same object through a different interface.
            EmptyDataProvider emptyDataProvider = new EmptyDataProvider();
            encoderNumericProviderList.Add(emptyDataProvider);
            trackingPositionProviderList.Add(emptyDataProvider);
            trackingRotationProviderList.Add(emptyDataProvider);

            // Each environment is created only when its flag is set. The order of these blocks
            // fixes each device's index in the provider lists.
            if (isGearEncoderEnvironmentEnabled)
            {
                gearEncoderEnvironment = new Garnoria.Devices.GearEncoder.GearEncoderEnvironment();
                gearEncoderEnvironment.StateChanged += GearEncoderEnvironment_StateChanged;
                // OfType keeps only the providers that give numeric data. Entries of any other
                // type are dropped.
                encoderNumericProviderList.AddRange(gearEncoderEnvironment.DataProviderList.OfType<IDataProvider<NumericObject>>());
            }
            if (isServoEncoderEnvironmentEnabled)
            {
                servoEncoderEnvironment = new Garnoria.Devices.ServoEncoder.ServoEncoderEnvironment();
                servoEncoderEnvironment.StateChanged += ServoEncoderEnvironment_StateChanged;
                encoderNumericProviderList.AddRange(servoEncoderEnvironment.DataProviderList.OfType<IDataProvider<NumericObject>>());
            }
            if (isAntilatencyEnvironmentEnabled)
            {
                antilatencyEnvironment = new Garnoria.Devices.Antilatency.AntilatencyEnvironment();
                antilatencyEnvironment.StateChanged += AntilatencyEnvironment_StateChanged;
                // The same tracker list is passed for both position and rotation. OfType then
                // takes from it the position providers and the rotation providers, so a tracker
                // that provides both appears in both lists.
                AddTrackingProviders(antilatencyEnvironment.DataProviderList, antilatencyEnvironment.DataProviderList);
            }
            if (isOptiTrackEnvironmentEnabled)
            {
                // The OptiTrack environment takes its local and server addresses as strings, so
                // the IPAddress fields are converted here.
                optiTrackEnvironment = new Garnoria.Devices.OptiTrack.OptiTrackEnvironment(OptiTrackLocalIPAddress.ToString(), OptiTrackServerIPAddress.ToString(), OptiTrackConnectionType);
                optiTrackEnvironment.StateChanged += OptiTrackEnvironment_StateChanged;
                AddTrackingProviders(optiTrackEnvironment.TrackerList, optiTrackEnvironment.TrackerList);
            }
            if (isOpenVREnvironmentEnabled)
            {
                openVREnvironment = new Garnoria.Devices.OpenVR.OpenVREnvironment();
                openVREnvironment.StateChanged += OpenVREnvironment_StateChanged;
                AddTrackingProviders(openVREnvironment.TrackerList, openVREnvironment.TrackerList);
            }
            if (isURClientEnvironmentEnabled)
            {
                urClientEnvironment = new Garnoria.Devices.URClient.URClientEnvironment(new IPEndPoint(URClientIPAddress, URClientPort));
                urClientEnvironment.StateChanged += URClientEnvironment_StateChanged;
                AddTrackingProviders(urClientEnvironment.TrackerList, urClientEnvironment.TrackerList);
            }
            if (isHRClientEnvironmentEnabled)
            {
                hrClientEnvironment = new Garnoria.Devices.HRClient.HRClientEnvironment(new IPEndPoint(HRClientIPAddress, HRClientPort));
                hrClientEnvironment.StateChanged += HRClientEnvironment_StateChanged;
                AddTrackingProviders(hrClientEnvironment.DataProviderList, hrClientEnvironment.DataProviderList);
            }
            // Only the first FreeD client drives the reference sync.
            if (isCameraFreeDClientEnvironmentEnabled || isZoomFocusFreeDClientEnvironmentEnabled || isReferenceFreeDClientEnvironmentEnabled)
            {
                // Both FreeD clients are created when any FreeD flag is set. Only client 0 gets
                // the reference flag, and client 0's providers are listed before client 1's.
                freedClientEnvironment0 = new Garnoria.Devices.FreeDClient.FreeDClientEnvironment(new IPEndPoint(FreeDClientIPAddress0, FreeDClientPort0), isReferenceFreeDClientEnvironmentEnabled);
                freedClientEnvironment1 = new Garnoria.Devices.FreeDClient.FreeDClientEnvironment(new IPEndPoint(FreeDClientIPAddress1, FreeDClientPort1), false);
                foreach (Garnoria.Devices.FreeDClient.FreeDClientEnvironment environment in new[] { freedClientEnvironment0, freedClientEnvironment1 })
                {
                    // Both clients subscribe to the same handlers and add their providers under
                    // the same zoom and focus and camera flags.
                    environment.StateChanged += FreeDClientEnvironment_StateChanged;
                    environment.ReceivedSync += FreeDClientEnvironment_ReceivedSync;
                    AddClientProviders(isZoomFocusFreeDClientEnvironmentEnabled, environment.NumericTrackerList, isCameraFreeDClientEnvironmentEnabled, environment.PositionTrackerList, environment.RotationTrackerList);
                }
            }
            // A device enabled only as reference is still created and subscribed for sync, but
            // AddClientProviders then adds none of its trackers to the lists.
            if (isCameraMoSysClientEnvironmentEnabled || isZoomFocusMoSysClientEnvironmentEnabled || isReferenceMoSysClientEnvironmentEnabled)
            {
                moSysClientEnvironment = new Garnoria.Devices.MoSysClient.MoSysClientEnvironment(new IPEndPoint(MoSysClientIPAddress, MoSysClientPort), isReferenceMoSysClientEnvironmentEnabled);
                moSysClientEnvironment.StateChanged += MoSysClientEnvironment_StateChanged;
                moSysClientEnvironment.ReceivedSync += MoSysClientEnvironment_ReceivedSync;
                AddClientProviders(isZoomFocusMoSysClientEnvironmentEnabled, moSysClientEnvironment.NumericTrackerList, isCameraMoSysClientEnvironmentEnabled, moSysClientEnvironment.PositionTrackerList, moSysClientEnvironment.RotationTrackerList);
            }
            if (isCameraStypeClientEnvironmentEnabled || isZoomFocusStypeClientEnvironmentEnabled || isReferenceStypeClientEnvironmentEnabled)
            {
                stypeClientEnvironment = new Garnoria.Devices.StypeClient.StypeClientEnvironment(new IPEndPoint(StypeClientIPAddress, StypeClientPort), isReferenceStypeClientEnvironmentEnabled);
                stypeClientEnvironment.StateChanged += StypeClientEnvironment_StateChanged;
                stypeClientEnvironment.ReceivedSync += StypeClientEnvironment_ReceivedSync;
                AddClientProviders(isZoomFocusStypeClientEnvironmentEnabled, stypeClientEnvironment.NumericTrackerList, isCameraStypeClientEnvironmentEnabled, stypeClientEnvironment.PositionTrackerList, stypeClientEnvironment.RotationTrackerList);
            }
            // The OSC, JSON and XML clients have no reference flag. Their constructors take only
            // the endpoint, and they subscribe to no sync event here.
            if (isCameraOSCClientEnvironmentEnabled || isZoomFocusOSCClientEnvironmentEnabled)
            {
                oscClientEnvironment = new Garnoria.Devices.OSCClient.OSCClientEnvironment(new IPEndPoint(OSCClientIPAddress, OSCClientPort));
                oscClientEnvironment.StateChanged += OSCClientEnvironment_StateChanged;
                AddClientProviders(isZoomFocusOSCClientEnvironmentEnabled, oscClientEnvironment.NumericTrackerList, isCameraOSCClientEnvironmentEnabled, oscClientEnvironment.PositionTrackerList, oscClientEnvironment.RotationTrackerList);
            }
            if (isCameraJSONClientEnvironmentEnabled || isZoomFocusJSONClientEnvironmentEnabled)
            {
                jsonClientEnvironment = new Garnoria.Devices.JSONClient.JSONClientEnvironment(new IPEndPoint(JSONClientIPAddress, JSONClientPort));
                jsonClientEnvironment.StateChanged += JSONClientEnvironment_StateChanged;
                AddClientProviders(isZoomFocusJSONClientEnvironmentEnabled, jsonClientEnvironment.NumericTrackerList, isCameraJSONClientEnvironmentEnabled, jsonClientEnvironment.PositionTrackerList, jsonClientEnvironment.RotationTrackerList);
            }
            if (isCameraXMLClientEnvironmentEnabled || isZoomFocusXMLClientEnvironmentEnabled)
            {
                xmlClientEnvironment = new Garnoria.Devices.XMLClient.XMLClientEnvironment(new IPEndPoint(XMLClientIPAddress, XMLClientPort));
                xmlClientEnvironment.StateChanged += XMLClientEnvironment_StateChanged;
                AddClientProviders(isZoomFocusXMLClientEnvironmentEnabled, xmlClientEnvironment.NumericTrackerList, isCameraXMLClientEnvironmentEnabled, xmlClientEnvironment.PositionTrackerList, xmlClientEnvironment.RotationTrackerList);
            }
            // The emulator sends colour bars as its video frames.
            if (isCameraEmulatorEnvironmentEnabled || isZoomFocusEmulatorEnvironmentEnabled || isReferenceEmulatorEnvironmentEnabled || isVideoEmulatorEnvironmentEnabled)
            {
                // The emulator is created when any of its four roles is enabled. The reference
                // sync mode is converted from the stored EmulatorReferenceSyncMode value into
                // EmulatorSyncMode.
                emulatorEnvironment = new EmulatorEnvironment(new Vector3(0.001f, 0.001f, 0.001f), new Vector3(0.01f, 0.01f, 0.01f), 0.001f, 0.001f, colorbars1920x1080Bitmap, (EmulatorSyncMode)EmulatorReferenceSyncMode);
                // Capture and sync are switched on separately from the video and reference flags.
                // An emulator enabled only for tracking therefore keeps both off.
                emulatorEnvironment.IsDataCaptureActive = isVideoEmulatorEnvironmentEnabled;
                emulatorEnvironment.IsDataSyncActive = isReferenceEmulatorEnvironmentEnabled;
                emulatorEnvironment.StateChanged += EmulatorEnvironment_StateChanged;
                emulatorEnvironment.DataCapture += EmulatorEnvironment_DataCapture;
                emulatorEnvironment.DataSync += EmulatorEnvironment_DataSync;
                AddClientProviders(isZoomFocusEmulatorEnvironmentEnabled, emulatorEnvironment.NumericTrackerList, isCameraEmulatorEnvironmentEnabled, emulatorEnvironment.PositionTrackerList, emulatorEnvironment.RotationTrackerList);
            }
            // The card's genlock input syncs with SDI reference input, its video input with SDI
            // video as reference.
            if (isSDIVideoInputVideoEnabled || isSDIReferenceInputReferenceEnabled || isSDIVideoInputReferenceEnabled)
            {
                // The card is created when any of its three SDI roles is enabled. Both sync modes
                // are passed in, whichever roles are on.
                deckLinkCaptureCard = new Garnoria.Devices.DeckLink.DeckLinkCaptureCard(SDIReferenceInputReferenceSyncMode, SDIVideoInputReferenceSyncMode);
                // Frames are captured while nothing streams, as the stream button leaves them.
                deckLinkCaptureCard.IsFrameCaptureActive = isSDIVideoInputVideoEnabled;
                deckLinkCaptureCard.FrameBrightness = frameBrightness;
                deckLinkCaptureCard.FrameContrast = frameContrast;
                deckLinkCaptureCard.FrameTimecodeMode = referenceInputSDIVideoInputTimecodeMode;
                // StateChanged and FrameCapture are always subscribed. The two sync events are
                // subscribed only for the role that is enabled.
                deckLinkCaptureCard.StateChanged += DeckLinkCaptureCard_StateChanged;
                deckLinkCaptureCard.FrameCapture += DeckLinkCaptureCard_FrameCapture;
                if (isSDIReferenceInputReferenceEnabled)
                {
                    deckLinkCaptureCard.ReferenceSync += DeckLinkCaptureCard_ReferenceSync;
                }
                if (isSDIVideoInputReferenceEnabled)
                {
                    deckLinkCaptureCard.FrameSync += DeckLinkCaptureCard_FrameSync;
                }
            }
            if (isUWPVideoInputVideoEnabled || isUWPVideoInputReferenceEnabled)
            {
                uwpVideoInput = new Garnoria.Devices.UWP.UWPVideoInput(uwpVideoInputName);
                // UWP frame capture follows the video flag, so an input enabled only as reference
                // captures no frames. FrameSync is subscribed only in the reference role.
                uwpVideoInput.IsFrameCaptureActive = isUWPVideoInputVideoEnabled;
                uwpVideoInput.FrameBrightness = frameBrightness;
                uwpVideoInput.FrameContrast = frameContrast;
                uwpVideoInput.StateChanged += UWPVideoInput_StateChanged;
                uwpVideoInput.FrameCapture += UWPCaptureDevice_FrameCapture;
                if (isUWPVideoInputReferenceEnabled)
                {
                    uwpVideoInput.FrameSync += UWPVideoInput_FrameSync;
                }
            }
            // The DirectShow input serves only as video, so inside this block IsFrameCaptureActive
            // is always set to true.
            if (isDSVideoInputVideoEnabled)
            {
                dsVideoInput = new Garnoria.Devices.DirectShow.DirectShowVideoInput(dsVideoInputName);
                dsVideoInput.IsFrameCaptureActive = isDSVideoInputVideoEnabled;
                dsVideoInput.FrameBrightness = frameBrightness;
                dsVideoInput.FrameContrast = frameContrast;
                dsVideoInput.StateChanged += DirectShowVideoInput_StateChanged;
                dsVideoInput.FrameCapture += DirectShowCaptureDevice_FrameCapture;
            }
        }

        private void AddTrackingProviders(IEnumerable<object> positionTrackerList, IEnumerable<object> rotationTrackerList)
        {
            // OfType filters each list by the provider interface, so entries that do not implement
            // it are not added.
            trackingPositionProviderList.AddRange(positionTrackerList.OfType<IDataProvider<PositionObject>>());
            trackingRotationProviderList.AddRange(rotationTrackerList.OfType<IDataProvider<RotationObject>>());
        }

        /// <summary>
        /// A network client or the emulator feeds zoom and focus, camera tracking, or both.
        /// </summary>
        private void AddClientProviders(bool isZoomFocusEnabled, IEnumerable<IDataProvider<NumericObject>> numericTrackerList, bool isCameraEnabled, IEnumerable<object> positionTrackerList, IEnumerable<object> rotationTrackerList)
        {
            // The two flags act independently. When both are false nothing is added, even though
            // the device itself has been created.
            if (isZoomFocusEnabled)
            {
                encoderNumericProviderList.AddRange(numericTrackerList);
            }
            if (isCameraEnabled)
            {
                AddTrackingProviders(positionTrackerList, rotationTrackerList);
            }
        }

        /// <summary>
        /// The empty device at index 0 of the provider lists: chosen when no device is, it has
        /// Guid.Empty for its Id and is never active.
        /// </summary>
        private class EmptyDataProvider : IDataProvider<NumericObject>, IDataProvider<PositionObject>, IDataProvider<RotationObject>
        {
            /// <summary>
            /// Guid.Empty marks the empty device, so it can never match a real device's Id.
            /// </summary>
            public Guid Id { get { return Guid.Empty; } }
            public string Name { get { return "None"; } }
            public float SyncInterval { get { return 0.0f; } }
            /// <summary>
            /// IsActive is always false, and the sync interval is 0.
            /// </summary>
            public bool IsActive { get { return false; } }
            /// <summary>
            /// Each interface's DataObject is implemented explicitly and created once per instance.
            /// A caller gets the object of the type it asks for through that interface.
            /// </summary>
            NumericObject IDataProvider<NumericObject>.DataObject { get; } = new NumericObject();
            PositionObject IDataProvider<PositionObject>.DataObject { get; } = new PositionObject();
            RotationObject IDataProvider<RotationObject>.DataObject { get; } = new RotationObject();

            public event EventHandler StateChanged;

            /// <summary>
            /// ToString returns "None", so a list that displays its items by ToString shows the
            /// empty device as "None".
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
    }
}
