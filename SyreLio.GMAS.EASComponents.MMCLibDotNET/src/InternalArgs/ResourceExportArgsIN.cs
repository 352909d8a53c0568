/*
 * Holds the file name, server IP and download type for an EVC_RESOURCE_EXPORT request in a struct
 * of fixed-size byte arrays, and serializes them into a 160-byte packet. The setters are
 * write-only and copy one byte per character. DataOut then writes the header, the name, the server
 * address, a zero-filled path region and the download type.
 */
using System;
using System.IO;
using System.Net;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	internal class ResourceExportArgsIN:SwapInParam
	{
        #region SwapInParam Overrides 
        public override UInt16 CommandID
        {
			get
			{ 
				return ((ushort)certainIDs.EVC_RESOURCE_EXPORT); 
			}
        }

        public Int16 Length
        {
			// 8 + 33 + 17 + 101 + 1 = 160.
			get{return 160; }
        }

        #endregion

		#region Private struct
		private struct ResourceExportArgs
		{
			public byte[] FileName;
			public byte[] ServerIP;
			public byte[] FilePath;
			public byte DownloadType;
	
		}
		#endregion
		
		#region Private Members
		private ResourceExportArgs datastruct;
		#endregion

		#region Public Property
		public string FileName
		{
			set
			{
				// The directory and extension are stripped first. A name of exactly 33 characters
				// fills the buffer with no trailing zero, and a longer one throws
				// ArgumentException.
				string tempFile = Path.GetFileNameWithoutExtension(value);
				if (tempFile.Length > 33)
				{
                    throw new ArgumentException("FileName to long.Maximun length of the FileName without extenstion - 33 characters");
				}	
				char[] arrChars=tempFile.ToCharArray();
				for(int i=0;i<arrChars.Length;i++)
				{
					datastruct.FileName[i] = (byte)arrChars[i];
				}          
			}
        }

        
		public IPAddress ServerIP
		{
			set
			{
				// There is no length check. Dotted IPv4 text fits the 17 bytes, while longer text
				// throws from the array write.
				char[] arrChars = value.ToString().ToCharArray();
				for(int i=0; i<arrChars.Length; i++)
				{
					datastruct.ServerIP[i] = (byte)arrChars[i];
				}
			}
        }

		public byte DownloadType
		{
			set
			{
				datastruct.DownloadType = value;
			}
		}
		#endregion


		#region Constructors 
		public ResourceExportArgsIN()
		{
			datastruct = new ResourceExportArgs();
			datastruct.FileName = new byte[33];
			// New byte arrays are already zero-filled, so Initialize leaves them unchanged.
			datastruct.FileName.Initialize();
			datastruct.ServerIP = new byte[17];
			datastruct.ServerIP.Initialize();
			datastruct.FilePath = new byte[101];
			datastruct.FilePath.Initialize();

		}
		#endregion

		#region SwapInParam Methods 
		public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			Int16 datalength = swap((short)(Length-8));
	
			byte[] data = new byte[Length];
			
			BitConverter.GetBytes(cmdID).CopyTo(data,0);
			BitConverter.GetBytes(datalength).CopyTo(data,4);

			int ptr=ConstSizeForHeadersAndPaddings;
			this.datastruct.FileName.CopyTo(data,ptr);

			ptr+=this.datastruct.FileName.Length;

			this.datastruct.ServerIP.CopyTo(data,ptr);
			ptr+=this.datastruct.ServerIP.Length;

			// The path region, bytes 58-158, is skipped without copying and stays zero.
			// DownloadType goes to byte 159.
			ptr+=this.datastruct.FilePath.Length;

			data[ptr]=this.datastruct.DownloadType;

			return data;
		}
		#endregion
    }
}
