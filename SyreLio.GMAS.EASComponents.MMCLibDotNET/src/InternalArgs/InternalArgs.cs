/*
 * Builds and parses fixed-layout byte packets for a set of numbered commands. Each IN class
 * gathers parameters in properties, and DataOut writes them behind an 8-byte header: command ID at
 * byte 0, payload length (total minus 8) at byte 4 and, for move commands, the base AxisReference
 * at byte 6. Each OUT class checks a received packet's declared size and total length in DataIn,
 * then unpacks status, error ID and a 250-entry data array. Every multi-byte value passes through
 * the inherited swap helpers around BitConverter, so byte order on the wire is set by swap and not
 * by the host. Payload sizes come either from fixed arithmetic or from Marshal.SizeOf of a private
 * struct.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices; 

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Parses a coil-read reply: an 8-byte header, then status, error ID and 250 coil bytes, 262
    /// bytes in all.
    /// </summary>
    internal class ModbusReadCoilsArgsOUT : SwapOutParam    
    {
        /// <summary>
        /// Returns the internal array itself, not a copy, so a caller holding it sees its contents
        /// replaced by the next accepted DataIn; it always has 250 entries, one byte per coil.
        /// </summary>
        public byte[] CoilsArr               //Input signal coils
        {
            get {return _coilsArr;}
        }
        /// <summary>
        /// Filled only by an accepted DataIn from bytes 8-9, and 0 until then.
        /// </summary>
        public override ushort Status        //Status of the ModbusReadCoils in case of an error.
        {
            get { return _status;}
            protected set { _status = value; }

        }
        public override short ErrorID        //Error ID of the ModbusReadCoils eend in case of an error.
        { 
            get { return _errID; }
            protected set { _errID = value; }
        }


        /// <summary>
        /// 254 is 2 status bytes, 2 error bytes and 250 coil bytes. It is cached in a static field
        /// shared by every instance of this class: the first read stores it and later reads return
        /// the cached value.
        /// </summary>
        public override int Sizeof { get { if (ClassSize != 0) return ClassSize; ClassSize = 254; return ClassSize; } }

        /// <summary>
        /// Allocating the buffer here keeps CoilsArr non-null even before any packet arrives.
        /// </summary>
        public ModbusReadCoilsArgsOUT()
        {
            _coilsArr = new byte[250];
        }
        /// <summary>
        /// Accepts the packet only if length is at least 8, the swapped 16-bit value at bytes 2-3
        /// equals Sizeof, and length equals Sizeof + 8. A 262-byte packet declaring 254 passes; 261
        /// bytes, or a declared 250, returns false and leaves every field unchanged. data must hold
        /// at least length bytes, or BitConverter throws.
        /// </summary>
        public override bool DataIn(int length,byte[] data)
        {
            if(length<8)//4+2+2
                return false;

            //packet length
            if((swap(BitConverter.ToUInt16(data,2)) != Sizeof) ||(length!=(Sizeof+8)))//full packet is 8 bytes bigger then data
                return false;


            // The header ends at byte 8. Status sits at 8-9, error ID at 10-11 and coils at
            // 12-261, so the last read byte is exactly the last one the length check allows.
            int offset = 8;
                    _status = swap(BitConverter.ToUInt16(data,offset));                 offset += 2;
                    _errID = swap(BitConverter.ToInt16(data,offset));                   offset += 2;
            // Coil bytes are copied as they are, since single bytes need no swap.
            for(int i=0;i<250;i++)
            {
                _coilsArr[i] = data[offset+i];
            }
            return true;
        }

        /// <summary>
        /// Same checks and layout as the two-argument overload, but it also writes status and error
        /// ID into the caller's variables; when the packet is rejected those ref arguments keep
        /// whatever the caller passed in.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)//4+2+2
                return false;

            //packet length
            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))//full packet is 8 bytes bigger then data
                return false;


            int offset = 8;
            status = _status = swap(BitConverter.ToUInt16(data, offset)); offset += 2;
            error = _errID = swap(BitConverter.ToInt16(data, offset)); offset += 2;
            for (int i = 0; i < 250; i++)
            {
                _coilsArr[i] = data[offset + i];
            }
            return true;
        }

        

        private byte[] _coilsArr;
        private ushort _status;
        private short _errID;
        static private int ClassSize = 0;
    }
    
    /// <summary>
    /// Builds the 16-byte request for command 4205: header, then start reference and register
    /// count.
    /// </summary>
    internal class ModbusReadHoldingRegsArgsIN : SwapInParam
    {
        public int StartRef                   //Start Reference of First Registers 
        {
            get { return _startRef; }
            set { _startRef = value; }      
        }
        public int RefCount                    //Number of ModbusReadHoldingRegs
        {
            get { return _refCount; }
            set { _refCount = value; }
        }


        public override ushort CommandID { get { return 4205; } }
        /// <summary>
        /// An 8-byte header plus two 4-byte integers gives 16, so the payload length written at
        /// byte 4 is 8.
        /// </summary>
        public short Length { get { return 2 * 4 + 4 * 2; } }
        public override byte[] DataOut()
        {
            int offset = 8;
            ushort id = swap(CommandID);		    //id
            short pl = (short)swap((short)(Length-8));	//length
            int startRef = swap(StartRef);
            int refNum = swap(RefCount);
            
            // A new array is zero-filled, so bytes 2-3 and 6-7, which nothing writes here, go out
            // as zero.
            Byte[] b = new Byte[Length];
            b.Initialize();

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            // Start reference goes to bytes 8-11 and count to 12-15; no range check is made, so
            // any int values are sent.
            BitConverter.GetBytes(startRef).CopyTo(b, offset);  offset+=4;
            BitConverter.GetBytes(refNum).CopyTo(b, offset);    
            return b;
        }

        private int _startRef;
        private int _refCount;
    }
    /// <summary>
    /// Parses a holding-register reply. Here the 250 registers come first and status and error ID
    /// follow them, the reverse of the coil replies.
    /// </summary>
    internal class ModbusReadHoldingRegsArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Returns the internal array, overwritten in place by each accepted DataIn.
        /// </summary>
        public short[] RegisterArray           //Registers read from the Slave device 
        {
            get { return _regArr; }
        }
        public override ushort Status        //Status of the FBreadhholdreg in case of an error.
        {
            get { return _status; }
            protected set { _status = value; }
        }
        public override short ErrorID        //Error number of the FBreadhholdreg in case of an error.
        {
            get { return _errID; }
            protected set { _errID = value; }
        }

        /// <summary>
        /// 504 is 250 registers of 2 bytes each, plus 2 status bytes and 2 error bytes.
        /// </summary>
        public override int Sizeof { get { if (ClassSize != 0) return ClassSize; ClassSize = 504; return ClassSize; } }

        public ModbusReadHoldingRegsArgsOUT()
        {
            _regArr = new short[250];
        }
        /// <summary>
        /// Same length checks as the coil reply, but with Sizeof 504, so only a 512-byte packet
        /// declaring 504 is accepted.
        /// </summary>
        public override bool DataIn(int length,byte[] data)
        {
            if(length<8)//4+2+2
                return false;

            //packet length
            if((swap(BitConverter.ToUInt16(data,2)) != Sizeof) ||(length!=(Sizeof+8)))//full packet is 8 bytes bigger then data
                return false;


            int offset = 8;
            int i=0;
            // Register i is read from 8 + 2i and swapped, so register 249 occupies bytes 506-507.
            for (i = 0; i < 250; i++)
            {
                _regArr[i] = swap(BitConverter.ToInt16(data, offset + i*2));
            }
            // After the loop i is 250, which moves offset to 508, where status (508-509) and error
            // ID (510-511) sit.
            offset+=i*2;
            _status = swap(BitConverter.ToUInt16(data, offset)); offset += 2;
            _errID = swap(BitConverter.ToInt16(data, offset)); offset += 2;
            return true;
        }

        /// <summary>
        /// Same parse as the two-argument overload, also handing status and error ID back; on
        /// rejection the ref arguments keep the caller's values.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)//4+2+2
                return false;

            //packet length
            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))//full packet is 8 bytes bigger then data
                return false;

            int offset = 8;
            int i = 0;
            for (i = 0; i < 250; i++)
            {
                _regArr[i] = swap(BitConverter.ToInt16(data, offset + i * 2));
            }
            offset += i * 2;
            status = _status = swap(BitConverter.ToUInt16(data, offset)); offset += 2;
            error = _errID = swap(BitConverter.ToInt16(data, offset)); offset += 2;
            return true;
        }

        private short[] _regArr;
        private ushort _status;
        private short _errID;
        static private int ClassSize = 0;
    }

    /// <summary>
    /// Builds the request for command 4212, byte for byte in the same layout as the 4205 request:
    /// 16 bytes, payload length 8.
    /// </summary>
    internal class ModbusReadInputsArgsIN : SwapInParam
    {
        public int StartRef                   //Start Reference of First Registers 
        {
            get { return _startRef; }
            set { _startRef = value; }
        }
        public int RefCount                    //Number of inputs to read
        {
            get { return _refCount; }
            set { _refCount = value; }
        }


        public override ushort CommandID { get { return 4212; } }
        public short Length { get { return 2 * 4 + 4 * 2; } }
        public override byte[] DataOut()
        {
            int offset = 8;
            ushort id = swap(CommandID);		    //id
            short pl = (short)swap((short)(Length - 8));	//length
            // Start reference and count are swapped as 4-byte integers and placed at bytes 8-11
            // and 12-15.
            int startRef = swap(StartRef);
            int refNum = swap(RefCount);

            Byte[] b = new Byte[Length];
            b.Initialize();

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(startRef).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(refNum).CopyTo(b, offset);
            return b;
        }

        private int _startRef;
        private int _refCount;
    }
    /// <summary>
    /// Parses an input-read reply in the same layout as the coil reply: status at 8-9, error at
    /// 10-11, 250 input bytes at 12-261.
    /// </summary>
    internal class ModbusReadInputsArgsOUT : SwapOutParam
    {
        public byte[] CoilsArr               //Input signal coils
        {
            get { return _coilsArr; }
        }
        public override ushort Status        //Status of the ModbusReadInputs in case of an error.
        {
            get { return _status; }
            protected set { _status = value; }

        }
        public override short ErrorID        //Error ID of the ModbusReadInputs in case of an error.
        {
            get { return _errID; }
            protected set { _errID = value; }
        }


        /// <summary>
        /// Same 254-byte payload as the coil reply, cached in this class's own static field.
        /// </summary>
        public override int Sizeof { get { if (ClassSize != 0) return ClassSize; ClassSize = 254; return ClassSize; } }

        public ModbusReadInputsArgsOUT()
        {
            _coilsArr = new byte[250];
        }
        /// <summary>
        /// Rejects anything but a 262-byte packet declaring 254 at bytes 2-3, leaving fields
        /// untouched on false.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)//4+2+2
                return false;

            //packet length
            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))//full packet is 8 bytes bigger then data
                return false;


            int offset = 8;
            _status = swap(BitConverter.ToUInt16(data, offset)); offset += 2;
            _errID = swap(BitConverter.ToInt16(data, offset)); offset += 2;
            for (int i = 0; i < 250; i++)
            {
                _coilsArr[i] = data[offset + i];
            }
            return true;
        }

        /// <summary>
        /// Also copies status and error ID to the caller when, and only when, the packet is
        /// accepted.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)//4+2+2
                return false;

            //packet length
            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))//full packet is 8 bytes bigger then data
                return false;


            int offset = 8;
            status = _status = swap(BitConverter.ToUInt16(data, offset)); offset += 2;
            error = _errID = swap(BitConverter.ToInt16(data, offset)); offset += 2;
            for (int i = 0; i < 250; i++)
            {
                _coilsArr[i] = data[offset + i];
            }
            return true;
        }



        private byte[] _coilsArr;
        private ushort _status;
        private short _errID;
        static private int ClassSize = 0;
    }

    /// <summary>
    /// Builds the command 4207 request: the header plus a 2-byte server ID, 10 bytes in total,
    /// payload length 2.
    /// </summary>
    internal class ModbusStartServerArgsIN : SwapInParam
    {
        public ushort ServID	//Access ID (derived from handle)
        {
            get {return _servID;}
            set {_servID = value;}
        }


        public override ushort CommandID { get { return 4207; } }
        public short Length { get { return 2 * 4 + 2; } }
        public override byte[] DataOut()
        {
            int offset = 8;
            ushort id = swap(CommandID);		    //id
            short pl = (short)swap((short)(Length - 8));	//length
            ushort servId = swap(ServID);
            

            Byte[] b = new Byte[Length];
            b.Initialize();


            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            // The swapped ServID fills bytes 8-9, the last two bytes of the packet.
            BitConverter.GetBytes(servId).CopyTo(b, offset); 
            return b;
        }

        private ushort _servID;
    }
    /// <summary>
    /// Builds the command 4208 request: the header plus one payload byte, 9 bytes, payload length
    /// 1.
    /// </summary>
    internal class ModbusStopServerArgsIN : SwapInParam
    {
        public override ushort CommandID { get { return 4208; } }
        public short Length { get { return 2 * 4 + 1; } }
        public override byte[] DataOut()
        {
            int offset = 8;
            ushort id = swap(CommandID);		    //id
            short pl = (short)swap((short)(Length - 8));	//length
            Byte[] b = new Byte[Length];
            b.Initialize();


            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            // _dummy is never assigned anywhere in this class, so this payload byte is always 0.
            b[offset] = _dummy;
            return b;
        }

#pragma warning disable 649
        private byte _dummy;
#pragma warning restore 649
    }
    /// <summary>
    /// Builds the command 4211 request: header, start reference, count, then one byte per coil
    /// state.
    /// </summary>
    internal class ModbusWriteCoilsArgsIN : SwapInParam
    {
        public int StartRef                   //Start Reference of First Registers 
        {
            get { return _startRef; }
            set { _startRef = value; }
        }
        public int RefCount                    //Number of ModbusWriteCoils
        {
            get { return _refCount; }
            set { _refCount = value; }
        }
        public Byte[]  CoilsArr               //Array of different coil states
        {
            get { return _coilsArr; }
            set { _coilsArr = value; }
        }


        public override ushort CommandID { get { return 4211; } }
        /// <summary>
        /// 8 + 8 + 252 = 268 bytes, payload length 260; the coil area at bytes 16-267 holds 252
        /// bytes, two more than the default array.
        /// </summary>
        public short Length { get { return 2 * 4 +4*2+ 252; } }
        /// <summary>
        /// The default 250-byte array can be replaced through CoilsArr with one of any length.
        /// </summary>
        public ModbusWriteCoilsArgsIN()
        {
            _coilsArr = new byte[250];
        }

        /// <summary>
        /// Only the first RefCount coil bytes are copied; the rest of the coil area stays zero from
        /// allocation.
        /// </summary>
        public override byte[] DataOut()
        {
            int offset = 8;
            ushort id = swap(CommandID);		    //id
            short pl = (short)swap((short)(Length - 8));	//length
            int startRef = swap(StartRef);
            int refNum = swap(RefCount);

            Byte[] b = new Byte[Length];
            b.Initialize();

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(startRef).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(refNum).CopyTo(b, offset); offset += 4;
            
            // A RefCount above CoilsArr.Length or above 252 throws IndexOutOfRangeException. Zero
            // or a negative count copies nothing, and a null CoilsArr throws only when RefCount is
            // positive.
            for (int i = 0; i < RefCount; i++)
                b[i + offset] = CoilsArr[i];

            return b;
        }

        private int _startRef;
        private int _refCount;
        private byte[] _coilsArr;
    }
    /// <summary>
    /// Builds the command 4206 request: header, start reference, count and up to 250 register
    /// values.
    /// </summary>
    internal class ModbusWriteHodingRegsArgsIN : SwapInParam
    {
        public int StartRef                   //Start Reference of First Registers 
        {
            get { return _startRef; }
            set { _startRef = value; }
        }
        public int RefCount                    //Number of Registers to be Written
        {
            get { return _refCount; }
            set { _refCount = value; }
        }
        public Int16[] RegArr           //Array of register values
        {
            get { return _regArr; }
            set { _regArr = value; }
        }


        public override ushort CommandID { get { return 4206; } }
        /// <summary>
        /// 8 + 8 + 500 = 516 bytes, payload length 508, leaving room for exactly 250 registers.
        /// </summary>
        public short Length { get { return 2 * 4 + 4 * 2 + 250 * 2; } }
        public ModbusWriteHodingRegsArgsIN()
        {
            _regArr = new short[250];
        }

        public override byte[] DataOut()
        {
            int offset = 8;
            ushort id = swap(CommandID);		    //id
            short pl = (short)swap((short)(Length - 8));	//length
            int startRef = swap(StartRef);
            int refNum = swap(RefCount);

            Byte[] b = new Byte[Length];
            b.Initialize();

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(startRef).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(refNum).CopyTo(b, offset); offset += 4;

            // Register i is swapped and written at 16 + 2i from the backing field of RegArr. A
            // RefCount above 250 or above RegArr.Length throws IndexOutOfRangeException; unsent
            // register slots stay zero.
            for (int i = 0; i < RefCount; i++)
                BitConverter.GetBytes(swap(_regArr[i])).CopyTo(b,i*2+offset);

            return b;
        }

        private int _startRef;
        private int _refCount;
        private short[] _regArr;
    }

    /// <summary>
    /// Builds the command 8219 request. Its parameters live in a private struct whose marshalled
    /// size sets the packet length, while DataOut writes each field by hand.
    /// </summary>
    internal class MoveAbsoluteArgsIN : SwapInParam
    {
#pragma warning disable 169, 649
        /// <summary>
        /// The struct's field order matches the write order in DataOut, and Marshal.SizeOf of it
        /// drives Length, so adding or reordering a field needs matching changes in both places.
        /// </summary>
        private struct MoveAbsoluteArgs
        {
            public double Position;		//Position
            public float Velocity;		//Maximum velocity
            public float Acceleration;	//Acceleration
            public float Deceleration;	//Deceleration rate
            public float Jerk;			//Jerk
            public MC_DIRECTION_ENUM Direction;		//Direction
            public MC_BUFFERED_MODE_ENUM BufferMode;	//Buffer mode
            public byte Execute;		//Enable execution
        };
#pragma warning restore 169, 649

        //data that should be sent to MMC
        private MoveAbsoluteArgsIN.MoveAbsoluteArgs dataStruct;

        public override ushort CommandID { get {return 8219;} }
        /// <summary>
        /// Marshal.SizeOf counts alignment padding. If both enums marshal as 4 bytes, the fields
        /// take 33 bytes, padded to 40 for the double, so Length is 48; DataOut fills bytes up to
        /// 40, and 41-47 stay zero.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct)+8); } }

        public double Position
        {
            get { return dataStruct.Position; }
            set { dataStruct.Position = value; }
        }

        public float Velocity
        {
            get { return dataStruct.Velocity; }
            set { dataStruct.Velocity = value; }
        }
        
        public float Acceleration
        {
            get { return dataStruct.Acceleration; }
            set { dataStruct.Acceleration = value; }
        }

        public float Deceleration
        {
            get { return dataStruct.Deceleration; }
            set { dataStruct.Deceleration = value; }
        }

        public float Jerk
        {
            get { return dataStruct.Jerk; }
            set { dataStruct.Jerk = value; }
        }

        public MC_DIRECTION_ENUM Direction
        {
            get { return dataStruct.Direction; }
            set { dataStruct.Direction = value; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.BufferMode; }
            set { dataStruct.BufferMode = value; }
        }

        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value;}
        }

        public MoveAbsoluteArgsIN()
            : base()
        {
            // Assigning a default struct leaves every parameter at zero until the caller sets it.
            dataStruct = new MoveAbsoluteArgsIN.MoveAbsoluteArgs();
        }

        /// <summary>
        /// Header bytes: command ID at 0, payload length at 4 and the inherited AxisReference at 6;
        /// parameters start at byte 8.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort id = swap(CommandID);
            short pl = (short)swap((short)(Length - 8));

            ushort refH = swap(AxisReference);

            // swap returns each floating value as an integer of the same width, 8 bytes for the
            // double and 4 for each float, which BitConverter then writes.
            ulong posl; swap(Position, out posl);
            uint vell; swap(Velocity, out vell);
            uint accll; swap(Acceleration, out accll);
            uint decll; swap(Deceleration, out decll);
            uint jerkl; swap(Jerk, out jerkl);

            // The enums are cast to uint and written as 4 bytes each, whatever their declared
            // underlying type.
            uint dirl = swap((uint)Direction);
            uint bufll = swap((uint)BufferMode);

            Byte[] b = new Byte[Length];

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(refH).CopyTo(b, 6);
            short offset = 8;

            // Offsets: position 8-15, velocity 16-19, acceleration 20-23, deceleration 24-27, jerk
            // 28-31, direction 32-35, buffer mode 36-39.
            BitConverter.GetBytes(posl).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(vell).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(accll).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(decll).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(jerkl).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(dirl).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(bufll).CopyTo(b, offset); offset += 4;

            // Execute is a single unswapped byte, at byte 40 with this layout.
            b[offset] = Execute;

            return b;
        }

        /// <summary>
        /// Appends each parameter as " Name=value;" after base.ToLog(). String.Format uses the
        /// current culture, so decimal separators in the log can differ between machines.
        /// </summary>
        public override String ToLog()
        {
            string parameterInfo = " Parameters:";

            parameterInfo += String.Format(" Position={0};", this.Position);

            parameterInfo += String.Format(" Velocity={0};", this.Velocity);

            parameterInfo += String.Format(" Acceleration={0};", this.Acceleration);

            parameterInfo += String.Format(" Deseleration={0};", this.Deceleration);

            parameterInfo += String.Format(" Jerk={0};", this.Jerk);

            parameterInfo += String.Format(" Direction={0};", this.Direction);

            parameterInfo += String.Format(" BufferMode={0};", this.BufferMode);

            parameterInfo += String.Format(" Execute={0};", this.Execute);

            return base.ToLog() + parameterInfo;
        }
    }


    /// <summary>
    /// Builds the command 8351 request. It matches the 8219 one except that velocity, acceleration,
    /// deceleration and jerk are doubles.
    /// </summary>
    internal class MoveAbsoluteExArgsIN : SwapInParam
    {
#pragma warning disable 169, 649
        private struct MoveAbsoluteExArgs
        {
            public double Position;		//Position
            public double Velocity;		//Maximum velocity
            public double Acceleration;	//Acceleration
            public double Deceleration;	//Deceleration rate
            public double Jerk;			//Jerk
            public MC_DIRECTION_ENUM Direction;		//Direction
            public MC_BUFFERED_MODE_ENUM BufferMode;	//Buffer mode
            public byte Execute;		//Enable execution
        };
#pragma warning restore 169, 649

        //data that should be sent to MMC
        private MoveAbsoluteExArgsIN.MoveAbsoluteExArgs dataStruct;

        public override ushort CommandID { get {return 8351;} }
        /// <summary>
        /// With 4-byte enums the fields take 49 bytes, padded to 56, so Length is 64; Execute lands
        /// at byte 56, and 57-63 stay zero.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct)+8); } }

        public double Position
        {
            get { return dataStruct.Position; }
            set { dataStruct.Position = value; }
        }

        public double Velocity
        {
            get { return dataStruct.Velocity; }
            set { dataStruct.Velocity = value; }
        }
        
        public double Acceleration
        {
            get { return dataStruct.Acceleration; }
            set { dataStruct.Acceleration = value; }
        }

        public double Deceleration
        {
            get { return dataStruct.Deceleration; }
            set { dataStruct.Deceleration = value; }
        }

        public double Jerk
        {
            get { return dataStruct.Jerk; }
            set { dataStruct.Jerk = value; }
        }

        public MC_DIRECTION_ENUM Direction
        {
            get { return dataStruct.Direction; }
            set { dataStruct.Direction = value; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.BufferMode; }
            set { dataStruct.BufferMode = value; }
        }

        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value;}
        }

        public MoveAbsoluteExArgsIN()
            : base()
        {
            dataStruct = new MoveAbsoluteExArgsIN.MoveAbsoluteExArgs();
        }

        public override byte[] DataOut()
        {
            ushort id = swap(CommandID);
            short pl = (short)swap((short)(Length - 8));

            ushort refH = swap(AxisReference);

            ulong posl; swap(Position, out posl);
            // Each double is taken through swap as a 64-bit integer, so every motion value below
            // takes 8 bytes.
            ulong vell; swap(Velocity, out vell);		//Maximum velocity
            ulong accll; swap(Acceleration, out accll);
            ulong decll; swap(Deceleration, out decll);
            ulong jerkl; swap(Jerk, out jerkl);

            uint dirl = swap((uint)Direction);
            uint bufll = swap((uint)BufferMode);

            Byte[] b = new Byte[Length];

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(refH).CopyTo(b, 6);
            short offset = 8;

            // Offsets: the five doubles fill 8-47, direction 48-51, buffer mode 52-55.
            BitConverter.GetBytes(posl).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(vell).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(accll).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(decll).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(jerkl).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(dirl).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(bufll).CopyTo(b, offset); offset += 4;

            b[offset] = Execute;

            return b;
        }

        /// <summary>
        /// Logs the same labels as the 8219 command, with doubles formatted in full.
        /// </summary>
        public override String ToLog()
        {
            string parameterInfo = " Parameters:";

            parameterInfo += String.Format(" Position={0};", this.Position);

            parameterInfo += String.Format(" Velocity={0};", this.Velocity);

            parameterInfo += String.Format(" Acceleration={0};", this.Acceleration);

            parameterInfo += String.Format(" Deseleration={0};", this.Deceleration);

            parameterInfo += String.Format(" Jerk={0};", this.Jerk);

            parameterInfo += String.Format(" Direction={0};", this.Direction);

            parameterInfo += String.Format(" BufferMode={0};", this.BufferMode);

            parameterInfo += String.Format(" Execute={0};", this.Execute);

            return base.ToLog() + parameterInfo;
        }
    }

    /// <summary>
    /// Builds the command 8345 request: the 8219 layout with an extra 4-byte execution delay after
    /// buffer mode.
    /// </summary>
    internal class MoveAbsoluteRepetitiveArgsIN : SwapInParam
    {
#pragma warning disable 169, 649
        private struct MoveAbsoluteRepetitiveArgs
        {
            public double Position;		//Position
            public float Velocity;		//Maximum velocity
            public float Acceleration;	//Acceleration
            public float Deceleration;	//Deceleration rate
            public float Jerk;			//Jerk
            public MC_DIRECTION_ENUM Direction;		//Direction
            public MC_BUFFERED_MODE_ENUM BufferMode;	//Buffer mode
            public uint ExecDelayMs;	//Execution delay in ms
            public byte Execute;		//Enable execution
        };
#pragma warning restore 169, 649

        //data that should be sent to MMC
        private MoveAbsoluteRepetitiveArgsIN.MoveAbsoluteRepetitiveArgs dataStruct;

        public override ushort CommandID { get {return 8345;} }
        /// <summary>
        /// With 4-byte enums the fields take 37 bytes, padded to 40, so Length is 48; Execute lands
        /// at byte 44, and 45-47 stay zero.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct)+8); } }

        public double Position
        {
            get { return dataStruct.Position; }
            set { dataStruct.Position = value; }
        }

        public float Velocity
        {
            get { return dataStruct.Velocity; }
            set { dataStruct.Velocity = value; }
        }
        
        public float Acceleration
        {
            get { return dataStruct.Acceleration; }
            set { dataStruct.Acceleration = value; }
        }

        public float Deceleration
        {
            get { return dataStruct.Deceleration; }
            set { dataStruct.Deceleration = value; }
        }

        public float Jerk
        {
            get { return dataStruct.Jerk; }
            set { dataStruct.Jerk = value; }
        }

        public MC_DIRECTION_ENUM Direction
        {
            get { return dataStruct.Direction; }
            set { dataStruct.Direction = value; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.BufferMode; }
            set { dataStruct.BufferMode = value; }
        }

        public uint ExecDelayMs
        {
            get { return dataStruct.ExecDelayMs; }
            set { dataStruct.ExecDelayMs = value; }
        }

        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value;}
        }

        public MoveAbsoluteRepetitiveArgsIN()
            : base()
        {
            dataStruct = new MoveAbsoluteRepetitiveArgsIN.MoveAbsoluteRepetitiveArgs();
        }

        public override byte[] DataOut()
        {
            ushort id = swap(CommandID);
            short pl = (short)swap((short)(Length - 8));

            ushort refH = swap(AxisReference);

            ulong posl; swap(Position, out posl);
            uint vell; swap(Velocity, out vell);		//Maximum velocity
            uint accll; swap(Acceleration, out accll);
            uint decll; swap(Deceleration, out decll);
            uint jerkl; swap(Jerk, out jerkl);

            // The delay is converted here but written last, after buffer mode, because the write
            // order and not the computation order sets the layout.
            uint delayl = swap(ExecDelayMs);

            uint dirl = swap((uint)Direction);
            uint bufll = swap((uint)BufferMode);

            Byte[] b = new Byte[Length];

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(refH).CopyTo(b, 6);
            short offset = 8;

            BitConverter.GetBytes(posl).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(vell).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(accll).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(decll).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(jerkl).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(dirl).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(bufll).CopyTo(b, offset); offset += 4;
            // The delay occupies bytes 40-43, after direction at 32-35 and buffer mode at 36-39.
            BitConverter.GetBytes(delayl).CopyTo(b, offset); offset += 4;

            b[offset] = Execute;

            return b;
        }

        /// <summary>
        /// Adds ExecDelay between BufferMode and Execute in the log line.
        /// </summary>
        public override String ToLog()
        {
            string parameterInfo = " Parameters:";

            parameterInfo += String.Format(" Position={0};", this.Position);

            parameterInfo += String.Format(" Velocity={0};", this.Velocity);

            parameterInfo += String.Format(" Acceleration={0};", this.Acceleration);

            parameterInfo += String.Format(" Deseleration={0};", this.Deceleration);

            parameterInfo += String.Format(" Jerk={0};", this.Jerk);

            parameterInfo += String.Format(" Direction={0};", this.Direction);

            parameterInfo += String.Format(" BufferMode={0};", this.BufferMode);

            parameterInfo += String.Format(" ExecDelay={0};", this.ExecDelayMs);

            parameterInfo += String.Format(" Execute={0};", this.Execute);

            return base.ToLog() + parameterInfo;
        }
    }

    /// <summary>
    /// Builds the command 8358 request: the 8351 double layout with the 4-byte execution delay
    /// after buffer mode.
    /// </summary>
    internal class MoveAbsoluteRepetitiveExArgsIN : SwapInParam
    {
#pragma warning disable 169, 649
        private struct MoveAbsoluteRepetitiveExArgs
        {
            public double Position;		//Position
            public double Velocity;		//Maximum velocity
            public double Acceleration;	//Acceleration
            public double Deceleration;	//Deceleration rate
            public double Jerk;			//Jerk
            public MC_DIRECTION_ENUM Direction;		//Direction
            public MC_BUFFERED_MODE_ENUM BufferMode;	//Buffer mode
            public uint ExecDelayMs;	//Execution delay in ms
            public byte Execute;		//Enable execution
        };
#pragma warning restore 169, 649

        //data that should be sent to MMC
        private MoveAbsoluteRepetitiveExArgsIN.MoveAbsoluteRepetitiveExArgs dataStruct;

        public override ushort CommandID { get {return 8358;} }
        /// <summary>
        /// With 4-byte enums the fields take 53 bytes, padded to 56, so Length is 64; Execute lands
        /// at byte 60, and 61-63 stay zero.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct)+8); } }

        public double Position
        {
            get { return dataStruct.Position; }
            set { dataStruct.Position = value; }
        }

        public double Velocity
        {
            get { return dataStruct.Velocity; }
            set { dataStruct.Velocity = value; }
        }
        
        public double Acceleration
        {
            get { return dataStruct.Acceleration; }
            set { dataStruct.Acceleration = value; }
        }

        public double Deceleration
        {
            get { return dataStruct.Deceleration; }
            set { dataStruct.Deceleration = value; }
        }

        public double Jerk
        {
            get { return dataStruct.Jerk; }
            set { dataStruct.Jerk = value; }
        }

        public MC_DIRECTION_ENUM Direction
        {
            get { return dataStruct.Direction; }
            set { dataStruct.Direction = value; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.BufferMode; }
            set { dataStruct.BufferMode = value; }
        }

        public uint ExecDelayMs
        {
            get { return dataStruct.ExecDelayMs; }
            set { dataStruct.ExecDelayMs = value; }
        }

        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value;}
        }

        public MoveAbsoluteRepetitiveExArgsIN()
            : base()
        {
            dataStruct = new MoveAbsoluteRepetitiveExArgsIN.MoveAbsoluteRepetitiveExArgs();
        }

        public override byte[] DataOut()
        {
            ushort id = swap(CommandID);
            short pl = (short)swap((short)(Length - 8));

            ushort refH = swap(AxisReference);

            ulong posl; swap(Position, out posl);
            ulong vell; swap(Velocity, out vell);
            ulong accll; swap(Acceleration, out accll);
            ulong decll; swap(Deceleration, out decll);
            ulong jerkl; swap(Jerk, out jerkl);

            uint delayl = swap(ExecDelayMs);

            uint dirl = swap((uint)Direction);
            uint bufll = swap((uint)BufferMode);

            Byte[] b = new Byte[Length];

            BitConverter.GetBytes(id).CopyTo(b, 0);
            BitConverter.GetBytes(pl).CopyTo(b, 4);
            BitConverter.GetBytes(refH).CopyTo(b, 6);
            short offset = 8;

            BitConverter.GetBytes(posl).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(vell).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(accll).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(decll).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(jerkl).CopyTo(b, offset); offset += 8;
            BitConverter.GetBytes(dirl).CopyTo(b, offset); offset += 4;
            BitConverter.GetBytes(bufll).CopyTo(b, offset); offset += 4;
            // Direction sits at 48-51, buffer mode at 52-55 and the delay at 56-59.
            BitConverter.GetBytes(delayl).CopyTo(b, offset); offset += 4;

            b[offset] = Execute;

            return b;
        }

        /// <summary>
        /// Same log format as the 8345 command, with motion values printed as doubles.
        /// </summary>
        public override String ToLog()
        {
            string parameterInfo = " Parameters:";

            parameterInfo += String.Format(" Position={0};", this.Position);

            parameterInfo += String.Format(" Velocity={0};", this.Velocity);

            parameterInfo += String.Format(" Acceleration={0};", this.Acceleration);

            parameterInfo += String.Format(" Deseleration={0};", this.Deceleration);

            parameterInfo += String.Format(" Jerk={0};", this.Jerk);

            parameterInfo += String.Format(" Direction={0};", this.Direction);

            parameterInfo += String.Format(" BufferMode={0};", this.BufferMode);

            parameterInfo += String.Format(" ExecDelay={0};", this.ExecDelayMs);

            parameterInfo += String.Format(" Execute={0};", this.Execute);

            return base.ToLog() + parameterInfo;
        }
    }
}
