/*
 * Builds the request packet that inserts a condition-notification function block. The header holds
 * the command ID at offset 0, the payload length at 4 and the inherited AxisReference at 6. The
 * payload follows: event code, condition, source axis, parameter ID and index, reference value,
 * operation type and two spare ints. Every field passes through swap before BitConverter copies
 * it, and Length reserves 4 bytes beyond the 44 written.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class InsertNotificationFbArgsIn : SwapInParam
    {
        private int eventCode;
        private ushort notifyOnCondition;
        private ushort sourceAxisRefernce;
        private int parameterID;
        private int parameterIndex;
        private double referenceValue;
        private MC_CONDITIONFB_OPERATION_TYPE operationType;
        /// <summary>
        /// Two spare ints are serialized after the operation type; the default constructor
        /// allocates them as zeros.
        /// </summary>
        private const int SpareSize = 2;
        private int[] spare;
        public override ushort CommandID { get { return 0x20FB; } }
        /// <summary>
        /// Hides the base Alignment with a fixed 4. Length is then 44 + 4 = 48 bytes, so the
        /// header's length field carries 40.
        /// </summary>
        public new short Alignment { get { return 4; } }
        public new short Length { get { return (short) (44 + Alignment); } }
        public int EventCode { get { return eventCode; } set { eventCode = value; } }
        public ushort NotifyOnCondition { get { return notifyOnCondition; } set { notifyOnCondition = value; } }
        public ushort SourceAxisRefernce { get { return sourceAxisRefernce; } set { sourceAxisRefernce = value; } }
        public int ParameterID { get { return parameterID; } set { parameterID = value; } }
        public int ParameterIndex { get { return parameterIndex; } set { parameterIndex = value; } }
        public double ReferenceValue { get { return referenceValue; } set { referenceValue = value; } }
        public MC_CONDITIONFB_OPERATION_TYPE OperationType { get { return operationType; } set { operationType = value; } }
        public int[] Spare { get { return spare; } set { spare = value; } }
        /// <summary>
        /// Ctor with  parameters.
        /// </summary>
        /// <param name="code"> EventCode</param>
        /// <param name="notifyOnCondition"> NotifyOnCondition</param>
        /// <param name="sourceAxisRefernce"> SourceAxisRefernce</param>
        /// <param name="parameterID"> ParameterID</param>
        /// <param name="parameterIndex"> ParameterIndex</param>
        /// <param name="referenceValue"> ReferenceValue</param>
        /// <param name="operationType"> OperationType</param>
        public InsertNotificationFbArgsIn(int code, ushort notifyOnCondition, ushort sourceAxisRefernce, int parameterID, int parameterIndex, double referenceValue, MC_CONDITIONFB_OPERATION_TYPE operationType):this()
        {
            // Chaining to the default constructor makes sure the spare array exists before DataOut
            // indexes it.
            EventCode = code;
            NotifyOnCondition = notifyOnCondition;
            SourceAxisRefernce = sourceAxisRefernce;
            ParameterID = parameterID;
            ParameterIndex = parameterIndex;
            ReferenceValue = referenceValue;
            OperationType = operationType;
        }
        /// <summary>
        /// Ctor. 
        /// </summary>
        public InsertNotificationFbArgsIn()
        {
            spare = new int[SpareSize];
        }

        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            // The payload length excludes the 8-byte header: 48 - 8 = 40.
            short length = swap((short) (Length - 8));
            ushort AxisRef = swap(AxisReference);

            byte[] dataBuffer = new byte[Length];
            int offset = 0;
            System.BitConverter.GetBytes(cmdID).CopyTo(dataBuffer, offset);
            offset = 4;
            System.BitConverter.GetBytes(length).CopyTo(dataBuffer, offset);
            offset = 6;
            System.BitConverter.GetBytes(AxisRef).CopyTo(dataBuffer, offset);

            // Payload offsets are: EventCode 8, NotifyOnCondition 12, SourceAxisRefernce 14,
            // ParameterID 16, ParameterIndex 20, ReferenceValue 24, OperationType 32, spares 36
            // and 40. Bytes 44 to 47 are the alignment padding and stay zero.
            offset = 8;
            System.BitConverter.GetBytes(swap(EventCode)).CopyTo(dataBuffer, offset);
            offset += sizeof(int);
            System.BitConverter.GetBytes(swap(NotifyOnCondition)).CopyTo(dataBuffer, offset);
            offset += sizeof(ushort);
            System.BitConverter.GetBytes(swap(SourceAxisRefernce)).CopyTo(dataBuffer, offset);
            offset += sizeof(ushort);
            System.BitConverter.GetBytes(swap(ParameterID)).CopyTo(dataBuffer, offset);
            offset += sizeof(int);
            System.BitConverter.GetBytes(swap(ParameterIndex)).CopyTo(dataBuffer, offset);
            offset += sizeof(int);
            System.BitConverter.GetBytes(swap(ReferenceValue)).CopyTo(dataBuffer, offset);
            offset += sizeof(double);
            // The cast makes the enum a four-byte int on the wire.
            System.BitConverter.GetBytes(swap((int)OperationType)).CopyTo(dataBuffer, offset);
            offset += sizeof (int);

            // The loop runs to SpareSize, not to the array's length. A Spare array replaced
            // through the setter must therefore hold at least two elements, or indexing throws.
            for (int i = 0; i < SpareSize; i++)
            {
                System.BitConverter.GetBytes(swap(Spare[i])).CopyTo(dataBuffer, offset);
                offset += sizeof (int);
            }
            return dataBuffer;
        }
    }
}
