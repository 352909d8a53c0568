/*
 * Builds the 456-byte command frame for MC_MoveCircularAbsoluteEx from values callers set through
 * the properties. Each property reads or writes one field of the private dataStruct. The
 * constructor must run first so that the three 16-element arrays exist. DataOut then writes an
 * 8-byte header (command ID, payload length, axis reference) and every field at a fixed offset.
 * Each numeric value passes through the base class swap before BitConverter turns it into bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Types=System.Int16;
using DataOut=System.Byte;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class MoveCircularAbsoluteExArgsIN : SwapInParam
    {
        /// <summary>
        /// Holds every value between the property setters and DataOut. Its arrays are shared
        /// references, so a caller who changes an array taken from a getter changes what the next
        /// DataOut writes.
        /// </summary>
        private MoveCircularAbsoluteExArgs dataStruct;

		public override ushort CommandID { get { return (ushort) EcatCmd.MC_MoveCircularAbsoluteEx; } }
		/// <summary>
		/// Fixed frame size in bytes. The fields use 8 header + 2×128 for the aux and end points +
		/// 4×8 for the motion doubles + 128 for the transition parameters + 6×4 for the enums + 2
		/// flag bytes = 450, so the last 6 of the 456 bytes stay zero.
		/// </summary>
		public short Length { get { return ((Types)456); } }          
        		  
		public double[] AuxPoint {
			get { return dataStruct.AuxPoint; }
			set { dataStruct.AuxPoint = value; }
		}
		public double[] EndPoint {
			get { return dataStruct.EndPoint; }
			set { dataStruct.EndPoint = value; }
		}
		public double Velocity {
			get { return dataStruct.Velocity; }
			set { dataStruct.Velocity = value; }
		}
		public double Acceleration {
			get { return dataStruct.Acceleration; }
			set { dataStruct.Acceleration = value; }
		}
		public double Deceleration {
			get { return dataStruct.Deceleration; }
			set { dataStruct.Deceleration = value; }
		}
		public double Jerk {
			get { return dataStruct.Jerk; }
			set { dataStruct.Jerk = value; }
		}

		public double[] TransitionParameter {
			get { return dataStruct.TransitionParameter; }
			set { dataStruct.TransitionParameter = value; }
		}
		public NC_PATH_CHOICE_ENUM PathChoice {
			get { return dataStruct.PathChoice; }
			set { dataStruct.PathChoice = value; }
		}
		public NC_ARC_SHORT_LONG_ENUM ArcShortLong {
			get { return dataStruct.ArcShortLong; }
			set { dataStruct.ArcShortLong = value; }
		}
		public NC_CIRC_MODE_ENUM CircleMode {
			get { return dataStruct.CircleMode; }
			set { dataStruct.CircleMode = value; }
		}
		public MC_COORD_SYSTEM_ENUM CoordSystem {
			get { return dataStruct.CoordSystem; }
			set { dataStruct.CoordSystem = value; }
		}

		public NC_TRANSITION_MODE_ENUM TransitionMode {
			get { return dataStruct.TransitionMode; }
			set { dataStruct.TransitionMode = value; }
		}
		public MC_BUFFERED_MODE_ENUM BufferMode {
			get { return dataStruct.BufferMode; }
			set { dataStruct.BufferMode = value; }
		}
		public Byte Superimposed {
			get { return dataStruct.Superimposed; }
			set { dataStruct.Superimposed = value; }
		}	 
		public Byte Execute {
			get { return dataStruct.Execute; }
			set { dataStruct.Execute = value; }
		}


        /// <summary>
        /// Gives all three arrays exactly the 16 elements that DataOut reads by index, each
        /// starting at zero. If a property later sets a shorter array, DataOut throws
        /// IndexOutOfRangeException; if it sets null, DataOut throws NullReferenceException.
        /// </summary>
        public MoveCircularAbsoluteExArgsIN() : base()
        {
            dataStruct = new MoveCircularAbsoluteExArgs();
            dataStruct.AuxPoint = new double[16];
            dataStruct.EndPoint = new double [16];
            dataStruct.TransitionParameter = new double[16];
        }
        public override DataOut[] DataOut()
        {
            ushort _commandID = swap(CommandID);
            // The header length field counts only the payload after the 8-byte header, so it holds
            // 456 - 8 = 448.
            short _length = swap((Types)(Length - 8));
            ushort _axisReference = swap(AxisReference);
            
            // A new byte array starts all zero, so header bytes 2–3 and bytes 450–455 after
            // Execute go out as zero.
            DataOut[] commandBuffer   = new DataOut[Length];

            BitConverter.GetBytes(_commandID).CopyTo(commandBuffer, 0);
            BitConverter.GetBytes(_length).CopyTo(commandBuffer, 4);
            BitConverter.GetBytes(_axisReference).CopyTo(commandBuffer, 6);

            ulong tmp;
            // Aux point coordinates fill bytes 8–135 at eight bytes each; element 3, for example,
            // lands at 8 + 3×8 = 32.
            for (int i = 0; i < 16; i++)
            {
                swap((double)dataStruct.AuxPoint[i], out tmp);
                BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 8 + (8 * i));
            }
            // End point coordinates follow at 136–263, where 136 = 8 + 16×8.
            for (int i = 0; i < 16; i++)
            {
                swap((double)dataStruct.EndPoint[i], out tmp);
                BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 136 + (8 * i));
            }
            // The four motion values take one 8-byte slot each, at 264, 272, 280 and 288.
            swap((double)dataStruct.Velocity, out tmp);
            BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 264);

            swap((double)dataStruct.Acceleration, out tmp);
            BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 272);

            swap((double)dataStruct.Deceleration, out tmp);
            BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 280);

            swap((double)dataStruct.Jerk, out tmp);
            BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 288);

            // Transition parameters fill 296–423, directly after Jerk at 288 + 8.
            for (int i = 0; i < 16; i++)
            {
                swap ((double)dataStruct.TransitionParameter[i], out tmp);
                BitConverter.GetBytes(tmp).CopyTo(commandBuffer, 296 + (8 * i));
            }
            // Each enum is cast to int and takes four bytes, so the six of them cover 424–447 in
            // this order.
            BitConverter.GetBytes(swap((int)dataStruct.PathChoice)).CopyTo(commandBuffer, 424);
            BitConverter.GetBytes(swap((int)dataStruct.ArcShortLong)).CopyTo(commandBuffer, 428);
            BitConverter.GetBytes(swap((int)dataStruct.CircleMode)).CopyTo(commandBuffer, 432);
            BitConverter.GetBytes(swap((int)dataStruct.CoordSystem)).CopyTo(commandBuffer, 436);
            BitConverter.GetBytes(swap((int)dataStruct.TransitionMode)).CopyTo(commandBuffer, 440);
            BitConverter.GetBytes(swap((int)dataStruct.BufferMode)).CopyTo(commandBuffer, 444);

            // The two flag bytes are copied unchanged; a single byte has no byte order.
            commandBuffer[448] = dataStruct.Superimposed;
            commandBuffer[449] = dataStruct.Execute;
            return commandBuffer;

        }
		
		

       /// <summary>
       /// Plain container for the command values. DataOut copies each field into the frame by hand,
       /// so the struct's own memory layout never reaches the frame.
       /// </summary>
       private struct MoveCircularAbsoluteExArgs
        {
            public double[] AuxPoint;
            public double[] EndPoint;
            public double Velocity;
            public double Acceleration;
            public double Deceleration;
            public double Jerk;
            public double[] TransitionParameter;
            public NC_PATH_CHOICE_ENUM PathChoice;
            public NC_ARC_SHORT_LONG_ENUM ArcShortLong;
            public NC_CIRC_MODE_ENUM CircleMode;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public NC_TRANSITION_MODE_ENUM TransitionMode;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Superimposed;
            public byte Execute;
        }
    }
}
