/*
 * Holds seven public double fields, all zero until set, with no validation or behaviour.
 */
namespace FENREFEN.Forms
{
    public class ElmoTuningParameters
    {
        public double CurrentKp;
        public double CurrentKi;

        public double VelocityKp;
        public double VelocityKi;

        public double PositionKp;

        public double CurrentFF;
        public double VelocityFF;
    }
}
