/*
 * Declares managed views of native DeckLink COM interfaces and enums, so .NET code can walk
 * devices and display modes, capture frames, read status values and schedule output frames. Calls
 * go both ways: managed code calls native objects through the runtime's wrappers for these
 * ComImport interfaces, and managed classes that implement the callback interfaces are passed to
 * the Set...Callback methods so native code can call back into them. TypeIdentifier lets each type
 * count as equivalent to a type with the same identity in another assembly. Every interface is
 * IUnknown-based, so its native slots follow declaration order after the three IUnknown slots.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DeckLinkAPI
{
  /// <summary>
  /// Status ID's
  /// </summary>
  [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDeckLinkStatusID")]
  public enum _BMDDeckLinkStatusID
  {
    /// <summary>
    /// Each ID is marshalled as U4 into IDeckLinkStatus.GetFlag or GetInt, so the numbers must stay
    /// exactly as they are; changing one makes the query ask for a different status item.
    /// </summary>
    bmdDeckLinkStatusDetectedVideoInputMode = 1685481837,
    bmdDeckLinkStatusDetectedVideoInputFormatFlags = 1685481062,
    bmdDeckLinkStatusDetectedVideoInputFieldDominance = 1685481060,
    bmdDeckLinkStatusDetectedVideoInputColorspace = 1685283692,
    bmdDeckLinkStatusDetectedVideoInputDynamicRange = 1685283954,
    bmdDeckLinkStatusDetectedSDILinkConfiguration = 1685285987,
    bmdDeckLinkStatusLockedLinks = 1819175788,
    bmdDeckLinkStatusCurrentVideoInputMode = 1668704621,
    bmdDeckLinkStatusCurrentVideoInputPixelFormat = 1668704624,
    bmdDeckLinkStatusCurrentVideoInputFlags = 1668704614,
    bmdDeckLinkStatusCurrentVideoOutputMode = 1668706157,
    bmdDeckLinkStatusCurrentVideoOutputFlags = 1668706150,
    bmdDeckLinkStatusPCIExpressLinkWidth = 1886873956,
    bmdDeckLinkStatusPCIExpressLinkSpeed = 1886154347,
    bmdDeckLinkStatusLastVideoOutputPixelFormat = 1869638008,
    bmdDeckLinkStatusReferenceSignalMode = 1919247981,
    bmdDeckLinkStatusReferenceSignalFlags = 1919247974,
    bmdDeckLinkStatusBusy = 1651864441,
    bmdDeckLinkStatusInterchangeablePanelType = 1768124532,
    bmdDeckLinkStatusDeviceTemperature = 1685351792,
    bmdDeckLinkStatusVideoInputSignalLocked = 1986622316,
    bmdDeckLinkStatusReferenceSignalLocked = 1919247980,
    bmdDeckLinkStatusReceivedEDID = 1701079396,
  }

  /// <summary>
  /// Video input format flags
  /// </summary>
  [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDetectedVideoInputFormatFlags")]
  public enum _BMDDetectedVideoInputFormatFlags
  {
    /// <summary>
    /// The values are distinct powers of two, so they can be OR-ed together; for example YCbCr422
    /// (1) with 10BitDepth (16) arrives as 17 in VideoInputFormatChanged.
    /// </summary>
    bmdDetectedVideoInputYCbCr422 = 1,
    bmdDetectedVideoInputRGB444 = 2,
    bmdDetectedVideoInputDualStream3D = 4,
    bmdDetectedVideoInput12BitDepth = 8,
    bmdDetectedVideoInput10BitDepth = 16,
    bmdDetectedVideoInput8BitDepth = 32,
  }

  /// <summary>
  /// DeckLink Display Mode
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3EB2C1AB-0A3D-4523-A3AD-F40D7FB14E78")]
  public interface IDeckLinkDisplayMode
  {
    /// <summary>
    /// This method lacks PreserveSig, so a failing HRESULT becomes a COMException. The returned
    /// BSTR is converted to a managed string by the marshaller.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetName([MarshalAs(UnmanagedType.BStr), Out] out string name);

    /// <summary>
    /// With PreserveSig the native return value comes back as the result, marshalled as U4 into the
    /// enum, and no HRESULT check takes place.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.U4)]
    _BMDDisplayMode GetDisplayMode();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetWidth();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetHeight();

    /// <summary>
    /// Both outputs are 64-bit. Read together as a ratio, a timeScale of 60000 and a frameDuration
    /// of 1001 give about 59.94 frames per unit.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetFrameRate([MarshalAs(UnmanagedType.I8), Out] out long frameDuration, [MarshalAs(UnmanagedType.I8), Out] out long timeScale);
  }

  /// <summary>
  /// DeckLink Display Mode Iterator
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("9C88499F-F601-4021-B80B-032E4EB41C35")]
  public interface IDeckLinkDisplayModeIterator
  {
    /// <summary>
    /// A failure HRESULT throws, but a success code such as S_FALSE does not. A null out value is
    /// therefore the only sign a caller gets that the sequence has run out.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Next([MarshalAs(UnmanagedType.Interface), Out] out IDeckLinkDisplayMode deckLinkDisplayMode);
  }

  /// <summary>
  /// DeckLink Input
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("C21CDB6E-F414-46E4-A636-80A566E0ED37")]
  public interface IDeckLinkInput
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetScreenPreviewCallback([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkScreenPreviewCallback previewCallback);

    /// <summary>
    /// All three arguments cross as unsigned 32-bit values, so flag combinations are passed as one
    /// OR-ed word.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void EnableVideoInput([In][MarshalAs(UnmanagedType.U4)] _BMDDisplayMode displayMode, [In][MarshalAs(UnmanagedType.U4)] _BMDPixelFormat pixelFormat, [In][MarshalAs(UnmanagedType.U4)] _BMDVideoInputFlags flags);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void DisableVideoInput();

    /// <summary>
    /// Streaming and enabling are separate calls. Frames reach the registered
    /// IDeckLinkInputCallback only through these native methods.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void StartStreams();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void StopStreams();

    /// <summary>
    /// The managed implementation handed in here is exposed to native code through a COM callable
    /// wrapper, and native code then calls its two methods.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetCallback([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkInputCallback theCallback);
  }

  /// <summary>
  /// DeckLink Input Callback
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("C6FCE4C9-C4E4-4047-82FB-5D238232A902")]
  public interface IDeckLinkInputCallback
  {
    /// <summary>
    /// The new display mode arrives as an interface the caller can query for size and rate.
    /// detectedSignalFlags may hold several OR-ed bits.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void VideoInputFormatChanged([In][MarshalAs(UnmanagedType.U4)] _BMDVideoInputFormatChangedEvents notificationEvents, [In][MarshalAs(UnmanagedType.Interface)] IDeckLinkDisplayMode newDisplayMode, [In][MarshalAs(UnmanagedType.U4)] _BMDDetectedVideoInputFormatFlags detectedSignalFlags);

    /// <summary>
    /// The frame arrives typed as IDeckLinkVideoInputFrame, so both its width, height and bytes and
    /// its timecode can be read from it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void VideoInputFrameArrived([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoInputFrame videoFrame, [In][MarshalAs(UnmanagedType.Interface)] IDeckLinkAudioInputPacket audioPacket);
  }

  /// <summary>
  /// DeckLink Iterator
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("50FB36CD-3063-4B73-BDBB-958087F2D8BA")]
  public interface IDeckLinkIterator
  {
    /// <summary>
    /// This follows the same end-of-sequence rule as the display mode iterator: a null out value
    /// without an exception marks the end.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Next([MarshalAs(UnmanagedType.Interface), Out] out IDeckLink deckLinkInstance);
  }

  /// <summary>
  /// DeckLink Mutable Video Frame
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("69E2639F-40DA-4E19-B6F2-20ACE815C390")]
  public interface IDeckLinkMutableVideoFrame : IDeckLinkVideoFrame
  {
    /// <summary>
    /// Only a raw pointer comes back, with no length. The writable size follows from the values
    /// given to CreateVideoFrame; for example 1080 rows of 7680 bytes span 8,294,400 bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetBytes(out IntPtr buffer);
  }

  /// <summary>
  /// DeckLink Output
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("BE2D9020-461E-442F-84B7-E949CB953B9D")]
  public interface IDeckLinkOutput
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetDisplayModeIterator([MarshalAs(UnmanagedType.Interface), Out] out IDeckLinkDisplayModeIterator iterator);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void EnableVideoOutput([In][MarshalAs(UnmanagedType.U4)] _BMDDisplayMode displayMode, [In][MarshalAs(UnmanagedType.U4)] _BMDVideoOutputFlags flags);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void DisableVideoOutput();

    /// <summary>
    /// rowBytes is passed apart from width because the stride depends on the pixel format. The new
    /// frame comes back through the final out parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void CreateVideoFrame([In][MarshalAs(UnmanagedType.I4)] int width, [In][MarshalAs(UnmanagedType.I4)] int height, [In][MarshalAs(UnmanagedType.I4)] int rowBytes, [In][MarshalAs(UnmanagedType.U4)] _BMDPixelFormat pixelFormat, [In][MarshalAs(UnmanagedType.U4)] _BMDFrameFlags flags, [MarshalAs(UnmanagedType.Interface), Out] out IDeckLinkMutableVideoFrame outFrame);

    /// <summary>
    /// displayTime and displayDuration are both counted in timeScale units. With a timeScale of 25
    /// and a duration of 1, a frame at displayTime 10 sits 0.4 of a unit after time zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ScheduleVideoFrame([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame theFrame, [In][MarshalAs(UnmanagedType.I8)] long displayTime, [In][MarshalAs(UnmanagedType.I8)] long displayDuration, [In][MarshalAs(UnmanagedType.I8)] long timeScale);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetScheduledFrameCompletionCallback([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoOutputCallback theCallback);

    /// <summary>
    /// The start time shares the timeScale unit of the scheduled frames. playbackSpeed is a double,
    /// marshalled as R8.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void StartScheduledPlayback([In][MarshalAs(UnmanagedType.I8)] long playbackStartTime, [In][MarshalAs(UnmanagedType.I8)] long timeScale, [In][MarshalAs(UnmanagedType.R8)] double playbackSpeed);

    /// <summary>
    /// The out parameter sits between the two inputs, matching the native signature, so reordering
    /// the parameters would misplace the arguments.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void StopScheduledPlayback([In][MarshalAs(UnmanagedType.I8)] long stopPlaybackAtTime, [MarshalAs(UnmanagedType.I8), Out] out long actualStopTime, [In][MarshalAs(UnmanagedType.I8)] long timeScale);
  }

  /// <summary>
  /// DeckLink Screen Preview Callback
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("B1D3F49A-85FE-4C5D-95C8-0B5D5DCCD438")]
  public interface IDeckLinkScreenPreviewCallback
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void DrawFrame([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame theFrame);
  }
  
  /// <summary>
  /// DeckLink Status
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("5F558200-4028-49BC-BEAC-DB3FA4A96E46")]
  public interface IDeckLinkStatus
  {
    /// <summary>
    /// The status ID goes in as U4 and a 32-bit value comes out. GetInt uses the same IDs but
    /// returns 64 bits.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetFlag([In][MarshalAs(UnmanagedType.U4)] _BMDDeckLinkStatusID statusID, [MarshalAs(UnmanagedType.I4), Out] out int value);

    /// <summary>
    /// Being non-PreserveSig, an ID the device rejects throws a COMException instead of returning a
    /// value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInt([In][MarshalAs(UnmanagedType.U4)] _BMDDeckLinkStatusID statusID, [MarshalAs(UnmanagedType.I8), Out] out long value);
  }

  /// <summary>
  /// DeckLink Timecode
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("BC6CFBD3-8317-4325-AC1C-1216391E9340")]
  public interface IDeckLinkTimecode
  {
    /// <summary>
    /// Each component comes back as a single unsigned byte through four separate out parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetComponents([MarshalAs(UnmanagedType.U1), Out] out byte hours, [MarshalAs(UnmanagedType.U1), Out] out byte minutes, [MarshalAs(UnmanagedType.U1), Out] out byte seconds, [MarshalAs(UnmanagedType.U1), Out] out byte frames);
  }

  /// <summary>
  /// DeckLink Video Conversion
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3BBCB8A2-DA2C-42D9-B5D8-88083644E99A")]
  public interface IDeckLinkVideoConversion
  {
    /// <summary>
    /// Both frames are passed as interfaces; dstFrame is the one meant to receive the converted
    /// image.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ConvertFrame([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame srcFrame, [In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame dstFrame);
  }

  /// <summary>
  /// DeckLink Video Frame
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3F716FE0-F023-4111-BE5D-EF4414C05B17")]
  public interface IDeckLinkVideoFrame
  {
    /// <summary>
    /// With PreserveSig the width is the direct return value, so no HRESULT is checked.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetWidth();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetHeight();

    /// <summary>
    /// The pointer refers to unmanaged frame memory, and its size comes from the frame's dimensions
    /// and row stride.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetBytes(out IntPtr buffer);
  }

  /// <summary>
  /// DeckLink Video Input Frame
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("05CFE374-537C-4094-9A57-680525118F44")]
  public interface IDeckLinkVideoInputFrame : IDeckLinkVideoFrame
  {
    /// <summary>
    /// The format is passed as U4. A failure HRESULT throws, otherwise the timecode arrives through
    /// the out parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTimecode([In][MarshalAs(UnmanagedType.U4)] _BMDTimecodeFormat format, [MarshalAs(UnmanagedType.Interface), Out] out IDeckLinkTimecode timecode);
  }

  /// <summary>
  /// DeckLink Video Output Callback
  /// </summary>
  [ComImport]
  [TypeIdentifier()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("20AA5225-1958-47CB-820B-80A8D521A6EE")]
  public interface IDeckLinkVideoOutputCallback
  {
    /// <summary>
    /// Native code calls this for each scheduled frame once it finishes, passing that frame back
    /// together with a result code marshalled as U4.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ScheduledFrameCompleted([In][MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame completedFrame, [In][MarshalAs(UnmanagedType.U4)] _BMDOutputFrameCompletionResult result);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void ScheduledPlaybackHasStopped();
  }
}
