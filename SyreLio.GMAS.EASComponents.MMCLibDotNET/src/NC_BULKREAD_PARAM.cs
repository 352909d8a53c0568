using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulk read params.
    /// </summary>
    public class NC_BULKREAD_PARAM
    {
        /// <summary>
        /// Param name.
        /// </summary>
        public NC_PARAM_NAMES_ENUM? ParamLow { get; set; }

        /// <summary>
        /// Param name. High param if double size.
        /// </summary>
        public NC_PARAM_NAMES_ENUM? ParamHigh { get; set; }

        /// <summary>
        /// Param type.
        /// </summary>
        public Type ParamType { get; set; }

        /// <summary>
        /// Param size in long words.
        /// </summary>
        public int ParamSize
        {
            get
            {
                // One long word by default, two whenever ParamHigh is set, whatever ParamLow
                // holds.
                if (!IsDoubleParamSize)
                    return 1;
                return 2;
            }
        }
        /// <summary>
        /// true if the param takes two long words (a high param is set), false if one.
        /// </summary>
        public bool IsDoubleParamSize
        {
            // ParamType plays no part in the size.
            get { return ParamHigh != null; }
        }

    }


}
