using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 9 values for all the params that uses
    /// the same user units.
    /// </summary>
    public class NC_BULKREAD_CUSTOM_MOTION_PRESET_EX : NC_BULKREAD_CUSTOM_MOTION_PRESET
    {
        /// <summary>
        /// Size of Bulk read data.
        /// </summary>
        private int _bulkReadDataSize;

        /// <summary>
        /// Additional params for bulk read.
        /// </summary>
        private List<NC_BULKREAD_PARAM> _bulkReadParams;

        /// <summary>
        /// Get an additional params for bulk read.
        /// </summary>
        public List<NC_BULKREAD_PARAM> BulkReadParams
        {
            get { return _bulkReadParams; }
            set
            {
                // The total is computed only when the list is assigned; adding or removing items
                // afterwards does not update BulkReadDataSize.
                _bulkReadParams = value;
                // Reset before the null check, so assigning null leaves the size at 0 rather than
                // at the previous total.
                _bulkReadDataSize = 0;
                if (value == null) return;
                // Sums ParamSize, 1 or 2 per entry; three params with only one having ParamHigh
                // set give 1 + 1 + 2 = 4. A null entry in the list throws here.
                foreach (var param in _bulkReadParams)
                    _bulkReadDataSize += param.ParamSize;
            }
        }

        /// <summary>
        /// Get the size of the additional bulk read data.
        /// </summary>
        public int BulkReadDataSize
        {
            get { return _bulkReadDataSize; }
            protected set { _bulkReadDataSize = value; }
        }

        /// <summary>
        /// Get additional bulk read params count.
        /// </summary>
        public int BulkReadParamsCount
        {
            get
            {
                // A null list counts as zero params.
                if (BulkReadParams == null) return 0;
                return BulkReadParams.Count;
            }
        }

        /// <summary>
        /// Bulk read preset ctor.
        /// </summary>
        public NC_BULKREAD_CUSTOM_MOTION_PRESET_EX()
            : this(null)
        {
        }

        /// <summary>
        /// Bulk read preset ctor.
        /// </summary>
        /// <param name="bulkReadParams">Additional params for bulk read.</param>
        public NC_BULKREAD_CUSTOM_MOTION_PRESET_EX(List<NC_BULKREAD_PARAM> bulkReadParams)
            : base()
        {
            // Params
            BulkReadParams = bulkReadParams;
        }
        /// <summary>
        /// Theoretical Position
        /// </summary>
        public double tPos;
        /// <summary>
        /// Demand Position
        /// </summary>
        public double dPos;
        /// <summary>
        /// Theoretical Velocity
        /// </summary>
        public double tVel;
        /// <summary>
        /// Demand Velocity
        /// </summary>
        public double dVel;
        /// <summary>
        /// Theoretical Torque
        /// </summary>
        public double tTorque;
        /// <summary>
        /// AC/DC Current
        /// </summary>
        public double dAcDc;
        /// <summary>
        /// Physical outputs value
        /// </summary>
        public uint uiOutputs;
        /// <summary>
        /// Inputs as Float
        /// </summary>
        public float faInputs;
        /// <summary>
        /// Control Word
        /// </summary>
        public uint uControlWord;
        /// <summary>
        /// Status Word
        /// </summary>
        public uint uStatusWord;
    }
}
