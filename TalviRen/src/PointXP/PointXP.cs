/*
 * Exposes a PointXPCore pointing model through a COM-style interface. It forwards settings to the
 * core and returns the core's results through ref parameters and shorts. Most operations first
 * check the core's Active flag; when it is false they do nothing, return double.MinValue, or, for
 * Version, return a placeholder text. Calibration points live in the core's list from index 1 with
 * a placeholder at 0, and NumCalPoints is kept in step by hand on each add or remove. Tracking
 * rates, the Jacobian and the field angle come from repeated AppToEnc calls at slightly shifted
 * times or coordinates, differenced numerically.
 */
using System;
using System.Linq;

using TalviRen.ComWrappers;

namespace TalviRen.PointXP
{
    public class PointXP : IPXPAX5_cPointXP
    {

        private PointXPCore _pxp;

        public PointXP()
        {
            _pxp = new PointXPCore();
        }

        /// <summary>
        /// Write-only: the text is handed to the core as PWReceived and cannot be read back through
        /// this class.
        /// </summary>
        public string Password { set { _pxp.PWReceived = value; } }

        /// <summary>The model itself, for the members the COM interface does not carry.</summary>
        public PointXPCore Core => _pxp;

 // Version
        public string Version
        {
            get
            {
                if (_pxp.Active)
                    return _pxp.Version;
                else
                    return "Password violation";
            }
        }

 // Files Path
        public string Path
        {
            get { return _pxp.DirPath; }
            set { _pxp.DirPath = value; }
        }

 // Cal File
        public string FullFileName { get { return _pxp.FullFileName; } }

 // Temperature
        public double Temperature
        {
            get { return _pxp.Temperature; }
            set { _pxp.Temperature = value; }
        }

 // EnableRefraction
        public bool EnableRefraction
        {
            get { return _pxp.EnableRefraction; }
            set { _pxp.EnableRefraction = value; }
        }

 // Time & Date
        public double TimeZone
        {
            get { return _pxp.TimeZone; }
            set { _pxp.TimeZone = value; }
        }
        public bool DST
        {
            get { return _pxp.DST; }
            set { _pxp.DST = value; }
        }

        /// <summary>
        /// Date and time parts are cast to short for the interface; setters pass the short straight
        /// to the core.
        /// </summary>
        public short Year
        {
            get { return (short)_pxp.Year; }
            set { _pxp.Year = value; }
        }
        public short Month
        {
            get { return (short)_pxp.Month; }
            set { _pxp.Month = value; }
        }
        public short Day
        {
            get { return (short)_pxp.Day; }
            set { _pxp.Day = value; }
        }
        public short Hour
        {
            get { return (short)_pxp.Hour; }
            set { _pxp.Hour = value; }
        }
        public short Minute
        {
            get { return (short)_pxp.Minute; }
            set { _pxp.Minute = value; }
        }
        public double Second
        {
            get { return _pxp.Second; }
            set { _pxp.Second = value; }
        }


        /// <summary>
        /// Each read reruns Calibrate on the core before returning the value, so the figure matches
        /// the current points and term switches but costs one Calibrate call per property read.
        /// </summary>
        public double ErrorNorth
        {
            get
            {
                _pxp.Calibrate();
                return _pxp.ErrorNorth;
            }
        }

        public double ErrorWest
        {
            get
            {
                _pxp.Calibrate();
                return _pxp.ErrorWest;
            }
        }

        /// <summary>
        /// This is the core's value after Calibrate, separate from the per-call offsets that
        /// SyncEncoders computes.
        /// </summary>
        public double ThetaEncOffset
        {
            get
            {
                _pxp.Calibrate();
                return _pxp.ThetaEncOffset;
            }
        }

        public double PhiEncOffset
        {
            get
            {
                _pxp.Calibrate();
                return _pxp.PhiEncOffset;
            }
        }

        /// <summary>
        /// Sensitivity reports the core's Instability value after recalibrating.
        /// </summary>
        public double Sensitivity
        {
            get
            {
                _pxp.Calibrate();
                return _pxp.Instability;
            }
        }

