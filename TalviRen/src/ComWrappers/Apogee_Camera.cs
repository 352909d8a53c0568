/*
 * Declares the enums and COM interfaces for a camera system. A discovery dialog yields an
 * interface kind and two camera ids. The camera interface is initialised or connected with those
 * same values, and then exposes, guides, cools and returns images. The filter wheel is opened with
 * an interface kind, a wheel model and a device number. Most enum members carry explicit numbers,
 * so the properties hold those values rather than declaration order.
 */
using System.Runtime.InteropServices;
using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers
{
	#region COM Enums

    /// <summary>
    /// Automatic is 0, so a default-initialised value means automatic; the other four members
    /// select no shift, column, row or both.
    /// </summary>
    public enum Apn_BayerShift
    {
        Apn_BayerShift_Automatic = 0,
        Apn_BayerShift_None = 1,
        Apn_BayerShift_Column = 2,
        Apn_BayerShift_Row = 3,
        Apn_BayerShift_Both = 4
    }

    // Camera mode property for Apn_Camera2
    public enum Apn_CameraMode
    {
        /// <summary>
        /// Normal is 0, so default(Apn_CameraMode) is normal mode. The TDI and kinetics modes are
        /// set up through the TDI* and Kinetics* properties.
        /// </summary>
        Apn_CameraMode_Normal = 0,
        Apn_CameraMode_TDI = 1,
        Apn_CameraMode_Test = 2,
        Apn_CameraMode_ExternalTrigger = 3,
        Apn_CameraMode_ExternalShutter = 4,
        Apn_CameraMode_Kinetics = 5
    }

    // Cooler status property for Apn_Camera2
    public enum Apn_CoolerStatus
    {
        Apn_CoolerStatus_Off = 0,
        Apn_CoolerStatus_RampingToSetPoint = 1,
        Apn_CoolerStatus_AtSetPoint = 2,
        Apn_CoolerStatus_Revision = 3
    }

    /// <summary>
    /// Unknown is 0, the value a default Apn_Device holds. SelectedDevice on the discovery
    /// interface returns this type.
    /// </summary>
    public enum Apn_Device
    {
        Apn_Device_Unknown    = 0,
        Apn_Device_Camera     = 1,
        Apn_Device_FilterWheel= 2
    };

    // Fan mode property for Apn_Camera2
    public enum Apn_FanMode
    {
        Apn_FanMode_Off = 0,
        Apn_FanMode_Low = 1,
        Apn_FanMode_Medium = 2,
        Apn_FanMode_High = 3
    }

    // Filter wheel in use for Apn_FilterWheel
    public enum Apn_Filter
    {
        /// <summary>
        /// Unknown is 0 and the wheel models run from 1 to 5. Init takes this type as FilterType,
        /// and WheelType reports it.
        /// </summary>
        Apn_Filter_Unknown = 0,
        Apn_Filter_FW50_9R = 1,
        Apn_Filter_FW50_7S = 2,
        Apn_Filter_AFW30_7R = 3,
		Apn_Filter_AFW50_5R = 4,
        Apn_Filter_AFW25_4R = 5
    };

    // Status property for Apn_FilterWheel
    public enum Apn_FilterStatus
    {
        Apn_FilterStatus_NotConnected = 0,
        Apn_FilterStatus_Ready = 1,
        Apn_FilterStatus_Active = 2
    }

    // Communication interface for Init() and Connect().
    public enum Apn_Interface
    {
        /// <summary>
        /// TEST sits at 99 rather than 2, so the members cannot be treated as a contiguous
        /// zero-based range.
        /// </summary>
        Apn_Interface_NET = 0,
        Apn_Interface_USB = 1,
        Apn_Interface_TEST = 99
    }

    // Camera notification LED mode property for Apn_Camera2
    public enum Apn_LedMode
    {
        Apn_LedMode_DisableAll = 0,
        Apn_LedMode_DisableWhileExpose = 1,
        Apn_LedMode_EnableAll = 2
    }

	// Camera notification LED state property for Apn_Camera2
	public enum Apn_LedState
	{
		/// <summary>
		/// Eight states numbered 0 to 7; LedA and LedB each hold one of them.
		/// </summary>
		Apn_LedState_Expose = 0,
		Apn_LedState_ImageActive = 1,
		Apn_LedState_Flushing = 2,
		Apn_LedState_ExtTriggerWaiting = 3,
		Apn_LedState_ExtTriggerReceived = 4,
		Apn_LedState_ExtShutterInput = 5,
		Apn_LedState_ExtStartReadout = 6,
		Apn_LedState_AtTemp = 7
	};

    // Image transfer protocol for ALTA U with network camera control
    public enum Apn_NetworkMode
    {
        /// <summary>
        /// No explicit values are given, so Tcp is 0 and Udp is 1 by order. Inserting a member
        /// above Udp would change the number Udp carries.
        /// </summary>
        Apn_NetworkMode_Tcp,
        Apn_NetworkMode_Udp
    };

    // Camera platform type property for Apn_Camera2
    public enum Apn_Platform
    {
        Apn_Platform_Unknown = 0,
        Apn_Platform_Alta = 1,
        Apn_Platform_Ascent = 2
    }

    // ADC resolution for Apn_Camera2
    public enum Apn_Resolution
    {
        /// <summary>
        /// SixteenBit is 0 and TwelveBit is 1. DataBits holds this choice, and only the twelve-bit
        /// gain and offset are settable.
        /// </summary>
        Apn_Resolution_SixteenBit = 0,
        Apn_Resolution_TwelveBit = 1
    }

    // Camera operating status property for Apn_Camera2
    public enum Apn_Status
    {
        /// <summary>
        /// Error states are negative, Idle is 0 and activity states are positive, so a sign test
        /// separates faults. For example, ConnectionError (-3) is below zero while ImageReady (3)
        /// is above it.
        /// </summary>
        Apn_Status_ConnectionError = -3,
        Apn_Status_DataError = -2,
        Apn_Status_PatternError = -1,
        Apn_Status_Idle = 0,
        Apn_Status_Exposing = 1,
        Apn_Status_ImagingActive = 2,
        Apn_Status_ImageReady = 3,
        Apn_Status_Flushing = 4,
        Apn_Status_WaitingOnTrigger = 5
    }

#endregion COM Enums

    #region Com Interfaces

    /// <summary>
    /// Discovery dialog: ShowDialog presents it and the Dlg* properties shape it. The Selected*
    /// results have the same types as the interface and two id arguments of Init and Connect, so a
    /// selection can be passed on directly.
    /// </summary>
    [ComProgId("Apogee.CamDiscover")]
	public interface IApogee_CamDiscover
	{
        bool DlgCheckEthernet { get; set; }

        bool DlgCheckUsb { get; set; }

        int DlgNetworkMask { get; set; }

        bool DlgShowEthernet { get; set; }

        bool DlgShowUsb { get; set; }

        string DlgTitleBarText { get; set; }

        int SelectedCamIdOne { get;}

        int SelectedCamIdTwo { get;}

        Apn_Device SelectedDevice { get; }

        Apn_Interface SelectedInterface { get; }

        string SelectedModel { get; }

        /// <summary>
        /// Indicates whether the Selected* values hold a usable choice.
        /// </summary>
        bool ValidSelection { get; }

        void ShowDialog(bool Interactive);
	};

	/// <summary>
	/// Camera control interface. Init or Connect opens a device with the interface kind and two
	/// ids, and Expose starts an exposure. ImagingStatus tracks the exposure through the Apn_Status
	/// values. The image comes back either as the Image object or through GetImage into a buffer
	/// the caller supplies.
	/// </summary>
	[ComProgId("Apogee.Camera2")]
	public interface IApogee_Camera2
	{
        int AvailableMemory { get; }

        Apn_BayerShift BayerStartPosition { get; set; } // For Bayer enabled sensors

        Apn_Interface CameraInterface { get; }

        Apn_CameraMode CameraMode { get; set; }

        string CameraModel { get; }

        string CameraSerialNumber { get; }

        bool Color { get; }

        bool ConnectionTest { get; }

        bool ContinuousImaging { get; set; }

        bool ConvertShortToLong { get; set; }

        double CoolerBackoffPoint { get; set; }

        bool CoolerControl { get;}

        double CoolerDrive { get; }

        /// <summary>
        /// CoolerEnable switches cooling. CoolerSetPoint is the target, and CoolerStatus reports
        /// progress toward it through the Apn_CoolerStatus values.
        /// </summary>
        bool CoolerEnable { get; set; }

        bool CoolerRegulated { get; }

        double CoolerSetPoint { get; set; }

        Apn_CoolerStatus CoolerStatus { get; }

        bool DataAveraging { get; set; }

		Apn_Resolution DataBits { get; set; }

        int DigitizationSpeed { get; set; }

        bool DigitizeOverscan { get; set; }

        bool DisableFlushCommands { get; set; }

        bool DisablePostExposeFlushing { get; set; }

        bool DisableShutter { get; set; }

        string DriverVersion { get; }

        bool DualReadout { get; set; }

        bool ExternalIoReadout { get; set; }

        bool ExternalShutter { get; set; }

        Apn_FanMode FanMode { get; set; }

        bool FastSequence { get; set; }

        int FirmwareVersion { get; }

        int FlushBinningV { get; set; }

        bool ForceShutterOpen { get; set; }

        double GainSixteenBit { get;}

        int GainTwelveBit { get; set; }

        bool GuideActive { get; }

        /// <summary>
        /// The direction methods such as GuideRAPlus take no duration argument; each length comes
        /// from the matching Guide*Duration property.
        /// </summary>
        double GuideDecMinusDuration { get; set; }

        double GuideDecPlusDuration { get; set; }

        double GuideRAMinusDuration { get; set; }

        double GuideRAPlusDuration { get; set; }

        /// <summary>
        /// Image is an untyped object, so callers must cast it to the type the server returns.
        /// GetImage is the buffer-based alternative.
        /// </summary>
        object Image { get; }

        int ImageCount { get; set; }

        /// <summary>
        /// ImagingColumns and ImagingRows are read-only and separate from PhysicalColumns,
        /// PhysicalRows and OverscanColumns.
        /// </summary>
        int ImagingColumns { get; }

        int ImagingRows { get; }

		Apn_Status ImagingStatus { get; }

        double InputVoltage { get; }

        bool InterlineCCD { get; }

        int IoPortAssignment { get; set; }

        int IoPortBlankingBits { get; set; }

        int IoPortData { get; set; }

        int IoPortDirection { get; set; }

        int KineticsSectionHeight { get; set; }

        int KineticsSections { get; set; }

        double KineticsShiftInterval { get; set; }

        Apn_LedState LedA { get; set; }

        Apn_LedState LedB { get; set; }

        Apn_LedMode LedMode { get; set; }

        object Line { get; }

        int MaxBinningH { get; }

        int MaxBinningV { get; }

        /// <summary>
        /// MinExposure and MaxExposure are read-only doubles, matching the double Duration that
        /// Expose takes.
        /// </summary>
        double MaxExposure { get; }

        double MinExposure { get; }

        Apn_NetworkMode NetworkTransferMode { get; set; }

        int OffsetTwelveBit { get; set; }

        bool OptionBase { get; set; }

        int OverscanColumns { get; }

        int PhysicalColumns { get; }

        int PhysicalRows { get; }

        double PixelSizeX { get; }

        double PixelSizeY { get; }

        Apn_Platform PlatformType { get; }

        bool PreFlashEnable { get; set; }

        /// <summary>
        /// The region of interest is set through start, size and binning pairs. MaxBinningH and
        /// MaxBinningV give read-only upper bounds for the binning values.
        /// </summary>
        int RoiBinningH { get; set; }

        int RoiBinningV { get; set; }

        int RoiPixelsH { get; set; }

        int RoiPixelsV { get; set; }

        int RoiStartX { get; set; }

        int RoiStartY { get; set; }

        string Sensor { get; }

        bool SensorTypeCCD { get; }

        bool SequenceBulkDownload { get; set; }

        int SequenceCounter { get; }

        double SequenceDelay { get; set; }

        bool SerialASupport { get; }

        bool SerialBSupport { get; }

        bool ShutterAmpControl { get; set; }

        double ShutterCloseDelay { get; set; }

        bool ShutterState { get; }

        double ShutterStrobePeriod { get; set; }

        double ShutterStrobePosition { get; set; }

        string SystemDriverVersion { get; }

        int TDIBinningV { get; set; }

        int TDICounter { get; }

        double TDIRate { get; set; }

        int TDIRows { get; set; }

        double TempCCD { get; }

        double TempHeatsink { get; }

        double TestLedBrightness { get; set; } // For ALTA

        bool TriggerNormalEach { get; set; }

        bool TriggerNormalGroup { get; set; }

        bool TriggerTdiKineticsEach { get; set; }

        bool TriggerTdiKineticsGroup { get; set; }

        string Usb8051FirmwareRev { get; }

        int UsbDeviceId { get; }

        int UsbProductId { get; }
        
        bool VariableSequenceDelay { get; set; }

		void Close();

	    /// <summary>
	    /// Has the same parameters as Init: the interface kind, the two camera ids from discovery
	    /// and an option number.
	    /// </summary>
	    void Connect(Apn_Interface Interface, int CamIdOne, int CamIdTwo, int Option);

        /// <summary>
        /// Buffers are passed as int values rather than arrays, so the caller supplies the memory,
        /// sized for ImageWidth by ImageHeight.
        /// </summary>
        void ConvertBayerImageToRGB(int pBayerBuffer, int pRgbBuffer, int ImageWidth, int ImageHeight);

	    void Expose(double Duration, bool Light);

	    /// <summary>
	    /// get_CameraRegister and set_CameraRegister form a read/write pair keyed by register
	    /// number, in the accessor form COM uses for indexed properties.
	    /// </summary>
	    int get_CameraRegister(int RegNumber);

	    /// <summary>
	    /// Fills the buffer identified by the int argument; GetLine does the same for a single
	    /// line.
	    /// </summary>
	    void GetImage(int pImageBuffer);

        void GetLine(int pLineBuffer);

        void GuideAbort();

        void GuideDecMinus();

        void GuideDecPlus();

        void GuideRAMinus();

        void GuideRAPlus();

        void Init(Apn_Interface Interface, int CamIdOne, int CamIdTwo, int Option);

        void PauseTimer(bool PauseState);

        void ResetSystem();

        void set_CameraRegister(int RegNumber, int pVal);

        void ShowAdvancedDialog();

        void ShowIoDialog();

        void ShowLedDialog();

        void ShowTempDialog();

        void Sleep();

        /// <summary>
        /// Ends the current exposure; DigitizeData selects whether the partial exposure is still
        /// read out.
        /// </summary>
        void StopExposure(bool DigitizeData);

        void WakeUp();
	};

	/// <summary>
	/// Filter wheel interface. Init takes the interface kind, wheel model and device number,
	/// Position selects a slot reported against MaxPositions, and Status reports Apn_FilterStatus
	/// values.
	/// </summary>
	[ComProgId("Apogee.FilterWheel")]
	public interface IApogee_FilterWheel
	{
        int MaxPositions { get; }

        string Model { get; }

        int Position { get; set; }

		Apn_FilterStatus Status { get; }

        int UsbDeviceId { get; }

        string UsbFirmwareRev { get; }

        int UsbProductId { get; }

        Apn_Filter WheelType { get; }

		void Close();

	    void Init(Apn_Interface Interface, Apn_Filter FilterType, int DeviceNum);

        void ShowDialog();
	};
#endregion Com Interfaces
}
