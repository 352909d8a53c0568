/*
 * Gives the request classes their command numbers under controller-side names, in enums with a
 * ushort base so that each value fits the header's command field after an exact cast. It also
 * holds the request header layout, a few size constants, the recording channel descriptor and
 * extension wrappers over SwappedParam's byte swaps. Almost every enum member is defined through
 * IDCommands, so renumbering there moves these values too.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    /// <summary>
    /// The command identifiers that the request classes take by their controller-side names. The
    /// numbers are those of IDCommands; MC_CMD_EASOD_SET_KIN_TRANSFORM_UU has no member there and
    /// takes a number that no member uses.
    /// </summary>
    public enum BasicCommandsID : ushort
    {
        /// <summary>
        /// Each cast to ushort makes the member equal to its IDCommands value, so either enum can
        /// be written where the other is read.
        /// </summary>
        MMC_SENDSDO = (ushort)IDCommands.MC_SENDSDO_ID,
        MMC_SENDSDO_EX = (ushort)IDCommands.MC_SENDSDOEX_ID,
        MMC_SETEVENTMASK = (ushort)IDCommands.MC_SETEVENTSMASK_ID,
        MMC_SETHEARTBITCONSUMER = (ushort)IDCommands.MC_SETHEARTBEATCONSUMER_ID,
        MMC_SETKINTRANSFORM = (ushort)IDCommands.MC_SETKINTRANSFORM_ID,
        MMC_SETCARTESIANTRANSFORM = (ushort)IDCommands.MC_SETCARTESIANTRANSFORM_ID,
        MMC_SET_DEFAULTS_PARAMETER_AXIS = (ushort)IDCommands.MC_SETDEFAULTPARAMETERSAXIS_ID,
        MMC_SET_DEFAULTS_PARAMETER_GLOBAL = (ushort)IDCommands.MC_SETDEFAULTPARAMETERSGLOBAL_ID,
        MMC_SET_ENQUIRE_FB_STATUS = (ushort)IDCommands.MC_SETENQUIREFBSTATUS_ID
    }

    /// <summary>
    /// The linear and circular move commands.
    /// </summary>
    public enum EcatCmd : ushort
    {
        MC_MoveLinearAbsolute = (ushort)IDCommands.MC_MOVELINEARABSOLUTE_ID,
        MC_MoveLinearRelative = (ushort)IDCommands.MC_MOVELINEARRELATIVE_ID,
        MC_MoveLinearAdditive = (ushort)IDCommands.MC_MOVELINEARADDITIVE_ID,
        MC_MoveLinearRelativeEx = (ushort)IDCommands.MC_MOVELINEARRELATIVEEX_ID,
        MC_MoveLinearAdditiveEx = (ushort)IDCommands.MC_MOVELINEARADDITIVEEX_ID,
        MC_MoveCircularAbsoluteEx = (ushort)IDCommands.MC_MOVECIRCULARABSOLUTEEX_ID
    }

    /// <summary>
    /// The parameter, PI variable and memory write commands.
    /// </summary>
    public enum ClientCmds : ushort
    {
        HCTL_CC_NC_CMD_WRITE_PARAM = (ushort)IDCommands.MC_WRITEPARAMETER_ID,
        HCTL_CC_NC_CMD_WRITE_GROUP_PARAM = (ushort)IDCommands.MC_WRITEGROUPOFPARAMETERS_ID,
        HCTL_CC_NC_CMD_WRITE_GROUP_PARAM_EX = (ushort)IDCommands.MC_WRITEGROUPOFPARAMETERSEX_ID,
        HCTL_CC_NC_CMD_WRITE_PI_VAR = (ushort)IDCommands.MC_WRITEPIVARIABLE_ID,
        HCTL_CC_NC_CMD_WRITE_PI_VAR_LARGE = (ushort)IDCommands.MC_WRITELARGEPIVARIABLE_ID,
        HCTL_CC_NC_CMD_WRITE_MEMORY_RANGE = (ushort)IDCommands.MC_WRITEMEMORYRANGE_ID
    }

    public enum TMC_EASIOD : ushort
    {
        MC_CMD_EASOD_SET_OVERRIDE = (ushort)IDCommands.MC_SETOVERRIDE_ID,
        MC_CMD_EASOD_SET_PROFILE_CONDITIONING = (ushort)IDCommands.MC_SETPROFILECONDITIONING_ID,
        MC_CMD_EASOD_START_BULK_UPLOAD = (ushort)IDCommands.MC_STARTBULKUPLOAD_ID,
        MC_CMD_EASSCNV_SET_SERVER_IP = (ushort)IDCommands.MC_SET_SERVERIP_ID,
        MC_CMD_EASSCNV_SET_VERSION_PATH = (ushort)IDCommands.MC_SET_VERPATH_ID,
        MC_CMD_EASSGA_SET_ARGS = (ushort)IDCommands.MC_SINEGEN_ID,
        /// <summary>
        /// This literal does not follow IDCommands; it stays fixed if IDCommands changes.
        /// </summary>
        MC_CMD_EASOD_SET_KIN_TRANSFORM_UU = 0x211D
    }

    /// <summary>
    /// Offsets of the request header that SwapInParam.PutHeader writes, and its size.
    /// </summary>
    public static class CommonArgsOut
    {
        /// <summary>
        /// The command ID fills bytes 0–3, the length bytes 4–5 and the axis reference bytes 6–7.
        /// </summary>
        public const int CMD_ID_OFFSET = 0;
        public const int LENGTH_OFFSET = 4;
        public const int AXIS_REF_OFFSET = 6;
        /// <summary>
        /// COMMON_DATA_SIZE equals PRIMARY_STRUCT_OFFSET because the primary struct starts directly
        /// after the header with no gap; change both together.
        /// </summary>
        public const int COMMON_DATA_SIZE = 8;
        public const int PRIMARY_STRUCT_OFFSET = 8;
    }

    public static class ExecArgs
    {
        /// <summary>
        /// The same 8-byte header length under another name.
        /// </summary>
        public const int headerItemsLength = 8;
    }

    public static class MMC
    {
        /// <summary>
        /// The same 8-byte header length as COMMON_DATA_SIZE.
        /// </summary>
        public const int MMC_HEADER_LEN = 8;
    }

    public static class TMC_CONSTANTS
    {
        /// <summary>
        /// Follows NC_MAX_AXES_IN_KIN_GROUP, so kinematic arrays sized with it match the group
        /// limit.
        /// </summary>
        public const int MAX_KIN_NODES = MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP;
        /// <summary>
        /// The size of the three-coefficient arrays.
        /// </summary>
        public const int THREE_COEF_DIM = 3;
    }

    public static class Constants
    {
        /// <summary>
        /// The data bytes of one CAN frame.
        /// </summary>
        public const int FRAME_DATA_SIZE = 8;
    }

    /// <summary>
    /// The byte-order swaps of SwappedParam as extension methods.
    /// </summary>
    public static class SwapExtensions
    {
        /// <summary>
        /// Lets callers write value.Swap() instead of SwappedParam.Swap(value); the result is the
        /// same.
        /// </summary>
        public static int Swap(this int value) { return SwappedParam.Swap(value); }
        public static uint Swap(this uint value) { return SwappedParam.Swap(value); }
        public static double Swap(this double value) { return SwappedParam.Swap(value); }
    }
}

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer
{
    /// <summary>
    /// The group commands, numbered like the single-axis ones from IDCommands.
    /// </summary>
    public enum MmcCategoryCommand : ushort
    {
        E_MCG_READ_STATUS = (ushort)IDCommands.MC_GROUPREADSTATUS_ID,
        E_MCG_RESET = (ushort)IDCommands.MC_GROUPRESET_ID,
        E_MCG_STOP = (ushort)IDCommands.MC_GROUPSTOP_ID,
        E_MCG_MOVE_SET_OVERRIDE = (ushort)IDCommands.MC_GROUPSETOVERRIDE_ID,
        E_MCG_MOVE_SET_POSITION = (ushort)IDCommands.MC_GROUPSETPOSITION_ID,
        E_MCG_READ_ACTUAL_VELOCITY = (ushort)IDCommands.MC_GROUPREADACTUALVELOCITY_ID,
        E_MCG_READ_PARAMETER = (ushort)IDCommands.MC_GROUPREADPARAMETER_ID,
        E_MCG_READ_BOOL_PARAMETER = (ushort)IDCommands.MC_GROUPREADBOOLPARAMETER_ID,
        E_MCG_READ_TARGET_POSITION = (ushort)IDCommands.MC_GROUPREADTARGETPOSITION_ID
    }
}

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.AuxiliaryDataTypes
{
    /// <summary>
    /// One recorded channel of the recording header: 12 bytes.
    /// </summary>
    public struct SAxis2ChannelDescriptor
    {
        /// <summary>
        /// Three 4-byte fields in sequential struct layout make up the 12 bytes, so the field order
        /// must match the header.
        /// </summary>
        public uint Value;
        public uint Type;
        public float Factor;
    }
}