        // Pressure
        public double Pressure
        {
            get { return _pxp.Pressure; }
            set { _pxp.Pressure = value; }
        }

        public double Latitude
        {
            get { return _pxp.Latitude; }
            set { _pxp.Latitude = value; }
        }

        public double Longitude
        {
            get { return _pxp.Longitude; }
            set { _pxp.Longitude = value; }
        }

        public double ThetaCountsPerRev
        {
            get { return _pxp.ThetaCountsPerRev; }
            set { _pxp.ThetaCountsPerRev = value; }
        }

        public double PhiCountsPerRev
        {
            get { return _pxp.PhiCountsPerRev; }
            set { _pxp.PhiCountsPerRev = value; }
        }

        // Is Phi encoder count increasing clock-wise?
        public bool PhiPosCW
        {
            get { return _pxp.PhiPosCW; }
            set { _pxp.PhiPosCW = value; }
        }

        // Is Theta encoder count increasing upward?
        public bool ThetaPosUp
        {
            get { return _pxp.ThetaPosUp; }
            set { _pxp.ThetaPosUp = value; }
        }


        public short NumCalPoints { get { return (short)_pxp.NumCalPoints; } }

        /// <summary> Indicates whether the mount is AltAz, or Equatorial, German Equitorial (GEM)
        /// 0=AltAz,1=Std,2=GEM </summary>
        public short MountType
        {
            // IsAltAz is tested first, so if both flags were set the mount reads as AltAz (0).
            get
            {
                if (_pxp.IsAltAz)
                    return 0;
                else if (_pxp.IsGEM)
                    return 2;
                else
                    return 1;
            }

            // Values other than 0, 1 and 2 leave both flags as they were.
            set 
            {
                if (value == 0)
                {
                    _pxp.IsAltAz = true;
                    _pxp.IsGEM = false;
                }
                else if (value == 1)
                {
                    _pxp.IsAltAz = false;
                    _pxp.IsGEM = false;
                }
                else if (value == 2)
                {
                    _pxp.IsAltAz = false;
                    _pxp.IsGEM = true;
                }
            }
                
        }

        // Boolean indicates whether the CalPoint (1=yes, n=no) is enabled
        public bool get_UseCalPoint(short Index)
        {
            // Valid indexes are 1..NumCalPoints because slot 0 of CalPoints is a placeholder: with
            // 3 points, Index 0 or 4 throws.
            if (Index > 0 && Index <= _pxp.NumCalPoints)
                return _pxp.CalPoints[Index].Used;
            else
                throw new IndexOutOfRangeException("Index must be between 1 and " + _pxp.NumCalPoints);
        }

        public void set_UseCalPoint(short Index, bool value)
        {
            if (Index > 0 && Index <= _pxp.NumCalPoints)
                _pxp.CalPoints[Index].Used = value;
            else
                throw new IndexOutOfRangeException("Index must be between 1 and " + _pxp.NumCalPoints);
        }

        /// <summary>
        /// Appends the point after the existing ones, so its index becomes the new NumCalPoints; an
        /// inactive core ignores the call without any error.
        /// </summary>
        public void AddCalPoint(double PhiEnc, double ThetaEnc, double RA2000, double Dec2000, double LST, double JD, string TimeStr, string DateStr)
        {
            if (!_pxp.Active) return;

            CalPoint cp = new CalPoint();

          // Copy the parameters into the new Cal Point
          cp.Used = true;
          cp.PhiEnc = PhiEnc;
          cp.ThetaEnc = ThetaEnc;
          cp.RA = RA2000;
          cp.Dec = Dec2000;
          cp.LSTMark = LST;
          cp.JDMark = JD;
          cp.TimeStr = TimeStr;
          cp.DateStr = DateStr;

          // Add the new Cal point to the list
          _pxp.CalPoints.Add(cp);
          // The count is stored apart from the list length, so it must grow with each Add for the
          // 1-based loops elsewhere to reach the new point.
          _pxp.NumCalPoints++;

        }

