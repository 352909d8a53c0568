/*
 * Holds the file name, server IP and download type for an EVC_RESOURCE_IMPORT request and
 * serializes them into a fixed 59-byte packet. The setters are write-only and copy one byte per
 * character into the zero-filled arrays allocated by the constructor.
 */
using System;
using System.Net;
using System.IO;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ResourceImportArgsIN:SwapInParam
    {
        #region SwapInParam 
        public override UInt16 CommandID
        {
			get{ return ((ushort)certainIDs.EVC_RESOURCE_IMPORT); }
        }

        public Int16 Length
        {
			// 8 + 33 + 17 + 1 = 59.
			get { return 59; }
        }
        #endregion

		#region Private Struct 
		private struct ResourceImportArgs
		{
			public byte[] FileName;	
			public byte[] ServerIP;
			public byte DownloadType;
		}
		#endregion

		#region Private Members 
		private ResourceImportArgs datastruct;
		#endregion Private


		#region Public Property
		public string FileName
		{
			set
			{ 
				// Only the bare name is kept, without directory or extension. Up to 33 characters
				// are accepted; at that limit the buffer is full and has no trailing zero.
				string tempFile = Path.GetFileNameWithoutExtension(value);
				if(tempFile.Length > 33)
				{
                    throw new ArgumentException("FileName to long.Maximun length of the FileName without extenstion - 33 characters");
				}	
				char[] arrChars=tempFile.ToCharArray();
				for(int i = 0; i<arrChars.Length; i++)
				{
					datastruct.FileName[i] = (byte)arrChars[i];
				}

			} 
        }

        public IPAddress ServerIP
		{
			set
			{ 
				// The length is not checked, so text longer than 17 characters throws
				// IndexOutOfRangeException.
				char[] arrChars = value.ToString().ToCharArray();
				for(int i=0; i<arrChars.Length; i++)
				{
					datastruct.ServerIP[i] = (byte)arrChars[i];
				}

			}
		}

		public byte DownloadType
		{
			set{datastruct.DownloadType = value;}	
		}

		#endregion

		#region Constructors 
		public ResourceImportArgsIN()
		{
			datastruct=new ResourceImportArgs();
			datastruct.FileName = new byte[33];
			datastruct.FileName.Initialize();
			datastruct.ServerIP	= new byte[17];
			datastruct.ServerIP.Initialize();
		}
		#endregion

		#region SwapInParam Methods 
		public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			// The header carries the command ID at byte 0 and the payload length of 51 at byte 4.
			// Bytes 6-7 stay zero.
			Int16 datalength = swap((short)(Length-ConstSizeForHeadersAndPaddings));
	
			byte[] data = new byte[Length];
			
			BitConverter.GetBytes(cmdID).CopyTo(data,0);
			BitConverter.GetBytes(datalength).CopyTo(data,4);

			int ptr=ConstSizeForHeadersAndPaddings;
			this.datastruct.FileName.CopyTo(data,ptr);

			ptr+=this.datastruct.FileName.Length;
			this.datastruct.ServerIP.CopyTo(data,ptr);

			ptr+=this.datastruct.ServerIP.Length;
			// DownloadType lands at byte 58, the last byte of the packet.
			data[ptr]=this.datastruct.DownloadType;

			return data;	
		}
		#endregion
	}
}
