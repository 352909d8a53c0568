/*
 * Collects the file name, server address, file path and load type for an EVC_RESOURCE_EXPORT
 * request in fixed-size byte buffers, and serializes them in that order after the header. Each
 * setter copies characters one byte at a time into its buffer. Any failure, such as text longer
 * than the buffer, is turned into an MMCException carrying a size error code for that property.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ResExportFileArgsIN : SwapInParam
    {
		#region Private Fields
		private byte[] fName;
		private byte[] server;
		private byte[] fPath;
		private byte loadType;
		#endregion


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
			get
			{ 
				// Always 33 + 17 + 101 + 1 + 8 = 160, whatever strings were set.
				return ((short)(fName.Length + server.Length + fPath.Length + 1 +8)); 
			}
		}

		#endregion


		#region Public Property
		public string FileName
		{
			set
			{
				try
				{
					// The name is wrapped in double quotes, so at most 31 characters fit in the
					// 33-byte buffer. Each char keeps only its low byte.
					string str = "\"" + value + "\"";
					char[] arrChars = str.ToCharArray();
					for (int i = 0; i < arrChars.Length; i++)
					{
						fName[i] = (byte)arrChars[i];
					}
				}
				catch (Exception e)
				{
					// Bytes copied before the failure stay in the buffer.
					MMCException.Throw(
						0,
						e.Message, 
						ResourceExportArgsIN.certainIDs.EVC_RESOURCE_EXPORT, 
						System.Net.IPAddress.None, 
						"Not Defined", 0,
                        LibraryErrors.MMC_USER_ARGUMENT_ERR_FILENAME_PROP_ERRSIZE, 
                        MMCErrors.NC_OK, 
                        0, 
						null, 
						null);
				}
			}
		}

		public byte LoadType
		{
			get { return this.loadType; }
			set { this.loadType = value; }
		}

		public System.Net.IPAddress Server
		{
			set
			{
				try
				{
					// A dotted IPv4 address is at most 15 characters and fits the 17-byte buffer.
					// A null value or longer text fails and is reported with the server error
					// code.
					string ipAdding = value.ToString();
					char[] arrChars = ipAdding.ToCharArray();
					for (int i = 0; i < arrChars.Length; i++)
					{
						this.server[i] = (byte)arrChars[i];
					}
				}
				catch (Exception e)
				{
					MMCException.Throw(
						0,
						e.Message,
						ResourceExportArgsIN.certainIDs.EVC_RESOURCE_EXPORT,
						System.Net.IPAddress.None,
						"Not Defined", 0,
                        LibraryErrors.MMC_USER_ARGUMENT_ERR_SERVER_PROP_ERRSIZE,
                        MMCErrors.NC_OK, 
                        0, 
						null, 
						null);
				}
			}
		}

		public string FilePath
		{
			set
			{
				try
				{
					// The path is copied without quotes, up to 101 characters.
					char[] arrChars = value.ToCharArray();
					for (int i = 0; i < arrChars.Length; i++)
					{
						this.fPath[i] = (byte)arrChars[i];
					}
				}
				catch (Exception e)
				{
					MMCException.Throw(
						0,
						e.Message,
						ResourceExportArgsIN.certainIDs.EVC_RESOURCE_EXPORT, 
						System.Net.IPAddress.None, 
						"Not Defined", 0,
                        LibraryErrors.MMC_USER_ARGUMENT_ERR_FILEPATH_PROP_ERRSIZE, 
                        MMCErrors.NC_OK, 
                        0, 
						null, 
						null);
				}
			}
		}
		#endregion


		#region Constructors 
		public ResExportFileArgsIN()
		{
			// Bytes that are never written stay zero, so shorter strings end in zero padding.
			this.fName = new byte[33];
			this.server = new byte[17];
			this.fPath = new byte[101];
		}
		#endregion

		#region SwapInParam Methods 
		public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(CommandID);
            Int16 datalength   = swap((short)(Length - ConstSizeForHeadersAndPaddings));

            byte[] data = new byte[Length];
            // PutHeader receives the payload length, 152 here, and fills in the header.
            PutHeader(data, (short)(Length - ConstSizeForHeadersAndPaddings));

            int ptr = ConstSizeForHeadersAndPaddings;

            // Payload layout after the 8-byte header: name at 8-40, server at 41-57, path at
            // 58-158 and load type at 159.
            this.fName.CopyTo(data, ptr);
            ptr += this.fName.Length;

            this.server.CopyTo(data, ptr);
            ptr += this.server.Length;

            this.fPath.CopyTo(data, ptr);
            ptr += this.fPath.Length;

            data[ptr] = this.loadType;

            return data;
        }
		#endregion
	}
}
