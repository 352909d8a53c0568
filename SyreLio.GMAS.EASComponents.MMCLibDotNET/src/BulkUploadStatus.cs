/*
 * Holds the progress and outcome of a bulk upload as plain get/set properties over private fields.
 * These are the completed and reported sizes, separate communication and upload error codes, and a
 * state byte. Nothing here checks, links or updates the values, so callers fill and read them.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class BulkUploadStatus
    {
        private uint uiSizeCompleted = new uint();
        private uint ulSizeReported = new uint();
        private short usCommError = new short();
        private short usUploadError = new short();
        private byte ucUploadState = new byte();

        public uint SizeCompleted { get { return this.uiSizeCompleted; } set { this.uiSizeCompleted = value; } }
        public uint SizeReported { get { return this.ulSizeReported; } set { this.ulSizeReported = value; } }
        public short CommError { get { return this.usCommError; } set { this.usCommError = value; } }
        public short UploadError { get { return this.usUploadError; } set { this.usUploadError = value; } }
        public byte UploadState { get { return this.ucUploadState; } set { this.ucUploadState = value; } }
    }
}
