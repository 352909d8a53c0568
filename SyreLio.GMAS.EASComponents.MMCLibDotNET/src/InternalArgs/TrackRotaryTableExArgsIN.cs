/*
 * Builds the 320-byte request for a rotary-table tracking command: an 8-byte header carrying
 * command code 8481, payload length 312 and the axis reference, then the payload fields in a fixed
 * order. Callers set the properties, filling the preallocated arrays in place, and then call
 * DataOut, which passes each value through swap before BitConverter turns it into bytes. The array
 * loops use fixed counts of 6 and 12, so arrays handed in through the setters must be at least
 * that long; extra elements are not sent.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: TrackRotaryTableExArgsIN
    // -----------------------------------------------------------------------
    internal class TrackRotaryTableExArgsIN : SwapInParam
    {
        ushort rotaryTable;
        double[] rotaryTableOrigin;
        double[] pcsOrigin;
        double[] initialObjectPosition;
        double masterInitialPosition;
        double masterSyncPosition;
        double masterScaling;
        double[] rampTrajectoryParams;
        MC_BUFFERED_MODE_ENUM bufferMode;
        PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits;
        TRAJECTORY_MODE_ENUM trajectoryMode;
        byte autoSyncPosition;
        byte execute;
        byte[] spare;

        /// <summary>
        /// Command code written at bytes 0-1 of the header.
        /// </summary>
        public override ushort CommandID
        {
            get { return 8481; }
        }
        /// <summary>
        /// Full message size: 8 header bytes plus the 312-byte payload, 320 in all; DataOut sizes
        /// its buffer with this.
        /// </summary>
        public short Length
        {
            get { return (short)(8 + this.LengthWithoutHead); }
        }
        /// <summary>
        /// Payload size placed in the header at bytes 4-5; it covers everything from offset 8 to
        /// the end, including 32 trailing zero bytes after Execute.
        /// </summary>
        public short LengthWithoutHead
        {
            get { return 312; }
        }

        public ushort RotaryTable
        {
            get { return this.rotaryTable; }
            set { this.rotaryTable = value; }
        }
        public double[] RotaryTableOrigin
        {
            get { return this.rotaryTableOrigin; }
            set { this.rotaryTableOrigin = value; }
        }
        public double[] PCSOrigin
        {
            get { return this.pcsOrigin; }
            set { this.pcsOrigin = value; }
        }
        public double[] InitialObjectPosition
        {
            get { return this.initialObjectPosition; }
            set { this.initialObjectPosition = value; }
        }
        public double MasterInitialPosition
        {
            get { return this.masterInitialPosition; }
            set { this.masterInitialPosition = value; }
        }
        public double MasterSyncPosition
        {
            get { return this.masterSyncPosition; }
            set { this.masterSyncPosition = value; }
        }
        public double MasterScaling
        {
            get { return this.masterScaling; }
            set { this.masterScaling = value; }
        }
        public double[] RampTrajectoryParams
        {
            get { return this.rampTrajectoryParams; }
            set { this.rampTrajectoryParams = value; }
        }
        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return this.bufferMode; }
            set { this.bufferMode = value; }
        }
        public PCS_ROTATION_ANGLE_UNITS_ENUM RotAngleUnits
        {
            get { return this.rotAngleUnits; }
            set { this.rotAngleUnits = value; }
        }
        public TRAJECTORY_MODE_ENUM TrajectoryMode
        {
            get { return this.trajectoryMode; }
            set { this.trajectoryMode = value; }
        }
        public byte AutoSyncPosition
        {
            get { return this.autoSyncPosition; }
            set { this.autoSyncPosition = value; }
        }
        public byte Execute
        {
            get { return this.execute; }
            set { this.execute = value; }
        }

        /// <summary>
        /// Allocates the arrays with the element counts DataOut reads (6, 6, 6 and 12) and a
        /// 32-byte spare block, and records the axis reference that goes into the header.
        /// </summary>
        public TrackRotaryTableExArgsIN(ushort axisReference)
        {
            this.RotaryTableOrigin = new double[6];
            this.PCSOrigin = new double[6];
            this.InitialObjectPosition = new double[6];
            this.RampTrajectoryParams = new double[12];
            this.spare = new byte[32];

            this.AxisReference = axisReference;
        }

        public override byte[] DataOut()
        {
            ushort commandID = swap(this.CommandID);
            short length = swap(this.LengthWithoutHead);
            ushort axisreference = swap(this.AxisReference);

            // A new array is zero-filled, so header bytes 2-3 and the 32 bytes from offset 288 to
            // 319 are sent as zero.
            byte[] data = new byte[this.Length];

            BitConverter.GetBytes(commandID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisreference).CopyTo(data, 6);    //8

            // Each of the three 6-element arrays takes 48 bytes as 8-byte doubles, so the two
            // origins and the initial position occupy offsets 8 to 151.
            int offset = 8;
            for (int i = 0; i < 6; i++)
            {
                BitConverter.GetBytes(swap(this.RotaryTableOrigin[i])).CopyTo(data, offset); offset += 8;
            }            //8 + 48

            for (int i = 0; i < 6; i++)
            {
                BitConverter.GetBytes(swap(this.PCSOrigin[i])).CopyTo(data, offset); offset += 8;
            }            //56 + 48 = 104

            for (int i = 0; i < 6; i++)
            {
                BitConverter.GetBytes(swap(this.InitialObjectPosition[i])).CopyTo(data, offset); offset += 8;
            }            //104 + 48 = 152

            BitConverter.GetBytes(swap(this.MasterInitialPosition)).CopyTo(data, offset); offset += 8;  //152 + 8 = 160
            BitConverter.GetBytes(swap(this.MasterSyncPosition)).CopyTo(data, offset); offset += 8;   //160 + 8 = 168
            BitConverter.GetBytes(swap(this.MasterScaling)).CopyTo(data, offset); offset += 8; //168 + 8 = 176

            // The 12 ramp parameters fill offsets 176 to 271.
            for (int i = 0; i < 12; i++)
            {
                BitConverter.GetBytes(swap(this.RampTrajectoryParams[i])).CopyTo(data, offset); offset += 8;
            }             //176 + 96 = 272

            // Enum values are cast to int and written as 4 bytes each.
            BitConverter.GetBytes(swap((int)this.BufferMode)).CopyTo(data, offset); offset += 4; //272 + 4 = 276
            BitConverter.GetBytes(swap((int)this.RotAngleUnits)).CopyTo(data, offset); offset += 4; //276 + 4 = 280
            BitConverter.GetBytes(swap((int)this.TrajectoryMode)).CopyTo(data, offset); offset += 4; //280 + 4 = 284
            BitConverter.GetBytes(swap(this.RotaryTable)).CopyTo(data, offset); offset += 2; //284 + 2 = 286
            // Single-byte flags are stored as they are, without swap.
            data[offset] = this.AutoSyncPosition; offset += 1; //286 + 1 = 287
            data[offset] = this.Execute;

            return data;

        }

    }
}
