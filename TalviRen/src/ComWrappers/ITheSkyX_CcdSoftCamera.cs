/*
 * Declares the automation surface of a camera object. It covers exposure, subframe and binning,
 * filter wheel, focuser, autoguider and temperature control, plus access to properties by name.
 * Action methods such as Connect, TakeImage and Abort return an int, and many on/off settings are
 * ints rather than bools, so callers test numbers rather than booleans. Several members are typed
 * with enums qualified by TheSkyX_CcdSoftCamera. The interface inherits IDisposable and carries a
 * ComProgId attribute.
 */
using TalviRen.SafeComWrapper;
using System;

namespace TalviRen.ComWrappers
{
    /// <summary>
    /// Camera object for imaging with SBIG CCD cameras.
    /// Ala the base interface class for TheSkyX.ccdSoftCamera
    /// </summary>
    //Version X:
    [ComProgId("TheSkyX.ccdSoftCamera")]
    public interface ITheSkyX_CcdSoftCamera : IDisposable
    {
        /// <summary>
        /// PropLng, PropDbl and PropStr read a property chosen by its name string, and each has a
        /// set counterpart. The compiler cannot check the name, so a misspelt one shows up only at
        /// run time.
        /// </summary>
        int PropLng(string p_lpszPropName);

        void setPropLng(string p_lpszPropName, int p_nVal);

        double PropDbl(string p_lpszPropName);

        void setPropDbl(string p_lpszPropName, double p_dVal);

        int BinX { get; set; }

        int BinY { get; set; }

        int ToNewWindow { get; set; }

        int Connect();

        int Disconnect();

        int filterWheelConnect();

        int filterWheelDisconnect();

        /// <summary>
        /// Returns an int rather than a bool, as does focIsConnected, so a connection check
        /// compares against a number.
        /// </summary>
        int filterWheelIsConnected();

        /// <summary>
        /// CCD Camera Properties
        /// </summary>

        int HeightInPixels { get; }

        int WidthInPixels { get; }

        string PropStr(string p_lpszPropName);

        void setPropStr(string p_lpszPropName, string p_qsVal);

        int Percent { get; set; }

        string Status { get; set; }

        int Autoguider { get; set; }

        int ShowAutoguider { get; set; }

        double GuideErrorX { get; set; }

        double GuideErrorY { get; set; }

        double GuideStarX { get; set; }

        double GuideStarY { get; set; }

        TheSkyX_CcdSoftCamera.CcdSoftInterface CameraInterface { get; set; }

        /// <summary>
        /// The four subframe edges are separate ints alongside the int Subframe property declared
        /// further down.
        /// </summary>
        int SubframeBottom { get; set; }

        int SubframeLeft { get; set; }

        int SubframeRight { get; set; }

        int SubframeTop { get; set; }

        /// <summary>
        /// Outputs the name for the specified filter.
        /// </summary>
        /// <param name="p_lZeroBasedIndex">The zero-based index of the filter to query. [in]</param>
        /// <returns>The name of the specified filter.</returns>
        string szFilterName(int p_lZeroBasedIndex);

        /// <summary>
        /// Sets the name for the specified filter.
        /// </summary>
        /// <param name="p_lZeroBasedIndex">The zero-based index of the filter to modify. [in]</param>
        /// <param name="p_qsValue">The name of the specified filter.</param>

        void setszFilterName(int p_lZeroBasedIndex, string p_qsValue);

        /// <summary>
        /// Zero-based like the index taken by szFilterName, so valid values run from 0 to
        /// lNumberFilters − 1; with three filters that is 0, 1 or 2.
        /// </summary>
        int FilterIndexZeroBased { get; set; }

        int lNumberFilters { get; }

        TheSkyX_CcdSoftCamera.CcdSoftCameraState State { get; }

        int Subframe { get; set; }

        /// <summary>
        /// Zero-based, with lNumberBins giving the count, so indexes run from 0 to lNumberBins − 1.
        /// </summary>
        string szBinModeFromIndex(int p_lZeroBasedIndex);

        int lNumberBins { get; }

        TheSkyX_CcdSoftCamera.CcdSoftImageReduction ImageReduction { get; set; }

        int ImageUseDigitizedSkySurvey { get; set; }

        TheSkyX_CcdSoftCamera.CcdSoftImageFrame Frame { get; set; }

        int RegulateTemperature { get; set; }

        double TemperatureSetPoint { get; set; }

        double Temperature { get; }

        double ThermalElectricCoolerPower { get; }

        double ExposureTime { get; set; }

        string ExposureStatus { get; }

        int Abort();

        int Autoguide();

        int Calibrate(int p_CalibrateAO);

        int focConnect();

        int focDisconnect();

        /// <summary>
        /// Moves take an int step count. Position and both limits are read-only ints declared
        /// below, so the interface itself does not bound the step count.
        /// </summary>
        int focMoveIn(int p_lSteps);

        int focMoveOut(int p_lSteps);

        int focSettings();

        double Delay { get; set; }

