#region Using Directives

using System;
using System.IO;
using System.Collections;

#endregion

namespace FitsFile 
{   
  
   
    /// <summary>
    /// This Class Implements Reading a FITS File's HEADER Only! READ Only. 
    /// Parsing stops at end of file if the END keyword is not found.
    /// </summary>
    class FitsFileCl    
    {
        /// <summary>
        /// Private Member of this Class: Full Name of the FITS file, Path included to the File for reading.
        /// </summary>

        private String mfitsFilePathName;      
       
        /// <summary>
        /// Private Member of this Class: Handle to the FitsInfoCl object 
        /// </summary>
        private FitsInfo.FitsInfoCl mfitsInfo;

        /// <summary> Public Member of this Class: a flag to denote ERROR in file access and parsing HEADER</summary>
        public readonly bool mHeaderParseOk;

        /// <summary>
        /// Public Read Only Property to get the Private Object  FitsInfoCl-Fits header information.
        /// </summary>
        public FitsInfo.FitsInfoCl pfitsInfo
        {
            get
            {
                return mfitsInfo;
            }
        }

        /// <summary>
        /// Private Member of this clas object: A collection for storing the FITS header.
        /// </summary>
        private ArrayList mfitsHeader = new ArrayList();

        /// <summary>
        /// Constructor of this class, call this with a FITS File (full file name including path)  and will return a parsed HEADER.
        /// </summary>
         /// <param name="fitsFilePathName">Full Name of the FITS file, Path included to the File for reading.</param>
        public FitsFileCl(string fitsFilePathName)
        {            
        
                mfitsFilePathName = fitsFilePathName;
                FileStream fsr = new System.IO.FileStream(mfitsFilePathName, FileMode.Open, FileAccess.Read);
                StreamReader mFitsStreamReader = new StreamReader(fsr);

                mHeaderParseOk = true;

                // NOW find the END of HEADER

                while (mHeaderParseOk)
                {
                    // A new buffer each pass keeps a short read at end of file from leaving the
                    // previous card's text; unread positions stay '\0'.
                    char[] t = new char[80];
                    int n = 80;
                    try
                    {
                        // The returned character count is kept so that end of file ends the loop.
                        n = mFitsStreamReader.ReadBlock(t, 0, 80);
                    }
                    catch 
                        {
                        mHeaderParseOk = false;
                    }
                    // A card is stored even when the read failed; the loop then ends on the
                    // cleared flag.
                    mfitsHeader.Add(new String(t));
                    String u = new String(t);
                    //Keyword END--(80 Char  Line): the 8-character keyword field is END
                    if (u.Substring(0, 8).Equals("END     "))
                        break;
                    
                    // End of file is checked after the END test, so a short last card may still be
                    // END; reaching end of file without END fails the header.
                    if (n == 0)  // THERE IS NO HEADER OR INVALID HEADER OR INVALID END OF HEADER
                    {
                        mHeaderParseOk = false;                        
                    }
                }  // END WHILE -HEADER PARSING in HEADER till FITS and END reached

                mFitsStreamReader.Close();

                if (mHeaderParseOk)
                {

                    // Only set on success, so pfitsInfo returns null for an invalid header.
                    mfitsInfo = new FitsInfo.FitsInfoCl(mfitsHeader); 
                }

        }
        
        ~FitsFileCl()
        {
        }

    }
}
