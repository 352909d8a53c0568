namespace FENREFEN.Services
{
    using System.Linq;
    using TalviRen.Hardware.Elmo;
    
    internal class TalsaRenAxisCollection : AxisCollection<TalsaRenAxis>
    {
        /// <returns>An existing axis with address equal to <paramref name="apAddressAbs"/>, or null if no such axis exists.</returns>
        public TalsaRenAxis GetByApAddressAbs(int apAddressAbs)
        {
            // Axes not on the bus keep address 0, so only existing axes match.
            return _axes.Values.FirstOrDefault(axis => axis.Exists && axis.ApAddressAbs == apAddressAbs);
        }
    }
}
