namespace Garnoria.Forms.PrizmApplication
{
    #region Using Directives

    using Garnoria.Data;
    using Garnoria.Data.Filtering;
    using Garnoria.Net;
    using Garnoria.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Net;
    using System.Numerics;
    using System.Threading;
    using System.Windows.Forms;

    #endregion Using Directives

    /// <summary>
    /// The main Prizm application form.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Application Fields - Color

        /// <summary>
        /// Grey50 color.
        /// </summary>
        private Color grey50Color = Color.FromArgb(250, 250, 250);

        /// <summary>
        /// Grey300 color.
        /// </summary>
        private Color grey300Color = Color.FromArgb(224, 224, 224);

        /// <summary>
        /// Grey300 color with alpha = 64.
        /// </summary>
        private Color grey300Alpha64Color = Color.FromArgb(64, 224, 224, 224);

        /// <summary>
        /// Grey300 color with alpha = 128.
        /// </summary>
        private Color grey300Alpha128Color = Color.FromArgb(128, 224, 224, 224);

        /// <summary>
        /// Grey300 color with alpha = 192.
        /// </summary>
        private Color grey300Alpha192Color = Color.FromArgb(192, 224, 224, 224);

        /// <summary>
        /// Grey400 color.
        /// </summary>
        private Color grey400Color = Color.FromArgb(189, 189, 189);

        /// <summary>
        /// Grey500 color.
        /// </summary>
        private Color grey500Color = Color.FromArgb(158, 158, 158);

        /// <summary>
        /// Grey600 color.
        /// </summary>
        private Color grey600Color = Color.FromArgb(117, 117, 117);

        /// <summary>
        /// Grey600 color with alpha = 192.
        /// </summary>
        private Color grey600Alpha192Color = Color.FromArgb(192, 117, 117, 117);

        /// <summary>
        /// Grey700 color.
        /// </summary>
        private Color grey700Color = Color.FromArgb(097, 97, 97);

        /// <summary>
        /// Grey750 color.
        /// </summary>
        private Color grey750Color = Color.FromArgb(066, 066, 066);

        /// <summary>
        /// Grey800 color.
        /// </summary>
        private Color grey800Color = Color.FromArgb(048, 048, 048);

        /// <summary>
        /// Grey850 color.
        /// </summary>
        private Color grey850Color = Color.FromArgb(038, 038, 038);

        /// <summary>
        /// Grey900 color.
        /// </summary>
        private Color grey900Color = Color.FromArgb(033, 033, 033);

        /// <summary>
        /// Grey900 color with alpha = 192.
        /// </summary>
        private Color grey900Alpha192Color = Color.FromArgb(192, 033, 033, 033);

        /// <summary>
        /// Red300 color.
        /// </summary>
        private Color red300Color = Color.FromArgb(229, 115, 115);

        /// <summary>
        /// Red500 color.
        /// </summary>
        private Color red500Color = Color.FromArgb(244, 67, 54);

        /// <summary>
        /// Red600 color.
        /// </summary>
        private Color red600Color = Color.FromArgb(229, 57, 53);

        /// <summary>
        /// Red600 color with alpha = 192.
        /// </summary>
        private Color red600Alpha192Color = Color.FromArgb(192, 229, 57, 53);

        /// <summary>
        /// Red700 color.
        /// </summary>
        private Color red700Color = Color.FromArgb(211, 47, 47);

        /// <summary>
        /// Orange500 color.
        /// </summary>
        private Color orange500Color = Color.FromArgb(255, 152, 0);

        /// <summary>
        /// Orange600 color.
        /// </summary>
        private Color orange600Color = Color.FromArgb(251, 140, 0);

        /// <summary>
        /// Orange700 color.
        /// </summary>
        private Color orange700Color = Color.FromArgb(245, 124, 0);

        /// <summary>
        /// Green300 color.
        /// </summary>
        private Color green300Color = Color.FromArgb(174, 213, 129);

        /// <summary>
        /// Green500 color.
        /// </summary>
        private Color green500Color = Color.FromArgb(139, 195, 74);

        /// <summary>
        /// Green600 color.
        /// </summary>
        private Color green600Color = Color.FromArgb(124, 179, 66);

        /// <summary>
        /// Green600 color with alpha = 192.
        /// </summary>
        private Color green600Alpha192Color = Color.FromArgb(192, 124, 179, 66);

        /// <summary>
        /// Green700 color.
        /// </summary>
        private Color green700Color = Color.FromArgb(104, 159, 56);

        /// <summary>
        /// Blue500 color.
        /// </summary>
        private Color blue500Color = Color.FromArgb(063, 081, 181);

        /// <summary>
        /// Blue600 color.
        /// </summary>
        private Color blue600Color = Color.FromArgb(057, 073, 171);

        /// <summary>
        /// Blue600 color with alpha = 192.
        /// </summary>
        private Color blue600Alpha192Color = Color.FromArgb(192, 057, 073, 171);

        /// <summary>
        /// Blue700 color.
        /// </summary>
        private Color blue700Color = Color.FromArgb(048, 063, 159);

        #endregion Application Fields - Color

        #region Application Fields - Pen

        /// <summary>
        /// Grey50 pen with size = 3.
        /// </summary>
        private Pen grey50Pen3;

        /// <summary>
        /// Grey50 pen with size = 4.
        /// </summary>
        private Pen grey50Pen4;

        /// <summary>
        /// Grey300 pen with size = 1.
        /// </summary>
        private Pen grey300Pen1;

        /// <summary>
        /// Grey300 pen with size = 2.
        /// </summary>
        private Pen grey300Pen2;

        /// <summary>
        /// Grey300 pen with size = 1 and alpha = 64.
        /// </summary>
        private Pen grey300Alpha64Pen1;

        /// <summary>
        /// Grey300 pen with size = 1 and alpha = 128.
        /// </summary>
        private Pen grey300Alpha128Pen1;

        /// <summary>
        /// Grey300 pen with size = 1 and alpha = 192.
        /// </summary>
        private Pen grey300Alpha192Pen1;

        /// <summary>
        /// Grey300 pen with size = 2 and alpha = 192.
        /// </summary>
        private Pen grey300Alpha192Pen2;

        /// <summary>
        /// Grey300 pen with size = 3 and alpha = 192.
        /// </summary>
        private Pen grey300Alpha192Pen3;

        /// <summary>
        /// Grey500 pen with size = 1.
        /// </summary>
        private Pen grey500Pen1;

        /// <summary>
        /// Grey700 pen with size = 1.
        /// </summary>
        private Pen grey700Pen1;

        /// <summary>
        /// Grey900 pen with size = 1.
        /// </summary>
        private Pen grey900Pen1;

        /// <summary>
        /// Grey900 pen with size = 2.
        /// </summary>
        private Pen grey900Pen2;

        /// <summary>
        /// Red600 pen with size = 1.
        /// </summary>
        private Pen red600Pen1;

        /// <summary>
        /// Red600 pen with size = 2.
        /// </summary>
        private Pen red600Pen2;

        /// <summary>
        /// Red600 pen with size = 3.
        /// </summary>
        private Pen red600Pen3;

        /// <summary>
        /// Red600 pen with size = 4.
        /// </summary>
        private Pen red600Pen4;

        /// <summary>
        /// Orange600 pen with size = 4.
        /// </summary>
        private Pen orange600Pen4;

        /// <summary>
        /// Red600 pen with size = 1 and alpha = 192.
        /// </summary>
        private Pen red600Alpha192Pen1;

        /// <summary>
        /// Red600 pen with size = 2 and alpha = 192.
        /// </summary>
        private Pen red600Alpha192Pen2;

        /// <summary>
        /// Red600 pen with size = 3 and alpha = 192.
        /// </summary>
        private Pen red600Alpha192Pen3;

        /// <summary>
        /// Red600 pen with size = 4 and alpha = 192.
        /// </summary>
        private Pen red600Alpha192Pen4;

        /// <summary>
        /// Green600 pen with size = 1.
        /// </summary>
        private Pen green600Pen1;

        /// <summary>
        /// Green600 pen with size = 2.
        /// </summary>
        private Pen green600Pen2;

        /// <summary>
        /// Green600 pen with size = 3.
        /// </summary>
        private Pen green600Pen3;

        /// <summary>
        /// Green600 pen with size = 4.
        /// </summary>
        private Pen green600Pen4;

        /// <summary>
        /// Green600 pen with size = 1 and alpha = 192.
        /// </summary>
        private Pen green600Alpha192Pen1;

        /// <summary>
        /// Green600 pen with size = 2 and alpha = 192.
        /// </summary>
        private Pen green600Alpha192Pen2;

        /// <summary>
        /// Green600 pen with size = 3 and alpha = 192.
        /// </summary>
        private Pen green600Alpha192Pen3;

        /// <summary>
        /// Green600 pen with size = 4 and alpha = 192.
        /// </summary>
        private Pen green600Alpha192Pen4;

        /// <summary>
        /// Blue600 pen with size = 1.
        /// </summary>
        private Pen blue600Pen1;

        /// <summary>
        /// Blue600 pen with size = 2.
        /// </summary>
        private Pen blue600Pen2;

        /// <summary>
        /// Blue600 pen with size = 3.
        /// </summary>
        private Pen blue600Pen3;

        /// <summary>
        /// Blue600 pen with size = 4.
        /// </summary>
        private Pen blue600Pen4;

        /// <summary>
        /// Blue600 pen with size = 1 and alpha = 192.
        /// </summary>
        private Pen blue600Alpha192Pen1;

        /// <summary>
        /// Blue600 pen with size = 2 and alpha = 192.
        /// </summary>
        private Pen blue600Alpha192Pen2;

        /// <summary>
        /// Blue600 pen with size = 3 and alpha = 192.
        /// </summary>
        private Pen blue600Alpha192Pen3;

        /// <summary>
        /// Blue600 pen with size = 4 and alpha = 192.
        /// </summary>
        private Pen blue600Alpha192Pen4;

        /// <summary>
        /// Blue700 pen with size = 1.
        /// </summary>
        private Pen blue700Pen1;

        /// <summary>
        /// Groupbox Grey500 pen with size = 1.
        /// </summary>
        private Pen gbGrey500Pen1;

        /// <summary>
        /// Groupbox Grey750 pen with size = 1.
        /// </summary>
        private Pen gbGrey750Pen1;

        /// <summary>
        /// Groupbox Grey800 pen with size = 1.
        /// </summary>
        private Pen gbGrey800Pen1;

        /// <summary>
        /// Button Grey300 pen with size = 1.
        /// </summary>
        private Pen btnGrey300Pen1;

        /// <summary>
        /// Button Grey700 pen with size = 1.
        /// </summary>
        private Pen btnGrey700Pen1;

        /// <summary>
        /// Button Green600 pen with size = 1.
        /// </summary>
        private Pen btnGreen600Pen1;

        /// <summary>
        /// Button Red600 pen with size = 1.
        /// </summary>
        private Pen btnRed600Pen1;

        /// <summary>
        /// Button Blue700 pen with size = 1.
        /// </summary>
        private Pen btnBlue700Pen1;

        /// <summary>
        /// Grey300 brush.
        /// </summary>
        private Brush grey300Brush;

        /// <summary>
        /// Grey300 brush with alpha = 64.
        /// </summary>
        private Brush grey300Alpha64Brush;

        /// <summary>
        /// Grey300 brush with alpha = 128.
        /// </summary>
        private Brush grey300Alpha128Brush;

        /// <summary>
        /// Grey300 brush with alpha = 192.
        /// </summary>
        private Brush grey300Alpha192Brush;

        /// <summary>
        /// Grey400 brush.
        /// </summary>
        private Brush grey400Brush;

        /// <summary>
        /// Grey900 brush with alpha = 192.
        /// </summary>
        private Brush grey900Alpha192Brush;

        /// <summary>
        /// Red600 brush with alpha = 192.
        /// </summary>
        private Brush red600Alpha192Brush;

        /// <summary>
        /// Green600 brush with alpha = 192.
        /// </summary>
        private Brush green600Alpha192Brush;

        /// <summary>
        /// Blue600 brush with alpha = 192.
        /// </summary>
        private Brush blue600Alpha192Brush;

        /// <summary>
        /// Groupbox Grey400 brush.
        /// </summary>
        private Brush gbGrey400Brush;

        /// <summary>
        /// PictureBox Grey300 pen with size = 1 and alpha = 192.
        /// </summary>
        private Pen pbGrey300Alpha192Pen1;

        /// <summary>
        /// PictureBox Grey300 pen with size = 1.
        /// </summary>
        private Pen pbGrey300Pen1;

        /// <summary>
        /// PictureBox Orange600 pen with size = 4.
        /// </summary>
        private Pen pbOrange600Pen4;

        /// <summary>
        /// PictureBox Green600 pen with size = 4.
        /// </summary>
        private Pen pbGreen600Pen4;

        #endregion Application Fields - Pen

        #region Application Fields - Font

        /// <summary>
        /// MicrosoftSansSerif 6.75 regular font.
        /// </summary>
        private Font MSS675RFont;

        /// <summary>
        /// MicrosoftSansSerif 6.75 bold font.
        /// </summary>
        private Font MSS675BFont;

        /// <summary>
        /// MicrosoftSansSerif 13.50 bold font.
        /// </summary>
        private Font MSS1350BFont;

        /// <summary>
        /// MicrosoftSansSerif 27.00 bold font.
        /// </summary>
        private Font MSS2700BFont;

        #endregion Application Fields - Font

        #region Application Fields - StringFormat

        /// <summary>
        /// Left-Top alignment string format.
        /// </summary>
        private StringFormat leftTopAlignmentStringFormat;

        /// <summary>
        /// Left-Center alignment string format.
        /// </summary>
        private StringFormat leftCenterAlignmentStringFormat;

        /// <summary>
        /// Left-Bottom alignment string format.
        /// </summary>
        private StringFormat leftBottomAlignmentStringFormat;

        /// <summary>
        /// Center-Center alignment string format.
        /// </summary>
        private StringFormat centerCenterAlignmentStringFormat;

        /// <summary>
        /// Right-Top alignment string format.
        /// </summary>
        private StringFormat rightTopAlignmentStringFormat;

        /// <summary>
        /// Right-Center alignment string format.
        /// </summary>
        private StringFormat rightCenterAlignmentStringFormat;

        /// <summary>
        /// Right-Bottom alignment string format.
        /// </summary>
        private StringFormat rightBottomAlignmentStringFormat;

        #endregion Application Fields - StringFormat

        #region Application Fields - System

        /// <summary>
        /// The system power-management requirements.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// The system power-management continuous modifier.
        /// </summary>
        private const uint ES_CONTINUOUS = 0x80000000;

        /// <summary>
        /// The system power-management away mode modifier.
        /// </summary>
        private const uint ES_AWAYMODE_REQUIRED = 0x00000040;

        /// <summary>
        /// The system power-management display required modifier.
        /// </summary>
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;

        /// <summary>
        /// The system power-management system required modifier.
        /// </summary>
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        #endregion Application Fields - System

        #region Application Fields - Timeout

        /// <summary>
        /// The receive threads windows messages timeout.
        /// </summary>
        private const int receiveWinMNTimeout = 1;

        /// <summary>
        /// The devices management refresh timeout [ms].
        /// </summary>
        private const int devicesManagementRefreshTimeout = 2000;

        /// <summary>
        /// The data thread start timeout [ms].
        /// </summary>
        private const int dataThreadStartTimeout = 2000;

        /// <summary>
        /// The data thread windows messages timeout [ms].
        /// </summary>
        private const int dataThreadWinMNTimeout = 1;

        /// <summary>
        /// The data thread timeout [ms].
        /// </summary>
        private const int dataThreadTimeout = 1;  

        /// <summary>
        /// The view thread start timeout [ms].
        /// </summary>
        private const int viewThreadStartTimeout = 4000;

        /// <summary>
        /// The view thread timeout [ms].
        /// </summary>
        private const int viewThreadTimeout = 200;

        /// <summary>
        /// The start device management task timeout.
        /// </summary>
        private const int deviceManagementStartTaskTimeout = 4000;

        /// <summary>
        /// The invoke device management task timeout.
        /// </summary>
        private const int deviceManagementInvokeTaskTimeout = 4000;

        /// <summary>
        /// The tracking console set text interval.
        /// </summary>
        private const int trackingConsoleSetTextInterval = 10;

        /// <summary>
        /// The reference delay sync timeout [sec].
        /// </summary>
        private const int referenceDelaySyncTimeout = 3;

        /// <summary>
        /// The video capture cross size [px].
        /// </summary>
        private const int videoCaptureCrossSize = 24;

        /// <summary>
        /// The autosave iteration count.
        /// </summary>
        private const int autoSaveIterationCount = 3000;

        /// <summary>
        /// The kill processes thread timeout [ms].
        /// </summary>
        private const int killProcessesThreadTimeout = 10000;

        /// <summary>
        /// The zoom linear filter value list maximum count.
        /// </summary>
        private const int zoomLinearFilterValueListMaxCount = 100000;

        /// <summary>
        /// The focus linear filter value list maximum count.
        /// </summary>
        private const int focusLinearFilterValueListMaxCount = 100000;

        #endregion Application Fields - Timeout

        #region Application Fields - Demo Version

        /// <summary>
        /// The application demo version data stream active count.
        /// </summary>
        private const int appDemoVersionDataStreamActiveCount = 3000;

        /// <summary>
        /// The application demo version data stream break count.
        /// </summary>
        private const int appDemoVersionDataStreamBreakCount = 250;

        /// <summary>
        /// The application demo version data stream count.
        /// </summary>
        private int appDemoVersionDataStreamCount;

        /// <summary>
        /// Is the application demo version data stream active.
        /// </summary>
        private bool isAppDemoVersionDataStreamActive = true;

        #endregion Application Fields - Demo Version

        #region Application Fields - Content

        /// <summary>
        /// The application dictionary.
        /// </summary>
        private ApplicationDictionary appDictionary;

        /// <summary>
        /// The application license.
        /// </summary>
        private ApplicationLicense appLicense;

        /// <summary>
        /// The application product type.
        /// </summary>
        private ApplicationProductType appProductType;

        /// <summary>
        /// The application layout.
        /// </summary>
        private ApplicationLayout appLayout;

        /// <summary>
        /// The application location path.
        /// </summary>
        private string applicationPath;

        /// <summary>
        /// The application data transform location path.
        /// </summary>
        private string applicationDataTransformPath;

        /// <summary>
        /// The application laser rangefinder location path.
        /// </summary>
        private string applicationLaserRangefinderPath;

        /// <summary>
        /// The My Documents location path.
        /// </summary>
        private string myDocumentsPath;

        /// <summary>
        /// The My Documents Garnoria location path.
        /// </summary>
        private string myDocumentsGarnoriaPath;

        /// <summary>
        /// The My Documents Garnoria project data location path.
        /// </summary>
        private string myDocumentsGarnoriaProjectDataPath;

        /// <summary>
        /// The project name.
        /// </summary>
        private string projectName;

        /// <summary>
        /// The project location path.
        /// </summary>
        private string projectPath;

        /// <summary>
        /// The project calibration data location path.
        /// </summary>
        private string projectCalibrationDataPath;

        /// <summary>
        /// The project calibration data autosave location path.
        /// </summary>
        private string projectCalibrationDataAutoSavePath;

        /// <summary>
        /// The project data transform location path.
        /// </summary>
        private string projectDataTransformPath;

        /// <summary>
        /// The project laser rangefinder location path.
        /// </summary>
        private string projectLaserRangefinderPath;

        /// <summary>
        /// The project recordings location path.
        /// </summary>
        private string projectRecordingsPath;

        /// <summary>
        /// The application configuration.
        /// </summary>
        private ApplicationConfiguration appConfig;

        /// <summary>
        /// The data thread.
        /// </summary>
        private Thread dataThread;

        /// <summary>
        /// The view thread.
        /// </summary>
        private Thread viewThread;

        /// <summary>
        /// The red 8x8 bitmap.
        /// </summary>
        private Bitmap red8x8Bitmap;

        /// <summary>
        /// The green 8x8 bitmap.
        /// </summary>
        private Bitmap green8x8Bitmap;

        /// <summary>
        /// The blue 8x8 bitmap.
        /// </summary>
        private Bitmap blue8x8Bitmap;

        /// <summary>
        /// The grey 8x8 bitmap.
        /// </summary>
        private Bitmap grey8x8Bitmap;

        /// <summary>
        /// The black 1920x1080 bitmap.
        /// </summary>
        private Bitmap black1920x1080Bitmap;

        /// <summary>
        /// The color bars 1920x1080 bitmap.
        /// </summary>
        private Bitmap colorbars1920x1080Bitmap;

        /// <summary>
        /// The monoscope 1920x1080 bitmap.
        /// </summary>
        private Bitmap monoscope1920x1080Bitmap;

        /// <summary>
        /// The default data stream camera position.
        /// </summary>
        private Vector3 defaultDataStreamCameraPosition = Vector3.Zero;

        /// <summary>
        /// The default data stream camera rotation.
        /// </summary>
        private Quaternion defaultDataStreamCameraRotation = Quaternion.Identity;

        /// <summary>
        /// The default data stream camera horizontal field of view.
        /// </summary>
        private float defaultDataStreamCameraHFOV = DataConstants.SplineZoomKeyList[0];

        /// <summary>
        /// The default data stream environment position.
        /// </summary>
        private Vector3 defaultDataStreamEnvironmentPosition = Vector3.Zero;

        /// <summary>
        /// The default data stream environment rotation.
        /// </summary>
        private Quaternion defaultDataStreamEnvironmentRotation = Quaternion.Identity;

        /// <summary>
        /// The default data stream lens distortion.
        /// </summary>
        private Distortion defaultDataStreamLensDistortion = new Distortion();

        /// <summary>
        /// The axis point array.
        /// </summary>
        private Vector3[] axisPointArray = new Vector3[4];

        /// <summary>
        /// The axis distort point array.
        /// </summary>
        private PointF[] axisDistortPointArray = new PointF[4];

        /// <summary>
        /// The plane point array.
        /// </summary>
        private Vector3[] planePointArray = new Vector3[4];

        /// <summary>
        /// The plane distort point array.
        /// </summary>
        private PointF[] planeDistortPointArray = new PointF[4];

        /// <summary>
        /// The grid 9 point array.
        /// </summary>
        private PointF[] grid9PointArray = new PointF[8];

        /// <summary>
        /// The grid 9 distort point array.
        /// </summary>
        private PointF[] grid9DistortPointArray = new PointF[8];

        /// <summary>
        /// The grid 19 point array.
        /// </summary>
        private PointF[] grid19PointArray = new PointF[16];

        /// <summary>
        /// The grid 19 distort point array.
        /// </summary>
        private PointF[] grid19DistortPointArray = new PointF[16];

        /// <summary>
        /// The autosave iterator.
        /// </summary>
        private int autoSaveIterator;

        #endregion Application Fields - Content

        #region Trading Fields - System

        /// <summary>
        /// Is the frame sync active.
        /// </summary>
        private bool isFrameSyncActive;

        /// <summary>
        /// Is the frame capture active.
        /// </summary>
        private bool isFrameCaptureActive;

        #endregion Trading Fields - System

        #region Trading Fields - Provider

        /// <summary>
        /// Is the Zoom encoder numeric provider active.
        /// </summary>
        private bool zoomEncoderNumericProviderIsActive;

        /// <summary>
        /// Is the Focus encoder numeric provider active.
        /// </summary>
        private bool focusEncoderNumericProviderIsActive;

        /// <summary>
        /// Is the camera tracking position provider active.
        /// </summary>
        private bool cameraTrackingPositionProviderIsActive;

        #endregion Trading Fields - Provider

        #region Trading Fields - Devices

        /// <summary>
        /// Is the reference input device active.
        /// </summary>
        private bool referenceInputDeviceIsActive = false;

        /// <summary>
        /// Is the Gear Encoder environment enabled.
        /// </summary>
        private bool isGearEncoderEnvironmentEnabled = false;

