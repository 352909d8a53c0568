/*
 * Declares a model that converts between telescope encoder readings and sky coordinates using
 * calibration points. A caller sets site and time data through properties such as Latitude,
 * Longitude and the date and time fields. It then adds points with AddCalPoint or loads them with
 * LoadFile, and converts positions with the EncoderTo… and …ToEncoder methods. Results come back
 * through ref parameters rather than return values, so each target variable must be definitely
 * assigned before the call. The interface carries a ComProgId attribute and declares its own
 * Dispose method without inheriting IDisposable.
 */
using TalviRen.SafeComWrapper;
using System;

namespace TalviRen.ComWrappers
{
    [ComProgId("PXPAX532.cPointXP")]
    public interface IPXPAX5_cPointXP
    {
        /// <summary>// Add a calibration point</summary>
        void AddCalPoint(double PhiEnc, double ThetaEnc, double RA2000, double Dec2000, double LST, double JD, string TimeStr, string DateStr);
        /// <summary>// Convert apparent (current) position to encoder positions</summary>
        void ApparentToEncoder(double LST, double JD, double RARadApp, double DecRadApp, short Tsign, ref double ThetaEnc, ref double PhiEnc);
        /// <summary>// Convert celestial (catalog) position to encoder positions</summary>
        void CelestialToEncoder(double LST, double JD, double RARad2000, double DecRad2000, short Tsign, ref double ThetaEnc, ref double PhiEnc);
        void DisableAllTerms();
        void Dispose();
        void EnableAllTerms();
        void EnableTermsForAltAz();
        void EnableTermsForEquatorial();
        void EncoderToAltAz(double ThetaEnc, double PhiEnc, ref double Alt, ref double Az);
        void EncoderToApparent(double LST, double JD, double ThetaEnc, double PhiEnc, ref double RARadApp, ref double DecRadApp);
        void EncoderToCelestial(double LST, double JD, double ThetaEnc, double PhiEnc, ref double RARad2000, ref double DecRad2000);
        /// <summary>
        /// Paired with set_UseCalPoint as explicit accessor methods because a C# interface cannot
        /// declare a named property that takes an index. Index is a short, so it tops out at 32767.
        /// </summary>
        bool get_UseCalPoint(short Index);
        /// <summary>
        /// Nine outputs come back through ref, including both strings and the Used flag, so all
        /// nine variables must be assigned before the call.
        /// </summary>
        void GetCalPoint(short Index, ref double PhiEnc, ref double ThetaEnc, ref double RA, ref double Dec, ref double LST, ref double JD, ref string TimeStr, ref string DateStr, ref bool Used);
        void GetCalPointErrors(short Index, ref double DistErr, ref double RAErr, ref double DecErr, ref double ThetaErr, ref double PhiErr);
        void GetErrors(ref double MaxErrSel, ref double RMSErrSel, ref double MaxErrAll, ref double RMSErrAll);
        /// <summary>// Calculate the field angle between the tube of the telescope and North for the current (or at the specified) LST, Dec, and RA</summary>
        double GetFieldAngle(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign);
        /// <summary>// Calculate the rate of change of the field angle between the tube of the telescope and North for the current (or at the specified) LST, Dec, and RA</summary>
        double GetFieldAngleRate(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign);
        /// <summary>
        /// Takes the offsets dRA and dDec after the same five position arguments used by
        /// GetJacobian, and writes the matching encoder deltas to the two ref doubles.
        /// </summary>
        void GetGuideError(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign, double dRA, double dDec, ref double dThetaEnc, ref double dPhiEnc);
        /// <summary>
        /// Fills four partial derivatives, each encoder axis against Dec and against RA, for the
        /// position given by the leading five arguments shared with GetFieldAngle and
        /// GetTrackingRates.
        /// </summary>
        void GetJacobian(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign, ref double dThetaEnc_dDec, ref double dThetaEnc_dRA, ref double dPhiEnc_dDec, ref double dPhiEnc_dRA);
        double GetJulianDay();
        double GetLSTRad();
        void GetTrackingRates(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign, ref double ThetaEncRate, ref double PhiEncRate);
        double GetUTRad();
        /// <summary>
        /// Unlike the other time helpers, it takes JD by ref, so the call is free to change the
        /// caller's variable.
        /// </summary>
        double JDtoLSTRad(ref double JD);
        void KillPointXP();
        void LoadDateFromComputer();
        bool LoadFile(string FullFileName);
        void LoadTimeFromComputer();
        void RemoveCalPoint(short Index);
        bool SaveFile(string FullFileName);
        void set_UseCalPoint(short Index, bool value);
        void ShowPointXP();
        /// <summary>
        /// Tsign is ref here, whereas the conversion methods take it by value. The call can
        /// therefore write a sign back into the caller's variable, along with the two offsets that
        /// PhiEncOffset and ThetaEncOffset also expose read-only.
        /// </summary>
        void SyncEncoders(double PhiEnc, double ThetaEnc, double RA2000, double Dec2000, double LST, double JD, ref short Tsign, ref double PhiEncOffset, ref double ThetaEncOffset);
        short Day { get; set; }
        bool DST { get; set; }
        bool EnableRefraction { get; set; }
        double ErrorNorth { get; }
        double ErrorWest { get; }
        string FullFileName { get; }
        short Hour { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
        short Minute { get; set; }
        short Month { get; set; }
        short MountType { get; set; }
        short NumCalPoints { get; }
        /// <summary>
        /// Write-only: with no getter, the value cannot be read back through this interface.
        /// </summary>
        string Password { set; }
        string Path { get; set; }
        double PhiCountsPerRev { get; set; }
        double PhiEncOffset { get; }
        bool PhiPosCW { get; set; }
        double Pressure { get; set; }
        /// <summary>
        /// A double, while Year through Minute are shorts, so a fractional second can be set.
        /// </summary>
        double Second { get; set; }
        double Sensitivity { get; }
        double Temperature { get; set; }
        double ThetaCountsPerRev { get; set; }
        double ThetaEncOffset { get; }
        bool ThetaPosUp { get; set; }
        double TimeZone { get; set; }
        string Version { get; }
        short Year { get; set; }
    }
}
