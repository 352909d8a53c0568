namespace FENREFEN.Services
{
    using System.Linq;
    using TalviRen.Hardware.Elmo;
    
    internal class TalsaRenAxisCollection : AxisCollection<TalsaRenAxis>
    {
        /// <returns>An axis with address equal to <paramref name="apAddressAbs"/>, or null if no such axis exists.</returns>
        public TalsaRenAxis GetByApAddressAbs(int apAddressAbs)
        {
            // Returns the first match when several axes share the address, and null when the
            // collection is empty.
            return _axes.Values.FirstOrDefault(axis => axis.ApAddressAbs == apAddressAbs);
        }
    }
}
