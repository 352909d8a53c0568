/*
 * Reads a list of FITS header lines and copies the values of known keywords into fields, and any
 * field whose keyword is absent keeps its default of zero, false or null. The constructor does all
 * the work in one pass. Each line is echoed to the console, cut into keyword and value, and
 * matched against a fixed set of keywords. The value is then converted to int, long or double, or
 * kept as text. A line that fails to convert is reported and skipped without stopping the rest.
 */
using System;
using System.Collections;
using System.Globalization;

namespace FitsInfo
{
    class FitsInfoCl
    {
        /// <summary>
        /// Counts lines whose keyword matched a case below; a repeated keyword counts each time,
        /// and a recognised keyword whose value fails to parse still counts, since the decrement
        /// happens only in the default case.
        /// </summary>
        public readonly int mNLines;
        public readonly bool mSimple;
        public readonly int mBitPix;
        public readonly int mNAxis;
        public readonly int mNAxis1;
        public readonly int mNAxis2;
        public readonly string mObject;
        public readonly string mTelescope;
        public readonly string mInstrument;
        public readonly string mObserver;
        public readonly string mDateObs;
        public readonly double mBScale;
        public readonly double mBZero;
        public readonly string mHistory;
        public readonly double mExposure;
        public readonly double mTemperature;
        public readonly double mXpixSize;
        public readonly double mYpixSize;
        public readonly int mXOrgSubF;
        public readonly int mYOrgSubF;
        public readonly int mXBinning;
        public readonly int mYBinning;
        public readonly double mEgain;
        public readonly double mFocalLength;
        public readonly double mApertureDiam;
        public readonly double mApertureArea;
        public readonly Int64 mCBlack;
        public readonly Int64 mCWhite;
        /// <summary>
        /// Set by both PEDESTAL and BIAS, so whichever comes later in the header decides the value.
        /// </summary>
        private int mPedestal;
        private double mDataMax;
        private string mSWCreate;
        private string mSWModify;
        private string mSBStdVer;
        private string mFilter;
        private string mObjectRA;
        private string mObjectDec;
        public readonly double mImageSizeX;
        public readonly double mImageSizeY;
        
        public FitsInfoCl(ArrayList fitsHeader)
        {
            mNLines = 0;

            // Each element must be a string; the foreach cast throws InvalidCastException for
            // anything else.
            foreach (string s in fitsHeader)
            {
                System.Console.WriteLine(s);
                // Splits on both '=' and '/', so the value is the text between '=' and the next
                // '/'; a value that itself contains '/' is cut there, e.g. R/G keeps only R.
                string[] entry = s.Split("=/".ToCharArray());
                // A line with neither '=' nor '/' gives a single piece and is skipped without
                // being counted.
                if (entry.Length < 2) continue; //Not useful
                // Despite the names, val holds the keyword and key holds the value; Trim strips
                // only whitespace, so quote marks around string values stay in the stored text.
                string val = entry[0].Trim();
                string key = entry[1].Trim();
                try
                {
                    mNLines++;
                    switch (val)
                    {
                        case "SIMPLE":
                            // Only the exact text "T" gives true; anything else, including "t",
                            // gives false.
                            mSimple = key.Equals("T");
                            break;
                        case "NAXIS":
                            // int.Parse uses the current culture, while the double fields use the
                            // invariant culture so '.' decimals parse the same under any system
                            // locale.
                            mNAxis = int.Parse(key);
                            break;
                        case "NAXIS1":
                            mNAxis1 = int.Parse(key);
                            break;
                        case "NAXIS2":
                            mNAxis2 = int.Parse(key);
                            break;
                        case "BITPIX":
                            mBitPix = int.Parse(key);
                            break;
                        case "BZERO":
                            mBZero = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "BSCALE":
                            mBScale = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "PEDESTAL":
                            mPedestal = int.Parse(key);
                            break;
                        case "BIAS":
                            // BIAS is stored negated, e.g. BIAS = 100 leaves mPedestal at -100.
                            mPedestal = -int.Parse(key);
                            break;
                        case "DATAMAX":
                            mDataMax = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "OBJECT":
                            mObject = key;
                            break;
                        case "TELESCOP":
                            mTelescope = key;
                            break;
                        case "INSTRUME":
                            mInstrument = key;
                            break;
                        case "OBSERVER":
                            mObserver = key;
                            break;
                        case "DATE-OBS":
                            mDateObs = key;
                            break;
                        case "HISTORY":
                            // Each HISTORY line overwrites the previous one, so only the last
                            // survives.
                            mHistory = key;
                            break;
                        case "EXPTIME":
                            mExposure = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "CCD-TEMP":
                            mTemperature = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "XPIXSZ":
                            mXpixSize = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "YPIXSZ":
                            mYpixSize = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "XBINNING":
                            mXBinning = int.Parse(key);
                            break;
                        case "YBINNING":
                            mYBinning = int.Parse(key);
                            break;
                        case "XORGSUBF":
                            mXOrgSubF = int.Parse(key);
                            break;
                        case "YORGSUBF":
                            mYOrgSubF = int.Parse(key);
                            break;
                        case "EGAIN":
                            mEgain = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "FOCALLEN":
                            mFocalLength = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "APTDIA":
                            mApertureDiam = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "APTAREA":
                            mApertureArea = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "CBLACK":
                            // Parsed as 64-bit integers; a decimal point makes Int64.Parse throw
                            // and the field stays 0.
                            mCBlack = Int64.Parse(key);
                            break;
                        case "CWHITE":
                            mCWhite = Int64.Parse(key);
                            break;
                        case "SWCREATE":
                            mSWCreate = key;
                            break;
                        case "SWMODIFY":
                            mSWModify = key;
                            break;
                        case "SBSTDVER":
                            mSBStdVer = key;
                            break;
                        case "FILTER":
                            mFilter = key;
                            break;
                        case "OBJCTRA":
                            mObjectRA = key;
                            break;
                        case "OBJCTDEC":
                            mObjectDec = key;
                            break;
                        case "IMAGESZX":
                            mImageSizeX = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        case "IMAGESZY":
                            mImageSizeY = double.Parse(key, CultureInfo.InvariantCulture);
                            break;
                        default:
                            // Unrecognised keywords undo the increment made before the switch.
                            mNLines--;
                            break;
                    }
                }
                catch 
                {
                    // Catches any exception from the parse calls, such as bad format or overflow;
                    // the field keeps its earlier value and the loop goes on to the next line.
                    System.Console.WriteLine(string.Format("Error Parsing {0} : {1}", val, key));
                }
            }
        }
    }
}
