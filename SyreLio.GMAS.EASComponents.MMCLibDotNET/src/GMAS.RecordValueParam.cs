namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// MC_RecordValue* function input parameters
    /// </summary>
    public class RecordValueParam
    {
        /// <summary>
        /// Data type (uint/int)
        /// </summary>
        public uint Value;

        /// <summary>
        /// Type of variable
        /// </summary>
        public uint Type;

        /// <summary>
        /// Data convamp factor (for DCOMM user unit convamp)
        /// </summary>
        public float Factor;

        /// <summary>
        /// Default Ctor
        /// </summary>
        public RecordValueParam()
        {
        }
    }
}
