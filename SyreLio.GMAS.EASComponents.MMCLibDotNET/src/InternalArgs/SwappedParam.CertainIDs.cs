namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Sizes and command identifiers that the request and reply classes read from their base. Every
    /// message starts with the 8-byte header that SwapInParam.PutHeader writes.
    /// </summary>
    public partial class SwappedParam
    {
        public const int MMC_HEADER_LEN = 8;
        public const int ConstSizeForHeadersAndPaddings = 8;
        public const int HeaderFieldSize = 8;
        public const int g_MIN_SIZE_RESPONSE = 8;
        public const int g_MIN_SIZE_COMMAND = 8;
        /// <summary>
        /// Coordinates per group reply: 16 doubles, 128 bytes.
        /// </summary>
        public const int NUM_COORDS = 16;
        public const int g_USHORT = sizeof(ushort);
        public const int g_SHORT = sizeof(short);
        public const int g_INT = sizeof(int);

        /// <summary>
        /// Command identifiers of the requests that name them through their base class.
        /// EVC_CONTROL_ERROR_RESET and EVC_SEND_RECEIVE_CAN_RAW_DATA have no member in IDCommands;
        /// they take numbers that no member of IDCommands uses.
        /// </summary>
        public static class certainIDs
        {
            public const ushort EVC_READ_STATUS = (ushort)IDCommands.MC_READSTATUS_ID;
            public const ushort EVC_RESET = (ushort)IDCommands.MC_RESET_ID;
            public const ushort EVC_RESET_ASYNC = (ushort)IDCommands.MC_RESETASYNC_ID;
            public const ushort EVC_RESET_SYSTEM_ERRORS = (ushort)IDCommands.MC_RESETSYSERRS_ID;
            public const ushort EVC_SAVE_PARAMS = (ushort)IDCommands.MC_SAVEPARAM_ID;
            public const ushort EVC_READ_PI_VAR = (ushort)IDCommands.MC_READPIVARIABLE_ID;
            public const ushort EVC_REGISTER_ERROR_POLICY = (ushort)IDCommands.MC_REGERRPOLICY_ID;
            public const ushort NC_REMOVE_AXIS_FROM_GROUP = (ushort)IDCommands.MC_REMOVEAXISFROMGROUP_ID;
            public const ushort EVC_RESOURCE_IMPORT = (ushort)IDCommands.MC_RESIMPORTFILE_ID;
            public const ushort EVC_RESOURCE_EXPORT = (ushort)IDCommands.MC_RESEXPORTFILE_ID;
            public const ushort EVC_RESET_COM_STATISTICS = (ushort)IDCommands.MC_RESETCOMMSTATISTICS_ID;
            public const ushort EVC_RESET_COM_DIAGNOSTIC = (ushort)IDCommands.MC_RESETCOMMDIAGNOSTICS_ID;
            public const ushort EVC_CONTROL_ERROR_RESET = 0x111B;
            public const ushort EVC_SEND_RECEIVE_CAN_RAW_DATA = 0x211C;
        }
    }
}
