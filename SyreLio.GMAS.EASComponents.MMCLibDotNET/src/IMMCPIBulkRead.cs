/*
 * Declares a bulk read over process-image entries, each added together with its node. Upload and
 * GetEntry take no node, and GetEntry returns values as plain objects.
 */
using System.Collections.Generic;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCPIBulkRead
    {
        void AddEntry(IMMCNode node, PI_BULKREAD_ENTRY entry);

        void AddEntries(IMMCNode node, IEnumerable<PI_BULKREAD_ENTRY> entries);

        void RemoveEntry(PI_BULKREAD_ENTRY entry);

        void RemoveAllEntries();

        void GetEntry(PI_BULKREAD_ENTRY entry, out object value);
        void Upload();
    } ;

}
