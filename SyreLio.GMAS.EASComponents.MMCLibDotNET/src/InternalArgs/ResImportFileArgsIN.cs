/*
 * Collects the file name, server address and load type for an EVC_RESOURCE_IMPORT request in
 * fixed-size byte buffers and serializes them after the header. The setters copy one byte per
 * character. Overflow or any other failure is reported through MMCException with a size error code
 * specific to the property.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ResImportFileArgsIN : SwapInParam
    {
		#region Private Fields 
		private byte[] fName;
		private byte[] server;
		private byte loadType;
        #endregion

        #region SwapInParam Overrides 
        public override UInt16 CommandID
        {
			get
			{ 
				return ((ushort)certainIDs.EVC_RESOURCE_IMPORT); 
			}
        }


        public Int16 Length
        {
			get
			{ 
				// 33 + 17 + 1 gives 51 payload bytes, plus the header.
				return ((short)(fName.Length + server.Length + 1 + ConstSizeForHeadersAndPaddings)); 
			}
        }

        #endregion

		#region Public Properties 
		public string FileName
		{
			set 
			{
				try
				{
					// Quotes are added around the name, which leaves room for 31 characters in the
					// 33-byte buffer. Each character keeps only its low byte.
					string str = "\"" + value + "\"";
					char[] arrChars = str.ToCharArray();
					for(int i = 0; i<arrChars.Length; i++)
					{
						fName[i] = (byte)arrChars[i];
					}
				}
				catch(Exception e)
				{
					MMCException.Throw(
						0, 
						e.Message, 
						ResourceImportArgsIN.certainIDs.EVC_RESOURCE_IMPORT, 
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

		public System.Net.IPAddress Server
		{
			set
			{
				try
				{
					// Dotted IPv4 text, at most 15 characters, fits the 17-byte buffer. A null
					// value or longer text is reported with the server error code.
					string ipAdding = value.ToString();
					char[] arrChars = ipAdding.ToCharArray();
					for(int i = 0; i<arrChars.Length; i++)
					{
						this.server[i] = (byte)arrChars[i];
					}
				}
				catch(Exception e)
				{
					MMCException.Throw(
						0,
						e.Message, 
						ResourceImportArgsIN.certainIDs.EVC_RESOURCE_IMPORT, 
						System.Net.IPAddress.None, 
						"Not Defined", 
						0,
                        LibraryErrors.MMC_USER_ARGUMENT_ERR_SERVER_PROP_ERRSIZE,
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
		#endregion

		#region Constructors 
		public ResImportFileArgsIN()
		{
			this.fName = new byte[33];
			this.server = new byte[17];
			this.loadType = 0;
		}
		#endregion

        #region SwapInParam Methods 
        public override byte[] DataOut()
		{
            UInt16 cmdID    = (UInt16)swap(CommandID);
            Int16 datalength   = (Int16)swap((short)(Length-ConstSizeForHeadersAndPaddings));
            
			byte[] data = new byte[Length];
			// Only the command ID at byte 0 and the payload length at byte 4 are written, so bytes
			// 6-7 stay zero.
			BitConverter.GetBytes(cmdID).CopyTo(data, 0);
			BitConverter.GetBytes(datalength).CopyTo(data, 4);

			int ptr = ConstSizeForHeadersAndPaddings;

			// Name, server and load type follow in that order, at bytes 8-40, 41-57 and 58 when
			// the header is 8 bytes.
			this.fName.CopyTo(data,ptr);
			ptr+=this.fName.Length;

			this.server.CopyTo(data,ptr);
			ptr+=this.server.Length;

			data[ptr]=this.loadType;
                        
			return data;
		}
        #endregion

	}
}
