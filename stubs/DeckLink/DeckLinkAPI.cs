// Stand-in for the part of the Blackmagic DeckLink SDK interop (DeckLinkAPI type library) that
// src/DeckLinkAPI/DeckLinkAPI.cs names but does not hold: the enums (values from the SDK
// headers) and the two interfaces it only passes along. Compile-time types only; no card is here.
namespace DeckLinkAPI
{
    public enum _BMDDisplayMode : uint
    {
        bmdModeHD1080p2398 = 0x32337073,
        bmdModeHD1080p25 = 0x48703235,
        bmdModeHD1080p50 = 0x48703530,
        bmdModeUnknown = 0x69756E6B,
    }

    public enum _BMDPixelFormat : uint
    {
        bmdFormat8BitYUV = 0x32767579,
        bmdFormat8BitBGRA = 0x42475241,
    }

    public enum _BMDVideoInputFlags : uint
    {
        bmdVideoInputFlagDefault = 0,
        bmdVideoInputEnableFormatDetection = 1,
        bmdVideoInputDualStream3D = 2,
    }

    public enum _BMDVideoInputFormatChangedEvents : uint
    {
        bmdVideoInputDisplayModeChanged = 1,
        bmdVideoInputFieldDominanceChanged = 2,
        bmdVideoInputColorspaceChanged = 4,
    }

    public enum _BMDVideoOutputFlags : uint
    {
        bmdVideoOutputFlagDefault = 0,
        bmdVideoOutputVANC = 1,
        bmdVideoOutputVITC = 2,
        bmdVideoOutputRP188 = 4,
        bmdVideoOutputDualStream3D = 16,
    }

    public enum _BMDFrameFlags : uint
    {
        bmdFrameFlagDefault = 0,
        bmdFrameFlagFlipVertical = 1,
        bmdFrameHasNoInputSource = 0x80000000,
    }

    public enum _BMDTimecodeFormat : uint
    {
        bmdTimecodeRP188VITC1 = 0x72707631,
        bmdTimecodeRP188VITC2 = 0x72703132,
        bmdTimecodeRP188LTC = 0x72706C74,
        bmdTimecodeRP188Any = 0x72703138,
        bmdTimecodeVITC = 0x76697463,
        bmdTimecodeVITCField2 = 0x76697432,
        bmdTimecodeSerial = 0x73657269,
    }

    public enum _BMDOutputFrameCompletionResult : uint
    {
        bmdOutputFrameCompleted = 0,
        bmdOutputFrameDisplayedLate = 1,
        bmdOutputFrameDropped = 2,
        bmdOutputFrameFlushed = 3,
    }

    public interface IDeckLink
    {
    }

    public interface IDeckLinkAudioInputPacket
    {
    }
}
