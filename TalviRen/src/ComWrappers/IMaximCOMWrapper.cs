/*
 * Describes a camera-and-guider automation object, the enums its members read and write, and three
 * dispatch-only event sink interfaces. IMaxim_CcdCamera is an ordinary .NET interface with a
 * ComProgId attribute. It inherits IMaximCcdCameraEvents and IDisposable, so an implementation
 * must supply their members and disposal as well. The enums set no explicit values, so each
 * member's number is its declaration position, and inserting or reordering members changes the
 * number every enum-typed member reads or writes. The three UCOMI interfaces are ComImport
 * IDispatch interfaces, and their single methods are reached by DISPID rather than by vtable slot.
 */
using TalviRen.SafeComWrapper;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers
{
    /// <summary>
    /// Implicit values run from GuiderRelays = 0 to ShoestringGPUSB = 16. GuideControlVia reads and
    /// writes this type, so the positions must stay as declared.
    /// </summary>
    public enum MaximGuideVia
    {
        GuiderRelays,
        MainCameraRelays,
        TelescopePulseGuide,
        TelescopeMicroGuide,
        ASCOMDirect,
        LPT378,
        LPT278,
        LPT3BC,
        SXSerial,
        MtStromlo,
        Cookbook,
        LX200Protocol,
        AstroHubDirect,
        Shoestring378,
        Shoestring278,
        Shoestring3BC,
        ShoestringGPUSB
    }

    /// <summary>
    /// CameraStatus returns this type. With implicit numbering NoCamera is 0, Idle is 2 and
    /// NotLinked is 28. A number outside 0–28 still converts to the enum without error but has no
    /// named member.
    /// </summary>
    public enum MaximCameraStatus
    {
        NoCamera,
        Error,
        Idle,
        Exposing,
        Reading,
        Downloading,
        Flushing,
        WaitTrigger,
        Waiting,
        Delay,
        ExposingAutoDark,
        ExposingBias,
        ExposingDark,
        ExposingFlat,
        Sequence,
        FilterWheelMoving,
        Tracking,
        CameraBusy,
        NoGuideStar,
        Motors,
        WaitingForManualShutter,
        ExposingAuto,
        ReadingAuto,
        DownloadingAuto,
        ExposingRed,
        ExposingGreen,
        ExposingBlue,
        ExposingVideo,
        NotLinked
    }

    /// <summary>
    /// Parameter type of UCOMIMaximCcdCameraEvents.Notify, so the integer the caller passes is read
    /// by position: 0 is ExposureStarted, 14 is Connected and 19 is GuiderCalCompleted.
    /// </summary>
    public enum MaximCameraEventCode
    {
        ExposureStarted,
        ExposureCompleted,
        ExposureAborted,
        SequenceStarted,
        SequenceCompleted,
        SequenceAborted,
        GuiderTrackingStarted,
        GuiderTrackingStopped,
        GuiderExposureCompleted,
        GuiderExposureStarFaded,
        GuideCorrectionStarted,
        GuideCorrectionCompleted,
        FilterWheelMoving,
        FilterWheelStopped,
        Connected,
        Disconnected,
        ExposurePaused,
        ExposureResumed,
        ExposureReadoutCompleted,
        GuiderCalCompleted
    }

    /// <summary>
    /// Argument type of GuiderMove: PlusX is 0, MinusX is 1, PlusY is 2 and MinusY is 3.
    /// </summary>
    public enum MaximGuiderDirection
    {
        PlusX,
        MinusX,
        PlusY,
        MinusY
    }

    /// <summary>
    /// Unlike the event interfaces below, this one has no ComImport, Guid or DispId. Its member
    /// names, overloads and parameter types, together with those of the two inherited interfaces,
    /// are the whole contract an implementation must meet.
    /// </summary>
    [ComProgId("MaxIm.CCDCamera")]
    public interface IMaxim_CcdCamera : IMaximCcdCameraEvents, IDisposable
    {
        double TemperatureSetpoint { get; set; }

        bool CoolerOn { get; set; }

        void Quit();

        void SetFullFrame();

        void AbortExposure();

        bool SaveImage(string FilePath);

        bool Expose(double Duration, bool Light);

        /// <summary>
        /// Overload of the two-argument Expose that adds a Filter number; C# picks between them by
        /// argument count.
        /// </summary>
        bool Expose(double Duration, bool Light, int Filter);

        bool GuiderExpose(double Duration);

        bool GuiderCalibrate(double Duration);

        bool GuiderTrack(double Duration);

        bool GuiderStop();

        void GuiderSetStarPosition(int X, int Y);

        bool GuiderMoveStar(double X, double Y);

        bool SetFITSKey(string Key, object Value);

        void Calibrate();

        void StartDownload();

        void ShowWindow(bool Show);

        /// <summary>
        /// Direction is one of the four MaximGuiderDirection values, 0 to 3, and Duration is a
        /// float, unlike the double durations of the Guider* calls above.
        /// </summary>
        bool GuiderMove(MaximGuiderDirection Direction, float Duration);

        void StartSequence();

        void StartSequence(string SequenceFile);

        void CacheCurrentExposureSettings();

        void RestoreCachedExposureSettings();

        /// <summary>
        /// Binning and subframe values are shorts, so each is limited to the range -32768 to 32767.
        /// </summary>
        short BinX { get; set; }

        short BinY { get; set; }

        short StartX { get; set; }

        short StartY { get; set; }

        short NumX { get; set; }

        short NumY { get; set; }

        bool LinkEnabled { get; set; }

        short CameraXSize { get; }

        short CameraYSize { get; }

        short MaxBinX { get; }

        short MaxBinY { get; }

        bool XYBinning { get; }

        bool HasShutter { get; }

        bool CanSetTemperature { get; }

        bool ShutterOpen { get; }

        bool ImageReady { get; }

        double Temperature { get; }

        /// <summary>
        /// Typed as object, so a caller must cast the result to whatever array the server returns
        /// before indexing it.
        /// </summary>
        object ImageArray { get; }

        bool PowerOfTwoBinning { get; }

        double PixelSizeX { get; }

        double PixelSizeY { get; }

        bool HasFilterWheel { get; }

        short GuiderDeclination { get; set; }

        bool GuiderAutoSelectStar { get; set; }

        bool GuiderRunning { get; }

        object GuiderArray { get; }

        short GuiderXSize { get; }

        short GuiderYSize { get; }

        object Document { get; }

        bool DisableAutoShutdown { get; set; }

        bool AutoDownload { get; set; }

        bool ReadyForDownload { get; }

        float GuiderXError { get; }

        float GuiderYError { get; }

        bool GuiderNewMeasurement { get; }

        int MaxPixel { get; }

        short MaxPixelX { get; }

        short MaxPixelY { get; }

        double FWHM { get; }

        double HalfFluxDiameter { get; }

        /// <summary>
        /// Returns an object array, whereas GuiderFilterNames is a bare object, so each element
        /// here still needs its own cast before it can be used as text.
        /// </summary>
        object[] FilterNames { get; }

        string CameraName { get; }

        string GuiderName { get; }

        string FilterWheelName { get; }

        short Filter { get; set; }

        short CoolerPower { get; }

        double AmbientTemperature { get; }

        float GuiderXStarPosition { get; }

        float GuiderYStarPosition { get; }

        bool GuiderReverseX { get; set; }

        short GuiderAggressiveness { get; set; }

        bool GuiderMoving { get; }

        float GuiderXSpeed { get; set; }

        float GuiderYSpeed { get; set; }

        float GuiderAngle { get; set; }

        short GuiderOutputEnables { get; set; }

        bool SequenceRunning { get; }

        int EventMask { get; set; }

        string SequenceBaseFilename { get; set; }

        short SequenceNextIndex { get; set; }

        string LastGuiderError { get; }

        bool GuiderReverseY { get; set; }

        bool FanEnabled { get; set; }

        MaximCameraStatus CameraStatus { get; }

        bool LeaveOnCF { get; set; }

        /// <summary>
        /// The setter takes a MaximGuideVia. An integer cast to it outside 0–16 compiles and is
        /// passed on unchanged.
        /// </summary>
        MaximGuideVia GuideControlVia { get; set; }

        float GuiderMinMoveX { get; set; }

        float GuiderMinMoveY { get; set; }

        float GuiderMaxMoveX { get; set; }

        float GuiderMaxMoveY { get; set; }

        float GuiderAggressivenessX { get; set; }

        float GuiderAggressivenessY { get; set; }

        int GuiderCalState { get; }

        short GuiderFilter { get; set; }

        object GuiderFilterNames { get; set; }

        string GuiderFilterWheelName { get; }

        double GuiderAmbientTemperature { get; }

        bool GuiderFanEnabled { get; set; }

        short MainCameraID { get; set; }

        short GuiderCameraID { get; set; }

        /// <summary>
        /// A short, unlike the double Duration arguments of Expose and GuiderExpose, so it holds
        /// only whole numbers up to 32767.
        /// </summary>
        short ExposureTime { get; set; }

        double GuiderTemperatureSetpoint { get; set; }

        bool GuiderCoolerOn { get; set; }

        short GuiderCoolerPower { get; }

        bool GuiderCanSetTemperature { get; }

        double GuiderTemperature { get; }

        object ReadoutModes { get; }

        object GuiderReadoutModes { get; }

        short NumReadoutModes { get; }

        short GuiderNumReadoutModes { get; }

        short ReadoutMode { get; }

        short GuiderReadoutMode { get; }

        object Speeds { get; }

        object GuiderSpeeds { get; }

        short NumSpeeds { get; }

        int GuiderNumSpeeds { get; }

        short Speed { get; set; }

        short GuiderSpeed { get; set; }

        short GuiderBinning { get; set; }
    }

    /// <summary>
    /// InterfaceIsIDispatch routes calls through IDispatch.Invoke, and the Guid is the interface ID
    /// COM knows it by. Notify is located by DISPID 1, so changing that number stops delivery even
    /// if the method name stays the same.
    /// </summary>
    [ComImport]
    [Guid("F51414E0-71C5-4A46-9EDB-D0EA00438EA5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface UCOMIMaximCcdCameraEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Notify(MaximCameraEventCode eventCode);
    }

    /// <summary>
    /// Same dispatch pattern. CameraEvent is DISPID 1, and its five arguments arrive by position,
    /// so their order and types must match the caller's.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("5BD6706A-D2D8-412E-A76D-480FA4491597")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface UCOMICcdSoftCameraEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CameraEvent(int eventId, int whichCcd, string value, int lparam1, int lparam2);
    }

    /// <summary>
    /// DataWaiting is bound to DISPID 4 rather than 1, so only an Invoke with dispatch ID 4 reaches
    /// it.
    /// </summary>
    [ComImport]
    [Guid("957F976B-D90E-47E8-94FD-6C4A35FE19B5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface UCOMIComAcrServerChannelEvents
    {
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataWaiting();
    }
}
