namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Text;

	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents all the required information in order to create a physical camtable
	/// </summary>
	public class CamTableRef
	{
		#region Constants

		public static Int16 Lengs
		{
			get { return (Int16)(16 + Marshal.SizeOf(Enum.GetUnderlyingType(typeof(MC_COORD_SYSTEM_ENUM))) + sizeof(int) + Marshal.SizeOf(Enum.GetUnderlyingType(typeof(CAM_TABLE_MODE_ENUM))) + 132); }
		}

		#endregion

		#region Public members

		public double Gap;
		public double MasterStartPosition;
		public MC_COORD_SYSTEM_ENUM CoordSystem;
		public int CamTableID;
		public CAM_TABLE_MODE_ENUM TableMode;
		public byte[] PathToTableFile;
		public byte[] Spare;

		#endregion


		#region Ctor
		public CamTableRef(int id)
		{
			Gap = 0;
			MasterStartPosition = 0;
			CoordSystem = MC_COORD_SYSTEM_ENUM.MC_NONE_COORD;
			CamTableID = id;
			TableMode = CAM_TABLE_MODE_ENUM.eCAMT_RWMode;
			// The path buffer is fixed at 100 bytes and is NUL-padded on the wire.
			PathToTableFile = new byte[100];
			Spare = new byte[32];
		}
		#endregion


		#region Public Methods

		public void ZeroPathToTableFile()
		{
			for(Int16 i = 0 ; i < 100; ++i)
				PathToTableFile[i] = 0;
		}

		/// <summary>
		/// Fails and zeroes the buffer on a null or empty path, or on one longer than 100
		/// characters. A path of exactly 100 characters leaves no terminating NUL.
		/// </summary>
		public bool SetPathToTableFile(string path)
		{
			if(string.IsNullOrEmpty(path))
			{
				ZeroPathToTableFile();
				return false;
			}

			int length = path.Length;

			if(length > 100)
			{
				ZeroPathToTableFile();
				return false;
			}

			for(int i = 0; i < 100; ++i)
			{
				// Each character is truncated to its low byte, so non-ASCII characters lose their
				// upper bits.
				PathToTableFile[i] = (i < length ? (byte)path[i] : (byte)0);
			}

			return true;
		}

		public string GetPathToTableFile()
		{
			if (PathToTableFile == null)
				return String.Empty;

			String s = ASCIIEncoding.ASCII.GetString(PathToTableFile);

			int indx = s.IndexOf('\0');

			// A path of exactly 100 characters has no NUL and runs to the end of the buffer.
			// Returns empty when the buffer starts with NUL.
			if (indx < 0)
				indx = s.Length;
			if (indx <= 0)
				return String.Empty;

			return s.Substring(0, indx);
		}


		#endregion
	}
}