        /// <summary>
        /// Converts the reference position to the encoder values the model predicts and returns
        /// predicted minus measured, with Tsign passed through unchanged. For example, a predicted
        /// theta of 10500 and a measured 10000 give ThetaEncOffset 500.
        /// </summary>
        public void SyncEncoders(double PhiEnc, double ThetaEnc, double RA2000, double Dec2000, double LST, double JD, ref short Tsign, ref double PhiEncOffset, ref double ThetaEncOffset)
        {
            if (!_pxp.Active) return;

            double ThetaActualEnc=0, PhiActualEnc=0;

            // Translate the RA/dec into where the encoder should have been
            CelestialToEncoder(LST, JD, RA2000, Dec2000, Tsign, ref ThetaActualEnc, ref PhiActualEnc);

            // Calculate the Offsets
            PhiEncOffset = PhiActualEnc - PhiEnc;
            ThetaEncOffset = ThetaActualEnc - ThetaEnc;
        }

        public void GetCalPoint(short Index, ref double PhiEnc, ref double ThetaEnc, ref double RA, ref double Dec, ref double LST, ref double JD, ref string TimeStr, ref string DateStr, ref bool Used)
        {

            if (!_pxp.Active)  return;

          // An out-of-range index leaves every ref argument with the caller's value and raises no
          // error.
          if(Index > 0 && Index <= _pxp.NumCalPoints)
          { // Valid Cal Point
            PhiEnc = _pxp.CalPoints[Index].PhiEnc;
            ThetaEnc = _pxp.CalPoints[Index].ThetaEnc;
            RA = _pxp.CalPoints[Index].RA;
            Dec = _pxp.CalPoints[Index].Dec;
            LST = _pxp.CalPoints[Index].LSTMark;
            Used = _pxp.CalPoints[Index].Used;
            JD = _pxp.CalPoints[Index].JDMark;
            TimeStr = _pxp.CalPoints[Index].TimeStr;
            DateStr = _pxp.CalPoints[Index].DateStr;
          }
        }

        public void GetCalPointErrors(short Index, ref double DistErr, ref double RAErr, ref double DecErr, ref double ThetaErr, ref double PhiErr)
        {
            if (!_pxp.Active) return;

          // Both the fit and the per-point errors are recomputed on every call, before the index
          // is checked.
          _pxp.Calibrate();
          _pxp.CalPointErrors();

          if(Index > 0 && Index <= _pxp.NumCalPoints)
          { // Valid Cal Point
            DistErr = _pxp.CalPoints[Index].DistErrRad;
            RAErr = _pxp.CalPoints[Index].RAErrRad;
            DecErr = _pxp.CalPoints[Index].DecErrRad;
            ThetaErr = _pxp.CalPoints[Index].ThetaErrRad;
            PhiErr = _pxp.CalPoints[Index].PhiErrRad;
          }
        }

        public void GetErrors(ref double MaxErrSel, ref double RMSErrSel, ref double MaxErrAll, ref double RMSErrAll)
        {
            if (!_pxp.Active) return;

          _pxp.Calibrate();
          _pxp.CalPointErrors();

          MaxErrSel = _pxp.MaxErrorRad;
          RMSErrSel = _pxp.RMSErrorRad;
          MaxErrAll = _pxp.MaxErrorAllRad;
          RMSErrAll = _pxp.RMSErrorAllRad;
        }

        public void RemoveCalPoint(short Index)
        {
            if (!_pxp.Active) return;

          if(Index > 0 && Index <= _pxp.NumCalPoints)
          { // Remove the Point

            // RemoveAt shifts later points down by one, so the point that was at Index+1 now sits
            // at Index; indexes held by callers must be re-read.
            _pxp.CalPoints.RemoveAt(Index);
            _pxp.NumCalPoints--;

          }
        }

        /// <summary>
        /// Apart from the Active check, the body has no effect.
        /// </summary>
        public void ShowPointXP()
        {
            if (!_pxp.Active)  return;
        }

        public void KillPointXP()
        {
            if (!_pxp.Active)  return;
        }

