
/*
 * Holds a parameter block of fixed-size arrays: 48 coefficients and 16 slots each for nodes, axis
 * types and function IDs. It also holds an axis count, a buffer mode and an execute flag. The
 * constructor gives every array slot a default, so no array is null or partly set.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MmcSetkintransformParam
    {
        public double[] TrCoef;
	    public int NumAxes;

        public MC_BUFFERED_MODE_ENUM BufferMode;
	    public NC_TR_FUNC_ID_ENUM[] McsToAcsFuncID;

	    public uint[] Node;
        public NC_AXIS_IN_GROUP_TYPE_ENUM[] NcType;
	    public byte Execute;

        public MmcSetkintransformParam()
        {
            this.TrCoef = new double[48];
            this.TrCoef.Initialize();

            this.McsToAcsFuncID = new NC_TR_FUNC_ID_ENUM[16];
            this.McsToAcsFuncID.Initialize();

            this.Node = new uint[16];
            this.Node.Initialize();

            this.NcType = new NC_AXIS_IN_GROUP_TYPE_ENUM  [16];
            this.NcType.Initialize();



            for (int index = 0; index < 16; index++)
        	{
		        this.NcType[index] = NC_AXIS_IN_GROUP_TYPE_ENUM.NC_X_AXIS_TYPE;
		        this.Node[index] = 0;
		        this.McsToAcsFuncID[index] = NC_TR_FUNC_ID_ENUM.NC_TR_NONE_FUNC;
	        }

	        for(int index = 0; index < 48; index++)
	        {
		        this.TrCoef[index] = 0.0;
	        }

	        // Execute starts at 1, while NumAxes and BufferMode keep their zero defaults.
	        this.Execute = 1;
        }

    }
}
