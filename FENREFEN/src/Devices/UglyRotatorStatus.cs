/*
 * Snapshot of a rotator's state at one poll. The three factories differ only in Exists and
 * IsConnected, and every other field keeps its default. Clone is shallow, so a copy shares the
 * same Errors list object as its source.
 */
using System.Collections.Generic;
using FENREFEN.Settings;
using TalviRen.Config;
using TalviRen;

namespace FENREFEN.Devices
{
	internal class UglyRotatorStatus
	{
		public bool			Exists;
		public bool			IsConnected;
		public bool			IsEnabled;
		public double		Position;

		/// <summary>
		/// StatusID numbers each poll, and LastGotoID holds the ID that the latest GotoMechPos
		/// returned before that poll, so a caller can tell whether a status already reflects its
		/// move.
		/// </summary>
		public long		 	StatusID 		= 0;
		public long			LastGotoID 		= 0;

		public bool			IsMoving;

		public double		OutputSignal;

		public List<string>	Errors		= new List<string>();

		/// <summary>
		/// True as soon as any entry has been added to Errors.
		/// </summary>
		public bool HasErrors { get {  return Errors.Count > 0; } }

		public UglyRotatorStatus Clone()
		{
			return (UglyRotatorStatus) this.MemberwiseClone();
		}

		public static UglyRotatorStatus DoesNotExist()
		{
			UglyRotatorStatus status = new UglyRotatorStatus();

			status.Exists		= false;
			status.IsConnected	= false;

			return status;
		}


		public static UglyRotatorStatus Disconnected()
		{
			UglyRotatorStatus status = new UglyRotatorStatus();

			status.Exists		= true;
			status.IsConnected	= false;

			return status;
		}

		public static UglyRotatorStatus Connected()
		{
			UglyRotatorStatus status = new UglyRotatorStatus();

			status.Exists		= true;
			status.IsConnected	= true;

			return status;
		}
	}
}