        /// <summary>
        /// Is the Servo Encoder environment enabled.
        /// </summary>
        private bool isServoEncoderEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus FreeD Client environment enabled.
        /// </summary>
        private bool isZoomFocusFreeDClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus MoSys Client environment enabled.
        /// </summary>
        private bool isZoomFocusMoSysClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus Styp-E Client environment enabled.
        /// </summary>
        private bool isZoomFocusStypeClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus OSC Client environment enabled.
        /// </summary>
        private bool isZoomFocusOSCClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus JSON Client environment enabled.
        /// </summary>
        private bool isZoomFocusJSONClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus XML Client environment enabled.
        /// </summary>
        private bool isZoomFocusXMLClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ZoomFocus Emulator environment enabled.
        /// </summary>
        private bool isZoomFocusEmulatorEnvironmentEnabled = false;

        /// <summary>
        /// Is the Antilatency environment enabled.
        /// </summary>
        private bool isAntilatencyEnvironmentEnabled = false;

        /// <summary>
        /// Is the OptiTrack environment enabled.
        /// </summary>
        private bool isOptiTrackEnvironmentEnabled = false;

        /// <summary>
        /// Is the OpenVR environment enabled.
        /// </summary>
        private bool isOpenVREnvironmentEnabled = false;

        /// <summary>
        /// Is the UR Client environment enabled.
        /// </summary>
        private bool isURClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the HR Client environment enabled.
        /// </summary>
        private bool isHRClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera FreeD Client environment enabled.
        /// </summary>
        private bool isCameraFreeDClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera MoSys Client environment enabled.
        /// </summary>
        private bool isCameraMoSysClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera Styp-E Client environment enabled.
        /// </summary>
        private bool isCameraStypeClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera OSC Client environment enabled.
        /// </summary>
        private bool isCameraOSCClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera JSON Client environment enabled.
        /// </summary>
        private bool isCameraJSONClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera XML Client environment enabled.
        /// </summary>
        private bool isCameraXMLClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the Camera Emulator environment enabled.
        /// </summary>
        private bool isCameraEmulatorEnvironmentEnabled = false;

        /// <summary>
        /// The application settings OptiTrack local IP address.
        /// </summary>
        private IPAddress OptiTrackLocalIPAddress;

        /// <summary>
        /// The application settings OptiTrack server IP address.
        /// </summary>
        private IPAddress OptiTrackServerIPAddress;

        /// <summary>
        /// The application settings OptiTrack connection type.
        /// </summary>
        private int OptiTrackConnectionType;

        /// <summary>
        /// The application settings U&R Client IP address.
        /// </summary>
        private IPAddress URClientIPAddress;

        /// <summary>
        /// The application settings U&R Client port number.
        /// </summary>
        private int URClientPort;

        /// <summary>
        /// The application settings HR Client IP address.
        /// </summary>
        private IPAddress HRClientIPAddress;

        /// <summary>
        /// The application settings HR Client Port number.
        /// </summary>
        private int HRClientPort;

        /// <summary>
        /// The application settings FreeD Client IP address 0.
        /// </summary>
        private IPAddress FreeDClientIPAddress0;

        /// <summary>
        /// The application settings FreeD Client port number 0.
        /// </summary>
        private int FreeDClientPort0;

        /// <summary>
        /// The application settings FreeD Client IP address 1.
        /// </summary>
        private IPAddress FreeDClientIPAddress1;

        /// <summary>
        /// The application settings FreeD Client port number 1.
        /// </summary>
        private int FreeDClientPort1;

        /// <summary>
        /// The application settings MoSys Client IP address.
        /// </summary>
        private IPAddress MoSysClientIPAddress;

        /// <summary>
        /// The application settings MoSys Client port number.
        /// </summary>
        private int MoSysClientPort;

        /// <summary>
        /// The application settings Styp-E Client IP address.
        /// </summary>
        private IPAddress StypeClientIPAddress;

        /// <summary>
        /// The application settings Styp-E Client port number.
        /// </summary>
        private int StypeClientPort;

        /// <summary>
        /// The application settings OSC Client IP address.
        /// </summary>
        private IPAddress OSCClientIPAddress;

        /// <summary>
        /// The application settings OSC Client port number.
        /// </summary>
        private int OSCClientPort;

        /// <summary>
        /// The application settings JSON Client IP address.
        /// </summary>
        private IPAddress JSONClientIPAddress;

        /// <summary>
        /// The application settings JSON Client port number.
        /// </summary>
        private int JSONClientPort;

        /// <summary>
        /// The application settings XML Client IP address.
        /// </summary>
        private IPAddress XMLClientIPAddress;

        /// <summary>
        /// The application settings XML Client port number.
        /// </summary>
        private int XMLClientPort;

        /// <summary>
        /// The application settings UWP video input.
        /// </summary>
        private string uwpVideoInputName;

        /// <summary>
        /// The application settings DS video input.
        /// </summary>
        private string dsVideoInputName;

        /// <summary>
        /// Is the SDI video input video stream enabled.
        /// </summary>
        private bool isSDIVideoInputVideoEnabled = false;

        /// <summary>
        /// Is the UWP video input video stream enabled.
        /// </summary>
        private bool isUWPVideoInputVideoEnabled = false;

        /// <summary>
        /// Is the DS video input video stream enabled.
        /// </summary>
        private bool isDSVideoInputVideoEnabled = false;

        /// <summary>
        /// Is the Emulator video input video stream enabled.
        /// </summary>
        private bool isVideoEmulatorEnvironmentEnabled = false;

        /// <summary>
        /// The application settings frame brightness level.
        /// </summary>
        private int frameBrightness;

        /// <summary>
        /// The application settings frame contrast level.
        /// </summary>
        private int frameContrast;

        /// <summary>
        /// The application settings frame horizontal scale.
        /// </summary>
        private float frameScaleHorizontal;

        /// <summary>
        /// The application settings frame vertical scale.
        /// </summary>
        private float frameScaleVertical;

        /// <summary>
        /// The application settings frame crosshair offset.
        /// </summary>
        private float frameCrosshairOffset;

        /// <summary>
        /// Is the SDI reference input reference stream enabled.
        /// </summary>
        private bool isSDIReferenceInputReferenceEnabled = false;

        /// <summary>
        /// Is the SDI video input reference stream enabled.
        /// </summary>
        private bool isSDIVideoInputReferenceEnabled = false;

        /// <summary>
        /// Is the UWP video input reference stream enabled.
        /// </summary>
        private bool isUWPVideoInputReferenceEnabled = false;

        /// <summary>
        /// Is the ReferenceInput FreeD Client environment enabled.
        /// </summary>
        private bool isReferenceFreeDClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ReferenceInput MoSys Client environment enabled.
        /// </summary>
        private bool isReferenceMoSysClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ReferenceInput Styp-E Client environment enabled.
        /// </summary>
        private bool isReferenceStypeClientEnvironmentEnabled = false;

        /// <summary>
        /// Is the ReferenceInput Emulator environment Enabled.
        /// </summary>
        private bool isReferenceEmulatorEnvironmentEnabled = false;

        /// <summary>
        /// The application settings SDI reference input sync mode.
        /// </summary>
        private int SDIReferenceInputReferenceSyncMode;

        /// <summary>
        /// The application settings SDI video input sync mode.
        /// </summary>
        private int SDIVideoInputReferenceSyncMode;

        /// <summary>
        /// The application settings Emulator sync mode.
        /// </summary>
        private int EmulatorReferenceSyncMode;

        /// <summary>
        /// The Gear Encoder environment.
        /// </summary>
        private Garnoria.Devices.GearEncoder.GearEncoderEnvironment gearEncoderEnvironment;

        /// <summary>
        /// The Servo Encoder environment.
        /// </summary>
        private Garnoria.Devices.ServoEncoder.ServoEncoderEnvironment servoEncoderEnvironment;

        /// <summary>
        /// The Antilatency environment.
        /// </summary>
        private Garnoria.Devices.Antilatency.AntilatencyEnvironment antilatencyEnvironment;

        /// <summary>
        /// The OptiTrack environment.
        /// </summary>
        private Garnoria.Devices.OptiTrack.OptiTrackEnvironment optiTrackEnvironment;

        /// <summary>
        /// The OpenVR environment.
        /// </summary>
        private Garnoria.Devices.OpenVR.OpenVREnvironment openVREnvironment;

        /// <summary>
        /// The UR Client environment.
        /// </summary>
        private Garnoria.Devices.URClient.URClientEnvironment urClientEnvironment;

        /// <summary>
        /// The HR Client environment.
        /// </summary>
        private Garnoria.Devices.HRClient.HRClientEnvironment hrClientEnvironment;

        /// <summary>
        /// The FreeD Client environment 0.
        /// </summary>
        private Garnoria.Devices.FreeDClient.FreeDClientEnvironment freedClientEnvironment0;

        /// <summary>
        /// The FreeD Client environment 1.
        /// </summary>
        private Garnoria.Devices.FreeDClient.FreeDClientEnvironment freedClientEnvironment1;

        /// <summary>
        /// The MoSys Client environment.
        /// </summary>
        private Garnoria.Devices.MoSysClient.MoSysClientEnvironment moSysClientEnvironment;

        /// <summary>
        /// The Styp-E Client environment.
        /// </summary>
        private Garnoria.Devices.StypeClient.StypeClientEnvironment stypeClientEnvironment;

        /// <summary>
        /// The OSC Client environment.
        /// </summary>
        private Garnoria.Devices.OSCClient.OSCClientEnvironment oscClientEnvironment;

        /// <summary>
        /// The JSON Client environment.
        /// </summary>
        private Garnoria.Devices.JSONClient.JSONClientEnvironment jsonClientEnvironment;

        /// <summary>
        /// The XML Client environment.
        /// </summary>
        private Garnoria.Devices.XMLClient.XMLClientEnvironment xmlClientEnvironment;

        /// <summary>
        /// The Emulator environment.
        /// </summary>
        private Garnoria.Devices.Emulator.EmulatorEnvironment emulatorEnvironment;

        /// <summary>
        /// The DeckLink capture card.
        /// </summary>
        private Garnoria.Devices.DeckLink.DeckLinkCaptureCard deckLinkCaptureCard;

        /// <summary>
        /// The UWP video input.
        /// </summary>
        private Garnoria.Devices.UWP.UWPVideoInput uwpVideoInput;

        /// <summary>
        /// The DS video input.
        /// </summary>
        private Garnoria.Devices.DirectShow.DirectShowVideoInput dsVideoInput;

        #endregion Trading Fields - Devices

        #region Trading Fields - Frame

        /// <summary>
        /// Is the frame capture enabled.
        /// </summary>
        private bool isFrameCaptureEnabled;

        #endregion Trading Fields - Frame

        #region Trading Fields - Data

        /// <summary>
        /// The encoder numeric provider list.
        /// </summary>
        private List<IDataProvider<NumericObject>> encoderNumericProviderList = new List<IDataProvider<NumericObject>>();

        /// <summary>
        /// The tracking position provider list.
        /// </summary>
        private List<IDataProvider<PositionObject>> trackingPositionProviderList = new List<IDataProvider<PositionObject>>();

        /// <summary>
        /// The tracking rotation provider list.
        /// </summary>
        private List<IDataProvider<RotationObject>> trackingRotationProviderList = new List<IDataProvider<RotationObject>>();

        /// <summary>
        /// The Zoom encoder numeric provider.
        /// </summary>
        private IDataProvider<NumericObject> zoomEncoderNumericProvider;

        /// <summary>
        /// The Focus encoder numeric provider.
        /// </summary>
        private IDataProvider<NumericObject> focusEncoderNumericProvider;

        /// <summary>
        /// The camera tracking position provider.
        /// </summary>
        private IDataProvider<PositionObject> cameraTrackingPositionProvider;

        /// <summary>
        /// The camera tracking rotation provider.
        /// </summary>
        private IDataProvider<RotationObject> cameraTrackingRotationProvider;

        /// <summary>
        /// The Zoom encoder numeric object.
        /// </summary>
        private NumericObject zoomEncoderNumericObject = new NumericObject();

        /// <summary>
        /// The Focus encoder numeric object.
        /// </summary>
        private NumericObject focusEncoderNumericObject = new NumericObject();

        /// <summary>
        /// The camera tracking position object.
        /// </summary>
        private PositionObject cameraTrackingPositionObject = new PositionObject();

        /// <summary>
        /// The camera tracking rotation object.
        /// </summary>
        private RotationObject cameraTrackingRotationObject = new RotationObject();

        /// <summary>
        /// The Zoom encoder device ID.
        /// </summary>
        private Guid zoomEncoderDeviceId = new Guid();

        /// <summary>
        /// The Focus encoder device ID.
        /// </summary>
        private Guid focusEncoderDeviceId = new Guid();

        /// <summary>
        /// The camera tracking device ID.
        /// </summary>
        private Guid cameraTrackingDeviceId = new Guid();

        /// <summary>
        /// Is the Zoom linear filter collect active.
        /// </summary>
        private bool isZoomLinearFilterCollectActive = false;

        /// <summary>
        /// The Zoom linear filter ticks list.
        /// </summary>
        private List<long> zoomLinearFilterTicksList = new List<long>();

        /// <summary>
        /// The Zoom linear filter value list.
        /// </summary>
        private List<float> zoomLinearFilterValueList = new List<float>();

        /// <summary>
        /// Is the Focus linear filter collect active.
        /// </summary>
        private bool isFocusLinearFilterCollectActive = false;

        /// <summary>
        /// The Focus linear filter ticks list.
        /// </summary>
        private List<long> focusLinearFilterTicksList = new List<long>();

        /// <summary>
        /// The Focus linear filter value list.
        /// </summary>
        private List<float> focusLinearFilterValueList = new List<float>();

        /// <summary>
        /// The Zoom encoder numeric filter set.
        /// </summary>
        private DataFilterSet<float> zoomEncoderNumericFilterSet = new DataFilterSet<float>();

        /// <summary>
        /// The Focus encoder numeric filter set.
        /// </summary>
        private DataFilterSet<float> focusEncoderNumericFilterSet = new DataFilterSet<float>();

        /// <summary>
        /// The camera tracking position filter set.
        /// </summary>
        private DataFilterSet<Vector3> cameraTrackingPositionFilterSet = new DataFilterSet<Vector3>();

        /// <summary>
        /// The camera tracking rotation filter set.
        /// </summary>
        private DataFilterSet<Quaternion> cameraTrackingRotationFilterSet = new DataFilterSet<Quaternion>();

        /// <summary>
        /// The frame capture filter set.
        /// </summary>
        private DataFilterSet<Bitmap> videoInputFrameCaptureFilterSet = new DataFilterSet<Bitmap>();

        /// <summary>
        /// The Zoom settings numeric filter set.
        /// </summary>
        private DataFilterSet<float> zoomSettingsNumericFilterSet = new DataFilterSet<float>();

        /// <summary>
        /// The Zoom settings distortion filter set.
        /// </summary>
        private DataFilterSet<Distortion> zoomSettingsDistortionFilterSet = new DataFilterSet<Distortion>();

        /// <summary>
        /// The Focus settings numeric filter set.
        /// </summary>
        private DataFilterSet<float> focusSettingsNumericFilterSet = new DataFilterSet<float>();

        /// <summary>
        /// The camera settings position filter set.
        /// </summary>
        private DataFilterSet<Vector3> cameraSettingsPositionFilterSet = new DataFilterSet<Vector3>();

        /// <summary>
        /// The camera settings rotation filter set.
        /// </summary>
        private DataFilterSet<Quaternion> cameraSettingsRotationFilterSet = new DataFilterSet<Quaternion>();

        /// <summary>
        /// The camera tracking axes position X mode.
        /// </summary>
        private int cameraTrackingAxesPositionXMode;

        /// <summary>
        /// The camera tracking axes position Y mode.
        /// </summary>
        private int cameraTrackingAxesPositionYMode;

        /// <summary>
        /// The camera tracking axes position Z mode.
        /// </summary>
        private int cameraTrackingAxesPositionZMode;

        /// <summary>
        /// The camera tracking axes rotation X mode.
        /// </summary>
        private int cameraTrackingAxesRotationXMode;

        /// <summary>
        /// The camera tracking axes rotation Y mode.
        /// </summary>
        private int cameraTrackingAxesRotationYMode;

        /// <summary>
        /// The camera tracking axes rotation Z mode.
        /// </summary>
        private int cameraTrackingAxesRotationZMode;

        /// <summary>
        /// The camera tracking scale position X factor.
        /// </summary>
        private float cameraTrackingScalePositionX;

        /// <summary>
        /// The camera tracking scale position Y factor.
        /// </summary>
        private float cameraTrackingScalePositionY;

        /// <summary>
        /// The camera tracking scale position Z factor.
        /// </summary>
        private float cameraTrackingScalePositionZ;

        /// <summary>
        /// The camera tracking scale rotation X factor.
        /// </summary>
        private float cameraTrackingScaleRotationX;

        /// <summary>
        /// The camera tracking scale rotation Y factor.
        /// </summary>
        private float cameraTrackingScaleRotationY;

        /// <summary>
        /// The camera tracking scale rotation Z factor.
        /// </summary>
        private float cameraTrackingScaleRotationZ;

        /// <summary>
        /// The camera tracking offset position.
        /// </summary>
        private Vector3 cameraTrackingOffsetPosition = Vector3.Zero;

        /// <summary>
        /// The camera tracking offset rotation.
        /// </summary>
        private Quaternion cameraTrackingOffsetRotation = Quaternion.Identity;

        /// <summary>
        /// The camera space offset position.
        /// </summary>
        private Vector3 cameraSpaceOffsetPosition = Vector3.Zero;

        /// <summary>
        /// The camera space offset rotation.
        /// </summary>
        private Quaternion cameraSpaceOffsetRotation = Quaternion.Identity;

        /// <summary>
        /// The camera tracking tool offset position.
        /// </summary>
        private Vector3 cameraTrackingToolOffsetPosition = Vector3.Zero;

        /// <summary>
        /// The camera tracking tool offset rotation.
        /// </summary>
        private Quaternion cameraTrackingToolOffsetRotation = Quaternion.Identity;

        /// <summary>
        /// The camera tracking tool title preset list.
        /// </summary>
        private List<string> cameraTrackingToolTitlePresetList = new List<string>();

        /// <summary>
        /// The camera tracking tool offset position preset list.
        /// </summary>
        private List<Vector3> cameraTrackingToolPositionPresetList = new List<Vector3>();

        /// <summary>
        /// The camera tracking tool offset Euler angles preset list.
        /// </summary>
        private List<Vector3> cameraTrackingToolRotationEulerAnglesPresetList = new List<Vector3>();

        /// <summary>
        /// The reference input data sync mode.
        /// </summary>
        private int referenceInputDataSyncMode;

        /// <summary>
        /// The reference input SDI video input timecode mode.
        /// </summary>
        private int referenceInputSDIVideoInputTimecodeMode;

        /// <summary>
        /// The video capture video input device.
        /// </summary>
        private string videoCaptureVideoInputDevice;

        /// <summary>
        /// The video capture video input mode.
        /// </summary>
        private string videoCaptureVideoInputMode;

        /// <summary>
        /// The video capture reference input device.
        /// </summary>
        private string videoCaptureReferenceInputDevice;

        /// <summary>
        /// The video capture reference input mode.
        /// </summary>
        private string videoCaptureReferenceInputMode;

        #endregion Trading Fields - Data

        #region Trading Fields - Tab

        /// <summary>
        /// The Zoom-Focus proximate delta.
        /// </summary>
        private const float zoomFocusProximateDelta = 0.01f;

        #endregion Trading Fields - Tab

        #region Trading Fields - Calibration

        /// <summary>
        /// The camera calibrator.
        /// </summary>
        private CameraCalibration cameraCalibration;

        /// <summary>
        /// The lens distortion image list.
        /// </summary>
        private List<Bitmap> distortionBitmapList = new List<Bitmap>();

        /// <summary>
        /// The target connected point list.
        /// </summary>
        private List<List<Vector3>> targetConnectedPointList = new List<List<Vector3>>();

        /// <summary>
        /// The space connected point list.
        /// </summary>
        private List<List<Vector3>> spaceConnectedPointList = new List<List<Vector3>>();

        /// <summary>
        /// The lens chessboard width.
        /// </summary>
        private int lensChessboardWidth;

        /// <summary>
        /// The lens chessboard height.
        /// </summary>
        private int lensChessboardHeight;

        /// <summary>
        /// The lens chessboard size.
        /// </summary>
        private Size lensChessboardSize = new Size();

        /// <summary>
        /// The lens calibration mode.
        /// </summary>
        private int lensCalibrationMode;

        /// <summary>
        /// The lens calibration type.
        /// </summary>
        private LensCalibrationType lensCalibrationType = LensCalibrationType.DynamicSquareSize;

        /// <summary>
        /// The camera position target point list.
        /// </summary>
        private List<Vector3> cameraPositionTargetPointList = new List<Vector3>();

        /// <summary>
        /// The camera position tracker position list.
        /// </summary>
        private List<Vector3> cameraPositionTrackerPositionList = new List<Vector3>();

        /// <summary>
        /// The camera position tracker rotation list.
        /// </summary>
        private List<Quaternion> cameraPositionTrackerRotationList = new List<Quaternion>();

        /// <summary>
        /// The initial position target point list.
        /// </summary>
        private List<Vector3> initialPositionTargetPointList = new List<Vector3>();

        /// <summary>
        /// The initial position tracker position list.
        /// </summary>
        private List<Vector3> initialPositionTrackerPositionList = new List<Vector3>();

        /// <summary>
        /// The initial position tracker rotation list.
        /// </summary>
        private List<Quaternion> initialPositionTrackerRotationList = new List<Quaternion>();

        /// <summary>
        /// The tracking tool target point list.
        /// </summary>
        private List<Vector3> trackingToolTargetPointList = new List<Vector3>();

        /// <summary>
        /// The tracking tool tracker position list.
        /// </summary>
        private List<Vector3> trackingToolTrackerPositionList = new List<Vector3>();

        /// <summary>
        /// The tracking tool tracker rotation list.
        /// </summary>
        private List<Quaternion> trackingToolTrackerRotationList = new List<Quaternion>();

        /// <summary>
        /// The tracking offset tracker position list.
        /// </summary>
        private List<Vector3> trackingOffsetTrackerPositionList = new List<Vector3>();

        /// <summary>
        /// The tracking offset tracker rotation list.
        /// </summary>
        private List<Quaternion> trackingOffsetTrackerRotationList = new List<Quaternion>();

        #region Trading Fields - VideoCapture

        /// <summary>
        /// The video capture bitmap center pixel color.
        /// </summary>
        private Color videoCaptureBitmapCenterPixelColor;

        #endregion Trading Fields - VideoCapture

        #region Trading Fields - Lens

        /// <summary>
        /// The lens alignment search area frame width percent.
        /// </summary>
        private float lensAlignmentSearchAreaFrameWidth;

        /// <summary>
        /// The lens alignment search area square width percent.
        /// </summary>
        private float lensAlignmentSearchAreaSquareWidth;

        /// <summary>
        /// The lens alignment search color.
        /// </summary>
        private Color lensAlignmentSearchColor;

        /// <summary>
        /// The lens alignment spread color hue.
        /// </summary>
        private float lensAlignmentSpreadColorHue;

        /// <summary>
        /// The lens alignment spread color saturation.
        /// </summary>
        private float lensAlignmentSpreadColorSaturation;

        /// <summary>
        /// The lens alignment spread color value.
        /// </summary>
        private float lensAlignmentSpreadColorValue;

        /// <summary>
        /// The lens alignment calibration mode.
        /// </summary>
        private int lensAlignmentCalibrationMode;

        /// <summary>
        /// The lens alignment search position minimum count.
        /// </summary>
        private int lensAlignmentSearchPositionMinCount;

        /// <summary>
        /// The lens alignment search position maximum count.
        /// </summary>
        private int lensAlignmentSearchPositionMaxCount;

        /// <summary>
        /// The lens alignment calibrate iteration count.
        /// </summary>
        private int lensAlignmentCalibrateIterationCount;

