/*
 * Bundles an error-table number, a maximum correction delta and a file path. The path is kept both
 * as a string and as a 100-byte buffer that GetPath hands out. Instances come only from
 * CreateErrorCorrTable, because the constructor is private.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class ErrorCorrTable
    {
        double dMaxCorrectionDelta;
        NC_ERROR_TABLE_NUMBER eETNumber;
        byte[] pPathToETFile;
        string sPathToETFile;

        public double MaxCorrectionDelta { get { return this.dMaxCorrectionDelta; } private set { this.dMaxCorrectionDelta = value; } }
        public NC_ERROR_TABLE_NUMBER ETNumber { get { return this.eETNumber; } private set { this.eETNumber = value; } }
        public string PathToETFile
        {
            get
            {
                return this.sPathToETFile;
            }
            private set
            {
                // Copies each character's low byte into the buffer, so the path must fit in 100
                // characters; bytes past its end stay zero in a new instance.
                this.sPathToETFile = value;
                for (int i = 0; i < this.sPathToETFile.Length; i++)
                {
                    this.pPathToETFile[i] = (byte)this.sPathToETFile[i];
                }
            }
        }

        public static ErrorCorrTable CreateErrorCorrTable(double maxCorrectionDelta, NC_ERROR_TABLE_NUMBER errorTableNumber, string fileName)
        {
            // The private constructor runs before the initializer, so the buffer already exists
            // when the PathToETFile setter fills it.
            return new ErrorCorrTable
            {
                dMaxCorrectionDelta = maxCorrectionDelta,
                eETNumber = errorTableNumber,
                PathToETFile = fileName
            };
        }

        private ErrorCorrTable()
        {
            this.pPathToETFile = new byte[100];
        }

        /// <summary>
        /// Returns the buffer itself, not a copy.
        /// </summary>
        public byte[] GetPath()
        {
            return this.pPathToETFile;
        }
    }
}
