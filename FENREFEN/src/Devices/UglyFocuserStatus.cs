namespace FENREFEN.Devices
{
    /// <summary>
    /// Base class for focuser status.  Note that subsequent data
    /// implementations might derive off this to expose specific implementations
    /// </summary>
    class UglyFocuserStatus
    {
        public double Position;
        public bool IsEnabled;
        public string ErrorMessage;

        public double OutputSignal;
        public bool IsJogging;

        public UglyFocuserStatus Clone()
        {
            // Shallow copy. Every field is a value type or an immutable string, so the copy is
            // fully independent; a subclass adding reference fields would share them.
            return (UglyFocuserStatus) this.MemberwiseClone();
        }
    }
}
