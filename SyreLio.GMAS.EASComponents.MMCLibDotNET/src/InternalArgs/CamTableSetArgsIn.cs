/*
 * Cam table set request: CamTableAddSetArgsIn supplies all the layout and serialization, and this
 * class only adds command ID 4344.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	public class CamTableSetArgsIn : CamTableAddSetArgsIn
	{
		#region Properties

		public override UInt16 CommandID
		{
			get { return 4344; }
		}

		#endregion

		#region Ctor

		public CamTableSetArgsIn(UInt32 memHandle, double[] camTable, uint startIndex, uint numberOfPoints)
			: base(memHandle, camTable, startIndex, numberOfPoints)
		{
		}

		#endregion
	}
}
