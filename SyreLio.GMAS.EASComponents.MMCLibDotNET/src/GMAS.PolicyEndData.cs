using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// MC_ReadPolicyEndData response structure
    /// </summary>
    public class PolicyEndData
    {
        /// <summary>
        /// Error code
        /// </summary>
        public short ErrorID;
        /// <summary>
        /// Axes refenrence
        /// </summary>
        public ushort AxisReference;

        /// <summary>
        /// The policy type
        /// </summary>
        public byte PolicyType;
        /// <summary>
        /// The policy end state
        /// </summary>
        public byte PolicyEndState;

        /// <summary>
        /// Type of error
        /// </summary>
        private Errors errorType;

        /// <summary>
        /// Flag, indicative of a policy type node
        /// </summary>
        public bool IsNodePolicy { get { return PolicyType == 0; } set{PolicyType = (byte)(value ? 0 : 1);} }
        /// <summary>
        /// Flag, indicative of a policy type system
        /// </summary>
        public bool IsSystemPolicy { get { return PolicyType == 1; } set { PolicyType = (byte)(value ? 1 : 0); } }
        /// <summary>
        /// Flag, indicative of a successful policy execution
        /// </summary>
        public bool IsPolicyEndedSuccessfully { get{return (this.ErrorID == 0);} }

        /// <summary>
        /// Type of error
        /// </summary>
        public Errors ErrorType { get { return errorType; } }

        /// <summary>
        /// Overloaded Ctor
        /// 
        /// Initializes the object corresponding the desired policy end
        /// </summary>
        /// <param name="type">The policy type</param>
        /// <param name="endState">The policy end state</param>
        /// <param name="axisRef">The axis reference</param>
        /// <param name="errtype">Error type</param>
        /// <param name="errorID">Error code</param>
        public PolicyEndData(byte type, byte endState, ushort axisRef, byte errtype, short errorID)
        {
            // Fields are stored as given with no range check on type or end state.
            this.PolicyType = type;
            this.PolicyEndState = endState;
            this.AxisReference = axisRef;
            this.ErrorID = errorID;

            // Any byte becomes an Errors value, even one the enum does not define.
            this.errorType = (Errors)errtype;
        }
    }
}