        /// <summary>
        /// The caller's ref arguments are handed to the core's out parameters; when the core is
        /// inactive they keep the caller's values.
        /// </summary>
        public void CelestialToEncoder(double LST, double JD, double RARad2000, double DecRad2000, short Tsign, ref double ThetaEnc, ref double PhiEnc)
        {
            if (!_pxp.Active) return;
            _pxp.CtoEnc(LST, JD, RARad2000, DecRad2000, Tsign, out ThetaEnc, out PhiEnc);
        }

        public void EncoderToCelestial(double LST, double JD, double ThetaEnc, double PhiEnc, ref double RARad2000, ref double DecRad2000)
        {
            if (!_pxp.Active) return;
            _pxp.EnctoC(LST, JD, ThetaEnc, PhiEnc, out RARad2000, out DecRad2000);
        }

        public void EncoderToAltAz(double ThetaEnc, double PhiEnc, ref double Alt, ref double Az)
        {
            if (!_pxp.Active) return;
            _pxp.EncToAltAz(ThetaEnc, PhiEnc, out Alt, out Az);
        }

        public void ApparentToEncoder(double LST, double JD, double RARadApp, double DecRadApp, short Tsign, ref double ThetaEnc, ref double PhiEnc)
        {
            if (!_pxp.Active) return;
            _pxp.AppToEnc(LST, JD, RARadApp, DecRadApp, Tsign, out ThetaEnc, out PhiEnc);
        }

        public void EncoderToApparent(double LST, double JD, double ThetaEnc, double PhiEnc, ref double RARadApp, ref double DecRadApp)
        {
            if (!_pxp.Active) return;
            _pxp.EnctoApp(LST, JD, ThetaEnc, PhiEnc, out RARadApp, out DecRadApp);
        }

        /// <summary>
        /// Reads the file into the core even when the core is not Active. The call returns false
        /// whenever the read completes, and parse or IO failures surface as exceptions from
        /// ReadCalFile.
        /// </summary>
        public bool LoadFile(string FullFileName)
        {
            FileIO.ReadCalFile(FullFileName, _pxp);
            return false;
        }

        /// <summary>Writes the cal file that LoadFile reads; true once written.</summary>
        public bool SaveFile(string FullFileName)
        {
            // The name is recorded only after the write finishes, since an exception from the
            // write leaves this line unreached.
            FileIO.WriteCalFile(FullFileName, _pxp);
            _pxp.FullFileName = FullFileName;
            return true;
        }

        public void EnableAllTerms()
        {
            SetTermsEnabled(_pxp.MaxEnables);
        }

        public void DisableAllTerms()
        {
            SetTermsEnabled(0);
        }

        /// <summary>Harmonic switches 1-15, the set a cal file without its own switches gets.</summary>
        public void EnableTermsForAltAz()
        {
            SetTermsEnabled(15);
        }

        /// <summary>Switches 1-9: collimation, non-perpendicularity, flexure and the first harmonics.</summary>
        public void EnableTermsForEquatorial()
        {
            SetTermsEnabled(9);
        }

        /// <summary>Switches 1..count on, the rest off.</summary>
        private void SetTermsEnabled(int count)
        {
            // Enable is indexed from 1 to MaxEnables: a count of 9 turns switches 1..9 on and 10
            // up to MaxEnables off.
            for (int i = 1; i <= _pxp.MaxEnables; i++)
                _pxp.Enable[i] = i <= count;
        }

        /// <summary>The model holds no unmanaged resources; nothing to release.</summary>
        public void Dispose()
        {
        }

        public void LoadDateFromComputer()
        {
            // Takes the date from the local clock; the time of day is loaded by a separate call
            // that reads the clock again.
            DateTime dt = DateTime.Now;
            _pxp.Year = dt.Year;
            _pxp.Month = dt.Month;
            _pxp.Day = dt.Day;
        }


        public void LoadTimeFromComputer()
        {
            DateTime dt = DateTime.Now;
            _pxp.Hour = dt.Hour;
            _pxp.Minute = dt.Minute;
            // Milliseconds become a fraction of a second: 12 s and 250 ms store 12.25.
            _pxp.Second = dt.Second + dt.Millisecond / 1000.0;
        }

