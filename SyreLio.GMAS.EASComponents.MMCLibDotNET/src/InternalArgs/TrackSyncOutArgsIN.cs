/*
 * Builds the 264-byte request for a sync-out tracking command: an 8-byte header with command code
 * 8483, payload length 256 and the axis reference, then the payload. The constructor sizes the
 * arrays and sets the axis reference; callers fill the arrays and scalar properties and call
 * DataOut, which swaps each value and lays it out at a fixed offset. The loops read exactly 6, 6
 * and 12 elements, so replacement arrays must have at least those lengths.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: TrackSyncOutArgsIN
    // -----------------------------------------------------------------------
    internal class TrackSyncOutArgsIN : SwapInParam
    {
        double[] masterOrigin;
        double[] targetPosition;
        double[] rampTrajectoryParams;
        double masterScaling;
        double time;
        double stopDeceleration;
        TRAJECTORY_MODE_ENUM trajectoryMode;
        ushort master;
        byte instantly;
        byte execute;
        byte[] futures;

        public override ushort CommandID
        {
            get { return 8483; }
        }
        /// <summary>
        /// Buffer size for DataOut: 8 + 256 = 264 bytes.
        /// </summary>
        public short Length
        {
            get { return (short)(8 + this.LengthWithoutHead); }
        }
        /// <summary>
        /// Payload length written at header bytes 4-5; the fields written end at offset 231, and
        /// bytes 232 to 263 remain zero.
        /// </summary>
        public short LengthWithoutHead
        {
            get { return 256; }
        }
        
        public double[] MasterOrigin
        {
            get { return this.masterOrigin; }
            set { this.masterOrigin = value; }
        }
        public double[] TargetPosition
        {
            get { return this.targetPosition; }
            set { this.targetPosition = value; }
        }
        public double[] RampTrajectoryParams
        {
            get { return this.rampTrajectoryParams; }
            set { this.rampTrajectoryParams = value; }
        }
        public double MasterScaling
        {
            get { return this.masterScaling; }
            set { this.masterScaling = value; }
        }
        public double Time
        {
            get { return this.time; }
            set { this.time = value; }
        }
        public double StopDeceleration
        {
            get { return this.stopDeceleration; }
            set { this.stopDeceleration = value; }
        }
        public TRAJECTORY_MODE_ENUM TrajectoryMode
        {
            get { return this.trajectoryMode; }
            set { this.trajectoryMode = value; }
        }
        public ushort Master
        {
            get { return this.master; }
            set { this.master = value; }
        }
        public byte Instantly
        {
            get { return this.instantly; }
            set { this.instantly = value; }
        }
        public byte Execute
        {
            get { return this.execute; }
            set { this.execute = value; }
        }

        /// <summary>
        /// Array sizes here match the fixed loop counts in DataOut; the 32-byte futures block is
        /// the same size as the zero tail of the message.
        /// </summary>
        public TrackSyncOutArgsIN(ushort axisReference)
        {
            this.MasterOrigin = new double[6];
            this.TargetPosition = new double[6];
            this.RampTrajectoryParams = new double[12];
            this.futures = new byte[32];

            this.AxisReference = axisReference;
        }

        public override byte[] DataOut()
        {
            ushort commandID = swap(this.CommandID);
            short length = swap(this.LengthWithoutHead);
            ushort axisreference = swap(this.AxisReference);

            // Zero-filled on creation, which leaves header bytes 2-3 and the tail after Execute at
            // zero.
            byte[] data = new byte[this.Length];

            BitConverter.GetBytes(commandID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisreference).CopyTo(data, 6);    //8

            int offset = 8;
            for (int i = 0; i < 6; i++)
            {
                BitConverter.GetBytes(swap(this.MasterOrigin[i])).CopyTo(data, offset); offset += 8;
            }            //8 + 48 = 56

            for (int i = 0; i < 6; i++)
            {
                BitConverter.GetBytes(swap(this.TargetPosition[i])).CopyTo(data, offset); offset += 8;
            }            //56 + 48 = 104

            // Twelve doubles of 8 bytes each, 96 bytes in total.
            for (int i = 0; i < 12; i++)
            {
                BitConverter.GetBytes(swap(this.RampTrajectoryParams[i])).CopyTo(data, offset); offset += 8;
            }             //104 + 96 = 200
            
            BitConverter.GetBytes(swap(this.MasterScaling)).CopyTo(data, offset); offset += 8; //200 + 8 = 208
            BitConverter.GetBytes(swap(this.Time)).CopyTo(data, offset); offset += 8;   //208 + 8 = 216
            BitConverter.GetBytes(swap(this.StopDeceleration)).CopyTo(data, offset); offset += 8;//216 + 8 = 224

            // The enum is cast to int, so it takes 4 bytes.
            BitConverter.GetBytes(swap((int)this.TrajectoryMode)).CopyTo(data, offset); offset += 4; //224 + 4 = 228
            BitConverter.GetBytes(swap(this.Master)).CopyTo(data, offset); offset += 2; //228 + 2 = 230
            // Byte flags are copied directly with no swap.
            data[offset] = this.Instantly; offset += 1; //230 + 1 = 231
            data[offset] = this.Execute;

            return data;
            
        }

    }
}