        /// <summary>
        /// The lens alignment stream target point list.
        /// </summary>
        private List<PointF> lensAlignmentStreamTargetPointList = new List<PointF>();

        /// <summary>
        /// The lens alignment bitmap point list.
        /// </summary>
        private List<PointF> lensAlignmentBitmapPointList = new List<PointF>();

        /// <summary>
        /// The lens alignment bitmap point list count.
        /// </summary>
        private int lensAlignmentBitmapPointListCount;

        #endregion Trading Fields - Lens

        #region Trading Fields - Camera

        /// <summary>
        /// The camera alignment search area frame width percent.
        /// </summary>
        private float cameraAlignmentSearchAreaFrameWidth;

        /// <summary>
        /// The camera alignment search area square width.
        /// </summary>
        private float cameraAlignmentSearchAreaSquareWidth;

        /// <summary>
        /// The camera alignment search color.
        /// </summary>
        private Color cameraAlignmentSearchColor;

        /// <summary>
        /// The camera alignment spread color hue.
        /// </summary>
        private float cameraAlignmentSpreadColorHue;

        /// <summary>
        /// The camera alignment spread color saturation.
        /// </summary>
        private float cameraAlignmentSpreadColorSaturation;

        /// <summary>
        /// The camera alignment spread color value.
        /// </summary>
        private float cameraAlignmentSpreadColorValue;

        /// <summary>
        /// The camera alignment calibration mode.
        /// </summary>
        private int cameraAlignmentCalibrationMode;

        /// <summary>
        /// The camera alignment search position minimum count.
        /// </summary>
        private int cameraAlignmentSearchPositionMinCount;

        /// <summary>
        /// The camera alignment search position maximum count.
        /// </summary>
        private int cameraAlignmentSearchPositionMaxCount;

        /// <summary>
        /// The camera alignment calibrate iteration count.
        /// </summary>
        private int cameraAlignmentCalibrateIterationCount;

        #endregion Trading Fields - Camera

        #region Trading Fields - Environment

        /// <summary>
        /// The environment alignment search area frame width percent.
        /// </summary>
        private float environmentAlignmentSearchAreaFrameWidth;

        /// <summary>
        /// The environment alignment search area square width.
        /// </summary>
        private float environmentAlignmentSearchAreaSquareWidth;

        /// <summary>
        /// The environment alignment search color.
        /// </summary>
        private Color environmentAlignmentSearchColor;

        /// <summary>
        /// The environment alignment spread color hue.
        /// </summary>
        private float environmentAlignmentSpreadColorHue;

        /// <summary>
        /// The environment alignment spread color saturation.
        /// </summary>
        private float environmentAlignmentSpreadColorSaturation;

        /// <summary>
        /// The environment alignment spread color value.
        /// </summary>
        private float environmentAlignmentSpreadColorValue;

        /// <summary>
        /// The environment alignment search position minimum count.
        /// </summary>
        private int environmentAlignmentSearchPositionMinCount;

        /// <summary>
        /// The environment alignment search position maximum count.
        /// </summary>
        private int environmentAlignmentSearchPositionMaxCount;

        /// <summary>
        /// The environment alignment calibrate iteration count.
        /// </summary>
        private int environmentAlignmentCalibrateIterationCount;

        #endregion Trading Fields - Environment

        #region Trading Fields - CalibrationChart

        /// <summary>
        /// The calibration chart data list array.
        /// </summary>
        private List<float>[] xCalibrationChartDataListArray;

        /// <summary>
        /// The calibration chart data list array.
        /// </summary>
        private List<float>[] yCalibrationChartDataListArray;

        /// <summary>
        /// The calibration chart interpolate list array.
        /// </summary>
        private List<float>[] xCalibrationChartInterpolateListArray;

        /// <summary>
        /// The calibration chart interpolate list array.
        /// </summary>
        private List<float>[] yCalibrationChartInterpolateListArray;

        /// <summary>
        /// The calibration chart X minimum array.
        /// </summary>
        private float[] xCalibrationChartMinimumArray;

        /// <summary>
        /// The calibration chart X maximum array.
        /// </summary>
        private float[] xCalibrationChartMaximumArray;

        /// <summary>
        /// The calibration chart x range array.
        /// </summary>
        private float[] xCalibrationChartRangeArray;

        /// <summary>
        /// The calibration chart Y minimum array.
        /// </summary>
        private float[] yCalibrationChartMinimumArray;

        /// <summary>
        /// The calibration chart Y maximum array.
        /// </summary>
        private float[] yCalibrationChartMaximumArray;

        /// <summary>
        /// The calibration chart y range array.
        /// </summary>
        private float[] yCalibrationChartRangeArray;

        #endregion Trading Fields - CalibrationChart

        #region Trading Fields - ChartPreview

        /// <summary>
        /// The camera alignment position.
        /// </summary>
        private Vector3 cameraAlignmentPosition;

        /// <summary>
        /// The camera alignment rotation.
        /// </summary>
        private Quaternion cameraAlignmentRotation;

        /// <summary>
        /// The camera alignment horizontal field of view.
        /// </summary>
        private float cameraAlignmentHFOV;

        /// <summary>
        /// The environment alignment position.
        /// </summary>
        private Vector3 environmentAlignmentPosition = Vector3.Zero;

        /// <summary>
        /// The environment alignment rotation.
        /// </summary>
        private Quaternion environmentAlignmentRotation = Quaternion.Identity;

        /// <summary>
        /// The lens distortion calibration graph point array.
        /// </summary>
        private PointF[] lensDistortionCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The lens alignment calibration graph point array.
        /// </summary>
        private PointF[] lensAlignmentCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The lens adjustment calibration graph point array.
        /// </summary>
        private PointF[] lensAdjustmentCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The camera position calibration graph point array.
        /// </summary>
        private PointF[] cameraPositionCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The initial position calibration graph point array.
        /// </summary>
        private PointF[] initialPositionCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The camera alignment calibration graph point array.
        /// </summary>
        private PointF[] cameraAlignmentCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The camera adjustment calibration graph point array.
        /// </summary>
        private PointF[] cameraAdjustmentCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The focus distance calibration graph point array.
        /// </summary>
        private PointF[] focusDistanceCalibrationGraphPointArray = new PointF[0];

        /// <summary>
        /// The focus adjustment calibration graph point array.
        /// </summary>
        private PointF[] focusAdjustmentCalibrationGraphPointArray = new PointF[0];

        #endregion Trading Fields - ChartPreview
        #endregion Trading Fields - Calibration

        #region Trading Fields - Layout

        /// <summary>
        /// The lens distortion image list count.
        /// </summary>
        private int lensDistortionImageListCount;

        /// <summary>
        /// The camera position layout position selected index.
        /// </summary>
        private int cameraPositionLayoutPositionSelectedIndex;

        /// <summary>
        /// The camera reposition layout position selected index.
        /// </summary>
        private int cameraRepositionLayoutPositionSelectedIndex;

        /// <summary>
        /// The tracking console set text tick.
        /// </summary>
        private int trackingConsoleSetTextTick;

        #endregion Trading Fields - Layout

        #region Trading Fields - Network

        /// <summary>
        /// The data transform title preset list.
        /// </summary>
        private List<string> dataTransformTitlePresetList = new List<string>();

        /// <summary>
        /// The data transform axes position X preset list.
        /// </summary>      
        private List<int> dataTransformAxesPositionXPresetList = new List<int>();

        /// <summary>
        /// The data transform axes position Y preset list.
        /// </summary>
        private List<int> dataTransformAxesPositionYPresetList = new List<int>();

        /// <summary>
        /// The data transform axes position Z preset list.
        /// </summary>
        private List<int> dataTransformAxesPositionZPresetList = new List<int>();

        /// <summary>
        /// The data transform axes rotation X preset list.
        /// </summary>
        private List<int> dataTransformAxesRotationXPresetList = new List<int>();

        /// <summary>
        /// The data transform axes rotation Y preset list.
        /// </summary>
        private List<int> dataTransformAxesRotationYPresetList = new List<int>();

        /// <summary>
        /// The data transform axes rotation Z preset list.
        /// </summary>
        private List<int> dataTransformAxesRotationZPresetList = new List<int>();

        /// <summary>
        /// The data transform position scale preset list.
        /// </summary>
        private List<float> dataTransformPositionScalePresetList = new List<float>();

        /// <summary>
        /// The data transform rotation scale preset list.
        /// </summary>
        private List<float> dataTransformRotationScalePresetList = new List<float>();

        /// <summary>
        /// The client 0 UDP server.
        /// </summary>
        private UDPServer client0UDPserver;

        /// <summary>
        /// The client 1 UDP server.
        /// </summary>
        private UDPServer client1UDPserver;

        /// <summary>
        /// The client 2 UDP server.
        /// </summary>
        private UDPServer client2UDPserver;

        /// <summary>
        /// The client 0 IP address.
        /// </summary>
        private IPAddress client0IPAddress;

        /// <summary>
        /// The client 0 port number.
        /// </summary>
        private int client0Port;

        /// <summary>
        /// The client 1 IP address.
        /// </summary>
        private IPAddress client1IPAddress;

        /// <summary>
        /// The client 1 port number.
        /// </summary>
        private int client1Port;

        /// <summary>
        /// The client 2 IP address.
        /// </summary>
        private IPAddress client2IPAddress;

        /// <summary>
        /// The client 2 port number.
        /// </summary>
        private int client2Port;

        /// <summary>
        /// The client axes position X mode array.
        /// </summary>
        private int[] clientAxesPositionXModeArray = new int[4];

        /// <summary>
        /// The client axes position Y mode array.
        /// </summary>
        private int[] clientAxesPositionYModeArray = new int[4];

        /// <summary>
        /// The client axes position Z mode array.
        /// </summary>
        private int[] clientAxesPositionZModeArray = new int[4];

        /// <summary>
        /// The client axes rotation X mode array.
        /// </summary>
        private int[] clientAxesRotationXModeArray = new int[4];

        /// <summary>
        /// The client axes rotation Y mode array.
        /// </summary>
        private int[] clientAxesRotationYModeArray = new int[4];

        /// <summary>
        /// The client axes rotation Z mode array.
        /// </summary>
        private int[] clientAxesRotationZModeArray = new int[4];

        /// <summary>
        /// The client scale position X factor array.
        /// </summary>
        private float[] clientScalePositionXArray = new float[4];

        /// <summary>
        /// The client scale position Y factor array.
        /// </summary>
        private float[] clientScalePositionYArray = new float[4];

        /// <summary>
        /// The client scale position Z factor array.
        /// </summary>
        private float[] clientScalePositionZArray = new float[4];

        /// <summary>
        /// The client scale rotation X factor array.
        /// </summary>
        private float[] clientScaleRotationXArray = new float[4];

        /// <summary>
        /// The client scale rotation Y factor array.
        /// </summary>
        private float[] clientScaleRotationYArray = new float[4];

        /// <summary>
        /// The client scale rotation Z factor array.
        /// </summary>
        private float[] clientScaleRotationZArray = new float[4];

        /// <summary>
        /// The client image expand factor array.
        /// </summary>
        private float[] clientImageExpandFactorArray = new float[4];

        /// <summary>
        /// The client lens distortion mode array.
        /// </summary>
        private int[] clientLensDistortionModeArray = new int[4];

        /// <summary>
        /// The client camera ID array.
        /// </summary>
        private int[] clientCameraIdArray = new int[4];

        /// <summary>
        /// The client protocol mode array.
        /// </summary>
        private int[] clientProtocolModeArray = new int[4];

        #endregion Trading Fields - Network

        #region Trading Fields - Settings

        /// <summary>
        /// The sensor pixel width.
        /// </summary>
        private int sensorPixelWidth;

        /// <summary>
        /// The sensor pixel height.
        /// </summary>
        private int sensorPixelHeight;

        /// <summary>
        /// The sensor matrix width.
        /// </summary>
        private float sensorMatrixWidth;

        /// <summary>
        /// The sensor matrix height.
        /// </summary>
        private float sensorMatrixHeight;

        /// <summary>
        /// The camera sensitivity ISO.
        /// </summary>
        private int cameraISO;

        /// <summary>
        /// The camera aperture.
        /// </summary>
        private float cameraAperture;

        /// <summary>
        /// The camera shutter speed.
        /// </summary>
        private float cameraShutterSpeed;

        /// <summary>
        /// The camera diaphragm blade count.
        /// </summary>
        private int cameraDiaphragmBladeCount;

        /// <summary>
        /// The camera settings offset position.
        /// </summary>
        private Vector3 cameraSettingsOffsetPosition = Vector3.Zero;

        /// <summary>
        /// The camera settings offset rotation.
        /// </summary>
        private Quaternion cameraSettingsOffsetRotation = Quaternion.Identity;

        /// <summary>
        /// The image crop factor.
        /// </summary>
        private float imageCropFactor;

        #endregion Trading Fields - Settings

        #region Trading Fields - DataStream

        /// <summary>
        /// The tracking frame sync timeout [ms].
        /// </summary>
        private int trackingFrameSyncTimeout;

        /// <summary>
        /// The reference sync timeout [ms].
        /// </summary>
        private int referenceSyncTimeout;

        /// <summary>
        /// Is the data stream active.
        /// </summary>
        private bool isDataStreamActive;

        /// <summary>
        /// Is the data record active.
        /// </summary>
        private bool isDataRecordActive;

        /// <summary>
        /// The data record create date time.
        /// </summary>
        private DateTime dataRecordCreateDateTime;

        /// <summary>
        /// The data stream object array.
        /// </summary>
        private object[][] dataStreamObjectArray = new object[15][];

        /// <summary>
        /// The data stream byte array list.
        /// </summary>
        private List<byte[]> dataStreamByteArrayList = new List<byte[]>();

        /// <summary>
        /// The data stream frame index.
        /// </summary>
        private int dataStreamFrameIndex = 0;

        /// <summary>
        /// The data alignment_0 lens distortion.
        /// </summary>
        private Distortion dataAlignment0LensDistortion = new Distortion();

        /// <summary>
        /// The dataAlignment0 camera position.
        /// </summary>
        private Vector3 dataAlignment0CameraPosition = Vector3.Zero;

        /// <summary>
        /// The dataAlignment0 camera rotation.
        /// </summary>
        private Quaternion dataAlignment0CameraRotation = Quaternion.Identity;

        /// <summary>
        /// The dataAlignment0 camera horizontal field of view.
        /// </summary>
        private float dataAlignment0CameraHFOV = 0;

        /// <summary>
        /// The dataAlignment0 environment position.
        /// </summary>
        private Vector3 dataAlignment0EnvironmentPosition = Vector3.Zero;

        /// <summary>
        /// The dataAlignment0 environment rotation.
        /// </summary>
        private Quaternion dataAlignment0EnvironmentRotation = Quaternion.Identity;

        /// <summary>
        /// The data alignment_1 lens distortion.
        /// </summary>
        private Distortion dataAlignment1LensDistortion = new Distortion();

        /// <summary>
        /// The dataAlignment1 camera position.
        /// </summary>
        private Vector3 dataAlignment1CameraPosition = Vector3.Zero;

        /// <summary>
        /// The dataAlignment1 camera rotation.
        /// </summary>
        private Quaternion dataAlignment1CameraRotation = Quaternion.Identity;

        /// <summary>
        /// The dataAlignment1 camera horizontal field of view.
        /// </summary>
        private float dataAlignment1CameraHFOV = 0;

        /// <summary>
        /// The dataAlignment1 environment position.
        /// </summary>
        private Vector3 dataAlignment1EnvironmentPosition = Vector3.Zero;

        /// <summary>
        /// The dataAlignment1 environment rotation.
        /// </summary>
        private Quaternion dataAlignment1EnvironmentRotation = Quaternion.Identity;

        /// <summary>
        /// The data alignment_2 lens distortion.
        /// </summary>
        private Distortion dataAlignment2LensDistortion = new Distortion();

        /// <summary>
        /// The dataAlignment2 camera position.
        /// </summary>
        private Vector3 dataAlignment2CameraPosition = Vector3.Zero;

        /// <summary>
        /// The dataAlignment2 camera rotation.
        /// </summary>
        private Quaternion dataAlignment2CameraRotation = Quaternion.Identity;

        /// <summary>
        /// The dataAlignment2 camera horizontal field of view.
        /// </summary>
        private float dataAlignment2CameraHFOV = 0;

        /// <summary>
        /// The dataAlignment2 environment position.
        /// </summary>
        private Vector3 dataAlignment2EnvironmentPosition = Vector3.Zero;

        /// <summary>
        /// The dataAlignment2 environment rotation.
        /// </summary>
        private Quaternion dataAlignment2EnvironmentRotation = Quaternion.Identity;

        /// <summary>
        /// The data stream lens distortion.
        /// </summary>
        private Distortion dataStreamLensDistortion = new Distortion();

        /// <summary>
        /// The dataStream camera position.
        /// </summary>
        private Vector3 dataStreamCameraPosition = Vector3.Zero;

        /// <summary>
        /// The dataStream camera rotation.
        /// </summary>
        private Quaternion dataStreamCameraRotation = Quaternion.Identity;

        /// <summary>
        /// The dataStream camera horizontal field of view.
        /// </summary>
        private float dataStreamCameraHFOV = 0;

        /// <summary>
        /// The dataStream environment position.
        /// </summary>
        private Vector3 dataStreamEnvironmentPosition = Vector3.Zero;

        /// <summary>
        /// The dataStream environment rotation.
        /// </summary>
        private Quaternion dataStreamEnvironmentRotation = Quaternion.Identity;

        /// <summary>
        /// The data stream Stopwatch.
        /// </summary>
        private Stopwatch dataStreamStopwatch = new Stopwatch();

        /// <summary>
        /// The data stream 0 tick.
        /// </summary>
        private long dataStreamTicks0 = 0;

        /// <summary>
        /// The data stream 1 tick.
        /// </summary>
        private long dataStreamTicks1 = 0;

        /// <summary>
        /// The data stream interval tick.
        /// </summary>
        private long dataStreamInterval = 0;

        #endregion Trading Fields - DataStream

        #region Trading Fields - Calibration

        /// <summary>
        /// The zoom-focus tick period [s].
        /// </summary>
        private const float zoomFocusTickPeriod = 0.025f;

        /// <summary>
        /// The zoom-focus tick spread [s].
        /// </summary>
        private const float zoomFocusTickSpread = 0.001f;

        #region Trading Fields - VideoCapture

        /// <summary>
        /// The video capture zoom mode.
        /// </summary>
        private int videoCaptureZoomMode;

        /// <summary>
        /// The video input video capture bitmap.
        /// </summary>
        private Bitmap videoCaptureBitmap;

        #endregion Trading Fields - VideoCapture

        #endregion Trading Fields - Calibration

        #region Trading Fields - Chart

        #region Trading Fields - CalibrationChart

        /// <summary>
        /// The calibration chart type.
        /// </summary>
        private int calibrationChartType;

        /// <summary>
        /// The calibration chart axes.
        /// </summary>
        private int calibrationChartAxes;

        #endregion Trading Fields - CalibrationChart

        #region Trading Fields - ChartPreview

        /// <summary>
        /// The calibration chart left-indent [px].
        /// </summary>
        private const int calibrationChartLeftIndent = 72;

        /// <summary>
        /// The calibration chart right-indent [px].
        /// </summary>
        private const int calibrationChartRightIndent = 32;

        /// <summary>
        /// The calibration chart bottom-indent [px].
        /// </summary>
        private const int calibrationChartBottomIndent = 32;

        /// <summary>
        /// The calibration chart top-indent [px].
        /// </summary>
        private const int calibrationChartTopIndent = 32;

        /// <summary>
        /// The calibration graph left-indent [px].
        /// </summary>
        private const int calibrationGraphLeftIndent = 32;

        /// <summary>
        /// The calibration graph right-indent [px].
        /// </summary>
        private const int calibrationGraphRightIndent = 12;

        /// <summary>
        /// The calibration graph bottom-indent [px].
        /// </summary>
        private const int calibrationGraphBottomIndent = 24;

        /// <summary>
        /// The calibration graph top-indent [px].
        /// </summary>
        private const int calibrationGraphTopIndent = 12;

        #endregion Trading Fields - ChartPreview

        #endregion Trading Fields - Chart

        #region Designer Fields