        public double GetLSTRad()
        {
            if (!_pxp.Active) return double.MinValue;
            // Copies the core's date, time, DST flag and time zone into a TimeDateType, the form
            // that PxpTime takes.
            TimeDateType dt = new TimeDateType();
            TimeDateType tempLST;

            dt.Year = _pxp.Year;
            dt.Month = _pxp.Month;
            dt.Day = _pxp.Day;
            dt.Hour = _pxp.Hour;
            dt.Minute = _pxp.Minute;
            dt.Second = _pxp.Second;
            dt.DST = _pxp.DST;
            dt.TimeZone = _pxp.TimeZone;

            tempLST = PxpTime.LTToLST(dt, _pxp.Longitude);
            // PxpTime returns LST as hours, minutes and seconds, converted here to radians at 2π
            // per 24 h: 6 h 0 m 0 s gives about 1.5708.
            return ((double)tempLST.Hour + (double)tempLST.Minute / 60.0 + (double)tempLST.Second / 3600.0) * 6.283185308 / 24.0;
        }

        public double JDtoLSTRad(ref double JD)
        {
            // Unlike GetLSTRad, this method does not check Active.
            return PxpTime.JDtoLSTRad(JD, _pxp.Longitude);
        }


        public double GetUTRad()
        {
            if (!_pxp.Active) return double.MinValue;
            TimeDateType dt = new TimeDateType();
            TimeDateType tempUT;

            dt.Year = _pxp.Year;
            dt.Month = _pxp.Month;
            dt.Day = _pxp.Day;
            dt.Hour = _pxp.Hour;
            dt.Minute = _pxp.Minute;
            dt.Second = _pxp.Second;
            dt.DST = _pxp.DST;
            dt.TimeZone = _pxp.TimeZone;

            tempUT = PxpTime.LTtoUT(dt);

            // Same conversion as GetLSTRad, applied to UT: 18 h 30 m gives 18.5·2π/24, about
            // 4.843.
            return ((double)tempUT.Hour + (double)tempUT.Minute / 60.0 + (double)tempUT.Second / 3600.0) * 6.283185308 / 24.0;
        }

        public double GetJulianDay()
        {
            if (!_pxp.Active) return double.MinValue;
            TimeDateType dt = new TimeDateType();
            TimeDateType tempUT;
            double JD;

            dt.Year = _pxp.Year;
            dt.Month = _pxp.Month;
            dt.Day = _pxp.Day;
            dt.Hour = _pxp.Hour;
            dt.Minute = _pxp.Minute;
            dt.Second = _pxp.Second;
            dt.TimeZone = _pxp.TimeZone;
            dt.DST = _pxp.DST;

            // Local time is turned into UT first, so the Julian day does not depend on time zone
            // or DST.
            tempUT = PxpTime.LTtoUT(dt);
            JD = PxpTime.UTtoJD(tempUT);

            return JD;
        }

        public void GetTrackingRates(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign,
                                     ref double ThetaEncRate, ref double PhiEncRate)
        {
            double ThetaEnc1=0, PhiEnc1=0, ThetaEnc2=0, PhiEnc2=0;
            double LST1, LST2;
            double dt = 0.1;    /* a small time step in seconds */
            double domega;

            if (!_pxp.Active) return;
            
            // For dt = 0.1 s the LST step is about 7.29e-6 rad. AppToEnc runs at LST minus and
            // plus that step, and the difference of the two results is a central difference.
            domega = dt * 1.002737908 * 7.272205217592593E-05;
            LST1 = LSTRad - domega;
            LST2 = LSTRad + domega;

            _pxp.AppToEnc(LST1, JD, RARadApp, DecRadApp, Tsign, out ThetaEnc1, out PhiEnc1);
            _pxp.AppToEnc(LST2, JD, RARadApp, DecRadApp, Tsign, out ThetaEnc2, out PhiEnc2);

            // Crossing the encoder zero makes the raw difference jump by a revolution, and folding
            // it into ±half a revolution removes the jump. With 10000 counts per rev, 9990 becomes
            // -10, and dividing by 2·dt = 0.2 gives -50 counts per second.
            ThetaEncRate = ThetaEnc2 - ThetaEnc1;

            // Check Theta for boundary crossing
            if (ThetaEncRate > _pxp.ThetaCountsPerRev / 2.0) ThetaEncRate = ThetaEncRate - _pxp.ThetaCountsPerRev;
            if (ThetaEncRate < -(_pxp.ThetaCountsPerRev / 2.0)) ThetaEncRate = ThetaEncRate + _pxp.ThetaCountsPerRev;

            PhiEncRate = PhiEnc2 - PhiEnc1;
            // Check Phi for boundary crossing
            if(PhiEncRate>(_pxp.PhiCountsPerRev/2.0)) PhiEncRate=PhiEncRate-_pxp.PhiCountsPerRev;
            if(PhiEncRate<-(_pxp.PhiCountsPerRev/2.0)) PhiEncRate=PhiEncRate+_pxp.PhiCountsPerRev;

            // Correct for the 2 dt
            ThetaEncRate = ThetaEncRate / (2.0 * dt);
            PhiEncRate = PhiEncRate / (2.0 * dt);
        }

