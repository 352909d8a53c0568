/*
 * Cam table add request: CamTableAddSetArgsIn supplies all the layout and serialization, and this
 * class only adds command ID 4343.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	public class CamTableAddArgsIn : CamTableAddSetArgsIn
	{
		#region Properties

		public override UInt16 CommandID
		{
			get { return 4343; }
		}

		#endregion

		#region Ctor
	
		public CamTableAddArgsIn(UInt32 memHandle, double[] camTable, uint startIndex, uint numberOfPoints)
			: base(memHandle, camTable, startIndex, numberOfPoints)
		{
		}

		#endregion
	}
}