        /// <summary>
        /// Container for designer-created components. These are component fields only and hold no
        /// layout; the controls themselves are created and arranged outside this file.
        /// </summary>
        private IContainer components;
        private ExtendedButton btnConfigurationTab;
        private ExtendedButton btnCameraTrackingTab;
        private ExtendedButton btnFocusEncoderTab;
        private ExtendedButton btnZoomEncoderTab;
        private ExtendedPanel pnlZoomEncoder;
        private ExtendedGroupBox gbZoomEncoderDevice;
        private ExtendedPanel pnlZoomEncoderDevice;
        private ExtendedComboBox cbZoomEncoderDevice;
        private ExtendedButton btnZoomEncoderDeviceUpdate;
        private ExtendedGroupBox gbZoomEncoderClampFilter;
        private ExtendedButton btnZoomEncoderClampFilterMinimumUpdate;
        private ExtendedButton btnZoomEncoderClampFilterMaximumUpdate;
        private ExtendedPanel pnlZoomEncoderClampFilterMaximum;
        private TextBox txtZoomEncoderClampFilterMaximum;
        private ExtendedPanel pnlZoomEncoderClampFilterMinimum;
        private TextBox txtZoomEncoderClampFilterMinimum;
        private Label lblZoomEncoderClampFilterMinimum;
        private Label lblZoomEncoderDevice;
        private ExtendedGroupBox gbZoomEncoderDelayFilter;
        private Label lblZoomEncoderDelayFilter;
        private ExtendedPanel pnlZoomEncoderDelayFilter;
        private TextBox txtZoomEncoderDelayFilter;
        private ExtendedButton btnZoomEncoderDelayFilterUpdate;
        private ExtendedPanel pnlFocusEncoder;
        private ExtendedGroupBox gbFocusEncoderDelayFilter;
        private Label lblFocusEncoderDelayFilter;
        private ExtendedPanel pnlFocusEncoderDelayFilter;
        private TextBox txtFocusEncoderDelayFilter;
        private ExtendedButton btnFocusEncoderDelayFilterUpdate;
        private ExtendedGroupBox gbFocusEncoderClampFilter;
        private Label lblFocusEncoderClampFilterMinimum;
        private ExtendedPanel pnlFocusEncoderClampFilterMinimum;
        private TextBox txtFocusEncoderClampFilterMinimum;
        private ExtendedPanel pnlFocusEncoderClampFilterMaximum;
        private TextBox txtFocusEncoderClampFilterMaximum;
        private ExtendedButton btnFocusEncoderClampFilterMaximumUpdate;
        private ExtendedButton btnFocusEncoderClampFilterMinimumUpdate;
        private ExtendedGroupBox gbFocusEncoderDevice;
        private Label lblFocusEncoderDevice;
        private ExtendedButton btnFocusEncoderDeviceUpdate;
        private ExtendedPanel pnlFocusEncoderDevice;
        private ExtendedComboBox cbFocusEncoderDevice;
        private Label lblFocusEncoderClampFilterMaximum;
        private Label lblZoomEncoderClampFilterMaximum;
        private ExtendedPanel pnlCameraTracking;
        private ExtendedGroupBox gbCameraTrackingLerpFilter;
        private Label lblCameraTrackingLerpFilter;
        private ExtendedPanel pnlCameraTrackingLerpFilter;
        private TextBox txtCameraTrackingLerpFilter;
        private ExtendedButton btnCameraTrackingLerpFilterUpdate;
        private ExtendedGroupBox gbCameraTrackingKalmanFilter;
        private ExtendedPanel pnlCameraTrackingKalmanFilterR;
        private TextBox txtCameraTrackingKalmanFilterR;
        private Label lblCameraTrackingKalmanFilterR;
        private Label lblCameraTrackingKalmanFilterQ;
        private ExtendedPanel pnlCameraTrackingKalmanFilterQ;
        private TextBox txtCameraTrackingKalmanFilterQ;
        private ExtendedButton btnCameraTrackingKalmanFilterUpdate;
        private ExtendedGroupBox gbCameraTrackingDelayFilter;
        private Label lblCameraTrackingDelayFilter;
        private ExtendedPanel pnlCameraTrackingDelayFilter;
        private TextBox txtCameraTrackingDelayFilter;
        private ExtendedButton btnCameraTrackingDelayFilterUpdate;
        private ExtendedGroupBox gbCameraTrackingDevice;
        private Label lblCameraTrackingDevice;
        private ExtendedButton btnCameraTrackingDeviceUpdate;
        private ExtendedPanel pnlCameraTrackingDevice;
        private ExtendedComboBox cbCameraTrackingDevice;
        private ExtendedButton btnEnvironmentPositionTab;
        private ExtendedButton btnTargetPointsTab;
        private ExtendedButton btnCameraPositionTab;
        private ExtendedButton btnFocusPositionTab;
        private ExtendedButton btnLensDistortionTab;
        private TableLayoutPanel tlpMainForm0;
        private TableLayoutPanel tlpMainForm2;
        private TableLayoutPanel tlpMainForm1;
        private ExtendedPanel pnlMainForm11;
        private ExtendedPanel pnlMainForm10;
        private ExtendedPanel pnlMainForm23;
        private ExtendedPanel pnlMainForm21;
        private ExtendedPanel pnlMainForm20;
        private ExtendedPanel pnlVideoInputZoom;
        private ExtendedPanel pnlDevices;
        private ExtendedButton btnCalibrationTab;
        private ExtendedButton btnDevicesTab;
        private TableLayoutPanel tlpDevices;
        private ExtendedPanel pnlDevices1;
        private ExtendedPanel pnlDevices0;
        private ExtendedGroupBox gbDevicesManagement;
        private Label lblDevicesManagement;
        private ExtendedButton btnDevicesManagementRefresh;
        private ExtendedPanel pnlCalibration;
        private TableLayoutPanel tlpCalibration;
        private ExtendedPanel pnlCalibration1;
        private ExtendedPanel pnlCalibration0;
        private TableLayoutPanel tlpDevices1;
        private ExtendedPanel pnlDevices11;
        private ExtendedPanel pnlDevices10;
        private TableLayoutPanel tlpCalibration1;
        private ExtendedPanel pnlCalibration11;
        private ExtendedPanel pnlCalibration10;
        private ExtendedButton btnTrackingTab;
        private ExtendedPanel pnlEnvironmentPosition;
        private ExtendedGroupBox gbEnvironmentPositionCalibrationData;
        private DataGridView dgvEnvironmentPositionCalibrationData;
        private ExtendedButton btnEnvironmentPositionCalibrationDataDelete;
        private Label lblEnvironmentPositionCalibrationData;
        private ExtendedGroupBox gbEnvironmentPositionLayout;
        private ExtendedPanel pnlEnvironmentPositionLayoutRightPoint;
        private ExtendedComboBox cbEnvironmentPositionLayoutRightPoint;
        private Label lblEnvironmentPositionLayoutRightPoint;
        private ExtendedPanel pnlEnvironmentPositionLayoutForwardPoint;
        private ExtendedComboBox cbEnvironmentPositionLayoutForwardPoint;
        private Label lblEnvironmentPositionLayoutForwardPoint;
        private Label lblEnvironmentPositionLayoutZeroPoint;
        private ExtendedButton btnEnvironmentPositionCalibrationAdd;
        private ExtendedPanel pnlEnvironmentPositionLayoutZeroPoint;
        private ExtendedComboBox cbEnvironmentPositionLayoutZeroPoint;
        private ExtendedButton btnVideoCaptureZoomCenter;
        private ExtendedButton btnVideoCaptureZoomRight;
        private ExtendedButton btnCalibrationDataSaveAs;
        private ExtendedPanel pnlTracking;
        private TableLayoutPanel tlpTracking;
        private ExtendedPanel pnlTracking1;
        private TableLayoutPanel tlpTracking1;
        private ExtendedPanel pnlTracking11;
        private ExtendedGroupBox gbDataTransfer;
        private ExtendedButton btnDataTransferUpdate;
        private ExtendedPanel pnlTracking10;
        private ExtendedButton btnNetwork0Tab;
        private ExtendedPanel pnlTracking0;
        private ExtendedGroupBox gbCalibrationData;
        private ExtendedButton btnCalibrationDataOpen;
        private Label lblCalibrationData;
        private ExtendedPanel pnlCalibrationData;
        private TextBox txtCalibrationData;
        private ExtendedButton btnCalibrationDataReset;
        private ExtendedGroupBox gbDevicesStatus;
        private Label lblDevicesStatusZoomEncoder;
        private Label lblDevicesStatusReferenceInput;
        private Label lblDevicesStatusVideoInput;
        private Label lblDevicesStatusCameraTracking;
        private Label lblDevicesStatusFocusEncoder;
        private ExtendedPanel pnlDevicesStatusReferenceInput;
        private TextBox txtDevicesStatusReferenceInput;
        private ExtendedPanel pnlDevicesStatusVideoInput;
        private TextBox txtDevicesStatusVideoInput;
        private ExtendedPanel pnlDevicesStatusCameraTracking;
        private TextBox txtDevicesStatusCameraTracking;
        private ExtendedPanel pnlDevicesStatusFocusEncoder;
        private TextBox txtDevicesStatusFocusEncoder;
        private ExtendedPanel pnlDevicesStatusZoomEncoder;
        private TextBox txtDevicesStatusZoomEncoder;
        private ExtendedButton btnFileInfoTab;
        private ExtendedPanel pnlFileInfo;
        private ExtendedGroupBox gbFileInfoLensProperties;
        private ExtendedButton btnFileInfoLensPropertiesUpdate;
        private ExtendedPanel pnlFileInfoLensPropertiesSerialNumber;
        private TextBox txtFileInfoLensPropertiesSerialNumber;
        private Label lblFileInfoLensPropertiesSerialNumber;
        private Label lblFileInfoLensPropertiesModel;
        private Label lblFileInfoLensPropertiesManufacturer;
        private ExtendedPanel pnlFileInfoLensPropertiesManufacturer;
        private TextBox txtFileInfoLensPropertiesManufacturer;
        private ExtendedPanel pnlFileInfoLensPropertiesModel;
        private TextBox txtFileInfoLensPropertiesModel;
        private ExtendedGroupBox gbFileInfoFileProperties;
        private ExtendedPanel pnlFileInfoFilePropertiesDescription;
        private TextBox txtFileInfoFilePropertiesDescription;
        private Label lblFileInfoFilePropertiesDescription;
        private Label lblFileInfoFilePropertiesCreateDateTime;
        private ExtendedButton btnFileInfoFilePropertiesUpdate;
        private Label lblFileInfoFilePropertiesFileVersion;
        private ExtendedPanel pnlFileInfoFilePropertiesFileVersion;
        private TextBox txtFileInfoFilePropertiesFileVersion;
        private ExtendedPanel pnlFileInfoFilePropertiesCreateDateTime;
        private TextBox txtFileInfoFilePropertiesCreateDateTime;
        private TableLayoutPanel tlpMainForm3;
        private ExtendedPanel pnlStatusBar;
        private ExtendedPanel pnlCalibrationConsole;
        private ExtendedPanel pnlTrackingConsole;
        private Label lblStatusBar;
        private ExtendedButton btnStatusBarClose;
        private ExtendedPanel pnlLensDistortion;
        private ExtendedGroupBox gbLensDistortionCalibration;
        private ExtendedButton btnLensDistortionCalibrationAdd;
        private ExtendedGroupBox gbLensDistortionCalibrationData;
        private ExtendedButton btnLensDistortionCalibrationDataClear;
        private DataGridView dgvLensDistortionCalibrationData;
        private ExtendedButton btnLensDistortionCalibrationDataDelete;
        private Label lblLensDistortionCalibrationData;
        private ExtendedGroupBox gbLensDistortionCaptureData;
        private ExtendedButton btnLensDistortionCaptureDataClear;
        private DataGridView dgvLensDistortionCaptureData;
        private ExtendedButton btnLensDistortionCaptureDataDelete;
        private Label lblLensDistortionCaptureData;
        private ExtendedGroupBox gbLensDistortionCapture;
        private ExtendedButton btnLensDistortionCaptureAdd;
        private ExtendedPanel pnlCameraPosition;
        private ExtendedGroupBox gbCameraPositionCalibration;
        private ExtendedButton btnCameraPositionCalibrationAdd;
        private ExtendedGroupBox gbCameraPositionCalibrationData;
        private ExtendedButton btnCameraPositionCalibrationDataClear;
        private DataGridView dgvCameraPositionCalibrationData;
        private ExtendedButton btnCameraPositionCalibrationDataDelete;
        private Label lblCameraPositionCalibrationData;
        private ExtendedGroupBox gbCameraPositionLayoutData;
        private DataGridView dgvCameraPositionLayoutData;
        private ExtendedButton btnCameraPositionLayoutDataClear;
        private Label lblCameraPositionLayoutData;
        private ExtendedGroupBox gbCameraPositionLayout;
        private ExtendedPanel pnlCameraPositionLayoutPosition;
        private ExtendedComboBox cbCameraPositionLayoutPosition;
        private Label lblCameraPositionLayoutPosition;
        private ExtendedButton btnCameraPositionLayoutAdd;
        private ExtendedPanel pnlFocusPosition;
        private ExtendedGroupBox gbFocusPositionCalibrationData;
        private ExtendedButton btnFocusPositionCalibrationDataClear;
        private DataGridView dgvFocusPositionCalibrationData;
        private ExtendedButton btnFocusPositionCalibrationDataDelete;
        private Label lblFocusPositionCalibrationData;
        private ExtendedGroupBox gbFocusPositionLayout;
        private Label lblFocusPositionLayoutPoint;
        private ExtendedButton btnFocusPositionCalibrationAdd;
        private ExtendedPanel pnlFocusPositionLayoutPoint;
        private ExtendedComboBox cbFocusPositionLayoutPoint;
        private ExtendedButton btnCameraSettingsTab;
        private ExtendedPanel pnlCameraSettings;
        private ExtendedButton btnTrackingToolTab;
        private ExtendedPanel pnlTrackingTool;
        private ExtendedGroupBox gbTrackingToolCalibration;
        private ExtendedGroupBox gbTrackingToolLayoutData;
        private DataGridView dgvTrackingToolLayoutData;
        private ExtendedButton btnTrackingToolLayoutDataClear;
        private Label lblTrackingToolLayoutData;
        private Label lblDataTransfer;
        private ExtendedPanel pnlTargetPoints;
        private ExtendedGroupBox gbTargetPointsCameraTracking;
        private ExtendedButton btnTargetPointsCameraTrackingUpdate;
        private ExtendedGroupBox gbTargetPointsData;
        private ExtendedButton btnTargetPointsDataClear;
        private DataGridView dgvTargetPointsData;
        private ExtendedButton btnTargetPointsDataDelete;
        private Label lblTargetPointsData;
        private ExtendedGroupBox gbTargetPointsCameraTrackingTool;
        private Label lblTargetPointsCameraTrackingToolDistance;
        private ExtendedPanel pnlTargetPointsCameraTrackingToolDistance;
        private TextBox txtTargetPointsCameraTrackingToolDistance;
        private ExtendedButton btnTargetPointsCameraTrackingToolUpdate;
        private ExtendedGroupBox gbTargetPointsTarget;
        private TableLayoutPanel tlpTargetPointsManual;
        private ExtendedPanel pnlTargetPointsTargetPositionlX;
        private TextBox txtTargetPointsTargetPositionX;
        private ExtendedPanel pnlTargetPointsTargetPositionlZ;
        private TextBox txtTargetPointsTargetPositionZ;
        private ExtendedPanel pnlTargetPointsTargetPositionlY;
        private TextBox txtTargetPointsTargetPositionY;
        private Label lblTargetPointsTargetPosition;
        private ExtendedButton btnTargetPointsTargetUpdate;
        private ExtendedGroupBox gbDataTransformDelayFilter;
        private Label lblDataTransformDelayFilter;
        private ExtendedPanel pnlDataTransformDelayFilter;
        private TextBox txtDataTransformDelayFilter;
        private ExtendedButton btnDataTransformDelayFilterUpdate;
        private ExtendedGroupBox gbZoomEncoderLerpFilter;
        private Label lblZoomEncoderLerpFilter;
        private ExtendedPanel pnlZoomEncoderLerpFilter;
        private TextBox txtZoomEncoderLerpFilter;
        private ExtendedButton btnZoomEncoderLerpFilterUpdate;
        private ExtendedGroupBox gbZoomEncoderKalmanFilter;
        private ExtendedPanel pnlZoomEncoderKalmanFilterR;
        private TextBox txtZoomEncoderKalmanFilterR;
        private Label lblZoomEncoderKalmanFilterR;
        private Label lblZoomEncoderKalmanFilterQ;
        private ExtendedPanel pnlZoomEncoderKalmanFilterQ;
        private TextBox txtZoomEncoderKalmanFilterQ;
        private ExtendedButton btnZoomEncoderKalmanFilterUpdate;
        private ExtendedGroupBox gbFocusEncoderLerpFilter;
        private Label lblFocusEncoderLerpFilter;
        private ExtendedPanel pnlFocusEncoderLerpFilter;
        private TextBox txtFocusEncoderLerpFilter;
        private ExtendedButton btnFocusEncoderLerpFilterUpdate;
        private ExtendedGroupBox gbFocusEncoderKalmanFilter;
        private ExtendedPanel pnlFocusEncoderKalmanFilterR;
        private TextBox txtFocusEncoderKalmanFilterR;
        private Label lblFocusEncoderKalmanFilterR;
        private Label lblFocusEncoderKalmanFilterQ;
        private ExtendedPanel pnlFocusEncoderKalmanFilterQ;
        private TextBox txtFocusEncoderKalmanFilterQ;
        private ExtendedButton btnFocusEncoderKalmanFilterUpdate;
        private ExtendedGroupBox gbCameraPositionCalibrationValue;
        private ExtendedButton btnCameraPositionCalibrationValueCopy;
        private ExtendedPanel pnlCameraPositionCalibrationValueFocus;
        private TextBox txtCameraPositionCalibrationValueFocus;
        private TableLayoutPanel tlpCameraPositionCalibrationValueRotation;
        private ExtendedPanel pnlCameraPositionCalibrationValueRotationX;
        private TextBox txtCameraPositionCalibrationValueRotationX;
        private TextBox txtCameraPositionCalibrationValueRotationZ;
        private ExtendedPanel pnlCameraPositionCalibrationValueRotationY;
        private TextBox txtCameraPositionCalibrationValueRotationY;
        private Label lblCameraPositionCalibrationValueFocus;
        private TableLayoutPanel tlpCameraPositionCalibrationValuePosition;
        private ExtendedPanel pnlCameraPositionCalibrationValuePositionX;
        private TextBox txtCameraPositionCalibrationValuePositionX;
        private ExtendedPanel pnlCameraPositionCalibrationValuePositionY;
        private TextBox txtCameraPositionCalibrationValuePositionY;
        private ExtendedPanel pnlCameraPositionCalibrationValuePositionZ;
        private TextBox txtCameraPositionCalibrationValuePositionZ;
        private Label lblCameraPositionCalibrationValueZoom;
        private ExtendedPanel pnlCameraPositionCalibrationValueZoom;
        private TextBox txtCameraPositionCalibrationValueZoom;
        private Label lblCameraPositionCalibrationValueRotation;
        private Label lblCameraPositionCalibrationValuePosition;
        private ExtendedButton btnCameraPositionCalibrationValueUpdate;
        private ExtendedGroupBox gbFocusPositionCalibrationValue;
        private ExtendedButton btnFocusPositionCalibrationValueCopy;
        private ExtendedPanel pnlFocusPositionCalibrationValueFocus;
        private TextBox txtFocusPositionCalibrationValueFocus;
        private Label lblFocusPositionCalibrationValueFocus;
        private Label lblFocusPositionCalibrationValueZoom;
        private ExtendedPanel pnlFocusPositionCalibrationValueZoom;
        private TextBox txtFocusPositionCalibrationValueZoom;
        private Label lblFocusPositionCalibrationValuePosition;
        private ExtendedButton btnFocusPositionCalibrationValueUpdate;
        private ExtendedGroupBox gbEnvironmentPositionCalibrationValue;
        private TableLayoutPanel tlpEnvironmentPositionCalibrationValueRotation;
        private ExtendedPanel pnlEnvironmentPositionCalibrationValueRotationX;
        private TextBox txtEnvironmentPositionCalibrationValueRotationX;
        private ExtendedPanel pnlEnvironmentPositionCalibrationValueRotationZ;
        private TextBox txtEnvironmentPositionCalibrationValueRotationZ;
        private ExtendedPanel pnlEnvironmentPositionCalibrationValueRotationY;
        private TextBox txtEnvironmentPositionCalibrationValueRotationY;
        private TableLayoutPanel tlpEnvironmentPositionCalibrationValuePosition;
        private ExtendedPanel pnlEnvironmentPositionCalibrationValuePositionX;
        private TextBox txtEnvironmentPositionCalibrationValuePositionX;
        private ExtendedPanel pnlEnvironmentPositionCalibrationValuePositionY;
        private TextBox txtEnvironmentPositionCalibrationValuePositionY;
        private ExtendedPanel pnlEnvironmentPositionCalibrationValuePositionZ;
        private TextBox txtEnvironmentPositionCalibrationValuePositionZ;
        private Label lblEnvironmentPositionCalibrationValueRotation;
        private Label lblEnvironmentPositionCalibrationValuePosition;
        private ExtendedButton btnEnvironmentPositionCalibrationValueUpdate;
        private ExtendedGroupBox gbLensDistortionCalibrationValue;
        private TableLayoutPanel tlpLensDistortionCalibrationValueP1P2Label;
        private Label lblLensDistortionCalibrationValueP2;
        private Label lblLensDistortionCalibrationValueP1;
        private TableLayoutPanel tlpLensDistortionCalibrationValueP1P2;
        private ExtendedPanel pnlLensDistortionCalibrationValueP1;
        private TextBox txtLensDistortionCalibrationValueP1;
        private ExtendedPanel pnlLensDistortionCalibrationValueP2;
        private TextBox txtLensDistortionCalibrationValueP2;
        private TableLayoutPanel tlpLensDistortionCalibrationValueFxFyLabel;
        private Label lblLensDistortionCalibrationValueFy;
        private Label lblLensDistortionCalibrationValueFx;
        private TableLayoutPanel tlpLensDistortionCalibrationValueFxFy;
        private ExtendedPanel pnlLensDistortionCalibrationValueFx;
        private TextBox txtLensDistortionCalibrationValueFx;
        private ExtendedPanel pnlLensDistortionCalibrationValueFy;
        private TextBox txtLensDistortionCalibrationValueFy;
        private TableLayoutPanel tlpLensDistortionCalibrationValueCxCyLabel;
        private Label lblLensDistortionCalibrationValueCy;
        private Label lblLensDistortionCalibrationValueCx;
        private TableLayoutPanel tlpLensDistortionCalibrationValueK1K2K3Label;
        private Label lblLensDistortionCalibrationValueK3;
        private Label lblLensDistortionCalibrationValueK2;
        private Label lblLensDistortionCalibrationValueK1;
        private ExtendedButton btnLensDistortionCalibrationValueCopy;
        private ExtendedPanel pnlLensDistortionCalibrationValueFocus;
        private TextBox txtLensDistortionCalibrationValueFocus;
        private TableLayoutPanel tlpLensDistortionCalibrationValueCxCy;
        private ExtendedPanel pnlLensDistortionCalibrationValueCx;
        private TextBox txtLensDistortionCalibrationValueCx;
        private ExtendedPanel pnlLensDistortionCalibrationValueCy;
        private TextBox txtLensDistortionCalibrationValueCy;
        private Label lblLensDistortionCalibrationValueFocus;
        private TableLayoutPanel tlpLensDistortionCalibrationValueK1K2K3;
        private ExtendedPanel pnlLensDistortionCalibrationValueK1;
        private TextBox txtLensDistortionCalibrationValueK1;
        private ExtendedPanel pnlLensDistortionCalibrationValueK2;
        private TextBox txtLensDistortionCalibrationValueK2;
        private ExtendedPanel pnlLensDistortionCalibrationValueK3;
        private TextBox txtLensDistortionCalibrationValueK3;
        private Label lblLensDistortionCalibrationValueZoom;
        private ExtendedPanel pnlLensDistortionCalibrationValueZoom;
        private TextBox txtLensDistortionCalibrationValueZoom;
        private ExtendedButton btnLensDistortionCalibrationValueUpdate;
        private ExtendedPanel pnlCameraPositionCalibrationValueHFOV;
        private TextBox txtCameraPositionCalibrationValueHFOV;
        private Label lblCameraPositionCalibrationValueHFOV;
        private ExtendedButton btnCameraRepositionTab;
        private ExtendedPanel pnlCameraReposition;
        private ExtendedGroupBox gbInitialPositionCalibrationValue;
        private ExtendedPanel pnlInitialPositionCalibrationValueFocus;
        private TextBox txtInitialPositionCalibrationValueFocus;
        private TableLayoutPanel tlpInitialPositionCalibrationValueRotation;
        private ExtendedPanel pnlInitialPositionCalibrationValueRotationX;
        private TextBox txtInitialPositionCalibrationValueRotationX;
        private ExtendedPanel pnlInitialPositionCalibrationValueRotationZ;
        private TextBox txtInitialPositionCalibrationValueRotationZ;
        private ExtendedPanel pnlInitialPositionCalibrationValueRotationY;
        private TextBox txtInitialPositionCalibrationValueRotationY;
        private Label lblInitialPositionCalibrationValueFocus;
        private TableLayoutPanel tlpInitialPositionCalibrationValuePosition;
        private ExtendedPanel pnlInitialPositionCalibrationValuePositionX;
        private TextBox txtInitialPositionCalibrationValuePositionX;
        private ExtendedPanel pnlInitialPositionCalibrationValuePositionY;
        private TextBox txtInitialPositionCalibrationValuePositionY;
        private ExtendedPanel pnlInitialPositionCalibrationValuePositionZ;
        private TextBox txtInitialPositionCalibrationValuePositionZ;
        private Label lblInitialPositionCalibrationValueZoom;
        private ExtendedPanel pnlInitialPositionCalibrationValueZoom;
        private TextBox txtInitialPositionCalibrationValueZoom;
        private Label lblInitialPositionCalibrationValueRotation;
        private Label lblInitialPositionCalibrationValuePosition;
        private ExtendedButton btnInitialPositionCalibrationValueUpdate;
        private ExtendedGroupBox gbInitialPositionCalibration;
        private ExtendedButton btnInitialPositionCalibrationAdd;
        private ExtendedGroupBox gbInitialPositionCalibrationData;
        private DataGridView dgvInitialPositionCalibrationData;
        private ExtendedButton btnInitialPositionCalibrationDataDelete;
        private Label lblInitialPositionCalibrationData;
        private ExtendedGroupBox gbInitialPositionLayoutData;
        private DataGridView dgvInitialPositionLayoutData;
        private ExtendedButton btnInitialPositionLayoutDataClear;
        private Label lblInitialPositionLayoutData;
        private ExtendedGroupBox gbInitialPositionLayout;
        private ExtendedPanel pnlInitialPositionLayoutPosition;
        private ExtendedComboBox cbInitialPositionLayoutPosition;
        private Label lblInitialPositionLayoutPosition;
        private Label lblInitialPositionLayoutNearestPoint;
        private ExtendedButton btnInitialPositionLayoutAdd;
        private ExtendedPanel pnlInitialPositionLayoutNearestPoint;
        private ExtendedComboBox cbInitialPositionLayoutNearestPoint;
        private ExtendedPanel pnlEnvironmentAdjustment;
        private ExtendedGroupBox gbEnvironmentAdjustmentValue;
        private TableLayoutPanel tlpEnvironmentAdjustmentValueRotation;
        private ExtendedPanel pnlEnvironmentAdjustmentValueRotationX;
        private TextBox txtEnvironmentAdjustmentValueRotationX;
        private ExtendedPanel pnlEnvironmentAdjustmentValueRotationZ;
        private TextBox txtEnvironmentAdjustmentValueRotationZ;
        private ExtendedPanel pnlEnvironmentAdjustmentValueRotationY;
        private TextBox txtEnvironmentAdjustmentValueRotationY;
        private TableLayoutPanel tlpEnvironmentAdjustmentValuePosition;
        private ExtendedPanel pnlEnvironmentAdjustmentValuePositionX;
        private TextBox txtEnvironmentAdjustmentValuePositionX;
        private ExtendedPanel pnlEnvironmentAdjustmentValuePositionY;
        private TextBox txtEnvironmentAdjustmentValuePositionY;
        private ExtendedPanel pnlEnvironmentAdjustmentValuePositionZ;
        private TextBox txtEnvironmentAdjustmentValuePositionZ;
        private Label lblEnvironmentAdjustmentValueRotation;
        private Label lblEnvironmentAdjustmentValuePosition;
        private ExtendedButton btnEnvironmentAdjustmentValueUpdate;
        private ExtendedGroupBox gbEnvironmentAdjustmentCalibrationValue;
        private TableLayoutPanel tlpEnvironmentAdjustmentCalibrationValueRotation;
        private ExtendedPanel pnlEnvironmentAdjustmentCalibrationValueRotationX;
        private TextBox txtEnvironmentAdjustmentCalibrationValueRotationX;
        private ExtendedPanel pnlEnvironmentAdjustmentCalibrationValueRotationZ;
        private TextBox txtEnvironmentAdjustmentCalibrationValueRotationZ;
        private ExtendedPanel pnlEnvironmentAdjustmentCalibrationValueRotationY;
        private TextBox txtEnvironmentAdjustmentCalibrationValueRotationY;
        private TableLayoutPanel tlpEnvironmentAdjustmentCalibrationValuePosition;
        private ExtendedPanel pnlEnvironmentAdjustmentCalibrationValuePositionX;
        private TextBox txtEnvironmentAdjustmentCalibrationValuePositionX;
        private ExtendedPanel pnlEnvironmentAdjustmentCalibrationValuePositionY;
        private TextBox txtEnvironmentAdjustmentCalibrationValuePositionY;
        private ExtendedPanel pnlEnvironmentAdjustmentCalibrationValuePositionZ;
        private TextBox txtEnvironmentAdjustmentCalibrationValuePositionZ;
        private Label lblEnvironmentAdjustmentCalibrationValueRotation;
        private Label lblEnvironmentAdjustmentCalibrationValuePosition;
        private ExtendedButton btnEnvironmentAdjustmentCalibrationValueUpdate;
        private ExtendedGroupBox gbEnvironmentAdjustmentCalibrationData;
        private DataGridView dgvEnvironmentAdjustmentCalibrationData;
        private ExtendedButton btnEnvironmentAdjustmentCalibrationDataDelete;
        private Label lblEnvironmentAdjustmentCalibrationData;
        private ExtendedButton btnEnvironmentAdjustmentTab;
        private ExtendedButton btnCameraAdjustmentTab;
        private ExtendedPanel pnlCameraAdjustment;
        private ExtendedGroupBox gbCameraAdjustmentCalibrationValue;
        private ExtendedButton btnCameraAdjustmentCalibrationValueCopy;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValueFocus;
        private TextBox txtCameraAdjustmentCalibrationValueFocus;
        private TableLayoutPanel tlpCameraAdjustmentCalibrationValueRotation;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValueRotationX;
        private TextBox txtCameraAdjustmentCalibrationValueRotationX;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValueRotationZ;
        private TextBox txtCameraAdjustmentCalibrationValueRotationZ;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValueRotationY;
        private TextBox txtCameraAdjustmentCalibrationValueRotationY;
        private Label lblCameraAdjustmentCalibrationValueFocus;
        private TableLayoutPanel tlpCameraAdjustmentCalibrationValuePosition;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValuePositionX;
        private TextBox txtCameraAdjustmentCalibrationValuePositionX;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValuePositionY;
        private TextBox txtCameraAdjustmentCalibrationValuePositionY;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValuePositionZ;
        private TextBox txtCameraAdjustmentCalibrationValuePositionZ;
        private Label lblCameraAdjustmentCalibrationValueZoom;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValueZoom;
        private TextBox txtCameraAdjustmentCalibrationValueZoom;
        private Label lblCameraAdjustmentCalibrationValueRotation;
        private Label lblCameraAdjustmentCalibrationValuePosition;
        private ExtendedButton btnCameraAdjustmentCalibrationValueUpdate;
        private ExtendedGroupBox gbCameraAdjustmentCalibrationData;
        private ExtendedButton btnCameraAdjustmentCalibrationDataClear;
        private DataGridView dgvCameraAdjustmentCalibrationData;
        private ExtendedButton btnCameraAdjustmentCalibrationDataDelete;
        private Label lblCameraAdjustmentCalibrationData;
        private ExtendedGroupBox gbFileInfoCameraProperties;
        private ExtendedButton btnFileInfoCameraPropertiesUpdate;
        private ExtendedPanel pnlFileInfoCameraPropertiesSerialNumber;
        private TextBox txtFileInfoCameraPropertiesSerialNumber;
        private Label lblFileInfoCameraPropertiesSerialNumber;
        private Label lblFileInfoCameraPropertiesModel;
        private Label lblFileInfoCameraPropertiesManufacturer;
        private ExtendedPanel pnlFileInfoCameraPropertiesManufacturer;
        private TextBox txtFileInfoCameraPropertiesManufacturer;
        private ExtendedPanel pnlFileInfoCameraPropertiesModel;
        private TextBox txtFileInfoCameraPropertiesModel;
        private ExtendedPanel pnlCameraPositionLayoutDistantPoint;
        private ExtendedComboBox cbCameraPositionLayoutDistantPoint;
        private Label lblCameraPositionLayoutDistantPoint;
        private Label lblCameraPositionLayoutNearestPoint;
        private ExtendedPanel pnlCameraPositionLayoutNearestPoint;
        private ExtendedComboBox cbCameraPositionLayoutNearestPoint;
        private ExtendedPanel pnlInitialPositionLayoutDistantPoint;
        private ExtendedComboBox cbInitialPositionLayoutDistantPoint;
        private Label lblInitialPositionLayoutDistantPoint;
        private ExtendedButton btnVideoCaptureZoomLeft;
        private TableLayoutPanel tlpMainForm23;
        private ExtendedPanel pnlLensDistortionCalibrationMode;
        private ExtendedComboBox cbLensDistortionCalibrationMode;
        private Label lblLensDistortionCalibrationMode;
        private ExtendedButton btnLensDistortionCalibrationDataInterpolate;
        private ExtendedButton btnCameraPositionCalibrationDataInterpolate;
        private ExtendedButton btnFocusPositionCalibrationDataInterpolate;
        private ExtendedButton btnCameraAdjustmentCalibrationDataInterpolate;
        private ExtendedButton btnZoomSettingsTab;
        private ExtendedPanel pnlZoomSettings;
        private ExtendedGroupBox gbCameraSettingsSensor;
        private ExtendedPanel pnlCameraSettingsMatrixHeight;
        private TextBox txtCameraSettingsMatrixHeight;
        private Label lblCameraSettingsMatrixHeight;
        private ExtendedPanel pnlCameraSettingsMatrixWidth;
        private TextBox txtCameraSettingsMatrixWidth;
        private Label lblCameraSettingsMatrixWidth;
        private ExtendedPanel pnlCameraSettingsPixelHeight;
        private TextBox txtCameraSettingsPixelHeight;
        private ExtendedButton btnCameraSettingsSensorUpdate;
        private Label lblCameraSettingsPixelHeight;
        private ExtendedPanel pnlCameraSettingsPixelWidth;
        private TextBox txtCameraSettingsPixelWidth;
        private Label lblCameraSettingsPixelWidth;
        private ExtendedGroupBox gbCameraSettingsImage;
        private ExtendedPanel pnlCameraSettingsShutter;
        private TextBox txtCameraSettingsShutter;
        private Label lblCameraSettingsShutter;
        private ExtendedPanel pnlCameraSettingsAperture;
        private TextBox txtCameraSettingsAperture;
        private ExtendedButton btnCameraSettingsImageUpdate;
        private Label lblCameraSettingsAperture;
        private ExtendedPanel pnlCameraSettingsIso;
        private TextBox txtCameraSettingsIso;
        private Label lblCameraSettingsIso;
        private ExtendedButton btnCameraPositionCalibrationDataExtrapolate;
        private ExtendedButton btnLensDistortionCalibrationDataExtrapolate;
        private ExtendedButton btnFocusPositionCalibrationDataExtrapolate;
        private ExtendedButton btnCameraAdjustmentCalibrationDataExtrapolate;
        private ExtendedPanel pnlConfiguration;
        private ExtendedGroupBox gbSDIGenlockReferenceInputDevice;
        private Label lblSDIGenlockReferenceInputDeviceSyncMode;
        private ExtendedButton btnSDIGenlockReferenceInputDeviceUpdate;
        private ExtendedPanel pnlSDIGenlockReferenceInputDeviceSyncMode;
        private ExtendedComboBox cbSDIGenlockReferenceInputDeviceSyncMode;
        private ExtendedGroupBox gbReferenceInputDevice;
        private Label lblReferenceInputDevice;
        private ExtendedButton btnReferenceInputDeviceUpdate;
        private ExtendedPanel pnlReferenceInputDevice;
        private ExtendedComboBox cbReferenceInputDevice;
        private ExtendedGroupBox gbVideoInputDevice;
        private Label lblVideoInputDevice;
        private ExtendedButton btnVideoInputDeviceUpdate;
        private ExtendedPanel pnlVideoInputDevice;
        private ExtendedComboBox cbVideoInputDevice;
        private ExtendedGroupBox gbOSCClientTrackingDevice;
        private Label lblOSCClientTrackingDevicePort;
        private ExtendedButton btnOSCClientTrackingDeviceUpdate;
        private ExtendedPanel pnlOSCClientTrackingDevicePort;
        private TextBox txtOSCClientTrackingDevicePort;
        private ExtendedGroupBox gbFreeDClientTrackingDevice;
        private Label lblFreeDClientTrackingDevicePort;
        private ExtendedButton btnFreeDClientTrackingDeviceUpdate;
        private ExtendedPanel pnlFreeDClientTrackingDevicePort;
        private TextBox txtFreeDClientTrackingDevicePort;
        private ExtendedGroupBox gbCameraTargetTrackingDevice;
        private Label lblCameraTargetTrackingDevice;
        private ExtendedButton btnCameraTargetTrackingDeviceUpdate;
        private ExtendedPanel pnlCameraTargetTrackingDevice;
        private ExtendedComboBox cbCameraTargetTrackingDevice;
        private ExtendedGroupBox gbZoomFocusEncoderDevice;
        private Label lblZoomFocusEncoderDevice;
        private ExtendedButton btnZoomFocusEncoderDeviceUpdate;
        private ExtendedPanel pnlZoomFocusEncoderDevice;
        private ExtendedComboBox cbZoomFocusEncoderDevice;
        private ExtendedGroupBox gbZoomEncoderMedianFilter;
        private Label lblZoomEncoderMedianFilter;
        private ExtendedPanel pnlZoomEncoderMedianFilter;
        private TextBox txtZoomEncoderMedianFilter;
        private ExtendedButton btnZoomEncoderMedianFilterUpdate;
        private ExtendedGroupBox gbZoomEncoderAverageFilter;
        private Label lblZoomEncoderAverageFilter;
        private ExtendedPanel pnlZoomEncoderAverageFilter;
        private TextBox txtZoomEncoderAverageFilter;
        private ExtendedButton btnZoomEncoderAverageFilterUpdate;
        private ExtendedGroupBox gbFocusEncoderAverageFilter;
        private Label lblFocusEncoderAverageFilter;
        private ExtendedPanel pnlFocusEncoderAverageFilter;
        private TextBox txtFocusEncoderAverageFilter;
        private ExtendedButton btnFocusEncoderAverageFilterUpdate;
        private ExtendedGroupBox gbFocusEncoderMedianFilter;
        private Label lblFocusEncoderMedianFilter;
        private ExtendedPanel pnlFocusEncoderMedianFilter;
        private TextBox txtFocusEncoderMedianFilter;
        private ExtendedButton btnFocusEncoderMedianFilterUpdate;
        private ExtendedGroupBox gbCameraTrackingAverageFilter;
        private Label lblCameraTrackingAverageFilter;
        private ExtendedPanel pnlCameraTrackingAverageFilter;
        private TextBox txtCameraTrackingAverageFilter;
        private ExtendedButton btnCameraTrackingAverageFilterUpdate;
        private ExtendedGroupBox gbCameraTrackingMedianFilter;
        private Label lblCameraTrackingMedianFilter;
        private ExtendedPanel pnlCameraTrackingMedianFilter;
        private TextBox txtCameraTrackingMedianFilter;
        private ExtendedButton btnCameraTrackingMedianFilterUpdate;
        private ExtendedPanel pnlCameraAdjustmentCalibrationValueHFOV;
        private TextBox txtCameraAdjustmentCalibrationValueHFOV;
        private Label lblCameraAdjustmentCalibrationValueHFOV;
        private ExtendedGroupBox gbTargetPointsValue;
        private TableLayoutPanel tlpTargetPointsValueSpacePosition;
        private ExtendedPanel pnlTargetPointsValueSpacePositionX;
        private TextBox txtTargetPointsValueSpacePositionX;
        private ExtendedPanel pnlTargetPointsValueSpacePositionZ;
        private TextBox txtTargetPointsValueSpacePositionZ;
        private ExtendedPanel pnlTargetPointsValueSpacePositionY;
        private TextBox txtTargetPointsValueSpacePositionY;
        private TableLayoutPanel tlpTargetPointsValueTargetPosition;
        private ExtendedPanel pnlTargetPointsValueTargetPositionX;
        private TextBox txtTargetPointsValueTargetPositionX;
        private ExtendedPanel pnlTargetPointsValueTargetPositionY;
        private TextBox txtTargetPointsValueTargetPositionY;
        private ExtendedPanel pnlTargetPointsValueTargetPositionZ;
        private TextBox txtTargetPointsValueTargetPositionZ;
        private Label lblTargetPointsValueSpacePosition;
        private Label lblTargetPointsValueTargetPosition;
        private ExtendedButton btnFocusAdjustmentTab;
        private ExtendedPanel pnlFocusAdjustment;
        private ExtendedGroupBox gbFocusAdjustmentCalibrationValue;
        private ExtendedPanel pnlFocusAdjustmentCalibrationValuePositionZ;
        private TextBox txtFocusAdjustmentCalibrationValuePositionZ;
        private Label lblFocusAdjustmentCalibrationValuePosition;
        private ExtendedButton btnFocusAdjustmentCalibrationValueCopy;
        private ExtendedPanel pnlFocusAdjustmentCalibrationValueFocus;
        private TextBox txtFocusAdjustmentCalibrationValueFocus;
        private Label lblFocusAdjustmentCalibrationValueFocus;
        private Label lblFocusAdjustmentCalibrationValueZoom;
        private ExtendedPanel pnlFocusAdjustmentCalibrationValueZoom;
        private TextBox txtFocusAdjustmentCalibrationValueZoom;
        private ExtendedButton btnFocusAdjustmentCalibrationValueUpdate;
        private ExtendedGroupBox gbFocusAdjustmentCalibrationData;
        private ExtendedButton btnFocusAdjustmentCalibrationDataExtrapolate;
        private ExtendedButton btnFocusAdjustmentCalibrationDataInterpolate;
        private ExtendedButton btnFocusAdjustmentCalibrationDataClear;
        private DataGridView dgvFocusAdjustmentCalibrationData;
        private ExtendedButton btnFocusAdjustmentCalibrationDataDelete;
        private Label lblFocusAdjustmentCalibrationData;
        private ExtendedButton btnEnvironmentAdjustmentCalibrationDataClear;
        private ExtendedButton btnEnvironmentAdjustmentCalibrationValueCopy;
        private ExtendedGroupBox gbURClientTrackingDevice;
        private Label lblURClientTrackingDeviceIPAddress;
        private ExtendedButton btnURClientTrackingDevice;
        private ExtendedPanel pnlURClientTrackingDeviceIPAddress;
        private TextBox txtURClientTrackingDeviceIPAddress;
        private ExtendedPanel pnlInitialPositionCalibrationValueHFOV;
        private TextBox txtInitialPositionCalibrationValueHFOV;
        private Label lblInitialPositionCalibrationValueHFOV;
        private ExtendedGroupBox gbCameraTrackingOffset;
        private Label lblCameraTrackingOffsetRotation;
        private TableLayoutPanel tlpCameraTrackingOffsetRotation;
        private ExtendedPanel pnlCameraTrackingOffsetRotationX;
        private TextBox txtCameraTrackingOffsetRotationX;
        private ExtendedPanel pnlCameraTrackingOffsetRotationY;
        private TextBox txtCameraTrackingOffsetRotationY;
        private ExtendedPanel pnlCameraTrackingOffsetRotationZ;
        private TextBox txtCameraTrackingOffsetRotationZ;
        private TableLayoutPanel tlpCameraTrackingOffsetPosition;
        private ExtendedPanel pnlCameraTrackingOffsetPositionX;
        private TextBox txtCameraTrackingOffsetPositionX;
        private ExtendedPanel pnlCameraTrackingOffsetPositionY;
        private TextBox txtCameraTrackingOffsetPositionY;
        private ExtendedPanel pnlCameraTrackingOffsetPositionZ;
        private TextBox txtCameraTrackingOffsetPositionZ;
        private Label lblCameraTrackingOffsetPosition;
        private ExtendedButton btnCameraTrackingOffsetUpdate;
        private ExtendedGroupBox gbCameraSpaceOffset;
        private Label lblCameraSpaceOffsetRotation;
        private TableLayoutPanel tlpCameraSpaceOffsetRotation;
        private ExtendedPanel pnlCameraSpaceOffsetRotationX;
        private TextBox txtCameraSpaceOffsetRotationX;
        private ExtendedPanel pnlCameraSpaceOffsetRotationY;
        private TextBox txtCameraSpaceOffsetRotationY;
        private ExtendedPanel pnlCameraSpaceOffsetRotationZ;
        private TextBox txtCameraSpaceOffsetRotationZ;
        private TableLayoutPanel tlpCameraSpaceOffsetPosition;
        private ExtendedPanel pnlCameraSpaceOffsetPositionX;
        private TextBox txtCameraSpaceOffsetPositionX;
        private ExtendedPanel pnlCameraSpaceOffsetPositionY;
        private TextBox txtCameraSpaceOffsetPositionY;
        private ExtendedPanel pnlCameraSpaceOffsetPositionZ;
        private TextBox txtCameraSpaceOffsetPositionZ;
        private Label lblCameraSpaceOffsetPosition;
        private ExtendedButton btnCameraSpaceOffsetUpdate;
        private ExtendedGroupBox gbTargetPointsSpace;
        private TableLayoutPanel tlpTargetPointsSpace;
        private ExtendedPanel pnlTargetPointsSpacePositionlX;
        private TextBox txtTargetPointsSpacePositionX;
        private ExtendedPanel pnlTargetPointsSpacePositionlZ;
        private TextBox txtTargetPointsSpacePositionZ;
        private ExtendedPanel pnlTargetPointsSpacePositionlY;
        private TextBox txtTargetPointsSpacePositionY;
        private Label lblTargetPointsSpacePosition;
        private ExtendedButton btnTargetPointsSpaceUpdate;
        private ExtendedButton btnSpacePointsTab;
        private ExtendedPanel pnlSpacePoints;
        private ExtendedGroupBox gbSpacePointsSpace;
        private TableLayoutPanel tlpSpacePointsSpace;
        private ExtendedPanel pnlSpacePointsSpacePositionlX;
        private TextBox txtSpacePointsSpacePositionX;
        private ExtendedPanel pnlSpacePointsSpacePositionlZ;
        private TextBox txtSpacePointsSpacePositionZ;
        private ExtendedPanel pnlSpacePointsSpacePositionlY;
        private TextBox txtSpacePointsSpacePositionY;
        private Label lblSpacePointsSpacePosition;
        private ExtendedButton btnSpacePointsSpaceUpdate;
        private ExtendedGroupBox gbSpacePointsValue;
        private TableLayoutPanel tlpSpacePointsValueSpacePosition;
        private ExtendedPanel pnlSpacePointsValueSpacePositionX;
        private TextBox txtSpacePointsValueSpacePositionX;
        private ExtendedPanel pnlSpacePointsValueSpacePositionZ;
        private TextBox txtSpacePointsValueSpacePositionZ;
        private ExtendedPanel pnlSpacePointsValueSpacePositionY;
        private TextBox txtSpacePointsValueSpacePositionY;
        private TableLayoutPanel tlpSpacePointsValueTargetPosition;
        private ExtendedPanel pnlSpacePointsValueTargetPositionX;
        private TextBox txtSpacePointsValueTargetPositionX;
        private ExtendedPanel pnlSpacePointsValueTargetPositionY;
        private TextBox txtSpacePointsValueTargetPositionY;
        private ExtendedPanel pnlSpacePointsValueTargetPositionZ;
        private TextBox txtSpacePointsValueTargetPositionZ;
        private Label lblSpacePointsValueSpacePosition;
        private Label lblSpacePointsValueTargetPosition;
        private ExtendedGroupBox gbSpacePointsData;
        private ExtendedButton btnSpacePointsDataClear;
        private DataGridView dgvSpacePointsData;
        private ExtendedButton btnSpacePointsDataDelete;
        private Label lblSpacePointsData;
        private ExtendedGroupBox gbSpacePointsTarget;
        private TableLayoutPanel tlpSpacePointsManual;
        private ExtendedPanel pnlSpacePointsTargetPositionlX;
        private TextBox txtSpacePointsTargetPositionX;
        private ExtendedPanel pnlSpacePointsTargetPositionlZ;
        private TextBox txtSpacePointsTargetPositionZ;
        private ExtendedPanel pnlSpacePointsTargetPositionlY;
        private TextBox txtSpacePointsTargetPositionY;
        private Label lblSpacePointsTargetPosition;
        private ExtendedButton btnSpacePointsTargetUpdate;
        private ExtendedButton btnVideoInputTab;
        private ExtendedPanel pnlVideoInput;
        private ExtendedGroupBox gbVideoInputDelayFilter;
        private Label lblVideoInputDelayFilter;
        private ExtendedPanel pnlVideoInputDelayFilter;
        private TextBox txtVideoInputDelayFilter;
        private ExtendedButton btnVideoInputDelayFilterUpdate;
        private ExtendedButton btnReferenceInputTab;
        private ExtendedPanel pnlReferenceInput;
        private ExtendedGroupBox gbReferenceInputSDICameraTimecodeMode;
        private Label lblReferenceInputSDICameraTimecodeMode;
        private ExtendedButton btnReferenceInputSDICameraTimecodeModeUpdate;
        private ExtendedPanel pnlReferenceInputSDICameraTimecodeMode;
        private ExtendedComboBox cbReferenceInputSDICameraTimecodeMode;
        private ExtendedButton btnVideoCaptureZoomDown;
        private ExtendedButton btnVideoCaptureZoomUp;
        private ExtendedGroupBox gbJSONClientTrackingDevice;
        private Label lblJSONClientTrackingDevicePort;
        private ExtendedButton btnJSONClientTrackingDeviceUpdate;
        private ExtendedPanel pnlJSONClientTrackingDevicePort;
        private TextBox txtJSONClientTrackingDevicePort;
        private ExtendedGroupBox gbXMLClientTrackingDevice;
        private Label lblXMLClientTrackingDevicePort;
        private ExtendedButton btnXMLClientTrackingDeviceUpdate;
        private ExtendedPanel pnlXMLClientTrackingDevicePort;
        private TextBox txtXMLClientTrackingDevicePort;
        private ExtendedButton btnFocusSettingsTab;
        private ExtendedGroupBox gbCameraSettingsAverageFilter;
        private Label lblCameraSettingsAverageFilter;
        private ExtendedPanel pnlCameraSettingsAverageFilter;
        private TextBox txtCameraSettingsAverageFilter;
        private ExtendedButton btnCameraSettingsAverageFilterUpdate;
        private ExtendedGroupBox gbCameraSettingsLerpFilter;
        private Label lblCameraSettingsLerpFilter;
        private ExtendedPanel pnlCameraSettingsLerpFilter;
        private TextBox txtCameraSettingsLerpFilter;
        private ExtendedButton btnCameraSettingsLerpFilterUpdate;
        private ExtendedGroupBox gbZoomSettingsAverageFilter;
        private Label lblZoomSettingsAverageFilter;
        private ExtendedPanel pnlZoomSettingsAverageFilter;
        private TextBox txtZoomSettingsAverageFilter;
        private ExtendedButton btnZoomSettingsAverageFilterUpdate;
        private ExtendedGroupBox gbZoomSettingsLerpFilter;
        private Label lblZoomSettingsLerpFilter;
        private ExtendedPanel pnlZoomSettingsLerpFilter;
        private TextBox txtZoomSettingsLerpFilter;
        private ExtendedButton btnZoomSettingsLerpFilterUpdate;
        private ExtendedPanel pnlFocusSettings;
        private ExtendedGroupBox gbFocusSettingsAverageFilter;
        private Label lblFocusSettingsAverageFilter;
        private ExtendedPanel pnlFocusSettingsAverageFilter;
        private TextBox txtFocusSettingsAverageFilter;
        private ExtendedButton btnFocusSettingsAverageFilterUpdate;
        private ExtendedGroupBox gbFocusSettingsLerpFilter;
        private Label lblFocusSettingsLerpFilter;
        private ExtendedPanel pnlFocusSettingsLerpFilter;
        private TextBox txtFocusSettingsLerpFilter;
        private ExtendedButton btnFocusSettingsLerpFilterUpdate;
        private ExtendedButton btnCameraAlignmentTab;
        private ExtendedPanel pnlCameraAlignment;
        private ExtendedGroupBox gbCameraAlignmentRGBColor;
        private ExtendedButton btnCameraAlignmentRGBColorPick;
        private TableLayoutPanel tlpCameraAlignmentRGBColorManual;
        private ExtendedPanel pnlCameraAlignmentRGBColorManualR;
        private TextBox txtCameraAlignmentRGBColorManualR;
        private ExtendedPanel pnlCameraAlignmentRGBColorManualB;
        private TextBox txtCameraAlignmentRGBColorManualB;
        private ExtendedPanel pnlCameraAlignmentRGBColorManualG;
        private TextBox txtCameraAlignmentRGBColorManualG;
        private Label lblCameraAlignmentRGBColor;
        private ExtendedButton btnCameraAlignmentRGBColorUpdate;
        private ExtendedGroupBox gbCameraAlignmentCalibration;
        private ExtendedButton btnCameraAlignmentCalibrationAdd;
        private ExtendedGroupBox gbCameraAlignmentCalibrationValue;
        private ExtendedPanel pnlCameraAlignmentCalibrationValueHFOV;
        private TextBox txtCameraAlignmentCalibrationValueHFOV;
        private Label lblCameraAlignmentCalibrationValueHFOV;
        private ExtendedButton btnCameraAlignmentCalibrationValueCopy;
        private ExtendedPanel pnlCameraAlignmentCalibrationValueFocus;
        private TextBox txtCameraAlignmentCalibrationValueFocus;
        private TableLayoutPanel tlpCameraAlignmentCalibrationValueRotation;
        private ExtendedPanel pnlCameraAlignmentCalibrationValueRotationX;
        private TextBox txtCameraAlignmentCalibrationValueRotationX;
        private ExtendedPanel pnlCameraAlignmentCalibrationValueRotationZ;
        private TextBox txtCameraAlignmentCalibrationValueRotationZ;
        private ExtendedPanel pnlCameraAlignmentCalibrationValueRotationY;
        private TextBox txtCameraAlignmentCalibrationValueRotationY;
        private Label lblCameraAlignmentCalibrationValueFocus;
        private TableLayoutPanel tlpCameraAlignmentCalibrationValuePosition;
        private ExtendedPanel pnlCameraAlignmentCalibrationValuePositionX;
        private TextBox txtCameraAlignmentCalibrationValuePositionX;
        private ExtendedPanel pnlCameraAlignmentCalibrationValuePositionY;
        private TextBox txtCameraAlignmentCalibrationValuePositionY;
        private ExtendedPanel pnlCameraAlignmentCalibrationValuePositionZ;
        private TextBox txtCameraAlignmentCalibrationValuePositionZ;
        private Label lblCameraAlignmentCalibrationValueZoom;
        private ExtendedPanel pnlCameraAlignmentCalibrationValueZoom;
        private TextBox txtCameraAlignmentCalibrationValueZoom;
        private Label lblCameraAlignmentCalibrationValueRotation;
        private Label lblCameraAlignmentCalibrationValuePosition;
        private ExtendedButton btnCameraAlignmentCalibrationValueUpdate;
        private ExtendedGroupBox gbCameraAlignmentCalibrationData;
        private ExtendedButton btnCameraAlignmentCalibrationDataExtrapolate;
        private ExtendedButton btnCameraAlignmentCalibrationDataInterpolate;
        private ExtendedButton btnCameraAlignmentCalibrationDataClear;
        private DataGridView dgvCameraAlignmentCalibrationData;
        private ExtendedButton btnCameraAlignmentCalibrationDataDelete;
        private Label lblCameraAlignmentCalibrationData;
        private ExtendedGroupBox gbCameraAlignmentHSVSpread;
        private TableLayoutPanel tlpCameraAlignmentHSVSpreadManual;
        private ExtendedPanel pnlCameraAlignmentHSVSpreadManualH;
        private TextBox txtCameraAlignmentHSVSpreadManualH;
        private ExtendedPanel pnlCameraAlignmentHSVSpreadManualV;
        private TextBox txtCameraAlignmentHSVSpreadManualV;
        private ExtendedPanel pnlCameraAlignmentHSVSpreadManualS;
        private TextBox txtCameraAlignmentHSVSpreadManualS;
        private Label lblCameraAlignmentHSVSpread;
        private ExtendedButton btnCameraAlignmentHSVSpreadUpdate;
        private ExtendedGroupBox gbCameraAlignmentSearchArea;
        private Label lblCameraAlignmentSearchAreaWidth;
        private ExtendedPanel pnlCameraAlignmentSearchAreaWidth;
        private TextBox txtCameraAlignmentSearchAreaWidth;
        private ExtendedButton btnCameraAlignmentSearchAreaUpdate;
        private ExtendedButton btnZoomEncoderClampFilterMinimumSet;
        private ExtendedButton btnZoomEncoderClampFilterMaximumSet;
        private ExtendedButton btnFocusEncoderClampFilterMinimumSet;
        private ExtendedButton btnFocusEncoderClampFilterMaximumSet;
        private ExtendedGroupBox gbDataTransformCropFactor;
        private ExtendedPanel pnlDataTransformCropFactor;
        private TextBox txtDataTransformCropFactor;
        private ExtendedButton btnDataTransformCropFactor;
        private Label lblDataTransformCropFactor;
        private ExtendedPanel pnlCameraAlignmentCalibrationMode;
        private ExtendedComboBox cbCameraAlignmentCalibrationMode;
        private Label lblCameraAlignmentCalibrationMode;
        private ExtendedGroupBox gbLensDistortionUsage;
        private ExtendedButton btnLensDistortionUsageUpdate;
        private ExtendedPanel pnlLensDistortionUsageMode;
        private ExtendedComboBox cbLensDistortionUsageMode;
        private Label lblLensDistortionUsageMode;
        private ExtendedGroupBox gbCameraPositionUsage;
        private ExtendedButton btnCameraPositionUsageUpdate;
        private ExtendedPanel pnlCameraPositionUsageMode;
        private ExtendedComboBox cbCameraPositionUsageMode;
        private Label lblCameraPositionUsageMode;
        private ExtendedGroupBox gbCameraAlignmentUsage;
        private ExtendedButton btnCameraAlignmentUsageUpdate;
        private ExtendedPanel pnlCameraAlignmentUsageMode;
        private ExtendedComboBox cbCameraAlignmentUsageMode;
        private Label lblCameraAlignmentUsageMode;
        private ExtendedGroupBox gbCameraAdjustmentUsage;
        private ExtendedButton btnCameraAdjustmentUsageUpdate;
        private ExtendedPanel pnlCameraAdjustmentUsageMode;
        private ExtendedComboBox cbCameraAdjustmentUsageMode;
        private Label lblCameraAdjustmentUsageMode;
        private ExtendedGroupBox gbFocusPositionUsage;
        private ExtendedButton btnFocusPositionUsageUpdate;
        private ExtendedPanel pnlFocusPositionUsageMode;
        private ExtendedComboBox cbFocusPositionUsageMode;
        private Label lblFocusPositionUsageMode;
        private ExtendedGroupBox gbFocusAdjustmentUsage;
        private ExtendedButton btnFocusAdjustmentUsageUpdate;
        private ExtendedPanel pnlFocusAdjustmentUsageMode;
        private ExtendedComboBox cbFocusAdjustmentUsageMode;
        private Label lblFocusAdjustmentUsageMode;
        private ExtendedGroupBox gbCameraTrackingToolOffsetPreset;
        private ExtendedPanel pnlCameraTrackingToolOffsetPreset;
        private ExtendedComboBox cbCameraTrackingToolOffsetPreset;
        private Label lblCameraTrackingToolOffsetPreset;
        private ExtendedButton btnCameraTrackingToolOffsetPresetApply;
        private ExtendedGroupBox gbCameraTrackingToolOffset;
        private TableLayoutPanel tlpCameraTrackingToolOffsetRotation;
        private ExtendedPanel pnlCameraTrackingToolOffsetRotationX;
        private TextBox txtCameraTrackingToolOffsetRotationX;
        private ExtendedPanel pnlCameraTrackingToolOffsetRotationZ;
        private TextBox txtCameraTrackingToolOffsetRotationZ;
        private ExtendedPanel pnlCameraTrackingToolOffsetRotationY;
        private TextBox txtCameraTrackingToolOffsetRotationY;
        private TableLayoutPanel tlpCameraTrackingToolOffsetPosition;
        private ExtendedPanel pnlCameraTrackingToolOffsetPositionX;
        private TextBox txtCameraTrackingToolOffsetPositionX;
        private ExtendedPanel pnlCameraTrackingToolOffsetPositionY;
        private TextBox txtCameraTrackingToolOffsetPositionY;
        private ExtendedPanel pnlCameraTrackingToolOffsetPositionZ;
        private TextBox txtCameraTrackingToolOffsetPositionZ;
        private Label lblCameraTrackingToolOffsetRotation;
        private Label lblCameraTrackingToolOffsetPosition;
        private ExtendedButton btnCameraTrackingTooOffsetlUpdate;
        private ExtendedGroupBox gbCameraAxesTransform;
        private TableLayoutPanel tlpCameraAxesRotation;
        private ExtendedPanel pnlCameraAxesRotationX;
        private ExtendedComboBox cbCameraAxesRotationX;
        private ExtendedPanel pnlCameraAxesRotationZ;
        private ExtendedComboBox cbCameraAxesRotationZ;
        private ExtendedPanel pnlCameraAxesRotationY;
        private ExtendedComboBox cbCameraAxesRotationY;
        private Label lblCameraAxesRotation;
        private TableLayoutPanel tlpCameraAxesPosition;
        private ExtendedPanel pnlCameraAxesPositionX;
        private ExtendedComboBox cbCameraAxesPositionX;
        private ExtendedPanel pnlCameraAxesPositionZ;
        private ExtendedComboBox cbCameraAxesPositionZ;
        private ExtendedPanel pnlCameraAxesPositionY;
        private ExtendedComboBox cbCameraAxesPositionY;
        private Label lblCameraAxesPosition;
        private ExtendedButton btnCameraAxesUpdate;
        private ExtendedGroupBox gbCameraScaleFactor;
        private Label lblCameraScaleFactorRotation;
        private TableLayoutPanel tlpCameraScaleFactorRotation;
        private ExtendedPanel pnlCameraScaleFactorRotationX;
        private TextBox txtCameraScaleFactorRotationX;
        private ExtendedPanel pnlCameraScaleFactorRotationY;
        private TextBox txtCameraScaleFactorRotationY;
        private ExtendedPanel pnlCameraScaleFactorRotationZ;
        private TextBox txtCameraScaleFactorRotationZ;
        private TableLayoutPanel tlpCameraScaleFactorPosition;
        private ExtendedPanel pnlCameraScaleFactorPositionX;
        private TextBox txtCameraScaleFactorPositionX;
        private ExtendedPanel pnlCameraScaleFactorPositionY;
        private TextBox txtCameraScaleFactorPositionY;
        private ExtendedPanel pnlCameraScaleFactorPositionZ;
        private TextBox txtCameraScaleFactorPositionZ;
        private Label lblCameraScaleFactorPosition;
        private ExtendedButton btnCameraScaleFactorUpdate;
        private ExtendedButton btnStatusBarMinimize;
        private Label lblCameraAlignmentSearchAreaFrameWidth;
        private ExtendedPanel pnlCameraAlignmentSearchAreaFrameWidth;
        private TextBox txtCameraAlignmentSearchAreaFrameWidth;
        private DataGridViewTextBoxColumn dgvCameraAlignmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvCameraAlignmentCalibrationDataData;
        private DataGridViewTextBoxColumn dgvSpacePointsDataIndex;
        private DataGridViewTextBoxColumn dgvSpacePointsDataData;
        private DataGridViewTextBoxColumn dgvFocusAdjustmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvFocusAdjustmentCalibrationDataData;
        private DataGridViewTextBoxColumn dgvCameraAdjustmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvCameraAdjustmentCalibrationDataData;
        private DataGridViewTextBoxColumn dgvEnvironmentAdjustmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvEnvironmentAdjustmentCalibrationDataData;
        private DataGridViewTextBoxColumn dgvInitialPositionCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvInitialPositionCalibrationDataData;
        private DataGridViewTextBoxColumn dgvInitialPositionLayoutDataIndex;
        private DataGridViewTextBoxColumn dgvInitialPositionLayoutDataData;
        private DataGridViewTextBoxColumn dgvTargetPointsDataIndex;
        private DataGridViewTextBoxColumn dgvTargetPointsDataData;
        private DataGridViewTextBoxColumn dgvTrackingToolLayoutDataIndex;
        private DataGridViewTextBoxColumn dgvTrackingToolLayoutDataData;
        private DataGridViewTextBoxColumn dgvFocusPositionCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvFocusPositionCalibrationDataData;
        private DataGridViewTextBoxColumn dgvCameraPositionCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvCameraPositionCalibrationDataData;
        private DataGridViewTextBoxColumn dgvCameraPositionLayoutDataIndex;
        private DataGridViewTextBoxColumn dgvCameraPositionLayoutDataData;
        private DataGridViewTextBoxColumn dgvLensDistortionCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvLensDistortionCalibrationDataData;
        private DataGridViewTextBoxColumn dgvEnvironmentPositionCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvEnvironmentPositionCalibrationDataData;
        private DataGridViewTextBoxColumn dgvLensDistortionCaptureDataIndex;
        /// <summary>
        /// This is the only image column among the grid columns; every other grid shows an index
        /// column and a text data column.
        /// </summary>
        private DataGridViewImageColumn dgvLensDistortionCaptureDataData;
        private ExtendedGroupBox gbTargetPointsTargetImport;
        private ExtendedButton btnTargetPointsTargetImport;
        private ExtendedGroupBox gbTargetPointsSpaceImport;
        private ExtendedButton btnTargetPointsSpaceImport;
        private ExtendedGroupBox gbCameraPositionInterpolation;
        private ExtendedButton btnCameraPositionInterpolationChart;
        private ExtendedPanel pnlCameraPositionInterpolationMode;
        private ExtendedComboBox cbCameraPositionInterpolationMode;
        private Label lblCameraPositionInterpolationMode;
        private ExtendedGroupBox gbLensDistortionInterpolation;
        private ExtendedPanel pnlLensDistortionInterpolationMode;
        private ExtendedComboBox cbLensDistortionInterpolationMode;
        private Label lblLensDistortionInterpolationMode;
        private ExtendedGroupBox gbCameraAlignmentInterpolation;
        private ExtendedButton btnCameraAlignmentInterpolationChart;
        private ExtendedPanel pnlCameraAlignmentInterpolationMode;
        private ExtendedComboBox cbCameraAlignmentInterpolationMode;
        private Label lblCameraAlignmentInterpolationMode;
        private ExtendedGroupBox gbCameraAdjustmentInterpolation;
        private ExtendedButton btnCameraAdjustmentInterpolationChart;
        private ExtendedPanel pnlCameraAdjustmentInterpolationMode;
        private ExtendedComboBox cbCameraAdjustmentInterpolationMode;
        private Label lblCameraAdjustmentInterpolationMode;
        private ExtendedGroupBox gbFocusPositionInterpolation;
        private ExtendedButton btnFocusPositionInterpolationChart;
        private ExtendedPanel pnlFocusPositionInterpolationMode;
        private ExtendedComboBox cbFocusPositionInterpolationMode;
        private Label lblFocusPositionInterpolationMode;
        private ExtendedGroupBox gbFocusAdjustmentInterpolation;
        private ExtendedButton btnFocusAdjustmentInterpolationChart;
        private ExtendedPanel pnlFocusAdjustmentInterpolationMode;
        private ExtendedComboBox cbFocusAdjustmentInterpolationMode;
        private Label lblFocusAdjustmentInterpolationMode;
        private ExtendedButton btnCalibrationChartsTab;
        private ExtendedPanel pnlCalibrationCharts;
        private ExtendedGroupBox gbCalibrationCharts;
        private ExtendedPanel pnlCalibrationChartsAxes;
        private ExtendedComboBox cbCalibrationChartsAxes;
        private Label lblCalibrationChartsAxes;
        private ExtendedPanel pnlCalibrationChartsType;
        private ExtendedComboBox cbCalibrationChartsType;
        private Label lblCalibrationChartsType;
        private ExtendedButton btnCalibrationChartsUpdate;
        private ExtendedPanel pnlFocusPositionCalibrationValuePosition;
        private TextBox txtFocusPositionCalibrationValuePosition;
        private ExtendedButton btnNetwork2Tab;
        private ExtendedButton btnNetwork1Tab;
        /// <summary>
        /// Network tabs 0 to 2 each carry a UDP address and port group, which lines up with the
        /// three client UDP servers and the length-3 client settings arrays.
        /// </summary>
        private ExtendedPanel pnlNetwork0;
        private ExtendedGroupBox gbNetwork0Data;
        private Label lblNetwork0DataCameraId;
        private ExtendedPanel pnlNetwork0DataCameraId;
        private TextBox txtNetwork0DataCameraId;
        private Label lblNetwork0DataProtocol;
        private ExtendedButton btnNetwork0DataUpdate;
        private ExtendedPanel pnlNetwork0DataProtocol;
        private ExtendedComboBox cbNetwork0DataProtocol;
        private ExtendedGroupBox gbNetwork0ImageTransform;
        private ExtendedPanel pnlNetwork0ImageTransformLens;
        private ExtendedComboBox cbNetwork0ImageTransformLens;
        private Label lblNetwork0ImageTransformLens;
        private ExtendedPanel pnlNetwork0ImageTransformExpand;
        private TextBox txtNetwork0ImageTransformExpand;
        private ExtendedButton btnNetwork0ImageTransformUpdate;
        private Label lblNetwork0ImageTransformExpand;
        /// <summary>
        /// The UDP group pairs with client0IPAddress and client0Port; tabs 1 and 2 mirror it for
        /// clients 1 and 2.
        /// </summary>
        private ExtendedGroupBox gbNetwork0UDP;
        private TableLayoutPanel tlpNetwork0UDP;
        private ExtendedPanel pnlNetwork0UDPIP;
        private TextBox txtNetwork0UDPIPAddress;
        private ExtendedPanel pnlNetwork0UDPPort;
        private TextBox txtNetwork0UDPPort;
        private ExtendedButton btnNetwork0UDPUpdate;
        private ExtendedGroupBox gbNetwork0DataTransform;
        private ExtendedPanel pnlNetwork0DataTransform;
        private ExtendedComboBox cbNetwork0DataTransformPreset;
        private Label lblNetwork0DataTransform;
        private ExtendedButton btnNetwork0DataTransform;
        private ExtendedGroupBox gbNetwork0Scale;
        private ExtendedPanel pnlNetwork0ScaleRotation;
        private TextBox txtNetwork0ScaleRotation;
        private Label lblNetwork0ScaleRotation;
        private Label lblNetwork0ScalePosition;
        private ExtendedPanel pnlNetwork0ScalePosition;
        private TextBox txtNetwork0ScalePosition;
        private ExtendedButton btnNetwork0ScaleUpdate;
        private ExtendedGroupBox gbNetwork0AxesTransform;
        private TableLayoutPanel tlpDataTransformAxesRotation;
        private ExtendedPanel pnlNetwork0AxesTransformRotationX;
        private ExtendedComboBox cbNetwork0AxesTransformRotationX;
        private ExtendedPanel pnlNetwork0AxesTransformRotationZ;
        private ExtendedComboBox cbNetwork0AxesTransformRotationZ;
        private ExtendedPanel pnlNetwork0AxesTransformRotationY;
        private ExtendedComboBox cbNetwork0AxesTransformRotationY;
        private Label lblNetwork0AxesTransformRotation;
        private TableLayoutPanel tlpNetwork0AxesTransformPosition;
        private ExtendedPanel pnlNetwork0AxesTransformPositionX;
        private ExtendedComboBox cbNetwork0AxesTransformPositionX;
        private ExtendedPanel pnlNetwork0AxesTransformPositionZ;
        private ExtendedComboBox cbNetwork0AxesTransformPositionZ;
        private ExtendedPanel pnlNetwork0AxesTransformPositionY;
        private ExtendedComboBox cbNetwork0AxesTransformPositionY;
        private Label lblNetwork0AxesTransformPosition;
        private ExtendedButton btnNetwork0AxesTransformUpdate;
        private ExtendedPanel pnlNetwork1;
        private ExtendedGroupBox gbNetwork1Data;
        private Label lblNetwork1DataCameraId;
        private ExtendedPanel pnlNetwork1DataCameraId;
        private TextBox txtNetwork1DataCameraId;
        private Label lblNetwork1DataProtocol;
        private ExtendedButton btnNetwork1DataUpdate;
        private ExtendedPanel pnlNetwork1DataProtocol;
        private ExtendedComboBox cbNetwork1DataProtocol;
        private ExtendedGroupBox gbNetwork1ImageTransform;
        private ExtendedPanel pnlNetwork1ImageTransformLens;
        private ExtendedComboBox cbNetwork1ImageTransformLens;
        private Label lblNetwork1ImageTransformLens;
        private ExtendedPanel pnlNetwork1ImageTransformExpand;
        private TextBox txtNetwork1ImageTransformExpand;
        private ExtendedButton btnNetwork1ImageTransformUpdate;
        private Label lblNetwork1ImageTransformExpand;
        private ExtendedGroupBox gbNetwork1UDP;
        private TableLayoutPanel tlpNetwork1UDP;
        private ExtendedPanel pnlNetwork1UDPIP;
        private TextBox txtNetwork1UDPIPAddress;
        private ExtendedPanel pnlNetwork1UDPPort;
        private TextBox txtNetwork1UDPPort;
        private ExtendedButton btnNetwork1UDPUpdate;
        private ExtendedGroupBox gbNetwork1DataTransform;
        private ExtendedPanel pnlNetwork1DataTransform;
        private ExtendedComboBox cbNetwork1DataTransformPreset;
        private Label lblNetwork1DataTransform;
        private ExtendedButton btnNetwork1DataTransform;
        private ExtendedGroupBox gbNetwork1Scale;
        private ExtendedPanel pnlNetwork1ScaleRotation;
        private TextBox txtNetwork1ScaleRotation;
        private Label lblNetwork1ScaleRotation;
        private Label lblNetwork1ScalePosition;
        private ExtendedPanel pnlNetwork1ScalePosition;
        private TextBox txtNetwork1ScalePosition;
        private ExtendedButton btnNetwork1ScaleUpdate;
        private ExtendedGroupBox gbNetwork1AxesTransform;
        private TableLayoutPanel tableLayoutPanel1;
        private ExtendedPanel pnlNetwork1AxesTransformRotationX;
        private ExtendedComboBox cbNetwork1AxesTransformRotationX;
        private ExtendedPanel pnlNetwork1AxesTransformRotationZ;
        private ExtendedComboBox cbNetwork1AxesTransformRotationZ;
        private ExtendedPanel pnlNetwork1AxesTransformRotationY;
        private ExtendedComboBox cbNetwork1AxesTransformRotationY;
        private Label lblNetwork1AxesTransformRotation;
        private TableLayoutPanel tlpNetwork1AxesTransformPosition;
        private ExtendedPanel pnlNetwork1AxesTransformPositionX;
        private ExtendedComboBox cbNetwork1AxesTransformPositionX;
        private ExtendedPanel pnlNetwork1AxesTransformPositionZ;
        private ExtendedComboBox cbNetwork1AxesTransformPositionZ;
        private ExtendedPanel pnlNetwork1AxesTransformPositionY;
        private ExtendedComboBox cbNetwork1AxesTransformPositionY;
        private Label lblNetwork1AxesTransformPosition;
        private ExtendedButton btnNetwork1AxesTransformUpdate;
        private ExtendedPanel pnlNetwork2;
        private ExtendedGroupBox gbNetwork2Data;
        private Label lblNetwork2DataCameraId;
        private ExtendedPanel pnlNetwork2DataCameraId;
        private TextBox txtNetwork2DataCameraId;
        private Label lblNetwork2DataProtocol;
        private ExtendedButton btnNetwork2DataUpdate;
        private ExtendedPanel pnlNetwork2DataProtocol;
        private ExtendedComboBox cbNetwork2DataProtocol;
        private ExtendedGroupBox gbNetwork2ImageTransform;
        private ExtendedPanel pnlNetwork2ImageTransformLens;
        private ExtendedComboBox cbNetwork2ImageTransformLens;
        private Label lblNetwork2ImageTransformLens;
        private ExtendedPanel pnlNetwork2ImageTransformExpand;
        private TextBox txtNetwork2ImageTransformExpand;
        private ExtendedButton btnNetwork2ImageTransformUpdate;
        private Label lblNetwork2ImageTransformExpand;
        private ExtendedGroupBox gbNetwork2UDP;
        private TableLayoutPanel tlpNetwork2UDP;
        private ExtendedPanel pnlNetwork2UDPIP;
        private TextBox txtNetwork2UDPIPAddress;
        private ExtendedPanel pnlNetwork2UDPPort;
        private TextBox txtNetwork2UDPPort;
        private ExtendedButton btnNetwork2UDPUpdate;
        private ExtendedGroupBox gbNetwork2DataTransform;
        private ExtendedPanel pnlNetwork2DataTransform;
        private ExtendedComboBox cbNetwork2DataTransformPreset;
        private Label lblNetwork2DataTransform;
        private ExtendedButton btnNetwork2DataTransform;
        private ExtendedGroupBox gbNetwork2Scale;
        private ExtendedPanel pnlNetwork2ScaleRotation;
        private TextBox txtNetwork2ScaleRotation;
        private Label lblNetwork2ScaleRotation;
        private Label lblNetwork2ScalePosition;
        private ExtendedPanel pnlNetwork2ScalePosition;
        private TextBox txtNetwork2ScalePosition;
        private ExtendedButton btnNetwork2ScaleUpdate;
        private ExtendedGroupBox gbNetwork2AxesTransform;
        private TableLayoutPanel tableLayoutPanel2;
        private ExtendedPanel pnlNetwork2AxesTransformRotationX;
        private ExtendedComboBox cbNetwork2AxesTransformRotationX;
        private ExtendedPanel pnlNetwork2AxesTransformRotationZ;
        private ExtendedComboBox cbNetwork2AxesTransformRotationZ;
        private ExtendedPanel pnlNetwork2AxesTransformRotationY;
        private ExtendedComboBox cbNetwork2AxesTransformRotationY;
        private Label lblNetwork2AxesTransformRotation;
        private TableLayoutPanel tlpNetwork2AxesTransformPosition;
        private ExtendedPanel pnlNetwork2AxesTransformPositionX;
        private ExtendedComboBox cbNetwork2AxesTransformPositionX;
        private ExtendedPanel pnlNetwork2AxesTransformPositionZ;
        private ExtendedComboBox cbNetwork2AxesTransformPositionZ;
        private ExtendedPanel pnlNetwork2AxesTransformPositionY;
        private ExtendedComboBox cbNetwork2AxesTransformPositionY;
        private Label lblNetwork2AxesTransformPosition;
        private ExtendedButton btnNetwork2AxesTransformUpdate;
        private TableLayoutPanel tlpNetwork0UDPLabel;
        private Label lblNetwork0UDPIPAddress;
        private Label lblNetwork0UDPPort;
        private TableLayoutPanel tlpNetwork2UDPLabel;
        private Label lblNetwork2UDPIPAddress;
        private Label lblNetwork2UDPPort;
        private TableLayoutPanel tlpNetwork1UDPLabel;
        private Label lblNetwork1UDPIPAddress;
        private Label lblNetwork1UDPPort;
        private ExtendedPanel pnlCameraSettingsBladeCount;
        private TextBox txtCameraSettingsBladeCount;
        private Label lblCameraSettingsBladeCount;
        private ExtendedGroupBox gbOptiTrackTrackingDevice;
        private Label lblOptiTrackTrackingDeviceServerIPAddress;
        private ExtendedPanel pnlOptiTrackTrackingDeviceServerIPAddress;
        private TextBox txtOptiTrackTrackingDeviceServerIPAddress;
        private Label lblOptiTrackTrackingDeviceLocalIPAddress;
        private ExtendedPanel pnlOptiTrackTrackingDeviceLocalIPAddress;
        private TextBox txtOptiTrackTrackingDeviceLocalIPAddress;
        private Label lblOptiTrackTrackingDeviceConnectionType;
        private ExtendedButton btnOptiTrackTrackingDeviceUpdate;
        private ExtendedPanel pnlOptiTrackTrackingDeviceConnectionType;
        private ExtendedComboBox cbOptiTrackTrackingDeviceConnectionType;
        private ExtendedButton btnCameraTrackingTooOffsetSaveAs;
        private ExtendedPanel pnlEnvironmentReadjustment;
        private ExtendedGroupBox gbEnvironmentReadjustmentCalibrationValue;
        private ExtendedButton btnEnvironmentReadjustmentCalibrationValueCopy;
        private TableLayoutPanel tlpEnvironmentReadjustmentCalibrationValueSpacePosition;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValueSpacePositionX;
        private TextBox txtEnvironmentReadjustmentCalibrationValueSpacePositionX;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValueSpacePositionZ;
        private TextBox txtEnvironmentReadjustmentCalibrationValueSpacePositionZ;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValueSpacePositionY;
        private TextBox txtEnvironmentReadjustmentCalibrationValueSpacePositionY;
        private TableLayoutPanel tlpEnvironmentReadjustmentCalibrationValuePosition;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValuePositionX;
        private TextBox txtEnvironmentReadjustmentCalibrationValuePositionX;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValuePositionY;
        private TextBox txtEnvironmentReadjustmentCalibrationValuePositionY;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValuePositionZ;
        private TextBox txtEnvironmentReadjustmentCalibrationValuePositionZ;
        private Label lblEnvironmentReadjustmentCalibrationValueSpacePosition;
        private Label lblEnvironmentReadjustmentCalibrationValuePosition;
        private ExtendedButton btnEnvironmentReadjustmentCalibrationValueUpdate;
        private ExtendedGroupBox gbEnvironmentReadjustmentCalibrationData;
        private ExtendedButton btnEnvironmentReadjustmentCalibrationDataClear;
        private DataGridView dgvEnvironmentReadjustmentCalibrationData;
        private DataGridViewTextBoxColumn dgvEnvironmentReadjustmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvEnvironmentReadjustmentCalibrationDataData;
        private ExtendedButton btnEnvironmentReadjustmentCalibrationDataDelete;
        private Label lblEnvironmentReadjustmentCalibrationData;
        private ExtendedButton btnEnvironmentReadjustmentTab;
        private ExtendedButton btnEnvironmentReadjustmentCalibrationDataInterpolate;
        private ExtendedButton btnEnvironmentReadjustmentCalibrationDataExtrapolate;
        private ExtendedGroupBox gbMoSysClientTrackingDevice;
        private Label lblMoSysClientTrackingDevicePort;
        private ExtendedButton btnMoSysClientTrackingDeviceUpdate;
        private ExtendedPanel pmlMoSysClientTrackingDevicePort;
        private TextBox txtMoSysClientTrackingDevicePort;
        private Label lblEnvironmentReadjustmentCalibrationValueRotation;
        private TableLayoutPanel tlpEnvironmentReadjustmentCalibrationValueRotation;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValueRotationX;
        private TextBox txtEnvironmentReadjustmentCalibrationValueRotationX;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValueRotationY;
        private TextBox txtEnvironmentReadjustmentCalibrationValueRotationY;
        private ExtendedPanel pnlEnvironmentReadjustmentCalibrationValueRotationZ;
        private TextBox txtEnvironmentReadjustmentCalibrationValueRotationZ;
        private ExtendedGroupBox gbZoomEncoderLinearFilter;
        private ExtendedPanel pnlZoomEncoderLinearFilterMaximum;
        private TextBox txtZoomEncoderLinearFilterMaximum;
        private Label lblZoomEncoderLinearFilterMaximum;
        private Label lblZoomEncoderLinearFilterMinimum;
        private ExtendedPanel pnlZoomEncoderLinearFilterMinimum;
        private TextBox txtZoomEncoderLinearFilterMinimum;
        private ExtendedButton btnZoomEncoderLinearFilterReset;
        private ExtendedButton btnZoomEncoderLinearFilterUpdate;
        private ExtendedGroupBox gbFocusEncoderLinearFilter;
        private ExtendedPanel pnlFocusEncoderLinearFilterMaximum;
        private TextBox txtFocusEncoderLinearFilterMaximum;
        private Label lblFocusEncoderLinearFilterMaximum;
        private Label lblFocusEncoderLinearFilterMinimum;
        private ExtendedPanel pnlFocusEncoderLinearFilterMinimum;
        private TextBox txtFocusEncoderLinearFilterMinimum;
        private ExtendedButton btnFocusEncoderLinearFilterReset;
        private ExtendedButton btnFocusEncoderLinearFilterUpdate;
        private ExtendedGroupBox gbEnvironmentReadjustmentInterpolation;
        private ExtendedButton btnEnvironmentReadjustmentInterpolationUpdate;
        private ExtendedPanel pnlEnvironmentReadjustmentInterpolationMode;
        private ExtendedComboBox cbEnvironmentReadjustmentInterpolationMode;
        private Label lblEnvironmentReadjustmentInterpolationMode;
        private TableLayoutPanel tlpLensDistortionCalibrationWidthHeightLabel;
        private Label lblLensDistortionCalibrationHeight;
        private Label lblLensDistortionCalibrationWidth;
        private TableLayoutPanel tableLayoutPanel3;
        private ExtendedPanel pnlLensDistortionCalibrationWidth;
        private TextBox txtLensDistortionCalibrationWidth;
        private ExtendedPanel pnlLensDistortionCalibrationHeight;
        private TextBox txtLensDistortionCalibrationHeight;
        private ExtendedGroupBox gbVideoInputImage;
        private ExtendedPanel pnlVideoInputImageContrast;
        private TextBox txtVideoInputImageContrast;
        private Label lblVideoInputImageContrast;
        private Label lblVideoInputImageBrightness;
        private ExtendedPanel pnlVideoInputImageBrightness;
        private TextBox txtVideoInputImageBrightness;
        private ExtendedButton btnVideoInputImageUpdate;
        private ExtendedGroupBox gbTargetPointsTargetArrayPosition;
        private TableLayoutPanel tlpTargetPointsTargetCountPosition;
        private ExtendedPanel pnlTargetPointsTargetCountPositionX;
        private TextBox txtTargetPointsTargetCountPositionX;
        private ExtendedPanel pnlTargetPointsTargetCountPositionZ;
        private TextBox txtTargetPointsTargetCountPositionZ;
        private ExtendedPanel pnlTargetPointsTargetCountPositionY;
        private TextBox txtTargetPointsTargetCountPositionY;
        private Label lblTargetPointsTargetCountPosition;
        private TableLayoutPanel tlpTargetPointsTargetEndPosition;
        private ExtendedPanel pnlTargetPointsTargetEndPositionX;
        private TextBox txtTargetPointsTargetEndPositionX;
        private ExtendedPanel pnlTargetPointsTargetEndPositionZ;
        private TextBox txtTargetPointsTargetEndPositionZ;
        private ExtendedPanel pnlTargetPointsTargetEndPositionY;
        private TextBox txtTargetPointsTargetEndPositionY;
        private Label lblTargetPointsTargetEndPosition;
        private TableLayoutPanel tlpTargetPointsTargetStartPosition;
        private ExtendedPanel pnlTargetPointsTargetStartPositionX;
        private TextBox txtTargetPointsTargetStartPositionX;
        private ExtendedPanel pnlTargetPointsTargetStartPositionZ;
        private TextBox txtTargetPointsTargetStartPositionZ;
        private ExtendedPanel pnlTargetPointsTargetStartPositionY;
        private TextBox txtTargetPointsTargetStartPositionY;
        private Label lblTargetPointsTargetStartPosition;
        private ExtendedButton btnTargetPointsTargetArrayPositionUpdate;
        private ExtendedGroupBox gbTargetPointsSpaceArrayPosition;
        private TableLayoutPanel tlpTargetPointsSpaceCountPosition;
        private ExtendedPanel pnlTargetPointsSpaceCountPositionX;
        private TextBox txtTargetPointsSpaceCountPositionX;
        private ExtendedPanel pnlTargetPointsSpaceCountPositionZ;
        private TextBox txtTargetPointsSpaceCountPositionZ;
        private ExtendedPanel pnlTargetPointsSpaceCountPositionY;
        private TextBox txtTargetPointsSpaceCountPositionY;
        private Label lblTargetPointsSpaceCountPosition;
        private TableLayoutPanel tlpTargetPointsSpaceEndPosition;
        private ExtendedPanel pnlTargetPointsSpaceEndPositionX;
        private TextBox txtTargetPointsSpaceEndPositionX;
        private ExtendedPanel pnlTargetPointsSpaceEndPositionZ;
        private TextBox txtTargetPointsSpaceEndPositionZ;
        private ExtendedPanel pnlTargetPointsSpaceEndPositionY;
        private TextBox txtTargetPointsSpaceEndPositionY;
        private Label lblTargetPointsSpaceEndPosition;
        private TableLayoutPanel tlpTargetPointsSpaceStartPosition;
        private ExtendedPanel pnlTargetPointsSpaceStartPositionX;
        private TextBox txtTargetPointsSpaceStartPositionX;
        private ExtendedPanel pnlTargetPointsSpaceStartPositionZ;
        private TextBox txtTargetPointsSpaceStartPositionZ;
        private ExtendedPanel pnlTargetPointsSpaceStartPositionY;
        private TextBox txtTargetPointsSpaceStartPositionY;
        private Label lblTargetPointsSpaceStartPosition;
        private ExtendedButton btnTargetPointsSpaceArrayPositionUpdate;
        private ExtendedGroupBox gbCameraSettingsOffset;
        private Label lblCameraSettingsOffsetRotation;
        private TableLayoutPanel tlpCameraSettingsOffsetRotation;
        private ExtendedPanel pnlCameraSettingsOffsetRotationX;
        private TextBox txtCameraSettingsOffsetRotationX;
        private ExtendedPanel pnlCameraSettingsOffsetRotationY;
        private TextBox txtCameraSettingsOffsetRotationY;
        private ExtendedPanel pnlCameraSettingsOffsetRotationZ;
        private TextBox txtCameraSettingsOffsetRotationZ;
        private TableLayoutPanel tlpCameraSettingsOffsetPosition;
        private ExtendedPanel pnlCameraSettingsOffsetPositionX;
        private TextBox txtCameraSettingsOffsetPositionX;
        private ExtendedPanel pnlCameraSettingsOffsetPositionY;
        private TextBox txtCameraSettingsOffsetPositionY;
        private ExtendedPanel pnlCameraSettingsOffsetPositionZ;
        private TextBox txtCameraSettingsOffsetPositionZ;
        private Label lblCameraSettingsOffsetPosition;
        private ExtendedButton btnCameraSettingsOffsetUpdate;
        private ExtendedButton btnEnvironmentAlignmentTab;
        private ExtendedPanel pnlEnvironmentAlignment;
        private ExtendedGroupBox gbEnvironmentAlignmentInterpolation;
        private ExtendedButton btnEnvironmentAlignmentInterpolationUpdate;
        private ExtendedPanel pnlEnvironmentAlignmentInterpolationMode;
        private ExtendedComboBox cbEnvironmentAlignmentInterpolationMode;
        private Label lblEnvironmentAlignmentInterpolationMode;
        private ExtendedGroupBox gbEnvironmentAlignmentSearchArea;
        private Label lblEnvironmentAlignmentSearchAreaFrameWidth;
        private ExtendedPanel pnlEnvironmentAlignmentSearchAreaFrameWidth;
        private TextBox txtEnvironmentAlignmentSearchAreaFrameWidth;
        private Label lblEnvironmentAlignmentSearchAreaWidth;
        private ExtendedPanel pnlEnvironmentAlignmentSearchAreaWidth;
        private TextBox txtEnvironmentAlignmentSearchAreaWidth;
        private ExtendedButton btnEnvironmentAlignmentSearchAreaUpdate;
        private ExtendedGroupBox gbEnvironmentAlignmentCalibrationValue;
        private TableLayoutPanel tlpEnvironmentAlignmentCalibrationValueRotation;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValueRotationX;
        private TextBox txtEnvironmentAlignmentCalibrationValueRotationX;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValueRotationY;
        private TextBox txtEnvironmentAlignmentCalibrationValueRotationY;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValueRotationZ;
        private TextBox txtEnvironmentAlignmentCalibrationValueRotationZ;
        private Label lblEnvironmentAlignmentCalibrationValueRotation;
        private ExtendedButton btnEnvironmentAlignmentCalibrationValueCopy;
        private TableLayoutPanel tlpEnvironmentAlignmentCalibrationValueSpacePosition;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValueSpacePositionX;
        private TextBox txtEnvironmentAlignmentCalibrationValueSpacePositionX;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValueSpacePositionZ;
        private TextBox txtEnvironmentAlignmentCalibrationValueSpacePositionZ;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValueSpacePositionY;
        private TextBox txtEnvironmentAlignmentCalibrationValueSpacePositionY;
        private TableLayoutPanel tlpEnvironmentAlignmentCalibrationValuePosition;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValuePositionX;
        private TextBox txtEnvironmentAlignmentCalibrationValuePositionX;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValuePositionY;
        private TextBox txtEnvironmentAlignmentCalibrationValuePositionY;
        private ExtendedPanel pnlEnvironmentAlignmentCalibrationValuePositionZ;
        private TextBox txtEnvironmentAlignmentCalibrationValuePositionZ;
        private Label lblEnvironmentAlignmentCalibrationValueSpacePosition;
        private Label lblEnvironmentAlignmentCalibrationValuePosition;
        private ExtendedButton btnEnvironmentAlignmentCalibrationValueUpdate;
        private ExtendedGroupBox gbEnvironmentAlignmentRGBColor;
        private ExtendedButton btnEnvironmentAlignmentRGBColorPick;
        private TableLayoutPanel tlpEnvironmentAlignmentRGBColorManual;
        private ExtendedPanel pnlEnvironmentAlignmentRGBColorManualR;
        private TextBox txtEnvironmentAlignmentRGBColorManualR;
        private ExtendedPanel pnlEnvironmentAlignmentRGBColorManualB;
        private TextBox txtEnvironmentAlignmentRGBColorManualB;
        private ExtendedPanel pnlEnvironmentAlignmentRGBColorManualG;
        private TextBox txtEnvironmentAlignmentRGBColorManualG;
        private Label lblEnvironmentAlignmentRGBColor;
        private ExtendedButton btnEnvironmentAlignmentRGBColorUpdate;
        private ExtendedGroupBox gbEnvironmentAlignmentCalibrationData;
        private ExtendedButton btnEnvironmentAlignmentCalibrationDataInterpolate;
        private ExtendedButton btnEnvironmentAlignmentCalibrationDataExtrapolate;
        private ExtendedButton btnEnvironmentAlignmentCalibrationDataClear;
        private DataGridView dgvEnvironmentAlignmentCalibrationData;
        private DataGridViewTextBoxColumn dgvEnvironmentAlignmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvEnvironmentAlignmentCalibrationDataData;
        private ExtendedButton btnEnvironmentAlignmentCalibrationDataDelete;
        private Label lblEnvironmentAlignmentCalibrationData;
        private ExtendedGroupBox gbEnvironmentAlignmentCalibration;
        private ExtendedButton btnEnvironmentAlignmentCalibrationAdd;
        private ExtendedGroupBox gbEnvironmentAlignmentHSVSpread;
        private TableLayoutPanel tlpEnvironmentAlignmentHSVSpreadManual;
        private ExtendedPanel pnlEnvironmentAlignmentHSVSpreadManualH;
        private TextBox txtEnvironmentAlignmentHSVSpreadManualH;
        private ExtendedPanel pnlEnvironmentAlignmentHSVSpreadManualV;
        private TextBox txtEnvironmentAlignmentHSVSpreadManualV;
        private ExtendedPanel pnlEnvironmentAlignmentHSVSpreadManualS;
        private TextBox txtEnvironmentAlignmentHSVSpreadManualS;
        private Label lblEnvironmentAlignmentHSVSpread;
        private ExtendedButton btnEnvironmentAlignmentHSVSpreadUpdate;
        private ExtendedGroupBox gbSpacePointsSpaceArrayPosition;
        private TableLayoutPanel tlpSpacePointsSpaceCountPosition;
        private ExtendedPanel pnlSpacePointsSpaceCountPositionX;
        private TextBox txtSpacePointsSpaceCountPositionX;
        private ExtendedPanel pnlSpacePointsSpaceCountPositionZ;
        private TextBox txtSpacePointsSpaceCountPositionZ;
        private ExtendedPanel pnlSpacePointsSpaceCountPositionY;
        private TextBox txtSpacePointsSpaceCountPositionY;
        private Label lblSpacePointsSpaceCountPosition;
        private TableLayoutPanel tlpSpacePointsSpaceEndPosition;
        private ExtendedPanel pnlSpacePointsSpaceEndPositionX;
        private TextBox txtSpacePointsSpaceEndPositionX;
        private ExtendedPanel pnlSpacePointsSpaceEndPositionZ;
        private TextBox txtSpacePointsSpaceEndPositionZ;
        private ExtendedPanel pnlSpacePointsSpaceEndPositionY;
        private TextBox txtSpacePointsSpaceEndPositionY;
        private Label lblSpacePointsSpaceEndPosition;
        private TableLayoutPanel tlpSpacePointsSpaceStartPosition;
        private ExtendedPanel pnlSpacePointsSpaceStartPositionX;
        private TextBox txtSpacePointsSpaceStartPositionX;
        private ExtendedPanel pnlSpacePointsSpaceStartPositionZ;
        private TextBox txtSpacePointsSpaceStartPositionZ;
        private ExtendedPanel pnlSpacePointsSpaceStartPositionY;
        private TextBox txtSpacePointsSpaceStartPositionY;
        private Label lblSpacePointsSpaceStartPosition;
        private ExtendedButton btnSpacePointsSpaceArrayPositionUpdate;
        private ExtendedGroupBox gbSpacePointsSpaceImport;
        private ExtendedButton btnSpacePointsSpaceImport;
        private ExtendedGroupBox gbSpacePointsTargetArrayPosition;
        private TableLayoutPanel tlpSpacePointsTargetCountPosition;
        private ExtendedPanel pnlSpacePointsTargetCountPositionX;
        private TextBox txtSpacePointsTargetCountPositionX;
        private ExtendedPanel pnlSpacePointsTargetCountPositionZ;
        private TextBox txtSpacePointsTargetCountPositionZ;
        private ExtendedPanel pnlSpacePointsTargetCountPositionY;
        private TextBox txtSpacePointsTargetCountPositionY;
        private Label lblSpacePointsTargetCountPosition;
        private TableLayoutPanel tlpSpacePointsTargetEndPosition;
        private ExtendedPanel pnlSpacePointsTargetEndPositionX;
        private TextBox txtSpacePointsTargetEndPositionX;
        private ExtendedPanel pnlSpacePointsTargetEndPositionZ;
        private TextBox txtSpacePointsTargetEndPositionZ;
        private ExtendedPanel pnlSpacePointsTargetEndPositionY;
        private TextBox txtSpacePointsTargetEndPositionY;
        private Label lblSpacePointsTargetEndPosition;
        private TableLayoutPanel tlpSpacePointsTargetStartPosition;
        private ExtendedPanel pnlSpacePointsTargetStartPositionX;
        private TextBox txtSpacePointsTargetStartPositionX;
        private ExtendedPanel pnlSpacePointsTargetStartPositionZ;
        private TextBox txtSpacePointsTargetStartPositionZ;
        private ExtendedPanel pnlSpacePointsTargetStartPositionY;
        private TextBox txtSpacePointsTargetStartPositionY;
        private Label lblSpacePointsTargetStartPosition;
        private ExtendedButton btnSpacePointsTargetArrayPositionUpdate;
        private ExtendedGroupBox gbSpacePointsTargetImport;
        private ExtendedButton btnSpacePointsTargetImport;
        private ExtendedPanel pnlDevices10Splitter2;
        private ExtendedPanel pnlDevices10Splitter1;
        private ExtendedPanel pnlTracking10Splitter1;
        private ExtendedPanel pnlCalibration10Splitter6;
        private ExtendedPanel pnlCalibration10Splitter5;
        private ExtendedPanel pnlCalibration10Splitter4;
        private ExtendedPanel pnlCalibration10Splitter3;
        private ExtendedPanel pnlCalibration10Splitter2;
        private ExtendedPanel pnlCalibration10Splitter1;
        private ExtendedGroupBox gbUWPCameraDevice;
        private Label lblUWPCameraDevice;
        private ExtendedButton btnUWPCameraDeviceUpdate;
        private ExtendedPanel pnlUWPCameraDevice;
        private ExtendedComboBox cbUWPCameraDevice;
        private ExtendedGroupBox gbDSCameraDevice;
        private Label lblDSCameraDevice;
        private ExtendedButton btnDSCameraDeviceUpdate;
        private ExtendedPanel pnlDSCameraDevice;
        private ExtendedComboBox cbDSCameraDevice;
        private ExtendedGroupBox gbTrackingToolLayoutPanel;
        private ExtendedPanel pnlTrackingToolLayoutMeasurement;
        private ExtendedComboBox cbTrackingToolLayoutMeasurement;
        private ExtendedPanel pnlTrackingToolLayoutPoint;
        private ExtendedComboBox cbTrackingToolLayoutPoint;
        private Label lblTrackingToolLayoutMeasurement;
        private ExtendedButton btnTrackingToolLayoutAdd;
        private Label lblTrackingToolLayoutPoint;
        private RichTextBox rtxtCalibrationConsole;
        private RichTextBox rtxtTrackingConsole;
        private ExtendedButton btnLensDistortionInterpolationChart;
        private ExtendedButton btnLensDistortionInterpolationUpdate;
        private ExtendedButton btnLensDistortionUsageChart;
        private ExtendedButton btnCameraPositionUsageChart;
        private ExtendedButton btnCameraPositionInterpolationUpdate;
        private ExtendedButton btnCameraAlignmentInterpolationUpdate;
        private ExtendedButton btnCameraAlignmentUsageChart;
        private ExtendedButton btnCameraAdjustmentInterpolationUpdate;
        private ExtendedButton btnCameraAdjustmentUsageChart;
        private ExtendedButton btnFocusPositionInterpolationUpdate;
        private ExtendedButton btnFocusPositionUsageChart;
        private ExtendedButton btnFocusAdjustmentInterpolationUpdate;
        private ExtendedButton btnFocusAdjustmentUsageChart;
        /// <summary>
        /// These calibration picture boxes sit beside graph point arrays that start empty, so they
        /// have nothing to plot until data is added.
        /// </summary>
        private PictureBox pbLensDistortionCalibrationData;
        private PictureBox pbCameraPositionCalibrationData;
        private PictureBox pbInitialPositionCalibrationData;
        private PictureBox pbCameraAlignmentCalibrationData;
        private PictureBox pbFocusPositionCalibrationData;
        private PictureBox pbCameraAdjustmentCalibrationData;
        private PictureBox pbFocusAdjustmentCalibrationData;
        private ExtendedGroupBox gbEmulatorSyncMode;
        private Label lblEmulatorSyncMode;
        private ExtendedButton btnEmulatorSyncModeUpdate;
        private ExtendedPanel pnlEmulatorSyncMode;
        private ExtendedComboBox cbEmulatorSyncMode;
        private ExtendedPanel pnlVideoInputImageCrosshairOffset;
        private TextBox txtVideoInputImageCrosshairOffset;
        private Label lblVideoInputImageCrosshairOffset;
        private ExtendedPanel pnlVideoInputImageScaleVertical;
        private TextBox txtVideoInputImageScaleVertical;
        private Label lblVideoInputImageScaleVertical;
        private ExtendedPanel pnlVideoInputImageScaleHorizontal;
        private TextBox txtVideoInputImageScaleHorizontal;
        private Label lblVideoInputImageScaleHorizontal;
        private PictureBox pbMainForm21;
        private PictureBox pbMainForm22;
        private ExtendedGroupBox gbHRClientTrackingDevice;
        private Label lblHRClientTrackingDeviceIPAddress;
        private ExtendedButton btnHRClientTrackingDeviceUpdate;
        private ExtendedPanel pnlHRClientTrackingDeviceIPAddress;
        private TextBox txtHRClientTrackingDeviceIPAddress;
        private ExtendedPanel pnlTrackingOffset;
        private ExtendedGroupBox gbTrackingOffsetLayoutPanel;
        private ExtendedPanel pnlTrackingOffsetLayoutMeasurement;
        private ExtendedComboBox cbTrackingOffsetLayoutMeasurement;
        private Label lblTrackingOffsetLayoutMeasurement;
        private ExtendedButton btnTrackingOffsetLayoutAdd;
        private ExtendedGroupBox gbTrackingOffsetLayoutData;
        private DataGridView dgvTrackingOffsetLayoutData;
        private DataGridViewTextBoxColumn dgvTrackingOffsetLayoutDataIndex;
        private DataGridViewTextBoxColumn dgvTrackingOffsetLayoutDataData;
        private ExtendedButton btnTrackingOffsetLayoutDataClear;
        private Label lblTrackingOffsetLayoutData;
        private ExtendedButton btnTrackingOffsetTab;
        private ExtendedGroupBox gbStypeClientTrackingDevice;
        private Label lblStypeClientTrackingDevicePort;
        private ExtendedButton btnStypeClientTrackingDeviceUpdate;
        private ExtendedPanel pmlStypeClientTrackingDevicePort;
        private TextBox txtStypeClientTrackingDevicePort;
        /// <summary>
        /// This second FreeD port box matches the second FreeD client environment and
        /// FreeDClientPort1; the first box matches port 0.
        /// </summary>
        private ExtendedPanel pnlFreeDClientTrackingDevicePort1;
        private TextBox txtFreeDClientTrackingDevicePort1;
        private Label lblFreeDClientTrackingDevicePort1;
        private ExtendedGroupBox gbTrackingOffsetCalibration;
        private ExtendedButton btnTrackingOffsetCalibrationAdd;
        private ExtendedGroupBox gbTrackingOffsetPTZCalibration;
        private TableLayoutPanel tlpTrackingOffsetPTZCalibrationYDistance;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationYDistanceA;
        private TextBox txtTrackingOffsetPTZCalibrationYDistanceA;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationYDistanceC;
        private TextBox txtTrackingOffsetPTZCalibrationYDistanceC;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationYDistanceB;
        private TextBox txtTrackingOffsetPTZCalibrationYDistanceB;
        private TableLayoutPanel tableLayoutPanel6;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationYOffsetA;
        private TextBox txtTrackingOffsetPTZCalibrationYOffsetA;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationYOffsetC;
        private TextBox txtTrackingOffsetPTZCalibrationYOffsetC;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationYOffsetB;
        private TextBox txtTrackingOffsetPTZCalibrationYOffsetB;
        private TableLayoutPanel tlpTrackingOffsetPTZCalibrationXDistance;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationXDistanceA;
        private TextBox txtTrackingOffsetPTZCalibrationXDistanceA;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationXDistanceC;
        private TextBox txtTrackingOffsetPTZCalibrationXDistanceC;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationXDistanceB;
        private TextBox txtTrackingOffsetPTZCalibrationXDistanceB;
        private Label label4;
        private Label label3;
        private Label label2;
        private ExtendedButton btnTrackingOffsetPTZCalibrationAdd;
        private TableLayoutPanel tlpTrackingOffsetPTZCalibrationXOffset;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationXOffsetA;
        private TextBox txtTrackingOffsetPTZCalibrationXOffsetA;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationXOffsetC;
        private TextBox txtTrackingOffsetPTZCalibrationXOffsetC;
        private ExtendedPanel pnlTrackingOffsetPTZCalibrationXOffsetB;
        private TextBox txtTrackingOffsetPTZCalibrationXOffsetB;
        private Label label1;
        private ExtendedGroupBox gbApplicationRestart;
        private ExtendedButton btnApplicationRestart;
        private ExtendedGroupBox gbReferenceInputDataSyncMode;
        private Label lblReferenceInputDataSyncMode;
        private ExtendedButton btnReferenceInputDataSyncModeUpdate;
        private ExtendedPanel pnlReferenceInputDataSyncMode;
        private ExtendedComboBox cbReferenceInputDataSyncMode;
        private ExtendedPanel pnlLensAlignment;
        private ExtendedGroupBox gbLensAlignmentInterpolation;
        private ExtendedButton btnLensAlignmentInterpolationUpdate;
        private ExtendedButton btnLensAlignmentInterpolationChart;
        private ExtendedPanel pnlLensAlignmentInterpolationMode;
        private ExtendedComboBox cbLensAlignmentInterpolationMode;
        private Label lblLensAlignmentInterpolationMode;
        private ExtendedGroupBox gbLensAlignmentUsage;
        private ExtendedButton btnLensAlignmentUsageChart;
        private ExtendedButton btnLensAlignmentUsageUpdate;
        private ExtendedPanel pnlLensAlignmentUsageMode;
        private ExtendedComboBox cbLensAlignmentUsageMode;
        private Label lblLensAlignmentUsageMode;
        private ExtendedGroupBox gbLensAlignmentCalibrationValue;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueP1P2Label;
        private Label lblLensAlignmentCalibrationValueP2;
        private Label lblLensAlignmentCalibrationValueP1;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueP1P2;
        private ExtendedPanel pnlLensAlignmentCalibrationValueP1;
        private TextBox txtLensAlignmentCalibrationValueP1;
        private ExtendedPanel pnlLensAlignmentCalibrationValueP2;
        private TextBox txtLensAlignmentCalibrationValueP2;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueFxFyLabel;
        private Label lblLensAlignmentCalibrationValueFy;
        private Label lblLensAlignmentCalibrationValueFx;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueFxFy;
        private ExtendedPanel pnlLensAlignmentCalibrationValueFx;
        private TextBox txtLensAlignmentCalibrationValueFx;
        private ExtendedPanel pnlLensAlignmentCalibrationValueFy;
        private TextBox txtLensAlignmentCalibrationValueFy;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueCxCyLabel;
        private Label lblLensAlignmentCalibrationValueCy;
        private Label lblLensAlignmentCalibrationValueCx;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueK1K2K3Label;
        private Label lblLensAlignmentCalibrationValueK3;
        private Label lblLensAlignmentCalibrationValueK2;
        private Label lblLensAlignmentCalibrationValueK1;
        private ExtendedButton btnLensAlignmentCalibrationValueCopy;
        private ExtendedPanel pnlLensAlignmentCalibrationValueFocus;
        private TextBox txtLensAlignmentCalibrationValueFocus;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueCxCy;
        private ExtendedPanel pnlLensAlignmentCalibrationValueCx;
        private TextBox txtLensAlignmentCalibrationValueCx;
        private ExtendedPanel pnlLensAlignmentCalibrationValueCy;
        private TextBox txtLensAlignmentCalibrationValueCy;
        private Label lblLensAlignmentCalibrationValueFocus;
        private TableLayoutPanel tlpLensAlignmentCalibrationValueK1K2K3;
        private ExtendedPanel pnlLensAlignmentCalibrationValueK1;
        private TextBox txtLensAlignmentCalibrationValueK1;
        private ExtendedPanel pnlLensAlignmentCalibrationValueK2;
        private TextBox txtLensAlignmentCalibrationValueK2;
        private ExtendedPanel pnlLensAlignmentCalibrationValueK3;
        private TextBox txtLensAlignmentCalibrationValueK3;
        private Label lblLensAlignmentCalibrationValueZoom;
        private ExtendedPanel pnlLensAlignmentCalibrationValueZoom;
        private TextBox txtLensAlignmentCalibrationValueZoom;
        private ExtendedButton btnLensAlignmentCalibrationValueUpdate;
        private ExtendedGroupBox gbLensAlignmentSearchArea;
        private Label lblLensAlignmentSearchAreaFrameWidth;
        private ExtendedPanel pnlLensAlignmentSearchAreaFrameWidth;
        private TextBox txtLensAlignmentSearchAreaFrameWidth;
        private Label lblLensAlignmentSearchAreaWidth;
        private ExtendedPanel pnlLensAlignmentSearchAreaWidth;
        private TextBox txtLensAlignmentSearchAreaWidth;
        private ExtendedButton btnLensAlignmentSearchAreaUpdate;
        private ExtendedGroupBox gbLensAlignmentRGBColor;
        private ExtendedButton btnLensAlignmentRGBColorPick;
        private TableLayoutPanel tlpLensAlignmentRGBColorManual;
        private ExtendedPanel pnlLensAlignmentRGBColorManualR;
        private TextBox txtLensAlignmentRGBColorManualR;
        private ExtendedPanel pnlLensAlignmentRGBColorManualB;
        private TextBox txtLensAlignmentRGBColorManualB;
        private ExtendedPanel pnlLensAlignmentRGBColorManualG;
        private TextBox txtLensAlignmentRGBColorManualG;
        private Label lblLensAlignmentRGBColor;
        private ExtendedButton btnLensAlignmentRGBColorUpdate;
        private ExtendedGroupBox gbLensAlignmentCalibration;
        private ExtendedPanel pnlLensAlignmentCalibrationMode;
        private ExtendedComboBox cbLensAlignmentCalibrationMode;
        private Label lblLensAlignmentCalibrationMode;
        private ExtendedButton btnLensAlignmentCalibrationAdd;
        private ExtendedGroupBox gbLensAlignmentCalibrationData;
        private PictureBox pbLensAlignmentCalibrationData;
        private ExtendedButton btnLensAlignmentCalibrationDataExtrapolate;
        private ExtendedButton btnLensAlignmentCalibrationDataInterpolate;
        private ExtendedButton btnLensAlignmentCalibrationDataClear;
        private DataGridView dgvLensAlignmentCalibrationData;
        private DataGridViewTextBoxColumn dgvLensAlignmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvLensAlignmentCalibrationDataData;
        private ExtendedButton btnLensAlignmentCalibrationDataDelete;
        private Label lblLensAlignmentCalibrationData;
        private ExtendedGroupBox gbLensAlignmentHSVSpread;
        private TableLayoutPanel tlpLensAlignmentHSVSpreadManual;
        private ExtendedPanel pnlLensAlignmentHSVSpreadManualH;
        private TextBox txtLensAlignmentHSVSpreadManualH;
        private ExtendedPanel pnlLensAlignmentHSVSpreadManualV;
        private TextBox txtLensAlignmentHSVSpreadManualV;
        private ExtendedPanel pnlLensAlignmentHSVSpreadManualS;
        private TextBox txtLensAlignmentHSVSpreadManualS;
        private Label lblLensAlignmentHSVSpread;
        private ExtendedButton btnLensAlignmentHSVSpreadUpdate;
        private ExtendedPanel pnlLensAdjustment;
        private ExtendedGroupBox gbLensAdjustmentInterpolation;
        private ExtendedButton btnLensAdjustmentInterpolationUpdate;
        private ExtendedButton btnLensAdjustmentInterpolationChart;
        private ExtendedPanel pnlLensAdjustmentInterpolationMode;
        private ExtendedComboBox cbLensAdjustmentInterpolationMode;
        private Label lblLensAdjustmentInterpolationMode;
        private ExtendedGroupBox gbLensAdjustmentUsage;
        private ExtendedButton btnLensAdjustmentUsageChart;
        private ExtendedButton btnLensAdjustmentUsageUpdate;
        private ExtendedPanel pnlLensAdjustmentUsageMode;
        private ExtendedComboBox cbLensAdjustmentUsageMode;
        private Label lblLensAdjustmentUsageMode;
        private ExtendedGroupBox gbLensAdjustmentCalibrationValue;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueP1P2Label;
        private Label lblLensAdjustmentCalibrationValueP2;
        private Label lblLensAdjustmentCalibrationValueP1;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueP1P2;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueP1;
        private TextBox txtLensAdjustmentCalibrationValueP1;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueP2;
        private TextBox txtLensAdjustmentCalibrationValueP2;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueFxFyLabel;
        private Label lblLensAdjustmentCalibrationValueFy;
        private Label lblLensAdjustmentCalibrationValueFx;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueFxFy;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueFx;
        private TextBox txtLensAdjustmentCalibrationValueFx;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueFy;
        private TextBox txtLensAdjustmentCalibrationValueFy;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueCxCyLabel;
        private Label lblLensAdjustmentCalibrationValueCy;
        private Label lblLensAdjustmentCalibrationValueCx;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueK1K2K3Label;
        private Label lblLensAdjustmentCalibrationValueK3;
        private Label lblLensAdjustmentCalibrationValueK2;
        private Label lblLensAdjustmentCalibrationValueK1;
        private ExtendedButton btnLensAdjustmentCalibrationValueCopy;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueFocus;
        private TextBox txtLensAdjustmentCalibrationValueFocus;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueCxCy;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueCx;
        private TextBox txtLensAdjustmentCalibrationValueCx;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueCy;
        private TextBox txtLensAdjustmentCalibrationValueCy;
        private Label lblLensAdjustmentCalibrationValueFocus;
        private TableLayoutPanel tlpLensAdjustmentCalibrationValueK1K2K3;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueK1;
        private TextBox txtLensAdjustmentCalibrationValueK1;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueK2;
        private TextBox txtLensAdjustmentCalibrationValueK2;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueK3;
        private TextBox txtLensAdjustmentCalibrationValueK3;
        private Label lblLensAdjustmentCalibrationValueZoom;
        private ExtendedPanel pnlLensAdjustmentCalibrationValueZoom;
        private TextBox txtLensAdjustmentCalibrationValueZoom;
        private ExtendedButton btnLensAdjustmentCalibrationValueUpdate;
        private ExtendedGroupBox gbLensAdjustmentCalibrationData;
        private PictureBox pbLensAdjustmentCalibrationData;
        private ExtendedButton btnLensAdjustmentCalibrationDataExtrapolate;
        private ExtendedButton btnLensAdjustmentCalibrationDataInterpolate;
        private ExtendedButton btnLensAdjustmentCalibrationDataClear;
        private DataGridView dgvLensAdjustmentCalibrationData;
        private DataGridViewTextBoxColumn dgvLensAdjustmentCalibrationDataIndex;
        private DataGridViewTextBoxColumn dgvLensAdjustmentCalibrationDataData;
        private ExtendedButton btnLensAdjustmentCalibrationDataDelete;
        private Label lblLensAdjustmentCalibrationData;
        private ExtendedButton btnLensAdjustmentTab;
        private ExtendedButton btnLensAlignmentTab;
        private ExtendedButton btnNetwork3Tab;
        /// <summary>
        /// Network tab 3 has no UDP group, unlike tabs 0 to 2; in its place it holds the recording
        /// group and its update button.
        /// </summary>
        private ExtendedPanel pnlNetwork3;
        private ExtendedGroupBox gbNetwork3Data;
        private Label lblNetwork3DataCameraId;
        private ExtendedPanel pnlNetwork3DataCameraId;
        private TextBox txtNetwork3DataCameraId;
        private ExtendedButton btnNetwork3DataUpdate;
        private ExtendedGroupBox gbNetwork3ImageTransform;
        private ExtendedPanel pnlNetwork3ImageTransformLens;
        private ExtendedComboBox cbNetwork3ImageTransformLens;
        private Label lblNetwork3ImageTransformLens;
        private ExtendedPanel pnlNetwork3ImageTransformExpand;
        private TextBox txtNetwork3ImageTransformExpand;
        private ExtendedButton btnNetwork3ImageTransformUpdate;
        private Label lblNetwork3ImageTransformExpand;
        /// <summary>
        /// This recording group is the only place in the network tabs that holds
        /// btnDataRecordUpdate.
        /// </summary>
        private ExtendedGroupBox gbNetwork3Recording;
        private ExtendedButton btnDataRecordUpdate;
        private ExtendedGroupBox gbNetwork3DataTransform;
        private ExtendedPanel pnlNetwork3DataTransform;
        private ExtendedComboBox cbNetwork3DataTransformPreset;
        private Label lblNetwork3DataTransform;
        private ExtendedButton btnNetwork3DataTransform;
        private ExtendedGroupBox gbNetwork3Scale;
        private ExtendedPanel pnlNetwork3ScaleRotation;
        private TextBox txtNetwork3ScaleRotation;
        private Label lblNetwork3ScaleRotation;
        private Label lblNetwork3ScalePosition;
        private ExtendedPanel pnlNetwork3ScalePosition;
        private TextBox txtNetwork3ScalePosition;
        private ExtendedButton btnNetwork3ScaleUpdate;
        private ExtendedGroupBox gbNetwork3AxesTransform;
        private TableLayoutPanel tableLayoutPanel4;
        private ExtendedPanel pnlNetwork3AxesTransformRotationX;
        private ExtendedComboBox cbNetwork3AxesTransformRotationX;
        private ExtendedPanel pnlNetwork3AxesTransformRotationZ;
        private ExtendedComboBox cbNetwork3AxesTransformRotationZ;
        private ExtendedPanel pnlNetwork3AxesTransformRotationY;
        private ExtendedComboBox cbNetwork3AxesTransformRotationY;
        private Label lblNetwork3AxesTransformRotation;
        private TableLayoutPanel tlpNetwork3AxesTransformPosition;
        private ExtendedPanel pnlNetwork3AxesTransformPositionX;
        private ExtendedComboBox cbNetwork3AxesTransformPositionX;
        private ExtendedPanel pnlNetwork3AxesTransformPositionZ;
        private ExtendedComboBox cbNetwork3AxesTransformPositionZ;
        private ExtendedPanel pnlNetwork3AxesTransformPositionY;
        private ExtendedComboBox cbNetwork3AxesTransformPositionY;
        private Label lblNetwork3AxesTransformPosition;
        private ExtendedButton btnNetwork3AxesTransformUpdate;
        private ExtendedPanel pnlTracking10Splitter2;

        #endregion Designer Fields
    }
}