        // Returns the offset to expect an encoder to be at, due to an error in
        // PointXP's model, dtheta=theta-thetaEnc in radians, dphi=phi-phiEnc in radians
        public void GetGuideError(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign, double dRA, double dDec, ref double dThetaEnc, ref double dPhiEnc)
        {

            if (!_pxp.Active) return;

            // Both positions use the same time, JD and Tsign, so only the dRA and dDec offset
            // drives the difference in encoder values.
            double ThetaEncTarget, PhiEncTarget, ThetaEncActual, PhiEncActual;

            // Get target theta and phi
            _pxp.AppToEnc(LSTRad, JD, RARadApp, DecRadApp, Tsign, out ThetaEncTarget, out PhiEncTarget);

            // Get actual theta and phi
            _pxp.AppToEnc(LSTRad, JD, RARadApp + dRA, DecRadApp + dDec, Tsign, out ThetaEncActual, out PhiEncActual);

            dThetaEnc = ThetaEncActual - ThetaEncTarget;
            dPhiEnc = PhiEncActual - PhiEncTarget;
        }

        public void GetJacobian(double LSTRad, double JD, double RARadApp, double DecRadApp, short Tsign, ref double dThetaEnc_dDec, ref double dThetaEnc_dRA, ref double dPhiEnc_dDec, ref double dPhiEnc_dRA)
        {
            double Theta, Phi, ThetaEnc1, PhiEnc1, ThetaEnc2, PhiEnc2;
            double dDec1, dRA1;

            // The derivatives are forward differences with a 1e-5 rad step, giving encoder units
            // per radian; each partial costs one extra AppToEnc call beyond the base position.
            dDec1 = 1e-05;
            dRA1 = 1e-05;

            if (!_pxp.Active) return;

            // Theta and Phi are the base encoder values at the unshifted position, shared by both
            // difference quotients.
            _pxp.AppToEnc(LSTRad, JD, RARadApp, DecRadApp, Tsign, out Theta, out Phi);
            _pxp.AppToEnc(LSTRad, JD, RARadApp, DecRadApp + dDec1, Tsign, out ThetaEnc1, out PhiEnc1);

            dThetaEnc_dDec = (ThetaEnc1 - Theta) / dDec1;
            dPhiEnc_dDec = (PhiEnc1 - Phi) / dDec1;

            _pxp.AppToEnc(LSTRad, JD, RARadApp + dRA1, DecRadApp, Tsign, out ThetaEnc2, out PhiEnc2);

            dThetaEnc_dRA = (ThetaEnc2 - Theta) / dRA1;
            dPhiEnc_dRA = (PhiEnc2 - Phi) / dRA1;
        }

