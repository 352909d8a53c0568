/*
 * Keeps a reference to the AcrController supplied at construction.
 */
namespace TalviRen.Hardware.Seldelio
{
    public class AcrSetup
    {
        private AcrController _acrController;

        public AcrSetup(AcrController acrController)
        {
            _acrController = acrController;
        }
    }
}