        int focIsConnected { get; }

        int focPort { get; set; }

        int focPosition { get; }

        int focMinimumLimit { get; }

        int focMaximumLimit { get; }

        int focLargeStepSize { get; set; }

        int focSmallStepSize { get; set; }

        int centerAO();

        int AtFocus();

        int Series { get; set; }

        int SBIGFanOn { get; set; }

        int SBIGOffChipBinning { get; set; }

        int AtFocusSamples { get; set; }

        int AtFocusInitialMoveDirection { get; set; }

        string LastImageFileName { get; }

        int SaveImagesWithUTC { get; set; }

        int Asynchronous { get; set; }

        int DownloadAbortedExposures { get; set; }

        int DownloadAbortedExposuresAfterSeconds { get; set; }

        int AtFocus2();

        /// <summary>
        /// Declared separately from Asynchronous, so an implementation has two independent
        /// read-write int members.
        /// </summary>
        int lAsynchronous { get; set; }

        /// <summary>
        /// Eight doubles cover every combination of axis, move direction and component: 2 axes × 2
        /// directions × 2 components.
        /// </summary>
        double CalibrationVectorXNegativeXComponent { get; set; }

        double CalibrationVectorXNegativeYComponent { get; set; }

        double CalibrationVectorXPositiveXComponent { get; set; }

        double CalibrationVectorXPositiveYComponent { get; set; }

        double CalibrationVectorYNegativeXComponent { get; set; }

        double CalibrationVectorYNegativeYComponent { get; set; }

        double CalibrationVectorYPositiveXComponent { get; set; }

        double CalibrationVectorYPositiveYComponent { get; set; }

        double TelescopeDeclination { get; set; }

        double DeclinationAtCalibration { get; set; }

        int EnabledXAxis { get; set; }

        int EnabledYAxis { get; set; }

        int ColorSeries { get; set; }

        int TakeColor();

        /// <summary>
        /// Indexed by series number and typed as object in both directions, so the data's actual
        /// shape is known only at run time.
        /// </summary>
        object LRGBArray(int p_seriesIndex);

        void setLRGBArray(int p_seriesIndex, object p_colorData);

        int MoveToX { get; set; }

        int MoveToY { get; set; }

        TheSkyX_CcdSoftCamera.CcdSoftMoveVia MoveVia { get; set; }

        int TakeImage();

        int TrackBoxX { get; set; }

        int TrackBoxY { get; set; }

        double AutoguiderBacklashXAxis { get; set; }

        double AutoguiderBacklashYAxis { get; set; }

        int AutoguiderCalibrationTimeXAxis { get; set; }

        int AutoguiderCalibrationTimeYAxis { get; set; }

        int AutoguiderDelayAfterCorrection { get; set; }

        double AutoguiderExposureTime { get; set; }

        int AutoguiderLogData { get; set; }

        int AutoguiderMaximumMove { get; set; }

        int AutoguiderMinimumMove { get; set; }

        int AutoguiderAggressiveness { get; set; }

        int ReverseX { get; set; }

        int SavedCalibrationTimeX { get; set; }

        int SavedCalibrationTimeY { get; set; }

        /// <summary>
        /// Takes a from point and a to point as four doubles and returns an int, like the other
        /// actions.
        /// </summary>
        int Move(double p_FromX, double p_FromY, double p_ToX, double p_ToY);

        int AutoSaveOn { get; set; }

        int AutoSaveFocusImages { get; set; }

        string AutoSavePath { get; set; }

        string AutoSavePrefix { get; set; }

        TheSkyX_CcdSoftCamera.CcdSoftAutoSaveAs AutoSaveFileFormat { get; set; }

        int MoveGuideStar();

        TheSkyX_CcdSoftCamera.CcdSoftFocusGraph FocusGraphType { get; set; }

        double FocusExposureTime { get; set; }

        TheSkyX_CcdSoftCamera.CcdSoftSBIGGuiderAntiBloom SBIGGuiderAntiBloom { get; set; }

        int AtFocusAveraging { get; set; }

        /// <summary>
        /// A read-only int rather than a bool.
        /// </summary>
        int IsExposureComplete { get; }

        int CenterBrightestObject();

        int ScreenShutter { get; set; }

        int focBacklash { get; set; }

        double focTemperature { get; set; }

        TheSkyX_CcdSoftCamera.CcdSoftfocTempCompMode focTemperatureCompensationMode { get; set; }

        int ReductionGroupCount { get; }

        /// <summary>
        /// Zero-based, bounded by ReductionGroupCount, so indexes run from 0 to ReductionGroupCount
        /// − 1.
        /// </summary>
        string ReductionGroupFromIndex(int p_lZeroBasedIndex);

        string ReductionGroupName { get; set; }

        int ContinuousFocus { get; set; }

        int AutoContrast { get; set; }

        int ShutDownTemperatureRegulationOnDisconnect { get; set; }

        int HighPriorityDownloads { get; set; }

        double MaximumPixel { get; }
    }
}
