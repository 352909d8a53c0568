/*
 * Sorts command IDs into connection-mask classes by flag bits and turns IDs into display names
 * taken from the IDCommands member names.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    static class IDCommandsHelper
    {
        public static ConnectionMasks GetCommandMask(IDCommands id)
        {
            return GetCommandMask((ushort)id);
        }

        public static ConnectionMasks GetCommandMask(ushort id)
        {
            // Bit 0x1000 (4096) is checked before 0x2000 (8192), so an ID with both, such as
            // 0x3000, is classed as non-axis. An ID with neither bit is connection-related.
            if ((id & 4096) == 4096)
            {
                return ConnectionMasks.MSG_FUNC_ID_NONE_AXIS_MASK;
            }
            else if ((id & 8192) == 8192)
            {
                return ConnectionMasks.MSG_FUNC_ID_AXIS_RELATE_MASK;
            }
            return ConnectionMasks.MSG_FUNC_ID_CONN_RELATE_MASK;
        }

        public static string GetCommandName(ushort id)
        {
            return GetCommandName((IDCommands)id);
        }

        /// <summary>
        /// A value with no enum name gives "#" followed by its number. Otherwise everything from
        /// the last "_ID" onward is dropped, compared case-insensitively, so FOO_ID gives FOO. A
        /// match at index 0 or 1 keeps the whole name.
        /// </summary>
        public static string GetCommandName(IDCommands id)
        {
            try
            {
                var name = System.Enum.GetName(typeof (IDCommands), id);

                if (string.IsNullOrEmpty(name))
                {
                    return string.Format("#{0}", id);
                }

                var index = name.LastIndexOf("_ID", System.StringComparison.InvariantCultureIgnoreCase);
                return index > 1 ? name.Substring(0, index) : name;
            }
            catch 
            {
                return string.Format("#{0}", id);
            }
        }
    }
}
