/*
 * Pairs an alias with its alias index, and the debugger display shows both values.
 */
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    [System.Diagnostics.DebuggerDisplay(@"MmcScanAlias AliasIndex={AliasIndex}, Alias={Alias}")]
    public class MmcScanAlias
    {
        public ushort          Alias { get; set; }
        public ushort   AliasIndex { get; set; }


        public MmcScanAlias(ushort alias, ushort aliasIndex)
        {
            this.Alias = alias;
            this.AliasIndex = aliasIndex;
        }

        /// <summary>
        /// Chains to the main constructor with both values set to zero.
        /// </summary>
        public MmcScanAlias()
            :this((ushort)0, (ushort)0)
        {

        }
    }
}