        // Returns the angle the target is rotated from the expected location of "up"
        public double GetFieldAngle(        // Returns the angle the target is rotated from the expected location of "up"
            double LSTRad,             // input LST 
            double JD,                 // input JD
            double RARadApp,           // input apparent RA
            double DecRadApp,          // input apparent Dec
            short Tsign)               // input
        { 
            double Angle;
            double ThetaEnc, PhiEnc, ThetaEnc1, ThetaEnc2, ThetaStep;
            double LST1, LST2, domega, dt = 0.1;
            Vect3 V1, V2, V3, Dir, Up, East;
            double y, x;

            // An inactive core yields double.MinValue, which callers must tell apart from a real
            // angle in -π..π.
            if (!_pxp.Active) return double.MinValue;

            // Get the current target position
            V3 = _pxp.AppToX(RARadApp, DecRadApp, LSTRad, JD);

            // Get RA and Dec target positions one second (siderial) apart
            domega = dt * 1.002737908 * 7.272205217592593E-05;
            LST1 = LSTRad - domega;
            LST2 = LSTRad + domega;
            V1 = _pxp.AppToX(RARadApp, DecRadApp, LST1, JD);
            V2 = _pxp.AppToX(RARadApp, DecRadApp, LST2, JD);

            // "Up" direction is to the next (increasing) Dec
            // Project the change on the target from the change in RA onto up to determine where "up" is
            Up = Vect3.Subtract(V2, V1);
            Up.Normalize();
            East = Vect3.Cross(Up, V3);

            // Get the encoder value
            _pxp.AppToEnc(LSTRad, JD, RARadApp, DecRadApp, Tsign, out ThetaEnc, out PhiEnc);

            // Nudge the encoder a tiny bit (if this number is too small, dtheta barely exceeds the
            // noise in the encoder value)
            ThetaStep = _pxp.ThetaCountsPerRev / 1000000;
            ThetaEnc1 = ThetaEnc - ThetaStep;
            ThetaEnc2 = ThetaEnc + ThetaStep;

            // Get where that encoder is actually pointing in RA and Dec
            V1 = _pxp.EnctoTwithErrors(ThetaEnc1, PhiEnc);
            // EnctoTwithErrors and then TtoX map each nudged encoder reading back to a sky vector,
            // so Dir is the direction the field moves when only theta turns.
            V1 = _pxp.TtoX(V1);                                  // Convert to Apparent RA/Dec

            V2 = _pxp.EnctoTwithErrors(ThetaEnc2, PhiEnc);
            V2 = _pxp.TtoX(V2);                                  // Convert to Apparent RA/Dec

            // Project the differential to determine its direction
            Dir = Vect3.Subtract(V2, V1);
            Dir.Normalize();
            // y is Dir's component along East and x is V3·(Dir × East), so Atan2 gives the signed
            // angle from East to Dir about V3, in -π..π; a Dir equal to East gives 0.
            y = Vect3.Dot(Dir, East);
            x = Vect3.Dot(V3, Vect3.Cross(Dir, East));
            Angle = Math.Atan2(x, y);

            return Angle;
        }


        public double GetFieldAngleRate(    // Calculates field angle based off the projection of a small change of angle onto the distance on the field between the desired target and "up"
            double LSTRad,             // input LST 
            double JD,                 // input JD
            double RARadApp,           // input apparent RA
            double DecRadApp,          // input apparent Dec
            short Tsign)               // input
        { 
            double dt = 0.1;
            double domega, LST1, LST2;
            double A1, A2;

            if (!_pxp.Active) return double.MinValue;
  
            // Get RA and Dec target positions one second (siderial) apart
            domega = dt * 1.002737908 * 7.272205217592593E-05;
            LST1 = LSTRad - domega;
            LST2 = LSTRad + domega;

            // Each GetFieldAngle call makes its own AppToX, AppToEnc and encoder-to-sky calls, so
            // one rate costs two full field-angle computations.
            A1 = GetFieldAngle(LST1, JD, RARadApp, DecRadApp, Tsign);
            A2 = GetFieldAngle(LST2, JD, RARadApp, DecRadApp, Tsign);

            double dA;

            // The two angles can straddle the ±π seam. Folding dA keeps a move from 3.1 to -3.1 as
            // a change of about 0.083 rad instead of -6.2, and dividing by 0.2 then gives radians
            // per second.
            dA = A2 - A1;
            if (dA > 3.141592654) dA -= 6.283185308;
            if (dA < -3.141592654) dA += 6.283185308;
            dA /= (2.0 * dt);

            return dA;
        }
    }
}
