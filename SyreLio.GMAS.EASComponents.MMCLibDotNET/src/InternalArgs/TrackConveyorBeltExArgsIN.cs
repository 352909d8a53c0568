/*
 * Builds the conveyor-belt tracking request for an axis as a fixed 320-byte packet. The 8-byte
 * header (command id, payload length 312, axis reference) is followed by doubles, three 4-byte
 * enum values, the belt axis instance and two flag bytes. Every multi-byte value is reordered for
 * the target. The constructor allocates the array properties at fixed sizes, and DataOut reads
 * exactly those counts, so any replacement array must keep them.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Request to execute a mechatronic command - track conveyor Belt (with touch probe support)
    /// </summary>
    internal class TrackConveyorBeltExArgsIN : SwapInParam
    {
        #region Constants

        // Command ID
        public override ushort CommandID
        {
            get { return 0x2122; }
        }
        public short Length
        {
            // 8 + 312 = 320 bytes in total.
            get { return (short)(8 + LengthWithoutHead); }
        }
        public short LengthWithoutHead
        {
            get { return 312; }
        }
        private ushort conveyorBelt;
        private double[] conveyorBeltOrigin;
        private double[] pcsOrigin;
        private double[] initialObjectPosition;
        private double masterInitialPosition;
        private double masterSyncPosition;
        private double masterScaling;
        private double[] rampTrajectoryParams;
        private MC_BUFFERED_MODE_ENUM bufferMode;
        private PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits;
        private TRAJECTORY_MODE_ENUM trajectoryMode;
        private byte autoSyncPosition;
        private byte execute;
        private byte[] spare;
        #endregion

        #region Data

        /// <summary>
        /// The instance of the axis to track
        /// </summary>
        public ushort ConveyorBelt { get { return conveyorBelt; } set { conveyorBelt = value; } }
        public double[] ConveyorBeltOrigin { get { return conveyorBeltOrigin; } set { conveyorBeltOrigin = value; } }
        public double[] PCSOrigin { get { return pcsOrigin; } set { pcsOrigin = value; } }
        public double[] InitialObjectPosition { get { return initialObjectPosition; } set { initialObjectPosition = value; } }
        public double MasterInitialPosition { get { return masterInitialPosition; } set { masterInitialPosition = value; } }
        public double MasterSyncPosition { get { return masterSyncPosition; } set { masterSyncPosition = value; } }
        public double MasterScaling { get { return masterScaling; } set { masterScaling = value; } }
        public double[] RampTrajectoryParams { get { return rampTrajectoryParams; } set { rampTrajectoryParams = value; } }
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return bufferMode; } set { bufferMode = value; } }
        public PCS_ROTATION_ANGLE_UNITS_ENUM RotAngleUnits { get { return rotAngleUnits; } set { rotAngleUnits = value; } }
        public TRAJECTORY_MODE_ENUM TrajectoryMode { get { return trajectoryMode; } set { trajectoryMode = value; } }
        public byte AutoSyncPosition { get { return autoSyncPosition; } set { autoSyncPosition = value; } }
        public byte Execute { get { return execute; } set { execute = value; } }

        /// <summary>
        /// Sets the array sizes 6, 6, 6 and 12 that DataOut depends on. A shorter replacement array
        /// makes DataOut throw IndexOutOfRangeException, a null one throws NullReferenceException,
        /// and extra elements are ignored.
        /// </summary>
        public TrackConveyorBeltExArgsIN(UInt16 axisReference)
        {
            ConveyorBeltOrigin = new double[6];
            PCSOrigin = new double[6];
            InitialObjectPosition = new double[6];
            RampTrajectoryParams = new double[12];
            spare = new byte[32];
            AxisReference = axisReference;
        }
#endregion
        
        /// <summary>
        /// Main Function - Prepare the packet to send
        /// </summary>
        public override byte[] DataOut()
        {
            ushort w = swap(CommandID);
            short l = swap(LengthWithoutHead);
            // Sequence bytes 2–3 are not written and stay zero.
            ushort r = swap(AxisReference);

            byte[] data = new byte[Length];
            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            System.BitConverter.GetBytes(r).CopyTo(data, 6);
            int ind = 8;
            // Three blocks of six doubles, 48 bytes each, fill offsets 8–151.
            for (int i = 0; i < 6; i++)
            {
                System.BitConverter.GetBytes(swap(ConveyorBeltOrigin[i])).CopyTo(data, ind);
                ind = ind + 8;
            }
            for (int i = 0; i < 6; i++)
            {
                System.BitConverter.GetBytes(swap(PCSOrigin[i])).CopyTo(data, ind);
                ind = ind + 8;
            }
            for (int i = 0; i < 6; i++)
            {
                System.BitConverter.GetBytes(swap(InitialObjectPosition[i])).CopyTo(data, ind);
                ind = ind + 8;
            }
            // Master initial position, sync position and scaling are placed at offsets 152, 160
            // and 168.
            System.BitConverter.GetBytes(swap(MasterInitialPosition)).CopyTo(data, ind);
            ind = ind + 8;
            System.BitConverter.GetBytes(swap(MasterSyncPosition)).CopyTo(data, ind);
            ind = ind + 8;
            System.BitConverter.GetBytes(swap(MasterScaling)).CopyTo(data, ind);
            ind = ind + 8;
            // The twelve ramp parameters occupy offsets 176–271.
            for (int i = 0; i < 12; i++)
            {
                System.BitConverter.GetBytes(swap(RampTrajectoryParams[i])).CopyTo(data, ind);
                ind = ind + 8;
            }
            // Each enum is cast to int and sent as four bytes, at offsets 272, 276 and 280.
            System.BitConverter.GetBytes(swap((int)BufferMode)).CopyTo(data, ind);
            ind = ind + 4;
            System.BitConverter.GetBytes(swap((int)RotAngleUnits)).CopyTo(data, ind);
            ind = ind + 4;
            System.BitConverter.GetBytes(swap((int)TrajectoryMode)).CopyTo(data, ind);
            ind = ind + 4;

            // The belt axis goes at 284–285, AutoSyncPosition at 286 and Execute at 287. Bytes
            // 288–319 are left zero.
            System.BitConverter.GetBytes(swap(ConveyorBelt)).CopyTo(data, ind);
            ind = ind + 2;
            data[ind] = AutoSyncPosition;
            ind++;
            data[ind] = Execute;

            return data;
        }
    }
}
