/*
 * Holds the mount's connection flag; Clone makes a shallow copy for readers.
 */
namespace FENREFEN
{
    class CymeRaMountStatus
    {
        public bool IsConnected;

        public CymeRaMountStatus Clone()
        {
            var copy = (CymeRaMountStatus)this.MemberwiseClone();
            return copy;
        }
    }
}
